/*
 * Keeps one DungeonInfo per dungeon in a fixed order (Swamp, DragonLair, Hell) and writes or
 * restores them as a JSON array.
 */
using System.Collections.Generic;
using JsonFx.Json;
using Server20;

public class DungeonData
{
	public List<DungeonInfo> dungeonList = new List<DungeonInfo>();

	public DungeonData()
	{
		dungeonList.Add(new DungeonInfo(eDungeonType.Swamp));
		dungeonList.Add(new DungeonInfo(eDungeonType.DragonLair));
		dungeonList.Add(new DungeonInfo(eDungeonType.Hell));
	}

	public List<DungeonInfo> GetDungeonList()
	{
		return dungeonList;
	}

	public void Update()
	{
		// 던전 입장은 티켓(UserSaveData.UpdateTicket)으로만 제한되어 시간에 따라 바뀌는 값이 없다
	}

	public string ToJson()
	{
		return JsonWriter.Serialize(dungeonList);
	}

	public void SetData(string data)
	{
		if (data == string.Empty)
		{
			return;
		}

		DungeonInfoClass[] jsonClass = JsonReader.Deserialize<DungeonInfoClass[]>(data);
		// Entries are matched by position, so saved data must keep this order. Extra saved entries
		// are ignored, a short array leaves the remaining dungeons unchanged, and an empty string
		// changes nothing.
		for (int i = 0; i < jsonClass.Length && i < dungeonList.Count; ++i)
		{
			dungeonList[i].maxClearLevel = jsonClass[i].maxClearLevel;
		}
	}
}
