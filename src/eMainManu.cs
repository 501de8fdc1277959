// order: MainMenu menuButton/menuContent index
public enum eMainManu
{
    WorldMap = 0,
    Hero,
    Quest,
    Inventory,
    Artifact,
    PvP,
    Store,
    /// <summary>
    /// Max is 7, the number of menu entries above it.
    /// </summary>
    Max,
}
