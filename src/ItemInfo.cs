/*
 * Models one inventory item in three layers: five per-instance values persisted by packing them
 * into the inherited i1.a long array, table values copied from the ItemData base item with the
 * same itemID, and runtime equip and slot state. A load runs LoadSaveData to unpack i1.a, then
 * InitItemInfo or SetData to pull the table values and clamp count and reinforce level.
 * SetSaveData has to run after any change to the five persisted values, or a save carries the old
 * array. The remaining methods derive costs, chances, scaled stats, battle power and display
 * strings from the quality factor and reinforce level.
 */
using UnityEngine;
using JsonFx.Json;
using Server20;

// 아이템 한 개의 정보. 저장되는 값은 i1(ItemInfoClass) 뿐이고 나머지는 ItemData 의 테이블에서 채운다.
public class ItemInfo : ItemInfoClass
{
	#region save data (i1.a)

	/// <summary>
	/// Fixed slots in i1.a that SetSaveData and LoadSaveData both index by, so renumbering them
	/// makes stored arrays read back into the wrong fields.
	/// </summary>
	private const int SAVE_ITEM_ID = 0;
	private const int SAVE_QUALITY = 1;
	private const int SAVE_COUNT = 2;
	private const int SAVE_REINFORCE = 3;
	private const int SAVE_LOCK = 4;

	#endregion

	/// <summary>
	/// itemID, itemQuality, count, reinforceLevel and itemLock are the only per-instance values;
	/// i1.a holds them only after SetSaveData has run.
	/// </summary>
	[JsonIgnore]
	public eItemID itemID;
	[JsonIgnore]
	public eItemQuality itemQuality;
	[JsonIgnore]
	public int count = 1;
	[JsonIgnore]
	public int reinforceLevel;
	[JsonIgnore]
	public bool itemLock;

	// 테이블 값
	[JsonIgnore]
	public string name = string.Empty;
	/// <summary>
	/// Everything from name through alchemyJewelAmount, plus stat and statPercentage, is
	/// overwritten by SetData from the base item, so edits to these fields on one instance last
	/// only until the next SetData.
	/// </summary>
	[JsonIgnore]
	public string sprite = string.Empty;
	[JsonIgnore]
	public eItemType itemType;
	[JsonIgnore]
	public eEquipmentType equipmentType;
	[JsonIgnore]
	public eWeaponType weaponType;
	[JsonIgnore]
	public eArmorType armorType;
	[JsonIgnore]
	public eConsumeType consumeType;
	[JsonIgnore]
	public eLootWhere lootWhere = eLootWhere.Etc;
	[JsonIgnore]
	public bool canStack;
	[JsonIgnore]
	public bool equipmentable;
	[JsonIgnore]
	public bool canConvert;
	[JsonIgnore]
	public bool canCombination;
	[JsonIgnore]
	public eItemQuality upgradeRange = eItemQuality.C;
	[JsonIgnore]
	public eItemID upperItemID;
	[JsonIgnore]
	public int duration;
	[JsonIgnore]
	public float portionEffectRate;
	[JsonIgnore]
	public string tooltip = string.Empty;
	[JsonIgnore]
	public string shortTooltip = string.Empty;
	[JsonIgnore]
	public string productTooltip = string.Empty;
	[JsonIgnore]
	public long price;
	[JsonIgnore]
	public eAssetType purchaseAsset = eAssetType.Jewel;
	[JsonIgnore]
	public int purchaseAmount = 1;
	[JsonIgnore]
	public eItemID alchemyMaterial1;
	[JsonIgnore]
	public eItemID alchemyMaterial2;
	[JsonIgnore]
	public int alchemyMaterialAmount1;
	[JsonIgnore]
	public int alchemyMaterialAmount2;
	[JsonIgnore]
	public int alchemyJewelAmount;

	// 품질 C, 강화 0 기준 능력치 (long 능력치는 값, float 능력치는 비율)
	[JsonIgnore]
	public float[] stat = new float[14];
	// 능력치 % 보너스 (룬)
	[JsonIgnore]
	public int[] statPercentage = new int[14];

	// 장착 상태
	[JsonIgnore]
	public bool equipped;
	/// <summary>
	/// equipped, equippedCharacter and itemSlot are cleared by ShallowCopy(false); equippedSlotType
	/// and toEquipSlotType are copied unchanged.
	/// </summary>
	[JsonIgnore]
	public UserCharacterInfo equippedCharacter;
	[JsonIgnore]
	public eEquipSlotType equippedSlotType;
	[JsonIgnore]
	public eEquipSlotType toEquipSlotType;
	[JsonIgnore]
	public Item itemSlot;

	#region copy / save

	/// <summary>
	/// MemberwiseClone shares every reference field with the original, including stat,
	/// statPercentage, equippedCharacter and itemSlot; only i1 is replaced, with a new I1 holding a
	/// clone of the save array, so writing into the copy's i1.a leaves the original's untouched.
	/// </summary>
	public ItemInfo ShallowCopy(bool keepState = true)
	{
		ItemInfo item = (ItemInfo)MemberwiseClone();
		item.i1 = new I1();
		item.i1.a = (long[])i1.a.Clone();

		// With keepState false the copy reports IsEquipped false and its SetEmpty does nothing,
		// because it has no slot.
		if (!keepState)
		{
			item.itemSlot = null;
			item.equipped = false;
			item.equippedCharacter = null;
		}

		return item;
	}

	public void SetSaveData()
	{
		// Assigns a fresh I1 instead of editing the current one, so a copy made earlier by
		// ShallowCopy keeps its own array; the lock flag is stored as 1 or 0.
		i1 = new I1();
		i1.a[SAVE_ITEM_ID] = (long)itemID;
		i1.a[SAVE_QUALITY] = (long)itemQuality;
		i1.a[SAVE_COUNT] = count;
		i1.a[SAVE_REINFORCE] = reinforceLevel;
		i1.a[SAVE_LOCK] = itemLock ? 1 : 0;
	}

	public void LoadSaveData()
	{
		// Arrays shorter than five slots are ignored and every field keeps its current value, such
		// as the default count of 1.
		if (i1 == null || i1.a == null || i1.a.Length < 5)
			return;

		itemID = (eItemID)i1.a[SAVE_ITEM_ID];
		itemQuality = (eItemQuality)i1.a[SAVE_QUALITY];
		// Not final yet: SetData later forces count to 1 for non-stackable items and clamps
		// reinforceLevel to the quality cap.
		count = (int)i1.a[SAVE_COUNT];
		reinforceLevel = (int)i1.a[SAVE_REINFORCE];
		itemLock = i1.a[SAVE_LOCK] != 0;
	}

	// 저장된 아이템(saveItem)의 개별 값을 테이블에서 만든 이 아이템에 넣는다
	public void InitItemInfo(ItemInfo saveItem)
	{
		// Only the four values besides itemID come from saveItem; this item's own itemID picks the
		// table row that SetData copies.
		itemQuality = saveItem.itemQuality;
		count = saveItem.count;
		reinforceLevel = saveItem.reinforceLevel;
		itemLock = saveItem.itemLock;

		SetData();
	}

	// itemID 에 맞는 테이블 값을 다시 채운다
	public void SetData()
	{
		// With no base item for itemID nothing is copied, and the count and reinforce clamps below
		// are skipped as well.
		ItemInfo baseItem = Singleton<ItemData>.Instance.GetBaseItem(itemID);
		if (baseItem == null)
			return;

		name = baseItem.name;
		sprite = baseItem.sprite;
		itemType = baseItem.itemType;
		equipmentType = baseItem.equipmentType;
		weaponType = baseItem.weaponType;
		armorType = baseItem.armorType;
		consumeType = baseItem.consumeType;
		lootWhere = baseItem.lootWhere;
		canStack = baseItem.canStack;
		equipmentable = baseItem.equipmentable;
		canConvert = baseItem.canConvert;
		canCombination = baseItem.canCombination;
		upgradeRange = baseItem.upgradeRange;
		upperItemID = baseItem.upperItemID;
		duration = baseItem.duration;
		portionEffectRate = baseItem.portionEffectRate;
		tooltip = baseItem.tooltip;
		shortTooltip = baseItem.shortTooltip;
		productTooltip = baseItem.productTooltip;
		price = baseItem.price;
		purchaseAsset = baseItem.purchaseAsset;
		purchaseAmount = baseItem.purchaseAmount;
		alchemyMaterial1 = baseItem.alchemyMaterial1;
		alchemyMaterial2 = baseItem.alchemyMaterial2;
		alchemyMaterialAmount1 = baseItem.alchemyMaterialAmount1;
		alchemyMaterialAmount2 = baseItem.alchemyMaterialAmount2;
		alchemyJewelAmount = baseItem.alchemyJewelAmount;
		// Array assignment shares the base item's arrays instead of copying them, so writing into
		// stat or statPercentage on any item changes the table entry and every item built from it.
		stat = baseItem.stat;
		statPercentage = baseItem.statPercentage;

		if (!canStack)
			count = 1;

		// Keeps the level between 0 and the quality cap: quality B with a saved level of 12
		// becomes 10, and a quality with cap 0, such as Nothing, forces 0.
		reinforceLevel = Mathf.Clamp(reinforceLevel, 0, GetMaxReinforceLevel(itemQuality));
	}

	#endregion

	#region item type

	public bool IsEquipmentItem()
	{
		// Runes count as equipment here, so CanReinforce and CanPromote accept them, while
		// IsWeapon, IsArmor and IsAccessory require the Equipment type and return false for runes.
		return itemType == eItemType.Equipment || itemType == eItemType.Rune;
	}

	public bool IsRune()
	{
		return itemType == eItemType.Rune;
	}

	public bool IsEtc()
	{
		return itemType == eItemType.Etc;
	}

	public bool IsWeapon()
	{
		return itemType == eItemType.Equipment && equipmentType == eEquipmentType.Weapon;
	}

	public bool IsArmor()
	{
		if (itemType != eItemType.Equipment)
			return false;

		switch (equipmentType)
		{
		case eEquipmentType.Helmet:
		case eEquipmentType.Armor:
		case eEquipmentType.Pants:
		case eEquipmentType.Boots:
		case eEquipmentType.Glove:
			return true;
		}

		return false;
	}

	public bool IsAccessory()
	{
		if (itemType != eItemType.Equipment)
			return false;

		switch (equipmentType)
		{
		case eEquipmentType.Necklace:
		case eEquipmentType.Trinket:
		case eEquipmentType.Ring:
			return true;
		}

		return false;
	}

	public bool IsEquipped()
	{
		return equipped;
	}

	public bool CanEquipItemOnSlot(eEquipSlotType slotType)
	{
		// The equipmentable table flag gates every check; past it, each equipment type matches
		// only its own slot, except rings, which accept any of the three ring slots.
		if (!equipmentable)
			return false;

		switch (equipmentType)
		{
		case eEquipmentType.Weapon:
			return slotType == eEquipSlotType.Weapon;
		case eEquipmentType.Helmet:
			return slotType == eEquipSlotType.Helmet;
		case eEquipmentType.Armor:
			return slotType == eEquipSlotType.Armor;
		case eEquipmentType.Pants:
			return slotType == eEquipSlotType.Pants;
		case eEquipmentType.Boots:
			return slotType == eEquipSlotType.Boots;
		case eEquipmentType.Glove:
			return slotType == eEquipSlotType.Glove;
		case eEquipmentType.Necklace:
			return slotType == eEquipSlotType.Necklace;
		case eEquipmentType.Trinket:
			return slotType == eEquipSlotType.Trinket;
		case eEquipmentType.Ring:
			return slotType == eEquipSlotType.Ring || slotType == eEquipSlotType.Ring1 || slotType == eEquipSlotType.Ring2;
		}

		return false;
	}

	// 정렬용 종류 순서
	public int GetItemTypeLevel()
	{
		// Sort key: equipment orders by its eEquipmentType value, then runes at 100, consumables
		// at 200 and every other type at 300.
		switch (itemType)
		{
		case eItemType.Equipment:
			return (int)equipmentType;
		case eItemType.Rune:
			return 100;
		case eItemType.Consumeable:
			return 200;
		}

		return 300;
	}

	public eItemQuality GetItemQuality()
	{
		return itemQuality;
	}

	#endregion

	#region stack

	public int GetMaxStackCount()
	{
		// Stackable items cap at 999, the limit CanAddToStack compares count against.
		if (!canStack)
			return 1;

		return 999;
	}

	public bool CanAddToStack()
	{
		return canStack && count < GetMaxStackCount();
	}

	#endregion

	#region reinforce / promotion / convert

	public static int GetMaxReinforceLevel(eItemQuality quality)
	{
		// Any quality outside D to S, such as Nothing, gets cap 0, which makes CanReinforce false
		// and lets SetData clamp the level to 0.
		switch (quality)
		{
		case eItemQuality.D:
			return 3;
		case eItemQuality.C:
			return 5;
		case eItemQuality.B:
			return 10;
		case eItemQuality.A:
			return 15;
		case eItemQuality.S:
			return 20;
		}

		return 0;
	}

	// 승급/합성에 필요한 강화 레벨
	public int GetReinforceMaxLevelForUpgrade()
	{
		return GetMaxReinforceLevel(itemQuality);
	}

	public bool IsMaxItemQuality()
	{
		return itemQuality == eItemQuality.S;
	}

	public bool CanReinforce()
	{
		return IsEquipmentItem() && reinforceLevel < GetMaxReinforceLevel(itemQuality);
	}

	public bool CanPromote()
	{
		return IsEquipmentItem() && !IsMaxItemQuality();
	}

	public bool CanItemPromotion()
	{
		// Promotion needs the current quality's cap reached first, e.g. an A item needs level 15;
		// S items are already excluded by CanPromote.
		return CanPromote() && reinforceLevel >= GetReinforceMaxLevelForUpgrade();
	}

	public bool CanConvert()
	{
		return canConvert && !IsMaxItemQuality();
	}

	public bool CanCombination()
	{
		return canCombination;
	}

	public long GetReinforceGoldAmount()
	{
		// Example: quality A (factor 4) at level 2 costs 50 × 4 × 3 = 600.
		return 50L * GetQualityFactor() * (reinforceLevel + 1);
	}

	// 강화 성공 확률(%): 강화 레벨이 높을수록 낮아진다
	public int GetReinforceSuccessPercentage()
	{
		// Loses 5 points per level with a floor of 10: level 4 gives 80, level 18 or higher gives
		// 10.
		return Mathf.Clamp(100 - reinforceLevel * 5, 10, 100);
	}

	public long GetPromotionGoldAmount()
	{
		return 1000L * GetQualityFactor();
	}

	public int GetMaterialAmountForConvert()
	{
		return 10;
	}

	public long GetGoldAmountForConvert()
	{
		return 100L * GetQualityFactor();
	}

	public long GetGoldAmountForSell()
	{
		// A price of 0 or less falls back to 10, e.g. price 0 at quality S and level 1 sells for
		// 10 × 8 × 2 = 160.
		long amount = price > 0 ? price : 10L;
		return amount * GetQualityFactor() * (reinforceLevel + 1);
	}

	#endregion

	#region purchase (연금술 포션)

	public eAssetType GetNeedAssetForPurchase()
	{
		return purchaseAsset;
	}

	public long GetPriceForPurchase()
	{
		return price;
	}

	public int GetAmountForPurchase()
	{
		return purchaseAmount;
	}

	public eItemID GetAlchemyMaterial1()
	{
		return alchemyMaterial1;
	}

	public eItemID GetAlchemyMaterial2()
	{
		return alchemyMaterial2;
	}

	public int GetAlchemyMaterialNeedAmount1()
	{
		return alchemyMaterialAmount1;
	}

	public int GetAlchemyMaterialNeedAmount2()
	{
		return alchemyMaterialAmount2;
	}

	public int GetAlchemyNeedJewelAmount()
	{
		return alchemyJewelAmount;
	}

	public float GetPortionEffectRate()
	{
		return portionEffectRate;
	}

	public int GetDurationMinute()
	{
		// Integer division drops the remainder: a duration of 150 gives 2.
		return duration / 60;
	}

	#endregion

	#region stat

	private int GetQualityFactor()
	{
		// C, D and Nothing all share factor 1; B, A and S double it step by step, and every cost
		// and stat method scales by it.
		switch (itemQuality)
		{
		case eItemQuality.B:
			return 2;
		case eItemQuality.A:
			return 4;
		case eItemQuality.S:
			return 8;
		}

		return 1;
	}

	private float GetStatFactor()
	{
		// Each reinforce level adds 10% on top of the quality factor: quality A at level 5 gives 4
		// × 1.5 = 6.
		return GetQualityFactor() * (1f + reinforceLevel * 0.1f);
	}

	public long GetStatLongValue(eStatType statType, eStatValueCalcType calcType = eStatValueCalcType.Value)
	{
		int index = (int)statType;
		if (index < 0 || index >= stat.Length)
			return 0;

		// Percentage bonuses scale the same way: a 5% bonus at quality B and level 0 reads as 5 ×
		// 1 × 2 = 10.
		if (calcType == eStatValueCalcType.Percentage)
			return statPercentage[index] == 0 ? 0 : Util.ToLong(statPercentage[index] * (1f + reinforceLevel * 0.1f) * GetQualityFactor());

		// The value path serves only long stats; ratio stats are read through GetStatFloatValue,
		// which in turn returns 0 for long stats.
		if (!Util.IsLongValueType(statType))
			return 0;

		return Util.ToLong(stat[index] * GetStatFactor());
	}

	public float GetStatFloatValue(eStatType statType)
	{
		int index = (int)statType;
		if (index < 0 || index >= stat.Length)
			return 0f;

		if (Util.IsLongValueType(statType))
			return 0f;

		return stat[index] * GetStatFactor();
	}

	public bool IsExistStat(eStatType statType, eStatValueCalcType calcType)
	{
		int index = (int)statType;
		if (index < 0 || index >= stat.Length)
			return false;

		// Checks the raw table entries, so the answer does not depend on quality or reinforce
		// level.
		if (calcType == eStatValueCalcType.Percentage)
			return statPercentage[index] != 0;

		return stat[index] != 0f;
	}

	public long GetItemBattlePower()
	{
		long battlePower = 0;

		for (int i = 0; i < stat.Length; i++)
		{
			eStatType statType = (eStatType)i;
			// Long stats add their value plus their own percentage bonus, e.g. attack 200 with a
			// 10% bonus adds 220; ratio stats are weighted by 1000, so 0.05 adds 50.
			if (Util.IsLongValueType(statType))
			{
				long value = GetStatLongValue(statType, eStatValueCalcType.Value);
				battlePower += value + Util.ToLong(value * GetStatLongValue(statType, eStatValueCalcType.Percentage) / 100f);
			}
			else
			{
				battlePower += Util.ToLong(GetStatFloatValue(statType) * 1000f);
			}
		}

		return battlePower;
	}

	public string GetRuneStatString()
	{
		string text = string.Empty;

		for (int i = 0; i < stat.Length; i++)
		{
			eStatType statType = (eStatType)i;

			// A stat with a percentage bonus is listed only as that percentage even if it also has
			// a value; entries are joined with ", " and ratios are multiplied by 100 before
			// formatting.
			if (IsExistStat(statType, eStatValueCalcType.Percentage))
			{
				if (text != string.Empty) text += ", ";
				text += string.Format("{0} +{1}%", Util.GetStatName(statType, itemID), GetStatLongValue(statType, eStatValueCalcType.Percentage));
			}
			else if (IsExistStat(statType, eStatValueCalcType.Value))
			{
				if (text != string.Empty) text += ", ";
				if (Util.IsLongValueType(statType))
					text += string.Format("{0} +{1}", Util.GetStatName(statType, itemID), GetStatLongValue(statType, eStatValueCalcType.Value));
				else
					text += string.Format("{0} +{1}%", Util.GetStatName(statType, itemID), (GetStatFloatValue(statType) * 100f).ToDecimalPointFormat(1));
			}
		}

		return text;
	}

	#endregion

	#region text / icon

	public string GetItemName()
	{
		return Locale.Text(name);
	}

	public string GetItemQualityColorCode()
	{
		switch (itemQuality)
		{
		case eItemQuality.D:
			return "[9D9D9D]";
		case eItemQuality.C:
			return "[FFFFFF]";
		case eItemQuality.B:
			return "[1EFF00]";
		case eItemQuality.A:
			return "[0070DD]";
		case eItemQuality.S:
			return "[FF8000]";
		}

		return "[FFFFFF]";
	}

	public string GetItemNameBBCode()
	{
		// The localized name sits between the quality's color tag and the closing "[-]" tag.
		return string.Format("{0}{1}[-]", GetItemQualityColorCode(), GetItemName());
	}

	public string GetItemQualityBBCode()
	{
		return string.Format("{0}{1}[-]", GetItemQualityColorCode(), itemQuality);
	}

	public string GetItemShortTooltip()
	{
		// Without a short tooltip only the colored name is shown; otherwise the localized tooltip
		// follows on a new line inside [sub] tags.
		if (shortTooltip == string.Empty)
			return GetItemNameBBCode();

		return string.Format("{0}\r\n[sub]{1}[/sub]", GetItemNameBBCode(), Locale.Text(shortTooltip));
	}

	public string GetItemTypeString()
	{
		switch (itemType)
		{
		case eItemType.Equipment:
			return Locale.Text("장비");
		case eItemType.Rune:
			return Locale.Text("룬");
		case eItemType.Consumeable:
			return Locale.Text("소모품");
		}

		// Every item type other than the three above, Etc included, gets the material label.
		return Locale.Text("재료");
	}

	public string GetEquipmentTypeString()
	{
		switch (equipmentType)
		{
		case eEquipmentType.Weapon:
			return Locale.Text("무기");
		case eEquipmentType.Helmet:
			return Locale.Text("투구");
		case eEquipmentType.Armor:
			return Locale.Text("갑옷");
		case eEquipmentType.Pants:
			return Locale.Text("바지");
		case eEquipmentType.Boots:
			return Locale.Text("신발");
		case eEquipmentType.Glove:
			return Locale.Text("장갑");
		case eEquipmentType.Necklace:
			return Locale.Text("목걸이");
		case eEquipmentType.Trinket:
			return Locale.Text("장신구");
		case eEquipmentType.Ring:
			return Locale.Text("반지");
		}

		return string.Empty;
	}

	public string GetWeaponTypeString()
	{
		switch (weaponType)
		{
		case eWeaponType.Sword:
			return Locale.Text("검");
		case eWeaponType.Bow:
			return Locale.Text("활");
		case eWeaponType.Staff:
			return Locale.Text("지팡이");
		}

		return string.Empty;
	}

	public string GetArmorTypeString()
	{
		return Util.GetArmorTypeString(armorType);
	}

	public string GetConsumeTypeString()
	{
		switch (consumeType)
		{
		case eConsumeType.Portion:
			return Locale.Text("물약");
		}

		return string.Empty;
	}

	public UIAtlas GetAtlas()
	{
		return SingletonMono_Destroyable<UIManager>.Instance.itemIcon;
	}

	public string GetSprite()
	{
		return sprite;
	}

	public string GetTransparentSprite()
	{
		return string.Format("{0}_t", sprite);
	}

	#endregion

	// 인벤토리에서 빠질 때 슬롯을 비운다
	public void SetEmpty()
	{
		// itemSlot is cleared before the slot is emptied, so if slot.SetEmpty leads back into this
		// method, the null check ends it there.
		if (itemSlot == null)
			return;

		Item slot = itemSlot;
		itemSlot = null;
		slot.SetEmpty();
	}
}
