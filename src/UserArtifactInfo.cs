/*
 * Holds one artifact's saved state, inherited from UserArtifactInfoClass, together with an ability
 * type that picks its names, texts, icon, price, level cap and value step. SetData copies loaded
 * values in. DoPurchase starts a bought artifact at level 1, unallocated. IncreaseLevel then
 * raises it up to GetMaxLevel, and SetAllocated toggles placement. Descriptions format a per-type
 * template with the ability value shown as a percentage, or as a plain count for StageJump.
 * Level-up materials and amounts depend on the current level only.
 */
using UnityEngine;
using JsonFx.Json;
using Server20;

// 유물 한 개. 구매 후 배치(allocated)하면 능력이 적용되고, 재료 아이템으로 레벨업한다.
public class UserArtifactInfo : UserArtifactInfoClass
{
	/// <summary>
	/// JsonIgnore keeps this out of serialized data, so it is set by the constructor or by direct
	/// assignment, never read back from JSON.
	/// </summary>
	[JsonIgnore]
	public eArtifactAbilityType abilityType;

	public UserArtifactInfo(eArtifactAbilityType abilityType)
	{
		this.abilityType = abilityType;
	}

	/// <summary>
	/// Copies only grade, level, purchased and allocated; abilityType keeps the value given at
	/// construction.
	/// </summary>
	public void SetData(UserArtifactInfoClass data)
	{
		grade = data.grade;
		level = data.level;
		purchased = data.purchased;
		allocated = data.allocated;
	}

	#region text / icon

	public string GetName()
	{
		switch (abilityType)
		{
		case eArtifactAbilityType.QuestRewardIncrease: return Locale.Text("황금 나침반");
		case eArtifactAbilityType.QuestOpenCostDecrease: return Locale.Text("상인의 저울");
		case eArtifactAbilityType.SilverDropRateIncrease: return Locale.Text("은빛 주머니");
		case eArtifactAbilityType.MeleeAttackIncrease: return Locale.Text("전사의 뿔피리");
		case eArtifactAbilityType.RangeAttackIncrease: return Locale.Text("명사수의 깃털");
		case eArtifactAbilityType.MageAttackIncrease: return Locale.Text("현자의 수정구");
		case eArtifactAbilityType.GameSpeedUpDurationIncrease: return Locale.Text("시간의 모래시계");
		case eArtifactAbilityType.StageJump: return Locale.Text("도약의 장화");
		case eArtifactAbilityType.HPRecoveryWhenStageClear: return Locale.Text("생명의 성배");
		case eArtifactAbilityType.DeadHeroHPRecoveryWhenStageClear: return Locale.Text("부활의 깃털");
		}

		// A type without a case shows its raw enum name, unlocalized.
		return abilityType.ToString();
	}

	private string GetAbilityFormat()
	{
		switch (abilityType)
		{
		case eArtifactAbilityType.QuestRewardIncrease: return Locale.Text("퀘스트 보상 {0}% 증가");
		case eArtifactAbilityType.QuestOpenCostDecrease: return Locale.Text("퀘스트 오픈 비용 {0}% 감소");
		case eArtifactAbilityType.SilverDropRateIncrease: return Locale.Text("실버 획득량 {0}% 증가");
		case eArtifactAbilityType.MeleeAttackIncrease: return Locale.Text("근접 영웅 공격력 {0}% 증가");
		case eArtifactAbilityType.RangeAttackIncrease: return Locale.Text("원거리 영웅 공격력 {0}% 증가");
		case eArtifactAbilityType.MageAttackIncrease: return Locale.Text("마법 영웅 공격력 {0}% 증가");
		case eArtifactAbilityType.GameSpeedUpDurationIncrease: return Locale.Text("게임 속도 증가 효과 {0}% 증가");
		case eArtifactAbilityType.StageJump: return Locale.Text("스테이지 클리어 시 {0}스테이지 추가 이동");
		case eArtifactAbilityType.HPRecoveryWhenStageClear: return Locale.Text("스테이지 클리어 시 체력 {0}% 회복");
		case eArtifactAbilityType.DeadHeroHPRecoveryWhenStageClear: return Locale.Text("스테이지 클리어 시 죽은 영웅 체력 {0}% 회복");
		}

		// A bare placeholder, so a type without a case displays only the number.
		return "{0}";
	}

	private string GetAbilityValueString(int level)
	{
		float value = GetAbilityValue(level);

		// For StageJump the value is level × 0.01, and × 100 it is just the level, so level 3
		// reads as 3 stages; RoundToInt drops float error such as 2.9999.
		if (abilityType == eArtifactAbilityType.StageJump)
			return Mathf.RoundToInt(value * 100f).ToString();

		// Other types are shown as a percentage, e.g. QuestOpenCostDecrease at level 3 gives 0.015
		// × 100 = 1.5 before ToDecimalPointFormat(1).
		return (value * 100f).ToDecimalPointFormat(1);
	}

	public string GetDescript()
	{
		return string.Format(GetAbilityFormat(), GetAbilityValueString(level));
	}

	public string GetFullDescript()
	{
		// The value is linear in level, so the level-1 value filled into the same template is the
		// gain per level; it goes on a second line inside [sub] tags.
		return string.Format("{0}\r\n[sub]{1}[/sub]", GetDescript(), string.Format(Locale.Text("레벨당 {0}"), string.Format(GetAbilityFormat(), GetAbilityValueString(1))));
	}

	public UIAtlas GetAtlas()
	{
		return SingletonMono_Destroyable<UIManager>.Instance.shopIcon;
	}

	public string GetIcon()
	{
		// The sprite name comes from the lower-cased enum name, e.g. StageJump gives
		// artifact_stagejump.
		return string.Format("artifact_{0}", abilityType.ToString().ToLowerInvariant());
	}

	#endregion

	#region ability

	public int GetMaxLevel()
	{
		// CanLevelUp and IncreaseLevel both stop at this cap: 5 for StageJump, 50 for every other
		// type.
		if (abilityType == eArtifactAbilityType.StageJump)
			return 5;

		return 50;
	}

	public float GetAbilityValue(int level)
	{
		switch (abilityType)
		{
		// This is half the usual step, so level 50 gives 0.25 (25%) here against 0.5 (50%) for the
		// other types.
		case eArtifactAbilityType.QuestOpenCostDecrease:
			return level * 0.005f;
		}

		return level * 0.01f;
	}

	public float GetAbilityValue()
	{
		return GetAbilityValue(level);
	}

	#endregion

	#region purchase / level up

	/// <summary>
	/// The currency follows these type groups, and GetAmountForPurchase uses the same groups for
	/// the amount: gold 1000, jewels 300, or 20 B-quality StrangeEgg items.
	/// </summary>
	public Server20.AssetInfoClass GetPurchaseAsset()
	{
		Server20.AssetInfoClass asset = new Server20.AssetInfoClass();

		switch (abilityType)
		{
		case eArtifactAbilityType.QuestRewardIncrease:
		case eArtifactAbilityType.QuestOpenCostDecrease:
		case eArtifactAbilityType.SilverDropRateIncrease:
			asset.assetType = eAssetType.Gold;
			break;
		case eArtifactAbilityType.StageJump:
		case eArtifactAbilityType.GameSpeedUpDurationIncrease:
			asset.assetType = eAssetType.Jewel;
			break;
		default:
			asset.assetType = eAssetType.Item;
			asset.itemID = eItemID.StrangeEgg;
			asset.itemQuility = eItemQuality.B;
			break;
		}

		asset.amount = GetAmountForPurchase();
		return asset;
	}

	public long GetAmountForPurchase()
	{
		switch (abilityType)
		{
		case eArtifactAbilityType.QuestRewardIncrease:
		case eArtifactAbilityType.QuestOpenCostDecrease:
		case eArtifactAbilityType.SilverDropRateIncrease:
			return 1000;
		case eArtifactAbilityType.StageJump:
		case eArtifactAbilityType.GameSpeedUpDurationIncrease:
			return 300;
		}

		return 20;
	}

	public void DoPurchase()
	{
		// Any earlier level and allocation are overwritten rather than kept.
		purchased = true;
		allocated = false;
		level = 1;
	}

	// 레벨업 재료 (던전 재료)
	public ItemInfo[] GetItemForUpgrade()
	{
		// Materials grow with level: one item below 10, two from 10 to 29, three from 30 on.
		// StrangeEgg always comes first.
		if (level < 10)
			return new ItemInfo[] { Singleton<ItemData>.Instance.GetItem(eItemID.StrangeEgg) };

		if (level < 30)
			return new ItemInfo[] { Singleton<ItemData>.Instance.GetItem(eItemID.StrangeEgg), Singleton<ItemData>.Instance.GetItem(eItemID.DragonTeeth) };

		return new ItemInfo[] { Singleton<ItemData>.Instance.GetItem(eItemID.StrangeEgg), Singleton<ItemData>.Instance.GetItem(eItemID.DragonTeeth), Singleton<ItemData>.Instance.GetItem(eItemID.EvilEssence) };
	}

	public UIAtlas GetItemAtlasForUpgrade(int index)
	{
		// The list is rebuilt on each call, and index must be below its current length, e.g. 0 or
		// 1 at level 15; a larger index makes the array access throw.
		return GetItemForUpgrade()[index].GetAtlas();
	}

	public string GetItemIconForUpgrade(int index)
	{
		return GetItemForUpgrade()[index].GetSprite();
	}

	public int GetAmountForLevelUp()
	{
		// The amount is linear in the current level, e.g. level 7 gives 35.
		return 5 * level;
	}

	public bool CanLevelUp()
	{
		// An artifact that is not purchased can never level up; a purchased one can until it
		// reaches the cap.
		return purchased && level < GetMaxLevel();
	}

	public void IncreaseLevel()
	{
		// At the cap the call does nothing, and unlike CanLevelUp it does not look at purchased.
		if (level < GetMaxLevel())
			level++;
	}

	public void SetAllocated(bool allocated)
	{
		this.allocated = allocated;
	}

	#endregion
}
