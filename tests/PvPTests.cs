/*
 * Drives the PvP feature end to end through a simulated client, using TestGame host commands, and
 * checks what the screens show and what DataManager holds. The World fixture builds one server and
 * two players once for the whole class, and the static fields keep their IDs and data folders for
 * every test. Each test starts with PlayAs, then seeds state, then acts and asserts. Helpers can
 * set tickets in the client save (SetTickets), set ratings in the server's stored JSON while the
 * server is stopped (SetRating), and run a fight from search to confirmed result (StartFight,
 * EndFight).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Server20;
using UnityEngine;
using Xunit;

// PvP: my PvP info and tickets, the search and the fight, points and tiers, rewards, rankings, the battle log, respect, user info.
// Two players past the prologue are saved on one server: Alice, then Bobby (a new data folder) who plays unless a test says.
public class PvPTests : IClassFixture<PvPTests.World>
{
    /// <summary>
    /// Created once for the class by xUnit, and only for its side effects: PvPTests takes no
    /// constructor argument, so the fixture reaches the tests only through the static fields.
    /// </summary>
    public class World
    {
        public World()
        {
            TestGame.NewWorld();
            AliceFolder = TestGame.Folder;
            Alice = NewPlayer("Alice");
            // The chained assignment both records Bobby's folder and makes it active before his
            // player is made, so his save stays apart from Alice's. It remains the active folder
            // after the fixture, which is why PlayAs defaults to it.
            BobbyFolder = UnityPlayer.DataFolder = Path.Combine(TestGame.Folder, "bobby");
            Bobby = NewPlayer("Bobby");
        }
    }

    /// <summary>
    /// Static so that the fixture's constructor can fill them and every test can read them without
    /// the fixture being injected.
    /// </summary>
    static string Alice, Bobby, AliceFolder, BobbyFolder;
    static DataManager Data => Singleton<DataManager>.Instance;
    static UserSaveData Save => Data.userData.userSaveData;
    static GameManager Game => GameManager.Instance;
    static T Active<T>(int index = 1) where T : Component => UnityPlayer.FindActive<T>(index);
    /// <summary>
    /// Each distinct client error message, joined so that it can be appended to assertion messages.
    /// </summary>
    static string Errors => string.Join(" | ", UnityPlayer.Errors.Select(e => e.Message).Distinct());

    static string NewPlayer(string nickname)
    {
        TestGame.StartGame();
        // Up to 20 rounds: each waits 5 seconds and clicks the prologue dialog twice. The loop
        // stops early once the prologue counts as shown.
        for (int i = 0; i < 20 && !Data.userData.IsFinishedShowPrologue(); i++)
            TestGame.Run("seconds 5\nclick Prologue.OnClick_Dialog\nclick Prologue.OnClick_Dialog");
        TestGame.RunUntil(() => Data.userData.IsFinishedShowPrologue() && !Game.IsPause(), 60);
        // The nickname is written straight into the save and force-saved, then a second of game
        // time runs before the user ID is read back.
        Save.settingNickname = true;
        Save.nickName = nickname;
        Data.ForceSaveData();
        TestGame.Run("seconds 1");
        return Data.GetUserID();
    }

    // the app started anew on that player's data folder (Bobby's by default), on the PvP tab of the PvP screen
    static void PlayAs(string folder = null)
    {
        folder = folder ?? BobbyFolder;
        // The app is restarted only when another folder is wanted or no GameManager is active.
        // Otherwise the running app is reused as it is.
        if (UnityPlayer.DataFolder != folder || Active<GameManager>() == null)
        {
            UnityPlayer.DataFolder = folder;
            TestGame.StartGame();
            TestGame.RunUntil(() => GameManager.allInited && !Game.IsPause(), 30);
        }
        while (MessageBoxManager.Instance.IsActiveMessageBox()) TestGame.Run("seconds 1\nclick MessageBoxManager.OnClick_Close");
        TestGame.Run("click MainMenu.OnClick_PvP\nclick PvPUI.OnClick_Tab2\nclick PvPItem.OnClick_Refresh\nseconds 1");
    }

    // what those host commands show once ready (the PvP screen's labels are redrawn only while a battle runs, every 20-60 frames)
    static string ShowWhen(string commands, Func<bool> ready)
    {
        // A timeout is swallowed so the commands still run, and the assertions then report what
        // was actually shown.
        try { TestGame.RunUntil(ready, 10); }
        catch (TimeoutException) { }
        return TestGame.Run(commands);
    }

    // that many tickets, the ticket clock set that many minutes back (less 30 s, for the clock's own running); the next
    // frames make the tickets the time is worth
    static void SetTickets(long tickets, int minutesAgo)
    {
        // UpdateAsset takes a change, not a total: holding 2 and wanting 0 passes -2.
        Data.UpdateAsset(eAssetType.PvPTicket, tickets - Data.GetAssetAmount(eAssetType.PvPTicket));
        // The offset is in seconds and computed as a long. For 40 minutes ago it is 30 - 2400 =
        // -2370, i.e. 39.5 minutes back; for 0 the clock sits 30 s ahead.
        Save.pvpTicketCrateTime = Util.GetAddTime(30 - minutesAgo * 60L);
        TestGame.Run("frames 20");
    }

    // the server's record of a player changed while it is down: that PvP type's rating, as one who has fought in it
    static void SetRating(string userID, ePvPType type, int rating)
    {
        // The server keeps one JSON file per player, named by the escaped user ID.
        string file = Path.Combine(TestGame.Folder, "server", "players", Uri.EscapeDataString(userID) + ".json");
        // The server is stopped before the file is read and started again only after it is
        // written.
        TestGame.Server.Stop();
        JObject p = JObject.Parse(File.ReadAllText(file));
        // A player with no pvp record gets one with five zeros per array, indexed by
        // (int)ePvPType.
        JObject pvp = p["pvp"] as JObject ?? new JObject { ["rating"] = new JArray(0, 0, 0, 0, 0), ["fights"] = new JArray(0, 0, 0, 0, 0), ["win"] = 0, ["lose"] = 0 };
        pvp["rating"][(int)type] = rating;
        // A fight count of at least 1 marks the player as having fought in that type; a higher
        // count is kept.
        pvp["fights"][(int)type] = Math.Max(1, (int)pvp["fights"][(int)type]);
        p["pvp"] = pvp;
        File.WriteAllText(file, p.ToString());
        TestGame.StartServer();
        // The client is pointed at the restarted server's Url.
        DataManager.URL = TestGame.Server.Url;
    }

    // a search on that PvP item (1 Normal, 2 Season, 3 BeginnerDaily) with tickets in hand, up to the fight's start
    static void StartFight(int item)
    {
        SetTickets(2, 0);
        TestGame.Run("click PvPItem#" + item + ".OnClick_SearchPvP");
        // Waits, with a limit of 20, until the game is in PvP and unpaused, i.e. the opponent was
        // found and the fight began.
        TestGame.RunUntil(() => Game.GetCurrentGameType() == eGameType.PvP && !Game.IsPause(), 20);
    }

    // the fight ended so, its result confirmed, back on the PvP tab with my PvP info refreshed
    static void EndFight(eBattleResult result)
    {
        // The battle is ended directly with the wanted result instead of being played out.
        Game.FinishBattle(result);
        TestGame.Run("seconds 2\nclick PvPInfoUI.OnClick_Confirm");
        TestGame.RunUntil(() => Game.GetCurrentGameType() == eGameType.Stage && !Game.IsPause(), 20);
        TestGame.Run("click PvPItem.OnClick_Refresh\nseconds 1");
    }

    [Fact]
    public void PvPTab_ShowsMyRankingPerPvPType_TheTicketClock_AndMyTiers()
    {
        PlayAs();
        // Bobby at 120 and Alice at 0 puts Bobby first in Season. 120 is also past the Silver
        // bound, hence the rank_1 badge.
        SetRating(Bobby, ePvPType.Season, 120);
        SetRating(Alice, ePvPType.Season, 0);
        // No tickets, clock 10 minutes back: 20 minutes remain of the half hour.
        SetTickets(0, 10);
        TestGame.Run("click PvPItem.OnClick_Refresh");
        string shown = ShowWhen("show PvPMenu\nshow PvPUI\nclick PvPUI.OnClick_UserInfo\nseconds 1\nshow ShowUserInfo",
            () => PvPUI.Instance.ticketCreateTime.text == "20m" && PvPUI.Instance.pvp.pvpItem[2].myRankLabel.text.Contains("1위"));

        Assert.True(shown.Contains("pvpItem[2].myRankLabel: 현재 내 순위: 1위, 남은 시간: ") && shown.Contains("pvpItem[5].myRankLabel: 현재 내 순위: 미참여"), shown + Errors);
        Assert.Contains("ticketIcon: pvp_ticket", shown);
        Assert.Contains("ticketCreateTime: 20m", shown);
        Assert.Contains("nickname: Bobby", shown);
        Assert.Contains("pvpInfo[0].badge: rank_1", shown);
        Assert.Contains("pvpInfo[0].rating: 120", shown);
    }

    [Theory]
    [InlineData(0, 29, 0, "1m")]      // not yet half an hour: no ticket
    [InlineData(0, 40, 1, "20m")]     // one ticket each 30 minutes, the rest counts on
    [InlineData(0, 70, 2, "Max")]     // two: the most one holds
    [InlineData(1, 300, 2, "Max")]    // a long wait gives no more than the most
    public void Tickets_OnePerHalfHour_UpToTwo(long tickets, int minutesAgo, long expected, string clock)
    {
        PlayAs();
        SetTickets(tickets, minutesAgo);
        string shown = ShowWhen("show PvPUI", () => PvPUI.Instance.ticketCreateTime.text == clock);

        Assert.Equal(expected, Data.GetAssetAmount(eAssetType.PvPTicket));
        Assert.Contains("ticketCreateTime: " + clock, shown);
    }

    [Fact]
    public void Search_WithoutTicket_IsRefused_WithTickets_FightsTheOtherSavedPlayer_ForOneTicket()
    {
        PlayAs();
        SetTickets(0, 0);
        // With no ticket the search stops at the not-enough-asset confirm, and the game stays on
        // Stage.
        TestGame.Run("click PvPItem#2.OnClick_SearchPvP\nseconds 1");
        Assert.NotNull(Active<NotEnoughAssetConfirm>());
        Assert.Equal(eGameType.Stage, Game.GetCurrentGameType());

        PlayAs();
        // Alice is the only other saved player, so she must be the opponent. The search costs one
        // of the two tickets.
        StartFight(2);
        Assert.Equal("Alice", UIManager.Instance.pvpInfoUI.nickname.text);
        string shown = TestGame.Run("click PvPInfoUI.OnClick_UserInfo\nseconds 1\nshow ShowUserInfo\nclick ShowUserInfo.OnClick_Close\nseconds 1");
        Assert.True(shown.Contains("nickname: Alice") && shown.Contains("respectLabel: 존경하기"), shown + Errors);
        Assert.Equal(1, Data.GetAssetAmount(eAssetType.PvPTicket));
        Assert.Equal(Alice, (string)Data.otherUserData.userSaveData.userID);
        // Ending the fight leaves the app on the PvP tab for the tests that follow.
        EndFight(eBattleResult.Lose);
    }

    [Theory]
    [InlineData(eBattleResult.Win, 10, 15)]   // a won attack: +5, sent to the server (SendPvPWin)
    [InlineData(eBattleResult.Lose, 10, 7)]   // a lost one: -3
    [InlineData(eBattleResult.Lose, 1, 0)]    // but not below 0
    public void AFinishedFight_MovesMyRating_NotTheDefenders(eBattleResult result, int rating, int expected)
    {
        PlayAs();
        SetRating(Bobby, ePvPType.Season, rating);
        // Both start equal. After the fight only my rating moves, and Alice's ranking line still
        // shows the starting value.
        SetRating(Alice, ePvPType.Season, rating);
        StartFight(2);
        EndFight(result);

        Assert.True(expected == Save.GetRating(ePvPType.Season), Save.GetRating(ePvPType.Season) + " " + Errors);
        string shown = TestGame.Run("click PvPUI.OnClick_PvPRanking\nseconds 1\nshow Ranking");
        Assert.Contains("Alice (Bronze " + rating + ")", shown);
    }

    [Theory]
    [InlineData(0, "Bronze", "rank_0")]
    [InlineData(99, "Bronze", "rank_0")]
    [InlineData(100, "Silver", "rank_1")]
    [InlineData(399, "Gold", "rank_2")]
    [InlineData(400, "Platinum", "rank_3")]
    [InlineData(700, "Diamond", "rank_4")]
    [InlineData(1000, "Master", "rank_5")]
    public void AnotherPlayersInfo_FromTheRanking_ShowsTheTierTheirRatingReaches(int rating, string tier, string badge)
    {
        PlayAs();
        SetRating(Alice, ePvPType.Season, rating);
        // Bobby one point higher keeps him first, so the user at index 1 of the ranking is Alice.
        // The cases sit on or near each tier bound, e.g. 99 Bronze and 100 Silver.
        SetRating(Bobby, ePvPType.Season, rating + 1);
        string shown = TestGame.Run("click UIManager.OnClick_ShowRanking\nseconds 1\nshow Ranking\nclick Ranking.OnClick_User 1\nseconds 1\nshow ShowUserInfo");

        Assert.True(shown.Contains("rankingList: 1. Bobby (") && shown.Contains("2. Alice (" + tier + " " + rating + ")"), shown + Errors);
        Assert.Contains("myRanking: 내 순위: 1 (", shown);
        Assert.Contains("nickname: Alice", shown);
        Assert.Contains("pvpInfo[0].badge: " + badge, shown);
        Assert.Contains("pvpInfo[0].rating: " + rating, shown);
    }

    [Fact]
    public void Ranking_OfAPvPTypeNobodyFought_IsEmpty_AndMineIsADash()
    {
        PlayAs();
        // The fourth ranking tab is a PvP type no player has fought, so the list is empty and my
        // rank is a dash.
        string shown = TestGame.Run("click PvPUI.OnClick_PvPRanking\nseconds 1\nclick Ranking.OnClick_Tab4\nseconds 1\nshow Ranking");

        Assert.True(shown.Contains("info: 랭킹 정보가 없습니다.") && shown.Contains("myRanking: 내 순위: - (Bronze 0)"), shown + Errors);
    }

    [Fact]
    public void Rewards_ListSixTiersOfTheChosenPvPType_AndTheSeasonsBestIsShown()
    {
        PlayAs();
        SetRating(Alice, ePvPType.Season, 500);
        SetRating(Bobby, ePvPType.Season, 400);
        // Picking item 1 in the select UI switches the listed rewards from Season to Beginner PvP.
        // Both labels appear because PvPReward is shown before and after.
        string shown = TestGame.Run("click PvPUI.OnClick_PvPReward\nseconds 1\nshow PvPReward\nshow PvPRewardItem\nclick PvPReward.OnClick_SelectPvP\nclick SelectUI.OnClick_Item 1\nseconds 1\nshow PvPReward");

        Assert.Equal(6, Active<PvPReward>().grid.transform.childCount);
        Assert.True(shown.Contains("currentPvPReward: 시즌 PvP") && shown.Contains("currentPvPReward: 초급 PvP"), shown + Errors);
        Assert.Contains("ranking: 1등급", shown);

        // Init is run again so the best entry is read after the ratings were set: Alice at 500
        // beats Bobby at 400.
        SeasonPvPBest.Instance.Init();
        TestGame.Run("seconds 1");
        Assert.Equal("Alice", SeasonPvPBest.Instance.nickname.text);
    }

    [Fact]
    public void BattleLog_ListsTheFightOnBothSides_AndARespectShowsInTheRespectedPlayersLog()
    {
        PlayAs();
        StartFight(3);
        EndFight(eBattleResult.Win);
        string shown = TestGame.Run("click PvPUI.OnClick_BattleLog\nseconds 1\nshow BattleLogItem\nclick BattleLogItem.OnClick_Item\nseconds 1\nclick ShowUserInfo.OnClick_Respect\nseconds 1\nshow ShowUserInfo");
        Assert.True(shown.Contains("nickname: Alice") && shown.Contains("result: 승리") && shown.Contains("rating: +5"), shown + Errors);
        Assert.Contains("respectCount: 존경: 1", shown);
        // One respect uses up Bobby's respect.
        Assert.False(Save.CanRespect());

        PlayAs(AliceFolder);
        // The second tab is the defender's log: Alice lost, and her rating change is 0.
        shown = TestGame.Run("click PvPUI.OnClick_BattleLog\nseconds 1\nclick BattleLog.OnClick_Tab2\nseconds 1\nshow BattleLogItem\nshow BattleLog");
        Assert.True(shown.Contains("nickname: Bobby") && shown.Contains("result: 패배") && shown.Contains("rating: 0"), shown + Errors);
        // Alice's own user info lists the respect Bobby gave her.
        shown = TestGame.Run("click MessageBoxManager.OnClick_Close\nseconds 1\nclick PvPUI.OnClick_UserInfo\nseconds 1\nshow ShowUserInfo\nclick ShowUserInfo.OnClick_Respect\nseconds 1\nshow RespectLog");
        Assert.True(shown.Contains("Bobby님이 존경합니다.") && shown.Contains("respectCount: 존경: 1"), shown + Errors);
    }

    [Fact]
    public void ANormalFightWon_PaysItsFiftyGold_ByServerMail_AtTheNextStart()
    {
        PlayAs(AliceFolder);
        StartFight(1);
        EndFight(eBattleResult.Win);
        // A fresh start lets the win reward arrive as server mail. The wait lasts until a mail
        // with that title is listed.
        TestGame.StartGame();
        TestGame.RunUntil(() => GameManager.allInited && Data.userData.GetMailList().Any(m => m.title == "PvP 승리 보상"), 30);
        long gold = Data.GetAssetAmount(eAssetType.Gold);
        string shown = TestGame.Run("click UIManager.OnClick_Mail\nseconds 1\nshow MailBoxItem\nclick MailBoxItem.OnClick_Get\nseconds 1");

        Assert.True(shown.Contains("title: PvP 승리 보상"), shown + Errors);
        Assert.Equal(gold + 50, Data.GetAssetAmount(eAssetType.Gold));
        // After the mail is taken, a restart shows no mail left, so the reward is paid only once.
        TestGame.StartGame();
        TestGame.RunUntil(() => GameManager.allInited, 30);
        Assert.Empty(Data.userData.GetMailList());
    }

    [Fact]
    public void AStageFeat_ShowsAsAToastToTheOtherPlayerOnce()
    {
        PlayAs(AliceFolder);
        // Alice's best stage is set to 19, so clearing 20 is a new best.
        Save.realMaxStageLevel = 19;
        Data.userData.SetClearedStageLevel(20);
        TestGame.Run("seconds 1");

        PlayAs();
        List<string> shown = new List<string>();
        // Watches the toast for 1200 frames. The text is recorded each time a new one shows, and a
        // null each time it hides after showing. The expected list of one message and then null
        // means the toast showed once.
        for (int i = 0; i < 40 * 30; i++)
        {
            TestGame.Run("frames 1");
            if (Toast.Instance.eventMessage.activeSelf && (shown.Count == 0 || shown.Last() != Toast.Instance.eventLabel.text)) shown.Add(Toast.Instance.eventLabel.text);
            else if (!Toast.Instance.eventMessage.activeSelf && shown.Count > 0 && shown.Last() != null) shown.Add(null);
        }
        Assert.Equal(new[] { "[u]Alice[/u]님이 20 스테이지를 클리어 했습니다.", null }, shown);
    }
}
