/*
 * Builds one world map dungeon from its level. The constructor picks a boss from a fixed 13-entry
 * table and adds one or two minions taken from the entries just before the boss. It also builds a
 * reward table whose counts, rates and equipment quality rise with the level. Fields marked
 * JsonIgnore are rebuilt from the level and are not serialized. SetCleared and DoReset change the
 * inherited clearedCount and lastClearedTime. After a clear, CanEnter stays false for RESET_SEC
 * unless DoReset empties the stamp, and GetNeedTicketAmountForReset gives the ticket count that
 * goes with a reset.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using Server20;

// 월드맵 던전 (레벨 1~13). 클리어하면 일정 시간 동안 다시 들어갈 수 없다. 저장되는 값은 WorldMapDungeonInfoClass 이다.
public class WorldMapDungeonInfo : WorldMapDungeonInfoClass
{
  /// <summary>
  /// Four hours in seconds, which is 14400.
  /// </summary>
  private const int RESET_SEC = 60 * 60 * 4;

  [JsonIgnore]
  public int level;
  [JsonIgnore]
  public Vector3 pos = Vector3.zero;
  [JsonIgnore]
  public eUnitID representationUnit;
  [JsonIgnore]
  public List<eUnitID> unitList = new List<eUnitID>();
  [JsonIgnore]
  public List<WorldMapDungeonRewardInfo> worldMapDungeonRewardList = new List<WorldMapDungeonRewardInfo>();

  private static readonly eUnitID[] bossList = new eUnitID[]
  {
    eUnitID.Giantrat, eUnitID.Direwolf, eUnitID.Ogre, eUnitID.Whitetroll, eUnitID.Yeti,
    eUnitID.Siegeyeti, eUnitID.Vinebeast, eUnitID.Thunderbird, eUnitID.Titaniumdrake, eUnitID.Lichlord,
    eUnitID.Ancientlich, eUnitID.Golddragon, eUnitID.Ancientdragon
  };

  public WorldMapDungeonInfo(int level)
  {
    this.level = level;
    // Wraps after the 13 entries, so level 14 gets level 1's boss again.
    this.representationUnit = bossList[(level - 1) % bossList.Length];

    // 대표 몬스터와 부하들 (월드맵 전투의 적 자리는 3개)
    unitList.Add(representationUnit);
    // Gives 1 minion up to level 6 and 2 from level 7 on (1 + 7/7 = 2); the clamp keeps higher
    // levels at 2.
    int minionCount = Mathf.Clamp(1 + level / 7, 1, 2);
    for (int i = 0; i < minionCount; ++i)
    {
      // Minions step backward from the boss index, with wrapping. Level 1 (boss index 0) gets
      // index 12, and level 8 (boss index 7) gets indexes 6 and 5.
      unitList.Add(bossList[(level - 1 + bossList.Length - 1 - i) % bossList.Length]);
    }

    // 보상: 장비, 던전 재료, 축복의 보석 (마지막 보상은 항상 지급)
    eItemQuality equipQuality = level < 5 ? eItemQuality.B : (level < 10 ? eItemQuality.A : eItemQuality.S);
    AddReward(eAssetType.Item, eItemID.AssassinSword, equipQuality, 0.2f, 1, 1);
    AddReward(eAssetType.Item, eItemID.ChainArmor, equipQuality, 0.2f, 1, 1);
    // At level 10 the equipment is S quality, StrangeEgg drops 12 to 15, DragonTeeth up to 6,
    // EvilEssence 20% up to 3, OblivionBead 15% and BlessingJewel 1 to 3.
    AddReward(eAssetType.Item, eItemID.StrangeEgg, eItemQuality.B, 0.8f, 2 + level, 5 + level);
    AddReward(eAssetType.Item, eItemID.DragonTeeth, eItemQuality.A, 0.4f, 1, 1 + level / 2);
    AddReward(eAssetType.Item, eItemID.EvilEssence, eItemQuality.S, 0.1f + level * 0.01f, 1, 1 + level / 4);
    AddReward(eAssetType.Item, eItemID.OblivionBead, eItemQuality.A, 0.05f + level * 0.01f, 1, 1);
    AddReward(eAssetType.Item, eItemID.BlessingJewel, eItemQuality.A, 1f, 1, 1 + level / 5);
  }

  private void AddReward(eAssetType assetType, eItemID itemID, eItemQuality quality, float dropRate, int minDropCount, int maxDropCount)
  {
    WorldMapDungeonRewardInfo reward = new WorldMapDungeonRewardInfo();
    reward.asset.assetType = assetType;
    reward.asset.itemID = itemID;
    reward.asset.itemQuility = quality;
    // Keeps the rates that grow with the level inside 0 to 1.
    reward.dropRate = Mathf.Clamp(dropRate, 0f, 1f);
    reward.minDropCount = minDropCount;
    reward.maxDropCount = maxDropCount;
    worldMapDungeonRewardList.Add(reward);
  }

  public void SetPos(Vector3 pos)
  {
    this.pos = pos;
  }

  public void SetCleared()
  {
    clearedCount++;
    lastClearedTime = Util.Now();
  }

  public bool CanEnter()
  {
    // Empty after DoReset, so entry is open at once.
    if (lastClearedTime == string.Empty)
    {
      return true;
    }

    // Otherwise the dungeon opens once 14400 seconds have passed since lastClearedTime.
    return GetRemainSec() <= 0;
  }

  public void DoReset()
  {
    lastClearedTime = string.Empty;
  }

  public int GetNeedTicketAmountForReset()
  {
    // One ticket for levels 1 to 3, two for levels 4 to 6, and so on up to five for level 13.
    return 1 + (level - 1) / 3;
  }

  private long GetRemainSec()
  {
    // Server-based now minus the clear time; this becomes negative once the wait is over.
    return RESET_SEC - Util.GetDiffSec(Util.Now(), lastClearedTime);
  }

  // 다시 들어갈 수 있을 때까지 남은 비율 (1: 방금 클리어, 0: 입장 가능)
  public float GetRemainProgress()
  {
    if (CanEnter())
    {
      return 0f;
    }

    // For example, 3600 seconds left gives 3600 / 14400 = 0.25.
    return Mathf.Clamp(GetRemainSec() / (float)RESET_SEC, 0f, 1f);
  }

  public string GetRemainTime()
  {
    long sec = GetRemainSec();
    // An empty stamp parses as DateTime.MinValue, so the difference is huge and sec goes negative;
    // like a finished wait, it shows as 0.
    if (sec < 0)
    {
      sec = 0;
    }

    RemainTimeInfo remainTime = Util.GetRemainTimeInfo(sec);
    // Shows only the leading units: 1 hour 5 minutes leaves out seconds, and under a minute shows
    // seconds only.
    if (remainTime.hour > 0)
    {
      return string.Format("{0}{1} {2}{3}", remainTime.hour, Locale.Text("시간"), remainTime.min, Locale.Text("분"));
    }

    if (remainTime.min > 0)
    {
      return string.Format("{0}{1}", remainTime.min, Locale.Text("분"));
    }

    return string.Format("{0}{1}", remainTime.sec, Locale.Text("초"));
  }
}
