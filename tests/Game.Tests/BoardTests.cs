/*
 * These tests drive the endless-mode board through the Play helpers. Each test resets prefs with
 * Play.Fresh, then seeds Random or writes a saved game and loads a scene. It then advances
 * simulated time with Engine.Run or Engine.Frame before checking scene objects, PlayerPrefs and UI
 * texts. Rows are found by height among BlockManager's children: a new row sits at 3.2 and each
 * step slides it 0.9 lower, to 2.3 and then 1.4. PlayerPrefs, GameManager.instance, Time.timeScale
 * and the current culture are process-wide, so every test begins with Fresh and the culture is
 * restored in a finally block.
 */
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class BoardTests
{
    /// <summary>
    /// Returns the board row at height y: children of the object named BlockManager within 0.01 of
    /// y that carry a Block, AddBall or AddGold component. The tolerance absorbs float drift left
    /// by the slide animation.
    /// </summary>
    static GameObject[] RowAt(float y) =>
        Engine.Objects.Where(o => o.transform.parent?.name == "BlockManager" && System.Math.Abs(o.transform.position.y - y) < 0.01f
            && (o.GetComponent<Block>() != null || o.GetComponent<AddBall>() != null || o.GetComponent<AddGold>() != null)).ToArray();

    [Fact]
    public void EachTurnBuildsARowOfSevenSlotsAndSlidesTheBoardDown()
    {
        Play.Fresh();
        // A fixed seed makes the random row layout repeatable, so the counts and numbers below
        // stay stable between runs.
        Random.InitState(11);
        Play.Load("Game");
        Engine.Run(0.5f);
        Assert.DoesNotContain(RowAt(3.2f), o => o.GetComponent<AddBall>() != null);
        string screen = Play.Run("show");
        Assert.StartsWith("scene Game\n", screen);
        // The show command's text lists each block as "block <num> (", so the first top-row
        // block's number must appear in it.
        Assert.Contains("\nblock " + RowAt(3.2f).First(o => o.GetComponent<Block>() != null).GetComponent<Block>().num + " (", screen);
        // Each turn checks the top row for turn n: 1 to 7 items, at most one AddBall, at most one
        // AddGold, and block numbers of n or 2n (turn 3 allows 3 or 6). LevelText and BestText
        // must both read n.
        for (int turn = 1; turn <= 6; turn++)
        {
            GameObject[] row = RowAt(3.2f);
            Assert.InRange(row.Length, 1, 7);
            Assert.True(row.Count(o => o.GetComponent<AddBall>() != null) <= 1);
            Assert.True(row.Count(o => o.GetComponent<AddGold>() != null) <= 1);
            Assert.All(row.Select(o => o.GetComponent<Block>()).Where(b => b != null), b => Assert.Contains(b.num, new[] { turn, 2 * turn }));
            Assert.Equal(turn.ToString(), Play.Text("LevelText"));
            Assert.Equal(turn.ToString(), Play.Text("BestText"));
            // The 2.3 row is counted before CreateRow so that, after half a second of sliding, it
            // can be found again at 1.4 while the old top row sits at 2.3.
            int below = RowAt(2.3f).Length;
            GameManager.instance.blockManager.CreateRow();
            Engine.Run(0.5f);
            Assert.Equal(row.Length, RowAt(2.3f).Length);
            Assert.Equal(below, RowAt(1.4f).Length);
        }
    }

    [Fact]
    public async Task EveryDoubleDrawnIsGivenAndARowWithOnePlainBlockAndTwoDoublesIsStillBuilt()
    {
        Play.Fresh();
        // Under seed 320 the first row has one plain block and draws two doubled ones.
        Random.InitState(320);
        // Load runs on a worker task with a ten-second limit, so a CreateRow that never returns
        // fails the test instead of hanging the run.
        Task load = Task.Run(() => Play.Load("Game"));
        Assert.True(await Task.WhenAny(load, Task.Delay(10000)) == load, "CreateRow did not finish");
        Assert.Single(Play.With<Block>());

        // Under seed 26 the first row has three plain blocks and all three are drawn, some only after a repeated index.
        Play.Fresh();
        Random.InitState(26);
        Play.Load("Game");
        // Turn 1 allows only 1 or 2, so every block here must hold the doubled value 2.
        Assert.All(Play.With<Block>(), o => Assert.Equal(2, o.GetComponent<Block>().num));
    }

    [Fact]
    public void ADownwardDragAimsWithGuidesAndReleaseFiresTheVolleyOneBallAnInterval()
    {
        Play.Fresh();
        // Board entries follow SavedGame's "number,x,y," layout: one block of 5 at (2.7, 2.3),
        // with three balls.
        Play.SavedGame(4, "5,2.7,2.3,", 3);
        Play.Load("Game");
        Engine.Run(0.5f);
        Assert.Equal("x3", Play.Text("BallNumText"));
        // A press followed by a drag 200 pixels down and 70 left shows the aim, drawn as 16 Guide
        // clones.
        GameUI.Instance.OnPointerDown(new UnityEngine.EventSystems.PointerEventData { pressPosition = new Vector2(320, 700) });
        GameUI.Instance.OnDrag(new UnityEngine.EventSystems.PointerEventData { pressPosition = new Vector2(320, 700), position = new Vector2(250, 500) });
        Assert.Equal(16, Engine.Objects.Count(o => o.name == "Guide(Clone)"));

        // The drag command presses, drags and releases; the release removes the guides and starts
        // the volley.
        Play.Run("drag 320 700 250 500");
        Assert.Equal(0, Engine.Objects.Count(o => o.name == "Guide(Clone)"));
        // Balls leave one per interval: each 0.3 s adds one Ball, and the label counts the
        // remaining balls down from x3 to x2.
        Engine.Run(0.3f);
        Assert.Single(Play.With<Ball>());
        Assert.Equal("x2", Play.Text("BallNumText"));
        Engine.Run(0.3f);
        Assert.Equal(2, Play.With<Ball>().Length);
        Engine.Run(0.3f);
        Assert.Equal(3, Play.With<Ball>().Length);
        Assert.Null(GameObject.Find("BallMark"));

        // Frames are stepped until no Ball remains, with a cap of 600 frames so a ball that never
        // lands cannot loop forever.
        for (int i = 0; i < 600 && Play.With<Ball>().Length > 0; i++) Engine.Frame();
        Assert.True(GameObject.Find("NextBallMark") != null);
        Engine.Run(0.5f);
        Vector3 launch = BallManager.Instance.ballPosition;
        // After landing, the launch point keeps y at -3.58 and moves x to where the first ball
        // came down, and BallMark follows it there.
        Assert.Equal(-3.58f, launch.y);
        Assert.NotEqual(0f, launch.x);
        Assert.Equal(launch.x, GameObject.Find("BallMark").transform.position.x);
        Assert.Equal("x3", Play.Text("BallNumText"));
        Assert.Equal("4", Play.Text("LevelText"));

        // Shot straight up from against the left wall, the ball stays in contact with it; after 0.5 s it heads back.
        Play.SavedGame(4, "5,2.7,2.3,");
        // This overrides SavedGame's default launch point "0,-3.58" with a point against the left
        // wall.
        PlayerPrefs.SetString("ProgressBallPosition", "-3.075,-3.58");
        Play.Load("Game");
        Play.Run("drag 320 700 320 450");
        Play.Run("wait 2");
        Assert.Empty(Play.With<Ball>());
    }

    [Fact]
    public void TheAimIsCancelledByAnUpwardOrShortDragAndIgnoresNearlyLevelOnes()
    {
        Play.Fresh();
        Play.Load("Game");
        Engine.Run(0.5f);
        // The three drags are: one upward, one only 49 pixels down, and one 220 pixels across but
        // only 10 down. None of them may launch a ball.
        foreach (string drag in new[] { "drag 320 500 300 700", "drag 320 700 320 651", "drag 320 700 100 690" })
        {
            Play.Run(drag);
            Engine.Run(0.5f);
            Assert.Empty(Play.With<Ball>());
        }
    }

    [Fact]
    public void BallsLowerAndRemoveBlocksAndCollectAddBallAndGold()
    {
        Play.Fresh();
        // Four entries lie in the centre column: -1 at y -1.5, -2 at y -0.6, a block of 1 at 0.3
        // and a block of 3 at 1.2, with two balls shot straight up.
        Play.SavedGame(3, "-1,0,-1.5,-2,0,-0.6,1,0,0.3,3,0,1.2,", 2);
        Play.Load("Game");
        Play.Run("drag 320 700 320 450");
        Engine.Run(1.2f);
        Assert.Empty(Play.With<AddBall>());
        Assert.Empty(Play.With<AddGold>());
        Assert.Equal(1, PlayerPrefs.GetInt("Gold"));
        // The block of 1 is gone and the block of 3 was hit once, leaving 2. The collected AddBall
        // stays behind as a GreenBall at rest.
        Assert.Equal(new[] { 2 }, Play.With<Block>().Select(o => o.GetComponent<Block>().num));
        GameObject green = Play.With<GreenBall>().Single();
        Assert.Equal(Vector2.zero, green.GetComponent<Rigidbody2D>().velocity);

        for (int i = 0; i < 600 && Play.With<Ball>().Length > 0; i++) Engine.Frame();
        Engine.Run(0.5f);
        Assert.Equal("x3", Play.Text("BallNumText"));
        // After the turn the collected ball joins the volley: 2 + 1 gives x3, shown with "+1", and
        // the GreenBall is removed.
        Assert.Equal("+1", Play.Text("AddBallNumText"));
        Assert.Empty(Play.With<GreenBall>());
    }

    [Fact]
    public void TheBoardIsSavedAfterEachStepAndARelaunchResumesIt()
    {
        Play.Fresh();
        Random.InitState(5);
        Play.Load("Game");
        Engine.Run(0.5f);
        GameManager.instance.blockManager.CreateRow();
        Engine.Run(0.5f);
        Assert.Equal(3, PlayerPrefs.GetInt("ProgressRow"));
        // Builds a fingerprint of the board: each block as number@position and each pickup as the
        // first four letters of its name@position. The entries are sorted so that scene object
        // order does not matter.
        string Board() => string.Join(";", Play.With<Block>().Select(o => o.GetComponent<Block>().num + "@" + o.transform.position)
            .Concat(Play.With<AddBall>().Concat(Play.With<AddGold>()).Select(o => o.name[..4] + "@" + o.transform.position)).OrderBy(s => s));
        string before = Board();

        // A relaunch must rebuild exactly the same board. ProgressRow 3 shows as level 2.
        Play.Load("Game");
        Engine.Run(0.1f);
        Assert.Equal(before, Board());
        Assert.Equal("2", Play.Text("LevelText"));
        Assert.Equal("x1", Play.Text("BallNumText"));

        // Under a locale with a decimal comma, the launch point is read and saved as written.
        CultureInfo locale = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so a culture-dependent parse or format of "1.5"
        // would move the mark. The check below requires x to stay 1.5 through a save and a reload.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            PlayerPrefs.SetString("ProgressBallPosition", "1.5,-3.58");
            Play.Load("Game");
            GameManager.instance.blockManager.CreateRow();
            Engine.Run(0.5f);
            Play.Load("Game");
            Assert.Equal(1.5f, GameObject.Find("BallMark").transform.position.x);
        }
        finally
        {
            // CultureInfo.CurrentCulture is restored because it would otherwise carry into later
            // tests on this thread.
            CultureInfo.CurrentCulture = locale;
        }
    }

    [Fact]
    public void TheMenuResumesASavedGameThreeTimesThenStartsAfresh()
    {
        Play.Fresh();
        Play.SavedGame(5, "7,0,1.4,");
        // The first three starts resume the saved game (row 5 shows as level 4). The fourth starts
        // at level 1, and the MemoryTimes count is back to 0.
        for (int time = 1; time <= 4; time++)
        {
            Play.Load("MainMenu");
            Play.Run("click MainMenu OnStartGame");
            Play.Run("wait 0.1");
            Assert.Equal(time <= 3 ? "4" : "1", Play.Text("LevelText"));
        }
        Assert.Equal(0, PlayerPrefs.GetInt("MemoryTimes"));
    }

    [Fact]
    public void TheCameraShowsAWidthOf6Point4Units()
    {
        Play.Fresh();
        Play.Load("Game");
        // Visible width is orthographicSize * 2 * width / height, compared to three decimal
        // places.
        Assert.Equal(6.4f, Camera.main.orthographicSize * 2 * Screen.width / Screen.height, 3);
    }

    [Fact]
    public void TimedHelpersHideReturnToThePoolAndHideOnAnimationEnd()
    {
        Play.Fresh();
        Play.Load("Game");
        // A pooled particle, the gold notice and the guide step are each shown. AnimationDone
        // hides GuideStep2 at once, while the other two are still visible at 0.9 s and hidden by
        // 1.1 s.
        Transform particle = PoolManager.Pools["Pool"].Spawn(GameManager.instance.ResHub.prefabBlockDismissPartical);
        Play.Run("click NotEnoughGoldNotice SetActive true");
        Play.Run("click GuideStep2 SetActive true");
        Play.Run("click GuideStep2 AnimationDone");
        Assert.Null(GameObject.Find("GuideStep2"));
        Engine.Run(0.9f);
        Assert.True(particle.gameObject.activeSelf && GameObject.Find("NotEnoughGoldNotice") != null);
        Engine.Run(0.2f);
        Assert.False(particle.gameObject.activeSelf);
        Assert.Null(GameObject.Find("NotEnoughGoldNotice"));
    }
}
