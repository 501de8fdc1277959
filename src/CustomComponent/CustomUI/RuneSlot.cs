using UnityEngine;

// 룬 인벤토리 한 칸: 장착한 룬 아이콘(Item)을 하나 담는다.
public class RuneSlot : MonoBehaviour
{
    public Item item;

    public void Init()
    {
        item.SetEmpty(true);
    }

    public void SetItem(ItemInfo itemInfo)
    {
        item.SetItem(itemInfo, true, true, false, false, false);
        item.SetItemSlot();
    }

    public bool IsEmpty()
    {
        return item.IsEmpty();
    }
}
