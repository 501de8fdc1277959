/*
 * Runs the rune inventory grid. It prepares slot objects for the two default columns plus each
 * purchased expansion, places runes into the first empty slot, and keeps the stored rune list in
 * step. Capacity comes from the stored expansion count, while the item count comes from that list.
 * Expansion goes through a jewel-cost message box whose OK result adds a column and records it.
 */
using UnityEngine;
using Server20;
using System.Collections.Generic;

public class RuneInventoryManager : SingletonMono_Destroyable<RuneInventoryManager>, iMessageBox {
    public UIPanel panel;
    public UIGrid grid;
    public UIScrollView scrollView;

    private const int MAX_COL_COUNT = 20;
    private const int DEFAULT_COL_COUNT = 2;


    /// <summary>
    /// Counts columns added at runtime; it is used only to number new slot objects.
    /// </summary>
    private int expendedColCount = 0;
    #region Init
    /// <summary>
    /// The first two grid children are the built-in slots. One slot per purchased column follows,
    /// then saved runes fill empty slots in grid order.
    /// </summary>
    public void Init() {
        // slot 1, slot 2
        AddSlot();

        // 구매해서 확장한 부분.
        for (var i = 0; i < Singleton<DataManager>.Instance.userData.GetExpandedRuneInventoryColCount(); ++i) {
            AddCol();
        }

        // init data.
        List<ItemInfo> itemList = Singleton<DataManager>.Instance.userData.userRuneInventoryData.initItemList;
        for (var i = 0; i < itemList.Count; ++i) {
            ItemInfo item = itemList[i];
            AddItem(item);
        }

    }
    #endregion

    #region Show
    public void Show() {
        ResetView();
    }

    SpringPanel springPanel = null;
    /// <summary>
    /// Stops any SpringPanel motion and retargets it to the reset position, so it does not pull the
    /// panel back to its old scroll position.
    /// </summary>
    private void ResetView() {
        grid.Reposition();
        panel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        panel.clipOffset = new Vector2(51.3f, 7.4f);

        if (springPanel == null) {
            springPanel = panel.transform.transform.GetComponent<SpringPanel>();
        }

        if (springPanel != null) {
            springPanel.StopAllCoroutines();
            springPanel.target = panel.transform.localPosition;
        }
    }
    #endregion

    #region slot operations.
    private void AddSlot() {
        for (var i = 0; i < 2; ++i) {
            Transform child = grid.transform.GetChild(i);
            RuneSlot rs = child.gameObject.GetComponent<RuneSlot>();
            rs.Init();
        }
    }

    private void AddCol() {
        // Names are padded to two digits: index 2 becomes RuneSlot02 and 12 becomes RuneSlot12.
        int index = DEFAULT_COL_COUNT + expendedColCount;

        // add row to tail
        GameObject rune = Util.CreateGameObject(eGamePrefabType.UI, "RuneSlot");
        rune.transform.SetParent(grid.transform);
        rune.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        rune.transform.localPosition = Vector3.zero;
        
        if (index < 10) {
            rune.name = string.Format("RuneSlot0{0}", index);
        } else {
            rune.name = string.Format("RuneSlot{0}", index);
        }

        RuneSlot rs = rune.GetComponent<RuneSlot>();
        rs.Init();

        ++expendedColCount;
        grid.Reposition();
    }

    #endregion

    #region item operations.
    /// <summary>
    /// Non-rune items are refused, and a rune is placed only while IsFullInventory is false.
    /// </summary>
    public bool AddItem(ItemInfo newItem) {
        if (newItem.IsRune() == false) {
            return false;
        }

        return AddNewItem(newItem);
    }

    private bool AddNewItem(ItemInfo item) {
        RuneSlot targetSlot = GetEmptySlot();
        if (targetSlot != null) {
            targetSlot.SetItem(item);
            // Appending to the stored list raises the count that IsFullInventory compares with the
            // column total.
            item.equipped = true;

            GetItemDataList().Add(item);
            return true;
        }

        return false;
    }

    public RuneSlot GetEmptySlot() {
        if (IsFullInventory()) {
            return null;
        }

        for (var i = 0; i < grid.transform.childCount - 1; ++i) {
            Transform child = grid.GetChild(i);
            RuneSlot rs = child.GetComponent<RuneSlot>();
            if (rs == null)
                continue;

            if (rs.IsEmpty() == false) {
                continue;
            }

            return rs;
        }

        return null;
    }

    /// <summary>
    /// Clears the item and drops it from the stored list, freeing one unit of capacity.
    /// </summary>
    public void RemoveItem(ItemInfo item) {
        item.SetEmpty();
        GetItemDataList().Remove(item);
    }

    public bool IsFullInventory() {
         // Full when stored runes reach two plus the purchased columns, for example 4 runes with 2
         // purchased columns.
         return GetItemCount() >= GetTotalColCount();
    }

    public int GetEmptySlotCount() {
        return GetTotalColCount() - GetItemCount();
    }

    List<ItemInfo> GetItemDataList() {
        return Singleton<DataManager>.Instance.userData.userRuneInventoryData.GetItemList(false);
    }

    int GetItemCount() {
        return GetItemDataList().Count;
    }

    public int GetTotalColCount() {
        return DEFAULT_COL_COUNT + Singleton<DataManager>.Instance.userData.GetExpandedRuneInventoryColCount();
    }
    #endregion

    #region 확장
    public void DoExpand() {
        MessageBoxManager.Instance.Show(this, eMessageBoxType.NeedAssetQuestion, eAssetType.Jewel, Singleton<DataManager>.Instance.userData.GetAmountForExpandRuneSlot(), Locale.Text("룬 슬롯 확장"), Locale.Text("룬 슬롯을 확장할까요?"), Locale.Text("취소"), Locale.Text("슬롯 확장"));
    }

    /// <summary>
    /// Only an OK on the expansion question acts. It adds a slot, raises the stored expansion count
    /// so GetTotalColCount grows by one, and refreshes the expand button.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go) {
        if (messageBoxType == eMessageBoxType.NeedAssetQuestion) {
            if (result == eMessageBoxResult.OK) {
                AddCol();

                Singleton<DataManager>.Instance.userData.IncreaseRuneInventoryCol();
                InventoryUI.Instance.CheckExpandButton();
            }
        }
    }

    #endregion
}
