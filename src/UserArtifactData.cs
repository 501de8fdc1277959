/*
 * Holds the player's artifacts as a fixed list of ten entries, one per ability type, built in a
 * set order in the constructor. Each entry carries purchased and allocated flags. The three list
 * getters and GetAbilityValue filter on those flags. Saving serializes the whole list to JSON.
 * SetData restores entries by position, not by ability type, so the constructor order is the save
 * format.
 */
using System.Collections.Generic;
using JsonFx.Json;
using Server20;

public class UserArtifactData
{
	public List<UserArtifactInfo> artifactList = new List<UserArtifactInfo>();

	public UserArtifactData()
	{
		// Keep this order stable: SetData writes saved element i into entry i. Inserting a type in
		// the middle shifts every later saved entry onto the wrong artifact; appending at the end
		// leaves older saves intact.
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.QuestRewardIncrease));
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.QuestOpenCostDecrease));
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.SilverDropRateIncrease));
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.MeleeAttackIncrease));
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.RangeAttackIncrease));
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.MageAttackIncrease));
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.GameSpeedUpDurationIncrease));
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.StageJump));
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.HPRecoveryWhenStageClear));
		artifactList.Add(new UserArtifactInfo(eArtifactAbilityType.DeadHeroHPRecoveryWhenStageClear));
	}

	// 상점에 나오는 아직 구매하지 않은 유물
	public List<UserArtifactInfo> GetUnPurchasedArtifactList()
	{
		List<UserArtifactInfo> list = new List<UserArtifactInfo>();
		for (int i = 0; i < artifactList.Count; i++)
		{
			if (!artifactList[i].purchased)
				list.Add(artifactList[i]);
		}
		return list;
	}

	public List<UserArtifactInfo> GetAllocatedArtifactList()
	{
		List<UserArtifactInfo> list = new List<UserArtifactInfo>();
		for (int i = 0; i < artifactList.Count; i++)
		{
			// An allocated flag on an unpurchased entry is ignored here and in GetAbilityValue.
			if (artifactList[i].purchased && artifactList[i].allocated)
				list.Add(artifactList[i]);
		}
		return list;
	}

	public List<UserArtifactInfo> GetUnAllocatedArtifactList()
	{
		List<UserArtifactInfo> list = new List<UserArtifactInfo>();
		for (int i = 0; i < artifactList.Count; i++)
		{
			if (artifactList[i].purchased && !artifactList[i].allocated)
				list.Add(artifactList[i]);
		}
		return list;
	}

	// 배치된 유물의 능력 합
	public float GetAbilityValue(eArtifactAbilityType abilityType)
	{
		float value = 0f;
		for (int i = 0; i < artifactList.Count; i++)
		{
			UserArtifactInfo artifact = artifactList[i];
			// Only purchased, allocated entries of the requested type count; if there are none,
			// the result stays 0.
			if (artifact.abilityType != abilityType || !artifact.purchased || !artifact.allocated)
				continue;

			value += artifact.GetAbilityValue();
		}
		return value;
	}

	public string ToJson()
	{
		return JsonWriter.Serialize(artifactList);
	}

	public void SetData(string data)
	{
		// An empty string keeps the constructed defaults.
		if (data == string.Empty)
		{
			return;
		}

		UserArtifactInfoClass[] jsonClass = JsonReader.Deserialize<UserArtifactInfoClass[]>(data);
		// Saved elements beyond the list length are ignored. A shorter save leaves the later
		// entries as constructed.
		for (int i = 0; i < jsonClass.Length && i < artifactList.Count; i++)
		{
			artifactList[i].SetData(jsonClass[i]);
		}
	}
}
