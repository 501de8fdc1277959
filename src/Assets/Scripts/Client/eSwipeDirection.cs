/// <summary>
/// DeviceManager raises Left for a drag with negative x and Right otherwise.
/// </summary>
public enum eSwipeDirection
{
    Left = 0,
    Right,
}
