/// <summary>
/// Nine equipment kinds numbered from Weapon at 0, ending with Ring.
/// </summary>
public enum eEquipmentType
{
    Weapon = 0,
    Helmet,
    Armor,
    Pants,
    Boots,
    Glove,
    Necklace,
    Trinket,
    Ring,
}
