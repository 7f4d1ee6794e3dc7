using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void WinningALevelRaisesProgressButNeverPast36()
    {
        Play.Fresh();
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
