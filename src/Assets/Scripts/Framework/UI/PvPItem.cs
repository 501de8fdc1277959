/*
 * One row of the PvP menu, for a single PvP type. PvPMenu calls Init with the type and itself,
 * then calls BattleUpdate each tick. BattleUpdate refreshes the search button from the player's
 * highest cleared stage and, every 60th frame, the rank label. A search repeats the stage-bracket
 * check, requires a nickname and a PvP ticket, then sends a SearchPvP request; on success it
 * stores the opponent and switches the game into PvP. The enter flag blocks a second search until
 * SetButtonEnable(true) clears it. Refresh disables the refresh buttons through PvPMenu and
 * re-enables them 5 s after a successful GetMyPvPInfo reply.
 */
using UnityEngine;

public class PvPItem : MonoBehaviour, iWWWResult, iMessageBox
{
	public UISprite icon;
	public UILabel title;
	public UILabel myRankLabel;
	public UILabel buttonLabel;
	public GameObject button;
	public UIButton searchButton;
	public UIButton refreshButton;

	private PvPMenu pvpMenu;
	
	private Server20.ePvPType pvpType;
	private string myCurrentRanking;
	/// <summary>
	/// Set by Init; BattleUpdate does nothing until then.
	/// </summary>
	private bool inited;
	/// <summary>
	/// True from a sent search until SetButtonEnable(true). While it is true, UpdateButton leaves
	/// the search button alone and OnClick_SearchPvP returns early.
	/// </summary>
	private bool enter;
	
	public void Init(Server20.ePvPType pvpType, PvPMenu pvpMenu)
	{
		this.pvpMenu = pvpMenu;
		this.pvpType = pvpType;
		this.enter = false;

		this.buttonLabel.text 		= Locale.Text("PvP 검색");
		this.title.text				= Util.GetPvPName(pvpType);
		this.button.SetActive(true);

		this.inited = true;

		UpdateInfo();
	}

	public void BattleUpdate()
	{
		if(this.inited == false)
		{
			return;
		}

		if(GameManager.inited == false)
		{
			return;
		}

		if(Time.frameCount % 20 != 0)
		{
			UpdateButton();
		}

		// Frame counts that are not multiples of 60 stop here, so the rank label refreshes once
		// every 60 frames.
		if(Time.frameCount % 60 != 0)
		{
			return;
		}

		UpdateInfo();
	}

	private void UpdateInfo()
	{
		int myCurrentRanking = Singleton<DataManager>.Instance.userData.userSaveData.GetRanking(this.pvpType);
		// 참여하지 않았다!
		if(myCurrentRanking == 9999)
		{
			this.myCurrentRanking = string.Format("{0}: {1}", Locale.Text("현재 내 순위"), Locale.Text("미참여"));
		}
		else
		{
			// Any other ranking is shown as the number followed by the suffix Util.GetRankInfoName
			// gives for it.
			this.myCurrentRanking = string.Format("{0}: {1}{2}", Locale.Text("현재 내 순위"), myCurrentRanking, Util.GetRankInfoName(myCurrentRanking));
		}

		
		// 일반 PvP면
		if(this.pvpType == Server20.ePvPType.Normal)
		{
			this.myRankLabel.text = this.myCurrentRanking;
		}
		else
		{
			// Types other than Normal also show the remaining time that pvpInfo reports for this
			// type.
			this.myRankLabel.text = string.Format("{0}, {1}: {2}", this.myCurrentRanking, Locale.Text("남은 시간"), Singleton<DataManager>.Instance.commonData.pvpInfo.GetRemainTime(this.pvpType));
		}
	}

	private void UpdateButton()
	{
		if(this.enter == false)
		{
			// 숙련자 대회는 클리어 스테이지 3000 이상
			if(this.pvpType == Server20.ePvPType.ExpertDaily)
			{
				// Brackets go by highest cleared stage: a player at stage 300 may enter only the
				// intermediate daily contest, and one at 299 only the beginner one. Normal and
				// Season are not restricted here.
				if(Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() >= 3000)
				{
					searchButton.isEnabled = true;
				}
				else
				{
					searchButton.isEnabled = false;
				}
			}
			else if(this.pvpType == Server20.ePvPType.IntermediateDaily)
			{
				// 중급자 대회는 클리어 스테이지 300 이상 3000 미만
				if(Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() >= 300	 && Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() < 3000)
				{
					searchButton.isEnabled = true;
				}
				else
				{
					searchButton.isEnabled = false;
				}
			}
			else if(this.pvpType == Server20.ePvPType.BeginnerDaily)
			{
				// 초보자 대회는 클리어 스테이지 300 미만
				if(Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() < 300)
				{
					searchButton.isEnabled = true;
				}
				else
				{
					searchButton.isEnabled = false;
				}
			}
		}
	}

	public void OnClick_Help()
	{
		SoundManager.PlayButtonClick();
		string info = string.Empty;
		switch(this.pvpType)
		{
			case Server20.ePvPType.Normal:
				info = string.Format(Locale.Text("일반 PvP 모드로 참여 제한이 없으며, 승리 시 {0}{1}를 획득 할 수 있습니다."), 50, Util.GetAssetString(Server20.eAssetType.Gold));
				break;

			case Server20.ePvPType.Season:
				info = Locale.Text("시즌 PvP 모드로 참여 제한이 없으며, 7일간의 시즌 종료 후 순위에 따른 보상이 메일로 자동 지급됩니다.");
				break;

			case Server20.ePvPType.BeginnerDaily:
				info = Locale.Text("초보자 PvP 모드로 최대 클리어 스테이지 기록이 300 스테이지 미만자만 참여가능하며, 24시간 동안 진행됩니다. 순위에 따른 보상은 메일로 자동 지급됩니다.");
				break;

			case Server20.ePvPType.IntermediateDaily:
				info = Locale.Text("중수 PvP 모드로 최대 클리어 스테이지 기록이 300~3000 스테이지 미만자만 참여가능하며, 24시간 동안 진행됩니다. 순위에 따른 보상은 메일로 자동 지급됩니다.");
				break;

			case Server20.ePvPType.ExpertDaily:
				info = Locale.Text("숙련자 PvP 모드로 최대 클리어 스테이지 기록이 3000 스테이지 이상자만 참여가능하며, 24시간 동안 진행됩니다. 순위에 따른 보상은 메일로 자동 지급됩니다.");
				break;
		}

		SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, info);
	}

	// 내 PvP 정보 갱신
	public void OnClick_Refresh()
	{
		SoundManager.PlayButtonClick();
		// Disables the refresh button of every row, not just this one.
		this.pvpMenu.SetRefreshButtonEnable(false);

		Singleton<DataManager>.Instance.commonData.pvpInfo.UpdatePvPInfo();
		
		// The reply arrives in OnResult as GetMyPvPInfo.
		SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.GetMyPvPInfo);
	}

	public void SetRefreshButtonEnable(bool enable)
	{
		this.refreshButton.isEnabled = enable;
	}

	// 대결 상대 검색
	public void OnClick_SearchPvP()
	{
		// 숙련자 대회
		if(this.pvpType == Server20.ePvPType.ExpertDaily)
		{
			// The same brackets as UpdateButton are checked again, so a click is ignored even if
			// the button state has not been refreshed yet.
			if(Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() < 3000)
			{
				return;
			}
		}
		// 중급자 대회
		else if(this.pvpType == Server20.ePvPType.IntermediateDaily)
		{
			if(Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() < 300 
			|| Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() >= 3000)
			{
				return;
			}
		}
		// 초보자 대회
		else if(this.pvpType == Server20.ePvPType.BeginnerDaily)
		{
			if(Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() >= 300)
			{
				return;
			}
		}

		if(this.enter == true)
		{
			return;
		}

		// The click sound plays only once the bracket and entry checks have passed.
		SoundManager.PlayButtonClick();

		if(Singleton<DataManager>.Instance.userData.IsSettingNickname() == true)
		{
			if(Singleton<DataManager>.Instance.IsEnoughAsset(Server20.eAssetType.PvPTicket))
			{
				// The row is marked as entered and the search buttons are turned off before the
				// request is sent; they stay off until the reply arrives.
				this.enter = true;
				SingletonMono_Destroyable<PvPUI>.Instance.pvp.SetButtonEnable(false);
				
				Server20.RequestSearchPvPClass request 	= new Server20.RequestSearchPvPClass();
				request.userID 		= Singleton<DataManager>.Instance.GetUserID();
				request.pvpType 	= this.pvpType;
				
				SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.SearchPvP, request.ToJson());
			}
			else
			{
				// Without a ticket, the shortage box asks for one PvP ticket.
				SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, Server20.eAssetType.PvPTicket, 1);
			}
		}
		else
		{
			SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SettingUserInfo);
		}
	}

	public void OnResult(eServerAPIType apiType, eServerResult result, object data)
	{
		if(apiType == eServerAPIType.SearchPvP)
		{
            if (result == eServerResult.Success)
            {
                Server20.SearchPvPResultClass pvpResult = (Server20.SearchPvPResultClass)data;

                Singleton<DataManager>.Instance.SetOtherUserData(pvpResult.opponent);
                // On success the opponent becomes DataManager's other user and the match starts.
                // The DPS state is cleared for PvP, and the menus switch to the hero DPS view with
                // main-menu input disabled.
                SingletonMono_Destroyable<GameManager>.Instance.StartPvP(this.pvpType, pvpResult);
                SingletonMono_Destroyable<DPSManager>.Instance.DoClear(eGameType.PvP);
                SingletonMono_Destroyable<MainMenu>.Instance.ShowMenu(eMainManu.Hero);
                SingletonMono_Destroyable<MainMenu>.Instance.SetEnable(false);
                SingletonMono_Destroyable<HeroUI>.Instance.ShowMenu(eHeroMenu.DPS);
            }
            else
            {
                SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Locale.Text("내 점수가 너무 높거나 낮아 적당한 PvP 상대를 찾지 못했습니다."));
                // Turning the buttons back on also clears enter, which allows another search.
                SingletonMono_Destroyable<PvPUI>.Instance.pvp.SetButtonEnable(true);
            }
        }
		// 서버에서 내 PvP 정보를 가져왔따.
		else if(apiType == eServerAPIType.GetMyPvPInfo)
		{
			if(result == eServerResult.Success)
			{
				Server20.MyPvPInfoClass myPvPInfo = (Server20.MyPvPInfoClass)data;

				Singleton<DataManager>.Instance.userData.userSaveData.myPvPInfo = myPvPInfo;
				// The saved PvP info is replaced and the label is redrawn at once, rather than
				// waiting for the next 60-frame refresh.
				UpdateInfo();

				// 5초동안 조회 기회 블락.
				Invoke("EnableRefreshButton", 5.0f);
			}
		}
	}

	void EnableRefreshButton()
	{
		this.pvpMenu.SetRefreshButtonEnable(true);
	}

	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
		if(messageBoxType == eMessageBoxType.SettingUserInfo)
		{
			if(result == eMessageBoxResult.Confirm)
			{
				// A toast confirms that entry is now possible once the nickname box returns
				// Confirm; results from other boxes are ignored.
				SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("PvP 참여가 가능합니다."));
			}
		}
	}

	public void SetButtonEnable(bool enable)
	{
		// After this call, enter is always the inverse of enable.
		this.searchButton.isEnabled = enable;
		if(enable == true)
		{
			this.enter = false;
		}
		else
		{
			this.enter = true;
		}
	}
}
