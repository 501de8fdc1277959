/*
 * Keeps the world map NPC spots as a fixed list built in the constructor, addressed by list index.
 * SetPos stores each spot's runtime position and ignores indexes past the end. ToJson writes only
 * the base class's fields, because spot, direction and position are JsonIgnore. SetData copies
 * NPC, spot index and level back by position, ignoring extra saved elements.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using Server20;

public class WorldMapNPCData
{
	public List<WorldMapNPCInfo> npcList = new List<WorldMapNPCInfo>();

	public WorldMapNPCData()
	{
		// 월드맵 NPC 자리 (WorldMapNPC/mapunit 의 NPC 위치 순서)
		npcList.Add(new WorldMapNPCInfo(1, eNPCSpotID.None, eNPCID.Alchemist, ePosDirection.Left));
		npcList.Add(new WorldMapNPCInfo(2, eNPCSpotID.WorkerBase, eNPCID.Worker, ePosDirection.Center));
	}

	public void SetPos(int index, Vector3 pos)
	{
		if (index >= npcList.Count)
		{
			return;
		}

		npcList[index].pos = pos;
	}

	public string ToJson()
	{
		return JsonWriter.Serialize(npcList);
	}

	public void SetData(string data)
	{
		if (data == string.Empty)
		{
			return;
		}

		WorldMapNPCInfoClass[] jsonClass = JsonReader.Deserialize<WorldMapNPCInfoClass[]>(data);
		for (int i = 0; i < jsonClass.Length && i < npcList.Count; i++)
		{
			npcList[i].allocatedNPC = jsonClass[i].allocatedNPC;
			npcList[i].spotIndex = jsonClass[i].spotIndex;
			npcList[i].level = jsonClass[i].level;
		}
	}
}
