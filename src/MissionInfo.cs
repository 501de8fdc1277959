/*
 * Builds one mission's static definition from its ID: a localized title and a list of reward
 * assets. Each reward is either a currency type with an amount, or an item ID with a quality and
 * sometimes an amount. The completed and reward flags come from the base class and are filled in
 * by MissionData. Titles are looked up through Locale.Text with Korean source keys, so Locale must
 * be initialized before missions are created, or the titles come back empty.
 */
using Server20;
using System.Collections.Generic;

public class MissionInfo : Server20.MissionInfoClass
{
	/// <summary>
	/// Set only by the ID constructor; the parameterless one leaves it at the enum default.
	/// </summary>
	private eMissionID missionID;

	/// <summary>
	/// Localized once at construction, so a later language change does not update it.
	/// </summary>
	private string title;

	/// <summary>
	/// Rewards in display order; GetReward returns this same list rather than a copy, so changes
	/// made by callers affect the mission.
	/// </summary>
	private List<Server20.AssetInfoClass> rewardList = new List<Server20.AssetInfoClass>();

	public MissionInfo()
	{
	}

	/// <summary>
	/// Each case fills the first AssetInfoClass, then allocates a new one before every further
	/// reward so the list entries are distinct objects. An ID with no case leaves the title null
	/// and the reward list empty.
	/// </summary>
	public MissionInfo(eMissionID missionID)
	{
		this.missionID = missionID;
		Server20.AssetInfoClass assetInfoClass = new Server20.AssetInfoClass();
		switch (missionID)
		{
		case eMissionID.QuestOpen:
			this.title = Locale.Text("퀘스트 오픈하기");
			// Currency rewards set only assetType and amount; itemID and quality keep their
			// defaults.
			assetInfoClass.assetType = eAssetType.Silver;
			assetInfoClass.amount = 3000L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.SetQuestAuto:
			this.title = Locale.Text("퀘스트 완료 자동화하기");
			// Item rewards name an item and its quality; amount is not set here, unlike the
			// material rewards below that set it to 10.
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Sword;
			assetInfoClass.itemQuility = eItemQuality.C;
			this.rewardList.Add(assetInfoClass);
			// A fresh object for each further reward; adding the same instance again would make
			// every entry change together.
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Staff;
			assetInfoClass.itemQuility = eItemQuality.C;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Bow;
			assetInfoClass.itemQuility = eItemQuality.C;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.HeroLevelUp:
			this.title = Locale.Text("영웅 레벨업하기");
			assetInfoClass.assetType = eAssetType.Item;
			// Three C-quality armours: one cloth, one leather and one chain.
			assetInfoClass.itemID = eItemID.ClothArmor;
			assetInfoClass.itemQuility = eItemQuality.C;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.LeatherArmor;
			assetInfoClass.itemQuility = eItemQuality.C;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.ChainArmor;
			assetInfoClass.itemQuility = eItemQuality.C;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.AutoEquipItem:
			this.title = Locale.Text("장비 자동 착용하기");
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.RareRune1;
			assetInfoClass.itemQuility = eItemQuality.B;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.RareRune2;
			assetInfoClass.itemQuility = eItemQuality.B;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.RuneEquip:
			this.title = Locale.Text("룬 장착하기");
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Sword;
			assetInfoClass.itemQuility = eItemQuality.C;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Essence;
			assetInfoClass.itemQuility = eItemQuality.C;
			// Stackable materials carry a count: Essence and Panel are granted 10 each, beside a
			// single C-quality Sword.
			assetInfoClass.amount = 10L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Panel;
			assetInfoClass.itemQuility = eItemQuality.C;
			assetInfoClass.amount = 10L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.ItemExtract:
			this.title = Locale.Text("장비 아이템 분해하기");
			// Metal and Fabric come 10 each, plus one C-quality Staff.
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Metal;
			assetInfoClass.itemQuility = eItemQuality.C;
			assetInfoClass.amount = 10L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Fabric;
			assetInfoClass.itemQuility = eItemQuality.C;
			assetInfoClass.amount = 10L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Staff;
			assetInfoClass.itemQuility = eItemQuality.C;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.ItemReinforce:
			this.title = Locale.Text("장비 아이템 강화하기");
			// Same shape as StageClear and Rebirth: 100 Gold plus one B-quality accessory item.
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.RingDealer;
			assetInfoClass.itemQuility = eItemQuality.B;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.StageClear:
			// The Korean key keeps a {0} placeholder, so the translated text must keep it too; 30
			// is inserted after the lookup.
			this.title = string.Format(Locale.Text("{0} 스테이지 클리어하기"), 30);
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.NecklaceDealer;
			assetInfoClass.itemQuility = eItemQuality.B;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.Rebirth:
			this.title = Locale.Text("환생하기");
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.TrinketDealer;
			assetInfoClass.itemQuility = eItemQuality.B;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.HeroReinforce:
			this.title = Locale.Text("영웅 강화하기");
			// A single reward of 100 Gold, the same as HeroPurchase, HeroAutoLevelUp,
			// ArtifactPurchase, ArtifactAllocate, FreeGameSpeedUse and BeginnerPvP.
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.HeroSkillLevelUp:
			this.title = Locale.Text("영웅 스킬 레벨업하기");
			assetInfoClass.assetType = eAssetType.Gold;
			// 2000 Gold plus 2 each of S-quality Essence and DragonHeart, the only S-quality
			// rewards among all missions.
			assetInfoClass.amount = 2000L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.Essence;
			assetInfoClass.itemQuility = eItemQuality.S;
			assetInfoClass.amount = 2L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.DragonHeart;
			assetInfoClass.itemQuility = eItemQuality.S;
			assetInfoClass.amount = 2L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.HeroPromote:
			this.title = Locale.Text("영웅 승급하기");
			// Jewel is paid here (200), for ReSetQuestAuto (20) and for MissionAllClear (500).
			assetInfoClass.assetType = eAssetType.Jewel;
			assetInfoClass.amount = 200L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.RingHunter;
			assetInfoClass.itemQuility = eItemQuality.B;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.HeroPurchase:
			this.title = Locale.Text("영웅 구매하기");
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.HeroFormation:
			this.title = Locale.Text("새 영웅 배치하기");
			// Silver rewards are 1000 here and for ReQuestOpen, and 3000 for QuestOpen.
			assetInfoClass.assetType = eAssetType.Silver;
			assetInfoClass.amount = 1000L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.ReQuestOpen:
			this.title = Locale.Text("리셋된 퀘스트 다시 오픈하기");
			assetInfoClass.assetType = eAssetType.Silver;
			assetInfoClass.amount = 1000L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.ReSetQuestAuto:
			this.title = Locale.Text("리셋된 퀘스트 완료 자동화 다시하기");
			assetInfoClass.assetType = eAssetType.Jewel;
			assetInfoClass.amount = 20L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.HeroAutoLevelUp:
			this.title = Locale.Text("영웅 레벨업 자동화 하기");
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.DungeonClear:
			this.title = Locale.Text("던전 클리어하기");
			assetInfoClass.assetType = eAssetType.Item;
			// 10 B-quality StrangeEgg plus one B-quality RingMage.
			assetInfoClass.itemID = eItemID.StrangeEgg;
			assetInfoClass.itemQuility = eItemQuality.B;
			assetInfoClass.amount = 10L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.Item;
			assetInfoClass.itemID = eItemID.RingMage;
			assetInfoClass.itemQuility = eItemQuality.B;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.ArtifactPurchase:
			this.title = Locale.Text("유물 구입하기");
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.ArtifactAllocate:
			this.title = Locale.Text("유물 배치하기");
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.FreeGameSpeedUse:
			this.title = Locale.Text("무료 게임 2배속 사용하기");
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.BeginnerPvP:
			this.title = Locale.Text("초보자 PvP 검색하기");
			assetInfoClass.assetType = eAssetType.Gold;
			assetInfoClass.amount = 100L;
			this.rewardList.Add(assetInfoClass);
			break;
		case eMissionID.MissionAllClear:
			this.title = Locale.Text("모든 미션 클리어");
			// The final mission pays 500 Jewel and 50 HonorPoint, the only HonorPoint reward.
			assetInfoClass.assetType = eAssetType.Jewel;
			assetInfoClass.amount = 500L;
			this.rewardList.Add(assetInfoClass);
			assetInfoClass = new Server20.AssetInfoClass();
			assetInfoClass.assetType = eAssetType.HonorPoint;
			assetInfoClass.amount = 50L;
			this.rewardList.Add(assetInfoClass);
			break;
		}
	}

	public string GetTitle()
	{
		return this.title;
	}

	public List<Server20.AssetInfoClass> GetReward()
	{
		return this.rewardList;
	}

	public eMissionID GetMissionID()
	{
		return this.missionID;
	}
}
