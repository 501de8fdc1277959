/// <summary>
/// NPC states: Idle is 0 and Move is 1.
/// </summary>
public enum eNPCState
{
    Idle = 0,
    Move,
}
