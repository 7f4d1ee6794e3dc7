/*
 * Share panel that closes on any click on it. Both share buttons pass the stored best score to
 * IAPMain.instance.ShareWeixin with different first two arguments, then close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SharePanel : MonoBehaviour, IPointerClickHandler {

    public void OnPointerClick(PointerEventData eventData)
    {
        gameObject.SetActive(false);
    }

    public void OnClickShareTimeline()
    {
        IAPMain.instance.ShareWeixin(1, -1, PlayerPrefs.GetInt("Best", 0));
        gameObject.SetActive(false);
    }

    public void OnClickShareScene()
    {
        IAPMain.instance.ShareWeixin(0, 0, PlayerPrefs.GetInt("Best", 0));
        gameObject.SetActive(false);
    }
}
