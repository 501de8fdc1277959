/// <summary>
/// LEFT is 0 and RIGHT is 1.
/// </summary>
public enum eDialogDirection
{
    LEFT = 0,
    RIGHT,
}
