/*
 * Promotion popup. Show stores the item, then draws it beside its next-quality version along with
 * the cost and button state. OnClick_Promotion charges gold and opens the progress box with this
 * object as receiver. When that box reports back, OnResult redraws the popup and also the bag's
 * detail panel if it shows the same item. Close reports OK after a promotion and Close otherwise.
 */
using UnityEngine;
using Server20;

// 아이템 승급 팝업: 강화 레벨이 최대인 아이템을 골드를 내고 다음 품질 등급으로 올린다.
public class ItemPromotion : MonoBehaviour, iMessageBox
{
    public Item baseItem;
    public Item upperItem;
    public UILabel title;
    public UILabel message;
    public UILabel amount;
    public UILabel buttonLabel;
    public UIButton promotionButton;

    private ItemInfo itemInfo;
    private bool promoted;

    public void Show(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;
        promoted = false;

        Util.SetTitleFont(title);
        title.text = Locale.Text("승급");
        buttonLabel.text = Locale.Text("승급");
        message.text = Locale.Text("아이템을 다음 등급으로 승급할까요?\r\n승급하면 강화 레벨이 초기화됩니다.");

        UpdateInfo();
    }

    void UpdateInfo()
    {
        baseItem.SetItem(itemInfo, false, false, false, false, true);

        // At top quality there is no next item, so the right icon stays empty.
        if (itemInfo.IsMaxItemQuality())
            upperItem.SetEmpty(true);
        else
            upperItem.SetItem(ItemPromotionProgress.GetUpperItem(itemInfo), false, false, false, false, true);

        amount.text = itemInfo.GetPromotionGoldAmount().ToNumberFormat();
        promotionButton.isEnabled = itemInfo.CanItemPromotion();
    }

    public void OnClick_Promotion()
    {
        SoundManager.PlayButtonClick();

        // Checked again here, because the button state is set only in UpdateInfo.
        if (!itemInfo.CanItemPromotion())
            return;

        long cost = itemInfo.GetPromotionGoldAmount();

        if (!Singleton<DataManager>.Instance.IsEnoughAsset(eAssetType.Gold, cost))
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, eAssetType.Gold, cost, true);
            return;
        }

        // Gold is taken before the progress box opens. The button stays disabled until OnResult
        // runs UpdateInfo.
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Gold, -cost);

        promotionButton.isEnabled = false;
        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemPromotionProgress, itemInfo);
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.CloseMessageBox(promoted ? eMessageBoxResult.OK : eMessageBoxResult.Close);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.ItemPromotionProgress)
        {
            // Any result from the progress box counts as a promotion.
            promoted = true;
            UpdateInfo();

            DetailItemInfo detailItemInfo = InventoryUI.Instance.detailItemInfo;
            if (detailItemInfo.gameObject.activeSelf && detailItemInfo.GetItem() == itemInfo)
                detailItemInfo.UpdateInfo();
        }
    }
}
