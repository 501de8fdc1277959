/// <summary>
/// Formation categories: All, Stage and PvP, numbered 0 to 2.
/// </summary>
public enum eFormationType
{
    All = 0,
    Stage,
    PvP,
}
