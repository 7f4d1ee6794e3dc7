/*
 * Reads a tab-separated level table from Resources: the first row holds the starting ball count
 * and the wave total, and every later row becomes one row of integer cells in data.
 */
using UnityEngine;

public class LevelParser
{
	private int startBalls;
	private int waves;
	public int[][] data;
	public LevelParser(string resPath)
	{
		TextAsset asset = Resources.Load(resPath, typeof(TextAsset)) as TextAsset;
		// Rows are split on carriage returns and the last piece is dropped; int.Parse accepts the
		// leading newline left on later rows.
		string[] lines = asset.text.Split( '\r' );
		string[][] cells = new string[lines.Length-1][];
		for(int i=0;i < lines.Length-1;i++)
		{
			cells[i] = lines[i].Split( '\t' );
		}
		// One less than the split rows because row 0 is the header, not block data.
		data = new int[cells.Length-1][];

		for(int i=0;i<cells.Length;i++)
		{
			if(i == 0)
			{
				startBalls = int.Parse(cells[i][0]);
				waves = int.Parse(cells[i][1]);
				Debug.Log("startBalls = "+startBalls +" waves = "+waves);
			}
			else
			{
				data[i-1] = new int[cells[i].Length];
				try{
				for(int j=0;j<cells[i].Length;j++)
				{
					data[i-1][j] = int.Parse(cells[i][j]);
					Debug.Log(""+data[i-1][j]); 
				}
			}catch(System.Exception ex)
				{
					Debug.LogError("error: "+ex.Message);
				}
			}
		}
	}

	public int GetStartBallNum()
	{
		return startBalls;
	}

	public int GetTotalWaves()
	{
		return waves;
	}
}
