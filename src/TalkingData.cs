/*
 * Analytics object that persists across scenes. On Start it stores itself as instance, starts the
 * analytics session with the channel name from IAPMain and sets the account to the device id.
 * Destroying it ends the session, and setBest records a level on the account.
 */
using UnityEngine;

public class TalkingData : MonoBehaviour {
    public static TalkingData instance;

    private TDGAAccount account;

    // Use this for initialization
    void Start() {
        instance = this;
        DontDestroyOnLoad(this);
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", IAPMain.instance.GetChannelName());
        account = TDGAAccount.SetAccount(IAPMain.instance._GetDeviceId());
    }

    // Update is called once per frame
    void Update() {

    }

    void OnDestroy() {
        TalkingDataGA.OnEnd();
    }

    public void setBest(int level)
    {
        account.SetLevel(level);
    }
}
