/*
 * Wraps an array of save data so JsonFx serializes the whole list as one JSON object.
 */
namespace Server20
{
    public class WorldMapBattleFriendListClass
    {
        public SaveDataClass[] userSaveDataList;

        public WorldMapBattleFriendListClass()
        {
        }

        public string ToJson()
        {
            string json = JsonFx.Json.JsonWriter.Serialize(this);

            return json;
        }
    }
}
