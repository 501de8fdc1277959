/// <summary>
/// Sixteen unit states numbered from IDLE at 0, in the declared order.
/// </summary>
public enum eUnitState
{
    IDLE = 0,
    MOVE,
    ATTACK,
    ATTACKING,
    SKILL,
    SKILL1,
    SKILL2,
    SKILL3,
    CASTING_SKILL1,
    CASTING_SKILL2,
    CASTING_SKILL3,
    WAIT,
    RETURN,
    PAUSE,
    DIE,
    DEAD,
}
