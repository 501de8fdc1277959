/// <summary>
/// Seven unit level kinds, from Normal at 0 up to Hero.
/// </summary>
public enum eUnitLevelType
{
    Normal = 0,
    Elite,
    Boss,
    StageBoss,
    WorldBoss,
    WorldMapDungeonBoss,
    Hero,
}
