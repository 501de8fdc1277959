/// <summary>
/// Delegate for handlers that take a SkillData and return nothing.
/// </summary>
public delegate void SkillReadyEventHandler(SkillData skill);
