/// <summary>
/// Damage kinds, including Heal; BulletInfo starts damageType at PhysicsDamage.
/// </summary>
public enum eDamageType
{
    None = 0,
    PhysicsDamage,
    MagicDamage,
    Heal,
}
