/*
 * Potion picker window. Show takes the potions already chosen, clears the current pick, disables
 * OK, empties the grid and schedules AddItem 0.1 seconds later. AddItem lists storage potions that
 * are neither picked nor the same kind as a picked one, highest quality first, one cell each.
 * Picking a cell highlights only that cell and enables OK. Confirm closes the message box with
 * Confirm, and the caller reads the choice through GetSelectedItem.
 */
using System.Collections.Generic;
using UnityEngine;

// 월드맵 던전에 가져갈 물약을 왕국 창고에서 고르는 창
public class SelectPotionUI : SingletonMono_Destroyable<SelectPotionUI>
{
    public UIGrid grid;
    public UILabel title;
    public UILabel info;
    public UILabel cancel;
    public UILabel ok;
    public UIButton okButton;

    private List<SelectPotionItem> itemList = new List<SelectPotionItem>();
    private List<ItemInfo> selectedItemList = new List<ItemInfo>();
    private SelectPotionItem selectedItem;

    public void Show(List<ItemInfo> selectedItemList)
    {
        // The list is kept by reference, not copied; AddItem reads it when it runs.
        this.selectedItemList = selectedItemList;
        this.selectedItem = null;

        Util.SetTitleFont(title);
        title.text = Locale.Text("버프 물약 선택");
        info.text = Locale.Text("왕국 창고에 포션이 없습니다.");
        cancel.text = Locale.Text("취소");
        ok.text = Locale.Text("선택");
        okButton.isEnabled = false;

        Util.DestroyChild(grid.gameObject, true);
        itemList.Clear();

        // CancelInvoke drops every pending Invoke on this component, so a second Show within 0.1 s
        // replaces the first fill instead of adding cells twice.
        CancelInvoke();
        Invoke("AddItem", 0.1f);
    }

    void AddItem()
    {
        itemList.Clear();

        List<ItemInfo> list = SingletonMono_Destroyable<StorageManager>.Instance.GetPotionItemList(selectedItemList, true);

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "SelectPotionItem");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;

            SelectPotionItem item = go.GetComponent<SelectPotionItem>();
            item.Init(list[i]);
            item.SetParent(this);
            itemList.Add(item);
        }

        // The "no potions" text shows only when no potion qualifies.
        info.gameObject.SetActive(itemList.Count == 0);
        grid.Reposition();
    }

    public void SetSelect(SelectPotionItem item)
    {
        selectedItem = item;

        for (int i = 0; i < itemList.Count; i++)
        {
            // Only the clicked cell keeps its frame; passing null clears them all and disables OK.
            itemList[i].SetSelect(itemList[i] == item);
        }

        okButton.isEnabled = selectedItem != null;
    }

    public SelectPotionItem GetSelectedItem()
    {
        return selectedItem;
    }

    // button click
    public void OnClick_Confirm()
    {
        SoundManager.PlayButtonClick();

        // A click with nothing picked does nothing, even though OK starts disabled.
        if (selectedItem == null)
            return;

        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
    }

    // button click
    public void OnClick_Cancel()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Cancel);
    }
}
