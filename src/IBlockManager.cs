using UnityEngine;

/// <summary>
/// The board of the current mode: BlockManager for endless play, BlockManagerForLevel for levels.
/// </summary>
public interface IBlockManager
{
    void CreateRow();

    void RemoveBlock(Transform b, int particleType = 0);

    void RemoveStarBlock(Transform b, int wave);

    void Relive();

    int GetInitBallNums();
}
