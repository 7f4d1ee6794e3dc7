/*
 * A trigger pickup: when a Ball-tagged collider enters it, it adds one ball and removes itself
 * with ball particles.
 */
using UnityEngine;

public class AddBall : MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag ("Ball")) 
		{
			BallManager.Instance.AddBallNum ();
			GameManager.instance.blockManager.RemoveBlock (this.transform, (int)BlockParticleType.BALL);
		}
	}
}
