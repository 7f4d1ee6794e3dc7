/*
 * The revive offer. When enabled, it counts down from countNum once per second with a tick sound.
 * At zero it hides itself and opens the game-over panel with a GameFailed message. Instead, the
 * player can pay 20 gold or, when IAPMain reports a relive ad ready, watch an ad. Both of those
 * paths stop the countdown, call the block manager's Relive and log a Relive analytics event
 * tagged with the game mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class Relive : MonoBehaviour 
{
	public Text textCountDown;
	public int countNum = 5;
	public GameObject freeButton;
	public GameObject gameOverPanel;
	public GameObject notEnoughGoldPanel;
	public AudioSource countSrc;

	private int counter;

	void OnEnable()
	{
		// 显示免费复活按钮
		if (IAPMain.instance != null) 
		{
			// When IAPMain is absent, the free button keeps whatever active state it already had.
			if (IAPMain.instance._IsReliveAdReady ()) 
			{
				freeButton.SetActive (true);
			} else 
			{
				freeButton.SetActive (false);
			}
		}

		counter = countNum;
		textCountDown.text = string.Format ("{0}", counter);

		AudioManager.Instance.Play (countSrc);
		InvokeRepeating ("CountDown", 1f, 1f);
	}


	private void CountDown()
	{
		// Pre-decrement: with countNum 5 the text reads 4 after one second, and the panel closes
		// five seconds after it is enabled.
		textCountDown.text = string.Format ("{0}", --counter);
		AudioManager.Instance.Play (countSrc);

		if (counter <= 0) 
		{
			CancelInvoke ();
			gameObject.SetActive (false);

			gameOverPanel.SetActive (true);
			gameOverPanel.SendMessage ("GameFailed", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnClickGold()
	{
		// 判断金币数量
		int currGold = PlayerPrefs.GetInt ("Gold");
		// With too little gold, the countdown keeps running and this panel stays open while the
		// notice is shown.
		if (currGold >= 20) 
		{
			currGold -= 20;
			PlayerPrefs.SetInt ("Gold", currGold);

			GameManager.instance.blockManager.Relive ();

			CancelInvoke ();
			GameUI.Instance.UpdateShow ();

			if (GameManager.currGameMode == GAME_MODE.ENDLESS) 
			{
				var obj = new System.Collections.Generic.Dictionary<string,object> ();
				obj.Add ("Endless", "Gold");
				TalkingDataGA.OnEvent ("Relive", obj);
			} else if (GameManager.currGameMode == GAME_MODE.LEVEL) 
			{
				var obj = new System.Collections.Generic.Dictionary<string,object> ();
				obj.Add ("Level", GameManager.instance.SelectLevel);
				obj.Add ("Reason", "Gold");
				TalkingDataGA.OnEvent ("Relive", obj);
			}
		} else 
		{
			notEnoughGoldPanel.SetActive (true);
			return;
		}
		// The panel hides only after a successful payment.
		gameObject.SetActive (false);
	}

	public void OnClickFree()
	{
		CancelInvoke ();
		gameObject.SetActive (false);

		GameManager.instance.blockManager.Relive ();
		IAPMain.instance._ShowReliveAd ();

		if (GameManager.currGameMode == GAME_MODE.ENDLESS) 
		{
			var obj = new System.Collections.Generic.Dictionary<string,object> ();
			obj.Add ("Endless", "WatchAd");
			TalkingDataGA.OnEvent ("Relive", obj);
		} else if (GameManager.currGameMode == GAME_MODE.LEVEL) 
		{
			var obj = new System.Collections.Generic.Dictionary<string,object> ();
			obj.Add ("Level", GameManager.instance.SelectLevel);
			obj.Add ("Reason", "WatchAd");
			TalkingDataGA.OnEvent ("Relive", obj);
		}
	}
}
