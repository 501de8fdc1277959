/*
 * Lets the player choose how many hours of automatic hero level-ups to buy with jewels. Show
 * starts at one hour, and the minus and plus buttons adjust the count. Each change refreshes the
 * hour label and the jewel price that userData computes for that count. OnClick_Start charges the
 * jewels if enough are held, starts a buff for the chosen time and records the hours; otherwise it
 * opens the not-enough-asset box.
 */
using UnityEngine;

public class AutoLevelUp : MonoBehaviour, iMessageBox {

	public UILabel title;
	public UILabel info;
	public UILabel timeTitle;
	public UILabel time;
	public UIButton minus;
	public UIButton plus;
	public UILabel assetTitle;
	public UILabel assetAmount;
	public UILabel button;
	public UISprite buttonFrame;

	/// <summary>
	/// Stays at 1 or more because minus is disabled at 1. Plus has no upper limit.
	/// </summary>
	private int hour;

	public void Show() {
		hour = 1;
		
		minus.isEnabled = false;

		title.text = Locale.Text("자동 레벨업 설정");
		info.text = Locale.Text("* 자동 레벨업은 필요한 실버가 모일때 마다 순차적으로\r\n영웅의 레벨을 + 1씩 증가시킵니다.");
		timeTitle.text = Locale.Text("사용 시간 설정:");
		assetTitle.text = string.Format("{0}:", Locale.Text("필요 보석"));
		button.text = Locale.Text("자동 레벨업 시작");

		UpdateInfo();

		if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.HeroAutoLevelUp) {
			SingletonMono_Destroyable<SelectArrow>.Instance.DoShow(buttonFrame.gameObject);
		}
	}

	void UpdateInfo() {
		time.text = string.Format("{0} {1}", hour, Locale.Text("시간"));
		assetAmount.text = GetNeedJewelAmount().ToNumberFormat();
	}

	/// <summary>
	/// Asked from userData on every call rather than cached, so the shown price, the check and the
	/// charge all use the current hour.
	/// </summary>
	long GetNeedJewelAmount() {
		return Singleton<DataManager>.Instance.userData.GetJewelAmountForAutoLevelUp(hour);
	}

	public void OnClick_Minus() {
		SoundManager.PlayButtonClick();
		
		hour--;
		
		if (hour <= 1) {
			minus.isEnabled = false;
		} else {
			minus.isEnabled = true;
		}
		
		UpdateInfo();
	}

	public void OnClick_Plus() {
		SoundManager.PlayButtonClick();
		
		hour++;
		
		minus.isEnabled = true;

		UpdateInfo();
	}

	public void OnClick_Start() {
		SoundManager.PlayButtonClick();

		if (Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.Jewel, GetNeedJewelAmount())) {

			Singleton<DataManager>.Instance.UpdateAsset(Server20.eAssetType.Jewel, -GetNeedJewelAmount());

			SingletonMono_Destroyable<HeroUI>.Instance.ResetAutoLevelUp();
			// Hours are converted to seconds; for example, 3 hours gives 10800.
			SingletonMono_Destroyable<BuffManager>.Instance.AddBuff(eBuffMenuType.AutoLevelUp, hour * 60 * 60, false);

			Singleton<DataManager>.Instance.userData.IncreaseAutoLevelUpHour(hour);

			if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.HeroAutoLevelUp) {
				SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
				SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission(true);
			}

			SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("자동 레벨업이 활성화 되었습니다."));

			SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
		} else {

			SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, Server20.eAssetType.Jewel, GetNeedJewelAmount());
		}
	}
	public void OnResult (eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go) {

	}
}
