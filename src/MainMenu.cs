/*
 * Drives the main menu scene. Awake keeps the screen awake, initialises IAPMain and makes sure an
 * object named TalkingData exists, loading it from Resources if the scene lacks one. Start
 * refreshes the gold and music display, registers PurchasePrivideContent as the purchase callback,
 * schedules the banner request and shows or hides the rate, shop and gift-code buttons according
 * to IAPMain.instance. Button handlers play the click sound through AudioManager, open panels,
 * flip the music setting or load the Game or Levels scene. Gold lives in PlayerPrefs under "Gold",
 * and code that changes it calls UpdateShow afterwards to re-read it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public GameObject shopItemObj;
    public GameObject helpObj;
    public GameObject rankPanel;

    public Button musicButton;
    public Sprite musicOn;
    public Sprite musicOff;

    public Button adButton;
    public Sprite adOn;
    public Sprite adOff;

    public Text goldText;

    public Button rateButton;

    public GameObject shopButton;
    public GameObject giftcodeButton;

    /// <summary>
    /// Click sound source taken from this object in Awake; every handler that plays it expects the
    /// component to be present.
    /// </summary>
    private AudioSource btnAudio;

    // Use this for initialization
    void Awake()
    {
        btnAudio = GetComponent<AudioSource>();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        IAPMain.Init();
        // Find-then-instantiate keeps a single analytics object across returns to this scene; the
        // rename is needed because Instantiate appends "(Clone)", which Find would otherwise not
        // match next time.
        GameObject tdObj = GameObject.Find("TalkingData");
        if(tdObj==null)
        {
            tdObj = Instantiate(Resources.Load("TalkingData")) as GameObject;
            tdObj.name = "TalkingData";
        }
    }

    /// <summary>
    /// Grants the content for a purchase index: 0, 1 and 2 add 200, 500 and 900 gold, 3 calls
    /// CloseAd, and any other index grants nothing. The display is refreshed in every case. For
    /// example, index 1 with 300 gold stored leaves 800.
    /// </summary>
    void PurchasePrivideContent(int paycodeIdx)
    {
        if(paycodeIdx == 0)
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold",0) + 200);
        else if(paycodeIdx == 1)
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold", 0) + 500);
        else if(paycodeIdx == 2)
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold", 0) + 900);
        else if(paycodeIdx == 3)
            AudioManager.Instance.CloseAd();

        UpdateShow();
    }

    // Use this for initialization
    void Start()
    {
        UpdateShow();

        // Delayed half a second through Invoke, which looks RequestAd up by its name string, so
        // renaming that method stops the banner request.
        Invoke("RequestAd", 0.5f);

        // Overwrites a static callback; Shop registers its own when enabled, so whichever assigned
        // it last receives purchase results.
        IAPMain.purchaseCallback = PurchasePrivideContent;

        if (IAPMain.instance != null)
        {
            if (IAPMain.instance.IsCanRate())
                rateButton.gameObject.SetActive(true);
            else
                rateButton.gameObject.SetActive(false);

            if (IAPMain.instance.IsCanCharge())
                shopButton.SetActive(true);
            else
                shopButton.SetActive(false);
            if(IAPMain.instance.IsCanGiftcode())
            {
                giftcodeButton.SetActive(true);
            }
            else
            {
                giftcodeButton.SetActive(false);
            }
        }
        else
        {
            rateButton.gameObject.SetActive(false);
            shopButton.gameObject.SetActive(false);
            giftcodeButton.SetActive(false);
        }
    }

    void RequestAd()
    {
        if (IAPMain.instance != null)
            IAPMain.instance._ShowBannerAd();
    }

    public void OnClickGiftcode()
    {
        if(IAPMain.instance != null)
        {
            IAPMain.instance.userGiftcode();
        }
    }

    public void UpdateShow()
    {
        // GetInt without a default returns 0 when "Gold" has never been set.
        goldText.text = string.Format("{0}", PlayerPrefs.GetInt("Gold"));
        UpdateMusicButton();
        UpdateAdButton();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnClickRate()
    {
        IAPMain.instance._GoRatePage();
        AudioManager.Instance.Play(btnAudio);
    }

    public void OnStartGame()
    {
        AudioManager.Instance.Play(btnAudio);
        GameManager.currGameMode = GAME_MODE.ENDLESS;
        // A saved ProgressRow above 1 can be resumed only a limited number of times. Each start
        // increments MemoryTimes, and once it passes 3 both keys are reset to 0. For example,
        // MemoryTimes 3 becomes 4, which clears ProgressRow so the run starts fresh.
        int lastRow = PlayerPrefs.GetInt("ProgressRow", 0);
        if (lastRow > 1)
        {
            int times = PlayerPrefs.GetInt("MemoryTimes", 0);

            times++;
            if (times > 3)
            {
                PlayerPrefs.SetInt("ProgressRow", 0);
                PlayerPrefs.SetInt("MemoryTimes", 0);
            }
            else
            {
                PlayerPrefs.SetInt("MemoryTimes", times);
            }
        }
        SceneManager.LoadScene("Game");
        // LoadScene takes effect on the next frame, so this call still runs.
        TDGAMission.OnBegin("playgame");
    }

    public void OnClickLevel()
    {
        AudioManager.Instance.Play(btnAudio);
        GameManager.currGameMode = GAME_MODE.LEVEL;
        SceneManager.LoadScene("Levels");
    }

    public void OnShopItem()
    {
        shopItemObj.SetActive(true);
        AudioManager.Instance.Play(btnAudio);
    }

    public void OnClickHelp()
    {
        helpObj.SetActive(true);
        AudioManager.Instance.Play(btnAudio);
    }

    /// <summary>
    /// Toggles openMusic between 1 and 0; any value other than 1 counts as off and is switched on.
    /// </summary>
    public void OnClickMusic()
    {
        if(AudioManager.Instance.openMusic == 1)
        {
            AudioManager.Instance.SetMusic(0);
        }
        else
        {
            AudioManager.Instance.SetMusic(1);
        }
        AudioManager.Instance.Play(btnAudio);
        UpdateMusicButton();
    }

    public void OnClickAd()
    {
        // Opens the rank panel.
        rankPanel.SetActive(true);
        AudioManager.Instance.Play(btnAudio);
    }

    void UpdateMusicButton()
    {
        if(AudioManager.Instance.openMusic == 1)
        {
            musicButton.GetComponent<Image>().sprite = musicOn;
        }
        else
        {
            musicButton.GetComponent<Image>().sprite = musicOff;
        }
    }

    void UpdateAdButton()
    {
    }
}
