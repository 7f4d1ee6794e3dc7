/*
 * In-game HUD that shows the current level, best score and gold, forwards pointer presses,
 * releases and drags to BallManager, and opens the pause panel. Level and gold updates also write
 * Best and Gold to PlayerPrefs.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.EventSystems;

public class GameUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Set in Awake; BlockManager reaches UpdateLevel through it.
    /// </summary>
    public static GameUI Instance;
    public Text levelText;
    public Text highText;
    public Text goldText;

    public GameObject pauseObj;

    AudioSource aSrc;
    void Awake()
    {
        Instance = this;
        aSrc = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        highText.text = string.Format("{0}", PlayerPrefs.GetInt("Best",0));
        UpdateGold(0);
        // Any exception from the ad calls, including one from a missing IAPMain instance, is
        // ignored, so the HUD still opens.
        try
        {
            if (!IAPMain.instance._IsReliveAdReady())
            {
                IAPMain.instance._RequestReliveVideoAd();
            }
            if (!IAPMain.instance._IsInterstitialAdReady())
            {
                IAPMain.instance._RequestInterstitialAd();
            }
        }
        catch (System.Exception)
        {
        }
    }


    void Update()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        BallManager.Instance.OnPointerDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        BallManager.Instance.OnPointerUp(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        BallManager.Instance.OnDrag(eventData);
    }

    public void UpdateLevel(int level)
    {
        levelText.text = string.Format("{0}", level);
        // Best is raised as soon as the level passes it, not only at game over.
        if (PlayerPrefs.GetInt("Best") < level)
        {
            PlayerPrefs.SetInt("Best", level);
            highText.text = string.Format("{0}", level);
        }
    }

    public void UpdateGold(int num)
    {
        // Adds num to the saved gold and shows the total; UpdateGold(0) only refreshes the display
        // and plays no sound.
        int gold = PlayerPrefs.GetInt("Gold", 0) + num;
        goldText.text = string.Format("{0}", gold);
        PlayerPrefs.SetInt("Gold", gold);
        if (num > 0)
        {
            AudioManager.Instance.Play(aSrc);
        }
    }

    public void UpdateShow()
    {
        goldText.text = string.Format("{0}", PlayerPrefs.GetInt("Gold", 0));
    }

    public void OnPause()
    {
        Debug.Log("Onpause");
        pauseObj.SetActive(true);
    }
}
