/*
 * Tracks per-hero damage for three game modes: stage, dungeon and PvP. Each mode has its own
 * hero-to-DPSInfo dictionary and a two-slot total, where slot 0 holds physical damage and slot 1
 * magic damage. Heroes must be registered with AddHero before AddDamage counts anything for them,
 * and each hit updates the hero's sums and the share ratios of every hero in that mode. A UI
 * consumer polls IsNeedUpdate and then calls SetUpdate, which returns heroes sorted by total
 * damage and closes a one-second throttle that Update reopens. Stage data is also cleared after
 * 300 seconds counted only while that throttle is closed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DPSManager : SingletonMono_Destroyable<DPSManager>
{
    /// <summary>
    /// Gate for UI refreshes: true means a refresh may be handed out. SetUpdate sets it false, and
    /// Update sets it true again once about one second has passed.
    /// </summary>
    private bool canUpdate = false;
    private float sumTime = 0f;

    private float sumTimeForClearDPS = 0f;
    private const float DPS_CLEAR_TIME = 300; // 5분에 한번씩 누적 데이터를 비운다


    private Dictionary<UserCharacterInfo, DPSInfo> stageDPSDict = new Dictionary<UserCharacterInfo, DPSInfo>();
    private Dictionary<UserCharacterInfo, DPSInfo> pvpDPSDict = new Dictionary<UserCharacterInfo, DPSInfo>();
    private Dictionary<UserCharacterInfo, DPSInfo> dungeonDPSDict = new Dictionary<UserCharacterInfo, DPSInfo>();

    private long[] stageTotalDamage = new long[2];
    private long[] pvpTotalDamage = new long[2];
    private long[] dungeonTotalDamage = new long[2];

    /// <summary>
    /// Per-mode dirty flags indexed by (int)eGameType. AddDamage maps WorldMapDungeon to Dungeon
    /// before indexing, so that mode raises the Dungeon flag.
    /// </summary>
    private bool[] needUpdate = new bool[4];

    private void Update()
    {
        // While a refresh is pending, neither timer advances, so the 300-second clear countdown
        // also pauses until SetUpdate closes the gate again.
        if (canUpdate)
            return;

        // Example: at 60 fps the sum reaches 1 after about 60 frames, and the following frame
        // resets it and opens the gate.
        if (sumTime < 1f)
        {
            sumTime += Time.deltaTime;
        }
        else
        {
            sumTime = 0f;
            canUpdate = true;
        }
        

        // Only stage data is cleared on this timer. DoClear(Stage) also zeroes this counter, so a
        // manual stage clear restarts the countdown.
        if (sumTimeForClearDPS < DPS_CLEAR_TIME)
        {
            sumTimeForClearDPS += Time.deltaTime;
        }
        else
        {
            sumTimeForClearDPS = 0f;
            DoClear(eGameType.Stage);
        }
        
    }

    /// <summary>
    /// Registers the hero in all three modes with a fresh DPSInfo. A hero already present keeps its
    /// existing record and accumulated damage.
    /// </summary>
    public void AddHero(UserCharacterInfo hero)
    {
        if (!stageDPSDict.ContainsKey(hero))
            stageDPSDict.Add(hero, new DPSInfo());

        if (!dungeonDPSDict.ContainsKey(hero))
            dungeonDPSDict.Add(hero, new DPSInfo());

        if (!pvpDPSDict.ContainsKey(hero))
            pvpDPSDict.Add(hero, new DPSInfo());
    }

    public void AddDamage(eGameType gameType, UserCharacterInfo hero, eDamageType damageType, long damage)
    {
        // Damage is dropped once the battle is over, or when the DPS_On preference is off; the
        // preference defaults to 1, meaning on.
        if (GameManager.Instance.IsFinishedBattle())
            return;

        if (PlayerPrefs.GetInt("DPS_On", 1).ToBool() == false)
            return;

        if (gameType == eGameType.WorldMapDungeon)
            gameType = eGameType.Dungeon;

        Dictionary<UserCharacterInfo, DPSInfo> gameDPSDict = null;
        long[] gameTotalDamage = null;

        // The dirty flag is raised before the hero and lookup checks below, so even a rejected hit
        // marks the mode for a UI refresh.
        needUpdate[(int)gameType] = true;

        switch (gameType)
        {
            case eGameType.Stage:
                gameDPSDict = stageDPSDict;
                gameTotalDamage = stageTotalDamage;
                break;

            case eGameType.Dungeon:
            case eGameType.WorldMapDungeon:
                gameDPSDict = dungeonDPSDict;
                gameTotalDamage = dungeonTotalDamage;
                break;

            case eGameType.PvP:
                gameDPSDict = pvpDPSDict;
                gameTotalDamage = pvpTotalDamage;
                break;
        }

        if (hero == null)
            return;

        if (gameDPSDict == null)
            return;

        DPSInfo dpsInfo = null;
        // Heroes not added through AddHero have no entry, leave dpsInfo null and are ignored.
        gameDPSDict.TryGetValue(hero, out dpsInfo);

        if (dpsInfo == null)
            return;

        switch (damageType)
        {
            // Adding to one category changes the mode's total, so the ratio of every hero in that
            // mode is recomputed, not just this hero's.
            case eDamageType.PhysicsDamage:
                dpsInfo.physicsDamage += damage;
                gameTotalDamage[0] += damage;

                // NaN 발생해서 처리
                foreach (DPSInfo info in gameDPSDict.Values)
                {
                    // Casting to double avoids integer division. For example, hero A with 300 and
                    // hero B with 100 out of a 400 total get ratios of 0.75 and 0.25.
                    if (gameTotalDamage[0] == 0)
                        info.physicsDamageRatio = 0;
                    else
                        info.physicsDamageRatio = (float)((double)info.physicsDamage / (double)gameTotalDamage[0]);
                }
                break;

            case eDamageType.MagicDamage:
                dpsInfo.magicDamage += damage;
                gameTotalDamage[1] += damage;

                foreach (DPSInfo info in gameDPSDict.Values)
                {
                    if (gameTotalDamage[1] == 0)
                        info.magicDamageRatio = 0;
                    else
                        info.magicDamageRatio = (float)((double)info.magicDamage / (double)gameTotalDamage[1]);
                }

                break;
        }

        // Recomputed after either branch, so totalDamage, which SetUpdate sorts by, is kept equal
        // to the two category sums. A damage type outside the two cases adds nothing.
        dpsInfo.totalDamage = dpsInfo.physicsDamage + dpsInfo.magicDamage;
    }

    /// <summary>
    /// Removes every hero from all three modes, unlike DoClear, so heroes must be registered again
    /// with AddHero before further damage is recorded. Dirty flags are left unchanged.
    /// </summary>
    public void DoReset()
    {
        stageDPSDict.Clear();
        stageTotalDamage[0] = 0;
        stageTotalDamage[1] = 0;

        dungeonDPSDict.Clear();
        dungeonTotalDamage[0] = 0;
        dungeonTotalDamage[1] = 0;

        pvpDPSDict.Clear();
        pvpTotalDamage[0] = 0;
        pvpTotalDamage[1] = 0;
    }

    /// <summary>
    /// Keeps all registered heroes but calls Clear on each of their DPSInfo records in every mode
    /// and zeroes the totals. It then raises the refresh gate and the flags for all modes.
    /// </summary>
    public void DoClear()
    {
        // Entries are copied into a list, and the loop iterates over that snapshot.
        List<KeyValuePair<UserCharacterInfo, DPSInfo>> dpsList = new List<KeyValuePair<UserCharacterInfo, DPSInfo>>(stageDPSDict);

        for (int i = 0; i < dpsList.Count; i++)
        {
            dpsList[i].Value.Clear();
        }

        stageTotalDamage[0] = 0;
        stageTotalDamage[1] = 0;

        dpsList = new List<KeyValuePair<UserCharacterInfo, DPSInfo>>(dungeonDPSDict);

        for (int i = 0; i < dpsList.Count; i++)
        {
            dpsList[i].Value.Clear();
        }

        dungeonTotalDamage[0] = 0;
        dungeonTotalDamage[1] = 0;

        dpsList = new List<KeyValuePair<UserCharacterInfo, DPSInfo>>(pvpDPSDict);

        for (int i = 0; i < dpsList.Count; i++)
        {
            dpsList[i].Value.Clear();
        }

        pvpTotalDamage[0] = 0;
        pvpTotalDamage[1] = 0;

        SetNeedUpdate();
    }

    /// <summary>
    /// Clears a single mode the same way as DoClear() but raises no refresh flags. WorldMapDungeon
    /// shares the dungeon data.
    /// </summary>
    public void DoClear(eGameType gameType)
    {
        switch (gameType)
        {
            case eGameType.Stage:
                List<KeyValuePair<UserCharacterInfo, DPSInfo>> dpsList = new List<KeyValuePair<UserCharacterInfo, DPSInfo>>(stageDPSDict);

                for (int i = 0; i < dpsList.Count; i++)
                {
                    dpsList[i].Value.Clear();
                }

                stageTotalDamage[0] = 0;
                stageTotalDamage[1] = 0;

                // Restarts the periodic stage-clear countdown that Update runs.
                sumTimeForClearDPS = 0f;
                break;

            case eGameType.PvP:
                List<KeyValuePair<UserCharacterInfo, DPSInfo>> pvpList = new List<KeyValuePair<UserCharacterInfo, DPSInfo>>(pvpDPSDict);

                for (int i = 0; i < pvpList.Count; i++)
                {
                    pvpList[i].Value.Clear();
                }

                pvpTotalDamage[0] = 0;
                pvpTotalDamage[1] = 0;
                break;

            case eGameType.Dungeon:
            case eGameType.WorldMapDungeon:
                List<KeyValuePair<UserCharacterInfo, DPSInfo>> dungeonList = new List<KeyValuePair<UserCharacterInfo, DPSInfo>>(dungeonDPSDict);

                for (int i = 0; i < dungeonList.Count; i++)
                {
                    dungeonList[i].Value.Clear();
                }

                dungeonTotalDamage[0] = 0;
                dungeonTotalDamage[1] = 0;
                break;
        }
    }

    // dps ui 갱신 필요하도록 설정
    public void SetNeedUpdate()
    {
        // Opening the gate here skips whatever remains of the one-second wait.
        canUpdate = true;

        needUpdate[(int)eGameType.Stage] = true;
        needUpdate[(int)eGameType.Dungeon] = true;
        needUpdate[(int)eGameType.PvP] = true;
    }

    /// <summary>
    /// A mode is reported only when the throttle gate is open and its own dirty flag is set.
    /// </summary>
    public bool IsNeedUpdate(eGameType gameType)
    {
        // 아직 업데이트 시간이 아님
        if (!canUpdate)
            return false;

        // 갱신 필요하지 안함
        if (!needUpdate[(int)gameType])
            return false;

        return true;
    }

    /// <summary>
    /// Closing the shared gate means normally one mode refresh is handed out per second. Other
    /// modes keep their flags and are served after Update reopens the gate.
    /// </summary>
    public List<KeyValuePair<UserCharacterInfo, DPSInfo>> SetUpdate(eGameType gameType)
    {
        canUpdate = false;
        needUpdate[(int)gameType] = false;

        Dictionary<UserCharacterInfo, DPSInfo> gameDPSDict = null;

        switch (gameType)
        {
            case eGameType.Stage:
                gameDPSDict = stageDPSDict;
                break;

            case eGameType.Dungeon:
                gameDPSDict = dungeonDPSDict;
                break;

            case eGameType.PvP:
                gameDPSDict = pvpDPSDict;
                break;
        }

        // A new list is returned, but its DPSInfo values are the same objects the dictionary
        // holds, so later hits change them.
        List<KeyValuePair<UserCharacterInfo, DPSInfo>> playersDPSList = new List<KeyValuePair<UserCharacterInfo, DPSInfo>>(gameDPSDict);

        playersDPSList.Sort(
        delegate(KeyValuePair<UserCharacterInfo, DPSInfo> first,
                 KeyValuePair<UserCharacterInfo, DPSInfo> next)
        {
            // The arguments are swapped to sort by totalDamage in descending order: with totals of
            // 500 and 200, the 500 hero comes first.
            return next.Value.totalDamage.CompareTo(first.Value.totalDamage);
        }
    );

        return playersDPSList;
    }

    /// <summary>
    /// Sums the physical and magic slots of the mode. Any other game type returns 0.
    /// </summary>
    public long GetTotalDamage(eGameType gameType)
    {
        switch (gameType)
        {
            case eGameType.Stage:
                return stageTotalDamage[0] + stageTotalDamage[1];

            case eGameType.PvP:
                return pvpTotalDamage[0] + pvpTotalDamage[1];

            case eGameType.Dungeon:
                return dungeonTotalDamage[0] + dungeonTotalDamage[1];
        }

        return 0;
    }
}
