/*
 * Item detail popup used by the inventory and, while the world map is open, by the storage view.
 * Show stores the item and calls UpdateInfo. UpdateInfo rebuilds the icon, title, description and
 * stat text and decides which upgrade and action buttons are visible or enabled. Equipment-class
 * items get reinforce, promotion and synthesis plus equip or unequip; other items get convert or
 * combination plus discard. Actions either apply at once (equip, unequip, lock) or open a message
 * box with this object as listener, and OnResult completes a discard or restores the tutorial
 * arrow.
 */
using System;
using UnityEngine;
using Server20;

public class DetailItemInfo : MonoBehaviour, iMessageBox
{
    public GameObject window;
    public UISprite lockIcon;
    public UILabel title;
    public UISprite icon;
    public UISprite qualityFrame;
    public UILabel reinforce;
    public GameObject countContainer;
    public UILabel count;
    public UILabel content;
    public UILabel statInfo;
    public UILabel reinforceLabel;
    public UILabel promoteLabel;
    public UILabel synthesisLabel;
    public UILabel convertLabel;
    public UILabel combinationLabel;
    public UILabel button1Label;
    public UILabel button2Label;
    public UILabel buttonUpgradeLabel;
    public UIButton buttonUpgradeFrame;
    public GameObject button1;
    public GameObject button2;
    public GameObject button3;
    public UIButton button1Frame;
    public UIButton button2Frame;
    public GameObject itemReinforceButton;
    public GameObject itemPromotionButton;
    public GameObject itemSynthesisButton;
    public GameObject itemConvertButton;
    public GameObject itemCombinationButton;
    public UIButton reinforceButton;
    public UIButton promotionButton;
    public UIButton synthesisButton;
    public UIGrid grid;
    public GameObject itemReinforceFrame;
    public UISprite frame;

    /// <summary>
    /// Set only by Show; every other method dereferences it, so Show must run before UpdateInfo or
    /// any click handler.
    /// </summary>
    private ItemInfo item;


    public void Show(ItemInfo item)
    {
        gameObject.SetActive(true);
        window.SetActive(true);
        this.item = item;

        // Clears any tutorial pointer before UpdateInfo, which may show a new one for the
        // rune-equip or reinforce missions.
        SelectArrow.Instance.DoHide();
        Util.SetFrameHeight(frame);
        UpdateInfo();        
    }

    public void UpdateInfo()
    {
        icon.atlas = item.GetAtlas();
        icon.spriteName = item.GetSprite();

        // Items of type Equipment always use the C quality frame; every other type, runes
        // included, uses its own quality.
        if (item.itemType == eItemType.Equipment)
        {
            qualityFrame.spriteName = Util.GetItemQualityFrame(eItemQuality.C);
        }
        else
        {
            qualityFrame.spriteName = Util.GetItemQualityFrame(item.itemQuality);
        }

        if (item.reinforceLevel == 0)
        {
            reinforce.text = String.Empty;
        }
        else
        {
            reinforce.text = String.Format("+{0}", item.reinforceLevel);
        }

        countContainer.SetActive(item.canStack);

        // Stackable items show the count both in the badge and after the name; a count of 5 gives
        // the name followed by "(5 " and a localized unit word.
        if (item.canStack)
        {
            count.text = item.count.ToString();
            title.text = String.Format("{0}({1} {2})", item.GetItemName(), item.count, Locale.Text("개"));
        }
        else
        {
            title.text = item.GetItemName();
        }

        reinforceLabel.text = Locale.Text("강화");
        promoteLabel.text = Locale.Text("승급");
        synthesisLabel.text = Locale.Text("합성");
        convertLabel.text = Locale.Text("변환");
        combinationLabel.text = Locale.Text("조합");
        buttonUpgradeLabel.text = Locale.Text("업그레이드 정보");

        // All upgrade buttons start hidden so the popup, when reused for another item, does not
        // keep the previous item's buttons.
        itemReinforceButton.SetActive(false);
        itemPromotionButton.SetActive(false);
        itemSynthesisButton.SetActive(false);
        itemConvertButton.SetActive(false);
        itemCombinationButton.SetActive(false);

        buttonUpgradeFrame.isEnabled = false;
        // Runes count as equipment items here and are told apart below by IsRune.
        if (item.IsEquipmentItem() == true)
        {
            buttonUpgradeFrame.isEnabled = true;

            itemReinforceButton.SetActive(true);
            itemPromotionButton.SetActive(true);
            itemSynthesisButton.SetActive(true);
            
            reinforceButton.isEnabled = item.CanReinforce();
            promotionButton.isEnabled = item.CanPromote();
            synthesisButton.isEnabled = item.CanPromote();
            
            // Runes show only the item type; weapons and armor add the equipment type plus their
            // subtype in parentheses; other equipment shows item and equipment type.
            string classTypeString = String.Empty;
            if (item.IsRune() == true)
            {
                classTypeString = String.Format("{0}: {1}", Locale.Text("아이템 유형"), item.GetItemTypeString());
            }
            else if (item.IsWeapon() == true)
            {
                classTypeString = String.Format("{0}: {1}-{2}({3})", Locale.Text("아이템 유형"), item.GetItemTypeString(), item.GetEquipmentTypeString(), item.GetWeaponTypeString());
            }
            else if (item.IsArmor() == true)
            {
                classTypeString = String.Format("{0}: {1}-{2}({3})", Locale.Text("아이템 유형"), item.GetItemTypeString(), item.GetEquipmentTypeString(), item.GetArmorTypeString());
            }
            else
            {
                classTypeString = String.Format("{0}: {1}-{2}", Locale.Text("아이템 유형"), item.GetItemTypeString(), item.GetEquipmentTypeString());
            }

            string qualityTypeString = String.Format(Locale.Text("아이템 품질 등급: {0} 등급"), item.GetItemQualityBBCode());
            string reinforceTypeString = String.Format(Locale.Text("아이템 강화 레벨: +{0}"), item.reinforceLevel);

            // Runes omit the battle power line.
            if (item.IsRune() == true)
            {
                content.text = String.Format("{0}\r\n{1}\r\n{2}", classTypeString, qualityTypeString, reinforceTypeString);
            }
            else
            {
                string battlePowerString = String.Format(Locale.Text("전투력: {0}"), item.GetItemBattlePower().ToNumberFormat());
                content.text = String.Format("{0}\r\n{1}\r\n{2}\r\n{3}", classTypeString, qualityTypeString, reinforceTypeString, battlePowerString);
            }

            statInfo.text = String.Empty;
            // Checks 14 stat types, each under calc types 0 and 1, and appends only the
            // combinations the item has, with values wrapped in green BBCode.
            for (int i = 0; i < 14; ++i)
            {
                eStatType statType = (eStatType)i;

                for (int k = 0; k < 2; ++k)
                {
                    eStatValueCalcType calcType = (eStatValueCalcType)k;

                    if (item.IsExistStat(statType, calcType) == false)
                    {
                        continue;
                    }

                    if (calcType == eStatValueCalcType.Value)
                    {
                        statInfo.text += string.Format("{0}: [00FF00]{1}[-]", Util.GetStatName(statType, item.itemID), Singleton<StatData>.Instance.GetStatString(statType, item, calcType, true));
                    }
                    else
                    {
                        // A percentage entry also shows its flat effect: a flat value of 200 with
                        // 15 percent gives 200 * 0.15 = 30, shown as "+15%(+30)".
                        statInfo.text += string.Format("{0}: [00FF00]+{1}%(+{2})[-]", Util.GetStatName(statType, item.itemID), item.GetStatLongValue(statType, calcType), (item.GetStatLongValue(statType, eStatValueCalcType.Value) * (item.GetStatLongValue(statType, eStatValueCalcType.Percentage) / 100.0f)).ToLong().ToNumberFormat());
                    }

                    // A line break is appended after each present entry whose stat index is below
                    // 13.
                    if (i < 13)
                    {
                        statInfo.text += string.Format("\r\n");
                    }
                }
            }

            button1Label.text = Locale.Text("분해");

            // Equipped items disable button1 and turn button2 into unequip; unequipped items
            // enable button1 and turn button2 into equip.
            if (item.IsEquipped() == true)
            {
                button1Frame.isEnabled = false;
                button2Frame.isEnabled = true;
                button2Label.text = Locale.Text("장착 해제");
            }
            else
            {
                button1Frame.isEnabled = true;
                button2Label.text = Locale.Text("장착");

                // Equipment can be equipped only while the character inventory is shown and
                // reports the item as equippable. Runes are always enabled, and slot space is
                // checked on click.
                if (item.itemType == eItemType.Equipment)
                {
                    if (CharacterInventoryUI.Instance.IsShow() == true)
                    {
                        button2Frame.isEnabled = CharacterInventoryUI.Instance.CanEquipItem(item);
                    }
                    else
                    {
                        button2Frame.isEnabled = false;
                    }
                }
                else if (item.itemType == eItemType.Rune)
                {
                    button2Frame.isEnabled = true;

                    if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.RuneEquip)
                    {
                        SelectArrow.Instance.DoShow(button2Frame.gameObject, 300);
                    }
                }

                // During the reinforce tutorial mission, the pointer goes to the reinforce button
                // frame.
                if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.ItemReinforce)
                {
                    SelectArrow.Instance.DoShow(itemReinforceFrame, 300);
                }
            }
        }
        else
        {
            // Consumables describe their consume type and, when the duration is positive, its
            // length in minutes; other items may offer convert or combination.
            if (item.itemType == eItemType.Consumeable)
            {
                string consumeItemtypeString = String.Format("{0}: {1}({2})", Locale.Text("아이템 유형"), item.GetItemTypeString(), item.GetConsumeTypeString());
                // An empty consume type string drops the parenthesized part.
                if (item.GetConsumeTypeString() == string.Empty)
                {
                    consumeItemtypeString = String.Format("{0}: {1}", Locale.Text("아이템 유형"), item.GetItemTypeString());
                }

                if (item.duration > 0)
                {
                    string durationString = String.Format(Locale.Text("지속 시간: {0}분"), item.GetDurationMinute());

                    content.text = String.Format("{0}\r\n{1}", consumeItemtypeString, durationString);
                }
                else
                {
                    content.text = String.Format("{0}", consumeItemtypeString);
                }
            }
            else
            {
                itemConvertButton.SetActive(item.CanConvert());
                itemCombinationButton.SetActive(item.CanCombination());

                string itemTypeString = String.Format("{0}: {1}", Locale.Text("아이템 유형"), item.GetItemTypeString());
                string qualityTypeString = String.Format(Locale.Text("아이템 품질 등급: {0} 등급"), item.GetItemQualityBBCode());
                content.text = String.Format("{0}\r\n{1}", itemTypeString, qualityTypeString);
            }

            // These items show their tooltip text in place of a stat list. Button2 becomes
            // discard, which is confirmed through SimpleConfirm in OnClick_Button2.
            statInfo.text = item.tooltip;

            button1Frame.isEnabled = false;
            button2Frame.isEnabled = true;
            button2Label.text = Locale.Text("버리기");
        }

        UpdateItemLock();

        grid.Reposition();

        // In the world map (storage) context, the upgrade buttons, button1 and button3 are hidden
        // after everything else is set; button2 stays.
        if (WorldMap.Instance.IsShow() == true)
        {
            AllButtonHide();
        }
    }

    /// <summary>
    /// Called last in UpdateInfo so it overrides the visibility chosen earlier.
    /// </summary>
    void AllButtonHide()
    {
        itemReinforceButton.SetActive(false);
        itemPromotionButton.SetActive(false);
        itemSynthesisButton.SetActive(false);
        itemConvertButton.SetActive(false);
        itemCombinationButton.SetActive(false);
        button1.SetActive(false);
        button3.SetActive(false);
    }

    void UpdateItemLock()
    {
        if (item.itemLock == true)
        {
            lockIcon.spriteName = "icon_rock_on1";
        }
        else
        {
            lockIcon.spriteName = "icon_rock_off1";
        }

        // Also sets the button's normal sprite, so NGUI's hover and press transitions return to
        // the current lock sprite rather than the previous one.
        lockIcon.GetComponent<UIButton>().normalSprite = lockIcon.spriteName;
    }

    public void OnClick_ItemLock()
    {
        SoundManager.PlayButtonClick();

        // The flag is flipped on the item itself. Every view showing it is then refreshed: the
        // icon here, the character panel if open, and its inventory slot.
        item.itemLock = !item.itemLock;

        UpdateItemLock();

        if (CharacterInventoryUI.Instance.IsShow() == true)
        {
            CharacterInventoryUI.Instance.characterInfoItem.UpdateInfo();
        }
        item.itemSlot.UpdateInfo();
    }

    public void OnClick_Reinforce()
    {
        SoundManager.PlayButtonClick();

        // Below the reinforce cap for this quality a reinforce dialog opens. At the cap the toast
        // depends on CanReinforce, and the second message points toward promotion or synthesis.
        if (item.reinforceLevel < item.GetReinforceMaxLevelForUpgrade())
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemReinforce, item);
        }
        else
        {
            if (item.CanReinforce() == true)
            {
                Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("강화 레벨이 최대치입니다."));
            }
            else
            {
                Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("강화 레벨이 최대치입니다.\r\n승급 혹은 합성을 통해 다음 등급으로 업그레이드하세요."));
            }
        }
    }

    public void OnClick_Promote()
    {
        SoundManager.PlayButtonClick();

        // Promotion and synthesis share the same eligibility test. When it fails, max quality and
        // insufficient reinforce level get different messages, the latter quoting the required
        // level.
        if (item.CanItemPromotion() == true)
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemPromotion, item);
        }
        else
        {
            if (item.IsMaxItemQuality() == true)
            {
                Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("더 이상 승급할 수 없습니다."));
            }
            else
            {
                Toast.Instance.Show(eToastType.NormalMessage, String.Format(Locale.Text("승급하기 위한 강화 레벨이 부족합니다.(강화 레벨 +{0} 필요)"), item.GetReinforceMaxLevelForUpgrade()));
            }
        }
    }

    public void OnClick_Synthesis()
    {
        SoundManager.PlayButtonClick();

        if (item.CanItemPromotion() == true)
        {
            MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemSynthesis, item);
        }
        else
        {
            if (item.IsMaxItemQuality() == true)
            {
                Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("더 이상 합성할 수 없습니다."));
            }
            else
            {
                Toast.Instance.Show(eToastType.NormalMessage, String.Format(Locale.Text("합성하기 위한 강화 레벨이 부족합니다.(강화 레벨 +{0} 필요)"), item.GetReinforceMaxLevelForUpgrade()));
            }
        }
    }

    public void OnClick_Convert()
    {
        SoundManager.PlayButtonClick();

        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemConvert, item);
    }

    public void OnClick_Button1()
    {
        SoundManager.PlayButtonClick();

        // Only unequipped equipment-class items open the single-item sell dialog; other items only
        // log.
        if (item.IsEquipmentItem() == true)
        {
            if (item.IsEquipped() == false)
            {
                MessageBoxManager.Instance.Show(this, eMessageBoxType.SingleItemSell, item);
            }
        }
        else
        {
            Debug.Log("사용");
        }
    }

    public void OnClick_Button2()
    {
        SoundManager.PlayButtonClick();

        if (item.IsEquipmentItem() == true)
        {
            if (item.IsEquipped() == true)
            {
                if (item.IsRune() == true)
                {
                    // Unequipping a rune needs a free inventory slot. The original leaves the rune
                    // inventory and the result of ShallowCopy is added to the main inventory.
                    if (InventoryManager.Instance.GetEmptySlotCount() == 0)
                    {
                        Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("인벤토리에 비어있는 슬롯이 없어 룬을 장착 해제할 수 없습니다."));
                    }
                    else
                    {
                        ItemInfo tempItemInfo = item.ShallowCopy();

                        RuneInventoryManager.Instance.RemoveItem(item);
                        InventoryManager.Instance.AddItem(tempItemInfo);

                        if (CharacterInventoryUI.Instance.IsShow() == true)
                        {
                            CharacterInventoryUI.Instance.characterInfoItem.UpdateInfo();
                        }

                        Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("룬을 장착 해제 했습니다."));

                        Hide();
                        InventoryUI.Instance.JustShow(false);
                    }
                }
                else
                {
                    // Regular equipment is unequipped by the character panel, after checking for a
                    // free inventory slot.
                    if (InventoryManager.Instance.GetEmptySlotCount() == 0)
                    {
                        Toast.Instance.Show(eToastType.NormalMessage, eToastMessage.FullInventory);
                    }
                    else
                    {
                        CharacterInventoryUI.Instance.characterInfoItem.RemoveItem(item);

                        Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("아이템을 장착 해제 했습니다."));

                        Hide();
                        InventoryUI.Instance.JustShow(false);
                    }
                }
            }
            else
            {
                if (item.IsRune() == true)
                {
                    // Equipping a rune needs a free rune slot. It mirrors unequip: the copy goes
                    // into the rune inventory, then the original is removed from the main
                    // inventory.
                    if (RuneInventoryManager.Instance.GetEmptySlotCount() == 0)
                    {
                        Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("비어있는 룬 슬롯이 없습니다."));
                    }
                    else
                    {
                        ItemInfo tempItemInfo = item.ShallowCopy();

                        RuneInventoryManager.Instance.AddItem(tempItemInfo);
                        InventoryManager.Instance.RemoveItem(item);

                        if (CharacterInventoryUI.Instance.IsShow() == true)
                        {
                            CharacterInventoryUI.Instance.characterInfoItem.UpdateInfo();
                        }

                        // Equipping a rune while on the rune-equip tutorial completes that
                        // mission.
                        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.RuneEquip)
                        {
                            SelectArrow.Instance.DoHide();
                            MissionManager.Instance.SetCompleteCurrentMission();
                        }

                        Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("룬을 장착 했습니다."));

                        Hide();
                        InventoryUI.Instance.JustShow(false);
                    }
                }
                else
                {
                    // No slot check here; placement is left to the character panel.
                    CharacterInventoryUI.Instance.characterInfoItem.SetSingleEquipItem(item);

                    Toast.Instance.Show(eToastType.NormalMessage, Locale.Text("아이템을 장착 했습니다."));

                    Hide();
                    InventoryUI.Instance.JustShow(false);
                }
            }
        }
        else
        {
            // Discard is confirmed first, and OnResult deletes the item on OK.
            MessageBoxManager.Instance.Show(this, eMessageBoxType.SimpleConfirm, Locale.Text("아이템을 버리면 복구할 수 없습니다.\r\n아이템을 정말 버릴까요?"));
        }
    }

    public void OnClick_UpgradeInfo()
    {
        SoundManager.PlayButtonClick();
        
        MessageBoxManager.Instance.Show(this, eMessageBoxType.ItemUpgradeInfo, item);
    }

    public void Hide()
    {
        // Always hides the window. Only in the world map context is the whole object also
        // deactivated and the storage view reopened.
        window.SetActive(false);

        if (gameObject.activeSelf == true && WorldMap.Instance.IsShow() == true)
        {
            gameObject.SetActive(false);
            StorageUI.Instance.Show(false);
        }
    }

    public void Close()
    {
        // Outside the world map, closing also refreshes the inventory and moves the tutorial
        // pointer back to the inventory's quest target.
        if (WorldMap.Instance.IsShow())
        {
            Hide();
        }
        else
        {
            Hide();
            InventoryUI.Instance.JustShow(false);

            SelectArrow.Instance.DoHide();
            InventoryUI.Instance.ShowQuestArrow();
        }
    }

    public void OnClick_Close()
    {
        SoundManager.PlayButtonClick();

        Close();
    }

    void DoItemDelete()
    {
        // Discard removes the item from storage in the world map context and from the inventory
        // otherwise; only the latter refreshes the inventory view.
        if (WorldMap.Instance.IsShow() == true)
        {
            StorageManager.Instance.RemoveItem(item);
        }
        else
        {
            InventoryManager.Instance.RemoveItem(item);

            InventoryUI.Instance.JustShow(false);
        }

        Hide();
    }

    public ItemInfo GetItem()
    {
        return item;
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.SimpleConfirm)
        {
            if (result == eMessageBoxResult.OK)
            {
                DoItemDelete();
            }
        }
        else if (messageBoxType == eMessageBoxType.ItemReinforce)
        {
            // Cancelling the reinforce dialog during the reinforce mission restores the pointer on
            // the reinforce button; other dialog results are ignored here.
            if (result != eMessageBoxResult.OK)
            {
                if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.ItemReinforce)
                {
                    SelectArrow.Instance.DoShow(itemReinforceFrame, 300);
                }
            }
        }
    }
}
