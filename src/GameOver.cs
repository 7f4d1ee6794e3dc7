/*
 * Game-over screen. Enabling it freezes time, records the best row reached and clears saved board
 * progress; when the ad service exists, it also shows an interstitial and decides whether sharing
 * is offered. Start sends the stored best score to a score server, and the buttons end the tracked
 * mission before loading a scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
{
    public Text currLevelText;
    public Text bestText;

    public GameObject shareButton;
    public GameObject sharePanel;

    void Start()
	{
		// Start runs after the first OnEnable, so the uploaded Best already includes this game's
		// row.
		StartCoroutine(UploadScore());
    }

	void OnEnable()
    {
        // Time stays frozen while the screen is shown; OnDisable restores it.
        Time.timeScale = 0;
        Statistics.instance.totalLevel += Statistics.instance.currLevel;
        Debug.Log("totalLevel = " + Statistics.instance.totalLevel);
        if (IAPMain.instance != null)
        {
			IAPMain.instance._ShowInterstitialAd();
			if(IAPMain.instance.IsCanShare()){
				shareButton.gameObject.SetActive(true);
			}else{
				shareButton.gameObject.SetActive(false);
			}
        }

        Statistics.instance.totalLevel = 0;
        // Zeroing the saved row makes the next game scene start a new board instead of loading
        // one.
        PlayerPrefs.SetInt("ProgressRow", 0);
        // best is read before it may be raised, so bestText shows the previous best.
        int best = PlayerPrefs.GetInt("Best");
        if (Statistics.instance.currLevel > best)
        {
            PlayerPrefs.SetInt("Best", Statistics.instance.currLevel);
        }

        currLevelText.text = string.Format("{0}", Statistics.instance.currLevel);
        bestText.text = string.Format("{0} {1}", Language.LanguageService.Instance.GetFromFile("Best", "Best"), best);
    }

    //上传到服务端
    IEnumerator UploadScore()
    {
        if (IAPMain.instance == null)
        {
            // Gives the ad service one second to appear before its device id is read.
            yield return new WaitForSeconds(1);
        }

        string id = IAPMain.instance._GetDeviceId();
        string name = AudioManager.Instance.GetUsername();
        RankUI.RequestData reqData = new RankUI.RequestData(id, name, PlayerPrefs.GetInt("Best", 0));
        string jsonStr = JsonUtility.ToJson(reqData);
        Debug.Log("jsonStr = " + jsonStr);
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("json", jsonStr);
        var www = new WWW("http://scores.example/CrazyballUpload", wwwForm);
        yield return www;

        if (www.error == null)//没有报错
        {
            Debug.Log("已上传………………。……。。……。……。……。……。……。。……。……");
        }
    }

    void OnDisable()
    {
        Time.timeScale = 1;
    }

    public void OnMainMenu()
    {
        TDGAMission.OnCompleted("playgame");
        SceneManager.LoadScene("MainMenu");
    }

    public void OnReplay()
    {
        TDGAMission.OnCompleted("playgame");
        SceneManager.LoadScene("Game");
        TDGAMission.OnBegin("playgame");
    }

    public void OnClickShare()
    {
        sharePanel.SetActive(true);
    }
}
