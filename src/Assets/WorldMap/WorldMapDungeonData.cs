/*
 * Keeps thirteen world map dungeon entries, built at construction for levels 1 to 13, and
 * round-trips them through JSON: ToJson writes the whole list, while SetData copies only cleared
 * counts and last-cleared times back onto the existing entries by position.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using JsonFx.Json;
using Server20;

public class WorldMapDungeonData
{
  public List<WorldMapDungeonInfo> dungeonList = new List<WorldMapDungeonInfo>();

  public WorldMapDungeonData()
  {
    for (int i = 1; i <= 13; ++i)
    {
      dungeonList.Add(new WorldMapDungeonInfo(i));
    }
  }

  public string GetRepresentationUnitName(int dungeonLevel)
  {
    // Levels are 1-based: level 1 reads dungeonList[0].
    return UnitManager.GetUnitName(dungeonList[dungeonLevel - 1].representationUnit);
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

    WorldMapDungeonInfoClass[] jsonClass = JsonReader.Deserialize<WorldMapDungeonInfoClass[]>(data);
    // Elements past the thirteenth would index beyond dungeonList.
    for (int i = 0; i < jsonClass.Length; ++i)
    {
      dungeonList[i].clearedCount = jsonClass[i].clearedCount;
      dungeonList[i].lastClearedTime = jsonClass[i].lastClearedTime;
    }
  }

}

public class WorldMapDungeonRewardInfo
{
  public AssetInfoClass asset = new AssetInfoClass();
  public float dropRate = 1.0f;
  public int minDropCount = 1;
  public int maxDropCount = 1;
}
