/// <summary>
/// Three atlas kinds, valued from 0 in the order declared.
/// </summary>
public enum eAtlasType
{
    UIIcon = 0,
    ShopIcon,
    SpellIcon2,
}
