/// <summary>
/// Fourteen level-up increase kinds, numbered in declaration order from DamageIncrease at zero to
/// TargetCountIncrease at thirteen.
/// </summary>
public enum eLevelUpIncreaseType
{
    DamageIncrease = 0,
    DamageDecrease,
    DamageReflectRate,
    HPSteelRate,
    HPReduceRate,
    EnemyHitRateReduce,
    AttackSpeedIncrease,
    CoolTimeDecrease,
    MaxHPIncrease,
    HealAmountIncrease,
    HealAmountPercentIncrease,
    SkillDurationTimeIncrease,
    StunDurationTimeIncrease,
    TargetCountIncrease,
}
