/*
 * Keeps the fixed set of 23 missions, created in ID order, and restores their completed and
 * rewarded flags from saved JSON by position.
 */
using Server20;
using System.Collections.Generic;

public class MissionData
{
	public List<MissionInfo> missionList = new List<MissionInfo>();

	public MissionData()
	{
		for (int i = 0; i < 23; i++)
		{
			this.missionList.Add(new MissionInfo((eMissionID)i));
		}
	}

	public MissionInfo GetCurrentMission()
	{
		for (int i = 0; i < this.missionList.Count; i++)
		{
			MissionInfo missionInfo = this.missionList[i];
			// A mission counts as current until it is both completed and rewarded; returns null
			// once every mission is done.
			if (!missionInfo.completed || !missionInfo.getReward)
			{
				return missionInfo;
			}
		}
		return null;
	}

	public string ToJson()
	{
		return JsonFx.Json.JsonWriter.Serialize(this.missionList);
	}

	public void SetData(string data)
	{
		if (data == string.Empty)
		{
			return;
		}
		Server20.MissionInfoClass[] array = JsonFx.Json.JsonReader.Deserialize<Server20.MissionInfoClass[]>(data);
		for (int i = 0; i < array.Length; i++)
		{
			// Entry i updates mission i, so saved data with more than 23 entries would index past
			// the list.
			this.missionList[i].completed = array[i].completed;
			this.missionList[i].getReward = array[i].getReward;
		}
	}
}
