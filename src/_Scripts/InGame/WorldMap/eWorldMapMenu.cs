/// <summary>
/// World map menus; Storage, numbered 0, is the only member.
/// </summary>
public enum eWorldMapMenu
{
    Storage = 0,
}
