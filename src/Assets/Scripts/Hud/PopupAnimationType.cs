/// <summary>
/// Open is 0 and Close is 1.
/// </summary>
public enum PopupAnimationType
{
    Open = 0,
    Close,
}
