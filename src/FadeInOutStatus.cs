/// <summary>
/// Lists seven fade states, numbered 0 to 6.
/// </summary>
public enum FadeInOutStatus
{
    In = 0,
    Out = 1,
    InOut = 2,
    In_OutAfterCollision = 3,
    InAfterCollision = 4,
    OutAfterCollision = 5,
    InOutAfterCollision = 6
}
