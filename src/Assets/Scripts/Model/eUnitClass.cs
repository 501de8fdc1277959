/// <summary>
/// Util.GetUnitClass sorts every unit job into one of these three classes.
/// </summary>
public enum eUnitClass
{
    Melee = 0,
    Range,
    Mage,
}
