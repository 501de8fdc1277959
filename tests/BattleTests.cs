// The stage battle: units fight, damage shows, stages are cleared or lost, the DPS meter, the auto-battle result;
// and the damage, buff and skill rules the battle rests on.
using System;
using System.Linq;
using Server20;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test first calls Playing, so the tests share one running game unless a test paused it or
/// cleared started.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// The GameManager that Playing last set up. Playing keeps it only while it is still the
    /// active, unpaused one; setting it to null forces a fresh game on the next call.
    /// </summary>
    static GameManager started;

    static UserData User => Singleton<DataManager>.Instance.userData;
    static UnitManager Units => UnitManager.Instance;
    static long Gold => Singleton<DataManager>.Instance.GetAssetAmount(eAssetType.Gold);

    // one game for the class, past its prologue and fighting stages; started anew when another test left it
    static void Playing()
    {
        // A game left paused, replaced or gone fails this check, so a new world is built and the
        // game is started again.
        if (UnityPlayer.FindActive<GameManager>() is GameManager game && game == started && !game.IsPause()) return;
        TestGame.NewWorld();
        TestGame.StartGame();
        // At most ten rounds of two dialog clicks and ten seconds of play, ending early once the
        // save says the prologue was shown.
        for (int i = 0; i < 10 && !User.IsFinishedShowPrologue(); i++)
            TestGame.Run("click Prologue.OnClick_Dialog\nclick Prologue.OnClick_Dialog\nseconds 10");
        started = UnityPlayer.FindActive<GameManager>();
        // Returns only once every manager is initialised, the game is unpaused and at least one
        // enemy is alive, with a limit of 30.
        TestGame.RunUntil(() => GameManager.allInited && !started.IsPause() && Units.GetAliveUnitCount(eUnitTeam.Enemy) > 0, 30);
    }

    // until a battle is on: enemies to fight and no result yet
    static void Fighting() => TestGame.RunUntil(() => !started.IsFinishedBattle() && Enemies().Length > 0, 10);

    /// <summary>
    /// Only the first ally is asked for its enemies, and only the living ones are kept; with no
    /// allies the array is empty.
    /// </summary>
    static Unit[] Enemies() => Units.GetAllyList().Take(1).SelectMany(u => Units.GetEnemies(u)).Where(u => u.IsAlive()).ToArray();

    [Fact]
    public void StageBattle_ShowsDamage_DropsHPBars_KillsUnits_AndAClearedStageGrantsItsGoldAndStartsTheNext()
    {
        Playing();
        bool text = false, bar = false, killed = false;
        int stage = 0;
        long gold = 0, reward = 0;
        // a lost battle (the party is weak past stage 4) goes back; the next clear is the one checked
        for (int tries = 0; tries < 4 && (tries == 0 || started.GetCurrentStage() != stage + 1); tries++)
        {
            Fighting();
            stage = started.GetCurrentStage();
            gold = Gold;
            // The reward for a first clear uses log base 1.2 and a replay uses log base 1.3. At
            // stage 5, a first clear gives log1.2(100) * 10 + 2, about 254.6, and a replay gives
            // log1.3(10) * 4 + 2, about 37.1, both passed to Util.ToLong.
            reward = User.GetClearedRealMaxStageLevel() < stage ? Util.ToLong(Mathf.Log(stage * 20, 1.2f) * 10 + 2) : Util.ToLong(Mathf.Log(stage * 2, 1.3f) * 4 + 2);
            // The flags are or-ed in on every check, so a sight in any battle counts. The wait
            // ends when the stage number changes either way, with a limit of 60.
            TestGame.RunUntil(() =>
            {
                text |= UnityEngine.Object.FindObjectsOfType<CombatText>().Any(c => c.gameObject.activeInHierarchy && c.text.text.Length > 0);
                bar |= UnityEngine.Object.FindObjectsOfType<HPBar>().Any(h => h.hpGauge.gameObject.activeInHierarchy && h.hpGauge.fillAmount < 1f);
                killed |= Units.GetAliveUnitCount(eUnitTeam.Enemy) == 0;
                return started.GetCurrentStage() != stage;
            }, 60);
        }

        Assert.True(text && bar && killed, "combat text " + text + ", hp bar " + bar + ", enemies killed " + killed);
        Assert.Equal(stage + 1, started.GetCurrentStage());
        // The gold and reward come from the last pass, so the clear's reward must be the only gold
        // gained in that battle.
        Assert.Equal(gold + reward, Gold);
        // The text that the "show GameManager" command prints must already name the next stage.
        Assert.Contains("STAGE " + (stage + 1), TestGame.Run("show GameManager"));
    }

    [Fact]
    public void LostBattle_GoesBackFourStages_WithEveryHeroBack()
    {
        Playing();
        Fighting();
        int stage = started.GetCurrentStage();
        long gold = Gold;
        // Heroes are set to 1 HP on every check and enemies are healed to a huge maximum, so the
        // battle can only end in a loss.
        TestGame.RunUntil(() =>
        {
            foreach (Unit hero in Units.GetAllyList().Where(u => u.IsAlive())) hero.SetHP(1);
            foreach (Unit enemy in Enemies())
            {
                enemy.statLongValue[(int)eStatType.Stamina] = 1000000;
                enemy.SetHP(enemy.GetMaxHP());
            }
            return started.GetCurrentStage() != stage;
        }, 30);
        // Waits for the enemies of the stage that the loss sent the game back to.
        TestGame.RunUntil(() => Units.GetAliveUnitCount(eUnitTeam.Enemy) > 0, 10);

        // The game steps back four stages but never below stage 1. Stage 10 goes to 6, and stage 3
        // goes to 1.
        Assert.Equal(Math.Max(1, stage - 4), started.GetCurrentStage());
        // A loss gives no gold.
        Assert.Equal(gold, Gold);
        // Every allocated hero is alive again, including those killed by the loss.
        Assert.Equal(User.userCharacterData.GetAllocatedCharacterList().Count, Units.GetAliveUnitCount(eUnitTeam.Ally));
    }

    [Fact]
    public void DPSMeter_ListsEachHerosDamageAndShare_TabsSwitch_ClearEmptiesIt_PauseStopsIt()
    {
        Playing();
        TestGame.Run("click HeroUI.ShowMenu DPS -1\nseconds 3");
        // Forces a refresh now, so the rows match the manager's current numbers.
        DPSManager.Instance.SetNeedUpdate();
        UnityPlayer.FindActive<DPSUI>().BattleUpdate();
        // Only the shown rows count, put in order by the number in their rank text.
        DPSItem[] items = UnityEngine.Object.FindObjectsOfType<DPSItem>().Where(i => i.gameObject.activeInHierarchy).OrderBy(i => int.Parse(i.rank.text)).ToArray();
        Assert.Equal(User.userCharacterData.GetAllocatedCharacterList().Count, items.Length);
        long total = DPSManager.Instance.GetTotalDamage(eGameType.Stage);
        Assert.True(total > 0);
        var shown = DPSManager.Instance.SetUpdate(eGameType.Stage);
        Assert.Equal(items.Length, shown.Count);
        for (int i = 0; i < items.Length; i++)
        {
            // SetUpdate's list is in the same order as the ranks, so row i shows entry i's hero.
            Assert.Same(shown[i].Key, items[i].GetHero());
            // One decimal in invariant culture. For example, 1234 out of 5000 is 24.68, which
            // shows as "(24.7%)".
            string share = (shown[i].Value.totalDamage / (double)total * 100).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
            Assert.EndsWith("(" + share + "%)", items[i].damage.text);
        }
        Assert.Equal(total, shown.Sum(s => s.Value.totalDamage));
        // each hero's share of the physical damage is kept up as the others hit: the shares add up to one
        Assert.Equal(1, shown.Sum(s => s.Value.physicsDamageRatio), 3);

        // On the second tab every shown row reads zero damage and zero share.
        TestGame.Run("click DPSUI.OnClick_Tab dpsUI/tabItem[1]\nseconds 1");
        Assert.All(UnityEngine.Object.FindObjectsOfType<DPSItem>().Where(i => i.gameObject.activeInHierarchy), i => Assert.EndsWith(": 0(0%)", i.damage.text));
        TestGame.Run("click DPSUI.OnClick_Tab dpsUI/tabItem[0]");

        UnityPlayer.FindActive<DPSUI>().OnClick_Clear();
        Assert.Equal(0, DPSManager.Instance.GetTotalDamage(eGameType.Stage));
        Assert.All(DPSManager.Instance.SetUpdate(eGameType.Stage), s => Assert.Equal(0, s.Value.totalDamage + s.Value.physicsDamageRatio + s.Value.magicDamageRatio));

        // The first click pauses the meter, and the totals stay put through four seconds of
        // fighting. The second click resumes it, and the total then grows.
        TestGame.Run("click DPSUI.OnClick_Pause");
        long paused = DPSManager.Instance.GetTotalDamage(eGameType.Stage);
        TestGame.Run("seconds 4");
        Assert.Equal(paused, DPSManager.Instance.GetTotalDamage(eGameType.Stage));
        TestGame.Run("click DPSUI.OnClick_Pause\nseconds 4");
        Assert.True(DPSManager.Instance.GetTotalDamage(eGameType.Stage) > paused);
    }

    [Fact]
    public void AutoBattleResult_AfterNinetyMinutesAway_ShowsTheGoldAndItem_AndGetSendsThemByMail()
    {
        Playing();
        TestGame.RunUntil(() => User.GetClearedMaxStageLevel() >= 2, 60);
        // Moves the last save back by 90 minutes in the format the save keeps, then waits for the
        // save to finish. Clearing started makes the next test begin a new game.
        User.userSaveData.lastSaveTime = DateTime.Now.AddMinutes(-90).ToString("yyyy-MM-dd HH:mm:ss");
        User.SaveData();
        TestGame.RunUntil(() => User.IsFinishedSave(), 10);
        started = null;

        TestGame.StartGame();
        TestGame.RunUntil(() => UnityPlayer.FindActive<AutoBattleResult>() != null, 30);
        TestGame.Run("seconds 1");
        AutoBattleResult result = UnityPlayer.FindActive<AutoBattleResult>();
        // 90 minutes at one stage per 20 gives 4 stages by integer division.
        int increase = 90 / 20;
        long gold = GameManager.Instance.GetAutoBattleClearStageReward(increase);
        Assert.EndsWith("+" + gold.ToNumberFormat(), result.gold.text);
        ItemInfo item = result.item.GetItem();
        int mails = User.mailData.mailList.Count;

        // Collecting sends one new mail holding that gold and that item, and closes the result
        // window.
        TestGame.Run("click AutoBattleResult.OnClick_Get\nseconds 2");
        MailInfo mail = User.mailData.mailList.Last();
        Assert.Equal(mails + 1, User.mailData.mailList.Count);
        Assert.Equal(gold, mail.assetList.Single(a => a.assetType == eAssetType.Gold).amount);
        Assert.Equal(item.itemID, mail.assetList.Single(a => a.assetType == eAssetType.Item).itemID);
        Assert.Null(UnityPlayer.FindActive<AutoBattleResult>());
    }

    // how many stages the time away is worth: one per 20 minutes below stage 100, faster further on; the real count stops
    // at the best stage ever cleared
    [Theory]
    [InlineData(90, 50, 50, false, 4)]
    [InlineData(5, 50, 50, false, 1)]
    [InlineData(90, 150, 150, false, 6)]
    [InlineData(90, 2500, 2500, false, 45)]
    [InlineData(90, 50, 48, true, 2)]
    [InlineData(90, 50, 40, true, 4)]
    public void AutoBattle_StagesForTimeAway(int minutesAway, int realMax, int max, bool real, int expected)
    {
        Playing();
        // The three save fields are restored in finally, so later tests see the save as it was.
        string save = User.userSaveData.lastSaveTime;
        int saveMax = User.userSaveData.maxStageLevel, saveReal = User.userSaveData.realMaxStageLevel;
        try
        {
            // Counts back from the game's own clock, Util.Now, not DateTime.Now.
            User.userSaveData.lastSaveTime = Util.Now().ToDateTime().AddMinutes(-minutesAway).ToString("yyyy-MM-dd HH:mm:ss");
            User.userSaveData.realMaxStageLevel = realMax;
            User.userSaveData.maxStageLevel = max;
            // Worked cases: 90 minutes gives 90 / 20 = 4 stages, and 5 minutes still gives 1. For
            // the real count with a best of 50 and a current 48, only 2 stages are left to go.
            // With a current of 40, the 4 stages fit under the best.
            Assert.Equal(expected, AutoBattleResult.GetIncreaseStageForAutoBattle(real));
        }
        finally
        {
            User.userSaveData.lastSaveTime = save;
            User.userSaveData.maxStageLevel = saveMax;
            User.userSaveData.realMaxStageLevel = saveReal;
        }
    }

    // a hit: physical damage less defence, magic less magic defence, never under 5% of the blow; shields and
    // damage-reducing effects on the target; no more than the HP left
    [Theory]
    [InlineData(eDamageType.PhysicsDamage, 30, 1000, eSkillEffectType.None, 0f, 100, 70)]
    [InlineData(eDamageType.MagicDamage, 1000, 30, eSkillEffectType.None, 0f, 100, 70)]
    [InlineData(eDamageType.PhysicsDamage, 1000, 0, eSkillEffectType.None, 0f, 100, 5)]
    [InlineData(eDamageType.PhysicsDamage, 0, 0, eSkillEffectType.ReduceDamage, 0.5f, 100, 50)]
    [InlineData(eDamageType.PhysicsDamage, 0, 0, eSkillEffectType.InvinciblePhysics, 8f, 100, 0)]
    [InlineData(eDamageType.MagicDamage, 0, 0, eSkillEffectType.InvinciblePhysics, 8f, 100, 100)]
    [InlineData(eDamageType.MagicDamage, 0, 0, eSkillEffectType.InvincibleMagic, 8f, 100, 0)]
    [InlineData(eDamageType.MagicDamage, 0, 0, eSkillEffectType.InvincibleAll, 8f, 100, 0)]
    [InlineData(eDamageType.MagicDamage, 0, 0, eSkillEffectType.None, 0f, long.MaxValue / 4, -1)]
    public void Damage_Rules(eDamageType type, long defence, long magicDefence, eSkillEffectType effect, float value, long blow, long expected)
    {
        Playing();
        try
        {
            // Two living enemies are needed: one attacks, the other is hit.
            TestGame.RunUntil(() => Enemies().Length >= 2, 30);
            Unit[] enemies = Enemies();
            Unit attacker = enemies[0], target = enemies[1];
            // Float stats sit after the long stats, so a stat's index is its number less
            // LongValueMaxCount. Zeroing critical on the attacker and evade and damage reduction
            // on the target takes chance out of the hit.
            attacker.statFloatValue[(int)eStatType.Critical - (int)eStatType.LongValueMaxCount] = 0;
            foreach (eStatType stat in new[] { eStatType.Evade, eStatType.DamageReduce })
                target.statFloatValue[(int)stat - (int)eStatType.LongValueMaxCount] = 0;
            target.statLongValue[(int)eStatType.Defence] = defence;
            target.statLongValue[(int)eStatType.MagicDefence] = magicDefence;
            target.statLongValue[(int)eStatType.Stamina] = 1000;
            target.SetHP(1000);
            // The effect rides on a bullet added to the target, and it is removed again after the
            // single hit.
            BulletInfo shield = new BulletInfo { skillEffectType = effect, skillEffectValue = value };
            if (effect != eSkillEffectType.None) target.AddBullet(shield);
            // A paused game lets no other blow change the HP between reading it and checking it.
            started.SetPause(true);
            long hp = target.GetCurHP();

            target.SetDamage(attacker, type, blow);
            target.RemoveBullet(shield);

            // An expected value of -1 stands for all the HP left; the huge blow in the last row
            // must take exactly that. In the first row, a blow of 100 less a defence of 30 gives
            // 70. In the third row, the 5% floor of 100 is 5.
            Assert.Equal(expected < 0 ? hp : expected, hp - target.GetCurHP());
        }
        finally
        {
            // Unpausing in finally keeps Playing's reuse check true for the next test.
            started.SetPause(false);
        }
    }

    // a skill: the attack-speed buff a hero casts on itself speeds its attacks by its value while it lasts, then ends
    [Fact]
    public void AttackSpeedBuff_SpeedsTheCasterWhileItLasts()
    {
        Playing();
        // Waits for a living hero that has a target, and that hero both casts the buff and
        // receives it.
        TestGame.RunUntil(() => Units.GetAllyList().Any(u => u.IsAlive() && !u.IsTargetIsNull(true)), 10);
        Unit hero = Units.GetAllyList().First(u => u.IsAlive() && !u.IsTargetIsNull(true));
        float speed = hero.GetAttackSpeed();

        SkillData skill = new SkillData(eSkillID.AttackSpeedBuff, hero, 0);
        skill.SetAndUseSkill(hero);
        float value = hero.GetEffectValue(eSkillEffectType.AttackSpeedUp);
        Assert.True(value > 0);
        // The buff's value is capped at 0.5 and the result is kept between 0.3 and 10. A speed of
        // 1 with value 0.2 gives 0.8. With value 0.8 the cap gives 0.5. A speed of 0.5 with value
        // 0.5 gives 0.25, which is raised to 0.3.
        Assert.Equal(Mathf.Clamp(speed - Mathf.Min(value, 0.5f) * speed, 0.3f, 10), hero.GetAttackSpeed(), 3);

        // The effect must be gone within its duration plus 2, and then the speed is back to its
        // starting value.
        TestGame.RunUntil(() => hero.GetEffectValue(eSkillEffectType.AttackSpeedUp) == 0, skill.GetDurationTime() + 2);
        Assert.Equal(speed, hero.GetAttackSpeed(), 3);
    }

    // the magic shield guards the weakest allies for its time (8 s, at most 7 at level 1), the sleep stuns for 3 s
    [Fact]
    public void MagicShieldAndSleep_LastTheirTime()
    {
        Playing();
        Fighting();
        Unit hero = Units.GetAllyList().First(u => u.IsAlive() && !u.IsTargetIsNull(true));
        SkillData shield = new SkillData(eSkillID.MagicShield, hero, 0), sleep = new SkillData(eSkillID.Sleep, hero, 0);
        shield.SetAndUseSkill(hero);
        sleep.SetAndUseSkill(hero);
        // At level 1 the shield's time is 7, and the sleep's time is 3 to one decimal place.
        Assert.Equal(7, shield.GetDurationTime());
        Assert.Equal(3, sleep.GetDurationTime(), 1);

        TestGame.Run("seconds 2");
        // After two seconds at least one ally carries the magic shield at its value of 8.
        Assert.Contains(Units.GetAllyList(), u => u.GetEffectValue(eSkillEffectType.InvincibleMagic) == 8);
        TestGame.Run("seconds 8"); // both run out, leaving the units as they were
    }
}
