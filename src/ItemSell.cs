/*
 * Builds a bulk-sell popup around the list that InventoryManager.GetSellItemList returns.
 * UpdateInfo caches that list and shows its count and gold total. OnClick_Sell removes every
 * listed item and pays the summed gold in one asset update. OnResult re-runs UpdateInfo after the
 * ItemSellFilter popup reports back, and the sell button is disabled whenever the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Server20;

// 일괄 판매(분해) 팝업: 판매 필터에 맞는 잠기지 않은 아이템을 모두 골드로 바꾼다.
public class ItemSell : MonoBehaviour, iMessageBox
{
    public UILabel title;
    public UILabel message;
    public UILabel itemCount;
    public UILabel amount;
    public UILabel sellLabel;
    public UILabel filterLabel;
    public UIButton sellButton;

    /// <summary>
    /// Snapshot taken at the last UpdateInfo; selling works from this snapshot, not from a fresh
    /// query.
    /// </summary>
    private List<Item> sellItemList = new List<Item>();

    public void Show()
    {
        Util.SetTitleFont(title);
        title.text = Locale.Text("일괄 판매");
        sellLabel.text = Locale.Text("판매");
        filterLabel.text = Locale.Text("판매 설정");

        UpdateInfo();
    }

    void UpdateInfo()
    {
        sellItemList = SingletonMono_Destroyable<InventoryManager>.Instance.GetSellItemList();

        message.text = Locale.Text("판매 설정에 맞는 아이템을 모두 판매합니다.\r\n잠금된 아이템은 판매되지 않습니다.");
        itemCount.text = string.Format("{0}: {1}", Locale.Text("판매할 아이템"), sellItemList.Count);
        amount.text = GetTotalGold().ToNumberFormat();

        sellButton.isEnabled = sellItemList.Count > 0;
    }

    long GetTotalGold()
    {
        long total = 0;

        for (int i = 0; i < sellItemList.Count; i++)
        {
            ItemInfo item = sellItemList[i].GetItem();
            // Each entry pays its per-unit sell price times its stack count; stacks of 3 at 50 and
            // 1 at 120 total 270.
            total += item.GetGoldAmountForSell() * item.count;
        }

        return total;
    }

    public void OnClick_Sell()
    {
        SoundManager.PlayButtonClick();

        if (sellItemList.Count == 0)
            return;

        long total = 0;

        for (int i = 0; i < sellItemList.Count; i++)
        {
            ItemInfo item = sellItemList[i].GetItem();

            // The total is recomputed here item by item with the same formula as GetTotalGold,
            // instead of reusing the displayed amount.
            total += item.GetGoldAmountForSell() * item.count;
            SingletonMono_Destroyable<InventoryManager>.Instance.RemoveItem(item);
        }

        // Gold is credited once for the whole batch, then the inventory is re-sorted after the
        // removals.
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Gold, total);
        SingletonMono_Destroyable<InventoryManager>.Instance.Sort();

        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.ItemExtract)
        {
            SelectArrow.Instance.DoHide();
            MissionManager.Instance.SetCompleteCurrentMission(true);
        }

        Toast.Instance.Show(eToastType.NormalMessage, string.Format(Locale.Text("{0} 골드를 받았습니다."), total.ToNumberFormat()));

        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.OK);
    }

    public void OnClick_Filter()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemSellFilter);
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Close);
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.ItemSellFilter)
        {
            UpdateInfo();
        }
    }
}
