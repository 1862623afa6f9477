/// <summary>
/// Names five axis choices: none, the three pairs, or all three axes.
/// </summary>
public enum RandomMoveCoordinates
{
    None = 0,
    XY = 1,
    XZ = 2,
    YZ = 3,
    XYZ = 4
}
