/// <summary>
/// Move directions; None is the only value and is 0.
/// </summary>
public enum eGetMoveDirection
{
    None = 0,
}
