/// <summary>
/// Block shapes and pickups. Every value is under 100 so a level cell (score*10000 + type*100 + wave)
/// can name it; 99 is the star.
/// </summary>
public enum BlockTypes
{
    Rect = 0,
    Pentagon_Right = 1,
    Pentagon_Bottom = 2,
    Pentagon_Left = 3,
    Pentagon_Top = 4,
    RegularTriangle_Right = 5,
    RegularTriangle_Bottom = 6,
    RegularTriangle_Left = 7,
    RegularTriangle_Top = 8,
    Hexagon_Horizontal = 9,
    Hexagon_Vertical = 10,
    Circular = 11,
    Diamond_Horizontal = 12,
    Diamond_Vertical = 13,
    AddGold = 14,
    AddBall = 15,
    Star = 99
}
