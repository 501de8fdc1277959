/// <summary>
/// Two unit sides: Ally has the value 0 and Enemy 1.
/// </summary>
public enum eUnitTeam
{
    Ally = 0,
    Enemy,
}
