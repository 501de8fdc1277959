// order: characterItemList[10] slots; InventoryManager loops j <= Ring then handles Ring2, Count = slot count
public enum eEquipSlotType
{
    Weapon = 0,
    Helmet,
    Armor,
    Pants,
    Boots,
    Glove,
    Necklace,
    Trinket,
    Ring1,
    Ring2,
    Count,
    /// <summary>
    /// Ring is an alias with the value 8, the same as Ring1, so Count stays 10.
    /// </summary>
    Ring = Ring1,
}
