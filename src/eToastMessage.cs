/// <summary>
/// Two toast message kinds numbered from 0, FullInventory first.
/// </summary>
public enum eToastMessage
{
    FullInventory = 0,
    FullStorage,
}
