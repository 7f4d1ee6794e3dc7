/*
 * These tests drive the start and menu scenes and the device-facing parts: ad, purchase, share and
 * sound calls. Phone.AdManager.Calls and TalkingDataGA.Calls record outgoing calls, so the tests
 * check those lists instead of a device. Gold and settings are read back from PlayerPrefs, and
 * Play.Run sends menu clicks and device messages.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheMenuFollowsTheSplashAfterTwoAndAHalfSecondsOrAtOnceOnATap()
    {
        Play.Fresh();
        Play.Load(Player.Scenes.Start);
        Assert.NotNull(IAPMain.instance.receivedProductDic);
        // The splash stays until 2.5 s: still Start at 2.3 s, MainMenu by 2.6 s. The tap path
        // below skips the wait.
        Engine.Run(2.3f);
        Assert.Equal("Start", Engine.SceneName);
        Engine.Run(0.3f);
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.NotNull(GameObject.Find("TalkingData"));
        Assert.Contains("OnStart default", TalkingDataGA.Calls);

        Play.Load(Player.Scenes.Start);
        Play.Run("click StartScene OnClickStartGame");
        Assert.Equal("MainMenu", Engine.SceneName);
    }

    [Fact]
    public void TheMenuShowsGoldSavesMusicFollowsTheDeviceAndCreditsPurchases()
    {
        Play.Fresh();
        PlayerPrefs.SetInt("Gold", 30);
        Play.Load("MainMenu");
        Engine.Run(0.6f);
        Assert.Equal("30", Play.Text("GoldText"));
        Assert.True(new[] { "RateButton", "ShopButton", "GiftcodeButton" }.All(b => GameObject.Find(b) != null));
        Assert.Contains("ShowBannerAd", Phone.AdManager.Calls);

        Play.Run("click MainMenu OnClickMusic");
        // Each read default is the opposite of the expected value, so a missing key fails the
        // check.
        Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
        Assert.Equal("musicOff", Play.Find<Image>("MusicButton").sprite.name);
        Play.Run("click MainMenu OnClickMusic");
        Assert.Equal(1, PlayerPrefs.GetInt("Music", 0));

        // Products 0 to 2 together add 1600 gold (30 + 1600 = 1630). Product 3 turns ads off
        // instead.
        foreach (int product in new[] { 0, 1, 2 }) Play.Run("click IAPMain ProvideContentByIndex " + product);
        Assert.Equal("1630", Play.Text("GoldText"));
        Play.Run("click IAPMain ProvideContentByIndex 3");
        Assert.Equal(0, PlayerPrefs.GetInt("AD", 1));
        Assert.Contains("RemoveAllAd", Phone.AdManager.Calls);
    }

    [Fact]
    public void TheGoldShopOrdersThroughThePhoneWhichNeverPays()
    {
        Play.Fresh();
        Play.Load("MainMenu");
        Play.Run("click Shop SetActive true");
        // The order is logged as not paid, so a second later gold is still 0 in both the pref and
        // the label.
        Play.Run("click Shop OnClickBuyIndex 1");
        Assert.Contains("order 1 002 500 Gold 12: not paid", Phone.AdManager.Calls);
        Engine.Run(1);
        Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
        Assert.Equal("0", Play.Text("GoldText"));
    }

    [Fact]
    public void TheDeviceMessagesFillProductsGrantContentAndGiveGold()
    {
        Play.Fresh();
        Play.Load("MainMenu");
        // The product message carries tab-separated fields, and the price is stored under the
        // product id gold500.
        Play.Run("click IAPMain ShowProductList 500 Gold\tA bag\tgold500\t$1.99");
        Assert.Equal("$1.99", IAPMain.instance.receivedProductDic["gold500"].localPrice);
        Play.Run("click IAPMain ProvideContent gold500");
        Assert.Equal(500, PlayerPrefs.GetInt("Gold"));
        int viewed = 0;
        // Only the video reward calls viewAdCallback. Gold ends at 500 + 5 + 7 = 512. The static
        // callback is cleared afterwards so it cannot leak into later tests.
        IAPMain.viewAdCallback = () => viewed++;
        Play.Run("click IAPMain GiveVideoRewardGold 5");
        Play.Run("click IAPMain GiveGold 7");
        IAPMain.viewAdCallback = null;
        Assert.Equal(512, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(1, viewed);
    }

    [Fact]
    public void TheItemShopSellsSkinsForTwoHundredGoldAndTheBallWearsTheSelectedOne()
    {
        Play.Fresh();
        PlayerPrefs.SetInt("Gold", 100);
        Play.Load("MainMenu");
        Play.Run("click MainMenu OnShopItem");
        Transform item2 = Engine.FindAny("Item2").transform;
        Assert.True(Engine.FindAny("Item0").transform.Find("SelectImage").gameObject.activeSelf);
        // 100 gold is under the 200 price, so the item stays unbought. At 250 the purchase leaves
        // 50.
        Play.Run("click ShopForItem OnClickItem 2");
        Assert.True(GameObject.Find("NotEnoughGold") != null);
        Assert.Equal(0, PlayerPrefs.GetInt("item2"));

        PlayerPrefs.SetInt("Gold", 250);
        Play.Run("click ShopForItem OnClickItem 2");
        Assert.Equal(50, PlayerPrefs.GetInt("Gold"));
        Assert.False(item2.Find("Buy").gameObject.activeSelf);
        Assert.True(item2.Find("SelectImage").gameObject.activeSelf);
        Play.Run("click ShopForItem OnClickItem 0");
        // Choosing an owned item again costs nothing and only selects it; the launched ball then
        // uses the ball2 sprite.
        Play.Run("click ShopForItem OnClickItem 2");
        Assert.Equal(50, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(2, PlayerPrefs.GetInt("selectItem"));

        Play.Load("Game");
        Play.Run("drag 320 700 320 450");
        Engine.Run(0.4f);
        Assert.Equal("ball2", Play.With<Ball>().Single().GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void HelpPagesFollowTheScrollAndRestoreIsHiddenOffIphone()
    {
        Play.Fresh();
        Play.Load("MainMenu");
        Play.Run("click MainMenu OnClickHelp");
        Play.Run("wait 0.1");
        Assert.Null(GameObject.Find("RestoreButton"));
        // A scroll of 0.7 selects page 2. Page 1 is turned off by hand so that the 0.2 scroll must
        // turn it back on.
        Play.Run("click HelpUI OnScrollChange 0.7,0");
        Assert.True(Play.Find<Toggle>("Page2").isOn);
        Play.Find<Toggle>("Page1").isOn = false;
        Play.Run("click HelpUI OnScrollChange 0.2,0");
        Assert.True(Play.Find<Toggle>("Page1").isOn);
        Play.Run("click HelpUI OnClickBack");
        Assert.Null(GameObject.Find("HelpUI"));
    }

    [Fact]
    public void SharingGoesThroughThePhoneAndOnlyTheFirstShareIsRewarded()
    {
        Play.Fresh();
        PlayerPrefs.SetInt("Best", 9);
        Play.Load("Game");
        Play.Run("click SharePanel SetActive true");
        Play.Run("click SharePanel OnClickShareTimeline");
        // The share calls pass the stored best of 9. Only the first UserShared grants 200 gold.
        Assert.Equal("ShareToWeixin 1 -1 9", Phone.AdManager.Calls.Last());
        Assert.Null(GameObject.Find("SharePanel"));
        Play.Run("click SharePanel SetActive true");
        Play.Run("click SharePanel OnClickShareScene");
        Assert.Equal("ShareToWeixin 0 0 9", Phone.AdManager.Calls.Last());

        Play.Run("click IAPMain UserShared");
        Play.Run("click IAPMain UserShared");
        Assert.Equal(200, PlayerPrefs.GetInt("Gold"));
        Assert.Single(Phone.AdManager.Calls, c => c == "ShareSuccess 200");
    }

    [Fact]
    public void SoundsPlayOnlyWithMusicOnAndNamesAreCutTo16()
    {
        Play.Fresh();
        AudioSource muted = new GameObject("muted").AddComponent<AudioSource>();
        // A sound requested while music is off stays silent, even after music is turned back on.
        AudioManager.Instance.SetMusic(0);
        AudioManager.Instance.Play(muted);
        AudioManager.Instance.SetMusic(1);
        Assert.False(muted.isPlaying);
        AudioSource heard = new GameObject("heard").AddComponent<AudioSource>();
        AudioManager.Instance.Play(heard);
        Assert.True(heard.isPlaying);

        Assert.StartsWith("Guest", AudioManager.Instance.GetUsername());
        // A 20-letter name is cut to its first 16 letters.
        AudioManager.Instance.SetUsername("ABCDEFGHIJKLMNOPQRST");
        Assert.Equal("ABCDEFGHIJKLMNOP", AudioManager.Instance.GetUsername());
    }

    [Fact]
    public void JsonTextParsesToANode()
    {
        // Parsing and reprinting drops the whitespace.
        Assert.Equal("{\"a\":[1,2]}", SimpleJSON.JSON.Parse("{ \"a\": [1, 2] }").ToString());
    }
}
