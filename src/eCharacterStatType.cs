/// <summary>
/// Four stat groupings, All being 0, the rest following in order.
/// </summary>
public enum eCharacterStatType
{
    All = 0,
    HeroAbility,
    Equipment,
    Etc,
}
