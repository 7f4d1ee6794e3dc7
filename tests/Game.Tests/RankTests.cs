using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankTests
{
    [Fact]
    public void ARenameWithABannedWordIsRefused()
    {
        Play.Fresh();
        Play.Load("MainMenu");
        Player.Program.Run("click MainMenu OnClickAd");
        Player.Program.Run("click RankUI OnInputEnd the admin");
        Text tip = Play.Find<Text>("ChangeTip");
        Assert.True(tip.gameObject.activeSelf);
        Assert.Equal("Invalid name", tip.text);
        Assert.Equal("", PlayerPrefs.GetString("Username"));
    }
}
