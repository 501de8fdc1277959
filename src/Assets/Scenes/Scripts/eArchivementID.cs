/// <summary>
/// Values 0 to 9, cast to int, index ArchivementData's list.
/// </summary>
public enum eArchivementID
{
    ClearStage = 0,
    ClearBossStage,
    ClearDungeon,
    TeamMember,
    ArtifactList,
    NormalPvPWin,
    SeasonPvPWin,
    BeginnerPvPWin,
    IntermediatePvPWin,
    ExpertPvPWin,
}
