/*
 * Runs a timed quest that pays silver. Update is called each frame and adds Time.deltaTime to
 * sumTime until it reaches the quest time, then flags the reward. Auto quests collect that reward
 * at once through DoGet. Costs and rewards scale with grade, timeFactor and level, and artifact
 * abilities read from DataManager raise the reward or cut the open cost.
 */
using UnityEngine;
using JsonFx.Json;
using Server20;

public class QuestInfo : Server20.QuestInfoClass
{
    [JsonIgnore]
    public eAtlasType atlas;
    [JsonIgnore]
    public string icon;
    [JsonIgnore]
    public string title;

    [JsonIgnore]
    public int grade;
    [JsonIgnore]
    public int timeFactor;
    [JsonIgnore]
    public bool canGetReward;
    private const int _ONE_MIN_TO_SEC = 60;
    private int baseOpenAmount = 9;
    private int baseLevelUpAmount = 2;
    private int baseLevelUpIncreaseRewardAmount = 3;

    #region quest complete


    /// <summary>
    /// Does nothing until the quest is opened or while an earned reward waits to be collected, so
    /// time never piles up past one cycle.
    /// </summary>
    public void Update()
    {
        if (!isOpen)
        {
            return;
        }
        if (canGetReward)
        {
            return;
        }

        if (sumTime < GetQuestTime())
        {
            sumTime += Time.deltaTime;
        }
        else
        {
            canGetReward = true;
            // The timer restarts from zero as soon as the reward is flagged, so the next cycle
            // begins even before collection.
            sumTime = 0f;

            if(isAuto)
            {
                DoGet();
            }
        }
    }

    public void DoOpen()
    {
        isOpen = true;
    }

    public void DoGet()
    {
        float silverIncreaseRate = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue(eArtifactAbilityType.QuestRewardIncrease);
        // Adds the artifact bonus as a fraction of the base: a reward of 100 with rate 0.5 gives
        // 150 silver.
        long rewardSilver = Util.ToLong(GetRewardAmount() + GetRewardAmount() * silverIncreaseRate);
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Silver, rewardSilver);
        canGetReward = false;
    }

    public long GetQuestOpenAmount()
    {
        float reduceCostRate = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue(eArtifactAbilityType.QuestOpenCostDecrease);
        // Open cost grows 2.5x per grade: grade 2 with timeFactor 10 gives 9 × 6.25 × 10 = 562.5
        // before conversion, and the artifact rate then removes that fraction.
        long needAmount = Util.ToLong(baseOpenAmount * Mathf.Pow(2.5f, (float)grade) * timeFactor);
        needAmount -= Util.ToLong(needAmount * reduceCostRate);
        return needAmount;
    }

    public long GetLevlUpNeedAmount(int increaseLevel = 0)
    {
        long needAmount = 0;
        // Adds one term per level step, from level+increaseLevel down to level+1. With
        // increaseLevel 0 the body still runs once, for the current level. Level 3 with
        // increaseLevel 2 adds the terms for 5 and 4.
        do
        {
            needAmount += Util.ToLong(baseLevelUpAmount * Mathf.Pow(1.1f, (float)grade) * timeFactor * (level + increaseLevel));
            increaseLevel--;
        } while (increaseLevel > 0);
        return needAmount;
    }

    public long GetRewardAmount(int increaseLevel = 0)
    {
        return Util.ToLong(baseLevelUpIncreaseRewardAmount * Mathf.Pow(1.2f, (float)grade) * timeFactor * (level + increaseLevel));
    }

    /// <summary>
    /// The quest length in seconds is timeFactor itself, because sumTime grows by Time.deltaTime.
    /// </summary>
    private int GetQuestTime()
    {
        return timeFactor;
    }

    public long GetAutoQuestSilverAmount()
    {
        return Util.ToLong((float)(GetQuestOpenAmount() * 3));
    }

    public int GetAutoQuestJewelAmount()
    {
        return Mathf.RoundToInt(Mathf.Pow((float)grade, 2) + 1);
    }
    #endregion

    #region UI info

    private int GetRemainTime()
    {
        return Mathf.CeilToInt(GetQuestTime() - sumTime);
    }

    public float GetProgress()
    {
        return sumTime / GetQuestTime();
    }

    public string GetRemainTimeString()
    {
        int remainSec = GetRemainTime();
        // Under a minute shows as 00:SS, so 45 seconds gives 00:45.
        if (remainSec < _ONE_MIN_TO_SEC)
        {
            return string.Format("00:{0:D2}", remainSec);
        }
        else
        {
            RemainTimeInfo remainTimeInfo = Util.GetRemainTimeInfo(remainSec);
            return string.Format("{0:D2}:{1:D2}", remainTimeInfo.min, remainTimeInfo.sec);
        }
    }
    #endregion

    public void IncreaseLevel(int increaseLevel = 1)
    {
        level += increaseLevel;
    }

    public void Reset()
    {
        level = 1;
        isOpen = false;
        isAuto = false;
        sumTime = 0.0f;
        canGetReward = false;
    }
}
