/*
 * Drives one game through its UI to check the prologue and guide, quests and their prices, auto
 * quests, missions, achievements, mail and stacked message boxes. QuestGame builds a player past
 * the prologue and the first guide, and xUnit gives that one game to the tests of QuestTests, so
 * tests set the assets, missions or quest levels they rely on before acting and close their popups
 * afterwards. Tests act either by calling a component's handler directly or through TestGame.Run
 * scripts of clicks, waits and frames. They then read the game's data through the shortcuts at the
 * top of QuestTests.
 */
using System.Collections.Generic;
using System.Linq;
using Server20;
using UnityEngine;
using Xunit;

// one new player past the prologue and the guide, shared by the tests of QuestTests
public class QuestGame
{
    /// <summary>
    /// Runs once for the class: a fresh world is started, the prologue is played, and RunUntil
    /// waits with a limit of 10 for the first guide. CloseGuide then taps through it, so the tests
    /// begin with no guide on screen.
    /// </summary>
    public QuestGame()
    {
        TestGame.NewWorld();
        TestGame.StartGame();
        TestGame.PlayPrologue();
        TestGame.RunUntil(() => GuideManager.Instance.IsShow(), 10);
        QuestTests.CloseGuide();
    }
}

public class QuestTests : IClassFixture<QuestGame>
{
    /// <summary>
    /// These shortcuts read the singleton again on each access, so they follow whatever instance
    /// the latest NewWorld or StartGame left current.
    /// </summary>
    static UserData User => Singleton<DataManager>.Instance.userData;
    static long Asset(eAssetType asset) => Singleton<DataManager>.Instance.GetAssetAmount(asset);
    static void Give(eAssetType asset, long amount) => Singleton<DataManager>.Instance.UpdateAsset(asset, amount);
    /// <summary>
    /// Gives only the difference, so the asset ends at amount: with 300 silver held,
    /// SetAsset(Silver, 1000) gives 700 and SetAsset(Silver, 0) gives -300.
    /// </summary>
    static void SetAsset(eAssetType asset, long amount) => Give(asset, amount - Asset(asset));
    /// <summary>
    /// Passes the index straight to UnityPlayer.FindActive; callers count it from 1, as the default
    /// does.
    /// </summary>
    static T Active<T>(int index = 1) where T : Component => UnityPlayer.FindActive<T>(index);
    /// <summary>
    /// Used as an assertion message: the distinct messages of the errors UnityPlayer recorded,
    /// joined, so a failing assert shows what the game threw.
    /// </summary>
    static string Errors => string.Join(" | ", UnityPlayer.Errors.Select(e => e.Message).Distinct());

    // the guide's steps: each tapped twice (the first ends its typing) until it closes
    public static List<string> CloseGuide()
    {
        List<string> steps = new List<string>();
        // The first half-second lets a guide that is about to appear show before IsShow is
        // checked.
        TestGame.Run("seconds 0.5");
        // At most 20 steps, so a guide that never closes ends the loop instead of hanging the
        // test. The text is read before tapping, so steps holds each step's text in order.
        for (int i = 0; i < 20 && GuideManager.Instance.IsShow(); i++)
        {
            steps.Add(GuideManager.Instance.text.text);
            // The half-second after the two taps lets the next step open before IsShow is checked
            // again.
            TestGame.Run("click GuideManager.OnClick_Guide\nclick GuideManager.OnClick_Guide\nseconds 0.5");
        }
        return steps;
    }

    static void CloseBoxes()
    {
        // Closes up to 10 stacked message boxes, one per pass, waiting 0.4 s before each close.
        for (int i = 0; i < 10 && MessageBoxManager.Instance.IsActiveMessageBox(); i++) TestGame.Run("seconds 0.4\nclick MessageBoxManager.OnClick_Close");
        TestGame.Run("seconds 0.4");
        // Closing a box can bring up a guide, as closing the mission box does in the missions
        // test, so that guide is closed too.
        CloseGuide();
    }

    static QuestItem OpenQuestUI(int quest)
    {
        // Clears boxes and guides first, then opens the quest menu and waits half a second for its
        // items.
        CloseBoxes();
        TestGame.Run("click MainMenu.OnClick_Quest\nseconds 0.5");
        // quest is the zero-based place in the list, hence quest + 1 for Active.
        return Active<QuestItem>(quest + 1);
    }

    #region prologue and guide
    [Fact]
    public void Prologue_PlaysForANewPlayerOnce_AndTheGuideStepsFollow()
    {
        // Builds its own new world rather than using the fixture's player, since only a new player
        // is expected to see the prologue.
        TestGame.NewWorld();
        TestGame.StartGame();
        // Waits, with a limit of 30, for the prologue's main object, so PlayPrologue starts on a
        // shown prologue.
        TestGame.RunUntil(() => Prologue.Instance.main.activeSelf, 30);
        TestGame.PlayPrologue();
        TestGame.RunUntil(() => GuideManager.Instance.IsShow(), 10);
        List<string> steps = CloseGuide();
        Assert.Equal(8, steps.Count);   // Welcome1..6, QuestOpen1..2
        Assert.Contains("게임에 접속한걸 환영해", steps[0]);
        Assert.Contains("퀘스트 메뉴를 선택하고", steps[7]);
        // After the last guide step the game is no longer paused.
        Assert.False(GameManager.Instance.IsPause());

        // the next launch: no prologue, the stages go on, the guide shows the mission still open
        UnityPlayer.Quit();
        // No NewWorld between Quit and StartGame, so the relaunch uses the same world's saved
        // data.
        TestGame.StartGame();
        TestGame.RunUntil(() => GuideManager.Instance.IsShow(), 10);
        Assert.False(Prologue.Instance.main.activeSelf);
        // 'show GameManager' returns the manager's state as text, and the prologue's name must not
        // appear in it.
        Assert.DoesNotContain("PROLOGUE", TestGame.Run("show GameManager"));
        Assert.Contains("게임에 접속한걸 환영해", GuideManager.Instance.text.text);
        CloseGuide();
    }
    #endregion

    #region quests
    [Fact]
    public void Quest_OpensForSilver_ItsTimerRuns_AndItsRewardIsPaidOncePerRound()
    {
        User.questData.ResetQuest();   // no other quest pays meanwhile
        QuestItem item = OpenQuestUI(1);   // 얼음 자르기: 5 s
        QuestInfo quest = item.GetQuestInfo();
        // 1000 silver covers the open price of 281 with room left, so the check below sees exactly
        // one payment.
        SetAsset(eAssetType.Silver, 1000);
        item.OnClick_LevelUp1();
        Assert.True(quest.isOpen, Errors);
        // Traced: 9 × 6.25 × 5 = 281.25, of which the whole 281 is taken.
        Assert.Equal(1000 - 281, Asset(eAssetType.Silver));   // 9 * 2.5^2 * 5 s
        CloseGuide();

        // At 3.5 s into a 5 s round the quest is not done, so the reward click must pay nothing
        // and the timer still shows time left.
        TestGame.Run("seconds 3.5");
        long silver = Asset(eAssetType.Silver);
        item.OnClick_GetReward();
        Assert.Equal(silver, Asset(eAssetType.Silver));
        Assert.NotEqual("00:00", item.leftTIme.text);

        // 1.5 s more makes 5 s, one whole round, and the timer reads 00:00.
        TestGame.Run("seconds 1.5");
        Assert.Equal("00:00", item.leftTIme.text);
        silver = Asset(eAssetType.Silver);
        // Two clicks on the one finished round. Only the first pays: 3 × 1.44 × 5 × 1 = 21.6,
        // taken as 21.
        item.OnClick_GetReward();
        item.OnClick_GetReward();
        Assert.Equal(silver + 21, Asset(eAssetType.Silver));   // once: 3 * 1.2^2 * 5 s * Lv 1
        // A second after collecting, the next round is 1 s into 5 s, about 0.2, inside the
        // asserted 0.1 to 0.3.
        TestGame.Run("seconds 1");
        Assert.True(quest.GetProgress() > 0.1f && quest.GetProgress() < 0.3f, "the next round starts: " + quest.GetProgress());
    }

    [Fact]
    public void Quest_LevelsUpByOneTenOrAHundredForItsSilver_AndTheNextOpens()
    {
        QuestItem item = OpenQuestUI(0);   // 낚시 바늘 손질
        QuestInfo quest = item.GetQuestInfo();
        // Opening the quest and setting level 1 directly makes the prices below start from a known
        // level, whatever earlier tests did to quest 0.
        quest.DoOpen();
        quest.level = 1;
        SetAsset(eAssetType.Silver, 20000);
        // +1, +10 and +100 from level 1 make 1 + 1 + 10 + 100 = 112.
        item.OnClick_LevelUp1();
        item.OnClick_LevelUp2();
        item.OnClick_LevelUp3();
        Assert.Equal(112, quest.level);
        // Each level's price is 2.2 × level, floored. Level 2 costs 4, and levels 3..12 cost 6, 8,
        // 11, 13, 15, 17, 19, 22, 24, 26, which add up to 161.
        Assert.Equal(20000 - 4 - 161 - 13710, Asset(eAssetType.Silver));   // levels 2, 3..12, 13..112 at 2.2 silver a level, each taken whole
        Assert.Equal("Lv 112", item.level.text);

        // without the silver nothing happens
        SetAsset(eAssetType.Silver, 0);
        // The script clicks the first item's +100 and the third item's open button. With 0 silver,
        // neither the level nor the third quest's state changes.
        TestGame.Run("click QuestItem.OnClick_LevelUp3\nclick QuestItem#3.OnClick_LevelUp1");
        Assert.Equal(112, quest.level);
        Assert.False(Active<QuestItem>(3).GetQuestInfo().isOpen);

        SetAsset(eAssetType.Silver, 2000);
        Active<QuestItem>(3).OnClick_LevelUp1();   // 덫 설치하기: 9 * 2.5^3 * 10 s
        Assert.True(Active<QuestItem>(3).GetQuestInfo().isOpen);
        // Traced: 9 × 15.625 × 10 = 1406.25, taken as 1406, leaving 594 of 2000.
        Assert.Equal(2000 - 1406, Asset(eAssetType.Silver));
    }

    // quest, level: open cost, +1, +10 level up costs, reward, auto quest in silver and in jewels
    [Theory]
    [InlineData(0, 1, 22, 4, 139, 3, 66, 2)]
    [InlineData(1, 1, 281, 24, 782, 21, 843, 5)]
    [InlineData(1, 3, 281, 48, 1024, 64, 843, 5)]
    [InlineData(2, 1, 1406, 53, 1725, 51, 4218, 10)]
    public void QuestPrices_GrowWithGradeTimeAndLevel(int index, int level, long open, long up1, long up10, long reward, long autoSilver, int autoJewel)
    {
        // A new QuestData rather than the player's, so the prices depend on the listed quest and
        // level alone, not on the shared game's state.
        QuestInfo quest = new QuestData().questList[index];
        // Traced rows: quest 0 at level 1 pays 4 for level 2, and 139 for levels 2..11
        // (4+6+8+11+13+15+17+19+22+24). Quest 1's reward grows with level: 21.6 → 21 at level 1,
        // 64.8 → 64 at level 3. Its auto quest prices stay 843 and 5 at both levels. In every row
        // the auto silver is three times the open price.
        quest.level = level;
        Assert.Equal(new[] { open, up1, up10, reward, autoSilver, autoJewel },
            new[] { quest.GetQuestOpenAmount(), quest.GetLevlUpNeedAmount(1), quest.GetLevlUpNeedAmount(10), quest.GetRewardAmount(), quest.GetAutoQuestSilverAmount(), quest.GetAutoQuestJewelAmount() });
    }

    [Fact]
    public void AutoQuest_ForSilverOrJewels_PaysEachRoundByItself_AndWithoutTheAssetAsksForIt()
    {
        OpenQuestUI(0);
        QuestInfo[] quests = User.questData.questList.ToArray();
        // Every quest is opened so the quest UI has one to offer for automation. next is found by
        // the title the UI shows.
        foreach (QuestInfo q in quests) q.DoOpen();
        QuestInfo next = quests.First(q => q.title == QuestUI.Instance.questTitle.text);   // the quest it offers

        // With no jewels, the jewel button asks for more and leaves the quest manual.
        SetAsset(eAssetType.Jewel, 0);
        TestGame.Run("click QuestUI.OnClick_AutoQuestJewel\nseconds 0.4");
        Assert.True(MessageBoxManager.Instance.IsShowMessageBox(eMessageBoxType.NotEnoughAssetConfirm), Errors);
        Assert.False(next.isAuto);
        CloseBoxes();

        // Exactly the auto price in silver, so buying leaves 0 plus any reward paid meanwhile,
        // which the next assert allows for.
        SetAsset(eAssetType.Silver, next.GetAutoQuestSilverAmount());
        QuestUI.Instance.OnClick_AutoQuestGold();
        Assert.True(next.isAuto);
        long silver = Asset(eAssetType.Silver);
        Assert.True(silver <= next.GetRewardAmount(), "the auto quest's price is paid: " + silver);
        CloseGuide();
        silver = Asset(eAssetType.Silver);
        // Two rounds of timeFactor seconds plus one second give the automated quest time to finish
        // at least one round and pay by itself.
        TestGame.Run("seconds " + (next.timeFactor * 2 + 1));
        Assert.True(Asset(eAssetType.Silver) >= silver + next.GetRewardAmount(), Errors);

        // Once next is automated, the UI offers a different quest, which the jewel button then
        // automates.
        QuestInfo then = quests.First(q => q.title == QuestUI.Instance.questTitle.text);
        Assert.NotEqual(next, then);
        // Three jewels above the price, so exactly 3 remain after the one payment.
        SetAsset(eAssetType.Jewel, then.GetAutoQuestJewelAmount() + 3);
        QuestUI.Instance.OnClick_AutoQuestJewel();
        CloseGuide();
        Assert.True(then.isAuto);
        Assert.Equal(3, Asset(eAssetType.Jewel));
    }
    #endregion

    #region missions
    [Fact]
    public void Missions_CompleteAsYouPlay_AndTheirRewardIsPaid_ThenTheGuideGoesOn()
    {
        CloseBoxes();
        // a new player's missions; opening a quest completes the first
        foreach (MissionInfo m in User.missionData.missionList) m.completed = m.getReward = false;
        // The mission is looked up by its enum value used as a list index.
        MissionInfo open = User.missionData.missionList[(int)eMissionID.QuestOpen];
        // Closing quest 0 again lets its open button run the opening that completes the mission.
        // 100 silver covers quest 0's open price of 22 from the price table.
        OpenQuestUI(0).GetQuestInfo().isOpen = false;
        SetAsset(eAssetType.Silver, 100);
        TestGame.Run("click QuestItem.OnClick_LevelUp1");
        Assert.True(open.completed, Errors);
        // Completing the mission brings up a guide whose first step announces it. CloseGuide
        // returns the steps' texts.
        Assert.Contains("첫 [E17643FF]초보자 미션[-]을 완료했네", CloseGuide().First());

        // The mission button opens the Mission box. Its first item is the completed mission, with
        // its button on; the second item's button is off.
        TestGame.Run("click MissionManager.OnClick_Item\nseconds 0.5");
        Assert.True(MessageBoxManager.Instance.IsShowMessageBox(eMessageBoxType.Mission));
        MissionItem item = Active<MissionItem>();
        Assert.Equal(open, item.GetMissionInfo());
        Assert.True(item.buttonGet.isEnabled);
        Assert.False(Active<MissionItem>(2).buttonGet.isEnabled);
        long silver = Asset(eAssetType.Silver);
        item.OnClick_GetReward();
        // This mission pays 3000 silver. Once it is taken, the current mission moves on to
        // SetQuestAuto.
        Assert.Equal(silver + 3000, Asset(eAssetType.Silver));
        Assert.True(open.getReward);
        Assert.Equal(eMissionID.SetQuestAuto, MissionManager.Instance.GetCurrentMissionID());

        // the box closed, its caller shows the next mission's guide
        TestGame.Run("seconds 0.4\nclick MessageBoxManager.OnClick_Close\nseconds 1");
        Assert.Contains("퀘스트 완료를 자동화", GuideManager.Instance.text.text);
        Assert.True(GuideManager.Instance.IsShow());
        CloseGuide();

        // a sword, a staff and a bow with room for two: the bow is paid once a slot is free, the others not again
        MissionInfo auto = User.missionData.missionList[(int)eMissionID.SetQuestAuto];
        // Marked completed by hand, so its reward can be taken without automating a quest.
        auto.completed = true;
        List<ItemInfo> bag = User.userInventoryData.GetItemList(), filler = new List<ItemInfo>();
        // Cloth armour fills the bag until exactly two slots stay empty. filler records the bag's
        // last entry after each add, so those items can be removed afterwards.
        while (InventoryManager.Instance.GetEmptySlotCount() > 2)
        {
            InventoryManager.Instance.AddItem(Singleton<ItemData>.Instance.GetItem(eItemID.ClothArmor, eItemQuality.C), 1);
            filler.Add(bag.Last());
        }
        int Weapons() => bag.Count(i => i.itemID == eItemID.Sword || i.itemID == eItemID.Staff || i.itemID == eItemID.Bow);
        // The weapon count before the reward, to compare against.
        int weapons = Weapons();
        TestGame.Run("click MissionManager.OnClick_Item\nseconds 0.5\nclick MissionItem.OnClick_GetReward\nseconds 0.5");
        // Only two of the three weapons fit, and the mission stays unrewarded so it can be claimed
        // again.
        Assert.Equal(weapons + 2, Weapons());
        Assert.False(auto.getReward, Errors);

        // Freeing one slot lets the second claim add only the remaining weapon: three in all, not
        // two plus three.
        InventoryManager.Instance.RemoveItem(filler[0]);
        TestGame.Run("click MissionItem.OnClick_GetReward\nseconds 0.5");
        Assert.Equal(weapons + 3, Weapons());
        Assert.True(auto.getReward, Errors);
        // The rest of the filler is removed, so later tests get their bag space back.
        foreach (ItemInfo extra in filler.Skip(1)) InventoryManager.Instance.RemoveItem(extra);
        TestGame.Run("click MessageBoxManager.OnClick_Close\nseconds 1");
        CloseGuide();
    }

    [Fact]
    public void MissionCounting_TheFirstMissionNotRewardedIsCurrent_StageClearCompletesAtStage30()
    {
        MissionData data = User.missionData;
        foreach (MissionInfo m in data.missionList) m.completed = m.getReward = false;
        // Every mission before StageClear is set done and rewarded. Then index 1's reward is taken
        // back, so the first unrewarded mission, SetQuestAuto, is the current one.
        for (int i = 0; i < (int)eMissionID.StageClear; i++) data.missionList[i].completed = data.missionList[i].getReward = true;
        data.missionList[1].getReward = false;
        Assert.Equal(eMissionID.SetQuestAuto, data.GetCurrentMission().GetMissionID());
        data.missionList[1].getReward = true;
        // After UpdateInfo, MissionManager reports the data's new current mission, StageClear.
        MissionManager.Instance.UpdateInfo();
        Assert.Equal(eMissionID.StageClear, MissionManager.Instance.GetCurrentMissionID());

        // The cleared stage is saved here and set back afterwards, since the fixture's game is
        // shared.
        int stage = User.GetClearedMaxStageLevel();
        // Stage 29 leaves StageClear open, and 30 completes it.
        User.SetClearedStageLevel(29);
        Assert.False(data.GetCurrentMission().completed);
        User.SetClearedStageLevel(30);
        Assert.True(data.GetCurrentMission().completed);
        User.SetClearedStageLevel(stage);

        // With all missions rewarded there is no current mission. The UI is then refreshed and the
        // boxes are closed, so the next test starts with none open.
        foreach (MissionInfo m in data.missionList) m.completed = m.getReward = true;
        Assert.Null(data.GetCurrentMission());
        MissionManager.Instance.UpdateInfo();
        CloseBoxes();
    }
    #endregion

    #region achievements
    [Fact]
    public void Achievement_CountRises_ItsRewardIsPaid_AndItLevelsUp()
    {
        CloseBoxes();
        // Level 1 with count 0, so the target shown as 2/2 is reached by the +2 below.
        ArchivementInfo artifacts = User.archivementData.list[(int)eArchivementID.ArtifactList];
        artifacts.level = 1;
        artifacts.count = 0;
        Singleton<DataManager>.Instance.IncreaseArchivementCount(eArchivementID.ArtifactList, 2);
        // Reaching the target lights the alarm at index 1.
        Assert.True(AlramManager.Instance.alramList[1].newObject.activeSelf);

        TestGame.Run("click UIManager.OnClick_Archivement\nseconds 0.5");
        Assert.True(MessageBoxManager.Instance.IsShowMessageBox(eMessageBoxType.Archivement), Errors);
        // The artifact achievement is the fifth active item in the box.
        ArchivementItem item = Active<ArchivementItem>(5);
        Assert.Equal("2/2", item.count.text);
        Assert.True(item.buttonGet.isEnabled);
        long jewels = Asset(eAssetType.Jewel);
        TestGame.Run("click ArchivementItem#5.OnClick_GetReward");
        // Claiming pays 10 jewels and raises the level to 2. The count stays at 2 against a target
        // of 4, shown as 2/4 with the button off.
        Assert.Equal(jewels + 10, Asset(eAssetType.Jewel));
        Assert.Equal(2, artifacts.level);
        Assert.Equal("2/4", item.count.text);
        Assert.False(item.buttonGet.isEnabled);
        CloseBoxes();
    }

    [Fact]
    public void AchievementCounting_NewStagesCount_ReplaysDoNot_EveryFiveHundredthIsABoss()
    {
        ArchivementInfo stages = User.archivementData.list[(int)eArchivementID.ClearStage];
        ArchivementInfo bosses = User.archivementData.list[(int)eArchivementID.ClearBossStage];
        // Counts are read first and the checks use differences, since the shared game may have
        // counted stages before.
        long count = stages.count, bossCount = bosses.count;
        int max = User.GetClearedRealMaxStageLevel();
        // Setting the real maximum again, then one below it, replays cleared stages, and neither
        // counts.
        User.SetClearedStageLevel(max);
        User.SetClearedStageLevel(max - 1);
        Assert.Equal(count, stages.count);
        // 499 and 500 count as two new stages. 500 also counts one boss stage.
        User.SetClearedStageLevel(499);
        User.SetClearedStageLevel(500);
        Assert.Equal(count + 2, stages.count);
        Assert.Equal(bossCount + 1, bosses.count);

        // From count 0 at level 1 the boss achievement cannot be claimed, and DoLevelUp leaves the
        // level as it is. One more count allows it. After levelling, the higher target is out of
        // reach again.
        bosses.count = 0;
        bosses.level = 1;
        Assert.False(bosses.CanReward());
        bosses.DoLevelUp();
        Assert.Equal(1, bosses.level);
        bosses.IncreaseCount(1);
        Assert.True(bosses.CanReward());
        bosses.DoLevelUp();
        Assert.Equal(2, bosses.level);
        Assert.False(bosses.CanReward());
        // Puts the real maximum stage back, so later tests see the fixture's progress.
        User.ResetRealMaxStageLevel(max);
    }
    #endregion

    #region mail
    [Fact]
    public void Mail_TakesOneMailsAssets_GetAllTakesEvery_AndAnEmptyBoxSaysSo()
    {
        CloseBoxes();
        // Every mail is deleted first, so the box shows its empty message with Get All off.
        foreach (MailInfo m in User.GetMailList()) User.DeleteMail(m);
        TestGame.Run("click UIManager.OnClick_Mail\nseconds 0.5");
        MailBox box = Active<MailBox>();
        Assert.True(box.info.gameObject.activeSelf, Errors);
        Assert.Equal("받은 메일이 없습니다.", box.info.text);
        Assert.False(box.buttonGetAll.isEnabled);
        CloseBoxes();

        MailInfo mail = new MailInfo { title = "선물" };
        // Two assets, so the item's first two asset slots show and the third, itemList[2], stays
        // hidden.
        mail.assetList.Add(new AssetInfoClass { assetType = eAssetType.Jewel, amount = 50 });
        mail.assetList.Add(new AssetInfoClass { assetType = eAssetType.Silver, amount = 700 });
        User.AddMail(mail);
        // A new mail lights alarm 0.
        Assert.True(AlramManager.Instance.alramList[0].newObject.activeSelf);
        TestGame.Run("click UIManager.OnClick_Mail\nseconds 0.5");
        MailBoxItem item = Active<MailBoxItem>();
        Assert.Equal("선물", item.title.text);
        Assert.Equal("x50", item.itemList[0].amount.text);
        Assert.False(item.itemList[2].gameObject.activeSelf);
        Assert.True(box.buttonGetAll.isEnabled);

        // the tooltip of a mail's asset opens, then hides
        TestGame.Run("click MailBoxAssetItem.OnClick_Item\nframes 2");
        Assert.True(ToolTip.Instance.tooltipObject.activeSelf);
        Assert.Contains("50", ToolTip.Instance.text.text);
        TestGame.Run("click ToolTip.OnClick_Hide");
        Assert.False(ToolTip.Instance.tooltipObject.activeSelf);

        long jewels = Asset(eAssetType.Jewel), silver = Asset(eAssetType.Silver);
        // Taking the one mail pays both assets and removes it. After a frame, the empty message is
        // back.
        item.OnClick_Get();
        TestGame.Run("frames 1");
        Assert.Equal(jewels + 50, Asset(eAssetType.Jewel));
        Assert.Equal(silver + 700, Asset(eAssetType.Silver));
        Assert.Empty(User.GetMailList());
        Assert.Null(Active<MailBoxItem>());
        Assert.True(box.info.gameObject.activeSelf);
        CloseBoxes();

        // get all takes every mail's assets
        for (int i = 1; i <= 2; i++)
        {
            // Two mails of 10 and 20 jewels, so Get All pays 30 and leaves no mail.
            MailInfo gift = new MailInfo { title = "선물" + i };
            gift.assetList.Add(new AssetInfoClass { assetType = eAssetType.Jewel, amount = 10 * i });
            User.AddMail(gift);
        }
        jewels = Asset(eAssetType.Jewel);
        TestGame.Run("click UIManager.OnClick_Mail\nseconds 0.5\nclick MailBox.OnClick_GetAll");
        Assert.Equal(jewels + 30, Asset(eAssetType.Jewel));
        Assert.Empty(User.GetMailList());
        Assert.False(box.buttonGetAll.isEnabled);
        CloseBoxes();
    }
    #endregion

    #region message boxes
    /// <summary>
    /// Records each result it is handed as type and result, so the test can see which box answered
    /// which caller.
    /// </summary>
    class Caller : iMessageBox
    {
        public List<string> results = new List<string>();
        public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go) => results.Add(messageBoxType + " " + result);
    }

    [Fact]
    public void MessageBoxes_Stack_AndEachClosesToItsOwnCaller()
    {
        CloseBoxes();
        MessageBoxManager boxes = MessageBoxManager.Instance;
        Caller first = new Caller(), second = new Caller(), third = new Caller();
        // The first box opens, and 0.4 s later the second stacks on it.
        boxes.Show(first, eMessageBoxType.SimpleConfirm, "하나");
        TestGame.Run("seconds 0.4");
        boxes.Show(second, eMessageBoxType.SimpleOK, "둘");
        boxes.Show(third, eMessageBoxType.TipDetailInfo, 1);   // refused while a box opens
        TestGame.Run("seconds 0.4");
        Assert.Equal(eMessageBoxType.SimpleOK, boxes.GetCurrentMessageBoxType());
        Assert.Equal("둘", Active<SimpleOK>().message.text);
        Assert.Equal(521, Active<SimpleOK>().GetComponent<UIPanel>().depth);

        // OK closes only the top box and reports Confirm to second; the first box is current
        // again.
        TestGame.Run("click SimpleOK.OnClick_Ok\nseconds 0.4");
        Assert.Null(Active<SimpleOK>());
        Assert.Equal(eMessageBoxType.SimpleConfirm, boxes.GetCurrentMessageBoxType());
        // Cancel closes the last box and reports to first. third was never shown, so it has no
        // result. With no box left, the game is not paused.
        TestGame.Run("click MessageBoxManager.OnClick_Cancel\nseconds 0.4");
        Assert.Equal(new[] { "SimpleOK Confirm" }, second.results);
        Assert.Equal(new[] { "SimpleConfirm Cancel" }, first.results);
        Assert.Empty(third.results);
        Assert.False(boxes.IsActiveMessageBox());
        Assert.False(GameManager.Instance.IsPause());

        // The tip bar's label is 'TIP. ' plus the detail box's title.
        TestGame.Run("click TipMassageManager.OnClick_Tip\nseconds 0.4");
        Assert.Equal(TipMassageManager.Instance.tipLabel.text, "TIP. " + Active<TipDetailInfo>().title.text);
        TestGame.Run("click MessageBoxManager.OnClick_Close\nseconds 0.4");
        Assert.Null(Active<TipDetailInfo>());
    }
    #endregion
}
