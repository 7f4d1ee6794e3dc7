/*
 * Holds game-wide services in a single instance: the resource hub with prefabs and sprites, the
 * object pool named Pool, the registered block manager and the saved level progress.
 * getBlockSprite and SpawnBlock both map a block shape to assets on the hub: the first to a sprite
 * chosen by number, the second to a pooled prefab instance.
 */
using UnityEngine;
using PathologicalGames;

internal class GameManager
{
    /// <summary>
    /// Created by the static initializer on first use of GameManager, so the constructor's scene
    /// lookup and any hub instantiation happen at that first access.
    /// </summary>
    public static GameManager instance = new GameManager();
    /// <summary>
    /// Highest value LevelProgress will store.
    /// </summary>
    public static readonly int MAXLEVEL = 36;
    public static GAME_MODE currGameMode = GAME_MODE.ENDLESS;

    private ResourcesHUB _resHub;

    /// <summary>
    /// Set by BlockManager.Awake to the scene's board manager.
    /// </summary>
    public IBlockManager blockManager { get; set; }

    public ResourcesHUB ResHub { get { return _resHub; } }
    /// <summary>
    /// Looks the pool up by name on every access.
    /// </summary>
    public SpawnPool Pool { get { return PoolManager.Pools["Pool"]; } }

    public GameManager()
    {
        // Reuses a ResourcesHUB already in the scene by name, or instantiates one, and keeps its
        // component in _resHub.
        GameObject hub = GameObject.Find("ResourcesHUB");
        if (hub == null)
        {
            hub = Object.Instantiate(Resources.Load("ResourcesHUB")) as GameObject;
            hub.name = "ResourcesHUB";
        }
        _resHub = hub.GetComponent<ResourcesHUB>();
    }

    /// <summary>
    /// Saved highest unlocked level, 1 when nothing is saved. The setter ignores any value above
    /// MAXLEVEL, so setting 37 leaves the stored value unchanged.
    /// </summary>
    public int LevelProgress
    {
        get { return PlayerPrefs.GetInt("LevelProgress", 1); }
        set
        {
            if (value <= MAXLEVEL)
            {
                PlayerPrefs.SetInt("LevelProgress", value);
            }
        }
    }

    /// <summary>
    /// Kept only in memory, not in PlayerPrefs.
    /// </summary>
    public int SelectLevel { get; set; }

    /// <summary>
    /// Expects a num of at least 1: it is decremented and wrapped with modulo over the shape's
    /// sprite array, so numbers past the array length cycle round. With 5 sprites, num 7 gives
    /// index 6 % 5 = 1.
    /// </summary>
    public Sprite getBlockSprite(BlockTypes type, int num)
    {
        num--;
        if (type == BlockTypes.Rect)
        {
            return ResHub.rectSprites[num % ResHub.rectSprites.Length];
        }
        else if (type == BlockTypes.Pentagon_Right)
        {
            return ResHub.pentagonRightSprites[num % ResHub.pentagonRightSprites.Length];
        }
        else if (type == BlockTypes.Pentagon_Bottom)
        {
            return ResHub.pentagonBottomSprites[num % ResHub.pentagonBottomSprites.Length];
        }
        else if (type == BlockTypes.Pentagon_Left)
        {
            return ResHub.pentagonLeftSprites[num % ResHub.pentagonLeftSprites.Length];
        }
        else if (type == BlockTypes.Pentagon_Top)
        {
            return ResHub.pentagonTopSprites[num % ResHub.pentagonTopSprites.Length];
        }
        else if (type == BlockTypes.RegularTriangle_Right)
        {
            return ResHub.regularTriangleRightSprites[num % ResHub.regularTriangleRightSprites.Length];
        }
        else if (type == BlockTypes.RegularTriangle_Bottom)
        {
            return ResHub.regularTriangleBottomSprites[num % ResHub.regularTriangleBottomSprites.Length];
        }
        else if (type == BlockTypes.RegularTriangle_Left)
        {
            return ResHub.regularTriangleLeftSprites[num % ResHub.regularTriangleLeftSprites.Length];
        }
        else if (type == BlockTypes.RegularTriangle_Top)
        {
            return ResHub.regularTriangleTopSprites[num % ResHub.regularTriangleTopSprites.Length];
        }
        else if (type == BlockTypes.Hexagon_Horizontal)
        {
            return ResHub.hexagonHorizontalSprites[num % ResHub.hexagonHorizontalSprites.Length];
        }
        else if (type == BlockTypes.Hexagon_Vertical)
        {
            return ResHub.hexagonVerticalSprites[num % ResHub.hexagonVerticalSprites.Length];
        }
        else if (type == BlockTypes.Circular)
        {
            return ResHub.circularSprites[num % ResHub.circularSprites.Length];
        }
        else if (type == BlockTypes.Diamond_Horizontal)
        {
            return ResHub.diamondHorizontalSprites[num % ResHub.diamondHorizontalSprites.Length];
        }
        else if (type == BlockTypes.Diamond_Vertical)
        {
            return ResHub.diamondVerticalSprites[num % ResHub.diamondVerticalSprites.Length];
        }
        // Shapes without a sprite branch, such as Star, AddGold and AddBall, get null.
        return null;
    }

    public LevelParser loadLevelData(int levelNum)
    {
        // Level n is read from the resource path levels/leveln, so level 3 uses levels/level3.
        return new LevelParser("levels/level" + levelNum);
    }

    /// <summary>
    /// Each listed shape spawns its matching hub prefab from the pool, and any other value returns
    /// null. The instance is returned without being parented or positioned.
    /// </summary>
    public Transform SpawnBlock(BlockTypes type)
    {
        Transform block = null;
        switch (type)
        {
            case BlockTypes.Circular:
                block = Pool.Spawn(ResHub.prefabCircular);
                break;
            case BlockTypes.Diamond_Horizontal:
                block = Pool.Spawn(ResHub.prefabDiamondH);
                break;
            case BlockTypes.Diamond_Vertical:
                block = Pool.Spawn(ResHub.prefabDiamondV);
                break;
            case BlockTypes.Hexagon_Horizontal:
                block = Pool.Spawn(ResHub.prefabHexagonH);
                break;
            case BlockTypes.Hexagon_Vertical:
                block = Pool.Spawn(ResHub.prefabHexagonV);
                break;
            case BlockTypes.Pentagon_Bottom:
                block = Pool.Spawn(ResHub.prefabBlockPentagonD);
                break;
            case BlockTypes.Pentagon_Left:
                block = Pool.Spawn(ResHub.prefabBlockPentagonL);
                break;
            case BlockTypes.Pentagon_Right:
                block = Pool.Spawn(ResHub.prefabBlockPentagonR);
                break;
            case BlockTypes.Pentagon_Top:
                block = Pool.Spawn(ResHub.prefabBlockPentagonU);
                break;
            case BlockTypes.Rect:
                block = Pool.Spawn(ResHub.prefabBlockRect);
                break;
            case BlockTypes.RegularTriangle_Bottom:
                block = Pool.Spawn(ResHub.prefabRTriangleD);
                break;
            case BlockTypes.RegularTriangle_Left:
                block = Pool.Spawn(ResHub.prefabRTriangleL);
                break;
            case BlockTypes.RegularTriangle_Right:
                block = Pool.Spawn(ResHub.prefabRTriangleR);
                break;
            case BlockTypes.RegularTriangle_Top:
                block = Pool.Spawn(ResHub.prefabRTriangleU);
                break;
            case BlockTypes.Star:
                block = Pool.Spawn(ResHub.prefabStar);
                break;
            case BlockTypes.AddGold:
                block = Pool.Spawn(ResHub.prefabAddGold);
                break;
            case BlockTypes.AddBall:
                block = Pool.Spawn(ResHub.prefabAddBall);
                break;
        }
        return block;
    }
}
