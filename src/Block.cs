/*
 * A numbered brick. Each collision with a Ball lowers num by one and updates its text; at zero the
 * brick asks the block manager to remove it with block particles. InitNum sets the count and takes
 * a sprite from GameManager that matches the shape and number.
 */
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour 
{
	public BlockTypes blockType = BlockTypes.Rect;
	public int num = 1;
	public Text numText;

	#region 当前波数，对应 StageJson 的 num
	public int CurrWave { get; set; }
	#endregion

	private SpriteRenderer render;
	private Canvas canvas;

	// Use this for initialization
	void Start () 
	{
		this.canvas = GetComponentInChildren<Canvas> ();
		this.canvas.worldCamera = Camera.main;
	}

	private SpriteRenderer getRender()
	{
		// The renderer is looked up lazily, so InitNum works whenever it is called, independent of
		// Start.
		if (this.render == null) 
		{
			this.render = GetComponent<SpriteRenderer> ();
		}
		return this.render;
	}

	#region 初始化砖块
	public void InitNum(int n)
	{
		UpdateNum (n);
		Sprite s = GameManager.instance.getBlockSprite (this.blockType, n);
		getRender().sprite = s;
	}
	#endregion

	#region 更新砖块
	public void UpdateNum(int n)
	{
		this.num = n;

		UpdateShow ();
	}
	#endregion

	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.CompareTag ("Ball")) 
		{
			num--;
			// A brick at 1 disappears on the next hit. A brick at 5 needs five hits.
			if (num <= 0) 
			{
				GameManager.instance.blockManager.RemoveBlock (this.transform, (int)BlockParticleType.BLOCK);
			} else 
			{
				UpdateShow ();
			}
		}
	}

	private void UpdateShow()
	{
		numText.text = string.Format ("{0}", num);
	}
}
