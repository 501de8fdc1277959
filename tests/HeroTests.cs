/*
 * Drives the hero screens through TestGame.Run scripts of "click Type.Method", "seconds n",
 * "frames n" and "show Type" lines, then reads the UI components found with UnityPlayer.FindActive
 * and the hero and asset state kept on the DataManager singleton. All the tests share one running
 * game, so a test sets each asset or item count it spends with SetAsset or SetItemCount instead of
 * trusting what earlier tests left. Where the running battle could earn gold while a test counts,
 * the test pauses the GameManager and resumes it afterwards. The last three theories build a
 * UserCharacterInfo directly and check the cost and stat formulas without any UI.
 */
using System;
using System.Linq;
using Server20;
using UnityEngine;
using Xunit;

// The heroes: the hero list, a hero's info, level up, reinforce, auto level up, promotion, reset, purchase, positions, skills.
// One game is started for the class (a new player past the prologue); each test gives itself what it spends.
public class HeroTests : IClassFixture<HeroTests.Game>
{
    /// <summary>
    /// xUnit builds this once for the class through IClassFixture, before the first test runs
    /// </summary>
    public class Game
    {
        public Game()
        {
            TestGame.NewWorld();
            TestGame.StartGame();
            // at most 20 rounds of five seconds and two dialog taps, stopping as soon as the
            // prologue counts as finished
            for (int i = 0; i < 20 && !Data.userData.IsFinishedShowPrologue(); i++)
                TestGame.Run("seconds 5\nclick Prologue.OnClick_Dialog\nclick Prologue.OnClick_Dialog");
            // then waits for the prologue to finish, with 60 as RunUntil's limit
            TestGame.RunUntil(() => Data.userData.IsFinishedShowPrologue(), 60);
        }
    }

    /// <summary>
    /// the shared data manager every test reads assets and heroes from
    /// </summary>
    static DataManager Data => Singleton<DataManager>.Instance;

    // the hero tab opened anew, with no popup left open
    static void OpenHeroTab()
    {
        // a second passes first so a popup opened by the last step is showing before the loop
        // looks for one
        TestGame.Run("seconds 1");
        while (MessageBoxManager.Instance.IsActiveMessageBox()) TestGame.Run("seconds 1\nclick MessageBoxManager.OnClick_Close");
        // the world map is opened before the hero tab so the hero click opens it afresh, whatever
        // tab was showing
        TestGame.Run("click MainMenu.OnClick_WorldMap\nclick MainMenu.OnClick_Hero\nseconds 1");
    }

    // a hero's info, from its item in the hero list: the first tap selects it, the second opens it
    static UserCharacterInfo OpenFirstHeroInfo()
    {
        OpenHeroTab();
        // the check keeps an item that is already selected from taking a third tap
        if (!Active<HeroItem>().IsSelected()) TestGame.Run("click HeroItem.OnClick_Item");
        TestGame.Run("click HeroItem.OnClick_Item");
        return HeroUI.Instance.GetSelectedHero();
    }

    /// <summary>
    /// sets the asset by its difference: with 30 held and 5 wanted, UpdateAsset gets -25
    /// </summary>
    static void SetAsset(eAssetType asset, long amount) => Data.UpdateAsset(asset, amount - Data.GetAssetAmount(asset));

    /// <summary>
    /// consumes or adds only the difference; an equal count leaves the bag untouched
    /// </summary>
    static void SetItemCount(ItemInfo item, int count)
    {
        int have = InventoryManager.Instance.GetItemCount(item);
        if (have > count) InventoryManager.Instance.ConsumeItem(item, have - count);
        else if (have < count) InventoryManager.Instance.AddItem(item, count - have);
    }

    /// <summary>
    /// the first active component of the type, or null when none is active
    /// </summary>
    static T Active<T>() where T : Component => UnityPlayer.FindActive<T>();

    static T[] ActiveAll<T>() where T : Component
    {
        var list = new System.Collections.Generic.List<T>();
        // indexes run from 1 upward until FindActive returns null, the same numbering the scripts'
        // "Type#n" uses
        for (T c; (c = UnityPlayer.FindActive<T>(list.Count + 1)) != null;) list.Add(c);
        return list.ToArray();
    }

    // the hero list's items shown, in its order
    static AllHeroItem[] ListedHeroes(AllHeroList list) => Enumerable.Range(0, list.grid.transform.childCount)
        .Select(i => list.grid.transform.GetChild(i)).Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<AllHeroItem>()).ToArray();

    /// <summary>
    /// closes the top popup, with a second either side for its open and close animations
    /// </summary>
    static void ClosePopup() => TestGame.Run("seconds 1\nclick MessageBoxManager.OnClick_Close\nseconds 1");

    [Theory]
    [InlineData("OnClick_Tab2", eUnitJob.Assassin, "weapon_sword", 3)]   // assassins: sword; fabric, leather, chain
    [InlineData("OnClick_Tab5", eUnitJob.Knight, "weapon_sword", 4)]     // knights: sword; every armour up to plate
    [InlineData("OnClick_Tab7", eUnitJob.Mage, "weapon_staff", 1)]       // mages: staff; fabric only
    public void AllHeroList_ATabListsOnlyItsJob_WithItsWeaponAndArmours(string tab, eUnitJob job, string weapon, int armours)
    {
        OpenHeroTab();
        TestGame.Run("click UIManager.OnClick_ShowAllHero\nseconds 1");
        // before a tab is chosen the list shows every hero the character data holds
        Assert.Equal(Data.userData.userCharacterData.GetAllCharacterList().Count, ActiveAll<AllHeroItem>().Length);

        // the returned text is the "show ToolTip" output of the weapon tooltip
        string shown = TestGame.Run("click AllHeroList." + tab + "\nseconds 1\nclick AllHeroList.OnClick_Weapon\nshow ToolTip");
        AllHeroList list = Active<AllHeroList>();
        AllHeroItem[] items = ListedHeroes(list);
        Assert.Equal(Data.userData.userCharacterData.GetAllCharacterList(job).Count, items.Length);
        // every listed hero has the tab's job, and the count matches that job's list in the
        // character data
        Assert.All(items, i => Assert.Equal(job, i.GetHero().GetJob()));
        // the first hero of the tab is selected on its own, and its name, weapon icon and armour
        // icons fill the detail panel
        Assert.True(items[0].IsSelected());
        Assert.StartsWith(items[0].GetHero().GetHeroName(), list.heroName.text);
        Assert.Equal(weapon, list.heroWeaponIcon.spriteName);
        Assert.Contains("text: " + Util.GetWeaponString(job), shown);
        // only the armour icons left active count, one for each armour the job can wear
        Assert.Equal(armours, list.heroArmorIcon.Count(i => i.gameObject.activeSelf));
        TestGame.Run("click AllHeroList.Close");
    }

    [Fact]
    public void HeroItem_TheSecondTapOpensTheHeroInfo_WithItsStatsSkillsAndAbilities()
    {
        UserCharacterInfo hero = OpenFirstHeroInfo();
        HeroInfoUI info = Active<HeroInfoUI>();
        // the main hero panel hides while the info is open
        Assert.False(HeroUI.Instance.main.activeSelf);
        Assert.Equal("Lv." + hero.level, info.level.text);
        // the first four stat types fill the first four labels, in the default abbreviated form
        for (int i = 0; i < 4; i++) Assert.Equal(hero.GetTotalStatLongValue((eStatType)i).ToAbbFormat(), info.statValue[i].text);
        // one skill item for each of the hero's skills
        Assert.Equal(hero.GetSkillList().Count, ActiveAll<HeroInfoSkillItem>().Length);

        TestGame.Run("click HeroInfoUI.OnClick_Tab2\nseconds 1");
        HeroInfoAbilityItem[] abilities = ActiveAll<HeroInfoAbilityItem>();
        Assert.Equal(15, abilities.Length);   // the stats, then the battle power
        // index 14 is the last of the fifteen abilities
        Assert.Equal(hero.GetTotalBattlePower().ToNumberFormat(), abilities[14].realValue.text);

        TestGame.Run("click HeroInfoUI.OnClick_Close");
        // closing the info brings the main panel back
        Assert.True(HeroUI.Instance.main.activeSelf);
    }

    [Fact]
    public void HeroItem_LevelUp_PaysGoldAndRaisesLevelAndStats_AndTooLittleGoldLevelsNothing()
    {
        OpenHeroTab();
        HeroItem item = Active<HeroItem>();
        UserCharacterInfo hero = item.hero;
        int level = hero.level;
        long attack = hero.GetTotalStatLongValue(eStatType.Attack);
        GameManager.Instance.SetPause(true);   // the battle waits: no gold is earned while the test counts
        // silver is set to the price of ten levels plus 5, so the ten-level button spends exactly
        // that price and leaves 5
        SetAsset(eAssetType.Silver, hero.GetAmountForLevelUp(10) + 5);

        // the second button raises ten levels at once
        TestGame.Run("click HeroItem.OnClick_Button2");
        Assert.Equal(level + 10, hero.level);
        Assert.Equal(5, Data.GetAssetAmount(eAssetType.Silver));
        Assert.True(hero.GetTotalStatLongValue(eStatType.Attack) > attack);
        Assert.Equal("Lv." + hero.level, item.level.text);
        // the item's level label and first stat label redraw after the level up
        Assert.Equal(hero.GetTotalStatLongValue(eStatType.Attack).ToAbbFormat(), item.statLabel[0].text);

        // with 5 silver left the one-level button changes neither level nor silver, and it shows
        // disabled
        TestGame.Run("click HeroItem.OnClick_Button1");
        Assert.Equal(level + 10, hero.level);
        Assert.Equal(5, Data.GetAssetAmount(eAssetType.Silver));
        Assert.False(item.button[0].isEnabled);
        GameManager.Instance.SetPause(false);
    }

    [Fact]
    public void HeroInfo_Reinforce_PaysRebirthPoints_AndTooFewOpenTheNotEnoughAssetPopup()
    {
        UserCharacterInfo hero = OpenFirstHeroInfo();
        int reinforce = hero.reinforceLevel;
        // with no rebirth points a single reinforce is refused and the not-enough-asset popup
        // opens
        SetAsset(eAssetType.RebirthPoint, 0);
        TestGame.Run("click HeroInfoUI.OnClick_Reinforce1");
        Assert.Equal(reinforce, hero.reinforceLevel);
        Assert.NotNull(Active<NotEnoughAssetConfirm>());
        ClosePopup();

        // exactly the price of ten reinforce levels, so the ten-level reinforce leaves 0
        SetAsset(eAssetType.RebirthPoint, hero.GetAmountHonorForReinforce(10));
        TestGame.Run("click HeroInfoUI.OnClick_Reinforce10");
        Assert.Equal(reinforce + 10, hero.reinforceLevel);
        Assert.Equal(0, Data.GetAssetAmount(eAssetType.RebirthPoint));
        // the info's reinforce label reads "+" and the new level
        Assert.Equal("+" + hero.reinforceLevel, Active<HeroInfoUI>().reinforce.text);
    }

    [Fact]
    public void AutoLevelUp_PlusAndMinusSetTheHours_StartPaysJewels_ThenHeroesLevelUpWithTheirGold()
    {
        OpenHeroTab();
        // no jewels, so the start below must be refused
        SetAsset(eAssetType.Jewel, 0);
        // two Plus taps and one Minus from the popup's starting count leave 2 hours
        TestGame.Run("click HeroUI.OnClick_AutoLevelUp\nseconds 1\nclick AutoLevelUp.OnClick_Plus\nclick AutoLevelUp.OnClick_Plus\nclick AutoLevelUp.OnClick_Minus");
        AutoLevelUp popup = Active<AutoLevelUp>();
        Assert.Equal("2 " + Locale.Text("시간"), popup.time.text);
        Assert.Equal("20", popup.assetAmount.text);   // 5 jewels x 2 hours x 2 hours
        TestGame.Run("click AutoLevelUp.OnClick_Start");
        // starting without the jewels opens the not-enough-asset popup instead
        Assert.NotNull(Active<NotEnoughAssetConfirm>());
        ClosePopup();

        try
        {
            // jewels at exactly the price, and silver for the heroes' level ups while the auto
            // level up runs
            SetAsset(eAssetType.Jewel, 20);
            SetAsset(eAssetType.Silver, 1000000);
            // the purchased heroes' levels summed before the start, to compare after
            int levels = Data.userData.userCharacterData.GetPurchasedCharacterList(false).Sum(h => h.level);
            TestGame.Run("click AutoLevelUp.OnClick_Start");
            Assert.Equal(0, Data.GetAssetAmount(eAssetType.Jewel));
            TestGame.Run("seconds 3");
            // the popup closes once auto level up has started
            Assert.Null(Active<AutoLevelUp>());
            Assert.True(Data.userData.userSaveData.IsRemainAutoLevelUpTime());
            // within three seconds the heroes have gained levels and spent some of the silver
            Assert.True(Data.userData.userCharacterData.GetPurchasedCharacterList(false).Sum(h => h.level) > levels);
            Assert.True(Data.GetAssetAmount(eAssetType.Silver) < 1000000);
        }
        finally
        {
            // finally ends the auto level up even when an assertion above fails, so it cannot run
            // on into the next test in the shared game
            Data.userData.userSaveData.finishAutoLevelUpTime = string.Empty;   // the other tests count their gold
        }
    }

    [Fact]
    public void Promotion_PaysGoldAndMaterials_ThenItsProgressRaisesTheGradeAndDoublesTheStats()
    {
        UserCharacterInfo hero = OpenFirstHeroInfo();
        ItemInfo essence = hero.GetUpgradeEssence(), material = hero.GetUpgradeMaterial();
        // no gold, so the first Process is refused with the not-enough-asset popup
        SetAsset(eAssetType.Gold, 0);
        TestGame.Run("click HeroInfoUI.OnClick_Promotion\nseconds 1\nclick HeroPromotion.OnClick_Process");
        Assert.NotNull(Active<NotEnoughAssetConfirm>());
        ClosePopup();

        GameManager.Instance.SetPause(true);
        SetAsset(eAssetType.Gold, hero.GetPromotionAmount());
        SetItemCount(essence, hero.GetUpgradeEssenceCount());
        // gold and essences are exact while the material is one short, so the refusal comes from
        // the item check, as the not-enough-item popup
        SetItemCount(material, hero.GetUpgradeMaterialCount() - 1);
        TestGame.Run("click HeroPromotion.OnClick_Process");
        Assert.NotNull(Active<NotEnoughItemConfirm>());
        ClosePopup();

        SetItemCount(material, hero.GetUpgradeMaterialCount());
        // attack before promotion, to compare with the doubled value
        long attack = hero.GetTotalStatLongValue(eStatType.Attack);
        TestGame.Run("click HeroPromotion.OnClick_Process\nseconds 3");
        HeroPromotionProgress progress = Active<HeroPromotionProgress>();
        // after three seconds the progress popup shows its button
        Assert.True(progress.button.activeSelf);
        Assert.Equal(2, hero.GetGrade());   // a new player's heroes start at grade 1; grade 2 doubles the stats
        Assert.Equal(attack * 2, hero.GetTotalStatLongValue(eStatType.Attack));
        Assert.Equal(0, Data.GetAssetAmount(eAssetType.Gold));
        Assert.Equal(0, InventoryManager.Instance.GetItemCount(essence));
        // gold, essences and materials were set to exact amounts, so each ends at 0
        Assert.Equal(0, InventoryManager.Instance.GetItemCount(material));
        // confirming the progress returns to the promotion window
        TestGame.Run("click MessageBoxManager.OnClick_Confirm\nseconds 1");
        Assert.NotNull(Active<HeroPromotion>());
        GameManager.Instance.SetPause(false);
    }

    [Fact]
    public void Reset_TakesAnOblivionBead_ReturnsEightyPercentOfTheRebirthPointsPaid_AndClearsTheReinforceLevel()
    {
        OpenHeroTab();
        // the second hero is opened, as the assertion below expects exactly 10 from reinforce
        // level 0, and the first hero may already have been reinforced by the reinforce test in
        // this shared game; the first tap selects, the second opens
        TestGame.Run("click HeroItem#2.OnClick_Item\nclick HeroItem#2.OnClick_Item");
        UserCharacterInfo hero = HeroUI.Instance.GetSelectedHero();
        long paid = hero.GetAmountHonorForReinforce(10);
        SetAsset(eAssetType.RebirthPoint, paid);
        TestGame.Run("click HeroInfoUI.OnClick_Reinforce10");
        Assert.Equal(10, hero.reinforceLevel);

        ItemInfo bead = Singleton<ItemData>.Instance.GetItem(eItemID.OblivionBead);
        // without an oblivion bead the reset is refused and the reinforce level stays at 10
        SetItemCount(bead, 0);
        TestGame.Run("click HeroInfoUI.OnClick_Reset\nseconds 1\nclick HeroReset.OnClick_Reset");
        Assert.NotNull(Active<NotEnoughItemConfirm>());
        Assert.Equal(10, hero.reinforceLevel);
        ClosePopup();

        // the refund is the payment times 0.8 in float, truncated: 1000 paid gives 800
        long refund = (long)(paid * 0.8f);
        // the reset popup shows the refund before it is taken
        Assert.Equal(refund.ToNumberFormat(), Active<HeroReset>().assetAmount[0].text);
        // one bead, so the reset leaves none
        SetItemCount(bead, 1);
        TestGame.Run("click HeroReset.OnClick_Reset\nseconds 1");
        Assert.Equal(0, hero.reinforceLevel);
        Assert.Equal(refund, Data.GetAssetAmount(eAssetType.RebirthPoint));
        Assert.Equal(0, InventoryManager.Instance.GetItemCount(bead));
        // the reset popup closes once done
        Assert.Null(Active<HeroReset>());
    }

    [Fact]
    public void AllHeroList_Purchase_PaysJewels_AndTheHeroJoinsTheTeamList()
    {
        OpenHeroTab();
        TestGame.Run("click UIManager.OnClick_ShowAllHero\nseconds 1");
        // the first hero, in list order, not yet bought
        AllHeroItem item = ListedHeroes(Active<AllHeroList>()).First(i => !i.GetHero().purchased);
        // its 1-based index among the active items, for the "AllHeroItem#n" script name
        int n = Array.IndexOf(ActiveAll<AllHeroItem>(), item) + 1;
        UserCharacterInfo hero = item.GetHero();
        // one jewel short of the price
        SetAsset(eAssetType.Jewel, hero.GetAmountForPurchase() - 1);
        TestGame.Run($"click AllHeroItem#{n}.OnClick_Item\nseconds 1\nclick AllHeroList.OnClick_Purchase\nseconds 1");
        // the purchase popup's OK button is disabled when the jewels are short
        Assert.False(Active<NeedAssetQuestion>().buttonOK.isEnabled);
        ClosePopup();

        // exactly the price, so the purchase leaves 0
        SetAsset(eAssetType.Jewel, hero.GetAmountForPurchase());
        TestGame.Run("click AllHeroList.OnClick_Purchase\nseconds 1\nclick NeedAssetQuestion.OnClick_Purchase\nseconds 1");
        Assert.True(hero.purchased);
        Assert.Equal(0, Data.GetAssetAmount(eAssetType.Jewel));
        // once bought, the purchase control hides
        Assert.False(Active<AllHeroList>().purchaseObject.activeSelf);
        TestGame.Run("click AllHeroList.Close\nseconds 1\nclick HeroUI.OnClick_TeamManagement");
        // the team management list now names the hero
        Assert.Contains(hero.GetHeroName(), Active<TeamManagementHeroList>().heroListLabel.text);
        TestGame.Run("click TeamManagementUI.OnClick_Close");
    }

    [Fact]
    public void TeamManagement_PutsTheChosenHeroOnTheTappedPosition_AndApplyMakesItItsBattlePosition()
    {
        OpenHeroTab();
        TestGame.Run("click HeroUI.OnClick_TeamManagement");
        // the first purchased hero, which the team list shows as index 0
        UserCharacterInfo hero = Data.userData.userCharacterData.GetPurchasedCharacterList(true)[0];
        PositionItem[] positions = Position.Instance.positionItem;
        // the first empty position; the test needs one to exist
        int empty = Array.FindIndex(positions, p => p.IsEmpty());
        // the hero's current position, or -1 when it is not placed
        int old = Array.FindIndex(positions, p => p.GetHero() == hero);

        // the hero is chosen in the list first, then the position is tapped; positions are
        // numbered from 1 in scripts
        TestGame.Run($"click TeamManagementHeroList.OnClick_Hero 0\nclick PositionItem#{empty + 1}.OnClick_Item");
        Assert.Same(hero, positions[empty].GetHero());
        // a hero moved from another position leaves that one empty
        Assert.True(old < 0 || positions[old].IsEmpty());
        Assert.Equal(hero.GetPortrait(), positions[empty].icon.spriteName);

        TestGame.Run("click TeamManagementUI.OnClick_Apply");
        // a position index maps to its unit position by adding 1: index 2 becomes (eUnitPosition)3
        Assert.Equal((eUnitPosition)(empty + 1), hero.allPosition);
        Assert.False(HeroUI.Instance.IsShowTeamManagementUI());
        Assert.True(HeroUI.Instance.main.activeSelf);

        // a hero taken off the team: the stage runs on without an error, and the DPS meter lists only the placed heroes
        int errors = UnityPlayer.Errors.Count;
        // tapping the hero's own position again takes it off; thirty seconds let the stage run on
        TestGame.Run($"click HeroUI.OnClick_TeamManagement\nclick PositionItem#{empty + 1}.OnClick_Item\nclick TeamManagementUI.OnClick_Apply\nseconds 30");
        Assert.Equal(eUnitPosition.None, hero.allPosition);
        // only errors logged after the count taken above count
        Assert.Empty(UnityPlayer.Errors.Skip(errors));
        TestGame.Run("click HeroUI.ShowMenu DPS 0\nseconds 2");
        string[] rows = UnityEngine.Object.FindObjectsOfType<DPSItem>().Where(i => i.gameObject.activeInHierarchy).Select(i => i.heroName.text).ToArray();
        // both sides are sorted, so the order of the DPS rows does not matter
        Assert.Equal(Data.userData.userCharacterData.GetAllocatedCharacterList().Select(h => h.GetHeroName()).OrderBy(n => n), rows.OrderBy(n => n));
    }

    [Fact]
    public void SkillLevelUp_PaysGold_AndASkillReadiedOnTheSkillBarShowsOnTheReadyBar()
    {
        UserCharacterInfo hero = OpenFirstHeroInfo();
        // the hero's first skill, cast to SkillData to reach its level and cost
        SkillData skill = (SkillData)hero.GetSkillList()[0];
        int level = skill.level;
        // no gold, so the skill level up is refused
        SetAsset(eAssetType.Gold, 0);
        TestGame.Run("click HeroInfoSkillItem.OnClick_LevelUp");
        Assert.NotNull(Active<NotEnoughAssetConfirm>());
        ClosePopup();

        // paused around the level up so the battle earns no gold between setting and spending it
        GameManager.Instance.SetPause(true);
        // exactly the price of one level, so the level up leaves 0
        SetAsset(eAssetType.Gold, skill.GetLevelUpCost(1));
        TestGame.Run("click HeroInfoSkillItem.OnClick_LevelUp");
        GameManager.Instance.SetPause(false);
        Assert.Equal(level + 1, skill.level);
        Assert.Equal(0, Data.GetAssetAmount(eAssetType.Gold));
        // the skill item's name label ends with its new level
        Assert.EndsWith("Lv." + skill.level, Active<HeroInfoSkillItem>().skillName.text);

        // on the battle field the hero picked shows its skill bar; a skill that does not cast itself, once ready, is readied by a tap
        skill.SetAuto(false);
        TestGame.Run("click HeroInfoUI.OnClick_Close");
        GameManager.Instance.SetPause(true);   // the battle stands still meanwhile: no other skill readies, no stage changes
        // picking the hero on the field shows its skill bar; one frame lets the bar build
        UnitManager.Instance.GetHero(hero).Picking();
        TestGame.Run("frames 1");
        HeroSkillItem[] bar = ActiveAll<HeroSkillItem>();
        // n is the 1-based index of the first skill item whose parent is the skill bar's grid,
        // since skill items may be active elsewhere too
        int n = Array.FindIndex(bar, b => b.transform.parent == HeroUI.Instance.skillUI.skillGrid.transform) + 1;
        skill.SetReadySkill();   // its cool time is over
        // a press followed by a release is the tap
        TestGame.Run($"click HeroSkillItem#{n}.OnPress\nclick HeroSkillItem#{n}.OnRelease");
        // the ready bar now holds an item with this skill's icon
        Assert.Contains(ActiveAll<HeroSkillReadyItem>(), r => r.transform.parent == HeroUI.Instance.skillUI.readyGrid.transform && r.icon.spriteName == skill.icon);
        GameManager.Instance.SetPause(false);
    }

    [Theory]
    [InlineData(1, 1, 31)]                  // (1 x 10)^1.5 = 31.6
    [InlineData(4, 1, 252)]                 // (4 x 10)^1.5 = 252.98
    [InlineData(1, 3, 31 + 89 + 164)]       // each level's price: 31.6, 89.4, 164.3
    public void LevelUpCost_IsTheSumOfEachLevelsPrice(int level, int levels, long cost)
    {
        // each level's price is truncated before the sum: 31 + 89 + 164 gives 284, not the 285
        // that truncating 285.3 would give
        Assert.Equal(cost, new UserCharacterInfo(Data.userData) { level = level }.GetAmountForLevelUp(levels));
    }

    [Theory]
    [InlineData(1, 0, 1, 120)]     // base 100, +20% a level
    [InlineData(10, 0, 1, 300)]
    [InlineData(1, 4, 1, 320)]     // +50% a reinforce level
    [InlineData(1, 0, 2, 240)]     // the grade multiplies: x2, x4, x6, x8
    [InlineData(1, 0, 3, 480)]
    [InlineData(10, 4, 5, 4000)]
    public void Stat_GrowsWithLevelAndReinforce_AndTheGradeMultipliesIt(int level, int reinforce, int grade, long attack)
    {
        // a worked row: level 10 and reinforce 4 add 200% and 200% to the base 100, giving 500,
        // and grade 5 multiplies by 8, giving 4000
        UserCharacterInfo hero = new UserCharacterInfo(Data.userData) { level = level, reinforceLevel = reinforce, grade = grade };
        hero.defaultStat[(int)eStatType.Attack] = 100f;
        Assert.Equal(attack, hero.GetTotalStatLongValue(eStatType.Attack));
    }

    [Theory]
    [InlineData(eUnitID.GrandKnight, 1, 15000, 5, eItemID.DragonHeart, 2)]
    [InlineData(eUnitID.Marksman, 2, 60000, 10, eItemID.AncientStone, 4)]
    [InlineData(eUnitID.Necromancer, 4, 240000, 20, eItemID.SpritDead, 8)]
    public void PromotionCost_GrowsWithTheGrade_AndTheMaterialFollowsTheJob(eUnitID unit, int grade, long gold, int essences, eItemID material, int materials)
    {
        // across these rows the gold is 15,000 times the grade squared, the essences 5 a grade and
        // the materials 2 a grade
        UserCharacterInfo hero = new UserCharacterInfo(Data.userData) { unitID = unit, grade = grade };
        Assert.Equal(gold, hero.GetPromotionAmount());
        Assert.Equal(essences, hero.GetUpgradeEssenceCount());
        Assert.Equal(material, hero.GetUpgradeMaterial().itemID);
        Assert.Equal(materials, hero.GetUpgradeMaterialCount());
    }
}
