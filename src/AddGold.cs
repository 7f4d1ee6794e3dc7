/*
 * A trigger pickup: when a Ball-tagged collider enters it, it adds one gold and removes itself
 * using particle type 0.
 */
using UnityEngine;

public class AddGold : MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag ("Ball")) 
		{
			GameUI.Instance.UpdateGold (1);
			GameManager.instance.blockManager.RemoveBlock (this.transform, 0);
		}
	}
}
