/*
 * Manages the kingdom storage. Its only state is the item list in the user's storage data, fetched
 * through DataManager on every call. Init moves pending initial items into storage and then
 * empties the pending list, so a second Init adds nothing. Adding fills a matching partial stack
 * first and takes a new slot only while the item count is below the slot limit of (4 + expanded
 * rows) × 7. Every change ends by refreshing StorageUI if it is showing.
 */
using UnityEngine;
using System.Collections.Generic;
using Server20;

// 월드맵 왕국 창고: 재료/포션을 보관한다. 데이터는 userData.userStorageData 에 있다.
public class StorageManager : SingletonMono_Destroyable<StorageManager>
{
    private const int DEFAULT_ROW_COUNT = 4;
    private const int DEFAULT_COL_COUNT = 7;

    #region Init
    public void Init()
    {
        List<ItemInfo> initItemList = GetUserStorageData().initItemList;
        for (int i = 0; i < initItemList.Count; i++)
        {
            // The bool result (false when full) is not checked, and the clear below empties the
            // pending list either way.
            AddItem(initItemList[i]);
        }
        initItemList.Clear();
    }
    #endregion

    UserStorageData GetUserStorageData()
    {
        return Singleton<DataManager>.Instance.userData.userStorageData;
    }

    public List<ItemInfo> GetItemList()
    {
        return GetUserStorageData().GetItemList();
    }

    #region Add
    public void AddItem(ItemInfo item, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each unit is added as its own one-count copy so it can stack or take a slot. The
            // loop stops at the first unit that does not fit; for example, count 5 with room for 3
            // adds 3.
            ItemInfo newItem = item.ShallowCopy(false);
            newItem.count = 1;

            if (!AddItem(newItem))
                break;
        }

        UpdateUI();
    }

    public bool AddItem(ItemInfo newItem)
    {
        if (newItem.canStack)
        {
            ItemInfo stackableItem = GetStackableItem(newItem);

            if (stackableItem != null)
            {
                // Tops up the partial stack to its max. Example: a stack at 8 of max 10 and 5
                // incoming gives addCount 2, the stack becomes 10, and 3 remain for a new slot.
                int addCount = Mathf.Min(newItem.count, newItem.GetMaxStackCount() - stackableItem.count);
                stackableItem.count += addCount;
                newItem.count -= addCount;

                // Only a fully absorbed item returns here; any remainder still needs a free slot
                // below.
                if (newItem.count <= 0)
                {
                    UpdateUI();
                    return true;
                }
            }
        }

        // When full, the part already merged into a stack stays merged even though false is
        // returned.
        if (IsFullInventory())
            return false;

        // The remainder is stored as the passed object itself, with its reduced count.
        GetItemList().Add(newItem);
        UpdateUI();

        return true;
    }

    ItemInfo GetStackableItem(ItemInfo newItem)
    {
        List<ItemInfo> itemList = GetItemList();

        for (int i = 0; i < itemList.Count; i++)
        {
            ItemInfo item = itemList[i];

            if (!item.canStack)
                continue;

            if (item.itemID != newItem.itemID)
                continue;

            if (item.itemQuality != newItem.itemQuality)
                continue;

            // Full stacks are skipped, and only the first partial stack with the same ID and
            // quality is used.
            if (item.count >= item.GetMaxStackCount())
                continue;

            return item;
        }

        return null;
    }
    #endregion

    #region Remove, Consume
    public void RemoveItem(ItemInfo item)
    {
        // Removes the whole entry whatever its count.
        GetItemList().Remove(item);
        UpdateUI();
    }

    public void ConsumeItem(ItemInfo item, int count = 1)
    {
        List<ItemInfo> itemList = GetItemList();

        // Walking backwards keeps RemoveAt from shifting entries not yet visited, and takes from
        // the last matching stacks first. Example: matching stacks [3, 2] and consume 4 removes
        // the 2-stack and leaves 1. If the total is short, every match is removed.
        for (int i = itemList.Count - 1; i >= 0 && count > 0; i--)
        {
            ItemInfo itemInfo = itemList[i];

            if (itemInfo.itemID != item.itemID)
                continue;

            if (itemInfo.itemQuality != item.itemQuality)
                continue;

            int consume = Mathf.Min(itemInfo.count, count);
            itemInfo.count -= consume;
            count -= consume;

            if (itemInfo.count <= 0)
                itemList.RemoveAt(i);
        }

        UpdateUI();
    }
    #endregion

    #region Search
    public int GetItemCount(ItemInfo searchItem)
    {
        List<ItemInfo> itemList = GetItemList();

        int itemCount = 0;

        for (int i = 0; i < itemList.Count; i++)
        {
            ItemInfo itemInfo = itemList[i];

            if (itemInfo.itemID != searchItem.itemID)
                continue;

            if (itemInfo.itemQuality != searchItem.itemQuality)
                continue;

            // Sums every stack with the same ID and quality, across any number of slots.
            itemCount += itemInfo.count;
        }

        return itemCount;
    }

    // 등급과 상관없이 그 아이템의 개수 (연금술 재료)
    public int GetItemCount(eItemID itemID)
    {
        List<ItemInfo> itemList = GetItemList();

        int itemCount = 0;

        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].itemID == itemID)
                itemCount += itemList[i].count;
        }

        return itemCount;
    }

    // 창고의 포션 목록(좋은 등급 먼저). excludeSameKind 이면 이미 고른 포션과 같은 종류는 뺀다.
    public List<ItemInfo> GetPotionItemList(List<ItemInfo> filteredItemList, bool excludeSameKind)
    {
        List<ItemInfo> potionList = new List<ItemInfo>();
        List<ItemInfo> itemList = GetItemList();

        for (int i = 0; i < itemList.Count; i++)
        {
            ItemInfo itemInfo = itemList[i];

            if (itemInfo.itemType != eItemType.Consumeable)
                continue;

            // Potions already picked are skipped. With excludeSameKind, any potion sharing an ID
            // with a picked one is skipped too, whatever its quality.
            if (filteredItemList.Contains(itemInfo))
                continue;

            if (excludeSameKind && filteredItemList.Exists(x => x.itemID == itemInfo.itemID))
                continue;

            potionList.Add(itemInfo);
        }

        // Comparing b to a puts higher quality values first. List.Sort is not stable, so potions
        // of equal quality may change order.
        potionList.Sort((ItemInfo a, ItemInfo b) => b.itemQuality.CompareTo(a.itemQuality));

        return potionList;
    }
    #endregion

    #region Slot
    public bool IsFullInventory()
    {
        // A count equal to the slot count already counts as full.
        return GetItemList().Count >= GetAllSlotCount();
    }

    public int GetAllSlotCount()
    {
        // Example: 2 expanded rows give (4 + 2) × 7 = 42 slots.
        return (DEFAULT_ROW_COUNT + Singleton<DataManager>.Instance.userData.GetExpandedStorageRowCount()) * DEFAULT_COL_COUNT;
    }
    #endregion

    void UpdateUI()
    {
        StorageUI storageUI = SingletonMono_Destroyable<StorageUI>.Instance;

        // Changes made while hidden are drawn when Show next calls UpdateSlot.
        if (storageUI.IsShow())
            storageUI.UpdateSlot();
    }
}
