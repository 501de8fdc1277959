/*
 * Holds one ArchivementInfo for each index 0 to ARCHIVEMENT_COUNT - 1, found by casting an
 * eArchivementID to int, and converts the list to and from JSON by position.
 */
using System.Collections.Generic;
using JsonFx.Json;
using Server20;

public class ArchivementData
{
	public const int ARCHIVEMENT_COUNT = 12;

	public List<ArchivementInfo> list = new List<ArchivementInfo>();

	public ArchivementData()
	{
		for (int i = 0; i < ARCHIVEMENT_COUNT; i++)
		{
			list.Add(new ArchivementInfo((eArchivementID)i));
		}
	}

	public void IncreaseCount(eArchivementID archivementID, int amount)
	{
		list[(int)archivementID].IncreaseCount(amount);
	}

	public string ToJson()
	{
		return JsonWriter.Serialize(list);
	}

	public void SetData(string data)
	{
		if (data == string.Empty)
		{
			return;
		}

		ArchivementInfoClass[] jsonClass = JsonReader.Deserialize<ArchivementInfoClass[]>(data);
		// Copies only up to the shorter length, so extra saved entries are ignored and list
		// entries past the saved ones stay unchanged.
		for (int i = 0; i < jsonClass.Length && i < list.Count; i++)
		{
			list[i].SetData(jsonClass[i]);
		}
	}
}
