using UnityEngine;

/// <summary>
/// Level file: rows split on '\r', cells on '\t'; the first row holds start balls and wave count,
/// every later row is one block row. The last split piece is dropped, so the file must end with
/// '\r'.
/// </summary>
public class LevelParser
{
	private int startBalls;
	private int waves;
	public int[][] data;
	public LevelParser(string resPath)
	{
		TextAsset dataFilesBin = Resources.Load(resPath, typeof(TextAsset)) as TextAsset;
		string[] lines = dataFilesBin.text.Split( '\r' );
		string[][] box = new string[lines.Length-1][];
		for(int i=0;i < lines.Length-1;i++)
		{
			box[i] = lines[i].Split( '\t' );
		}
		// One less than box rows because row 0 is the header, not block data.
		data = new int[box.Length-1][];

		for(int i=0;i<box.Length;i++)
		{
			if(i == 0)
			{
				startBalls = int.Parse(box[i][0]);
				waves = int.Parse(box[i][1]);
				Debug.Log("startBalls = "+startBalls +" waves = "+waves);
			}
			else
			{
				data[i-1] = new int[box[i].Length];
				// A bad cell is logged and the row is kept with the cells parsed so far; the rest
				// stay 0, which means no block.
				try{
				for(int j=0;j<box[i].Length;j++)
				{
					data[i-1][j] = int.Parse(box[i][j]);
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
