using UnityEngine;
using PathologicalGames;
using System.Runtime.InteropServices;

public class IAPMain : MonoBehaviour 
{
	public delegate void PurchaseCallback(int index);
	public delegate void ViewAdCallback();

	public static IAPMain instance;
	private AndroidJavaClass adManager;

	public string[] productLists;
	public string[] paycodes;
	public string[] productNames;
	public int[] productPrices;

	#if UNITY_IPHONE
	[DllImport("__Internal")]
	private static extern void InitIAPManager();

	[DllImport("__Internal")]
	private static extern bool IsProductAvailable();

	[DllImport("__Internal")]
	private static extern void RequstProductInfo(string s);

	[DllImport("__Internal")]
	private static extern void BuyProduct(string s);

	[DllImport("__Internal")]
	private static extern void ShareToWeixin(int scene, int currNum, int best);
	
	[DllImport("__Internal")]
	private static extern string GetDeviceId();


	#region Admob
	[DllImport("__Internal")]
	private static extern void RequestRewardAd();
	
	[DllImport("__Internal")]
	private static extern bool IsRewardReady();
	
	[DllImport("__Internal")]
	private static extern void ShowRewardAd();
	
	[DllImport("__Internal")]
	private static extern void RequestInterstitialAd();
	
	[DllImport("__Internal")]
	private static extern bool IsInterstitialAdReady();
	
	[DllImport("__Internal")]
	private static extern void ShowInterstitialAd();
	
	[DllImport("__Internal")]
	private static extern void ShowBannerAd();


	[DllImport("__Internal")]
	private static extern void RequestReliveVideoAd();
	
	[DllImport("__Internal")]
	private static extern bool IsReliveReady();
	
	[DllImport("__Internal")]
	private static extern void ShowReliveAd();
	#endregion

	[DllImport("__Internal")]
	private static extern void GoRatePage();

	[DllImport("__Internal")]
	private static extern void RemoveAllAd();

	[DllImport("__Internal")]
	private static extern void RestorePurchase();

	[DllImport("__Internal")]
	private static extern void ShareSuccess(int gold);

#endif
	

	public static PurchaseCallback purchaseCallback = null;
	public static ViewAdCallback viewAdCallback = null;

	public System.Collections.Generic.Dictionary<string,IAPStruct> receivedProductDic    {get;set;}
	
	void ShowProductList(string s)
	{
		Debug.Log ("product  = "+s);
		string[] strs = s.Split ('\t');
		IAPStruct message = new IAPStruct();
		message.localTitle = strs[0];
		message.localDesc = strs[1];
		message.productId = strs[2];
		message.localPrice = strs[3];
		receivedProductDic.Add(message.productId,message);
	}
	
	void ProvideContent(string productId)
	{
		Debug.Log("[MsgFrom ios]proivideContent : "+productId);
		for(int i=0;i<productLists.Length;i++)
		{
			if(productLists[i].Equals(productId))
			{
				if(purchaseCallback != null)
				{
					purchaseCallback(i);
				}
				break;
			}
		}
	}

	void ProvideContentByIndex(string index)
	{
		if(purchaseCallback != null)
		{
			purchaseCallback(int.Parse(index));
		}
	}

	public void GiveVideoRewardGold(string goldNum)
	{
		int num = int.Parse(goldNum);
		PlayerPrefs.SetInt("Gold",PlayerPrefs.GetInt("Gold",0) + num);
		Debug.Log("GiveVideoRewardGold = " + num);
		if(viewAdCallback != null)
		{
			viewAdCallback();
		}
	}

	public void GiveGold(string goldNum)
	{
		int num = int.Parse(goldNum);
		PlayerPrefs.SetInt("Gold",PlayerPrefs.GetInt("Gold",0) + num);
		Debug.Log("GiveGold = " + num);
	}

	void UserShared(string s)
	{
		int sharedNum = PlayerPrefs.GetInt("Shared",0);
		if(sharedNum == 0)
		{
			PlayerPrefs.SetInt("Gold",PlayerPrefs.GetInt("Gold",0) + 200);
			PlayerPrefs.SetInt("Shared",1);

			if(Application.platform == RuntimePlatform.Android)
				adManager.CallStatic("ShareSuccess",200);
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
#if UNITY_IPHONE
				ShareSuccess(200);
#endif
			}

		}
	}

	public static void Init() {
    	GameObject tmp = GameObject.Find("IAPMain");
    	if (tmp == null) {

    		tmp = Object.Instantiate(Resources.Load("IAPMain")) as GameObject;
    		tmp.name = "IAPMain";
    		instance = tmp.GetComponent<IAPMain>();
    	}
    }

    void Awake() {
        instance = this;
    }


	// Use this for initialization
	void Start () {
		instance = this;
		DontDestroyOnLoad(this);
		receivedProductDic = new System.Collections.Generic.Dictionary<string,IAPStruct>();
		if(Application.platform == RuntimePlatform.Android)
		{
			adManager = new AndroidJavaClass("com.midavik.crazyball.main.AdManager");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
#if UNITY_IPHONE
			InitIAPManager();
			RequstProductInfo(string.Join("\t",productLists));
#endif
		}
		
	}

	public void BuyProductByIdx(int idx)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			this.adManager.CallStatic("order", idx,paycodes[idx],productNames[idx],productPrices[idx]);
		}
		else
		{
			this.BuyProductById (productLists[idx]);
		}
	}

	public void BuyProductById(string gid)
	{
		Debug.Log("gid = "+gid);

		if(Application.platform == RuntimePlatform.Android)
		{

		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
#if UNITY_IPHONE
			BuyProduct(gid);
#endif
		}
		
	}


	public void ShareWeixin(int scene, int currnum, int best)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			adManager.CallStatic("ShareToWeixin",scene,currnum,best);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
#if UNITY_IPHONE
			ShareToWeixin(scene, currnum, best);
#endif
		}
	}


	public void _RequestRewardAd()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				adManager.CallStatic("RequestRewardAd");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
#if UNITY_IPHONE
				RequestRewardAd();
#endif
			}
		}
	}
	
	public bool _IsRewardReady()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return adManager.CallStatic<bool>("IsRewardReady");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
#if UNITY_IPHONE
				return IsRewardReady();
#endif
			}
		}

		return false;
	}
	
	public void _ShowRewardAd()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				adManager.CallStatic("ShowRewardAd");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
#if UNITY_IPHONE
				ShowRewardAd();
#endif
			}
		}
	}



	public void _RequestInterstitialAd()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				adManager.CallStatic("RequestInterstitialAd");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
#if UNITY_IPHONE
				RequestInterstitialAd();
#endif
			}
		}
	}
	
	public bool _IsInterstitialAdReady()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return adManager.CallStatic<bool>("IsInterstitialAdReady");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
#if UNITY_IPHONE
				return IsInterstitialAdReady();
#endif
			}
		}

		return false;
	}
	
	public void _ShowInterstitialAd()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				adManager.CallStatic("ShowInterstitialAd");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
#if UNITY_IPHONE
				ShowInterstitialAd();
#endif
			}
		}
	}

	public bool IsCanShare()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			return adManager.CallStatic<bool>("IsCanShare");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return true;
		}
		return true;
	}

	public bool IsCanRate()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			return adManager.CallStatic<bool>("IsCanRate");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return true;
		}
		return true;
	}

	public bool IsCanCharge()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			return adManager.CallStatic<bool>("IsCanCharge");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return true;
		}
		return true;
	}

	public bool IsCanGiftcode()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			return adManager.CallStatic<bool>("IsCanGiftcode");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return false;
		}
		return false;
	}

	public void userGiftcode()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			adManager.CallStatic("useActivationCode");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
	}

	#region Relive
	public void _ShowReliveAd()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				adManager.CallStatic("ShowReliveAd");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				#if UNITY_IPHONE
				ShowReliveAd();
				#endif
			}
		}
	}

	public void _RequestReliveVideoAd()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				adManager.CallStatic("RequestReliveVideoAd");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				#if UNITY_IPHONE
				RequestReliveVideoAd();
				#endif
			}
		}
	}

	public bool _IsReliveAdReady()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return adManager.CallStatic<bool>("IsReliveReady");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				#if UNITY_IPHONE
				return IsReliveReady();
				#endif
			}
		}
		return false;
	}
	#endregion
	
	public void _ShowBannerAd()
	{
		if(AudioManager.Instance.openAd == 1)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				adManager.CallStatic("ShowBannerAd");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
		#if UNITY_IPHONE
				ShowBannerAd();
		#endif
			}
		}
	}

	public void _GoRatePage()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			adManager.CallStatic("GoRatePage");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
#if UNITY_IPHONE
			GoRatePage();
#endif
		}
	}

	public void _RemoveAllAd()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			adManager.CallStatic("RemoveAllAd");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
#if UNITY_IPHONE
			RemoveAllAd();
#endif
		}
	}

	public void _RestorePurchase()
	{
		Debug.Log("_RestorePurchase");
		if(Application.platform == RuntimePlatform.Android)
		{
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
#if UNITY_IPHONE
			RestorePurchase();
#endif
		}
	}

	public string _GetDeviceId()
	{
		Debug.Log("_GetDeviceId");
		if(Application.platform == RuntimePlatform.Android)
		{
			return adManager.CallStatic<string>("getDeviceId");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
#if UNITY_IPHONE
			return GetDeviceId();
#endif
		}
		return "0123456789abcdefghijklmnopqrstuvwxyz";
	}

	public string GetChannelName()
	{
		Debug.Log("GetChannelName");
		if(Application.platform == RuntimePlatform.Android)
		{
			return adManager.CallStatic<string>("GetChannelName");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			#if UNITY_IPHONE
			return "ios";
			#endif
		}
		return "default";
	}
}
