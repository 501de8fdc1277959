/*
 * One store product. The price, currency and rewards are derived from storeItemID in UpdateInfo,
 * while the saved counters (purchaseCount, totalPurchaseCount, purchaseEventDate, useTime) come
 * from StoreInfoClass. The parameterless constructor leaves storeItemID at its default and rewards
 * empty; only the ID constructor runs UpdateInfo. CanPurchase first clears an expired daily limit,
 * then compares the count with the product's limit. DoPurchase updates the counters, adds speed
 * buffs, grants non-item rewards directly and puts item rewards into one mail, then recomputes the
 * price.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using Server20;

// 상점 상품 한 개. 저장되는 값은 StoreInfoClass(구매 횟수, 구매 제한 기간) 이다.
public class StoreInfo : StoreInfoClass
{
	/// <summary>
	/// JsonIgnore keeps these derived fields out of the JSON, so they are rebuilt rather than
	/// saved.
	/// </summary>
	[JsonIgnore]
	private eStoreItemID storeItemID;
	[JsonIgnore]
	private float needAmount;
	[JsonIgnore]
	private List<AssetInfoClass> rewardList = new List<AssetInfoClass>();

	public StoreInfo()
	{
	}

	public StoreInfo(eStoreItemID storeItemID)
	{
		this.storeItemID = storeItemID;
		UpdateInfo();
	}

	#region info

	public eStoreItemID GetStoreItemID()
	{
		return storeItemID;
	}

	public eRealStoreItemID GetRealStoreItemID()
	{
		// Casts through int, so the two enums must share numeric values for the same product.
		return (eRealStoreItemID)(int)storeItemID;
	}

	public eStoreType GetStoreType()
	{
		// Any ID not listed here, such as Package1 to Package5 and both beginner packages, falls
		// through to FreeShop.
		switch (storeItemID)
		{
		case eStoreItemID.ExpireCrystal10_29:
		case eStoreItemID.ExpireCrystal30_99:
		case eStoreItemID.ExpireCrystal100_299:
		case eStoreItemID.ExpireCrystal300_999:
		case eStoreItemID.ExpireCrystal1000_:
		case eStoreItemID.Crystal1900:
		case eStoreItemID.PVPSummonScroll_10:
		case eStoreItemID.PVPSummonScroll_50:
		case eStoreItemID.MysticScholarPack_1:
		case eStoreItemID.MysticScholarPack_2:
		case eStoreItemID.Limited_SummonScroll:
		case eStoreItemID.Limited_SummonScroll_10:
		case eStoreItemID.JewelCutCharge9:
			return eStoreType.CashShop;
		case eStoreItemID.ArenaCoin30:
		case eStoreItemID.PVPBox:
		case eStoreItemID.PVPRechargeScroll_2:
		case eStoreItemID.GoldExchange:
		case eStoreItemID.JewelExchange:
		case eStoreItemID.AncientScrollBonusDeal:
		case eStoreItemID.SummonMaterialHalfPricedSale:
		case eStoreItemID.CrystalQuestSet1:
		case eStoreItemID.CrystalQuestSet2:
			return eStoreType.HonorShop;
		case eStoreItemID.RandomBox_10:
		case eStoreItemID.RandomBox_20:
		case eStoreItemID.AscendingPack:
		case eStoreItemID.ProficiencyBundlePack:
		case eStoreItemID.ProficiencyBundlePack_2:
			return eStoreType.GoldShop;
		case eStoreItemID.PaidSpeed2X:
			return eStoreType.JewelShop;
		}

		return eStoreType.FreeShop;
	}

	public eAssetType GetNeedAsset()
	{
		// FreeShop items fall through. BeginnerPackage pays in Jewel, and every other FreeShop
		// item, such as Package1 or BeginnerPackage_Other, pays in Cash.
		switch (GetStoreType())
		{
		case eStoreType.CashShop:
			return eAssetType.Cash;
		case eStoreType.HonorShop:
			return eAssetType.HonorPoint;
		case eStoreType.GoldShop:
			return eAssetType.Gold;
		case eStoreType.JewelShop:
			return eAssetType.Jewel;
		}

		if (storeItemID == eStoreItemID.BeginnerPackage)
			return eAssetType.Jewel;

		return eAssetType.Cash;
	}

	public float GetNeedAmount()
	{
		return needAmount;
	}

	// 한 번(또는 하루 한 번)만 살 수 있는 상품
	private int GetMaxPurchaseCount()
	{
		// 1 means the product can be bought once; 0 means no limit, which CanPurchase accepts
		// right away.
		switch (storeItemID)
		{
		case eStoreItemID.BeginnerPackage:
		case eStoreItemID.BeginnerPackage_Other:
		case eStoreItemID.Limited_SummonScroll:
		case eStoreItemID.Limited_SummonScroll_10:
		case eStoreItemID.CrystalQuestSet1:
		case eStoreItemID.CrystalQuestSet2:
		case eStoreItemID.SummonMaterialHalfPricedSale:
			return 1;
		}

		return 0;
	}

	private bool IsDailyLimited()
	{
		// A subset of the once-only products. Only these get a reset date in DoPurchase, so
		// BeginnerPackage and BeginnerPackage_Other stay at one purchase for good.
		switch (storeItemID)
		{
		case eStoreItemID.Limited_SummonScroll:
		case eStoreItemID.Limited_SummonScroll_10:
		case eStoreItemID.CrystalQuestSet1:
		case eStoreItemID.CrystalQuestSet2:
		case eStoreItemID.SummonMaterialHalfPricedSale:
			return true;
		}

		return false;
	}

	public bool CanPurchase()
	{
		// Refreshes first so that yesterday's daily purchase no longer blocks.
		UpdateEventTime();

		int maxCount = GetMaxPurchaseCount();
		if (maxCount == 0)
			return true;

		return purchaseCount < maxCount;
	}

	// 하루 제한 상품은 다음 날이 되면 다시 살 수 있다
	public void UpdateEventTime()
	{
		// An empty date means no reset is pending.
		if (purchaseEventDate == string.Empty)
			return;

		// When GetDiffSec(now, purchaseEventDate) is zero or more, both the count and the date are
		// cleared, so CanPurchase compares 0 against the limit.
		if (Util.GetDiffSec(Util.Now(), purchaseEventDate) >= 0)
		{
			purchaseCount = 0;
			purchaseEventDate = string.Empty;
		}
	}

	// 가격과 보상을 정한다 (교환 상품은 누적 구매 횟수에 따라 비싸진다)
	public void UpdateInfo()
	{
		// Clearing stops rewards from doubling when DoPurchase calls this again. An ID not listed
		// below keeps its current needAmount and gets no rewards.
		rewardList.Clear();

		switch (storeItemID)
		{
		case eStoreItemID.BeginnerPackage:
			needAmount = 0;
			AddReward(eAssetType.Jewel, 100);
			break;
		case eStoreItemID.BeginnerPackage_Other:
			needAmount = 0.99f;
			AddReward(eAssetType.Jewel, 500);
			AddReward(eAssetType.Gold, 5000);
			break;
		case eStoreItemID.Package1: needAmount = 1.99f; AddReward(eAssetType.Jewel, 300); AddReward(eAssetType.DungeonTicket, 2); break;
		case eStoreItemID.Package2: needAmount = 4.99f; AddReward(eAssetType.Jewel, 800); AddReward(eAssetType.PvPTicket, 4); break;
		case eStoreItemID.Package3: needAmount = 9.99f; AddReward(eAssetType.Jewel, 1700); AddReward(eAssetType.ResetTicket, 3); break;
		case eStoreItemID.Package4: needAmount = 19.99f; AddReward(eAssetType.Jewel, 3600); AddReward(eAssetType.HonorPoint, 300); break;
		case eStoreItemID.Package5: needAmount = 49.99f; AddReward(eAssetType.Jewel, 9500); AddReward(eAssetType.HonorPoint, 1000); break;
		case eStoreItemID.ExpireCrystal10_29: needAmount = 0.99f; AddReward(eAssetType.Jewel, 100); break;
		case eStoreItemID.ExpireCrystal30_99: needAmount = 2.99f; AddReward(eAssetType.Jewel, 320); break;
		case eStoreItemID.ExpireCrystal100_299: needAmount = 9.99f; AddReward(eAssetType.Jewel, 1100); break;
		case eStoreItemID.ExpireCrystal300_999: needAmount = 29.99f; AddReward(eAssetType.Jewel, 3500); break;
		case eStoreItemID.ExpireCrystal1000_: needAmount = 99.99f; AddReward(eAssetType.Jewel, 12000); break;
		case eStoreItemID.Crystal1900: needAmount = 19.99f; AddReward(eAssetType.Jewel, 1900); break;
		case eStoreItemID.JewelCutCharge9: needAmount = 0.99f; AddReward(eAssetType.Jewel, 90); break;
		case eStoreItemID.PVPSummonScroll_10: needAmount = 1.99f; AddReward(eAssetType.PvPTicket, 10); break;
		case eStoreItemID.PVPSummonScroll_50: needAmount = 7.99f; AddReward(eAssetType.PvPTicket, 50); break;
		case eStoreItemID.MysticScholarPack_1: needAmount = 2.99f; AddReward(eAssetType.HonorPoint, 200); break;
		case eStoreItemID.MysticScholarPack_2: needAmount = 9.99f; AddReward(eAssetType.HonorPoint, 800); break;
		case eStoreItemID.Limited_SummonScroll: needAmount = 0.99f; AddReward(eAssetType.ResetTicket, 2); break;
		case eStoreItemID.Limited_SummonScroll_10: needAmount = 3.99f; AddReward(eAssetType.ResetTicket, 10); break;
		case eStoreItemID.ArenaCoin30: needAmount = 30; AddReward(eAssetType.PvPTicket, 1); break;
		case eStoreItemID.PVPBox: needAmount = 50; AddReward(eAssetType.DungeonTicket, 1); break;
		case eStoreItemID.PVPRechargeScroll_2: needAmount = 50; AddReward(eAssetType.PvPTicket, 2); break;
		// Price rises with total purchases: after 3 buys GoldExchange costs 20 + 3×5 = 35 and
		// JewelExchange costs 100 + 3×10 = 130.
		case eStoreItemID.GoldExchange: needAmount = 20 + totalPurchaseCount * 5; AddReward(eAssetType.Gold, 10000); break;
		case eStoreItemID.JewelExchange: needAmount = 100 + totalPurchaseCount * 10; AddReward(eAssetType.Jewel, 50); break;
		case eStoreItemID.AncientScrollBonusDeal: needAmount = 150; AddReward(eAssetType.ResetTicket, 1); break;
		// Item rewards go through AddItemReward and are delivered by mail in DoPurchase, not
		// credited directly.
		case eStoreItemID.SummonMaterialHalfPricedSale: needAmount = 100; AddItemReward(eItemID.StrangeEgg, eItemQuality.B, 20); break;
		case eStoreItemID.CrystalQuestSet1: needAmount = 50; AddReward(eAssetType.Jewel, 30); break;
		case eStoreItemID.CrystalQuestSet2: needAmount = 100; AddReward(eAssetType.Jewel, 70); break;
		case eStoreItemID.RandomBox_10: needAmount = 10000; AddItemReward(eItemID.Sword, eItemQuality.B, 1); break;
		case eStoreItemID.RandomBox_20: needAmount = 20000; AddItemReward(eItemID.Sword, eItemQuality.A, 1); break;
		case eStoreItemID.AscendingPack: needAmount = 5000; AddItemReward(eItemID.Essence, eItemQuality.C, 10); break;
		case eStoreItemID.ProficiencyBundlePack: needAmount = 3000; AddItemReward(eItemID.Metal, eItemQuality.C, 10); break;
		case eStoreItemID.ProficiencyBundlePack_2: needAmount = 3000; AddItemReward(eItemID.Fabric, eItemQuality.C, 10); break;
		// No reward entries; this product's effect is the speed buff that DoPurchase adds.
		case eStoreItemID.PaidSpeed2X: needAmount = 50; break;
		}
	}

	private void AddReward(eAssetType assetType, long amount)
	{
		rewardList.Add(new AssetInfoClass() { assetType = assetType, amount = amount });
	}

	private void AddItemReward(eItemID itemID, eItemQuality quality, long amount)
	{
		rewardList.Add(new AssetInfoClass() { assetType = eAssetType.Item, itemID = itemID, itemQuility = quality, amount = amount });
	}

	private bool IsRandomBox()
	{
		return storeItemID == eStoreItemID.RandomBox_10 || storeItemID == eStoreItemID.RandomBox_20;
	}

	#endregion

	#region text

	public string GetItemTitle(bool showAmount)
	{
		string title = GetName();

		// The bare name is returned when no amount is wanted, there are no rewards, or the product
		// is a random box; otherwise the first reward's amount is appended in the form "(x…)".
		if (!showAmount || rewardList.Count == 0 || IsRandomBox())
			return title;

		AssetInfoClass reward = rewardList[0];
		return string.Format("{0} (x{1})", title, reward.amount.ToNumberFormat());
	}

	private string GetName()
	{
		switch (storeItemID)
		{
		case eStoreItemID.BeginnerPackage: return Locale.Text("초보자 선물");
		case eStoreItemID.BeginnerPackage_Other: return Locale.Text("초보자 패키지");
		case eStoreItemID.PaidSpeed2X: return Locale.Text("게임 속도 2배속 (1시간)");
		case eStoreItemID.GoldExchange: return Locale.Text("골드 교환");
		case eStoreItemID.JewelExchange: return Locale.Text("보석 교환");
		case eStoreItemID.RandomBox_10:
		case eStoreItemID.RandomBox_20: return Locale.Text("랜덤 장비 상자");
		}

		// Falls back to the enum name when there is no reward to name the product after.
		if (rewardList.Count == 0)
			return storeItemID.ToString();

		AssetInfoClass reward = rewardList[0];
		if (reward.assetType == eAssetType.Item)
		{
			ItemInfo item = Singleton<ItemData>.Instance.GetItem(reward.itemID);
			return item != null ? item.GetItemName() : storeItemID.ToString();
		}

		return Util.GetAssetString(reward.assetType);
	}

	public string GetDetail()
	{
		if (storeItemID == eStoreItemID.PaidSpeed2X)
			return string.Format("{0}\r\n", Locale.Text("1시간 동안 게임 속도가 2배가 됩니다."));

		if (IsRandomBox())
			return string.Format("{0}\r\n", Locale.Text("무작위 장비 아이템 1개를 얻습니다."));

		string detail = string.Empty;
		if (storeItemID == eStoreItemID.BeginnerPackage)
			detail = string.Format("{0}\r\n", Locale.Text("30분 동안 게임 속도가 2배가 됩니다."));

		for (int i = 0; i < rewardList.Count; i++)
		{
			AssetInfoClass reward = rewardList[i];
			string name = reward.assetType == eAssetType.Item ? Singleton<ItemData>.Instance.GetItem(reward.itemID).GetItemName() : Util.GetAssetString(reward.assetType);
			// One line per reward, for example a Jewel reward of 100 becomes its asset name
			// followed by x100.
			detail += string.Format("{0} x{1}\r\n", name, reward.amount.ToNumberFormat());
		}

		return detail;
	}

	#endregion

	// 값(재화)을 치른 뒤 호출: 구매 횟수를 올리고 보상을 준다 (아이템은 메일로)
	public void DoPurchase()
	{
		// purchaseCount is the count that can reset daily; totalPurchaseCount is never cleared
		// here and drives the exchange prices.
		purchaseCount++;
		totalPurchaseCount++;
		useTime = Util.Now();

		if (IsDailyLimited())
			purchaseEventDate = Util.NowOnTime(1);

		// The player's data receives the mail below. Before the reward loop, PaidSpeed2X and
		// BeginnerPackage add speed buffs of 3600 and 1800, matching their one-hour and 30-minute
		// texts.
		UserData userData = Singleton<DataManager>.Instance.userData;

		// 게임 속도 2배 버프 (버프 아이콘도 켠다)
		if (storeItemID == eStoreItemID.PaidSpeed2X)
			SingletonMono_Destroyable<BuffManager>.Instance.AddBuff(eBuffMenuType.Speed, 3600);
		else if (storeItemID == eStoreItemID.BeginnerPackage)
			SingletonMono_Destroyable<BuffManager>.Instance.AddBuff(eBuffMenuType.Speed, 1800);

		// Non-item rewards are credited right away. The mail is created only when the first item
		// reward appears, so all items arrive together in one mail titled with GetName.
		MailInfo mail = null;
		for (int i = 0; i < rewardList.Count; i++)
		{
			AssetInfoClass reward = rewardList[i];
			if (reward.assetType != eAssetType.Item)
			{
				Singleton<DataManager>.Instance.UpdateAsset(reward.assetType, reward.amount);
				continue;
			}

			if (mail == null)
			{
				mail = new MailInfo();
				mail.title = GetName();
			}

			if (IsRandomBox())
			{
				// For a random box, each item reward becomes one random item with the reward's
				// quality, and the amount is forced to 1.
				ItemInfo item = Singleton<ItemData>.Instance.GetRandomItem();
				mail.assetList.Add(new AssetInfoClass() { assetType = eAssetType.Item, itemID = item.itemID, itemQuility = reward.itemQuility, amount = 1 });
			}
			else
			{
				mail.assetList.Add(new AssetInfoClass() { assetType = eAssetType.Item, itemID = reward.itemID, itemQuility = reward.itemQuility, amount = reward.amount });
			}
		}

		if (mail != null)
			userData.AddMail(mail, 7);

		// Recomputes the price after the counters change: GoldExchange goes from 25 to 30 as
		// totalPurchaseCount goes from 1 to 2.
		UpdateInfo();
	}
}
