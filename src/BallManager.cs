/*
 * Runs the shooting turn. Dragging aims and draws guide dots, releasing fires, and Update spawns
 * one pooled ball every intervalTime from ballPosition. Balls report back through
 * SetNextBallPosition and ReceiveBall. The remainCounter setter, driven by each ball's spawn and
 * despawn, schedules BallRunningDone when the count falls to zero; that method refreshes the count
 * text and asks the block manager for a new row. The flags start, remainCounter and goingDone
 * together block aiming and firing while a turn is running or finishing. Pickups collected into
 * addBall are merged into ballNums at the next fire or at the end of the turn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PathologicalGames;
using System.Collections.Generic;
using System.Globalization;

public class BallManager : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Start rather than Awake, so it stays null until this object's Start has run.
	/// </summary>
	public static BallManager Instance;

	public GameObject guidePanel;
	public GameObject guideStep2;

	public int ballNums = 100;

	public Sprite currSprite;

	public Transform ballPrefab;
	public Transform guidePrefab;

	public Vector3 ballPosition = new Vector3 (0, -3.5f, 0);
	public float ballY = -3.58f;
	public float intervalTime = 0.3f;
	public int guidBallNums = 16;

	public Text ballNumText;
	public Text addBallNumText;
	public GameObject ballMark;

	public GameObject nextBallMark;

	private Vector2 dir;
	private float timer = 0f;
	private int counter = 0;
	private bool start = false;
	private int addBall = 0;			// 加球的数量

	private AudioSource aSrc;

	#region 是否接收到下一个球的位置(给GameManager 设置下一个初始位置)
	public bool isReceiveNextPosition{ get; set; }
	public Vector3 nextBallPosition{ get; set; }
	#endregion

	private int _remainCounter = 0;

	public int remainCounter 
	{
		get
		{
			return _remainCounter;
		}
		set
		{
			_remainCounter = value;
			// goingDone lets only one delayed BallRunningDone be queued, even if the count is set
			// to zero again before it runs.
			if (_remainCounter <= 0 && !goingDone) 
			{
				goingDone = true;
				Invoke ("BallRunningDone", 0.1f);
			}
		}
	}

	private bool goingDone;

	private void BallRunningDone()
	{
		UpdateBallNumText ();
		GameManager.instance.blockManager.CreateRow ();
		// Clearing the flag after the new row is created lets aiming and firing resume.
		goingDone = false;
	}

	// Use this for initialization
	void Start () 
	{
		Instance = this;
		aSrc = GetComponent<AudioSource> ();
		guideList = new List<SpriteRenderer> ();
		for (int i = 0; i < guidBallNums; i++) 
		{
			Transform t = Instantiate (guidePrefab);
			t.SetParent (transform);
			t.gameObject.SetActive (false);
			guideList.Add (t.GetComponent<SpriteRenderer> ());
		}

		// 读取存储的数据
		int row = PlayerPrefs.GetInt ("ProgressRow", 0);

		// A saved endless run resumes only past row 1. The ball count and launch x come from
		// PlayerPrefs, while y is forced to ballY. The stored "x,y" string is parsed with the
		// invariant culture, so the decimal point does not depend on the device locale.
		if (row > 1 && GameManager.currGameMode == GAME_MODE.ENDLESS) 
		{
			ballNums = PlayerPrefs.GetInt ("ProgressBall");

			string pos = PlayerPrefs.GetString ("ProgressBallPosition");
			string[] ss = pos.Split (',');
			float x = float.Parse (ss [0], CultureInfo.InvariantCulture);
			float y = float.Parse (ss [1], CultureInfo.InvariantCulture);
			
			ballPosition = new Vector3 (x, ballY, 0);						// 需要取存储数据
			ballMark.transform.position = ballPosition;
			
			ballNumText.text = string.Format ("x{0}", ballNums);
		} 
		else 
		{
			ballMark.transform.position = ballPosition;
			ballNums = GameManager.instance.blockManager.GetInitBallNums ();
			UpdateBallNumText ();
		}
		
		nextBallPosition = ballPosition;
	}

	public void AddBallNum()
	{
		addBall++;
		AudioManager.Instance.Play (aSrc);
	}

	public void UpdateBallNumText()
	{
		// 改变球数量显示
		if (ballNums - counter > 0) 
		{
			// Balls are still waiting to launch, so the remainder is shown. For example, 10 balls
			// after 3 launches shows x7.
			ballMark.SetActive (true);
			ballNumText.text = string.Format ("x{0}", ballNums - counter);
		} else if (remainCounter == 0) 
		{
			// All balls are launched and none are in flight, so the turn is over. The launch point
			// moves to where the first ball landed, and any pending pickups are added and shown as
			// +N.
			ballPosition = nextBallPosition;
			if (addBall != 0) 
			{
				ballNums += addBall;
				addBallNumText.text = string.Format ("+{0}", addBall);
				addBall = 0;
				addBallNumText.gameObject.SetActive (true);
			}
			ballNumText.text = string.Format ("x{0}", ballNums);
			ballMark.transform.position = nextBallPosition;
			ballMark.SetActive (true);
			nextBallMark.SetActive (false);
		} else 
		{
			// All balls are launched but some are still flying, so the counter is hidden.
			ballMark.SetActive (false);
			addBallNumText.gameObject.SetActive (false);
		}
	}

	// 拖动时，生成引导图形
	private List<SpriteRenderer> guideList;

	// 避免layer 结束时，点击发射
	private bool touchAvaid;

	public void OnPointerDown (PointerEventData eventData)
	{
		touchAvaid = false;
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		for (int i = 0; i < guideList.Count; i++) 
		{
			guideList [i].gameObject.SetActive (false);
		}
		// touchAvaid is set only by a drag longer than 50 pixels, so a tap without aiming never
		// fires.
		if (!touchAvaid)
			return;
		if (remainCounter > 0)
			return;
		if (start)
			return;
		if (goingDone) 
		{
			return;
		}
		if (!(Mathf.Approximately (dir.x, 0) && Mathf.Approximately (dir.y, 0))) 
		{
			Debug.Log ("Onpoint up with fire x = " + dir.x + " y = " + dir.y);
			Fire ();
			if (guidePanel.activeSelf) 
			{
				guideStep2.SetActive (true);
			}
			guidePanel.SetActive (false);
		} else 
		{
			Debug.Log ("Onpoint up no fire x = " + dir.x + " y = " + dir.y);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (remainCounter > 0)
			return;
		if (start)
			return;
		if (goingDone) 
		{
			return;
		}
		// Dragging above the press point cancels the aim. A shot always goes opposite to the drag,
		// so only downward drags aim upward.
		if (eventData.position.y > eventData.pressPosition.y) 
		{
			dir = Vector2.zero;
			for (int i = 0; i < guideList.Count; i++) 
			{
				guideList [i].gameObject.SetActive (false);
			}
			return;
		}
		Vector2 tmpDir = eventData.pressPosition - eventData.position;
		float rad = Mathf.Atan2 (tmpDir.y, tmpDir.x);		// 弧度 -> var rad = Math.atan(dy / dx);
		// As the drag is downward, the angle lies between 0 and 180.
		float radAng = Mathf.Rad2Deg * rad;					// 角度 -> var angle = 180 / (Math.PI / rad);
		// Aims within 5 degrees of horizontal are ignored. The method returns without touching
		// dir, so the previous aim and guide dots stay as they were.
		if (radAng >= 175 || radAng <= 5) 
		{
			tmpDir.x = Mathf.Cos (rad);
			tmpDir.y = Mathf.Sin (rad);
			// 修正
			return;
		}
		float dist = tmpDir.magnitude;
		// The drag must be longer than 50 pixels to set an aim; anything shorter clears it.
		if (dist > 50f) 
		{
			dir = tmpDir.normalized;

			touchAvaid = true;
			Vector3 d3 = tmpDir.normalized;
			int index = 0;
			float offsetFirst = 0.4f;			// 拖动点距离第一个引导球坐标偏移
			float guideDist = Mathf.Max (dist, 50f);
			guideDist = Mathf.Min (guideDist, 100f);
			// The dot scale follows the drag length clamped to 50..100 pixels. 50 pixels gives
			// 0.35, and 100 pixels gives 0.35 + 50/150 ≈ 0.68.
			float scale = 0.35f + (guideDist - 50f) / 150f;
			for (int i = 0; i < guideList.Count; i++) 
			{
				guideList [i].gameObject.SetActive (true);
				// The dots start 0.4 units from the launch point and are spaced 0.7 × scale apart
				// along the aim.
				guideList [i].transform.position = ballPosition + d3 * offsetFirst + d3 * index * 0.7f * scale;
				guideList [i].transform.localScale = new Vector3 (scale, scale, 1);
				index++;
			}
		} else 
		{
			dir = Vector2.zero;
			for (int i = 0; i < guideList.Count; i++) 
			{
				guideList [i].gameObject.SetActive (false);
			}
		}
	}

	private void Fire()
	{
		if (remainCounter > 0)
			return;
		if (start)
			return;
		if (goingDone) 
		{
			return;
		}
		if ((Mathf.Approximately (dir.x, 0) && Mathf.Approximately (dir.y, 0))) 
		{
			Debug.Log ("fire x = " + dir.x + " y = " + dir.y);
			return;
		}
		// Resets the per-turn state. Writing _remainCounter directly skips the setter, so no
		// end-of-turn is triggered here.
		timer = 0f;
		counter = 0;
		_remainCounter = 0;
		start = true;
		isReceiveNextPosition = false;

		if (addBall != 0) {
			ballNums += addBall;
			addBall = 0;
		}
	}

	#region 球碰撞地面时，告知设置下一次发射位置
	public bool SetNextBallPosition(Vector3 pos)
	{
		// Only the first ground hit after Fire is accepted, because Fire clears the flag. The y
		// value is snapped to ballY so the next launch sits on the launch line.
		if (!isReceiveNextPosition) 
		{
			isReceiveNextPosition = true;
			pos.y = ballY;
			nextBallPosition = pos;
			
			nextBallMark.SetActive (true);
			nextBallMark.transform.position = nextBallPosition;
			return true;
		}
		return false;
	}
	#endregion

	// Update is called once per frame
	void Update () {
		if (!start)
			return;
		timer += Time.deltaTime;
		if(timer >= intervalTime)
		{
			// counter counts launched balls. Once it reaches ballNums, no more balls spawn and the
			// check below clears start.
			if (counter++ < ballNums) 
			{
				timer = 0f;
				Transform t = PoolManager.Pools ["Pool"].Spawn (ballPrefab);
				t.SetParent (transform);
				t.position = ballPosition;
				Ball b = t.GetComponent<Ball> ();
				b.GiveDirection (dir);

				UpdateBallNumText ();
			}
		}
		if (counter == ballNums) 
		{
			start = false;
		}
	}

	public void ReceiveBall(GameObject obj)
	{
		// Returns the ball to the pool named "Pool". The ball's OnDespawned then lowers
		// remainCounter.
		PoolManager.Pools ["Pool"].Despawn (obj.transform);
	}
}
