/*
 * Describes one dungeon: its localized name, icon sprite name, boss, drop item for each quality,
 * level-based drop counts and rates, and the highest unlocked level. Everything except that level
 * is derived from dungeonType, which is left out of JSON.
 */
using UnityEngine;
using JsonFx.Json;
using Server20;

// 던전 (늪지대, 용의 둥지, 지옥). 저장되는 값은 maxClearLevel 뿐이다.
public class DungeonInfo : DungeonInfoClass
{
	[JsonIgnore]
	public eDungeonType dungeonType;

	public DungeonInfo(eDungeonType dungeonType)
	{
		this.dungeonType = dungeonType;
	}

	public static string GetDungeonName(eDungeonType dungeonType)
	{
		switch (dungeonType)
		{
		case eDungeonType.Swamp:
			return Locale.Text("늪지대");
		case eDungeonType.DragonLair:
			return Locale.Text("용의 둥지");
		case eDungeonType.Hell:
			return Locale.Text("지옥");
		}

		return string.Empty;
	}

	public string GetName()
	{
		return GetDungeonName(dungeonType);
	}

	public UIAtlas GetAtlas()
	{
		return SingletonMono_Destroyable<UIManager>.Instance.uiIcon;
	}

	public string GetIcon()
	{
		// For example, DragonLair becomes "dungeon_dragonlair".
		return string.Format("dungeon_{0}", dungeonType.ToString().ToLowerInvariant());
	}

	public eUnitID GetBoss()
	{
		switch (dungeonType)
		{
		case eDungeonType.DragonLair:
			return eUnitID.Golddragon;
		case eDungeonType.Hell:
			return eUnitID.Armageddon;
		}

		// Swamp and any other type get this boss.
		return eUnitID.Siegeyeti;
	}

	// B: 기본 보상, A: 희귀 보상, S: 전설 보상
	public ItemInfo GetDropItem(eItemQuality quality)
	{
		switch (dungeonType)
		{
		case eDungeonType.DragonLair:
			if (quality == eItemQuality.S) return Singleton<ItemData>.Instance.GetItem(eItemID.BlackBlood);
			if (quality == eItemQuality.A) return Singleton<ItemData>.Instance.GetItem(eItemID.DragonWing);
			return Singleton<ItemData>.Instance.GetItem(eItemID.MagicFlower);
		case eDungeonType.Hell:
			if (quality == eItemQuality.S) return Singleton<ItemData>.Instance.GetItem(eItemID.SpritDead);
			if (quality == eItemQuality.A) return Singleton<ItemData>.Instance.GetItem(eItemID.DragonHeart);
			return Singleton<ItemData>.Instance.GetItem(eItemID.AncientStone);
		}

		// Swamp and any other dungeon type use this set.
		if (quality == eItemQuality.S) return Singleton<ItemData>.Instance.GetItem(eItemID.EvilEssence);
		if (quality == eItemQuality.A) return Singleton<ItemData>.Instance.GetItem(eItemID.DragonTeeth);
		return Singleton<ItemData>.Instance.GetItem(eItemID.StrangeEgg);
	}

	public int GetDropCount(eItemQuality quality, int level)
	{
		switch (quality)
		{
		case eItemQuality.S:
			return 1 + level / 5;
		case eItemQuality.A:
			return 1 + level / 3;
		}

		// With integer division, level 7 gives S 1 + 7/5 = 2, A 1 + 7/3 = 3, and any other quality
		// 3 + 7 = 10.
		return 3 + level;
	}

	public float GetDropRate(eItemQuality quality, int level)
	{
		switch (quality)
		{
		case eItemQuality.S:
			// Level 10 gives 0.01 + 0.05 = 0.06. S stops rising at 0.3 from level 58 and A at 0.8
			// from level 35, while any other quality always drops.
			return Mathf.Clamp(0.01f + level * 0.005f, 0f, 0.3f);
		case eItemQuality.A:
			return Mathf.Clamp(0.1f + level * 0.02f, 0f, 0.8f);
		}

		return 1f;
	}

	// 클리어한 레벨의 다음 레벨이 열린다
	public void IncreaseClearLevel(int level)
	{
		// Only a clear at or above the current maximum moves it: with maxClearLevel 3, clearing 3
		// opens 4, while clearing 1 changes nothing.
		if (level >= maxClearLevel)
		{
			maxClearLevel = level + 1;
		}
	}
}
