/// <summary>
/// Three position directions numbered from Auto at 0 through Center.
/// </summary>
public enum ePosDirection
{
    Auto = 0,
    Left,
    Center,
}
