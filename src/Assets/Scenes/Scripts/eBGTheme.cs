// order: GameManager casts curBgIndex (0..6, sprites bg1..bg7)
public enum eBGTheme
{
    Forest1 = 0,
    Forest2,
    Desert,
    Swamp,
    Winter1,
    Winter2,
    RockArea,
}
