/// <summary>
/// Skill kinds; BulletManager.RemoveBullet(unit, skillType) removes a unit's bullets by matching
/// this value.
/// </summary>
public enum eSkillType
{
    Normal = 0,
    Active,
    ActiveStand,
    ActiveDebuff,
    Buff,
    Debuff,
    Passive,
}
