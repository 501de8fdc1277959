/*
 * Draws the storage as a grid of item slots. Init must run first: it initialises StorageManager,
 * which moves pending items into storage. UpdateSlot grows the slot pool to the current slot
 * count, fills slots in list order and blanks the rest. StorageManager calls UpdateSlot after each
 * change while this window is showing. Expanding asks for jewels through a message box, and this
 * class, as the box's receiver, adds a row on Confirm.
 */
using UnityEngine;
using System.Collections.Generic;
using Server20;

// 월드맵 창고 화면: StorageManager 의 아이템을 칸마다 보여준다.
public class StorageUI : SingletonMono_Destroyable<StorageUI>, iMessageBox
{
    public GameObject main;
    public UIGrid grid;
    public GameObject expandButton;
    public DetailItemInfo detailItemInfo;
    public UILabel title;
    public UILabel itemCountLabel;

    private List<Item> slotList = new List<Item>();

    public void Init()
    {
        SingletonMono_Destroyable<StorageManager>.Instance.Init();

        title.text = Locale.Text("왕국 창고");
        detailItemInfo.gameObject.SetActive(false);
    }

    public void Show(bool resetView)
    {
        main.SetActive(true);

        // Passing false keeps an open detail panel as it was.
        if (resetView)
            detailItemInfo.gameObject.SetActive(false);

        UpdateSlot();
    }

    public bool IsShow()
    {
        return main.activeInHierarchy;
    }

    public void UpdateSlot()
    {
        StorageManager manager = SingletonMono_Destroyable<StorageManager>.Instance;
        int slotCount = manager.GetAllSlotCount();

        // Slots are only ever created here, never removed, so the pool grows as rows are expanded;
        // for example, one new row adds seven slots on the next update.
        while (slotList.Count < slotCount)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "Item");
            go.transform.SetParent(grid.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            slotList.Add(go.GetComponent<Item>());
        }

        List<ItemInfo> itemList = manager.GetItemList();

        for (int i = 0; i < slotList.Count; i++)
        {
            if (i < itemList.Count)
            {
                slotList[i].SetItem(itemList[i], true, false, true, false, false);
                slotList[i].SetItemSlot();
            }
            else
            {
                slotList[i].SetEmpty(true);
            }
        }

        // Example: 12 items with 1 expanded row shows "12/35".
        itemCountLabel.text = string.Format("{0}/{1}", itemList.Count, slotCount);
        // The expand button is re-parented under the grid before Reposition so it is laid out
        // together with the slots.
        expandButton.transform.SetParent(grid.transform);

        grid.Reposition();
    }

    public void ShowDetailItemInfo(ItemInfo item)
    {
        detailItemInfo.Show(item);
    }

    public void OnClick_Expand()
    {
        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.Show(this, eMessageBoxType.NeedAssetQuestion, eAssetType.Jewel, Singleton<DataManager>.Instance.userData.GetAmountForExpandStorageSlot(),
                                        Locale.Text("창고 슬롯 확장"), Locale.Text("창고 슬롯을 확장할까요?"),
                                        Locale.Text("취소"), Locale.Text("슬롯 확장"));
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.NeedAssetQuestion)
        {
            if (result == eMessageBoxResult.Confirm)
            {
                // Cancel or any other result leaves the storage unchanged. After a row is added,
                // UpdateSlot creates the new slots.
                Singleton<DataManager>.Instance.userData.IncreaseStorageRowCount();
                UpdateSlot();
            }
        }
    }
}
