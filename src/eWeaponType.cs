/// <summary>
/// Three weapon kinds valued from 0, with Sword as the default.
/// </summary>
public enum eWeaponType
{
    Sword = 0,
    Bow,
    Staff,
}
