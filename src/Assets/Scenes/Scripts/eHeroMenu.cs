/// <summary>
/// Two values: Main is 0 and DPS follows as 1.
/// </summary>
public enum eHeroMenu
{
    Main = 0,
    DPS,
}
