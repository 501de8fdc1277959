/*
 * Builds the offline auto-battle reward popup. Show takes the minutes spent away and derives a
 * stage gain from the player's real maximum cleared stage. It also rolls one equipment reward from
 * the time bracket and grants lumber and flower materials straight into storage. The game stays
 * paused while the popup is open; OnClick_Get mails the gold and the rolled item, then unpauses
 * and closes the box. The static helpers repeat the same stage formula from the relogin time, so
 * callers can test or read the gain without opening the popup.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AutoBattleResult : MonoBehaviour {

	public UILabel info;
	public UILabel stage;
	public UILabel gold;
	public Item item;
	public UILabel button;

	private ItemInfo rewardItem;
	private int increaseStage;
	private long goldAmount;

	public void Show(int diffMin) {

		SingletonMono_Destroyable<GameManager>.Instance.SetPause(true, false);

		int sMax;

		sMax = Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel();

		// A higher real max stage uses a smaller divisor, so the same time away yields more
		// stages. The clamp keeps the gain between 1 and 1440, even for 0 minutes. Example: sMax
		// 150 and diffMin 300 gives 300 / 15 = 20.
		if (sMax < 100) {
			increaseStage = Mathf.Clamp(diffMin / 20, 1, 1440);
		} else if (sMax < 200) {
			increaseStage = Mathf.Clamp(diffMin / 15, 1, 1440);
		} else if (sMax < 300) {
			increaseStage = Mathf.Clamp(diffMin / 13, 1, 1440);
		} else if (sMax < 500) {
			increaseStage = Mathf.Clamp(diffMin / 12, 1, 1440);
		} else if (sMax < 1000) {
			increaseStage = Mathf.Clamp(diffMin / 8, 1, 1440);
		} else if (sMax < 2000) {
			increaseStage = Mathf.Clamp(diffMin / 4, 1, 1440);
		} else {
			increaseStage = Mathf.Clamp(diffMin / 2, 1, 1440);
		}
		
		int tmpStage;
		
		// tmpStage is the displayed gain, capped so that cleared level plus gain never passes the
		// real max. Example: cleared 90, real 100 and gain 20 gives tmpStage 10.
		if (Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel() + increaseStage > Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel()) {
			tmpStage = Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() - Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel();
		} else {
			tmpStage = increaseStage;
		}

		// Gold is computed from the uncapped increaseStage, not from tmpStage.
		goldAmount = SingletonMono_Destroyable<GameManager>.Instance.GetAutoBattleClearStageReward(increaseStage);

		// 장비
		int otherItemCount = 0;

		// Brackets are 60 minutes wide. C-quality armor and weapons alternate with a rising
		// reinforce level, B quality starts at 480 minutes, and 720 minutes or more picks one of
		// four kinds at random. Each bracket also fixes the lumber count; under 60 minutes grants
		// none.
		if (diffMin < 60) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomArmor(Server20.eItemQuality.C);
			rewardItem.reinforceLevel = 2;
		} else if (diffMin < 120) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomWeapon(Server20.eItemQuality.C);
			rewardItem.reinforceLevel = 2;
			otherItemCount = 2;
		} else if (diffMin < 180) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomArmor(Server20.eItemQuality.C);
			rewardItem.reinforceLevel = 3;
			otherItemCount = 3;
		} else if (diffMin < 240) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomWeapon(Server20.eItemQuality.C);
			rewardItem.reinforceLevel = 3;
			otherItemCount = 4;
		} else if (diffMin < 300) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomArmor(Server20.eItemQuality.C);
			rewardItem.reinforceLevel = 4;
			otherItemCount = 5;
		} else if (diffMin < 360) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomWeapon(Server20.eItemQuality.C);
			rewardItem.reinforceLevel = 4;
			otherItemCount = 6;
		} else if (diffMin < 420) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomArmor(Server20.eItemQuality.C);
			rewardItem.reinforceLevel = 5;
			otherItemCount = 7;
		} else if (diffMin < 480) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomWeapon(Server20.eItemQuality.C);
			rewardItem.reinforceLevel = 5;
			otherItemCount = 8;
		} else if (diffMin < 540) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomArmor(Server20.eItemQuality.B);
			rewardItem.reinforceLevel = 2;
			otherItemCount = 9;
		} else if (diffMin < 600) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomWeapon(Server20.eItemQuality.B);
			rewardItem.reinforceLevel = 2;
			otherItemCount = 10;
		} else if (diffMin < 660) {
			// This branch leaves reinforceLevel as GetRandomRune returned it.
			rewardItem = Singleton<ItemData>.Instance.GetRandomRune(Server20.eItemQuality.B);
			otherItemCount = 11;
		} else if (diffMin < 720) {
			rewardItem = Singleton<ItemData>.Instance.GetRandomAccessory(Server20.eItemQuality.B);
			rewardItem.reinforceLevel = 2;
			otherItemCount = 12;
		} else {
			otherItemCount = 14;

			// Random.Range with int arguments excludes the upper bound, so r is 0 to 3 and exactly
			// one branch runs.
			int r = Random.Range(0, 4);

			if (r == 0) {
				rewardItem = Singleton<ItemData>.Instance.GetRandomWeapon(Server20.eItemQuality.B);
				rewardItem.reinforceLevel = 3;
			} else if (r == 1) {
				rewardItem = Singleton<ItemData>.Instance.GetRandomArmor(Server20.eItemQuality.B);
				rewardItem.reinforceLevel = 3;
			} else if (r == 2) {
				rewardItem = Singleton<ItemData>.Instance.GetRandomAccessory(Server20.eItemQuality.B);
				rewardItem.reinforceLevel = 3;
			} else if (r == 3) {
				rewardItem = Singleton<ItemData>.Instance.GetRandomRune(Server20.eItemQuality.B);
				rewardItem.reinforceLevel = 2;
			}
		}

		// Materials enter storage as soon as the popup is shown, unlike gold and the item, which
		// are only sent on click.
		if (otherItemCount > 0) {
			for (int i = 0; i < otherItemCount; i++) {
				var item = Singleton<ItemData>.Instance.GetRandomLumber();
				
				SingletonMono_Destroyable<StorageManager>.Instance.AddItem(item, 1);
			}

			// Flowers are 1.5 times the lumber count. Mathf.RoundToInt rounds halves to even, so 3
			// lumber gives 4 flowers and 5 gives 8.
			otherItemCount = Mathf.RoundToInt(otherItemCount * 1.5f);

			for (int i = 0; i < otherItemCount; i++) {
				var item = Singleton<ItemData>.Instance.GetRandomFlower();
				
				SingletonMono_Destroyable<StorageManager>.Instance.AddItem(item, 1);
			}
		}

		// show
		info.text = Locale.Text("게임에 접속하지 않으신 동안 자동으로\r\n전투를 한 결과입니다.");
		stage.text = string.Format("{0}: +{1}", Locale.Text("스테이지"), tmpStage.ToNumberFormat());
		gold.text = string.Format("{0}: +{1}", Util.GetAssetString(Server20.eAssetType.Gold), goldAmount.ToNumberFormat());
		button.text = Locale.Text("메일로 받기");

		// The Item widget holds rewardItem, and OnClick_Get reads the reward back from it.
		item.SetItem(rewardItem);
	}

	/// <summary>
	/// Calls the helper with real false, so the value is the clamped gain, which is at least 1.
	/// </summary>
	public static bool CanGetRewardForAutoBattle() {
		if (GetIncreaseStageForAutoBattle() > 0) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Uses the same tiers and clamp as Show, but diffMin comes from userData's relogin difference.
	/// With real true, the gain is capped to the gap between the cleared and real max stage, which
	/// can be 0.
	/// </summary>
	public static int GetIncreaseStageForAutoBattle(bool real = false) {
		int diffMin = Singleton<DataManager>.Instance.userData.GetDiffMinRelogin();

		int increaseStage;
		int sMax;
		
		sMax = Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel();
		
		if (sMax < 100) {
			increaseStage = Mathf.Clamp(diffMin / 20, 1, 1440);
		} else if (sMax < 200) {
			increaseStage = Mathf.Clamp(diffMin / 15, 1, 1440);
		} else if (sMax < 300) {
			increaseStage = Mathf.Clamp(diffMin / 13, 1, 1440);
		} else if (sMax < 500) {
			increaseStage = Mathf.Clamp(diffMin / 12, 1, 1440);
		} else if (sMax < 1000) {
			increaseStage = Mathf.Clamp(diffMin / 8, 1, 1440);
		} else if (sMax < 2000) {
			increaseStage = Mathf.Clamp(diffMin / 4, 1, 1440);
		} else {
			increaseStage = Mathf.Clamp(diffMin / 2, 1, 1440);
		}

		if (real) {
			if (Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel() + increaseStage > Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel()) {
				increaseStage = Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() - Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel();
			}
		}
		
		return increaseStage;
	}

	/// <summary>
	/// The mail carries the gold from Show plus the displayed item's ID, quality and reinforce
	/// level, and its title is the item name. The game is unpaused only after the mail is added,
	/// then the message box closes as confirmed.
	/// </summary>
	public void OnClick_Get() {

		SoundManager.PlayButtonClick();

		MailInfo mailInfo = new MailInfo();

		mailInfo.title = item.GetItem().GetItemName();

		mailInfo.assetList = new System.Collections.Generic.List<Server20.AssetInfoClass>();
		mailInfo.assetList.Add(new Server20.AssetInfoClass{ assetType = Server20.eAssetType.Gold, amount = goldAmount });

		mailInfo.assetList.Add(new Server20.AssetInfoClass{ 
			assetType = Server20.eAssetType.Item, 
			itemID = item.GetItem().itemID,
			itemQuility = item.GetItem().itemQuality,
			reinforce = item.GetItem().reinforceLevel
		});

		Singleton<DataManager>.Instance.userData.AddMail(mailInfo, 7);

		SingletonMono_Destroyable<GameManager>.Instance.SetPause(false, false);
		SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
	}
}
