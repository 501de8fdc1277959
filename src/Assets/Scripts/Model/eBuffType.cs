/// <summary>
/// When BulletManager cleanses Debuff skills, it also removes bullets whose buffType is Debuff.
/// </summary>
public enum eBuffType
{
    None = 0,
    Buff,
    Debuff,
}
