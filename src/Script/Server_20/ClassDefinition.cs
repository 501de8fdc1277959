/*
 * Declares the data shapes exchanged with the game server and kept in saves, serialized by JsonFx,
 * which maps JSON keys to public fields by name. Most classes are plain fields, and the request
 * types add a ToJson that serializes the whole object. A few hold logic. ArmyUserDataClass turns a
 * stored load time into a one-day refresh countdown. SaveDataClass parses its per-section JSON
 * strings into typed arrays through SetJsonToData. UserSaveDataOrgClass.SetData copies a
 * UserSaveDataClass into plain types.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Server20
{
    #region ####  common class  ####
    /// <summary>
    /// Summary of one account as listed by the server; its character data is held as a JSON string,
    /// not as parsed objects.
    /// </summary>
    public class AccountInfoClass
	{
		public string userID = null;
		public string nickname = null;
        public int portrait = 0;
        public string userCharacterData = null;
	}
	
	public class AccountListClass
	{
		public AccountInfoClass[] accountList;
	}

    /// <summary>
    /// Holds a list of other players plus the time it was loaded, and reports how much of a one-day
    /// wait is left before the list may be reloaded.
    /// </summary>
    public class ArmyUserDataClass
    {
        /// <summary>
        /// Empty means no list has been loaded yet, which GetRemainSec treats as nothing left to
        /// wait.
        /// </summary>
        public string loadedStageUserDataTime = string.Empty;
        public ArmyUserInfoClass[] armyUserList;

        const long ONE_DAY_SEC = 60 * 60 * 24;

        /// <summary>
        /// Serializes the whole object, so the stored load time travels with the list.
        /// </summary>
        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }

        /// <summary>
        /// Subtracts the seconds elapsed since the load from one day and clamps at zero. Loaded 20
        /// hours ago gives 86400 - 72000 = 14400; loaded 30 hours ago gives 0.
        /// </summary>
        long GetRemainSec()
        {
            if(loadedStageUserDataTime == string.Empty)
            {
                return 0;
            }
            long diffSec = Util.GetDiffSec(Util.Now(), loadedStageUserDataTime);
            long remainSec = ONE_DAY_SEC - diffSec;
            if(remainSec > 0)
            {
                return remainSec;
            }
            return 0;
        }

        /// <summary>
        /// Shows only the largest non-zero unit, so 14400 seconds reads as 4h when the time info
        /// splits it into 4 hours.
        /// </summary>
        public string GetRemainTime()
        {
            RemainTimeInfo remainTimeInfo = Util.GetRemainTimeInfo(GetRemainSec());
            if (remainTimeInfo.hour > 0)
            {
                return string.Format("{0}h", remainTimeInfo.hour);
            }
            else if (remainTimeInfo.min > 0)
            {
                return string.Format("{0}m", remainTimeInfo.min);
            }
            else if (remainTimeInfo.sec > 0)
            {
                return string.Format("{0}s", remainTimeInfo.sec);
            }
            else
            {
                // Reached only when the time info is all zero, which GetRemainSec yields once the
                // day has passed or no load time is stored.
                return string.Format("{0}h", 23);
            }
        }

        /// <summary>
        /// Fraction of the day already passed: 14400 seconds left gives 1 - 0.1667 ≈ 0.83, and
        /// nothing left gives 1.
        /// </summary>
        public float GetRemainProgress()
        {
            return 1f - Mathf.Clamp(GetRemainSec() / (float)ONE_DAY_SEC, 0f, 1f);
        }


        /// <summary>
        /// True only when no time remains, that is, when no load time is stored or at least one day
        /// has passed since it.
        /// </summary>
        public bool CanUpdate()
        {
            return GetRemainProgress() == 1f ? true : false;
        }
    }

    public class ArmyUserInfoClass
	{
		public int userNo;
		public string userID;
		public string nickname;
        public int portrait;
        public int realMaxStage;
        public int stage;
        public int badgeLevel;
        public int clearedStageCount;
        public string getDate;
    }

    public class ArmyUserUpdateDataClass
    {
        /// <summary>
        /// Each entry carries only a user number and a stage.
        /// </summary>
        public ArmyUserUpdateInfoClass[] armyUserList;

        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class ArmyUserUpdateInfoClass
    {
        public int userNo;
        public int stage;
    }

    public class AssetInfoClass
	{
		public eAssetType assetType;
        public eItemID itemID;
        public eItemQuality itemQuility;
        public int reinforce;
        /// <summary>
        /// A new entry starts at one unit unless amount is set.
        /// </summary>
        public long amount = 1;
	}

	public class BattleLogInfoClass
	{
		public ePvPType pvpType;
		public string opponentID;
		public string nickname;
        public int portraitIndex;
		public eBattleResult result;
		public string date;
	}
	
	public class BattleLogDataClass
	{
		public BattleLogInfoClass[] battleLogList;

		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    // user class
    public class SeasonBestUserClass
    {
        public string userID;       
        public string nickname;
        public int portrait; 
    }

	/// <summary>
	/// Server reply to a connection check. The message strings start empty rather than null, so
	/// callers can compare them with string.Empty.
	/// </summary>
	public class CheckConnectClass
	{
        public eSystemPopupType systemPopup;
        public int systemPopupID;

        public string systemMessageTitle = string.Empty;
        public string systemMessageContent = string.Empty;
        public string systemMessageButton = string.Empty;

        public Version serverVersion;
		public MailInfoClass[] mailList;
        public string finishTime = string.Empty;

        public int respectCount;
        public string appleAppID = string.Empty;

        public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    // for unity iap
    public class UnityReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    public class GooglePlayPayload
    {
        /// <summary>
        /// json stays a raw string here, so its contents need a separate parse.
        /// </summary>
        public string json;
        public string signature;
    }

    public class GooglePayloadJson
    {
        public string orderId;
        public string packageName;
        public string productId;
        public long purchaseTime;
        public int purchaseState;
        public string purchaseToken;
    }

    /// <summary>
    /// Compile-time constants, so their values are baked into every place that reads them.
    /// </summary>
    public class CommonDefinition
	{
		public const int PVP_WIN_RATING = 5;
		public const int PVP_LOSE_RATING = 3;
		public const int PVP_WIN_HORNOR_POINT = 3;
		public const int PVP_LOSE_HORNOR_POINT = 2;

		public const int MAX_RUNE_COL_COUNT = 6;

		public const int MAX_INVENTORY_ROW_COUNT = 13;
		public const int MAX_STORAGE_ROW_COUNT = 10;
        public const int MAX_ARTIFACT_ROW_COUNT = 9;

        public const int LITE_DAILY_JEWEL_PACKAGE_AMOUNT = 200;
        public const int LITE_DAILY_HONOR_PACKAGE_AMOUNT = 10;

        public const int DAILY_JEWEL_PACKAGE_AMOUNT = 400;
		public const int DAILY_HONOR_PACKAGE_AMOUNT = 20;

        public const int NORMAL_PVP_WIN_GOLD_AMOUNT = 50;

		public const int BLESSING_JEWEL_SUCCESS_RATE = 3;	// 1/3

		public const int HONOR_POINT_AMOUNT_FOR_RESPECT = 10;

		public const int STARTER_PACKAGE_A_JEWEL_AMOUNT = 1000;
		public const int STARTER_PACKAGE_B_JEWEL_AMOUNT = 4000;

		public const int CHANGE_STAGE_OTHER_USER_FEE = 200;
		public const int CHANGE_NICKNAME_FEE = 500;

    }

	public class CouponResultClass
	{
		public eCouponResult result;
        public int couponType;
	}

	public class DungeonInfoClass
	{
		/// <summary>
		/// A new entry starts with maxClearLevel 1, not 0.
		/// </summary>
		public int maxClearLevel = 1;
	}

    public class EventDataClass
    {
        public EventInfoClass[] eventInfoList;
    }

    /// <summary>
    /// Event entry whose fields are all repeated in RequestSendEventInfo.
    /// </summary>
    public class EventInfoClass
	{
		public int eventNo;
		public int slotIndex;
		public eEventType eventType;
		public int eventValue;
		public eEventResult eventResult;
		public eItemID itemID;
        public eItemQuality itemQuality;
        public string userID = string.Empty;
        public string userNickName = string.Empty;
        public string addData = string.Empty;	// for change badge level

        public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    /// <summary>
    /// Holds a fixed array of five longs, allocated together with the object.
    /// </summary>
    public class I1
    {
        public long[] a = new long[5];
    }

    public class ItemInfoClass
    {
        /// <summary>
        /// Created together with the item, so a freshly built ItemInfoClass never has a null i1 or
        /// a null array.
        /// </summary>
        public I1 i1 = new I1();
    }

    public class LoadAccountDataClass
	{
		public string userID;
		public string userGID;
        public string package;
		public string nickName;
		public int portraitIndex;
        public int realMaxWaveLevel; 
		public eSystemOS os;
		public string osDetail;
		public string deviceModel;
        public string deviceType;
        public Version clientVersion;
		/// <summary>
		/// block and needToReLogin are status flags kept on each listed account.
		/// </summary>
		public bool block;
		public bool needToReLogin;

		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}
	
	public class LoadDeviceData
	{
		public LoadAccountDataClass[] accountList;

		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

	// mail data.
	public class MailInfoClass
	{
		public string title = string.Empty;
		/// <summary>
		/// The list is created up front, so a new mail has an empty asset list rather than a null
		/// one.
		/// </summary>
		public System.Collections.Generic.List<AssetInfoClass> assetList = new System.Collections.Generic.List<AssetInfoClass>();
		public string remainTime;
	}

	public class MissionInfoClass
	{
		public bool completed = false;
		public bool getReward = false;
	}

    /// <summary>
    /// Win and loss totals plus three arrays of five slots each for rating, ranking and grade. The
    /// grade entries start at the enum's default value.
    /// </summary>
    public class MyPvPInfoClass
    {
        public int totalBattleWin = 0;
        public int totalBattleLose = 0;

        public int[] rating = new int[5] { 0,0,0,0,0 };
        public int[] ranking = new int[5] { 0,0,0,0,0 };
        public eRankGrade[] grade = new eRankGrade[5];
    }

    public class PvPInfoClass
    {
        /// <summary>
        /// Four slots each for season count and finish date; the dates start as null strings.
        /// </summary>
        public int[] seasonCount = new int[4];
        public string[] seasonFinishDate = new string[4];
    }

    public class PvPRewardAsset
    {
        public int tier;
        /// <summary>
        /// Two reward slots, with asset and amount arrays of the same length.
        /// </summary>
        public eAssetType[] asset = new eAssetType[2];
        public int[] amount = { 0, 0 };
    }

    public class PvPRewardRanking
    {
        /// <summary>
        /// Six entries that start null, so an unfilled slot must be checked before its tier or
        /// amounts are read.
        /// </summary>
        public PvPRewardAsset[] rewardItem = { null, null, null, null, null, null };
    }

    public class PvPRewardInfoClass
    {
        /// <summary>
        /// Four ranking groups, each null until set.
        /// </summary>
        public PvPRewardRanking[] rankingList = { null, null, null, null };
    }

    public class RankingDataClass
    {
        /// <summary>
        /// myRanking is held apart from the rankingList array.
        /// </summary>
        public RankingInfoClass	myRanking;
		public RankingInfoClass[] rankingList;
	}

	public class RankingInfoClass
	{
		public string userID;

        public ePvPType pvpType;
		public string nickName;
		public int portraitIndex;

		public int ranking;
		public int rating;
        public eRankGrade rankGrade;
    }
    
    public class RequestAccountListClass
	{
        public string package;
        public string userID;
		public string userGID;
		public eSystemOS clientOS;

		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    public class RequestArmyUserClearedStageDataClass
    {
        public string userID;
        /// <summary>
        /// One entry per other user, pairing a user number with a cleared stage.
        /// </summary>
        public RequestArmyUserClearedStageInfoClass[] otherUsers;

        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestArmyUserClearedStageInfoClass
    {
        public int userNo;
        public int clearedStage;
    }

    public class RequestBattleLogClass
	{
		public string userID;
		public eBattleLogType logType;

		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    public class RequestBillingClass
    {
        public string package;
        public string userID;
        public Version clientVersion;
        public eSystemOS clientOS;

		/// <summary>
		/// Besides the purchase identifiers, the request carries validation and purchase outcomes,
		/// so one object describes both the receipt and its result.
		/// </summary>
		public eValidateResult validateResult ;
        public ePurchaseResult purchasedResult;
        public eMarketType market;
        public string productID;
        public string transactionID;
        public string receipt;
        /// <summary>
        /// purchasedToken starts empty, unlike the other strings here, which start null.
        /// </summary>
        public string purchasedToken = string.Empty;

		public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestChangeDeviceClass
	{
		public string userID;
		public string changeID;
		public string deviceModel;
		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    public class RequestCheckConnectClass
    {
        public string package;
        public string userID;
        public eSystemOS clientOS;
        public eSupportLanguage lang;
        public bool requestMailList;

        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestContactClass
	{
		public string userID;
		public string email;
		public string contact;

		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    public class RequestCouponClass
    {
        public string userID;
        public string couponNo;
        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestDoRespectClass
    {
        public string userID;
        public string respectTargetUserID;

        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestNewAppURLClass
    {
        public string package;
        public eSystemOS clientOS;

        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestRankingClass
	{
		public ePvPType pvpType;
		public string userID = string.Empty;

        public int page;
        public int seasonCount;

        public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    public class RequestSearchPvPClass
	{
		public ePvPType pvpType;
		public string userID = string.Empty;
		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    /// <summary>
    /// Repeats every field of EventInfoClass, so an event can be copied into a request field by
    /// field.
    /// </summary>
    public class RequestSendEventInfo
    {
        public string userID = string.Empty;
        public string userNickName = string.Empty;
        public int eventNo;
        public int slotIndex;
        public eEventType eventType;
        public int eventValue;
        public eEventResult eventResult;
        public eItemID itemID;
        public eItemQuality itemQuality;
        public string addData = string.Empty;	// for change badge level

        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestSendPvPWinClass
	{
		public string userID = string.Empty;
		public int pvpNo;

		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    public class RequestSetSendDailyPackage
    {
        public string userID = string.Empty;
        public int packageType;

        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestStageProgressClass
    {
        public string userID = string.Empty;
        public int stage;
        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestUserDataClass
    {
		public string userID = string.Empty;
        public string userGID = string.Empty;
		public string package;
		public Version clientVersion;
		public eSystemOS clientOS;
        public string clientOSDetail = string.Empty;
        public string deviceModel = string.Empty;
        public string deviceType = string.Empty;
        public string graphicDeviceName = string.Empty;

        public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}

    public class RequestUserIDClass
    {
        public string userID = string.Empty;
        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    public class RequestVersionClass
	{
        public string package;
        public eSCENE requestScene;
        public string userID;
        public eSystemOS clientOS;

		public string ToJson()
		{
			return JsonFx.Json.JsonWriter.Serialize(this);
		}
	}
    
    public class RequestWorldMapBattleFriendListClass
    {
        /// <summary>
        /// userNoList stays null until assigned.
        /// </summary>
        public int[] userNoList;

        public string ToJson()
        {
            string json = JsonFx.Json.JsonWriter.Serialize(this);
            return json;
        }
    }
    public class RespectLogInfoClass
    {
        public int portrait;
        public string date;

        public string userID = string.Empty;
        public string userNickName = string.Empty;
    }

    public class RespectLogClass
    {
        public RespectLogInfoClass[] logList;

        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    }

    /// <summary>
    /// Keeps each save section twice. The JSON string is what gets serialized, and the typed array,
    /// marked JsonIgnore, is filled only by SetJsonToData. After a plain deserialization only the
    /// strings are set.
    /// </summary>
    public class SaveDataClass
    {
        public string _userSaveData;
        public string _userCharacterData;
        public string _userInventoryData;
        public string _userStorageData;
        public string _userRuneInventoryData;
        public string _userArtifactData;
        public string _questData;
        public string _dungeonData;
        public string _storeData;
        public string _mailData;
        public string _archivementData;
        public string _missionData;
        public string _worldMapDungeonData;
        public string _worldMapNPCData;

        [JsonFx.Json.JsonIgnore]
        public UserSaveDataClass userSaveData;
        [JsonFx.Json.JsonIgnore]
        public UserCharacterInfoClass[] userCharacterData;
        [JsonFx.Json.JsonIgnore]
        public ItemInfoClass[] userInventoryData;
        [JsonFx.Json.JsonIgnore]
        public ItemInfoClass[] userStorageData;
        [JsonFx.Json.JsonIgnore]
        public ItemInfoClass[] userRuneInventoryData;
        [JsonFx.Json.JsonIgnore]
        public UserArtifactInfoClass[] userArtifactData;
        [JsonFx.Json.JsonIgnore]
        public QuestInfoClass[] questData;
        [JsonFx.Json.JsonIgnore]
        public DungeonInfoClass[] dungeonData;
        [JsonFx.Json.JsonIgnore]
        public StoreInfoClass[] storeData;
        [JsonFx.Json.JsonIgnore]
        public MailInfoClass[] mailData;
        [JsonFx.Json.JsonIgnore]
        public ArchivementInfoClass[] archivementData;
        [JsonFx.Json.JsonIgnore]
        public MissionInfoClass[] missionData;
        [JsonFx.Json.JsonIgnore]
        public WorldMapDungeonInfoClass[] worldMapDungeonData;
        [JsonFx.Json.JsonIgnore]
        public WorldMapNPCInfoClass[] worldMapNPCData;

        /// <summary>
        /// Parses every string section into its typed field. The save section goes through
        /// UserSaveDataOrgClass first and is then copied into a fresh UserSaveDataClass; the other
        /// sections deserialize straight into arrays.
        /// </summary>
        public void SetJsonToData()
        {
            userSaveData = new UserSaveDataClass();
            userSaveData.SetData(JsonFx.Json.JsonReader.Deserialize<UserSaveDataOrgClass>(_userSaveData));
            userCharacterData = JsonFx.Json.JsonReader.Deserialize<UserCharacterInfoClass[]>(_userCharacterData);

            userInventoryData = JsonFx.Json.JsonReader.Deserialize<ItemInfoClass[]>(_userInventoryData);
            userStorageData = JsonFx.Json.JsonReader.Deserialize<ItemInfoClass[]>(_userStorageData);
            userRuneInventoryData = JsonFx.Json.JsonReader.Deserialize<ItemInfoClass[]>(_userRuneInventoryData);

            userArtifactData = JsonFx.Json.JsonReader.Deserialize<UserArtifactInfoClass[]>(_userArtifactData);
            questData = JsonFx.Json.JsonReader.Deserialize<QuestInfoClass[]>(_questData);
            dungeonData = JsonFx.Json.JsonReader.Deserialize<DungeonInfoClass[]>(_dungeonData);
            storeData = JsonFx.Json.JsonReader.Deserialize<StoreInfoClass[]>(_storeData);
            mailData = JsonFx.Json.JsonReader.Deserialize<MailInfoClass[]>(_mailData);
            archivementData = JsonFx.Json.JsonReader.Deserialize<ArchivementInfoClass[]>(_archivementData);
            missionData = JsonFx.Json.JsonReader.Deserialize<MissionInfoClass[]>(_missionData);
            worldMapDungeonData = JsonFx.Json.JsonReader.Deserialize<WorldMapDungeonInfoClass[]>(_worldMapDungeonData);
            worldMapNPCData = JsonFx.Json.JsonReader.Deserialize<WorldMapNPCInfoClass[]>(_worldMapNPCData);
        }
    }

	public class SearchPvPResultClass
	{
		public int pvpNo;
		/// <summary>
		/// Arrives with only its JSON string sections filled; its typed fields stay empty until
		/// SetJsonToData is called on it.
		/// </summary>
		public SaveDataClass opponent;
	}

    /// <summary> SetSendDailyPackage class func</summary>
    public class SetSendDailyPackageInfo
    {
        public bool needToSendReward;

        public string ToJson()
        {
            return JsonFx.Json.JsonWriter.Serialize(this);
        }
    };

	public class StoreInfoClass
	{
		/// <summary>
		/// Times are kept as strings and start empty.
		/// </summary>
		public string useTime = string.Empty;
		public string purchaseEventDate = string.Empty;
		public int purchaseCount;
		public int totalPurchaseCount;
	}

	public class UserArtifactInfoClass
	{
		/// <summary>
		/// A new artifact starts at grade and level 1, neither purchased nor allocated.
		/// </summary>
		public int grade = 1;
		public int level = 1;
		public bool purchased = false;
		public bool allocated = false;
	}

    public class UserCharacterInfoClass
    {
        public eUnitID unitID;
        public bool purchased;
        public int grade = 1;
        public int levelPower = 1;
        public int level = 1;
        public int reinforceLevel = 0;
        public eUnitPosition allPosition;
        public eUnitPosition stagePosition;
        public eUnitPosition pvpPosition;

        /// <summary>
        /// Ten item slots that start null; skillDataList starts as an empty list.
        /// </summary>
        public ItemInfoClass[] characterItemList = new ItemInfoClass[10];
		public System.Collections.Generic.List<SkillDataClass> skillDataList = 
            new System.Collections.Generic.List<SkillDataClass>();
	}

	/// <summary>
	/// Plain-typed copy of the save fields, and the shape the save section is deserialized into
	/// before it reaches UserSaveDataClass.
	/// </summary>
	public class UserSaveDataOrgClass
	{
		public bool settingNickname = false;
		public eRankGrade badgeLevel;
		public int portraitIndex;

		public string userID = string.Empty;
		public string nickName = string.Empty;

		public int currentStageLevel = 1;
		public int maxStageLevel = 1;
		public int realMaxStageLevel = 1;
		public int newStageClearCount = 0;

		/// <summary>
		/// Eight asset totals, all zero at start.
		/// </summary>
		public long[] asset = new long[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
		public int expandedInventoryRow;
		public int expandedStorageRow;
		public int expandedRuneInventoryCol;
		public int expandedArtifactRow;

		/// <summary>
		/// Ticket and timer times are stored as strings and start empty.
		/// </summary>
		public string dungeonTicketCrateTime = string.Empty;
		public int maxDungeonTicketCount = 2;
		public string pvpTicketCrateTime = string.Empty;
		public int maxPvPTicketCount = 2;
		
		public string lastSaveTime = string.Empty;
		public string finishSpeedTime = string.Empty;
		public string finish3xSpeedTime = string.Empty;

        public string dailyJewelPackageFinishTime = string.Empty;
        public string liteDailyJewelPackageFinishTime = string.Empty;
        public string respectTime = string.Empty;
		public string finishAutoLevelUpTime = string.Empty;

        public int levelUpPower = 1;
        public int heroLevelGrade = 1;

        /// <summary>
        /// Created with the object, but SetData overwrites it with whatever the source holds.
        /// </summary>
        public MyPvPInfoClass myPvPInfo = new MyPvPInfoClass();

        public int autoLevelUpTotalHour = 0;

        public string language = string.Empty;

        public string useDeviceModel = string.Empty;

        public int respectCount = 0;
        public bool showPrologue = false;

        /// <summary>
        /// Copies field by field from the source, casting each value to the plain type stored here.
        /// </summary>
        public void SetData(UserSaveDataClass data)
        {
            userID = (string)data.userID;
            this.nickName = (string)data.nickName;

            settingNickname = data.settingNickname;
            this.portraitIndex = (int)data.portraitIndex;
            this.badgeLevel = data.badgeLevel;

            this.currentStageLevel = (int)data.currentStageLevel;
            this.maxStageLevel = (int)data.maxStageLevel;
            this.realMaxStageLevel = (int)data.realMaxStageLevel;
            this.newStageClearCount = (int)data.newStageClearCount;

            // The loop runs over this array's eight slots, so data.asset must have at least eight
            // entries.
            for (int i = 0; i < this.asset.Length; i++)
            {
                this.asset[i] = (long)data.asset[i];
            }

            this.expandedInventoryRow = (int)data.expandedInventoryRow;
            this.expandedStorageRow = (int)data.expandedStorageRow;
            this.expandedRuneInventoryCol = (int)data.expandedRuneInventoryCol;
            this.expandedArtifactRow = (int)data.expandedArtifactRow;

            this.dungeonTicketCrateTime = (string)data.dungeonTicketCrateTime;
            this.maxDungeonTicketCount = (int)data.maxDungeonTicketCount;
            this.pvpTicketCrateTime = (string)data.pvpTicketCrateTime;
            this.maxPvPTicketCount = (int)data.maxPvPTicketCount;

            this.lastSaveTime = (string)data.lastSaveTime;
            this.finishSpeedTime = (string)data.finishSpeedTime;
            this.finish3xSpeedTime = (string)data.finish3xSpeedTime;

            this.liteDailyJewelPackageFinishTime = (string)data.liteDailyJewelPackageFinishTime;
            this.dailyJewelPackageFinishTime = (string)data.dailyJewelPackageFinishTime;
            this.respectTime = (string)data.respectTime;
            this.finishAutoLevelUpTime = (string)data.finishAutoLevelUpTime;
            this.heroLevelGrade = (int)data.heroLevelGrade;
            this.autoLevelUpTotalHour = (int)data.autoLevelUpTotalHour;
            this.levelUpPower = (int)data.levelUpPower;
            this.respectCount = (int)data.respectCount;
            this.showPrologue = data.showPrologue;
            this.language = (string)data.language;
            this.useDeviceModel = (string)data.useDeviceModel;
            this.myPvPInfo = data.myPvPInfo;
        }
	}
    #endregion
}
