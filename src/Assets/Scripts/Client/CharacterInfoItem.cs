/*
 * Fills the hero detail panel: icon, name, a 14-row stat table, battle power and one equipment
 * Item widget per slot. SetHero must run first. It stores the hero, rebuilds the slot widgets,
 * then calls UpdateInfo, which every equip change calls again to recompute stats and refresh the
 * inventory UI's auto-equip button. Equipping either swaps item data in place with the slot's
 * current item, or copies the item into an empty slot and removes the original from
 * InventoryManager. Unequipping sends a copy back to the inventory and empties the slot.
 */
using UnityEngine;
using Server20;
using System.Collections.Generic;

public class CharacterInfoItem : MonoBehaviour {
    /// <summary>
    /// Stat types 0 through 13 are shown. Both label loops cast these indices to eStatType, so
    /// names and values line up row by row.
    /// </summary>
    const int statCount = 14;

    public UISprite icon;
    public UILabel heroName;
    public UILabel statType;
    public UILabel statValue;

    public UILabel battlePowerLabel;
    public UILabel battlePowerValue;

    public GameObject[] slot;

    UserCharacterInfo hero;

    bool showItemDetailInfo = false;

    /// <summary>
    /// Item widgets indexed by equipment slot number, so slot.Length and the slot enum values must
    /// stay below 10.
    /// </summary>
    Item[] itemSlot = new Item[10];
    Item[] runeSlot = new Item[6];

    public void SetHero(UserCharacterInfo hero, bool showItemDetailInfo = true) {
        this.hero = hero;
        this.showItemDetailInfo = showItemDetailInfo;

        // The icon sprite name is the hero's unit ID in lower case.
        icon.spriteName = hero.unitID.ToString().ToLower();
        heroName.text = hero.GetHeroName();

        statType.text = string.Empty;
        // Names are joined with CRLF and no trailing break, so the row count matches the value
        // label built in UpdateInfo.
        for (int i = 0; i < statCount; i++) {
            statType.text += Util.GetStatName((eStatType)i, hero.GetJob());
            if (i < statCount - 1)
                statType.text += "\r\n";
        }

        battlePowerLabel.text = Locale.Text("전투력");

        CreateItemSlot();
        UpdateInfo();
    }

    public void UpdateInfo() {
        if (hero == null)
            return;

        statValue.text = string.Empty;
        for (int i = 0; i < statCount; i++) {
            statValue.text += Singleton<StatData>.Instance.GetStatString((eStatType)i, hero, eCharacterStatType.All, 0, 1f, false);
            if (i < statCount - 1)
                statValue.text += "\r\n";
        }

        long value = hero.GetTotalBattlePower();
        // Values above ten million are shown in thousands with a k suffix, using integer division.
        // Example: 12,345,678 becomes 12345 plus k; 10,000,000 itself is shown in full.
        if (value > 10000000L) {
            value = value / 1000L;
            battlePowerValue.text = string.Format("{0}k", value.ToNumberFormat());
        } else {
            battlePowerValue.text = value.ToNumberFormat();
        }

        // Every stat refresh also re-evaluates the auto-equip button, because equipment changed.
        SingletonMono_Destroyable<CharacterInventoryUI>.Instance.UpdateAutoEquipButton();
    }

    void CreateItemSlot() {
        // Old widgets are destroyed first so repeated SetHero calls do not stack Item objects in
        // the slots.
        for (int i = 0; i < slot.Length; i++) {
            Util.DestroyChild(slot[i], true);
        }

        for (int i = 0; i < slot.Length; i++) {
            GameObject item = Util.CreateGameObject(eGamePrefabType.UI, "Item");
            item.transform.SetParent(slot[i].transform);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            itemSlot[i] = item.GetComponent<Item>();
        }

        // Items are matched to widgets by list position, so entry i fills widget i. Null or
        // unequipped entries leave that widget empty.
        List<ItemInfo> itemInfoList = hero.GetCharacterItemList();
        for (int i = 0; i < itemInfoList.Count; i++) {
            ItemInfo itemInfo = itemInfoList[i];
            if (itemInfo == null)
                continue;

            if (!itemInfo.IsEquipped())
                continue;

            itemSlot[i].SetItem(itemInfo, showItemDetailInfo, showItemDetailInfo);
            itemSlot[i].SetItemSlot();
        }
    }

    /// <summary>
    /// Applies an auto-equip result. Each item's toEquipSlotType picks the widget, and UpdateInfo
    /// runs once after the whole batch rather than per item.
    /// </summary>
    public void SetAutoEquipItem(List<ItemInfo> itemList) {
        for (int i = 0; i < itemList.Count; i++) {
            ItemInfo autoEquipItem = itemList[i];

            // For an occupied slot, the two ItemInfo objects trade their identity fields (ID,
            // quality, reinforce level, lock, armor and weapon type) instead of moving objects. A
            // shallow copy holds the equipped values during the swap, and SetData plus each
            // itemSlot.UpdateInfo rebuild derived data and both widgets.
            ItemInfo itemInfo = itemSlot[(int)autoEquipItem.toEquipSlotType].GetItem();
            if (itemInfo != null) {

                ItemInfo itemInfoClone = itemInfo.ShallowCopy();
                itemInfo.itemID = autoEquipItem.itemID;
                itemInfo.itemQuality = autoEquipItem.itemQuality;
                itemInfo.reinforceLevel = autoEquipItem.reinforceLevel;
                itemInfo.itemLock = autoEquipItem.itemLock;
                itemInfo.armorType = autoEquipItem.armorType;
                itemInfo.weaponType = autoEquipItem.weaponType;
                itemInfo.SetData();
                itemInfo.itemSlot.UpdateInfo();

                autoEquipItem.itemID = itemInfoClone.itemID;
                autoEquipItem.itemQuality = itemInfoClone.itemQuality;
                autoEquipItem.reinforceLevel = itemInfoClone.reinforceLevel;
                autoEquipItem.itemLock = itemInfoClone.itemLock;
                autoEquipItem.armorType = itemInfoClone.armorType;
                autoEquipItem.weaponType = itemInfoClone.weaponType;
                autoEquipItem.SetData();
                autoEquipItem.itemSlot.UpdateInfo();
            }
            else {
                // For an empty slot, a copy is equipped and the original is removed from the
                // inventory.
                ItemInfo itemInfoClone = autoEquipItem.ShallowCopy();
                SetEquipItem(itemInfoClone, itemInfoClone.toEquipSlotType, false);
                SingletonMono_Destroyable<InventoryManager>.Instance.RemoveItem(autoEquipItem);
            }
        }

        UpdateInfo();
    }

    public void SetSingleEquipItem(ItemInfo item, bool updateInfo = true) {
        // The slot comes from the hero's rule for this item, then the same swap-or-move logic as
        // auto-equip runs.
        SetSingleEquipItem(item, hero.GetEquipmentSlotType(item), updateInfo);
    }

    void SetSingleEquipItem(ItemInfo item, eEquipSlotType slot, bool updateInfo = true) {
        if (itemSlot[(int)slot].GetItem() != null) {
            ItemInfo itemInfo = itemSlot[(int)slot].GetItem();

            ItemInfo itemInfoClone = itemInfo.ShallowCopy();
            itemInfo.itemID = item.itemID;
            itemInfo.itemQuality = item.itemQuality;
            itemInfo.reinforceLevel = item.reinforceLevel;
            itemInfo.itemLock = item.itemLock;
            itemInfo.armorType = item.armorType;
            itemInfo.weaponType = item.weaponType;
            itemInfo.SetData();
            itemInfo.itemSlot.UpdateInfo();

            item.itemID = itemInfoClone.itemID;
            item.itemQuality = itemInfoClone.itemQuality;
            item.reinforceLevel = itemInfoClone.reinforceLevel;
            item.itemLock = itemInfoClone.itemLock;
            item.armorType = itemInfoClone.armorType;
            item.weaponType = itemInfoClone.weaponType;
            item.SetData();
            item.itemSlot.UpdateInfo();
        }
        else {
            ItemInfo itemInfo = item.ShallowCopy();
            hero.EquipItem(itemInfo, slot);
            itemSlot[(int)slot].SetItem(itemInfo, true, true);
            itemSlot[(int)slot].SetItemSlot();
            SingletonMono_Destroyable<InventoryManager>.Instance.RemoveItem(item);
        }

        if (updateInfo)
            UpdateInfo();
    }

    public void SetEquipItem(ItemInfo item, bool updateInfo = true) {
        // The copy goes into the slot and the original inventory entry is removed, so the same
        // ItemInfo is never in both places.
        SetEquipItem(item.ShallowCopy(), hero.GetEquipmentSlotType(item), updateInfo);
        SingletonMono_Destroyable<InventoryManager>.Instance.RemoveItem(item);
    }

    void SetEquipItem(ItemInfo item, eEquipSlotType slot, bool updateInfo = true) {
        // Any item already in the slot is first returned to the inventory by RemoveItem, which
        // ignores an empty slot's null.
        RemoveItem(itemSlot[(int)slot].GetItem());
        hero.EquipItem(item, slot);
        itemSlot[(int)slot].SetItem(item, true, true);
        itemSlot[(int)slot].SetItemSlot();
        if (updateInfo)
            UpdateInfo();
    }

    /// <summary>
    /// Unlike the equip methods, updateInfo defaults to false here, so callers that batch changes
    /// refresh once themselves.
    /// </summary>
    public void RemoveItem(ItemInfo item, bool updateInfo = false) {
        if (item == null)
            return;
        
        hero.UnequipItem(item);
        // The copy is taken before SetEmpty clears the slot's object, so the inventory receives
        // the item's data and not the emptied state.
        SingletonMono_Destroyable<InventoryManager>.Instance.AddItem(item.ShallowCopy(), 1);
        item.SetEmpty();
        if (updateInfo)
            UpdateInfo();
    }

    public UserCharacterInfo GetHero() {
        return hero;
    }
}
