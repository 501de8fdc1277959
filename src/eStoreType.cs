// order: StoreUI tab index (free, gold, honor, jewel, cash)
public enum eStoreType
{
    FreeShop = 0,
    GoldShop,
    HonorShop,
    JewelShop,
    CashShop,
}
