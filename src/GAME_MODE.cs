/// <summary>
/// Names the two modes of play: endless, or level by level.
/// </summary>
public enum GAME_MODE
{
    ENDLESS,
    LEVEL
}
