/*
 * Keeps the player's store entries and picks which ones each store screen lists. The constructor
 * creates one StoreInfo for each eStoreItemID below Max, so an entry's index in itemList equals
 * its enum value, which GetItemList relies on when indexing. ToJson writes the whole list. SetData
 * copies the saved purchase and timing fields back onto the same positions, and then each entry
 * refreshes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using Server20;

public class StoreData
{
    /// <summary>
    /// Indexed by eStoreItemID; entries are added only in the constructor, so the list must stay in
    /// enum order.
    /// </summary>
    public List<StoreInfo> itemList = new List<StoreInfo>();

    public StoreData()
    {
        for (int i = 0; i < (int)eStoreItemID.Max; i++)
        {
            eStoreItemID storeItemID = (eStoreItemID)i;

            itemList.Add(new StoreInfo(storeItemID));
        }
    }

    /// <summary>
    /// Some store types return a fixed, hand-ordered set of entries; others, and part of the jewel
    /// shop, are filled by matching each entry's own store type.
    /// </summary>
    public List<StoreInfo> GetItemList(eStoreType storeType)
    {
        List<StoreInfo> retList = new List<StoreInfo>();

        // The store type with value 0 lists the beginner package and the five packages.
        if ((int)storeType == 0)
        {
            retList.Add(itemList[(int)eStoreItemID.BeginnerPackage]);

            // BeginnerPackage_Other goes here when PURCHASED_VERSION is set and to the jewel shop
            // otherwise, so it is listed in exactly one of the two.
            if (AppInfo.PURCHASED_VERSION)
            {
                retList.Add(itemList[(int)eStoreItemID.BeginnerPackage_Other]);
            }

            retList.Add(itemList[(int)eStoreItemID.Package1]);
            retList.Add(itemList[(int)eStoreItemID.Package2]);
            retList.Add(itemList[(int)eStoreItemID.Package3]);
            retList.Add(itemList[(int)eStoreItemID.Package4]);
            retList.Add(itemList[(int)eStoreItemID.Package5]);
        }
        else if (storeType == eStoreType.CashShop)
        {
            retList.Add(itemList[(int)eStoreItemID.ExpireCrystal10_29]);
            retList.Add(itemList[(int)eStoreItemID.ExpireCrystal30_99]);
            retList.Add(itemList[(int)eStoreItemID.ExpireCrystal100_299]);
            retList.Add(itemList[(int)eStoreItemID.ExpireCrystal300_999]);
            retList.Add(itemList[(int)eStoreItemID.ExpireCrystal1000_]);
            retList.Add(itemList[(int)eStoreItemID.Crystal1900]);
            retList.Add(itemList[(int)eStoreItemID.PVPSummonScroll_10]);
            retList.Add(itemList[(int)eStoreItemID.PVPSummonScroll_50]);
            retList.Add(itemList[(int)eStoreItemID.MysticScholarPack_1]);
            retList.Add(itemList[(int)eStoreItemID.MysticScholarPack_2]);
            retList.Add(itemList[(int)eStoreItemID.Limited_SummonScroll]);
            retList.Add(itemList[(int)eStoreItemID.Limited_SummonScroll_10]);
        }
        else if (storeType == eStoreType.HonorShop)
        {
            retList.Add(itemList[(int)eStoreItemID.ArenaCoin30]);
            retList.Add(itemList[(int)eStoreItemID.PVPBox]);
            retList.Add(itemList[(int)eStoreItemID.PVPRechargeScroll_2]);
            retList.Add(itemList[(int)eStoreItemID.GoldExchange]);
            retList.Add(itemList[(int)eStoreItemID.JewelExchange]);
            retList.Add(itemList[(int)eStoreItemID.AncientScrollBonusDeal]);
            retList.Add(itemList[(int)eStoreItemID.SummonMaterialHalfPricedSale]);
            retList.Add(itemList[(int)eStoreItemID.CrystalQuestSet1]);
            retList.Add(itemList[(int)eStoreItemID.CrystalQuestSet2]);
        }
        else if (storeType == eStoreType.GoldShop)
        {
            retList.Add(itemList[(int)eStoreItemID.RandomBox_10]);
            retList.Add(itemList[(int)eStoreItemID.RandomBox_20]);
            retList.Add(itemList[(int)eStoreItemID.AscendingPack]);
            retList.Add(itemList[(int)eStoreItemID.ProficiencyBundlePack]);
            retList.Add(itemList[(int)eStoreItemID.ProficiencyBundlePack_2]);
        }
        else if (storeType == eStoreType.JewelShop)
        {
            if (!AppInfo.PURCHASED_VERSION)
            {
                retList.Add(itemList[(int)eStoreItemID.BeginnerPackage_Other]);
            }

            retList.Add(itemList[(int)eStoreItemID.JewelCutCharge9]);

            // After the fixed entries, every entry whose own store type is the jewel shop is
            // appended in enum order.
            for (int i = 0; i < itemList.Count; i++)
            {
                StoreInfo info = itemList[i];

                if (info.GetStoreType() != storeType) continue;
                retList.Add(info);
            }
        }
        else
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                StoreInfo info = itemList[i];

                if (info.GetStoreType() != storeType) continue;
                retList.Add(info);
            }
        }

        return retList;
    }


    public string ToJson()
    {
        return JsonWriter.Serialize(itemList);
    }

    public void SetData(string data)
    {
        // An empty string leaves all entries unchanged.
        if (data == string.Empty)
        {
            return;
        }

        StoreInfo[] arrStoreDataServer = JsonReader.Deserialize<StoreInfo[]>(data);

        // Entries are matched by position, so entry i of the saved array updates itemList[i]. The
        // saved array must follow the same enum order and be no longer than itemList.
        for (int i = 0; i < arrStoreDataServer.Length; i++)
        {
            itemList[i].useTime = arrStoreDataServer[i].useTime;
            itemList[i].purchaseCount = arrStoreDataServer[i].purchaseCount;
            itemList[i].purchaseEventDate = arrStoreDataServer[i].purchaseEventDate;
            itemList[i].totalPurchaseCount = arrStoreDataServer[i].totalPurchaseCount;

            // The refresh calls run after all four fields are copied, so they see the restored
            // counts and dates.
            itemList[i].UpdateEventTime();
            itemList[i].UpdateInfo();
        }
    }
}
