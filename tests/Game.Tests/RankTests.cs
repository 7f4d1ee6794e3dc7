/*
 * These tests cover the rank list in the main menu. Play.RankServer starts an empty local server,
 * and the list is read through its child rows. Fresh sets the lowest listed score to 56, so a best
 * of 120 is uploaded on rename and a best of 10 is not. With no server the list reports a failed
 * load.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankTests
{
    static Transform List => Play.Find<GridLayoutGroup>("RankList").transform;

    /// <summary>
    /// Reads the text of the named cell in a list row.
    /// </summary>
    static string Cell(int row, string name) => List.GetChild(row).Find(name).GetComponent<Text>().text;

    [Fact]
    public void ARenameAboveTheLowestScoreIsUploadedAndTheOwnRowMarked()
    {
        Play.Fresh();
        using (Play.RankServer())
        {
            PlayerPrefs.SetInt("Best", 120);
            Play.Load("MainMenu");
            Play.Run("click MainMenu OnClickAd");
            // The list starts empty. The rename then uploads the best of 120.
            Assert.Equal(0, List.childCount);
            Play.Run("click RankUI OnInputEnd Ann");
            Assert.Equal("Rename Success", Play.Find<Text>("ChangeTip").text);

            Play.Run("click RankUI OnClickClose");
            Play.Run("click MainMenu OnClickAd");
            Assert.Equal(1, List.childCount);
            Assert.Equal("Ann", Cell(0, "NameText"));
            Assert.Equal("120", Cell(0, "ScoreText"));
            // The player's own row has a green channel of 238/255, and MyRank shows 1.
            Assert.Equal(238f / 255f, List.GetChild(0).GetComponent<Image>().color.g);
            Assert.Equal("1", Play.Find<Text>("MyRank").text);
            Assert.False(Play.Find<Text>("TipText").gameObject.activeSelf);
        }
    }

    [Fact]
    public void ARenameIsRefusedForABannedWordAndNotUploadedBelowTheLowestScore()
    {
        Play.Fresh();
        using (Play.RankServer())
        {
            PlayerPrefs.SetInt("Best", 10);
            Play.Load("MainMenu");
            Play.Run("click MainMenu OnClickAd");
            // A name containing a banned word is refused in red, and the stored name keeps its
            // Guest default.
            Play.Run("click RankUI OnInputEnd the admin");
            Text tip = Play.Find<Text>("ChangeTip");
            Assert.Equal("Invalid name", tip.text);
            Assert.Equal(Color.red, tip.color);
            Assert.StartsWith("Guest", PlayerPrefs.GetString("Username"));

            Play.Run("click RankUI OnInputEnd Bob");
            Assert.Equal("Rename Success", tip.text);
            Assert.Equal("Bob", PlayerPrefs.GetString("Username"));
            Play.Run("click RankUI OnClickClose");
            Play.Run("click MainMenu OnClickAd");
            // The best of 10 is below 56, so the rename is saved but nothing is uploaded.
            Assert.Equal(0, List.childCount);
        }
    }

    [Fact]
    public void TheListSaysLoadingFailedWhenNoServerAnswers()
    {
        Play.Fresh();
        Play.Load("MainMenu");
        // Without RankServer, requests go to a proxy on a closed local port, so the list shows the
        // red failure text.
        Play.Run("click MainMenu OnClickAd");
        Text tip = Play.Find<Text>("TipText");
        Assert.Equal("Loading failed", tip.text);
        Assert.Equal(Color.red, tip.color);
    }
}
