/*
 * On Awake, shows the chosen ball skin by indexing ballSprites with the saved selectItem, which is
 * 0 when unset.
 */
using UnityEngine;

public class ShowCurrItem : MonoBehaviour {

    public Sprite[] ballSprites;

    private SpriteRenderer sr;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        int selectItem = PlayerPrefs.GetInt("selectItem", 0);
        sr.sprite = ballSprites[selectItem];
    }
}
