/*
 * Builds the item table in code and hands out items from it. Init clears and refills a dictionary
 * from item ID to template, plus separate lists of weapon, armor, accessory and rune IDs. It does
 * this through a chain of Add helpers, each setting the fields for one kind of item and
 * registering its ID. Lookups go through GetBaseItem, which runs Init when the dictionary is
 * empty, and GetItem returns a ShallowCopy of the template. The random getters pick a quality and
 * an ID from the lists, then build the item through GetItem.
 */
using UnityEngine;
using System.Collections.Generic;
using Server20;

// 아이템 테이블
public class ItemData : Singleton<ItemData>
{
	/// <summary>
	/// Keyed by item ID; registering the same ID a second time replaces the first entry.
	/// </summary>
	private Dictionary<eItemID, ItemInfo> itemDict = new Dictionary<eItemID, ItemInfo>();

	/// <summary>
	/// Only Init fills these lists, and only the random getters read them; lookups by ID go through
	/// the dictionary.
	/// </summary>
	private List<eItemID> weaponList = new List<eItemID>();
	private List<eItemID> armorList = new List<eItemID>();
	private List<eItemID> accessoryList = new List<eItemID>();
	private List<eItemID> runeList = new List<eItemID>();

	/// <summary>
	/// Every potion gets this same duration.
	/// </summary>
	private const int POTION_DURATION = 1800;

	#region Init

	public void Init()
	{
		// Everything is cleared first, so calling Init again rebuilds the table without duplicate
		// list entries.
		itemDict.Clear();
		weaponList.Clear();
		armorList.Clear();
		accessoryList.Clear();
		runeList.Clear();

		// 무기
		AddWeapon(eItemID.Sword, "검", "item_sword", eWeaponType.Sword).stat[(int)eStatType.Attack] = 20;
		// Stat arrays are indexed by the stat enum's integer value. Attack, Stamina and defence
		// values here are whole numbers, while Critical, Hit, CriticalDamage and Cooltime use
		// fractions such as 0.02.
		ItemInfo item = AddWeapon(eItemID.AssassinSword, "암살자의 검", "item_assassin_sword", eWeaponType.Sword);
		item.stat[(int)eStatType.Attack] = 24;
		item.stat[(int)eStatType.Critical] = 0.02f;
		item = AddWeapon(eItemID.Bow, "활", "item_bow", eWeaponType.Bow);
		item.stat[(int)eStatType.Attack] = 18;
		item.stat[(int)eStatType.Hit] = 0.02f;
		AddWeapon(eItemID.Staff, "지팡이", "item_staff", eWeaponType.Staff).stat[(int)eStatType.Attack] = 22;

		// 갑옷
		item = AddArmor(eItemID.ClothArmor, "천 갑옷", "item_cloth_armor", eArmorType.Fabric);
		item.stat[(int)eStatType.Stamina] = 60;
		item.stat[(int)eStatType.MagicDefence] = 5;
		item = AddArmor(eItemID.LeatherArmor, "가죽 갑옷", "item_leather_armor", eArmorType.Leather);
		item.stat[(int)eStatType.Stamina] = 80;
		item.stat[(int)eStatType.Defence] = 6;
		item = AddArmor(eItemID.ChainArmor, "사슬 갑옷", "item_chain_armor", eArmorType.Chain);
		item.stat[(int)eStatType.Stamina] = 100;
		item.stat[(int)eStatType.Defence] = 10;

		// 장신구
		item = AddAccessory(eItemID.NecklaceDealer, "딜러의 목걸이", "item_necklace_dealer", eEquipmentType.Necklace);
		item.stat[(int)eStatType.Attack] = 10;
		item.stat[(int)eStatType.Critical] = 0.01f;
		item = AddAccessory(eItemID.TrinketDealer, "딜러의 장신구", "item_trinket_dealer", eEquipmentType.Trinket);
		item.stat[(int)eStatType.Attack] = 8;
		item.stat[(int)eStatType.CriticalDamage] = 0.05f;
		item = AddAccessory(eItemID.RingDealer, "딜러의 반지", "item_ring_dealer", eEquipmentType.Ring);
		item.stat[(int)eStatType.Attack] = 6;
		item.stat[(int)eStatType.Critical] = 0.01f;
		item = AddAccessory(eItemID.RingHunter, "사냥꾼의 반지", "item_ring_hunter", eEquipmentType.Ring);
		item.stat[(int)eStatType.Attack] = 5;
		item.stat[(int)eStatType.Hit] = 0.02f;
		item = AddAccessory(eItemID.RingMage, "마법사의 반지", "item_ring_mage", eEquipmentType.Ring);
		item.stat[(int)eStatType.Attack] = 5;
		item.stat[(int)eStatType.Cooltime] = 0.01f;

		// 룬 (같은 아이디로 품질만 올라간다)
		item = AddRune(eItemID.RareRune1, "공격의 룬", "item_rune1");
		item.stat[(int)eStatType.Attack] = 10;
		// Runes set both a flat stat and a statPercentage value on the same stat.
		item.statPercentage[(int)eStatType.Attack] = 5;
		item = AddRune(eItemID.RareRune2, "체력의 룬", "item_rune2");
		item.stat[(int)eStatType.Stamina] = 50;
		item.statPercentage[(int)eStatType.Stamina] = 5;

		// 포션 (연금술)
		AddPortion(eItemID.PortionAttackStamina, "공격력/체력 포션", "item_portion1", eItemQuality.B, 0.1f, eItemID.Wood, eItemID.Flower, 10);
		AddPortion(eItemID.PortionDefence, "방어력 포션", "item_portion2", eItemQuality.B, 0.1f, eItemID.Wood, eItemID.Flower, 10);
		AddPortion(eItemID.PortionCriticalTough, "치명타/강인함 포션", "item_portion3", eItemQuality.B, 0.1f, eItemID.Wood, eItemID.Flower, 10);
		AddPortion(eItemID.PortionHasteCriticalDamage, "공격 속도/치명타 피해 포션", "item_portion4", eItemQuality.B, 0.1f, eItemID.Wood, eItemID.Flower, 10);
		AddPortion(eItemID.PortionCooltimeHit, "쿨타임/명중 포션", "item_portion5", eItemQuality.B, 0.1f, eItemID.Wood, eItemID.Flower, 10);
		AddPortion(eItemID.RarePortionAttackStamina, "고급 공격력/체력 포션", "item_rare_portion1", eItemQuality.A, 0.2f, eItemID.HardWood, eItemID.RareFlower, 30);
		AddPortion(eItemID.RarePortionDefence, "고급 방어력 포션", "item_rare_portion2", eItemQuality.A, 0.2f, eItemID.HardWood, eItemID.RareFlower, 30);
		AddPortion(eItemID.RarePortionCriticalTough, "고급 치명타/강인함 포션", "item_rare_portion3", eItemQuality.A, 0.2f, eItemID.HardWood, eItemID.RareFlower, 30);
		AddPortion(eItemID.RarePortionHasteCriticalDamage, "고급 공격 속도/치명타 피해 포션", "item_rare_portion4", eItemQuality.A, 0.2f, eItemID.HardWood, eItemID.RareFlower, 30);
		AddPortion(eItemID.RarePortionCooltimeHit, "고급 쿨타임/명중 포션", "item_rare_portion5", eItemQuality.A, 0.2f, eItemID.HardWood, eItemID.RareFlower, 30);

		// 재료
		AddMaterial(eItemID.Essence, "정수", "item_essence", eItemQuality.C, "영웅 승급 재료").canConvert = true;
		AddMaterial(eItemID.Metal, "금속", "item_metal", eItemQuality.C, "장비 강화 재료").canConvert = true;
		AddMaterial(eItemID.Fabric, "천", "item_fabric", eItemQuality.C, "장비 강화 재료").canConvert = true;
		AddMaterial(eItemID.Panel, "판", "item_panel", eItemQuality.C, "룬 강화 재료").canConvert = true;
		AddMaterial(eItemID.BlessingJewel, "축복의 보석", "item_blessing_jewel", eItemQuality.A, "강화 성공 확률 증가").lootWhere = eLootWhere.WorldMapDungeon;
		AddMaterial(eItemID.OblivionBead, "망각의 구슬", "item_oblivion_bead", eItemQuality.A, "영웅 초기화 재료").lootWhere = eLootWhere.WorldMapDungeon;

		// 던전 재료 (레벨 강화)
		AddMaterial(eItemID.StrangeEgg, "이상한 알", "item_strange_egg", eItemQuality.B, "늪지대 던전 보상");
		AddMaterial(eItemID.DragonTeeth, "용의 이빨", "item_dragon_teeth", eItemQuality.A, "늪지대 던전 보상");
		AddMaterial(eItemID.EvilEssence, "악의 정수", "item_evil_essence", eItemQuality.S, "늪지대 던전 보상");
		AddMaterial(eItemID.MagicFlower, "마법의 꽃", "item_magic_flower", eItemQuality.B, "용의 둥지 던전 보상");
		AddMaterial(eItemID.DragonWing, "용의 날개", "item_dragon_wing", eItemQuality.A, "용의 둥지 던전 보상");
		AddMaterial(eItemID.BlackBlood, "검은 피", "item_black_blood", eItemQuality.S, "용의 둥지 던전 보상");
		AddMaterial(eItemID.AncientStone, "고대의 돌", "item_ancient_stone", eItemQuality.B, "지옥 던전 보상");
		AddMaterial(eItemID.DragonHeart, "용의 심장", "item_dragon_heart", eItemQuality.A, "지옥 던전 보상");
		AddMaterial(eItemID.SpritDead, "망자의 영혼", "item_sprit_dead", eItemQuality.S, "지옥 던전 보상");

		// 월드맵 채집 재료 (창고)
		AddMaterial(eItemID.Wood, "나무", "item_wood", eItemQuality.C, "연금술 재료");
		AddMaterial(eItemID.HardWood, "단단한 나무", "item_hard_wood", eItemQuality.B, "연금술 재료");
		AddMaterial(eItemID.Flower, "꽃", "item_flower", eItemQuality.C, "연금술 재료");
		AddMaterial(eItemID.RareFlower, "희귀한 꽃", "item_rare_flower", eItemQuality.B, "연금술 재료");
	}

	private ItemInfo AddItem(eItemID itemID, string name, string sprite, eItemType itemType, eItemQuality quality)
	{
		// Every item starts as its own upper item with a count of 1; the kind-specific helpers
		// then set further fields.
		ItemInfo item = new ItemInfo();
		item.itemID = itemID;
		item.name = name;
		item.sprite = sprite;
		item.itemType = itemType;
		item.itemQuality = quality;
		item.upperItemID = itemID;
		item.count = 1;
		itemDict[itemID] = item;
		return item;
	}

	private ItemInfo AddEquipment(eItemID itemID, string name, string sprite, eEquipmentType equipmentType)
	{
		// All equipment starts at quality C and price 20. Weapons, armor and accessories differ
		// only in their type fields and in which list they join.
		ItemInfo item = AddItem(itemID, name, sprite, eItemType.Equipment, eItemQuality.C);
		item.equipmentType = equipmentType;
		item.equipmentable = true;
		item.price = 20;
		return item;
	}

	private ItemInfo AddWeapon(eItemID itemID, string name, string sprite, eWeaponType weaponType)
	{
		ItemInfo item = AddEquipment(itemID, name, sprite, eEquipmentType.Weapon);
		item.weaponType = weaponType;
		weaponList.Add(itemID);
		return item;
	}

	private ItemInfo AddArmor(eItemID itemID, string name, string sprite, eArmorType armorType)
	{
		ItemInfo item = AddEquipment(itemID, name, sprite, eEquipmentType.Armor);
		item.armorType = armorType;
		armorList.Add(itemID);
		return item;
	}

	private ItemInfo AddAccessory(eItemID itemID, string name, string sprite, eEquipmentType equipmentType)
	{
		ItemInfo item = AddEquipment(itemID, name, sprite, equipmentType);
		accessoryList.Add(itemID);
		return item;
	}

	private ItemInfo AddRune(eItemID itemID, string name, string sprite)
	{
		// Runes start at quality B, with upgradeRange also B, and cost 50.
		ItemInfo item = AddItem(itemID, name, sprite, eItemType.Rune, eItemQuality.B);
		item.upgradeRange = eItemQuality.B;
		item.price = 50;
		runeList.Add(itemID);
		return item;
	}

	private ItemInfo AddPortion(eItemID itemID, string name, string sprite, eItemQuality quality, float effectRate, eItemID material1, eItemID material2, int jewelAmount)
	{
		ItemInfo item = AddItem(itemID, name, sprite, eItemType.Consumeable, quality);
		item.consumeType = eConsumeType.Portion;
		item.canStack = true;
		item.duration = POTION_DURATION;
		item.portionEffectRate = effectRate;
		// An effectRate of 0.1 shows as 10% and 0.2 as 20%; the same text fills all three tooltip
		// fields.
		item.tooltip = string.Format("월드맵 던전에서 능력치가 {0}% 증가합니다.", Mathf.RoundToInt(effectRate * 100f));
		item.productTooltip = item.tooltip;
		item.shortTooltip = item.tooltip;
		item.purchaseAsset = eAssetType.Jewel;
		item.price = jewelAmount * 5;
		item.purchaseAmount = 1;
		item.alchemyMaterial1 = material1;
		item.alchemyMaterial2 = material2;
		item.alchemyMaterialAmount1 = quality == eItemQuality.A ? 10 : 5;
		item.alchemyMaterialAmount2 = quality == eItemQuality.A ? 10 : 5;
		item.alchemyJewelAmount = jewelAmount;
		return item;
	}

	private ItemInfo AddMaterial(eItemID itemID, string name, string sprite, eItemQuality quality, string tooltip)
	{
		// Materials are stackable Etc items priced at 5, and their tooltip also serves as the
		// short tooltip.
		ItemInfo item = AddItem(itemID, name, sprite, eItemType.Etc, quality);
		item.canStack = true;
		item.tooltip = tooltip;
		item.shortTooltip = tooltip;
		item.price = 5;
		return item;
	}

	#endregion

	#region Get

	public ItemInfo GetBaseItem(eItemID itemID)
	{
		// The first lookup builds the table if Init has not run yet.
		if (itemDict.Count == 0)
			Init();

		ItemInfo item;
		if (itemDict.TryGetValue(itemID, out item))
			return item;

		// An unknown ID gives null, and every GetItem overload passes that null on.
		return null;
	}

	// 테이블의 새 아이템 한 개
	public ItemInfo GetItem(eItemID itemID)
	{
		ItemInfo baseItem = GetBaseItem(itemID);
		if (baseItem == null)
			return null;

		// Callers get the ShallowCopy result, not the stored template.
		return baseItem.ShallowCopy(false);
	}

	public ItemInfo GetItem(eItemID itemID, eItemQuality itemQuality)
	{
		ItemInfo item = GetItem(itemID);
		if (item == null)
			return null;

		// The quality is set on the copy before SetData is called on it.
		item.itemQuality = itemQuality;
		item.SetData();
		return item;
	}

	public ItemInfo GetItem(ItemInfo item)
	{
		// Only the given item's ID is used; its quality and other fields are ignored.
		return GetItem(item.itemID);
	}

	public ItemInfo GetRandomItem()
	{
		UserData userData = Singleton<DataManager>.Instance.userData;
		eItemQuality quality = eItemQuality.C;
		// Unity's float Random.Range includes both 0 and 1. Thresholds are checked from S down to
		// B, and the first match wins. For example, if userData returned 0.01, 0.1 and 0.4, a roll
		// of 0.05 gives A and a roll of 0.7 falls through to C.
		float rate = Random.Range(0f, 1f);

		if (rate < userData.GetItemDropQualityRate(eItemQuality.S))
			quality = eItemQuality.S;
		else if (rate < userData.GetItemDropQualityRate(eItemQuality.A))
			quality = eItemQuality.A;
		else if (rate < userData.GetItemDropQualityRate(eItemQuality.B))
			quality = eItemQuality.B;

		// The int overload excludes 3, so 0 gives a weapon, 1 armor and 2 an accessory, each a
		// third of the time. Within a kind each ID is equally likely, so any one of the 4 weapons
		// comes up 1/12 of the time.
		switch (Random.Range(0, 3))
		{
		case 0:
			return GetRandomWeapon(quality);
		case 1:
			return GetRandomArmor(quality);
		}

		return GetRandomAccessory(quality);
	}

	public ItemInfo GetRandomWeapon(eItemQuality itemQuality)
	{
		// Needs Init to have filled weaponList beforehand; the same holds for the armor, accessory
		// and rune getters.
		return GetItem(weaponList[Random.Range(0, weaponList.Count)], itemQuality);
	}

	public ItemInfo GetRandomArmor(eItemQuality itemQuality)
	{
		return GetItem(armorList[Random.Range(0, armorList.Count)], itemQuality);
	}

	public ItemInfo GetRandomAccessory(eItemQuality itemQuality)
	{
		return GetItem(accessoryList[Random.Range(0, accessoryList.Count)], itemQuality);
	}

	public ItemInfo GetRandomRune(eItemQuality itemQuality)
	{
		return GetItem(runeList[Random.Range(0, runeList.Count)], itemQuality);
	}

	// 벌목 (단단한 나무 20%)
	public ItemInfo GetRandomLumber()
	{
		// Range(0, 100) yields 0 to 99, so 20 of its 100 values give HardWood.
		if (Random.Range(0, 100) < 20)
			return GetItem(eItemID.HardWood);

		return GetItem(eItemID.Wood);
	}

	// 꽃 채집 (희귀한 꽃 20%)
	public ItemInfo GetRandomFlower()
	{
		// Uses the same 20-in-100 split as lumber.
		if (Random.Range(0, 100) < 20)
			return GetItem(eItemID.RareFlower);

		return GetItem(eItemID.Flower);
	}

	#endregion
}
