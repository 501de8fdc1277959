/*
 * Runs reinforcement attempts for a single ItemInfo. Show stores the item and fills the labels,
 * UpdateInfo recomputes level, chance, cost and button state from it, and OnClick_Reinforce
 * charges gold before opening the ReinforceProgress popup with the item, the chance and this
 * instance. ReinforceProgress rolls the outcome and calls back SetReinforceResult. The later
 * ReinforceProgress result in OnResult refreshes this popup and any open detail panel showing the
 * same item. The reinforced flag decides whether closing reports OK or Close.
 */
using UnityEngine;
using Server20;

// 아이템 강화 팝업: 비용(골드)을 내고 ItemInfo 가 주는 확률로 강화 레벨 +1 을 시도한다.
public class ItemReinforce : MonoBehaviour, iMessageBox
{
    public Item item;
    public UILabel title;
    public UILabel itemName;
    public UILabel reinforceInfo;
    public UILabel successPercentage;
    public UILabel amount;
    public UILabel buttonLabel;
    public UIButton reinforceButton;

    private ItemInfo itemInfo;
    /// <summary>
    /// Becomes true after any successful attempt since the last Show, and stays true after later
    /// failures.
    /// </summary>
    private bool reinforced;

    public void Show(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;
        reinforced = false;

        Util.SetTitleFont(title);
        title.text = Locale.Text("강화");
        buttonLabel.text = Locale.Text("강화");

        UpdateInfo();
    }

    public void UpdateInfo()
    {
        item.SetItem(itemInfo, false, false, false, false, true);

        itemName.text = itemInfo.GetItemNameBBCode();
        reinforceInfo.text = string.Format("+{0} → +{1}", itemInfo.reinforceLevel, itemInfo.reinforceLevel + 1);
        successPercentage.text = string.Format("{0}: {1}%", Locale.Text("성공 확률"), itemInfo.GetReinforceSuccessPercentage());
        amount.text = itemInfo.GetReinforceGoldAmount().ToNumberFormat();

        // The button is disabled once the level reaches the upgrade cap; with a cap of 5, level 4
        // shows "+4 → +5" and stays enabled, while level 5 disables it.
        reinforceButton.isEnabled = itemInfo.reinforceLevel < itemInfo.GetReinforceMaxLevelForUpgrade();
    }

    public void OnClick_Reinforce()
    {
        SoundManager.PlayButtonClick();

        // Repeats the cap check so a click at the cap shows a toast instead of charging gold.
        if (itemInfo.reinforceLevel >= itemInfo.GetReinforceMaxLevelForUpgrade())
        {
            Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("강화 레벨이 최대치입니다."));
            return;
        }

        long cost = itemInfo.GetReinforceGoldAmount();

        if (!Singleton<DataManager>.Instance.IsEnoughAsset(eAssetType.Gold, cost))
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, eAssetType.Gold, cost, true);
            return;
        }

        // Gold is taken here, before the outcome is known, so a failed attempt still costs the
        // full amount.
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Gold, -cost);

        MessageBoxManager.Instance.Show(this, eMessageBoxType.ReinforceProgress, itemInfo, itemInfo.GetReinforceSuccessPercentage(), this);
    }

    // ReinforceProgress 가 결과를 알려준다.
    public void SetReinforceResult(bool success)
    {
        if (success)
        {
            reinforced = true;

            if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.ItemReinforce)
            {
                SelectArrow.Instance.DoHide();
                MissionManager.Instance.SetCompleteCurrentMission(true);
            }
        }

        UpdateInfo();
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.CloseMessageBox(reinforced ? eMessageBoxResult.OK : eMessageBoxResult.Close);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.ReinforceProgress)
        {
            UpdateInfo();

            DetailItemInfo detailItemInfo = InventoryUI.Instance.detailItemInfo;
            if (detailItemInfo.gameObject.activeSelf && detailItemInfo.GetItem() == itemInfo)
                detailItemInfo.UpdateInfo();
        }
    }
}
