/// <summary>
/// Active popup kinds: None, which is zero, Popup or MessageBox.
/// </summary>
public enum eActivePopupType
{
    None = 0,
    Popup,
    MessageBox,
}
