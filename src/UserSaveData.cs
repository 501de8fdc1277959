/*
 * Tracks the player's timed boosts, subscriptions, respect cooldown, PvP stats and ticket
 * regeneration on top of the fields of UserSaveDataClass. Each timer is a time string, where
 * string.Empty means no timer. The Add methods set or extend it through Util.GetAddTime, the
 * private GetRemainSec methods measure it with Util.GetDiffSec, and the public methods turn that
 * into a flag, a 0–1 progress value or a short label. Several getters clear an expired timer as a
 * side effect, and Update does the same every 20th frame.
 */
using UnityEngine;
using Evvimex.Localization;
using UnityEngine.UI;
using Server20;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Implements iWWWResult so it can pass itself to WWWManager as the receiver of server replies.
/// </summary>
public class UserSaveData : UserSaveDataClass, iWWWResult
{
    /// <summary>
    /// Runs only every 20th frame, so an expired speed or respect timer can stay set for up to 19
    /// frames before these checks clear it.
    /// </summary>
    public void Update()
    {
        if (Time.frameCount % 20 != 0)
        {
            return;
        }

        UpdateSpeedTime();
        UpdateRespectTime();
    }

    void UpdateSpeedTime()
    {
        if (finishSpeedTime == string.Empty)
        {
            return;
        }

        long sec = GetRemainSecForSpeed();
        if (sec < 0)
        {
            finishSpeedTime = string.Empty;
        }
    }

    /// <summary>
    /// GetRemainSecForRespect takes its arguments in the reverse order of the speed timer, so this
    /// clears respectTime only when that reversed difference drops below zero.
    /// </summary>
    void UpdateRespectTime()
    {
        if (respectTime == string.Empty)
        {
            return;
        }

        long sec = GetRemainSecForRespect();
        if (sec < 0)
        {
            respectTime = string.Empty;
        }
    }

    #region PvP

    /// <summary>
    /// Wins as a rounded percentage of all battles: 3 wins and 1 loss give 3 / 4 * 100 = 75. Zero
    /// battles or zero wins return 0 before the division is reached.
    /// </summary>
    public int GetWinRate()
    {
        if (myPvPInfo.totalBattleLose + myPvPInfo.totalBattleWin == 0)
        {
            return 0;
        }

        if (myPvPInfo.totalBattleWin == 0)
        {
            return 0;
        }

        return Mathf.RoundToInt((float)myPvPInfo.totalBattleWin / (myPvPInfo.totalBattleLose + myPvPInfo.totalBattleWin) * 100);
    }

    /// <summary>
    /// The PvP getters and setters index myPvPInfo's grade, ranking and rating arrays by the enum's
    /// integer value, so each array needs an entry for every ePvPType.
    /// </summary>
    public eRankGrade GetRankGrade(ePvPType pvpType)
    {
        return myPvPInfo.grade[(int)pvpType];
    }

    public int GetRanking(ePvPType pvpType)
    {
        return myPvPInfo.ranking[(int)pvpType];
    }

    public int GetRating(ePvPType pvpType)
    {
        return myPvPInfo.rating[(int)pvpType];
    }

    public void SetRankGrade(ePvPType pvpType, eRankGrade grade)
    {
        myPvPInfo.grade[(int)pvpType] = grade;
    }

    public void SetRanking(ePvPType pvpType, int ranking)
    {
        myPvPInfo.ranking[(int)pvpType] = ranking;
    }

    public void SetRating(ePvPType pvpType, int rating)
    {
        myPvPInfo.rating[(int)pvpType] = rating;
    }

    #endregion PvP

    #region Auto

    /// <summary>
    /// Starts a new end time from now when none is set. Otherwise it pushes the existing end time
    /// later by sec, so repeated grants stack; the speed timers follow the same rule.
    /// </summary>
    public void AddAutoLevelUpTime(int sec)
    {
        if (finishAutoLevelUpTime == string.Empty)
        {
            finishAutoLevelUpTime = Util.GetAddTime(sec);
        }
        else
        {
            finishAutoLevelUpTime = Util.GetAddTime(finishAutoLevelUpTime, sec);
        }
    }

    /// <summary>
    /// Expires lazily: a negative remainder clears the field and returns false. Exactly 0 still
    /// counts as remaining here, while the speed timers need more than 0.
    /// </summary>
    public bool IsRemainAutoLevelUpTime()
    {
        if (finishAutoLevelUpTime == string.Empty)
        {
            return false;
        }

        if (GetRemainSecForAutoLevelUp() < 0)
        {
            finishAutoLevelUpTime = string.Empty;
            return false;
        }

        return true;
    }

    private long GetRemainSecForAutoLevelUp()
    {
        return Util.GetDiffSec(finishAutoLevelUpTime, Util.Now());
    }

    /// <summary>
    /// Shows whole minutes while at least one is left, otherwise seconds, each followed by a
    /// localized unit key.
    /// </summary>
    public string GetRemainTimeForAutoLevelUp()
    {
        RemainTimeInfo remainTime = Util.GetRemainTimeMinInfo(GetRemainSecForAutoLevelUp());
        if (remainTime.min > 0)
        {
            return string.Format("{0}{1}", remainTime.min, Locale.Text("분"));
        }

        return string.Format("{0}{1}", remainTime.sec, Locale.Text("초"));
    }

    #endregion Auto

    #region TimeSpeed

    public void AddSpeedTime(int sec)
    {
        if (finishSpeedTime == string.Empty)
        {
            finishSpeedTime = Util.GetAddTime(sec);
        }
        else
        {
            finishSpeedTime = Util.GetAddTime(finishSpeedTime, sec);
        }
    }

    /// <summary>
    /// Clears finishSpeedTime and returns false once the remainder is 0 or less.
    /// </summary>
    public bool IsRemainSpeedTime()
    {
        if (finishSpeedTime == string.Empty)
        {
            return false;
        }

        if (GetRemainSecForSpeed() > 0)
        {
            return true;
        }

        finishSpeedTime = string.Empty;
        return false;
    }

    private long GetRemainSecForSpeed()
    {
        return Util.GetDiffSec(finishSpeedTime, Util.Now());
    }

    /// <summary>
    /// Picks a unit by size. Above 60 minutes it shows hours rounded up, so 150 minutes gives
    /// CeilToInt(2.5) = 3. Exactly 60 falls to the minute branch, and under a minute shows seconds.
    /// The first branch expects min to hold the whole minute count.
    /// </summary>
    public string GetRemainTimeForSpeed()
    {
        RemainTimeInfo remainTime = Util.GetRemainTimeMinInfo(GetRemainSecForSpeed());
        if (remainTime.min > 60)
        {
            return string.Format("{0}{1}", Mathf.CeilToInt(remainTime.min / 60f), Locale.Text("시"));
        }

        if (remainTime.min > 0)
        {
            return string.Format("{0}{1}", remainTime.min, Locale.Text("분"));
        }

        return string.Format("{0}{1}", remainTime.sec, Locale.Text("초"));
    }

    #endregion TimeSpeed

    #region 3xTimeSpeed

    /// <summary>
    /// Mirrors the speed timer but keeps its own field, finish3xSpeedTime, separate from
    /// finishSpeedTime.
    /// </summary>
    public void Add3xSpeedTime(int sec)
    {
        if (finish3xSpeedTime == string.Empty)
        {
            finish3xSpeedTime = Util.GetAddTime(sec);
        }
        else
        {
            finish3xSpeedTime = Util.GetAddTime(finish3xSpeedTime, sec);
        }
    }

    public bool IsRemain3xSpeedTime()
    {
        if (finish3xSpeedTime == string.Empty)
        {
            return false;
        }

        if (GetRemainSecFor3xSpeed() > 0)
        {
            return true;
        }

        finish3xSpeedTime = string.Empty;
        return false;
    }

    private long GetRemainSecFor3xSpeed()
    {
        return Util.GetDiffSec(finish3xSpeedTime, Util.Now());
    }

    public string GetRemainTimeFor3xSpeed()
    {
        RemainTimeInfo remainTime = Util.GetRemainTimeMinInfo(GetRemainSecFor3xSpeed());
        if (remainTime.min > 60)
        {
            return string.Format("{0}{1}", Mathf.CeilToInt(remainTime.min / 60f), Locale.Text("시"));
        }

        if (remainTime.min > 0)
        {
            return string.Format("{0}{1}", remainTime.min, Locale.Text("분"));
        }

        return string.Format("{0}{1}", remainTime.sec, Locale.Text("초"));
    }

    #endregion 3xTimeSpeed

    #region Respect

    /// <summary>
    /// Allowed when no respect time is recorded, or once the progress reaches 1, which is a full
    /// 86400 seconds by that measure.
    /// </summary>
    public bool CanRespect()
    {
        if (respectTime == string.Empty)
        {
            return true;
        }

        if (GetRemainProgressForRespect() < 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Passes now first and respectTime second, so the result grows as respectTime falls further
    /// behind now.
    /// </summary>
    private long GetRemainSecForRespect()
    {
        return Util.GetDiffSec(Util.Now(), respectTime);
    }

    /// <summary>
    /// Divides by 86400 and clamps to 0–1: 43200 seconds gives 0.5, and any negative difference
    /// gives 0.
    /// </summary>
    public float GetRemainProgressForRespect()
    {
        return Mathf.Clamp(GetRemainSecForRespect() / (float)(60 * 60 * 24), 0, 1);
    }

    #endregion Respect

    #region DailyJewel

    /// <summary>
    /// True for any non-empty finish time, without an expiry check. Within this class, the field is
    /// cleared only when GetRemainTimeForDailyJewel sees a negative remainder.
    /// </summary>
    public bool IsSubscriptionDailyJewel()
    {
        if (dailyJewelPackageFinishTime == string.Empty)
        {
            return false;
        }

        return true;
    }

    private long GetRemainSecForDailyJewel()
    {
        return Util.GetDiffSec(dailyJewelPackageFinishTime, Util.Now());
    }

    /// <summary>
    /// Reports whole days. A negative remainder clears the subscription and shows 0. Less than one
    /// full day shows 1 rather than 0, so 5 hours left reads as 1.
    /// </summary>
    public string GetRemainTimeForDailyJewel()
    {
        long sec = GetRemainSecForDailyJewel();
        if (sec < 0)
        {
            dailyJewelPackageFinishTime = string.Empty;
            return string.Format("0{0}", Locale.Text("일"));
        }

        RemainTimeInfo remainTime = Util.GetRemainTimeInfo(sec);
        if (remainTime.day == 0)
        {
            return string.Format("1{0}", Locale.Text("일"));
        }

        return string.Format("{0}{1}", remainTime.day, Locale.Text("일"));
    }

    /// <summary>
    /// Uses the same 86400-second scale and 0–1 clamp as the respect progress, fed by the seconds
    /// until Util.NowOnTime(1).
    /// </summary>
    public float GetRemainProgressForGetDailyJewel()
    {
        return Mathf.Clamp(GetRemainSecForGetDailyJewel() / (float)(60 * 60 * 24), 0, 1);
    }

    /// <summary>
    /// Floors the difference at 0 with Util.Clamp, so a time already passed yields 0 instead of a
    /// negative count.
    /// </summary>
    private long GetRemainSecForGetDailyJewel()
    {
        return Util.Clamp(Util.GetDiffSec(Util.NowOnTime(1), Util.Now()), 0, long.MaxValue);
    }

    /// <summary>
    /// Shows only the largest non-zero unit, with fixed h, m and s suffixes instead of localized
    /// ones: 0 hours and 30 minutes gives 30m.
    /// </summary>
    public string GetRemainTimeForGetDailyJewel()
    {
        RemainTimeInfo remainTime = Util.GetRemainTimeInfo(GetRemainSecForGetDailyJewel());
        if (remainTime.hour > 0)
        {
            return string.Format("{0}h", remainTime.hour);
        }

        if (remainTime.min > 0)
        {
            return string.Format("{0}m", remainTime.min);
        }

        return string.Format("{0}s", remainTime.sec);
    }

    #endregion DailyJewel

    #region DailyJewel_Lite

    /// <summary>
    /// The lite section repeats the daily jewel logic field for field, using
    /// liteDailyJewelPackageFinishTime instead.
    /// </summary>
    public bool IsSubscriptionLiteDailyJewel()
    {
        if (liteDailyJewelPackageFinishTime == string.Empty)
        {
            return false;
        }

        return true;
    }

    private long GetRemainSecForLiteDailyJewel()
    {
        return Util.GetDiffSec(liteDailyJewelPackageFinishTime, Util.Now());
    }

    public string GetRemainTimeForLiteDailyJewel()
    {
        long sec = GetRemainSecForLiteDailyJewel();
        if (sec < 0)
        {
            liteDailyJewelPackageFinishTime = string.Empty;
            return string.Format("0{0}", Locale.Text("일"));
        }

        RemainTimeInfo remainTime = Util.GetRemainTimeInfo(sec);
        if (remainTime.day == 0)
        {
            return string.Format("1{0}", Locale.Text("일"));
        }

        return string.Format("{0}{1}", remainTime.day, Locale.Text("일"));
    }

    public float GetRemainProgressForGetLiteDailyJewel()
    {
        return Mathf.Clamp(GetRemainSecForGetLiteDailyJewel() / (float)(60 * 60 * 24), 0, 1);
    }

    /// <summary>
    /// Returns the same value as GetRemainSecForGetDailyJewel, since it does not read the lite
    /// field.
    /// </summary>
    private long GetRemainSecForGetLiteDailyJewel()
    {
        return Util.Clamp(Util.GetDiffSec(Util.NowOnTime(1), Util.Now()), 0, long.MaxValue);
    }

    public string GetRemainTimeForGetLiteDailyJewel()
    {
        RemainTimeInfo remainTime = Util.GetRemainTimeInfo(GetRemainSecForGetLiteDailyJewel());
        if (remainTime.hour > 0)
        {
            return string.Format("{0}h", remainTime.hour);
        }

        if (remainTime.min > 0)
        {
            return string.Format("{0}m", remainTime.min);
        }

        return string.Format("{0}s", remainTime.sec);
    }

    #endregion DailyJewel_Lite

    #region MyRankInfo

    /// <summary>
    /// Only sends the request. myPvPInfo changes later, when WWWManager calls OnResult on this
    /// object.
    /// </summary>
    public void UpdateMyPvPInfo()
    {
        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.GetMyPvPInfo);
    }

    /// <summary>
    /// Handles only GetMyPvPInfo replies. On success it casts the payload to MyPvPInfoClass and
    /// replaces myPvPInfo whole; a failed or other reply leaves the data untouched.
    /// </summary>
    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType == eServerAPIType.GetMyPvPInfo)
        {
            if (result == eServerResult.Success)
            {
                MyPvPInfoClass myPvPInfo = (MyPvPInfoClass)data;
                this.myPvPInfo = myPvPInfo;
            }
        }
    }

    #endregion MyRankInfo

    /// <summary>
    /// Grants one ticket per 1800 elapsed seconds and keeps the remainder. For example, 4000
    /// seconds gives 2 tickets and 4000 - 3600 = 400 leftover seconds. That leftover is passed as
    /// -400 to Util.GetAddTime, so the next ticket keeps the partial progress. When the stock is
    /// full it returns early and leaves the create time as it is.
    /// </summary>
    public void UpdateTicket(eAssetType asset)
    {
        if (IsTicketFull(asset))
        {
            return;
        }

        long diffSec = Util.GetDiffSec(Util.Now(), GetTicketCreateTime(asset));
        int ticketCountToBeCreated = (int)diffSec / 1800;
        long addSec = diffSec - ticketCountToBeCreated * 1800;

        if (ticketCountToBeCreated > 0)
        {
            Singleton<DataManager>.Instance.UpdateAsset(asset, ticketCountToBeCreated);
        }
        // Every asset other than PvPTicket is treated as the dungeon ticket, here and in the
        // helpers below.
        if (asset == eAssetType.PvPTicket)
        {
            pvpTicketCrateTime = Util.GetAddTime(-addSec);
        }
        else
        {
            dungeonTicketCrateTime = Util.GetAddTime(-addSec);
        }
    }

    public int GetMaxTicketCount(eAssetType asset)
    {
        if (asset == eAssetType.PvPTicket)
        {
            return maxPvPTicketCount;
        }

        return maxDungeonTicketCount;
    }

    public bool IsTicketFull(eAssetType asset)
    {
        if (asset == eAssetType.PvPTicket)
        {
            return Singleton<DataManager>.Instance.GetAssetAmount(asset) >= maxPvPTicketCount;
        }

        return Singleton<DataManager>.Instance.GetAssetAmount(asset) >= maxDungeonTicketCount;
    }

    /// <summary>
    /// Starts the clock at now the first time it is read while empty, so after a reset the first
    /// ticket needs a full 1800 seconds.
    /// </summary>
    string GetTicketCreateTime(eAssetType asset)
    {
        if (asset == eAssetType.PvPTicket)
        {
            if (pvpTicketCrateTime == string.Empty)
            {
                pvpTicketCrateTime = Util.Now();
            }
            return pvpTicketCrateTime;
        }

        if (dungeonTicketCrateTime == string.Empty)
        {
            dungeonTicketCrateTime = Util.Now();
        }

        return dungeonTicketCrateTime;
    }

    void ResetTicketCreateTime(eAssetType asset)
    {
        if (asset == eAssetType.PvPTicket)
        {
            pvpTicketCrateTime = string.Empty;
        }
        else
        {
            dungeonTicketCrateTime = string.Empty;
        }
    }

    /// <summary>
    /// Elapsed seconds over 1800, clamped to 0–1, so 900 seconds gives 0.5. A full stock reports 1.
    /// </summary>
    public float GetProgressToCreateTicket(eAssetType asset)
    {
        if (IsTicketFull(asset))
        {
            return 1;
        }

        return Mathf.Clamp(Util.GetDiffSec(Util.Now(), GetTicketCreateTime(asset)) / 1800f, 0, 1);
    }

    /// <summary>
    /// While full, it empties the create time and shows Max, so the next read of the create time
    /// restarts regeneration from then. Otherwise it counts down from 1800: 600 seconds elapsed
    /// leaves 1200, shown as 20m. A negative remainder shows 0s.
    /// </summary>
    public string GetRemainTimeToCreateTicket(eAssetType asset)
    {
        if (IsTicketFull(asset))
        {
            ResetTicketCreateTime(asset);
            return "Max";
        }

        long sec = 1800 - Util.GetDiffSec(Util.Now(), GetTicketCreateTime(asset));
        if (sec < 0)
        {
            return "0s";
        }

        RemainTimeInfo remainTime = Util.GetRemainTimeMinInfo(sec);
        if (remainTime.min > 0)
        {
            return string.Format("{0}m", remainTime.min);
        }

        return string.Format("{0}s", remainTime.sec);
    }
}
