/*
 * Moves a player's progress between UserData and the server's save format, where each section is
 * stored as its own JSON string. JsonToData pushes received sections into the matching UserData
 * parts. ToJson does the reverse and then serializes the whole object, so the sections end up as
 * JSON strings nested inside one outer JSON document.
 */
using JsonFx.Json;
using Server20;
using CodeStage.AntiCheat.ObscuredTypes;

public class SaveData : Server20.SaveDataClass
{
    public SaveData()
    {

    }

    public void JsonToData(UserData userData, object receivedData, bool getFullData = true)
    {
        // receivedData must already be a SaveDataClass; any other type makes this cast throw.
        Server20.SaveDataClass saveData = (Server20.SaveDataClass)receivedData;
        // Only this section is parsed here; the others are handed to their SetData as raw JSON
        // strings.
        userData.userSaveData.SetData(JsonReader.Deserialize<Server20.UserSaveDataOrgClass>(saveData._userSaveData));
        userData.userCharacterData.SetData(saveData._userCharacterData);
        userData.userRuneInventoryData.SetData(saveData._userRuneInventoryData, getFullData);

        // A partial load refreshes just save, character and rune data, and the rune part is told
        // which kind of load it is.
        if (getFullData)
        {
            userData.userInventoryData.SetData(saveData._userInventoryData);
            userData.userStorageData.SetData(saveData._userStorageData);
            userData.storeData.SetData(saveData._storeData);
            userData.mailData.SetData(saveData._mailData);
            userData.questData.SetData(saveData._questData);
            userData.userArtifactData.SetData(saveData._userArtifactData);
            userData.dungeonData.SetData(saveData._dungeonData);
            userData.archivementData.SetData(saveData._archivementData);
            userData.missionData.SetData(saveData._missionData);
            userData.worldMapDungeonData.SetData(saveData._worldMapDungeonData);
            userData.worldMapNPCData.SetData(saveData._worldMapNPCData);
        }
    }

    public string ToJson(UserData userData)
    {
        // The user ID is stamped before the save section is turned into JSON, so that the string
        // carries the current ID.
        userData.userSaveData.userID = (ObscuredString)Singleton<DataManager>.Instance.GetUserID();
        _userSaveData = userData.userSaveData.ToJson();
        _userCharacterData = userData.userCharacterData.ToJson();
        _userInventoryData = userData.userInventoryData.ToJson();
        _userStorageData = userData.userStorageData.ToJson();
        _userRuneInventoryData = userData.userRuneInventoryData.ToJson();
        _userArtifactData = userData.userArtifactData.ToJson();
        _questData = userData.questData.ToJson();
        _dungeonData = userData.dungeonData.ToJson();
        _storeData = userData.storeData.ToJson();
        _mailData = userData.mailData.ToJson();
        _archivementData = userData.archivementData.ToJson();
        _missionData = userData.missionData.ToJson();
        _worldMapDungeonData = userData.worldMapDungeonData.ToJson();
        _worldMapNPCData = userData.worldMapNPCData.ToJson();

        return JsonWriter.Serialize(this);
    }



}
