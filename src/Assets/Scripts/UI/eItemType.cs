/// <summary>
/// Item categories: Equipment at zero, then Rune, Consumeable and Etc.
/// </summary>
public enum eItemType
{
    Equipment = 0,
    Rune,
    Consumeable,
    Etc,
}
