/// <summary>
/// Two loot source kinds, Etc at 0 and WorldMapDungeon at 1.
/// </summary>
public enum eLootWhere
{
    Etc = 0,
    WorldMapDungeon,
}
