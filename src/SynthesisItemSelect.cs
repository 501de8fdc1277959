/*
 * Singleton popup that lists the inventory items usable as synthesis material for a base item and
 * records the one clicked. Item slots are pooled and reused across calls. A click stores the item
 * and closes the box with Confirm, and the caller then reads GetSelectedItem.
 */
using UnityEngine;
using System.Collections.Generic;

// 합성 재료 선택 팝업: 합성할 수 있는 인벤토리 아이템을 보여주고 하나를 고른다.
public class SynthesisItemSelect : SingletonMono_Destroyable<SynthesisItemSelect>
{
    public UIGrid grid;
    public UIScrollView scrollView;
    public UILabel title;

    private List<ItemInfo> itemList = new List<ItemInfo>();
    private List<Item> slotList = new List<Item>();
    private ItemInfo selectedItem;

    public void Show(ItemInfo baseItem)
    {
        title.text = Locale.Text("합성 재료 선택");
        // Reset on each Show, so a popup closed without a choice leaves GetSelectedItem returning
        // null.
        selectedItem = null;

        itemList.Clear();
        List<Item> list = SingletonMono_Destroyable<InventoryManager>.Instance.GetSynthesisItemList(baseItem);
        for (int i = 0; i < list.Count; i++)
        {
            itemList.Add(list[i].GetItem());
        }

        // The pool only grows; slots are never destroyed, and extra ones are hidden below.
        while (slotList.Count < itemList.Count)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "Item");
            go.transform.SetParent(grid.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            slotList.Add(go.GetComponent<Item>());
        }

        for (int i = 0; i < slotList.Count; i++)
        {
            // Slots beyond the current list are hidden; for example, 8 pooled slots with 5 items
            // leaves slots 5 to 7 inactive.
            slotList[i].gameObject.SetActive(i < itemList.Count);

            if (i < itemList.Count)
            {
                slotList[i].SetItem(itemList[i], false, false, true, false, false);
                // Lets dragging on a slot scroll the list.
                slotList[i].SetDragScrollView(scrollView);
            }
        }

        grid.Reposition();
    }

    public void OnClick_Select(int index)
    {
        // Out-of-range indices, including those from hidden slots, are ignored without playing the
        // click sound.
        if (index < 0 || index >= itemList.Count)
            return;

        SoundManager.PlayButtonClick();

        selectedItem = itemList[index];
        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }

    public ItemInfo GetSelectedItem()
    {
        return selectedItem;
    }
}
