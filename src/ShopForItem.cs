/*
 * Ball-skin shop. Ownership of item i is stored in PlayerPrefs as "item" followed by i with value
 * 1, and the chosen skin is stored as "selectItem". Item 0 is treated as owned even without its
 * key. UpdateShopItems re-reads these keys to hide the lock image and buy button of owned items,
 * enlarge their ball and mark the selected one. OnClickItem selects an owned item, or buys an
 * unowned one for 200 gold and selects it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopForItem : MonoBehaviour
{
    public GameObject panel;

    public Text notEnoughGoldText;
    public MainMenu mainmenu;
    public GameObject[] items;

    private void OnEnable()
    {
        UpdateShopItems();
        UpdateGold();
    }

    void OnDisable()
    {
        mainmenu.UpdateShow();
    }

    void UpdateShopItems()
    {
        int selectItem = PlayerPrefs.GetInt("selectItem", 0);
        for (int i = 0; i < items.Length; i++)
        {
            int st = PlayerPrefs.GetInt(string.Format("item{0}", i), 0);

            Transform imgTrans = items[i].transform.Find("Image");
            Transform buyTrans = items[i].transform.Find("Buy");
            Transform ballTrans = items[i].transform.Find("Ball");
            Transform selectTrans = items[i].transform.Find("SelectImage");
            // This branch only applies the owned look and never restores the lock, since this
            // class never clears ownership.
            if (st == 1 || i == 0)
            {
                imgTrans.gameObject.SetActive(false);
                buyTrans.gameObject.SetActive(false);
                ballTrans.localScale = new Vector3(1.5f, 1.5f, 1.0f);
            }

            if (selectItem == i)
                selectTrans.gameObject.SetActive(true);
            else
                selectTrans.gameObject.SetActive(false);
        }
    }

    void UpdateGold()
    {
        mainmenu.UpdateShow();
    }

    public void OnClickBack()
    {
        panel.gameObject.SetActive(false);
    }

    public void OnClickItem(int itemId)
    {
        string key = string.Format("item{0}", itemId);
        int st = PlayerPrefs.GetInt(key);
        // Owned items and item 0 are selected without spending any gold.
        if (st == 1 || itemId == 0)
        {
            PlayerPrefs.SetInt("selectItem", itemId);
            UpdateShopItems();
            return;
        }

        int gold = PlayerPrefs.GetInt("Gold", 0);
        // Below 200 gold the purchase is refused, the warning is shown and nothing is deducted;
        // for example, 150 gold leaves the item locked.
        if (gold < 200)
        {
            if (!notEnoughGoldText.gameObject.activeSelf)
                notEnoughGoldText.gameObject.SetActive(true);
            return;
        }
        // For example, 450 gold becomes 250, and the item is marked owned and selected.
        PlayerPrefs.SetInt("Gold", gold - 200);
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.SetInt("selectItem", itemId);

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("ItemId", itemId);
        TalkingDataGA.OnEvent("BuyItem", dict);

        UpdateShopItems();
        UpdateGold();
    }
}
