/// <summary>
/// Bullet movement kinds; BulletInfo starts bulletType at FlyToGoal.
/// </summary>
public enum eBulletType
{
    Bullet = 0,
    Direct,
    FlyToGoal,
    FlyToDirection,
    CurveToGoal,
    DelayDamage,
}
