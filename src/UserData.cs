/*
 * Holds one player's saved game state as a set of sub-data objects and syncs it with the server
 * through WWWManager. The parameterless constructor builds empty sub-objects and requests
 * LoadUserData; OnResult then fills them through SaveData.JsonToData and sets
 * initLoadUserDataResult, which gates every later save. The other constructor fills the same
 * objects from an already fetched SaveDataClass without calling LoadData. Between load and save,
 * game code changes userSaveData through the stage, asset, slot-expansion and mail methods. It
 * also reads derived values, such as rebirth points, expansion costs and drop rates, that are
 * computed from the stored stage levels.
 */
using UnityEngine;
using LitJson;
using Server20;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class UserData : iWWWResult {

	/// <summary>
	/// Init must run first so that the later OnResult has sub-objects to fill; the server reply
	/// arrives through OnResult, not here.
	/// </summary>
	public UserData () {
		Init();
		LoadData();
	}

	/// <summary>
	/// Fills from data already at hand. The false flag passed to JsonToData differs from the true
	/// used when the server reply arrives in OnResult.
	/// </summary>
	public UserData (SaveDataClass saveDataClass) {
		Init();
		saveData.JsonToData(this, saveDataClass, false);
	}

	/// <summary>
	/// Replaces every sub-data object with a fresh one, so any earlier contents are dropped;
	/// UserCharacterData receives this UserData.
	/// </summary>
	private void Init() {
		userSaveData = new UserSaveData();
		userCharacterData = new UserCharacterData(this);
		userInventoryData = new UserInventoryData();
		userStorageData = new UserStorageData();
		userRuneInventoryData = new UserRuneInventoryData();
		userArtifactData = new UserArtifactData();
		dungeonData = new DungeonData();
		questData = new QuestData();
		storeData = new StoreData();
		mailData = new MailData();
		archivementData = new ArchivementData();
		missionData = new MissionData();
		worldMapDungeonData = new WorldMapDungeonData();
		worldMapNPCData = new WorldMapNPCData();
		saveData = new SaveData();
	}

	/// <summary>
	/// Sends the player IDs plus client and device details as JSON to LoadUserData, with this
	/// object as the callback target for OnResult.
	/// </summary>
	public void LoadData() {
		RequestUserDataClass req = new RequestUserDataClass();
		req.userID = Singleton<DataManager>.Instance.GetUserID();
		req.userGID = Singleton<GPGSManager>.Instance.GetID();

		// 클라이언트 정보
		req.package = Global.PACKAGE;
		req.clientVersion = Global.CLIENT_VERSION;
		req.clientOS = Util.GetOS();
		req.clientOSDetail = SystemInfo.operatingSystem;

		req.deviceModel = SystemInfo.deviceModel.ToString();
		req.deviceType = SystemInfo.deviceType.ToString();
		req.graphicDeviceName = SystemInfo.graphicsDeviceName;

		SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.LoadUserData, req.ToJson());
	}

    /// <summary>
    /// Saves only when the initial server load is Done, the game has initialised, and DataManager's
    /// current UserData reports the prologue finished. Otherwise it returns silently and leaves
    /// saved unchanged.
    /// </summary>
    public void SaveData()
    {
        if (initLoadUserDataResult != eLoadingDataResult.Done)
            return;

		// 게임 Init가 정상 완료되면 저장
		if( GameManager.inited == false ) return;

		// 튜토리얼 완료 시 저장
		if( Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue() == false ) return;

        // saved stays false until OnResult sees a successful SaveUserData reply. Language and
        // device model are refreshed just before serialising, so the sent JSON carries current
        // values.
        saved = false;
        userSaveData.language = Singleton<Locale>.Instance.GetCurrentSupportLanguage().ToString();
        userSaveData.useDeviceModel = SystemInfo.deviceModel.ToString();
        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.SaveUserData, saveData.ToJson(this));
    }

	/// <summary>
	/// Forwards to the sub-objects' own Update and refreshes both ticket assets; it does not save.
	/// </summary>
	public void Update() {
		userSaveData.Update();
		questData.Update();
		dungeonData.Update();
		mailData.Update();
		userSaveData.UpdateTicket(eAssetType.DungeonTicket);
		userSaveData.UpdateTicket(eAssetType.PvPTicket);
	}

	/// <summary>
	/// Achievements fire only on the exact levels 10, 50, 100, 300 and 500. The current level is
	/// always set, while maxStageLevel and realMaxStageLevel only rise here. A new real maximum
	/// bumps newStageClearCount, which a successful save resets. It also adds ClearBossStage on
	/// multiples of 500, reports the leaderboard score, and sends a StageClear event on multiples
	/// of 20. For example, a first clear of 40 sends eventValue 40, while 41 sends nothing.
	/// </summary>
	public void SetClearedStageLevel(int stageLevel) {
		switch(stageLevel) {
			case 10 : Singleton<GPGSManager>.Instance.ReportArchivement(eArchivementType.STAGE_CLEAR_10);
				break;
			case 50 : Singleton<GPGSManager>.Instance.ReportArchivement(eArchivementType.STAGE_CLEAR_50);
				break;
			case 100 : Singleton<GPGSManager>.Instance.ReportArchivement(eArchivementType.STAGE_CLEAR_100);
				break;
			case 300 : Singleton<GPGSManager>.Instance.ReportArchivement(eArchivementType.STAGE_CLEAR_300);
				break;
			case 500 : Singleton<GPGSManager>.Instance.ReportArchivement(eArchivementType.STAGE_CLEAR_500);
				break;
		}
		userSaveData.currentStageLevel = stageLevel;
		// Clearing level 30 or higher while the StageClear mission is active hides the guide arrow
		// and completes the mission.
		if(stageLevel >= 30 && SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.StageClear) {
			SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
			SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission(true);
		}

		if(stageLevel > userSaveData.maxStageLevel)
			userSaveData.maxStageLevel = stageLevel;

		if(stageLevel > userSaveData.realMaxStageLevel) {
			userSaveData.realMaxStageLevel = stageLevel;
			userSaveData.newStageClearCount++;
			archivementData.IncreaseCount(eArchivementID.ClearStage, 1);

			if(stageLevel % 500 == 0) archivementData.IncreaseCount(eArchivementID.ClearBossStage, 1);

			Singleton<GPGSManager>.Instance.ReportScore(eLeaderBoardType.STAGE_CLEAR_RANKING, stageLevel);

			// 이벤트 - 스테이지 클리어
			if(userSaveData.realMaxStageLevel > 9 && userSaveData.realMaxStageLevel % 20 == 0) {
				RequestSendEventInfo req = new RequestSendEventInfo();
				req.userID = Singleton<DataManager>.Instance.GetUserID();
				req.eventType = eEventType.StageClear;
				req.eventValue = stageLevel;

				SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.SendEventInfo, req.ToJson());
			}
		}		
	}

	/// <summary>
	/// realMaxStageLevel can only grow, while maxStageLevel and currentStageLevel are set directly
	/// and may end up below it.
	/// </summary>
	public void ResetRealMaxStageLevel(int stageLevel) {
		if(userSaveData.realMaxStageLevel < stageLevel) userSaveData.realMaxStageLevel = stageLevel;
		userSaveData.maxStageLevel = userSaveData.currentStageLevel = stageLevel;
	}

	/// <summary>
	/// Only maxStageLevel goes back to 1; realMaxStageLevel and currentStageLevel keep their
	/// values.
	/// </summary>
	public void ResetMaxStageLevel() {
		userSaveData.maxStageLevel = 1;
	}
	
	public int GetClearedMaxStageLevel() {
		return userSaveData.maxStageLevel;
	}

	public int GetClearedRealMaxStageLevel() {
		return userSaveData.realMaxStageLevel;
	}

	public int GetCurrentStageLevel() {
		return userSaveData.currentStageLevel;
	}

	/// <summary>
	/// Tickets are clamped between 0 and twice GetMaxTicketCount, going through float Mathf.Clamp
	/// and back to long. Other assets add the amount directly. A negative total, including one that
	/// wraps past long.MaxValue, is replaced by long.MaxValue.
	/// </summary>
	public void UpdateAsset(Server20.eAssetType assetType, long amount) {
		switch(assetType) {
		case eAssetType.DungeonTicket:
		case eAssetType.PvPTicket:
			userSaveData.asset[(int)assetType] = Util.ToLong(Mathf.Clamp(userSaveData.asset[(int)assetType] + amount, 0f, userSaveData.GetMaxTicketCount(assetType) * 2));
			break;
		default :
			amount += userSaveData.asset[(int)assetType];
			if(amount < 0 || amount >= long.MaxValue) amount = long.MaxValue;
			userSaveData.asset[(int)assetType] = amount;
			break;
		}
	}

	/// <summary>
	/// Returns half the stored number for every asset type; for example, a stored 10 reads as 5.
	/// </summary>
	public long GetAssetAmount(Server20.eAssetType assetType) {
		return userSaveData.asset[(int)assetType] / 2;
	}

	public int GetExpandedArtifactRowCount() {
		return userSaveData.expandedArtifactRow;
	}

	public void IncreaseArtifactRowCount() {
		userSaveData.expandedArtifactRow++;
	}
	
	public int GetExpandedRuneInventoryColCount() {
		return userSaveData.expandedRuneInventoryCol;
	}

	public void IncreaseRuneInventoryCol() {
		userSaveData.expandedRuneInventoryCol++;
	}

	public int GetExpandedInventoryRowCount() {
		return userSaveData.expandedInventoryRow;
	}

	public void IncreaseInventoryRowCount() {
		userSaveData.expandedInventoryRow++;
	}
	
	public int GetExpandedStorageRowCount() {
		return userSaveData.expandedStorageRow;
	}

	public void IncreaseStorageRowCount() {
		userSaveData.expandedStorageRow++;
	}

	public List<MailInfo> GetMailList() {
		return mailData.GetSortedMailList();
	}
	
	public void DeleteMail(MailInfo mail) {
		mailData.mailList.Remove(mail);
	}

	/// <summary>
	/// remainTime is now plus day × 86400 seconds, so by default the mail is kept for 7 days; the
	/// mail alarm is flagged as new.
	/// </summary>
	public void AddMail(MailInfo mail, int day = 7) {
		mail.remainTime = Util.GetAddTime(86400 * day);
		mailData.mailList.Add(mail);

		SingletonMono_Destroyable<AlramManager>.Instance.SetShowNew(eAlramType.Mail);
	}
	
	public string GetNickName() {
		return userSaveData.nickName;
	}
	
	public void SetLastSaveTime() {
		userSaveData.lastSaveTime = Util.Now();
	}
	
	public string GetLastSaveTime() {
		return userSaveData.lastSaveTime;
	}

	/// <summary>
	/// Reads the max stage from DataManager's current UserData, which need not be this instance;
	/// level 30 or higher allows rebirth.
	/// </summary>
	public bool CanRebirth() {
        if (Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel() >= 30)
            return true;
        
        return false;
		
	}

	/// <summary>
	/// Raises the current stage to the power 1.3, rounds it, then adds 1. For example, stage 100
	/// gives round(398.1) + 1 = 399, and stage 0 gives 1.
	/// </summary>
	public int GetAmountRebirthPoint() {
		return Mathf.RoundToInt(Mathf.Pow((float)GetCurrentStageLevel(), 1.3f)) + 1;
	}

	/// <summary>
	/// Costs a flat 5 below max stage 100, then 5 plus round((max/20)^1.1). For example, 100 gives
	/// 5 + 6 = 11 and 200 gives 5 + 13 = 18.
	/// </summary>
	public int GetAmountJewelForDoubleRebirthPoint() {
		if (GetClearedMaxStageLevel() < 100)
			return 5;
		else
			return 5 + Mathf.RoundToInt(Mathf.Pow(GetClearedMaxStageLevel() / 20f, 1.1f));
	}
	
	/// <summary>
	/// A failed load sets Error and shows the connection popup, so SaveData stays blocked. A failed
	/// save only shows a toast and leaves saved false, so IsFinishedSave keeps returning false.
	/// </summary>
	public void OnResult (eServerAPIType apiType, eServerResult result, object data) {
		if(apiType == eServerAPIType.LoadUserData) {
			if(result == eServerResult.Success) {
				saveData.JsonToData(this, data, true);
                
				Debug.Log("Load Data");
                initLoadUserDataResult = eLoadingDataResult.Done;
			}
            else {
                initLoadUserDataResult = eLoadingDataResult.Error;
                SingletonMono_Destroyable<SystemPopupManager>.Instance.Show(eSystemPopupType.ErrorConnectToServer, string.Empty, string.Empty, string.Empty, string.Empty);
            }
		}
        else if(apiType == eServerAPIType.SaveUserData){
			if(result == eServerResult.Success) {
				userSaveData.newStageClearCount = 0;
				saved = true;
				Debug.Log("Saved Data");
			}
			else {
				SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.NormalMessage, Locale.Text("게임을 저장하지 못했습니다.\r\n인터넷 연결을 확인하세요."), string.Empty);
			}
		}
	}

	public string GetPortrait() {
		return Util.GetPortrait(userSaveData.portraitIndex);
	}

	/// <summary>
	/// For multibyte languages the win and loss counts sit directly before their unit words; other
	/// languages put a space between them.
	/// </summary>
	public string GetTotalBattleRecord() {
		if(DataManager.IsMultibyteLanguage()) return string.Format("{0}: {1}{2} {3}{4}   {5}: {6}%", Locale.Text("총 전적"), userSaveData.myPvPInfo.totalBattleWin, Locale.Text("승"), userSaveData.myPvPInfo.totalBattleLose, Locale.Text("패"), Locale.Text("승률"), userSaveData.GetWinRate());
		else return string.Format("{0}: {1} {2} {3} {4}   {5}: {6}%", Locale.Text("총 전적"), userSaveData.myPvPInfo.totalBattleWin, Locale.Text("승"), userSaveData.myPvPInfo.totalBattleLose, Locale.Text("패"), Locale.Text("승률"), userSaveData.GetWinRate());
	}

	/// <summary>
	/// Sums every character allocated in any formation; an empty list gives 0.
	/// </summary>
	public long GetTotalBattlePower() {
		long totalBattlePower = 0;

		List<UserCharacterInfo> charInfoList = userCharacterData.GetAllocatedCharacterList(eFormationType.All);
		for(int i = 0; i < charInfoList.Count; i++) {
			UserCharacterInfo charInfo = charInfoList[i];
			totalBattlePower  += charInfo.GetTotalBattlePower();
		}

		return totalBattlePower;
	}

	public string GetBadgeIcon() {
		return Util.GetRankIcon(userSaveData.badgeLevel);
	}

	public string GetBadgeName() {
		return Util.GetRankName(userSaveData.badgeLevel);
	}

	public bool IsSettingNickname() {
		return userSaveData.settingNickname;
	}

	/// <summary>
	/// Costs 200 per step for columns 0 to 3, then 1000 from 4 on.
	/// </summary>
	public int GetAmountForExpandRuneSlot() {
		if(userSaveData.expandedRuneInventoryCol == 0) return 200;
		else if(userSaveData.expandedRuneInventoryCol == 1) return 400;
		else if(userSaveData.expandedRuneInventoryCol == 2) return 600;
		else if(userSaveData.expandedRuneInventoryCol == 3) return 800;
		else return 1000;
	}

	/// <summary>
	/// Costs 100, 200, 400, 600 and 800 for rows 0 through 4, then 1000 for any higher count; the
	/// artifact cost below uses the same table.
	/// </summary>
	public int GetAmountForExpandInventorySlot() {
		if(userSaveData.expandedInventoryRow == 0) return 100;
		else if(userSaveData.expandedInventoryRow == 1) return 200;
		else if(userSaveData.expandedInventoryRow == 2) return 400;
		else if(userSaveData.expandedInventoryRow == 3) return 600;
		else if(userSaveData.expandedInventoryRow == 4) return 800;
		else return 1000;
	}

	/// <summary>
	/// Costs 400, 600 and 800 for rows 0 to 2, then 1000.
	/// </summary>
	public int GetAmountForExpandStorageSlot() {
		if(userSaveData.expandedStorageRow == 0) return 400;
		else if(userSaveData.expandedStorageRow == 1) return 600;
		else if(userSaveData.expandedStorageRow == 2) return 800;
		else return 1000;
	}

	public int GetAmountForExpandArtifactSlot() {
		if(userSaveData.expandedArtifactRow == 0) return 100;
		else if(userSaveData.expandedArtifactRow == 1) return 200;
		else if(userSaveData.expandedArtifactRow == 2) return 400;
		else if(userSaveData.expandedArtifactRow == 3) return 600;
		else if(userSaveData.expandedArtifactRow == 4) return 800;
		else return 1000;
	}

	public bool IsFinishedSave() {
		return saved;
	}

	/// <summary>
	/// Uses realMaxStageLevel, so resetting maxStageLevel does not restore the 0.25 rate once 100
	/// has been reached.
	/// </summary>
	public float GetItemDropRate () {
		if(GetClearedRealMaxStageLevel() < 100)
			return 0.25f;
		else
			return 0.05f;
	}

	/// <summary>
	/// Computes 0.4 plus current stage / 500, clamped to 0.4–0.6. For example, stage 50 gives 0.5,
	/// and stage 100 or above gives 0.6.
	/// </summary>
	public float GetMaterialDropRate() {
		int restStage = GetCurrentStageLevel();
		float restStageRate = Mathf.Clamp(0.4f + restStage / 500f, 0.4f, 0.6f);
		return restStageRate;
	}

	/// <summary>
	/// Each rate is log2 of the current stage, scaled and clamped. At stage 1024 (log2 = 10), B is
	/// 0.07, A is 0.001 and S is 0.0001. Stage 0 gives a negative-infinite log, which is clamped to
	/// 0, and B stays 0 up to stage 8. Qualities other than B, A and S get 1.
	/// </summary>
	public float GetItemDropQualityRate(eItemQuality quality) {
		int restStage = GetCurrentStageLevel();
		
		switch(quality) {
		case eItemQuality.B : return Mathf.Clamp((Mathf.Log((float)restStage, 2f) * 0.01f - 0.03f), 0.0f, 0.3f);
		case eItemQuality.A : return Mathf.Clamp((Mathf.Log((float)restStage, 2f) * 0.01f * 0.01f), 0.0f, 0.1f);
		case eItemQuality.S : return Mathf.Clamp((Mathf.Log((float)restStage, 2f) * 0.001f * 0.01f), 0.0f, 0.01f);
		}
		
		return 1.0f;
	}

	public float GetItemDropQualityPercentage(eItemQuality quality) {
		return GetItemDropQualityRate(quality) * 100f;
	}

	/// <summary>
	/// An empty lastSaveTime yields 0. Otherwise it returns the minutes since that time, clamped to
	/// 0–1440, which is one day.
	/// </summary>
	public int GetDiffMinRelogin() {
		if(userSaveData.lastSaveTime == string.Empty) return 0;
		RemainTimeInfo remainTime = Util.GetRemainTimeMinInfo(Util.GetDiffSec(Util.Now(), userSaveData.lastSaveTime));
		return Mathf.Clamp((int)remainTime.min, 0, 1440);
	}

	/// <summary>
	/// Charges 5 jewels per added hour, times the new total hours clamped to 1–4. For example, a
	/// total of 1 plus 2 hours costs 5 × 3 × 2 = 30.
	/// </summary>
	public int GetJewelAmountForAutoLevelUp(int increaseHour) {
		return 5 * Mathf.Clamp(userSaveData.autoLevelUpTotalHour + increaseHour, 1, 4) * increaseHour;
	}

	/// <summary>
	/// Keeps the total within 1–4, the same range used as the multiplier in
	/// GetJewelAmountForAutoLevelUp.
	/// </summary>
	public void IncreaseAutoLevelUpHour(int increaseHour) {
		userSaveData.autoLevelUpTotalHour = Mathf.Clamp(userSaveData.autoLevelUpTotalHour + increaseHour, 1, 4);
	}

	public int GetLevelUpPower() {
		return userSaveData.levelUpPower;
	}

	public void IncreaseLevelUpPower() {
		userSaveData.levelUpPower++;
	}

	/// <summary>
	/// The UserData that DataManager currently holds reports its own flag, and so does any instance
	/// while DataManager holds none. Any other instance always reports true.
	/// </summary>
	public bool IsFinishedShowPrologue() {
		//  로컬 데이터 로딩중에는 DataManager.userData가 존재하지 않으므로 기본값 true로
		if(Singleton<DataManager>.Instance.userData == null) return userSaveData.showPrologue;

		// 서버 데이터 로딩 전에는 기본값 true, 로딩 된 이후에만 false 가능
		if(Singleton<DataManager>.Instance.userData == this) return userSaveData.showPrologue;
		else return true;
	}

	public void SetFinishedShowPrologue () {
		userSaveData.showPrologue = true;
	}

	public int GetRespectCount () {
		return userSaveData.respectCount;
	}

	/// <summary>
	/// Divides respectCount by 3000 and caps the result at 3. For example, 1500 gives 0.5, and 9000
	/// or more gives 3.
	/// </summary>
	public float GetAddWorldDungeonDropRate () {
		return Mathf.Clamp (userSaveData.respectCount / 3000f, 0, 3f);
	}

	public UserSaveData userSaveData;
	public UserCharacterData userCharacterData;
	public UserInventoryData userInventoryData;
	public UserStorageData userStorageData;
	public UserRuneInventoryData userRuneInventoryData;
	public UserArtifactData userArtifactData;
	public QuestData questData;
	public DungeonData dungeonData;
	public StoreData storeData;
	public MailData mailData;
	public ArchivementData archivementData;
	public MissionData missionData;
	public WorldMapDungeonData worldMapDungeonData;
	public WorldMapNPCData worldMapNPCData;
	/// <summary>
	/// Starts as InProgress; OnResult sets it to Done or Error, and SaveData sends nothing until it
	/// is Done.
	/// </summary>
	public eLoadingDataResult initLoadUserDataResult = eLoadingDataResult.InProgress;
	
	private SaveData saveData;
	
	/// <summary>
	/// Set to false when a save is sent and to true only on a successful reply.
	/// </summary>
	private bool saved = false;
	private long amount;
}
