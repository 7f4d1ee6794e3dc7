/*
 * An Inspector-filled holder of block sprites, block and pickup prefabs, the green ball and
 * particle prefabs, grouped by shape and orientation. Header attributes only label these groups in
 * the Inspector. Awake keeps this object alive across scene loads, so the references stay
 * available after the scene changes.
 */
using UnityEngine;

public class ResourcesHUB : MonoBehaviour 
{
	#region 矩形

	[Header("矩形")]
	[Header("---------------------------------------------图形颜色")]
	public Sprite[] rectSprites;		// 图形类型，0:red 

	#endregion

	#region 五角形

	/// <summary>
	/// The pentagon sprites come in four arrays, one for each facing: right, bottom, left and top.
	/// </summary>
	[Header("五角 右")]
	public Sprite[] pentagonRightSprites;

	[Header("五角 下")]
	public Sprite[] pentagonBottomSprites;

	[Header("五角 左")]
	public Sprite[] pentagonLeftSprites;

	[Header("五角 上")]
	public Sprite[] pentagonTopSprites;

	#endregion

	#region 等边直角三角形
	[Header("等边直角右")]
	public Sprite[] regularTriangleRightSprites;
	[Header("等边直角下")]
	public Sprite[] regularTriangleBottomSprites;
	[Header("等边直角左")]
	public Sprite[] regularTriangleLeftSprites;
	[Header("等边直角上")]
	public Sprite[] regularTriangleTopSprites;

	#endregion

	#region Hexagon 六边形

	/// <summary>
	/// The hexagon sprites have separate horizontal and vertical arrays, as the diamond sprites
	/// below do.
	/// </summary>
	[Header("六边 水平")]
	public Sprite[] hexagonHorizontalSprites;

	[Header("六边 垂直")]
	public Sprite[] hexagonVerticalSprites;
	#endregion

	#region Circular 圆形

	[Header("圆形")]
	public Sprite[] circularSprites;
	#endregion

	#region Diamond 菱形

	[Header("菱形 水平")]
	public Sprite[] diamondHorizontalSprites;
	[Header("菱形 垂直")]
	public Sprite[] diamondVerticalSprites;

	#endregion

	#region 各种 Block 的控件
	/// <summary>
	/// Each shape and orientation has its own prefab. The sprite arrays above supply the look, and
	/// the prefab supplies the object to create.
	/// </summary>
	[Header("--------------------------------Block---Prefabs")]
	// 矩形方块
	public Transform prefabBlockRect;

	// 五角形
	public Transform prefabBlockPentagonR;
	public Transform prefabBlockPentagonD;
	public Transform prefabBlockPentagonU;
	public Transform prefabBlockPentagonL;

	// 等边直角三角形
	public Transform prefabRTriangleR;
	public Transform prefabRTriangleD;
	public Transform prefabRTriangleU;
	public Transform prefabRTriangleL;

	// 六边形
	public Transform prefabHexagonH;
	public Transform prefabHexagonV;

	// 圆形
	public Transform prefabCircular;

	// 菱形方块
	public Transform prefabDiamondH;
	public Transform prefabDiamondV;

	// 星星
	public Transform prefabStar;

	// 加球
	public Transform prefabAddBall;

	// 加金币
	public Transform prefabAddGold;
	#endregion

	#region 
	[Header("Green Ball")]
	public Transform prefabGreenBall;

	[Header("Particals----------------------------")]
	public Transform prefabBlockDismissPartical;
	public Transform prefabAddBallPartical;
	#endregion

	public void Awake()
	{
		// Passing the component keeps its whole GameObject alive. Unity only honours this for root
		// objects.
		DontDestroyOnLoad (this);
	}


}
