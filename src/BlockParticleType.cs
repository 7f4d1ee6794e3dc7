/// <summary>
/// The particle that RemoveBlock leaves: BLOCK for a broken block, BALL for a collected add-ball.
/// </summary>
public enum BlockParticleType
{
    BLOCK = 1,
    BALL = 2
}
