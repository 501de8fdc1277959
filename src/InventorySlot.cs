/*
 * Inventory cell that wraps one Item. SetItem shows the item with detail info and stack count and
 * registers the widget as the item's slot. Init empties the cell without raising events.
 */
using UnityEngine;

// 인벤토리 한 칸: 아이템 아이콘(Item)을 하나 담는다.
public class InventorySlot : MonoBehaviour
{
    public Item item;

    public void Init()
    {
        item.SetEmpty(true);
    }

    public void SetItem(ItemInfo itemInfo)
    {
        item.SetItem(itemInfo, true, false, true, false, false);
        item.SetItemSlot();
    }

    public bool IsEmpty()
    {
        return item.IsEmpty();
    }

    public Item GetItem()
    {
        return item;
    }
}
