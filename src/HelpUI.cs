/*
 * Help panel with two pages tracked by toggles: scrolling past the middle selects the second
 * toggle, the back button hides the panel, and the restore button, shown only on iPhone, asks the
 * store to restore purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpUI : MonoBehaviour
{
    public Toggle tog1;
    public Toggle tog2;
    public Button restoreButton;
    // Use this for initialization
    void Start()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            restoreButton.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickBack()
    {
        gameObject.SetActive(false);
    }

    public void OnClickRestore()
    {
        Debug.Log("OnClickRestore");
        IAPMain.instance._RestorePurchase();
    }

    public void OnScrollChange(Vector2 v)
    {
        Debug.Log("v = " + v);
        if (v.x >= 0.5f)
        {
            tog2.isOn = true;
        }
        else
        {
            tog1.isOn = true;
        }
    }
}
