/*
 * Promotes one base ItemInfo by consuming a second inventory item as material. Show clears any
 * previous material, OnClick_SelectMaterial opens the SynthesisItemSelect popup, and a Confirm
 * result from it stores the picked item. OnClick_Synthesis then removes that material and opens
 * ItemPromotionProgress for the base item. When that popup reports back, the inventory is
 * re-sorted, the slots are redrawn and the synthesized flag makes closing report OK.
 * UpdateMaterial derives all slots, the message and the button state from itemInfo and material.
 */
using UnityEngine;
using Server20;

// 아이템 합성 팝업: 같은 품질/강화 레벨의 같은 계열 아이템 하나를 재료로 써서 다음 등급으로 올린다.
public class ItemSynthesis : SingletonMono_Destroyable<ItemSynthesis>, iMessageBox
{
    public Item baseItem;
    public Item materialItem;
    public Item upperItem;
    public UILabel title;
    public UILabel message;
    public UILabel buttonLabel;
    public UIButton synthesisButton;

    private ItemInfo itemInfo;
    private ItemInfo material;
    private bool synthesized;

    public void Show(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;
        this.material = null;
        synthesized = false;

        Util.SetTitleFont(title);
        title.text = Locale.Text("합성");
        buttonLabel.text = Locale.Text("합성");

        UpdateMaterial();
    }

    void UpdateMaterial()
    {
        baseItem.SetItem(itemInfo, false, false, false, false, true);

        // At top quality there is nothing to preview, so the result slot stays empty.
        if (itemInfo.IsMaxItemQuality())
            upperItem.SetEmpty(true);
        else
            upperItem.SetItem(ItemPromotionProgress.GetUpperItem(itemInfo), false, false, false, false, true);

        if (material == null)
        {
            materialItem.SetEmpty(true);

            if (SingletonMono_Destroyable<InventoryManager>.Instance.GetSynthesisItemList(itemInfo).Count == 0)
                message.text = Locale.Text("합성에 쓸 수 있는 같은 등급의 아이템이 없습니다.");
            else
                message.text = Locale.Text("합성 재료로 쓸 아이템을 선택하세요.");
        }
        else
        {
            materialItem.SetItem(material, false, false, false, false, true);
            message.text = string.Format(Locale.Text("{0}을(를) 재료로 합성합니다."), material.GetItemNameBBCode());
        }

        // Needs both a chosen material and CanItemPromotion on the base item.
        synthesisButton.isEnabled = material != null && itemInfo.CanItemPromotion();
    }

    public void OnClick_SelectMaterial()
    {
        SoundManager.PlayButtonClick();

        if (SingletonMono_Destroyable<InventoryManager>.Instance.GetSynthesisItemList(itemInfo).Count == 0)
        {
            Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("합성에 쓸 수 있는 같은 등급의 아이템이 없습니다."));
            return;
        }

        MessageBoxManager.Instance.Show(this, eMessageBoxType.SynthesisItemSelect, itemInfo);
    }

    public void OnClick_Synthesis()
    {
        SoundManager.PlayButtonClick();

        if (material == null || !itemInfo.CanItemPromotion())
            return;

        // The material leaves the inventory here, before the promotion popup runs, and is cleared
        // so it cannot be used twice.
        SingletonMono_Destroyable<InventoryManager>.Instance.RemoveItem(material);
        material = null;

        synthesisButton.isEnabled = false;
        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemPromotionProgress, itemInfo);
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.CloseMessageBox(synthesized ? eMessageBoxResult.OK : eMessageBoxResult.Close);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.SynthesisItemSelect)
        {
            // Any other result keeps the earlier material, which may still be null.
            if (result == eMessageBoxResult.Confirm)
                material = SynthesisItemSelect.Instance.GetSelectedItem();

            UpdateMaterial();
        }
        else if (messageBoxType == eMessageBoxType.ItemPromotionProgress)
        {
            // Set whatever result the promotion popup returns.
            synthesized = true;
            SingletonMono_Destroyable<InventoryManager>.Instance.Sort();

            UpdateMaterial();

            DetailItemInfo detailItemInfo = InventoryUI.Instance.detailItemInfo;
            // The open detail panel is refreshed only when it shows this same ItemInfo instance.
            if (detailItemInfo.gameObject.activeSelf && detailItemInfo.GetItem() == itemInfo)
                detailItemInfo.UpdateInfo();
        }
    }
}
