/*
 * Icon widget that shows an inventory item, a currency asset or nothing. SetItem stores the item
 * and click flags and draws it through UpdateInfo. SetAsset draws a currency with a tooltip.
 * SetEmpty clears the widget and unlinks it as the item's slot. itemUpdateEvent fires after
 * SetItem and after a non-silent SetEmpty. OnClick picks one action in priority order: remove,
 * then detail panel, then tooltip.
 */
using System;
using UnityEngine;
using Server20;

// 아이템 아이콘 위젯: 인벤토리 슬롯, 장착 슬롯, 팝업 등 여러 화면이 함께 쓴다.
public class Item : MonoBehaviour
{
    public UISprite icon;
    public UISprite qualityFrame;
    public UILabel reinforce;
    public UILabel count;
    public UISprite lockIcon;
    public UIScrollView dragScrollView;

    public event Action<Item> itemUpdateEvent;

    private ItemInfo item;
    /// <summary>
    /// When isAsset is set and item is null, the widget shows a currency, and IsEmpty does not
    /// count it as empty.
    /// </summary>
    private bool isAsset;
    private eAssetType asset;

    private bool showDetailInfo;
    private bool isEquipSlot;
    private bool showCount;
    private bool removeOnClick;
    private bool showToolTip;

    #region Set
    public void SetItem(ItemInfo item, bool showDetailInfo = false, bool isEquipSlot = false, bool showCount = false, bool removeOnClick = false, bool showToolTip = false)
    {
        // Clearing isAsset lets a widget reused after SetAsset show the item.
        this.item = item;
        this.isAsset = false;
        this.showDetailInfo = showDetailInfo;
        this.isEquipSlot = isEquipSlot;
        this.showCount = showCount;
        this.removeOnClick = removeOnClick;
        this.showToolTip = showToolTip;

        UpdateInfo();

        if (itemUpdateEvent != null)
            itemUpdateEvent(this);
    }

    // 이 위젯을 아이템의 슬롯으로 등록(아이템이 바뀌면 item.itemSlot.UpdateInfo()로 갱신됨)
    public void SetItemSlot()
    {
        // Each item links to one widget at a time, so a later call replaces the earlier slot.
        if (item != null)
            item.itemSlot = this;
    }

    public void SetAsset(eAssetType asset)
    {
        this.item = null;
        this.isAsset = true;
        this.asset = asset;

        // Assets never open detail info or clear on click; they only show a tooltip.
        showDetailInfo = false;
        removeOnClick = false;
        showToolTip = true;

        icon.gameObject.SetActive(true);
        icon.atlas = Util.GetAssetAtlas(asset);
        icon.spriteName = Util.GetAssetSprite(asset);
        qualityFrame.spriteName = Util.GetItemQualityFrame(eItemQuality.C);
        reinforce.text = string.Empty;
        count.text = string.Empty;
        lockIcon.gameObject.SetActive(false);
    }

    public void SetItemCount(int amount)
    {
        count.gameObject.SetActive(true);
        count.text = amount.ToNumberFormat();
    }

    public void SetDragScrollView(UIScrollView scrollView)
    {
        dragScrollView = scrollView;
    }

    public void SetEmpty(bool silent = false)
    {
        // Unlinks only if the item still points at this widget, so a slot that took over the link
        // keeps it.
        if (item != null && item.itemSlot == this)
            item.itemSlot = null;

        item = null;
        isAsset = false;

        icon.spriteName = string.Empty;
        icon.gameObject.SetActive(false);
        qualityFrame.spriteName = Util.GetItemQualityFrame(eItemQuality.Nothing);
        reinforce.text = string.Empty;
        count.text = string.Empty;
        lockIcon.gameObject.SetActive(false);

        // Silent calls, such as those from Init and UpdateInfo, skip the event.
        if (!silent && itemUpdateEvent != null)
            itemUpdateEvent(this);
    }
    #endregion

    public void UpdateInfo()
    {
        if (item == null)
        {
            // Silent, so refreshing an empty widget raises no update event.
            SetEmpty(true);
            return;
        }

        icon.gameObject.SetActive(true);
        icon.atlas = item.GetAtlas();
        icon.spriteName = item.GetSprite();

        // Equipment always gets the C frame; other items use their own quality.
        if (item.itemType == eItemType.Equipment)
            qualityFrame.spriteName = Util.GetItemQualityFrame(eItemQuality.C);
        else
            qualityFrame.spriteName = Util.GetItemQualityFrame(item.itemQuality);

        if (item.reinforceLevel > 0)
            reinforce.text = string.Format("+{0}", item.reinforceLevel);
        else
            reinforce.text = string.Empty;

        // The count shows only when requested, outside an equip slot, and for stackable items.
        bool visibleCount = showCount && !isEquipSlot && item.canStack;
        count.gameObject.SetActive(visibleCount);
        count.text = visibleCount ? item.count.ToNumberFormat() : string.Empty;

        lockIcon.gameObject.SetActive(item.itemLock);
    }

    public bool IsEmpty()
    {
        return item == null && !isAsset;
    }

    public ItemInfo GetItem()
    {
        return item;
    }

    public void OnClick()
    {
        // Empty widgets ignore clicks; an asset widget passes this check.
        if (IsEmpty())
            return;

        if (removeOnClick)
        {
            SoundManager.PlayButtonClick();
            SetEmpty();
            return;
        }

        if (showDetailInfo)
        {
            SoundManager.PlayButtonClick();

            // Detail info goes to the storage screen while the world map is showing, and to the
            // bag otherwise.
            if (WorldMap.Instance.IsShow())
                StorageUI.Instance.ShowDetailItemInfo(item);
            else
                InventoryUI.Instance.ShowDetailItemInfo(item);
            return;
        }

        if (showToolTip)
        {
            SoundManager.PlayButtonClick();

            string tip = isAsset ? Util.GetAssetToolTipString(asset) : item.GetItemShortTooltip();
            ToolTip.Instance.Show(gameObject, tip, ePosDirection.Auto, false);
        }
    }
}
