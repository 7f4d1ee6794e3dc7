/*
 * These tests cover level mode from three sides: winning, playing and choosing a level.
 * GameSuccess raises LevelProgress and stops time. A level file places its balls, blocks and star,
 * and clearing the star wins. The level list lights every level up to the progress and scrolls to
 * the current one. In level mode a revive lifts the blocks once, after which reaching the bottom
 * fails the level. GameManager.currGameMode and SelectLevel are set directly before loading
 * LevelScene rather than picked from the menu.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void WinningALevelRaisesProgressButNeverPast36()
    {
        Play.Fresh();
        GameManager.instance.SelectLevel = 1;
        Play.Load("LevelScene");
        GameOverForLevel panel = Play.Find<GameOverForLevel>("GameOverForLevel");
        // Winning level 4 raises progress to 5. Winning level 2 afterwards leaves it at 5, and
        // winning level 36 at progress 36 keeps it at 36.
        GameManager.instance.SelectLevel = 4;
        panel.GameSuccess();
        Assert.Equal(5, GameManager.instance.LevelProgress);
        Assert.True(panel.successObj.activeSelf && !panel.failedObj.activeSelf);
        Assert.Equal(0, Time.timeScale);
        GameManager.instance.SelectLevel = 2;
        panel.GameSuccess();
        Assert.Equal(5, GameManager.instance.LevelProgress);
        PlayerPrefs.SetInt("LevelProgress", 36);
        GameManager.instance.SelectLevel = 36;
        panel.GameSuccess();
        Assert.Equal(36, GameManager.instance.LevelProgress);
        Assert.Contains("OnCompleted Level36", TalkingDataGA.Calls);
    }
}

public class LevelPlayTests
{
    [Fact]
    public void LevelOneIsPlacedFromItsFileAndWonByClearingItsStar()
    {
        Play.Fresh();
        GameManager.currGameMode = GAME_MODE.LEVEL;
        GameManager.instance.SelectLevel = 1;
        Play.Load("LevelScene");
        // One frame lets the scene place level 1: 2 balls, 10 blocks and one star block on wave 1.
        Engine.Frame();
        Assert.Equal(2, BallManager.Instance.ballNums);
        Assert.Equal(10, Engine.Objects.Count(o => o.GetComponent<Block>() != null));
        StarBlock star = Engine.Objects.Select(o => o.GetComponent<StarBlock>()).Single(s => s != null);
        Assert.Equal(1, star.CurrWave);

        // A straight shot clears the star and all blocks within 2 s. Two seconds later the success
        // panel shows and progress becomes 2.
        Play.Run("drag 320 700 320 450");
        Engine.Run(2);
        Assert.False(star.gameObject.activeSelf);
        Assert.Equal(0, Engine.Objects.Count(o => o.GetComponent<Block>() != null));
        Engine.Run(2);
        Assert.True(Play.Find<GameOverForLevel>("GameOverForLevel").successObj.activeInHierarchy);
        Assert.Equal(2, GameManager.instance.LevelProgress);
    }
}

public class LevelSelectTests
{
    [Fact]
    public void LevelsUpToTheProgressAreLitAndTheViewScrolledToTheCurrentOne()
    {
        Play.Fresh();
        PlayerPrefs.SetInt("LevelProgress", 14);
        Play.Load("MainMenu");
        Play.Run("click MainMenu OnClickLevel");
        Play.Run("wait 0.1");
        Assert.Equal(GAME_MODE.LEVEL, GameManager.currGameMode);
        Assert.True(Engine.FindAny("Level14").transform.Find("bright").gameObject.activeSelf);
        Assert.False(Engine.FindAny("Level15").transform.Find("bright").gameObject.activeSelf);
        // The content is scrolled so that its y equals 568 minus Level14's anchored y, bringing
        // the current level into view.
        Assert.Equal(568f - Play.Find<RectTransform>("Level14").anchoredPosition.y, Play.Find<RectTransform>("Content").anchoredPosition.y);

        // Choosing level 3 loads LevelScene showing 3 and logs the level's start.
        Play.Run("click LevelScene OnClickLevel 3");
        Assert.Equal("LevelScene", Engine.SceneName);
        Assert.Equal("3", Play.Text("LevelText"));
        Assert.Contains("OnBegin Level3", TalkingDataGA.Calls);
        Play.Load("Levels");
        Play.Run("click LevelScene OnClickBack");
        Assert.Equal("MainMenu", Engine.SceneName);
    }

    [Fact]
    public void ReachingTheBottomOffersOneReviveThatLiftsTheBlocksThenTheLevelFails()
    {
        Play.Fresh();
        PlayerPrefs.SetInt("Gold", 20);
        GameManager.currGameMode = GAME_MODE.LEVEL;
        GameManager.instance.SelectLevel = 1;
        Play.Load("LevelScene");
        // Three new rows bring the level's blocks to the bottom and open the revive offer.
        for (int turn = 0; turn < 3; turn++)
        {
            GameManager.instance.blockManager.CreateRow();
            Engine.Run(0.4f);
        }
        Assert.True(GameObject.Find("Relive") != null);
        float lowest = Play.With<Block>().Min(o => o.transform.position.y);
        Play.Run("click Relive OnClickGold");
        Assert.Null(GameObject.Find("Relive"));
        // The revive lifts every block by 2.7, three row steps of 0.9.
        Assert.Equal(lowest + 2.7f, Play.With<Block>().Min(o => o.transform.position.y), 3);

        // Further rows are added until the level-over panel appears, with at most four more. This
        // time the level fails and logs GameFailed.
        for (int turn = 0; turn < 4 && GameObject.Find("GameOverForLevel") == null; turn++)
        {
            GameManager.instance.blockManager.CreateRow();
            Engine.Run(0.4f);
        }
        Assert.True(GameObject.Find("Failed") != null);
        Assert.Contains("OnFailed Level1 GameFailed", TalkingDataGA.Calls);
    }
}
