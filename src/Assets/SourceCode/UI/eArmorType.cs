// value = number of armor icons shown (M_AllHeroList: i <= (int)armorType, i = 1..4)
public enum eArmorType
{
    Fabric = 1,
    Leather = 2,
    Chain = 3,
    Plate = 4,
}
