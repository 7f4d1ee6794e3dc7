/*
 * Drives one pooled ball. It keeps a unit direction, holds its speed at ballSpeed, and reflects
 * that direction off every contact that is not the ground. The spawn and despawn callbacks adjust
 * BallManager's count of live balls, which ends the turn when it reaches zero. The first ball of a
 * turn to reach the ground sets the next launch point and is returned to the pool at once. Later
 * balls, and balls stuck in contact, become dead instead: they lose their collider and glide in
 * Update to that point before being returned.
 */
using UnityEngine;
using PathologicalGames;

public class Ball : MonoBehaviour 
{
	public float ballSpeed = 5f;			// 球速度
	public float ballRadius = 0.125f;		// 球半径
	private Rigidbody2D rb2d;
	private Vector2 direction;
	private CircleCollider2D myColl;

	private bool goDead = false;
	private float stayCounter = 0f;
	private float stayMinTime = 0.5f;
	private AudioSource aSrc;

	// 触碰方块时，下移补偿。防止出现横向移动。
	private Vector2 goDown;

	private Vector2 screenWH;

	private void Awake()
	{
		rb2d = GetComponent<Rigidbody2D> ();
		myColl = GetComponent<CircleCollider2D> ();
		aSrc = GetComponent<AudioSource> ();
		rb2d.velocity = Vector2.zero;

		goDead = false;

		screenWH.x = Screen.width / 100f;
		screenWH.y = Screen.height / 100f;
	}

	public void OnSpawned()
	{
		goDead = false;
		myColl.enabled = true;

		BallManager.Instance.remainCounter++;
		Debug.Log ("Ball OnSpawned coutner = " + BallManager.Instance.remainCounter);
	}

	public void OnDespawned()
	{
		BallManager.Instance.remainCounter--;
		Debug.Log ("Ball OnDespawned coutner = " + BallManager.Instance.remainCounter);
	}

	public void GiveDirection(Vector2 direction)
	{
		this.direction = direction.normalized;
		rb2d.velocity = direction * ballSpeed; 
		Debug.Log ("Give Direction = " + direction.x + " y = " + direction.y);
	}

	void Update () 
	{
		if (goDead) 
		{
			transform.position = Vector3.MoveTowards (transform.position, BallManager.Instance.nextBallPosition, ballSpeed * Time.deltaTime);
			// 0.04 is a squared distance, so a dead ball within 0.2 units of the launch point
			// counts as arrived.
			if (((Vector2)(BallManager.Instance.nextBallPosition - transform.position)).sqrMagnitude <= 0.04f) 
			{
				BallManager.Instance.ReceiveBall (this.gameObject);
			}
		} else if (this.rb2d.velocity.sqrMagnitude < ballSpeed * ballSpeed) 
		{
			// Restores full speed whenever physics has slowed the ball below ballSpeed. Comparing
			// squared magnitudes avoids a square root.
			rb2d.velocity = direction * ballSpeed;
		}
	}

	private void Recycle()
	{
		BallManager.Instance.ReceiveBall (this.gameObject);
	}

	// 球碰撞中
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (goDead) {
			return;
		}
		// Any new contact restarts the stuck timer that OnCollisionStay2D uses.
		stayCounter = 0f;

		if (coll.gameObject.CompareTag ("Ground")) 
		{
			rb2d.velocity = Vector2.zero;
			// Only the first ground hit of a turn wins the launch position and is returned
			// immediately. The others glide to that position.
			if (BallManager.Instance.SetNextBallPosition (coll.contacts [0].point)) 
			{
				BallManager.Instance.ReceiveBall (this.gameObject);
			} else 
			{
				myColl.enabled = false;
				goDead = true;
			}
			return;
		} else 
		{
			var contact = coll.contacts [0];
			Vector2 Vi = direction;
			// Mirror reflection Vf = Vi - 2(Vi·n)n. For example, Vi (1,-1) against normal (0,1)
			// gives (1,1).
			Vector2 Vf = Vi - 2 * (Vector2.Dot (Vi, contact.normal)) * contact.normal;
			direction = Vf.normalized;
		}

		if (!coll.gameObject.CompareTag ("Block")) 
		{
			// Each bounce off something other than a block adds another -0.0005 to a downward
			// nudge, so the nudge grows with repeated hits. Hitting a block resets it to zero.
			goDown.y += -0.0005f;
			direction += goDown;
			rb2d.velocity = direction * ballSpeed;
		} else 
		{
			rb2d.velocity = direction * ballSpeed;	
			goDown.x = 0f;
			goDown.y = 0f;

			// 球碰到方块，播放一下音效，减轻镜坐的音频播放压力
			AudioManager.Instance.Play(aSrc);
		}
	}

	void OnCollisionStay2D(Collision2D coll)
	{
		if (goDead) 
		{
			return;
		}
		stayCounter += Time.deltaTime;
		// Contact lasting 0.5 s marks the ball dead: it stops, drops its collider and heads to the
		// launch point instead of sticking.
		if (stayCounter >= stayMinTime) 
		{
			rb2d.velocity = Vector2.zero;
			myColl.enabled = false;
			goDead = true;
		}
	}
}
