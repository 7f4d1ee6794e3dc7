/*
 * Runs one level of the block board. Start loads the selected level through LevelParser and spawns
 * each non-zero cell as a pooled block, and allBlocks tracks every spawned block. Each CreateRow
 * call starts a slide that Update advances frame by frame through MoveDown. A block that sinks
 * past the bottom line opens the relive panel once and the game-over panel after that. RemoveBlock
 * and RemoveStarBlock return blocks to the pool and share dels as a deferred-removal list, and
 * once the cleared stars reach the level's wave count the win panel is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class BlockManagerForLevel : MonoBehaviour, IBlockManager
{
    public Transform relivePanel;
    public GameOverForLevel gameoverPanel;
	public Transform greenBall;
	public Transform blockParticle;
	public Transform addBlockParticle;

	public Transform blockPrefab;
    public Transform addBallPrefab;
    public Transform goldPrefab;
    public AudioSource godownAudioSource;
    public AudioSource winAudio;

    private List<Transform> allBlocks;
    private List<Transform> dels;
    private List<Transform> greenBalls;

    public int currRow = 1;
    public float startY = 4 + 0.1f;

    /// <summary>
    /// Spacing between grid cells on both axes, and the distance one normal slide covers.
    /// </summary>
    private float offset = 0.9f;

    private bool movingDown = false;
    /// <summary>
    /// Distance to move this frame; MoveDown trims the last step so the total lands exactly on the
    /// target.
    /// </summary>
    private float moveOffset = 0f;
    private float moveTotal = 0f;

    private bool isRelived = false;

    private int clearStarCount = 0;

    /// <summary>
    /// Set by RemoveStarBlock; while above zero, the next slide covers this distance at double
    /// speed instead of one row, and then resets it.
    /// </summary>
    private float nextMoveDownLength = 0;

    private LevelParser levelParser;

    private void Awake()
    {
        // Registered in Awake so GameManager holds it before any Start runs, this one included.
        GameManager.instance.blockManager = this;
    }

    // Use this for initialization
    void Start()
    {
        levelParser = GameManager.instance.loadLevelData(GameManager.instance.SelectLevel);
        GameUI.Instance.UpdateLevel (GameManager.instance.SelectLevel);
        allBlocks = new List<Transform>();
        dels = new List<Transform>();
        greenBalls = new List<Transform>();

        InitRows();
		AudioManager.Instance.Play(godownAudioSource);
    }

    void OnDestory()
    {
    }

    // Update is called once per frame
    void Update()
    {
       
        if (movingDown)
        {
            MoveDown();
            if (!movingDown)
            {
            }
        }

    }

    public void Relive()
    {
        // Lifts every block by three rows, 2.7 units with the default spacing, which pushes the
        // board back from the bottom line.
        var offset = new Vector3(0, 3*this.offset, 0);
        foreach (Transform b in allBlocks)
        {
            b.position += offset;
        }
    }

    private void InitRows()
    {
        int rowCount = levelParser.data.Length;
        for (int i = 0; i < rowCount; i++)
        {
            // Each row is read as seven columns, so every data row needs at least seven cells.
            for (int j = 0; j < 7; j++)
            {
                int cell = levelParser.data[i][j];

                if (cell > 0)
                {
                    // Each cell packs three decimal fields: for 30205 the wave is 5, the type 2
                    // and the score 3.
                    int currWave = cell % 100;
                    int type = cell / 100 % 100;

                    int blockScore = cell / 10000;

                    Transform newBlock = GameManager.instance.SpawnBlock((BlockTypes)type);
                    newBlock.transform.SetParent(this.transform);
                    // Column 3 sits at x 0, so x runs from -2.7 to 2.7; row i sits 8 - i rows
                    // below startY, so row 8 is at startY and later rows start above it.
                    newBlock.position = new Vector3((j - 3f) * offset, startY - (8 - i) * offset, 0);

                    if (blockScore > 0)
                    {
                        Block b = newBlock.GetComponent<Block>();
                        b.InitNum(blockScore);
                        b.CurrWave = currWave;
                    }
                    else
                    {
                        // A star block carries only a wave, no score.
                        if (type == (int)BlockTypes.Star)
                        {
                            StarBlock star = newBlock.GetComponent<StarBlock>();
                            star.CurrWave = currWave;
                        }
                    }
                    allBlocks.Add(newBlock);
                }
            }
        }
    }

    public int GetInitBallNums()
    {
        return levelParser.GetStartBallNum();
    }

    public void CreateRow()
    {

        // Green balls left by RemoveBlock are collected here, before the next slide starts.
        foreach (Transform t in greenBalls)
        {
            GameManager.instance.Pool.Despawn(t);
        }
        greenBalls.Clear();

        StartMove();

        currRow++;
    }

    private void StartMove()
    {
        movingDown = true;
        moveOffset = 0;
        moveTotal = 0;
		AudioManager.Instance.Play(godownAudioSource);
    }


    public void RemoveStarBlock(Transform b,int wave)
    {
        clearStarCount++;
        // The star itself plus every block of the same wave is removed, all with the block particle.
        RemoveBlock(b, (int)BlockParticleType.BLOCK);
        // The star is already out of allBlocks, so it is not matched against itself; matches are
        // collected first because allBlocks cannot change while it is enumerated.
        dels.Clear();
        Block tmpb = null;
        StarBlock tmps = null;
        bool specialFind = false;
        foreach (Transform t in allBlocks)
        {   
            tmpb = t.GetComponent<Block>();
            if (tmpb != null)
            {
                if (tmpb.CurrWave == wave)
                {
                    dels.Add(t);
                }
            }
            else
            {
                if(specialFind == false)
                {
                    tmps = t.GetComponent<StarBlock>();
                    if(tmps != null)
                    {
                        // Only the first star in allBlocks is checked: if it sits above startY
                        // minus two rows (2.3 with the defaults), the next slide drops it to that
                        // line, so a star at 4.1 gives 1.8.
                        if(tmps.transform.position.y > startY - 2*offset)
                        {
                            nextMoveDownLength = tmps.transform.position.y - (startY - 2*offset);
                        }
                        specialFind  =true;
                    }
                }               
            }
        }
        
        foreach (Transform t in dels)
        {
            RemoveBlock(t, (int)BlockParticleType.BLOCK);
        }
        dels.Clear();

        // Each call counts one cleared star, so the level is won when the count equals the
        // header's wave total; ShowWin is invoked by name, so renaming it breaks the win.
        if (clearStarCount == levelParser.GetTotalWaves())
        {
            Invoke("ShowWin",2f);
			AudioManager.Instance.Play(winAudio);
        }
        else
        {

        }
    }

    private void ShowWin()
    {
    	gameoverPanel.GameSuccess();
    }

    public void RemoveBlock(Transform b,int particleType = 0)
    {
        Debug.Log("particleType = "+particleType);
        // BLOCK spawns the break particle; BALL also leaves a green ball that is collected on the
        // next row move.
        if (particleType == (int)BlockParticleType.BLOCK)
        {
			Transform particle = PoolManager.Pools["Pool"].Spawn(blockParticle);
			particle.transform.SetParent(this.transform);
			particle.position = b.position;
        }else if(particleType == (int)BlockParticleType.BALL)
        {
			Transform particle2 = PoolManager.Pools["Pool"].Spawn(addBlockParticle);
			particle2.transform.SetParent(this.transform);
			particle2.position = b.position;

			Transform gball = PoolManager.Pools["Pool"].Spawn(greenBall);
			gball.SetParent(this.transform);
			gball.position = b.position;
			greenBalls.Add(gball);
        }
        allBlocks.Remove(b);

        PoolManager.Pools["Pool"].Despawn(b);
    }

    private void MoveDown()
    {
        // 下了可以稍微调快一些速度
        if(nextMoveDownLength > 0)
        {
            moveOffset = 6 * Time.deltaTime;
            moveTotal += moveOffset;
            if(moveTotal > nextMoveDownLength)
            {
                moveOffset -= (moveTotal - nextMoveDownLength);
                movingDown = false;
                nextMoveDownLength = 0;
            }
        }
        else
        {
            moveOffset = 3 * Time.deltaTime;
            moveTotal += moveOffset;
            // Normal slide at 3 units per second: if moveTotal is 0.85 and this frame adds 0.1,
            // the step is cut to 0.05 so the total is exactly 0.9.
            if(moveTotal > offset)
            {
                moveOffset -= (moveTotal - offset);
                movingDown = false;
            }
        }

      
        foreach (Transform b in allBlocks)
        {
            b.transform.position -= new Vector3(0, moveOffset, 0);

            // The bottom line is 7.5 rows below startY, -2.65 with the defaults; objects there
            // that are neither Block nor StarBlock are removed after the loop.
            if (b.transform.position.y <= (startY - 7.5f*offset))
            {
                Block tmpb = b.GetComponent<Block>();
                StarBlock tmps = b.GetComponent<StarBlock>();
                if (tmpb == null && tmps == null)
                {
                    dels.Add(b);
                }
                else
                {
                    // While the relive panel is open nothing happens; the first crossing opens it
                    // and uses up the relive, and any later crossing opens the game-over panel
                    // once.
                    if (!relivePanel.gameObject.activeSelf)
                    {
                        if (isRelived)
                        {
                            if (!gameoverPanel.gameObject.activeSelf)
                            {
                                gameoverPanel.GameFailed();
                            }
                        }
                        else
                        {
                            isRelived = true;
                            relivePanel.gameObject.SetActive(true);
                        }

                    }

                }

            }
        }

        foreach (Transform b in dels)
        {
            RemoveBlock(b,0);
        }
        dels.Clear();
    }
}
