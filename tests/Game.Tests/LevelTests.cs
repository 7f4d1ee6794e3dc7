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
        Engine.Frame();
        Assert.Equal(2, BallManager.Instance.ballNums);
        Assert.Equal(10, Engine.Objects.Count(o => o.GetComponent<Block>() != null));
        StarBlock star = Engine.Objects.Select(o => o.GetComponent<StarBlock>()).Single(s => s != null);
        Assert.Equal(1, star.CurrWave);

        Player.Program.Run("drag 320 700 320 450");
        Engine.Run(2);
        Assert.False(star.gameObject.activeSelf);
        Assert.Equal(0, Engine.Objects.Count(o => o.GetComponent<Block>() != null));
        Engine.Run(2);
        Assert.True(Play.Find<GameOverForLevel>("GameOverForLevel").successObj.activeInHierarchy);
        Assert.Equal(2, GameManager.instance.LevelProgress);
    }
}
