/*
 * Gold shop panel. Enabling it takes over IAPMain.purchaseCallback from the main menu and
 * refreshes the menu's gold display; disabling it refreshes the display again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    public MainMenu mainmenu;
    public string[] paycodes;
    private void OnEnable()
    {
        IAPMain.purchaseCallback = PurchasePrivideContent;
        UpdateGold();
    }

    void OnDisable()
    {
        mainmenu.UpdateShow();
    }

    void UpdateGold()
    {
        mainmenu.UpdateShow();
    }

    /// <summary>
    /// Same 200, 500 and 900 gold mapping as the main menu's callback but without index 3, so any
    /// other index only refreshes the display.
    /// </summary>
    void PurchasePrivideContent(int paycodeIdx)
    {
        if (paycodeIdx == 0)
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold", 0) + 200);
        else if (paycodeIdx == 1)
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold", 0) + 500);
        else if (paycodeIdx == 2)
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold", 0) + 900);
        UpdateGold();
    }

    public void OnClickBack()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// iPhone buys by the product id at paycodes[paycodeIdx], Android buys by index, and every
    /// other platform, including the editor, grants the content directly. paycodes needs an entry
    /// for each index a button sends on iPhone.
    /// </summary>
    public void OnClickBuyIndex(int paycodeIdx)
    {
        Debug.Log("paycodeIdx = " + paycodeIdx);
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IAPMain.instance.BuyProductById(paycodes[paycodeIdx]);
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            IAPMain.instance.BuyProductByIdx(paycodeIdx);
        }
        else
            PurchasePrivideContent(paycodeIdx);
    }
}
