/*
 * Runs the endless board: rows of seven slots are filled with pooled numbered blocks, add-ball
 * items and gold items, then the whole board slides down one row step. Start either rebuilds a
 * saved board from PlayerPrefs or creates the first row. CreateRow spawns a row at startY and
 * calls StartMove; Update then calls MoveDown each frame until the step is complete and saves the
 * board with SaveData. allBlocks is the one list that saving, scrolling and removal all work on,
 * and dels collects items to remove once a loop over it has ended. A numbered block reaching the
 * bottom line opens the relive panel the first time and the game-over panel after that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using System.Text;
using System.Globalization;

public class BlockManager : MonoBehaviour, IBlockManager
{
    public Transform greenBall;
    /// <summary>
    /// Number given to the next created row and used as the base value of its blocks. CreateRow
    /// raises it after spawning, so after the first row it is 2. SaveData then stores ProgressRow
    /// as 2, which is what Start needs to load the board instead of starting over.
    /// </summary>
    public int currRow = 1;

    /// <summary>
    /// y at which new rows are spawned; the bottom line in MoveDown and the clearing line in Relive
    /// are both measured down from it.
    /// </summary>
    public float startY = 4.1f;
    /// <summary>
    /// Both the horizontal slot spacing and the height of one downward step. Slot x is (pos - 3) *
    /// offset, so with the default slot 0 sits at -2.7 and slot 6 at 2.7.
    /// </summary>
    private float offset = 0.9f;

    public GameObject gameOver;
    public GameObject relivePanel;

    public Transform blockParticle;
    public Transform addBlockParticle;

    public Transform blockPrefab;
    public Transform addBallPrefab;
    public Transform goldPrefab;

    public AudioSource godownAudioSource;

    /// <summary>
    /// Every item currently on the board, in spawn order; SaveData writes it in this order and
    /// LoadData rebuilds it in the same order.
    /// </summary>
    private List<Transform> allBlocks;
    /// <summary>
    /// Scratch list of items to remove. RemoveBlock removes from allBlocks, so removal waits until
    /// the loop over allBlocks has ended, and the list is cleared after each use.
    /// </summary>
    private List<Transform> dels;
    /// <summary>
    /// Green balls spawned by RemoveBlock; they stay until the next CreateRow despawns them.
    /// </summary>
    private List<Transform> greenBalls;
    /// <summary>
    /// True while the board is sliding; Update runs MoveDown only while it is set, and MoveDown
    /// clears it on the last frame of a step.
    /// </summary>
    private bool movingDown = false;
    /// <summary>
    /// Distance moved in the current frame; moveTotal below is the distance moved so far in this
    /// step. StartMove zeroes both.
    /// </summary>
    private float moveOffset;
    private float moveTotal;
    private GameOver _gameOver;
    /// <summary>
    /// The slot indices 0 to 6, shuffled in place at each CreateRow so the slots are visited in a
    /// random order.
    /// </summary>
    ArrayList slotOrder;
    /// <summary>
    /// Set when the relive panel is first shown, so a later block at the bottom goes straight to
    /// game over.
    /// </summary>
    private bool isRelived = false;

    void Awake()
    {
        // Registering in Awake makes this reference available to other scripts before any Start
        // runs.
        GameManager.instance.blockManager = this;
    }
    // Use this for initialization
    void Start()
    {
        _gameOver = gameOver.GetComponent<GameOver>();

        allBlocks = new List<Transform>();
        dels = new List<Transform>();
        greenBalls = new List<Transform>();

        slotOrder = new ArrayList();
        slotOrder.Add(0);
        slotOrder.Add(1);
        slotOrder.Add(2);
        slotOrder.Add(3);
        slotOrder.Add(4);
        slotOrder.Add(5);
        slotOrder.Add(6);

        // GameOver, GamePause and SaveData all write this key. A value above 1 means a board was
        // saved after at least one row, so that board is rebuilt instead of a fresh one being
        // started.
        int row = PlayerPrefs.GetInt("ProgressRow", 0);
        if (row > 1)
        {
            LoadData();
        }
        else
        {
            CreateRow();
        }
    }

    void OnDestory()
    {

    }

    void Update()
    {
        if (movingDown)
        {
            MoveDown();
            if (!movingDown)
            {
                // movingDown was true at the top of this frame and MoveDown has just cleared it,
                // so the board is saved once per completed step, at its settled positions.
                SaveData();
            }
        }
    }

    /// <summary>
    /// Clears the lower part of the board after a relive: every item at or below startY - 6 *
    /// offset (-1.3 with the defaults) is removed. Items are gathered first because RemoveBlock
    /// edits allBlocks.
    /// </summary>
    public void Relive()
    {
        foreach (Transform t in allBlocks)
        {
            if (t.position.y <= startY - 6 * offset)
            {
                dels.Add(t);
            }
        }
        foreach (Transform t in dels)
        {
            RemoveBlock(t);
        }

        dels.Clear();
    }

    public void RemoveStarBlock(Transform b, int wave)
    {

    }

    public void CreateRow()
    {
        foreach (Transform t in greenBalls)
        {
            PoolManager.Pools["Pool"].Despawn(t);
        }
        greenBalls.Clear();

        // Each slot i is swapped with a random slot anywhere in the list, so the order of slot
        // indices changes from row to row.
        for (int i = 0; i < slotOrder.Count; i++)
        {
            int randomPos = UnityEngine.Random.Range(0, slotOrder.Count);
            int temp = (int)slotOrder[randomPos];
            slotOrder[randomPos] = slotOrder[i];
            slotOrder[i] = temp;
        }

        // b, the four positions and g below are drawn independently from 0 to 6, so they may name
        // the same slot; in the loop the first matching branch wins.
        int b = UnityEngine.Random.Range(0, 7);    //随机一个加球的装置

        int position1 = UnityEngine.Random.Range(0, 7);    //位置1
        int position2 = UnityEngine.Random.Range(0, 7);
        int position3 = UnityEngine.Random.Range(0, 7);
        int position4 = UnityEngine.Random.Range(0, 7);
        // From row 11 on, some positions are turned off by setting them to -1, which matches no
        // slot. The cumulative roll gives: up to 0.10 none kept, up to 0.20 only position1, up to
        // 0.30 position1 and position2, up to 0.70 three kept, and above 0.70 all four kept.
        if (currRow > 10)
        {
            float randomPositionPercent = UnityEngine.Random.Range(0f, 1f);
            if (randomPositionPercent <= 0.10f)
            {// 10%机率
                position1 = position2 = position3 = position4 = -1;
            }
            else if (randomPositionPercent <= 0.20f)
            {// 10%机率
                position2 = position3 = position4 = -1;
            }
            else if (randomPositionPercent <= 0.30f)
            {// 10%机率
                position3 = position4 = -1;
            }
            else if (randomPositionPercent <= 0.70f)
            {// 40%机率
                position4 = -1;
            }
        }
        // If g falls on a slot already taken by b or a position, that earlier branch handles the
        // slot and the row gets no gold item.
        int g = UnityEngine.Random.Range(0, 7);    //随机一个金币

        bool addBallPlaced = false;
        ArrayList arrList = new ArrayList();
        // A slot matched by b or any position holds at most one add-ball item, and in row 1 such
        // slots stay empty. For example, in row 1 with b = 2 and position1 = 5, slots 2 and 5 are
        // empty and the rest hold blocks or gold.
        for (int i = 0; i < 7; i++)
        {
            int pos = (int)slotOrder[i];
            if (b == pos)
            {
                // addBallPlaced caps add-ball items at one per row. Any later slot that matches b or
                // a position is left empty, not filled with a block.
                if (currRow != 1 && !addBallPlaced)
                {
                    addBallPlaced = true;
                    Transform blockTrans = PoolManager.Pools["Pool"].Spawn(addBallPrefab);
                    blockTrans.SetParent(transform);
                    blockTrans.position = new Vector3((pos - 3) * offset, startY, 0);
                    allBlocks.Add(blockTrans);
                }
            }
            else if (position1 == pos)
            {
                if (currRow != 1 && !addBallPlaced)
                {
                    addBallPlaced = true;
                    Transform blockTrans = PoolManager.Pools["Pool"].Spawn(addBallPrefab);
                    blockTrans.SetParent(transform);
                    blockTrans.position = new Vector3((pos - 3) * offset, startY, 0);
                    allBlocks.Add(blockTrans);
                }
            }
            else if (position2 == pos)
            {
                if (currRow != 1 && !addBallPlaced)
                {
                    addBallPlaced = true;
                    Transform blockTrans = PoolManager.Pools["Pool"].Spawn(addBallPrefab);
                    blockTrans.SetParent(transform);
                    blockTrans.position = new Vector3((pos - 3) * offset, startY, 0);
                    allBlocks.Add(blockTrans);
                }
            }
            else if (position3 == pos)
            {
                if (currRow != 1 && !addBallPlaced)
                {
                    addBallPlaced = true;
                    Transform blockTrans = PoolManager.Pools["Pool"].Spawn(addBallPrefab);
                    blockTrans.SetParent(transform);
                    blockTrans.position = new Vector3((pos - 3) * offset, startY, 0);
                    allBlocks.Add(blockTrans);
                }
            }
            else if (position4 == pos)
            {
                if (currRow != 1 && !addBallPlaced)
                {
                    addBallPlaced = true;
                    Transform blockTrans = PoolManager.Pools["Pool"].Spawn(addBallPrefab);
                    blockTrans.SetParent(transform);
                    blockTrans.position = new Vector3((pos - 3) * offset, startY, 0);
                    allBlocks.Add(blockTrans);
                }
            }
            else if (g == pos)
            {
                Transform blockTrans = PoolManager.Pools["Pool"].Spawn(goldPrefab);
                blockTrans.SetParent(transform);
                blockTrans.position = new Vector3((pos - 3) * offset, startY, 0);
                allBlocks.Add(blockTrans);
            }
            else
            {
                // Each unmatched slot gets a numbered block set to currRow; these blocks are
                // collected in arrList so that some can be doubled below.
                Transform blockTrans = PoolManager.Pools["Pool"].Spawn(blockPrefab);
                blockTrans.SetParent(transform);
                blockTrans.position = new Vector3((pos - 3) * offset, startY, 0);
                Block block = blockTrans.GetComponent<Block>();
                block.InitNum(currRow);
                arrList.Add(block);
                allBlocks.Add(blockTrans);
            }
        }
        // Picks how many of the row's plain blocks get double value (0 to 4). The weights depend
        // on how many blocks the row has. For example, with 6 or more blocks, doubleRoll = 0.5
        // falls under 0.71 and gives 2.
        float doubleRoll = UnityEngine.Random.Range(0f, 1f);
        int doubleCount;
        if (arrList.Count >= 6)
        {
            if (doubleRoll < 0.01f)
            {
                doubleCount = 0;
            }
            else if (doubleRoll < 0.30f + 0.01f)
            {
                doubleCount = 1;
            }
            else if (doubleRoll < 0.40f + 0.30f + 0.01f)
            {
                doubleCount = 2;
            }
            else if (doubleRoll < 0.28f + 0.40f + 0.30f + 0.01f)
            {
                doubleCount = 3;
            }
            else
            {
                doubleCount = 4;
            }
        }
        else if (arrList.Count >= 5)
        {
            if (doubleRoll < 0.05f)
            {
                doubleCount = 0;
            }
            else if (doubleRoll < 0.40f + 0.05f)
            {
                doubleCount = 1;
            }
            else if (doubleRoll < 0.33f + 0.40f + 0.05f)
            {
                doubleCount = 2;
            }
            else if (doubleRoll < 0.22f + 0.33f + 0.40f + 0.05f)
            {
                doubleCount = 3;
            }
            else
            {
                doubleCount = 4;
            }
        }
        else if (arrList.Count >= 4)
        {
            if (doubleRoll < 0.25f)
            {
                doubleCount = 0;
            }
            else if (doubleRoll < 0.45f + 0.25f)
            {
                doubleCount = 1;
            }
            else if (doubleRoll < 0.27f + 0.45f + 0.25f)
            {
                doubleCount = 2;
            }
            else if (doubleRoll < 0.03f + 0.27f + 0.45f + 0.25f)
            {
                doubleCount = 3;
            }
            else
            {
                doubleCount = 4;
            }
        }
        else if (arrList.Count >= 3)
        {
            if (doubleRoll < 0.40f)
            {
                doubleCount = 0;
            }
            else if (doubleRoll < 0.44f + 0.40f)
            {
                doubleCount = 1;
            }
            else if (doubleRoll < 0.15f + 0.44f + 0.40f)
            {
                doubleCount = 2;
            }
            else if (doubleRoll < 0.01f + 0.15f + 0.44f + 0.40f)
            {
                doubleCount = 3;
            }
            else
            {
                doubleCount = 4;
            }
        }
        else
        {
            // With fewer than three blocks, doubling is mostly skipped: a roll below 0.70 gives 0
            // and a roll below 0.95 gives 1.
            if (doubleRoll < 0.70f)
            {
                doubleCount = 0;
            }
            else if (doubleRoll < 0.25f + 0.70f)
            {
                doubleCount = 1;
            }
            else if (doubleRoll < 0.05f + 0.25f + 0.70f)
            {
                doubleCount = 2;
            }
            else if (doubleRoll < 0.0f + 0.05f + 0.25f + 0.70f)
            {
                doubleCount = 3;
            }
            else
            {
                doubleCount = 4;
            }
        }

        HashSet<int> arrHash = new HashSet<int>();
        // Draws distinct indices until doubleCount are chosen; no more can be doubled than the row
        // has plain blocks, or no unused index would remain.
        doubleCount = Mathf.Min(doubleCount, arrList.Count);
        for (int i = 0; i < doubleCount; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, arrList.Count);
            do
            {
                if (!arrHash.Contains(randomIndex))
                {
                    arrHash.Add(randomIndex);
                    break;
                }
                randomIndex = UnityEngine.Random.Range(0, arrList.Count);
            } while (true);
        }

        // Chosen blocks are set again, to twice the row number; in row 5 they show 10 while the
        // rest show 5.
        for (int i = 0; i < arrList.Count; i++)
        {
            if (arrHash.Contains(i))
            {
                Block block = (Block)arrList[i];
                block.InitNum(currRow * 2);
            }
        }


        // The UI shows the row just created. currRow is raised only afterwards, so SaveData, which
        // runs when the step ends, stores the number of the next row.
        GameUI.Instance.UpdateLevel(currRow);
        StartMove();
        currRow++;
    }

    /// <summary>
    /// Writes each board item as three fields: a type code (-2 gold, -1 add-ball, otherwise the
    /// block number), then its x and y in invariant culture, each followed by a comma. A block
    /// showing 5 at (0.9, 3.2) becomes 5,0.9,3.2, so the string ends with a comma. The ball
    /// position, ball count and row are stored under their own keys.
    /// </summary>
    void SaveData()
    {
        StringBuilder sb = new StringBuilder(100);
        foreach (Transform t in allBlocks)
        {
            if (t.GetComponent<AddGold>() != null)
            {
                sb.Append("-2,");
            }
            else if (t.GetComponent<AddBall>() != null)
            {
                sb.Append("-1,");
            }
            else if (t.GetComponent<Block>() != null)
            {
                Block block = t.GetComponent<Block>();
                sb.Append("" + block.num);
                sb.Append(",");
            }
            sb.Append(t.transform.position.x.ToString(CultureInfo.InvariantCulture) + ",");
            sb.Append(t.transform.position.y.ToString(CultureInfo.InvariantCulture) + ",");
        }

        PlayerPrefs.SetString("ProgressBallPosition", BallManager.Instance.ballPosition.x.ToString(CultureInfo.InvariantCulture) + "," + BallManager.Instance.ballPosition.y.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("ProgressBall", BallManager.Instance.ballNums);
        PlayerPrefs.SetInt("ProgressRow", currRow);
        PlayerPrefs.SetString("ProgressStr", sb.ToString());
    }
    /// <summary>
    /// Reverses SaveData: splitting on commas yields code, x, y triples plus an empty last entry
    /// from the trailing comma, which the empty-string check skips. Fewer than three values means
    /// no usable board was saved, so a new row is created instead.
    /// </summary>
    private void LoadData()
    {
        string data = PlayerPrefs.GetString("ProgressStr");
        string[] values = data.Split(',');
        if (values.Length < 3)
        {
            CreateRow();
            return;
        }
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == "-2")
            {
                float x = float.Parse(values[i + 1], CultureInfo.InvariantCulture);
                float y = float.Parse(values[i + 2], CultureInfo.InvariantCulture);
                i += 2;
                //start spawn
                Transform blockTrans = PoolManager.Pools["Pool"].Spawn(goldPrefab);
                blockTrans.SetParent(transform);
                blockTrans.position = new Vector3(x, y, 0);
                allBlocks.Add(blockTrans);
                //end spawn
            }
            else if (values[i] == "-1")
            {
                float x = float.Parse(values[i + 1], CultureInfo.InvariantCulture);
                float y = float.Parse(values[i + 2], CultureInfo.InvariantCulture);
                i += 2;
                //start spawn
                Transform blockTrans = PoolManager.Pools["Pool"].Spawn(addBallPrefab);
                blockTrans.SetParent(transform);
                blockTrans.position = new Vector3(x, y, 0);
                allBlocks.Add(blockTrans);
                //end spawn
            }
            else if (values[i] != string.Empty)
            {
                int blockNum = int.Parse(values[i]);
                float x = float.Parse(values[i + 1], CultureInfo.InvariantCulture);
                float y = float.Parse(values[i + 2], CultureInfo.InvariantCulture);
                i += 2;
                //start spawn
                Transform blockTrans = PoolManager.Pools["Pool"].Spawn(blockPrefab);
                blockTrans.SetParent(transform);
                blockTrans.position = new Vector3(x, y, 0);
                Block block = blockTrans.GetComponent<Block>();
                block.InitNum(blockNum);
                allBlocks.Add(blockTrans);
                //end spawn
            }
        }
        // The saved row is the next row to create, so the level display gets currRow - 1, the same
        // number CreateRow showed for the last row. No StartMove runs, so the board stays where it
        // was saved.
        currRow = PlayerPrefs.GetInt("ProgressRow", 0);
        GameUI.Instance.UpdateLevel(currRow - 1);
    }

    /// <summary>
    /// Begins one downward step; the counters are zeroed so that MoveDown measures this step from
    /// zero.
    /// </summary>
    void StartMove()
    {
        movingDown = true;
        moveOffset = 0f;
        moveTotal = 0f;
        AudioManager.Instance.Play(godownAudioSource);
    }

    /// <summary>
    /// Optionally spawns an effect at the item's position, then drops the item from allBlocks and
    /// returns it to the pool. With the ball particle type, a green ball is also spawned there and
    /// kept in greenBalls. Any caller looping over allBlocks has to defer these calls, as MoveDown
    /// and Relive do with dels.
    /// </summary>
    public void RemoveBlock(Transform b, int particleType = 0)
    {
        Debug.Log("particleType = " + particleType);
        if (particleType == (int)BlockParticleType.BLOCK)
        {
            Transform blockTrans = PoolManager.Pools["Pool"].Spawn(blockParticle);
            blockTrans.SetParent(transform);
            blockTrans.position = b.position;
        }
        else if (particleType == (int)BlockParticleType.BALL)
        {
            Transform blockTrans = PoolManager.Pools["Pool"].Spawn(addBlockParticle);
            blockTrans.SetParent(transform);
            blockTrans.position = b.position;

            Transform greenBallTran = PoolManager.Pools["Pool"].Spawn(greenBall);
            greenBallTran.SetParent(transform);
            greenBallTran.position = b.position;
            greenBalls.Add(greenBallTran);
        }
        allBlocks.Remove(b);
        PoolManager.Pools["Pool"].Despawn(b);
    }

    public int GetInitBallNums()
    {
        return 1;
    }
    private void MoveDown()
    {
        // Moves at 3 units per second. When the total passes offset, this frame's move is cut back
        // so the step totals exactly offset. With moveTotal at 0.85 and a 0.1 move this frame, the
        // total reaches 0.95 and the move becomes 0.05.
        moveOffset = 3f * Time.deltaTime;
        moveTotal += moveOffset;
        if (moveTotal > offset)
        {
            moveOffset -= (moveTotal - offset);
            movingDown = false;
        }

        foreach (Transform t in allBlocks)
        {
            t.transform.position -= new Vector3(0, moveOffset, 0);
            // Bottom line at startY - 7.5 * offset, -2.65 with the defaults. Items without a Block
            // component are removed once the loop ends, and a numbered block that reaches the line
            // stops play.
            if (t.transform.position.y <= startY - 7.5f * offset)
            {
                Block block = t.GetComponent<Block>();
                if (block == null)
                {
                    dels.Add(t);
                }
                else
                {
                    // Recorded so the game-over screen can show and score the row reached.
                    Statistics.instance.currLevel = currRow;

                    // While the relive panel is open nothing more happens. Otherwise the first
                    // time opens it, and any later time opens game over if it is not already
                    // shown.
                    if (!relivePanel.activeSelf)
                    {
                        if (isRelived)
                        {
                            if (!gameOver.activeSelf)
                                gameOver.SetActive(true);
                        }
                        else
                        {
                            isRelived = true;
                            relivePanel.SetActive(true);
                        }
                    }
                }
            }
        }

        foreach (Transform t in dels)
        {
            RemoveBlock(t);
        }
        dels.Clear();
    }
}
