/*
 * These tests cover the end of an endless game. A block reaching the bottom opens a revive offer
 * with a countdown starting at 5; paying gold revives, and letting the countdown run out shows the
 * game-over panel. After game over, Best is stored, ProgressRow is reset and the best score
 * reaches the rank server. BlockAtTheBottom builds the shared situation from a saved game plus one
 * new row. The last test checks pausing in both modes and where each pause button leads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameOverTests
{
    // A saved game whose block one step above the bottom reaches it with the next row.
    static void BlockAtTheBottom()
    {
        // A block of 4 sits at y -2.2 and a block of 5 at (0.9, 2.3); one more row slides the 4 to
        // the bottom.
        Play.SavedGame(3, "4,0,-2.2,5,0.9,2.3,");
        Play.Load("Game");
        GameManager.instance.blockManager.CreateRow();
        Engine.Run(0.5f);
    }

    [Fact]
    public void TheFirstBlockAtTheBottomOffersARevive()
    {
        Play.Fresh();
        // With 10 gold the revive fails: a notice shows, the offer stays open and the countdown
        // goes on from 5 to 4.
        PlayerPrefs.SetInt("Gold", 10);
        BlockAtTheBottom();
        Assert.True(GameObject.Find("Relive") != null);
        Assert.Equal("5", Play.Text("CountDown"));
        Assert.Null(GameObject.Find("FreeButton"));
        Play.Run("click Relive OnClickGold");
        Assert.True(GameObject.Find("NotEnoughGoldNotice") != null);
        Assert.True(GameObject.Find("Relive") != null);
        Engine.Run(1);
        Assert.Equal("4", Play.Text("CountDown"));

        // With 25 gold the revive succeeds and 5 gold is left. The block of 5 stays, no block
        // remains below -1.3, and no game over follows within six seconds.
        PlayerPrefs.SetInt("Gold", 25);
        Play.Run("click Relive OnClickGold");
        Assert.Null(GameObject.Find("Relive"));
        Assert.Equal(5, PlayerPrefs.GetInt("Gold"));
        Assert.Contains(Play.With<Block>(), o => o.GetComponent<Block>().num == 5);
        Assert.DoesNotContain(Play.With<Block>(), o => o.transform.position.y < -1.3f);
        Engine.Run(6);
        Assert.Null(GameObject.Find("GameOver"));
    }

    [Fact]
    public void AtZeroTheGameIsOverTheBestStoredAndUploaded()
    {
        Play.Fresh();
        using (Play.RankServer())
        {
            BlockAtTheBottom();
            // 5.1 s lets the countdown pass zero.
            Engine.Run(5.1f);
            Assert.True(GameObject.Find("GameOver") != null);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("4", Play.Text("OverLevelText"));
            // The panel text reads "Best 3" while the Best pref now holds the reached level, 4.
            Assert.Equal("Best 3", Play.Text("OverBestText"));
            Assert.Equal(4, PlayerPrefs.GetInt("Best"));
            Assert.Equal(0, PlayerPrefs.GetInt("ProgressRow"));
            Assert.True(GameObject.Find("ShareButton") != null);
            Engine.Run(0.1f);
            Play.Run("click ReliveButton UpdateReliveNum 1");
            Assert.True(Play.Find<AudioSource>("ReliveButton").isPlaying);

            Play.Run("click GameOver OnReplay");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal("1", Play.Text("LevelText"));
            Assert.Equal("OnBegin playgame", TalkingDataGA.Calls.Last());

            // The rank list's top score of 4 shows that the best was uploaded to the rank server
            // started above.
            Play.Load("MainMenu");
            Play.Run("click MainMenu OnClickAd");
            Assert.Equal("4", Play.Find<GridLayoutGroup>("RankList").transform.GetChild(0).Find("ScoreText").GetComponent<Text>().text);
        }
    }

    [Fact]
    public void PauseStopsTimeInBothModesAndLeadsOnToContinueMenuOrReplay()
    {
        Play.Fresh();
        Play.Load("Game");
        Play.Run("click GameUI OnPause");
        Assert.Equal(0, Time.timeScale);
        Play.Run("click GamePause OnContinue");
        Assert.Equal(1, Time.timeScale);
        Play.Run("click GameUI OnPause");
        Play.Run("click GamePause OnMainMenu");
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);

        Play.Load("Game");
        Engine.Run(0.5f);
        Play.Run("click GameUI OnPause");
        Play.Run("click GamePause OnReplay");
        Assert.Equal("Game", Engine.SceneName);
        Assert.Equal(0, PlayerPrefs.GetInt("ProgressRow"));

        // Setting SelectLevel and loading LevelScene plays the same pause checks in level mode.
        // There, replay stays in LevelScene and logs a failure, and the main-menu button goes to
        // Levels.
        GameManager.instance.SelectLevel = 2;
        Play.Load("LevelScene");
        Play.Run("click GameUI OnPause");
        Assert.Equal(0, Time.timeScale);
        Play.Run("click GamePause OnReplay");
        Assert.Equal("LevelScene", Engine.SceneName);
        Assert.Contains("OnFailed Level2 PauseReplay", TalkingDataGA.Calls);
        Play.Run("click GameUI OnPause");
        Play.Run("click GamePause OnMainMenu");
        Assert.Equal("Levels", Engine.SceneName);
        Assert.Equal(1, Time.timeScale);
    }
}
