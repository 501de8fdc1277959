/*
 * Holds a user's save state in anti-cheat obscured types, which keep values encrypted in memory,
 * and converts to and from the plain UserSaveDataOrgClass form. SetData fills every field from a
 * plain instance, casting each value into its obscured type. ToJson goes the other way: it builds
 * a plain instance, has that instance copy from this object, and serializes it with JsonFx. The
 * plain class is thus the storage and wire shape, and this class is the in-memory shape.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Server20
{
    public class UserSaveDataClass
    {
        public ObscuredString userID = (ObscuredString)string.Empty;
        public ObscuredString nickName = (ObscuredString)string.Empty;
        public bool settingNickname;
        public eRankGrade badgeLevel;
        public ObscuredInt portraitIndex;
        /// <summary>
        /// A new save starts at stage 1 for the current, max and real max levels, and with maximum
        /// dungeon and PvP ticket counts of 2.
        /// </summary>
        public ObscuredInt currentStageLevel = (ObscuredInt)1;
        public ObscuredInt maxStageLevel = (ObscuredInt)1;
        public ObscuredInt realMaxStageLevel = (ObscuredInt)1;
        public ObscuredInt newStageClearCount = (ObscuredInt)0;
        /// <summary>
        /// Fixed at eight slots, and SetData reads exactly asset.Length entries from the source, so
        /// resizing this array changes how many source entries are required.
        /// </summary>
        public ObscuredLong[] asset = new ObscuredLong[8];
        public ObscuredInt expandedInventoryRow = (ObscuredInt)0;
        public ObscuredInt expandedStorageRow = (ObscuredInt)0;
        public ObscuredInt expandedRuneInventoryCol = (ObscuredInt)0;
        public ObscuredInt expandedArtifactRow = (ObscuredInt)0;
        /// <summary>
        /// Times are kept as strings that stay empty until set, and nothing in this class parses
        /// them.
        /// </summary>
        public ObscuredString dungeonTicketCrateTime = (ObscuredString)string.Empty;
        public ObscuredInt maxDungeonTicketCount = (ObscuredInt)2;
        public ObscuredString pvpTicketCrateTime = (ObscuredString)string.Empty;
        public ObscuredInt maxPvPTicketCount = (ObscuredInt)2;
        public ObscuredString lastSaveTime = (ObscuredString)string.Empty;
        public ObscuredString finishSpeedTime = (ObscuredString)string.Empty;
        public ObscuredString finish3xSpeedTime = (ObscuredString)string.Empty;
        public ObscuredString liteDailyJewelPackageFinishTime = (ObscuredString)string.Empty;
        public ObscuredString dailyJewelPackageFinishTime = (ObscuredString)string.Empty;
        public ObscuredString respectTime = (ObscuredString)string.Empty;
        public ObscuredString finishAutoLevelUpTime = (ObscuredString)string.Empty;
        public ObscuredInt heroLevelGrade = (ObscuredInt)1;
        public ObscuredInt autoLevelUpTotalHour = (ObscuredInt)0;
        public ObscuredInt levelUpPower = (ObscuredInt)1;
        public ObscuredInt respectCount = (ObscuredInt)0;
        public bool showPrologue;
        public ObscuredString language = (ObscuredString)string.Empty;
        public ObscuredString useDeviceModel = (ObscuredString)string.Empty;
        public MyPvPInfoClass myPvPInfo = new MyPvPInfoClass();

        /// <summary>
        /// Every field is replaced from data, so nothing from earlier state survives except the
        /// asset array instance itself, whose elements are overwritten in place.
        /// </summary>
        public void SetData(UserSaveDataOrgClass data)
        {
            userID = (ObscuredString)data.userID;
            nickName = (ObscuredString)data.nickName;
            settingNickname = data.settingNickname;
            badgeLevel = data.badgeLevel;
            portraitIndex = (ObscuredInt)data.portraitIndex;
            currentStageLevel = (ObscuredInt)data.currentStageLevel;
            maxStageLevel = (ObscuredInt)data.maxStageLevel;
            realMaxStageLevel = (ObscuredInt)data.realMaxStageLevel;
            newStageClearCount = (ObscuredInt)data.newStageClearCount;

            // data.asset must hold at least asset.Length (8) entries or indexing fails, and any
            // entries past the eighth are dropped.
            for (int i = 0; i < asset.Length; i++)
            {
                asset[i] = (ObscuredLong)data.asset[i];
            }

            expandedInventoryRow = (ObscuredInt)data.expandedInventoryRow;
            expandedStorageRow = (ObscuredInt)data.expandedStorageRow;
            expandedRuneInventoryCol = (ObscuredInt)data.expandedRuneInventoryCol;
            expandedArtifactRow = (ObscuredInt)data.expandedArtifactRow;
            dungeonTicketCrateTime = (ObscuredString)data.dungeonTicketCrateTime;
            maxDungeonTicketCount = (ObscuredInt)data.maxDungeonTicketCount;
            pvpTicketCrateTime = (ObscuredString)data.pvpTicketCrateTime;
            maxPvPTicketCount = (ObscuredInt)data.maxPvPTicketCount;
            lastSaveTime = (ObscuredString)data.lastSaveTime;
            finishSpeedTime = (ObscuredString)data.finishSpeedTime;
            finish3xSpeedTime = (ObscuredString)data.finish3xSpeedTime;
            liteDailyJewelPackageFinishTime = (ObscuredString)data.liteDailyJewelPackageFinishTime;
            dailyJewelPackageFinishTime = (ObscuredString)data.dailyJewelPackageFinishTime;
            respectTime = (ObscuredString)data.respectTime;
            finishAutoLevelUpTime = (ObscuredString)data.finishAutoLevelUpTime;
            heroLevelGrade = (ObscuredInt)data.heroLevelGrade;
            autoLevelUpTotalHour = (ObscuredInt)data.autoLevelUpTotalHour;
            levelUpPower = (ObscuredInt)data.levelUpPower;
            respectCount = (ObscuredInt)data.respectCount;
            showPrologue = data.showPrologue;
            language = (ObscuredString)data.language;
            useDeviceModel = (ObscuredString)data.useDeviceModel;

            // Assigned directly rather than cast, since this field is not an obscured type.
            myPvPInfo = data.myPvPInfo;
        }

        /// <summary>
        /// Serializes the plain form rather than this object: a new UserSaveDataOrgClass copies
        /// from this instance through its own SetData, and that copy is what JsonWriter writes.
        /// </summary>
        public string ToJson()
        {
            UserSaveDataOrgClass userSaveData = new UserSaveDataOrgClass();
            userSaveData.SetData(this);
            string json = JsonFx.Json.JsonWriter.Serialize(userSaveData);

            return json;
        }
    }

}
