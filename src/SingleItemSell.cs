/*
 * Popup that breaks down one inventory item into gold. Show keeps the ItemInfo, renders it, and
 * shows either a locked warning or a confirm prompt with the total gold. OnClick_Sell checks the
 * lock again, removes the item, credits gold, completes the ItemExtract mission if it is current,
 * refreshes the inventory UI and closes with OK.
 */
using UnityEngine;
using Server20;

// 아이템 하나 판매(분해) 팝업: 잠기지 않은 아이템을 골드로 바꾼다.
public class SingleItemSell : MonoBehaviour
{
    public Item item;
    public UILabel title;
    public UILabel message;
    public UILabel amount;
    public UILabel sellLabel;

    private ItemInfo itemInfo;

    public void Show(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;

        Util.SetTitleFont(title);
        title.text = Locale.Text("분해");
        sellLabel.text = Locale.Text("분해");

        // Renders the item with the same flag set SynthesisItemSelect uses for its slots.
        item.SetItem(itemInfo, false, false, true, false, false);

        // A locked item still shows the popup and gold amount; only the sell click refuses it.
        if (itemInfo.itemLock)
            message.text = Locale.Text("잠금된 아이템은 분해할 수 없습니다.");
        else
            message.text = string.Format(Locale.Text("{0}을(를) 분해할까요?"), itemInfo.GetItemNameBBCode());

        amount.text = GetGold().ToNumberFormat();
    }

    /// <summary>
    /// Gold for the whole stack: per-unit sell value times count, for example 150 × 4 = 600.
    /// </summary>
    long GetGold()
    {
        return itemInfo.GetGoldAmountForSell() * itemInfo.count;
    }

    public void OnClick_Sell()
    {
        SoundManager.PlayButtonClick();

        if (itemInfo.itemLock)
        {
            Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("잠금된 아이템은 분해할 수 없습니다."));
            return;
        }

        // Gold is computed before RemoveItem, while itemInfo still holds its count.
        long gold = GetGold();

        SingletonMono_Destroyable<InventoryManager>.Instance.RemoveItem(itemInfo);
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Gold, gold);

        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.ItemExtract)
        {
            SelectArrow.Instance.DoHide();
            MissionManager.Instance.SetCompleteCurrentMission(true);
        }

        Toast.Instance.Show(eToastType.NormalMessage, string.Format(Locale.Text("{0} 골드를 받았습니다."), gold.ToNumberFormat()));

        // Closes the item detail view and refreshes the inventory so the removed item disappears.
        InventoryUI.Instance.detailItemInfo.Hide();
        InventoryUI.Instance.JustShow(false);

        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.OK);
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();
        MessageBoxManager.Instance.CloseMessageBox(eMessageBoxResult.Close);
    }
}
