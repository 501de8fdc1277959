/// <summary>
/// Target sides: None at zero, then Self, Ally and Enemy.
/// </summary>
public enum eTargetType
{
    None = 0,
    Self,
    Ally,
    Enemy,
}
