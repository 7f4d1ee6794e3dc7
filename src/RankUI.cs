/*
 * Shows the online leaderboard and lets the player rename themselves. Each time the panel is
 * enabled it fills in the stored name and best score, shows a localised loading tip, clears old
 * rows and starts LoadTopList. LoadTopList posts the device id, name and best score as JSON in a
 * form field and builds one row per returned entry. It tints the player's own row, copies that
 * rank to currRank and stores the last entry's score as toplistLowestScore. OnInputEnd compares
 * the best score with that value to decide whether a rename is uploaded through ChangeName or only
 * saved locally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Language;

public class RankUI : MonoBehaviour
{
    /// <summary>
    /// Serializable so JsonUtility can read and write it; it serves both as the request body and as
    /// one leaderboard entry in responses.
    /// </summary>
    [System.Serializable]
    public struct RequestData
    {
        public string deviceId;
        public string name;
        public int score;
        public int rank;

        public RequestData(string id, string name, int score)
        {
            this.deviceId = id;
            this.name = name;
            this.score = score;
            // Requests carry a fixed rank of 9999, while entries parsed from a response take
            // whatever rank the JSON holds.
            this.rank = 9999;
        }
    }

    /// <summary>
    /// Top-level response shape for JsonUtility; the field names must match the JSON keys.
    /// </summary>
    [System.Serializable]
    public struct ResponseData
    {
        public string result;
        public string msg;
        public RequestData[] dataList;
    }

    public GridLayoutGroup layoutGroup;
    public GameObject itemPrefab;

    [Header("用户信息")]
    public InputField currUsername;
    public Text currRank;
    public Text currScore;

    [Header("加载提示")]
    public Text tipText;
    public Text changeTip;
    /// <summary>
    /// English strings used as lookup keys for LanguageService.GetFromFile.
    /// </summary>
    private string loadingText = "Loading...";
    private string loadFailedText = "Loading failed";

    private string changeSuccess = "Rename Success";
    private string changeFailed = "Invalid name";

    // Use this for initialization
    void Start()
    {
        // Start runs after the first OnEnable, so this call happens once, after the first toplist
        // request has already begun.
        AudioManager.Instance.loadKeywords();
    }

    void OnEnable()
    {
        int best = PlayerPrefs.GetInt("Best", 0);
        string name = AudioManager.Instance.GetUsername();
        currUsername.text = name;
        currScore.text = string.Format("{0}", best);

        tipText.text = LanguageService.Instance.GetFromFile(loadingText, tipText.text);

        tipText.color = Color.white;
        tipText.gameObject.SetActive(true);

        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop and every old row is removed by index.
        for (int i = 0; i < layoutGroup.transform.childCount; i++)
        {
            Transform trans = layoutGroup.transform.GetChild(i);
            Destroy(trans.gameObject);
        }

        StartCoroutine(LoadTopList());
    }

    void OnDisable()
    {

    }

    public void OnClickChangeName()
    {
        currUsername.ActivateInputField();
    }

    /// <summary>
    /// A name that checkKeywords flags is rejected with a red tip and not saved. Otherwise it is
    /// saved locally and uploaded only if the best score beats the lowest score on the last loaded
    /// list. When it is not uploaded, the green success tip shows at once.
    /// </summary>
    public void OnInputEnd(string text)
    {
        if (AudioManager.Instance.checkKeywords(text))
        {
            changeTip.text = LanguageService.Instance.GetFromFile(changeFailed, changeTip.text);
            changeTip.color = Color.red;
            changeTip.gameObject.SetActive(true);
            return ;
        }
        AudioManager.Instance.SetUsername(text);
        // toplistLowestScore is set only by LoadTopList here, so before any list loads it holds
        // AudioManager's initial value.
        if(PlayerPrefs.GetInt("Best") > AudioManager.Instance.toplistLowestScore)
            StartCoroutine(ChangeName());
        else
        {
            changeTip.text = LanguageService.Instance.GetFromFile(changeSuccess, changeTip.text);
            changeTip.color = Color.green;
            changeTip.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Sends the same JSON payload as LoadTopList to a different endpoint. The success tip appears
    /// only when the request has no error; on failure nothing is shown.
    /// </summary>
    System.Collections.IEnumerator ChangeName()
    {
        string id = IAPMain.instance._GetDeviceId();
        string name = AudioManager.Instance.GetUsername();
        RequestData reqData = new RequestData(id, name,
            PlayerPrefs.GetInt("Best", 0));
        string jsonStr = JsonUtility.ToJson(reqData);
        Debug.Log("jsonStr = " + jsonStr);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("json", jsonStr);
        WWW www = new WWW("http://rank-server.example/CrazyballUpload", wwwForm);
        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return www;

        if (www.error == null)
        {
            changeTip.text = changeSuccess;
            changeTip.color = Color.green;
            changeTip.gameObject.SetActive(true);
        }
    }

    System.Collections.IEnumerator LoadTopList()
    {
        string id = IAPMain.instance._GetDeviceId();
        string name = AudioManager.Instance.GetUsername();
        RequestData reqData = new RequestData(id, name,
            PlayerPrefs.GetInt("Best", 0));
        string jsonStr = JsonUtility.ToJson(reqData);
        Debug.Log("jsonStr = " + jsonStr);

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("json", jsonStr);
        WWW www = new WWW("http://rank-server.example/CrazyballToplist", wwwForm);
        yield return www;

        if (www.error != null)
        {
            Debug.Log(www.error);
            tipText.text = LanguageService.Instance.GetFromFile(loadFailedText, tipText.text);
            tipText.color = Color.red;
            tipText.gameObject.SetActive(true);
        }
        else
        {
            tipText.gameObject.SetActive(false);
            Debug.Log(www.text);

            ResponseData dat = JsonUtility.FromJson<ResponseData>(www.text);
            foreach (RequestData req in dat.dataList)
            {
                GameObject obj = GameObject.Instantiate(itemPrefab);
                obj.transform.SetParent(layoutGroup.transform, false);

                Image bg = obj.GetComponent<Image>();

                Text rankText = obj.transform.Find("RankText").GetComponent<Text>();
                rankText.text = string.Format("{0}", req.rank);

                Text nameText = obj.transform.Find("NameText").GetComponent<Text>();
                nameText.text = string.Format("{0}", req.name);

                Text scoreText = obj.transform.Find("ScoreText").GetComponent<Text>();
                scoreText.text = string.Format("{0}", req.score);

                // The row whose deviceId matches this device is the player's. Its background gets
                // new red and green values while blue and alpha are kept, and its rank text is
                // copied to currRank.
                if (req.deviceId == id)
                {
                    Color c = bg.color;
                    c.r = 1.0f * 51.0f / 255.0f;
                    c.g = 1.0f * 238.0f / 255.0f;

                    bg.color = c;

                    currRank.text = rankText.text;
                }
            }

            // Entries are used in response order, and the last entry's score becomes the threshold
            // OnInputEnd compares against. An empty list leaves that threshold unchanged.
            if (dat.dataList.Length > 0)
                AudioManager.Instance.toplistLowestScore = dat.dataList[dat.dataList.Length - 1].score;
        }
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
