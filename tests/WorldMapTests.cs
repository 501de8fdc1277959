/*
 * Checks the world map and the dungeons it leads to, on one game per test class, driven by clicks,
 * waits and direct calls. Game builds a player past the prologue and reads that player's save file
 * from the server folder. It writes five copies under other ids, names and stages with boosted
 * heroes, then restarts server and game, so the map lists them as friends and armies. Each test's
 * constructor closes popups, opens the world map and remembers how many errors were logged, which
 * AssertNoErrors uses to judge only that test. Path searches are checked against the grid's wall
 * and against a plain cheapest-cost search.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Server20;
using UnityEngine;
using Xunit;

// The world map, its dungeons and the dungeon menu, on one game for the class: a player past the prologue, and five
// other players on the server (the player's saved data under other names and stages, with veteran heroes).
public class WorldMapTests : IClassFixture<WorldMapTests.Game>
{
    /// <summary>
    /// Built once for the test class. The map, friends and armies it sets up are shared, which is
    /// why tests reset the dungeons and assets they change.
    /// </summary>
    public class Game
    {
        public Game()
        {
            TestGame.NewWorld();
            TestGame.StartGame();
            // Up to 200 passes of one second each. The prologue dialog is tapped whenever it
            // shows, until the save says the prologue was seen.
            for (int i = 0; i < 200 && !Data.userData.IsFinishedShowPrologue(); i++)
            {
                if (UnityPlayer.FindActive<Prologue>()?.dialog.activeSelf == true) TestGame.Run("click Prologue.OnClick_Dialog");
                TestGame.Run("seconds 1");
            }
            string players = Path.Combine(TestGame.Folder, "server", "players");
            // The save is forced, then waited for: exactly one player file whose save field is a
            // JSON object, so the copies below have a full save to work from.
            Data.ForceSaveData();
            TestGame.RunUntil(() => Directory.GetFiles(players).Length == 1 && JObject.Parse(File.ReadAllText(Directory.GetFiles(players)[0]))["save"].Type == JTokenType.Object, 30);
            string me = File.ReadAllText(Directory.GetFiles(players)[0]);
            for (int i = 1; i <= 5; i++)
            {
                // Each copy starts from the player's file. The save's parts are JSON strings
                // inside it, so _userSaveData and _userCharacterData are parsed, changed and
                // written back as strings.
                JObject other = JObject.Parse(me);
                JObject save = JObject.Parse((string)other["save"]["_userSaveData"]);
                save["userID"] = other["userID"] = "other" + i;
                save["nickName"] = "Other" + i;
                save["portraitIndex"] = i;
                // 150 + 50 × i puts the five players on stages 200, 250, 300, 350 and 400, with
                // all three stage fields alike.
                save["currentStageLevel"] = save["maxStageLevel"] = save["realMaxStageLevel"] = 150 + 50 * i;
                // veterans: their heroes far above the player's
                JArray heroes = JArray.Parse((string)other["save"]["_userCharacterData"]);
                foreach (JToken hero in heroes) { hero["level"] = 5000; hero["levelPower"] = 100; hero["grade"] = 6; }
                other["save"]["_userCharacterData"] = heroes.ToString();
                // userNo i + 1 gives the copies 2 to 6.
                other["userNo"] = i + 1;
                other["save"]["_userSaveData"] = save.ToString();
                File.WriteAllText(Path.Combine(players, "other" + i + ".json"), other.ToString());
            }
            // The server is restarted to pick up the new files. The wait ends when the game is
            // initialised and the map lists 5 friends.
            TestGame.StartServer();
            TestGame.StartGame();
            TestGame.RunUntil(() => GameManager.allInited && WorldMap.Instance.GetBattleFriendList().Count == 5, 60);
        }
    }

    static DataManager Data => Singleton<DataManager>.Instance;
    static Node[,] Nodes => NodeManager.Instance.GetNodes();
    static List<WorldMapDungeonInfo> Dungeons => Data.userData.worldMapDungeonData.dungeonList;
    /// <summary>
    /// Gives only the difference, so the asset ends at amount.
    /// </summary>
    static void SetAsset(eAssetType asset, long amount) => Data.UpdateAsset(asset, amount - Data.GetAssetAmount(asset));
    static string Run(string commands) => TestGame.Run(commands);

    // the node of the map file's column x and row y (one map, its pivot at the origin: x * 4, 600 - y * 4)
    static Vector3 At(int x, int y) => Nodes[y, x].GetLocalPos();
    /// <summary>
    /// Compares by distance, for positions that move frame by frame or are scaled.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within) => Assert.True((expected - actual).magnitude <= within, expected + " != " + actual);

    // each test starts on the world map in a stage battle, with no popup
    readonly int errorsBefore;
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test.
    /// </summary>
    public WorldMapTests()
    {
        while (MessageBoxManager.Instance.IsActiveMessageBox()) Run("click MessageBoxManager.OnClick_Close\nseconds 1");
        Run("click MainMenu.OnClick_WorldMap\nseconds 1");
        errorsBefore = UnityPlayer.Errors.Count;
    }

    // no error thrown by the game since the test began
    void AssertNoErrors()
    {
        // Only errors after errorsBefore count, since the shared game may have logged some in
        // earlier tests.
        var errors = UnityPlayer.Errors.Skip(errorsBefore).ToList();
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }

    #region the map, its dungeons, NPCs, objects and the army
    [Fact]
    public void OpeningTheWorldMap_LoadsTheNodes_AndPutsTheDungeonsNpcsObjectsAndArmyOnTheirNodes()
    {
        Assert.True(WorldMap.Instance.IsShow());
        // 150 rows by 175 columns, in [first, second] index order.
        Assert.Equal((150, 175), (Nodes.GetLength(0), Nodes.GetLength(1)));
        // All but 280 nodes are walkable: two lines of 140 blocked nodes form the wall.
        Assert.Equal(175 * 150 - 140 * 2, Nodes.Cast<Node>().Count(n => n.isWalkable));
        // The wall's edges: [75, 139] is blocked and [75, 140] is open, so the wall ends at second
        // index 139. [76, 0] is blocked and [74, 0] is open.
        Assert.False(Nodes[75, 139].isWalkable || Nodes[76, 0].isWalkable);
        Assert.True(Nodes[75, 140].isWalkable && Nodes[74, 0].isWalkable);

        // dungeon level 1 on the file's last dungeon spot (bottom left), level 13 on its first; the units stand there
        // in the unit camera's units (50 pixels each)
        Assert.Equal(At(30, 130), Dungeons[0].pos);
        Assert.Equal(At(60, 20), Dungeons[12].pos);
        WorldMapUnit[] units = WorldMap.Instance.enemyContainer.GetComponentsInChildren<WorldMapUnit>();
        // The enemy units come in dungeon level order, 1 to 13.
        Assert.Equal(Enumerable.Range(1, 13), units.Select(u => u.GetDungeonInfo().level));
        // At 50 pixels a unit, the first unit stands near At(30, 130) / 50 = (2.4, 1.6).
        Near(At(30, 130) / 50f, units[0].transform.position, 0.1f);

        // the alchemist on the last NPC spot, the worker on the first (beside the worker base); the objects in file order
        Assert.Equal(At(60, 140), Data.userData.worldMapNPCData.npcList[0].pos);
        Assert.Equal(At(22, 42), Data.userData.worldMapNPCData.npcList[1].pos);
        Assert.Equal(new[] { eNPCID.Alchemist, eNPCID.Worker }, WorldMap.Instance.npcContainer.GetComponentsInChildren<WorldMapNPC>().Select(n => n.GetNPCID()));
        Assert.Equal(At(20, 40), WorldMapObjectManaer.Instance.GetPos(eWorldMapObjectType.WorkerBase, 0));
        Assert.Equal(At(40, 40), WorldMapObjectManaer.Instance.GetPos(eWorldMapObjectType.FlowerBox, 0));
        Assert.Equal(At(20, 100), WorldMapObjectManaer.Instance.GetPos(eWorldMapObjectType.LumberBox, 0));

        // my army on the road's node of my stage (800 stages a map)
        List<Node> road = WorldMap.Instance.GetNodeList(0);
        // Map 0's road starts at node [140, 20].
        Assert.Equal(Nodes[140, 20], road[0]);
        // a stage spot every 50 stages along each map's road
        Assert.Equal(16 * WorldMap.Instance.GetMapCount(), WorldMap.Instance.stageSpotContainer.transform.childCount);
        // The army ends on road index (road.Count − 1) × stage / 800, floored. On a road of 401
        // nodes, stage 200 is index 100.
        TestGame.RunUntil(() => (road[(road.Count - 1) * Data.userData.GetCurrentStageLevel() / 800].GetLocalPos() - WorldMap.Instance.myArmy.transform.localPosition).magnitude < 3, 20);
        AssertNoErrors();
    }
    #endregion

    #region path finding
    [Fact]
    public void AnArmy_SentFromBelowTheWallToAStageBeyondIt_WalksAroundTheWallsEnd()
    {
        // an other player's army (the server's updates wait while the game is paused)
        MapArmy army = WorldMap.Instance.stageOtherUserContainer.GetComponentsInChildren<MapArmy>().Last();
        List<Node> road = WorldMap.Instance.GetNodeList(0);
        // beyond is the first road node whose first index is below 75, the first node past the
        // wall's line.
        int beyond = road.FindIndex(n => n.nodeX < 75);
        // The smallest stage whose road index is index: the ceiling of index × 800 / (Count − 1).
        // With 401 nodes, index 100 gives (80000 + 399) / 400 = 200, and 400 × 200 / 800 = 100
        // again.
        int Stage(int index) => (index * 800 + road.Count - 2) / (road.Count - 1);
        // Sends the army to that stage and runs single frames, at most 900, until it is within 3
        // of the road node, keeping every position on the way.
        List<Vector3> Walk(int index)
        {
            List<Vector3> walked = new List<Vector3>();
            army.UpdatePos(5, Stage(index), false);
            for (int i = 0; i < 900 && (road[index].GetLocalPos() - army.transform.localPosition).magnitude > 3; i++)
            {
                UnityPlayer.RunFrames(1);
                walked.Add(army.transform.localPosition);
            }
            Near(road[index].GetLocalPos(), army.transform.localPosition, 3);
            return walked;
        }
        // The finally block unpauses even when an assert fails, so later tests do not inherit a
        // paused game.
        GameManager.Instance.SetPause(true);
        try
        {
            // 30 road nodes before the crossing puts the army below the wall.
            Walk(beyond - 30);
            Assert.True(army.transform.localPosition.x < 500 && army.transform.localPosition.y < 296, "starts below the wall, left of its end");
            Assert.True(road[beyond + 10].GetLocalPos().y > 300, "the goal is beyond the wall");
            List<Vector3> walked = Walk(beyond + 10);
            // By At's formula the wall's rows 75 and 76 lie at y = 300 and 296, and it ends at
            // column 139, x = 556. No walked point may sit in that band left of 558, and some
            // point must reach x = 558.
            Assert.DoesNotContain(walked, p => p.x < 558 && p.y > 294 && p.y < 302);
            Assert.Contains(walked, p => p.x >= 558);
        }
        finally
        {
            GameManager.Instance.SetPause(false);
        }
    }

    /// <summary>
    /// Pairs every search type with every heuristic, so the theory below runs each combination.
    /// </summary>
    public static IEnumerable<object[]> SearchKinds() =>
        from AStar.eAStarType type in Enum.GetValues(typeof(AStar.eAStarType))
        from AStar.eHeuristicType heuristic in Enum.GetValues(typeof(AStar.eHeuristicType))
        select new object[] { type, heuristic };

    [Theory, MemberData(nameof(SearchKinds))]
    public void AStar_FromBelowTheWallToAbove_StepsOverOpenNeighboursWithoutCuttingCorners_AndAgainAlike(AStar.eAStarType type, AStar.eHeuristicType heuristic)
    {
        // Start and goal lie on either side of the wall's first indices 75 and 76, both at second
        // index 20, where the wall is closed.
        List<Node> path = new AStar(type, heuristic).FindPath(Nodes[100, 20], Nodes[40, 20]);
        Assert.Same(Nodes[100, 20], path.First());
        Assert.Same(Nodes[40, 20], path.Last());
        for (int i = 1; i < path.Count; i++)
        {
            Node a = path[i - 1], b = path[i];
            // Each step goes to a walkable neighbour, straight or diagonal, and never stays on the
            // same node.
            Assert.True(b.isWalkable && Math.Abs(a.nodeX - b.nodeX) <= 1 && Math.Abs(a.nodeY - b.nodeY) <= 1 && a != b, "step " + i);
            // A diagonal step needs both nodes it passes beside to be walkable. For a straight
            // step these two are just a and b themselves.
            Assert.True(Nodes[a.nodeX, b.nodeY].isWalkable && Nodes[b.nodeX, a.nodeY].isWalkable, "corner cut at step " + i);
        }
        // The wall is open only from second index 140, so the path must reach there to get around.
        Assert.Contains(path, n => n.nodeY >= 140);
        // A second search with a new instance must give the same path.
        Assert.Equal(path, new AStar(type, heuristic).FindPath(Nodes[100, 20], Nodes[40, 20]));
    }

    [Theory]
    [InlineData(AStar.eAStarType.AStar, AStar.eHeuristicType.Diagonal)]
    [InlineData(AStar.eAStarType.AStar, AStar.eHeuristicType.Euclidean)]
    [InlineData(AStar.eAStarType.Dijkstra, AStar.eHeuristicType.Manhatan)]
    public void AStar_WithAnAdmissibleCost_FindsTheCheapestPath(AStar.eAStarType type, AStar.eHeuristicType heuristic)
    {
        // the cheapest cost by a plain search over the same moves (10 straight, 14 diagonal, no corner cutting)
        int Cost(Node a, Node b) => a.nodeX != b.nodeX && a.nodeY != b.nodeY ? 14 : 10;
        // Dijkstra with lazy removal: a dequeued node whose cost is above its best is skipped,
        // instead of being removed from the queue when improved.
        Dictionary<Node, int> best = new Dictionary<Node, int> { [Nodes[100, 20]] = 0 };
        PriorityQueue<Node, int> open = new PriorityQueue<Node, int>();
        open.Enqueue(Nodes[100, 20], 0);
        while (open.TryDequeue(out Node n, out int g))
        {
            if (g > best[n]) continue;
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                {
                    int x = n.nodeX + dx, y = n.nodeY + dy;
                    // The bounds 150 and 175 follow the grid; nodeX is the first index.
                    if ((dx == 0 && dy == 0) || x < 0 || y < 0 || x >= 150 || y >= 175) continue;
                    // The same no-corner-cutting rule as the path test: the target and both side
                    // nodes must be walkable.
                    if (!Nodes[x, y].isWalkable || !Nodes[x, n.nodeY].isWalkable || !Nodes[n.nodeX, y].isWalkable) continue;
                    int cost = g + Cost(n, Nodes[x, y]);
                    // Only a strictly cheaper cost updates a node and queues it again.
                    if (best.TryGetValue(Nodes[x, y], out int old) && old <= cost) continue;
                    best[Nodes[x, y]] = cost;
                    open.Enqueue(Nodes[x, y], cost);
                }
        }
        List<Node> path = new AStar(type, heuristic).FindPath(Nodes[100, 20], Nodes[40, 20]);
        // The found path's cost, each step priced by Cost, must equal the best cost. For example,
        // 3 straight and 2 diagonal steps cost 3 × 10 + 2 × 14 = 58.
        Assert.Equal(best[Nodes[40, 20]], Enumerable.Range(1, path.Count - 1).Sum(i => Cost(path[i - 1], path[i])));
    }

    [Fact]
    public void AStar_ToAWallNode_FindsNoPath_AndToItsOwnNode_OnlyThatNode()
    {
        AStar search = new AStar(AStar.eAStarType.BestFirstSearch, AStar.eHeuristicType.Manhatan);
        // [75, 20] is a wall node, so the result is an empty list.
        Assert.Empty(search.FindPath(Nodes[100, 20], Nodes[75, 20]));
        // Start equals goal, so the path is just that one node.
        Assert.Equal(new[] { Nodes[100, 20] }, search.FindPath(Nodes[100, 20], Nodes[100, 20]));
        // Best-first search is only checked for reaching the goal, not for cost.
        Assert.Equal(Nodes[40, 20], search.FindPath(Nodes[100, 20], Nodes[40, 20]).Last());
    }
    #endregion

    #region the objects
    [Fact]
    public void AFullFlowerBox_IsFetchedByTheWorker_IntoTheStorage_ThatTheWorkerBaseShows()
    {
        WorldMapObjectItem box = WorldMapObjectManaer.Instance.GetObjectItem(eWorldMapObjectType.FlowerBox, 0);
        int flowers = StorageManager.Instance.GetItemCount(eItemID.Flower) + StorageManager.Instance.GetItemCount(eItemID.RareFlower);
        // BattleUpdate is called directly, up to 20000 times, until the box is full; the full
        // box's sprite is flower_04.
        for (int i = 0; i < 20000 && !box.IsMaxStack(); i++) box.BattleUpdate();
        Assert.Equal("flower_04", box.sprite.spriteName);

        // the full box calls the idle worker, who walks there, then carries one flower to the worker base
        TestGame.RunUntil(() => StorageManager.Instance.GetItemCount(eItemID.Flower) + StorageManager.Instance.GetItemCount(eItemID.RareFlower) == flowers + 1, 90);
        // Either flower kind counts, so the sum of both rises by one. The emptied box is back to
        // flower_00.
        Assert.Equal("flower_00", box.sprite.spriteName);

        // 'show SimpleOK' returns the box's state as text, used as the assertion message.
        string shown = Run("click WorldMapObjectItem#2.OnClick_Object\nseconds 1\nshow SimpleOK");
        Assert.True(MessageBoxManager.Instance.IsShowMessageBox(eMessageBoxType.SimpleOK), shown);
        // After the box closes, clicking the first object opens the storage, whose label shows the
        // item count over 28.
        Run("click MessageBoxManager.OnClick_Close\nseconds 1\nclick WorldMapObjectItem.OnClick_Object");
        Assert.True(StorageUI.Instance.IsShow());
        Assert.Equal(StorageManager.Instance.GetItemList().Count + "/28", StorageUI.Instance.itemCountLabel.text);
        Run("click WorldMapUI.OnClick_Exit");
        Assert.False(StorageUI.Instance.IsShow() && WorldMap.Instance.worldMapUI.content.activeSelf);
        AssertNoErrors();
    }
    #endregion

    #region a world-map dungeon
    [Fact]
    public void WorldMapDungeon_WithATicket_FightsWithThreeFriendsAndPotions_MailsTheRewards_AndResetReopensIt()
    {
        WorldMapDungeonInfo dungeon = Dungeons[0];
        // Dungeon 0 is reset, and exactly one dungeon ticket and one reset ticket are given, so
        // each is seen going from 1 to 0.
        dungeon.DoReset();
        SetAsset(eAssetType.DungeonTicket, 1);
        SetAsset(eAssetType.ResetTicket, 1);
        ItemInfo potion = Singleton<ItemData>.Instance.GetItem(eItemID.PortionAttackStamina, eItemQuality.B);
        // One attack-stamina potion of quality B is added, so auto-select has it to choose.
        StorageManager.Instance.AddItem(potion, 1);
        int potions = StorageManager.Instance.GetItemCount(potion), mails = Data.userData.mailData.mailList.Count;

        // Touching the dungeon's unit opens its window. Auto-select puts the potion in the first
        // slot; emptying clears every slot and turns the empty-all button off.
        Run("click WorldMapUnit.DoTouch\nseconds 1\nclick WorldMapDungeon.OnClick_AutoSelectPotion");
        WorldMapDungeon window = GameManager.Instance.worldMapDungeonWindow;
        Assert.Equal(eItemID.PortionAttackStamina, window.SelectPotionItems[0].GetItem().itemID);
        Run("click WorldMapDungeon.OnClick_SetEmptyAllPotion");
        Assert.True(window.SelectPotionItems.All(p => p.IsEmpty()) && !window.emptyAllButton.isEnabled);
        // Auto-select again, then the friends tab, where three friends start selected.
        Run("click WorldMapDungeon.OnClick_AutoSelectPotion\nclick WorldMapDungeon.OnClick_Tab1\nseconds 1");
        DungeonFriendItem[] friends = window.grid[0].GetComponentsInChildren<DungeonFriendItem>();
        Assert.Equal(3, friends.Count(f => f.toggle.value));
        // the first friend tapped off, the fourth on: those three go in, each under its team flag
        Run("click UIToggle#1.OnClick\nclick UIToggle#4.OnClick");
        // After the first friend is toggled off and the fourth on, friends 2 to 4 make the team.
        string[] picked = friends.Skip(1).Take(3).Select(f => f.nickname.text).ToArray();

        Run("click WorldMapDungeon.OnClick_BattleStart\nseconds 2");
        Assert.Equal(eGameType.WorldMapDungeon, GameManager.Instance.GetCurrentGameType());
        // Entering spends the ticket and one potion. The chosen friends, in order, become the
        // battle's friends and the three team flags.
        Assert.Equal(0, Data.GetAssetAmount(eAssetType.DungeonTicket));
        Assert.Equal(potions - 1, StorageManager.Instance.GetItemCount(potion));
        Assert.Equal(picked, GameManager.Instance.GetWorldMapDungeonUnit().GetFriendUserDataList().Select(u => u.GetNickName()));
        Assert.Equal(picked, Enumerable.Range(1, 3).Select(i => UnityPlayer.FindActive<TeamFlag>(i).nickName.text));

        // Waits up to 60 for the battle to end. The info UI then shows a win and one new mail with
        // 1 to 3 assets, one shown reward item for each.
        TestGame.RunUntil(() => UIManager.Instance.dungeonInfoUI.gameObject.activeSelf, 60);
        Run("seconds 1");
        Assert.True(UIManager.Instance.dungeonInfoUI.win.activeSelf);
        MailInfo mail = Data.userData.mailData.mailList.Last();
        Assert.Equal(mails + 1, Data.userData.mailData.mailList.Count);
        Assert.InRange(mail.assetList.Count, 1, 3);
        Assert.Equal(mail.assetList.Count, UIManager.Instance.dungeonInfoUI.rewardItem.Count(r => r.gameObject.activeSelf));
        Assert.False(dungeon.CanEnter());

        // Confirm returns to the stage battle. Touching the unit again shows the cleared buttons
        // and the one reset ticket, which the reset spends to reopen the dungeon.
        Run("click DungeonInfoUI.OnClick_Confirm\nseconds 3\nclick WorldMapUnit.DoTouch\nseconds 1");
        Assert.Equal(eGameType.Stage, GameManager.Instance.GetCurrentGameType());
        Assert.True(window.buttonsContainer[1].activeSelf && !window.buttonsContainer[0].activeSelf);
        Assert.Equal("x1", window.resetTicketCount.text);
        Run("click WorldMapDungeon.OnClick_DungeonReset");
        Assert.True(dungeon.CanEnter() && window.buttonsContainer[0].activeSelf);
        Assert.Equal(0, Data.GetAssetAmount(eAssetType.ResetTicket));
        AssertNoErrors();
    }

    [Fact]
    public void WorldMapDungeon_WithoutATicket_OrWithoutThreeFriends_IsRefused_AndResetWithoutResetTickets_TooNothingSpent()
    {
        WorldMapDungeonInfo dungeon = Dungeons[0];
        dungeon.DoReset();
        // With no dungeon ticket, start asks for the asset and the game stays in the stage.
        SetAsset(eAssetType.DungeonTicket, 0);
        Run("click WorldMapUnit.DoTouch\nseconds 1\nclick WorldMapDungeon.OnClick_BattleStart\nseconds 1");
        Assert.True(MessageBoxManager.Instance.IsShowMessageBox(eMessageBoxType.NotEnoughAssetConfirm));
        Assert.Equal(eGameType.Stage, GameManager.Instance.GetCurrentGameType());

        SetAsset(eAssetType.DungeonTicket, 1);
        Run("click MessageBoxManager.OnClick_Close\nseconds 1\nclick WorldMapUnit.DoTouch\nseconds 1");
        WorldMapDungeon window = GameManager.Instance.worldMapDungeonWindow;
        // Turning the fourth friend on makes four selected, which is refused with a toast.
        Run("click UIToggle#4.OnClick\nclick WorldMapDungeon.OnClick_BattleStart");
        Assert.Equal("3명만 선택 가능합니다.", Toast.Instance.normalLabel.text);
        // Toggling the fourth and first friends off leaves two, which is also refused. Neither
        // attempt spent the ticket.
        Run("click UIToggle#4.OnClick\nclick UIToggle#1.OnClick\nclick WorldMapDungeon.OnClick_BattleStart\nseconds 1");
        Assert.Equal("전투를 함께할 플레이어 3명을 선택해 주세요.", Toast.Instance.normalLabel.text);
        Assert.Equal(eGameType.Stage, GameManager.Instance.GetCurrentGameType());
        Assert.Equal(1, Data.GetAssetAmount(eAssetType.DungeonTicket));

        dungeon.SetCleared();
        // refused, the open window still follows the dungeon: cleared, it shows the time to wait
        Run("seconds 2");
        Assert.True(window.buttonsContainer[1].activeSelf && !window.buttonsContainer[0].activeSelf);
        SetAsset(eAssetType.ResetTicket, 0);
        // With no reset ticket, the reset asks for the asset and the dungeon stays closed. DoReset
        // then reopens it for later tests.
        Run("click MessageBoxManager.OnClick_Close\nseconds 1\nclick WorldMapUnit.DoTouch\nseconds 1\nclick WorldMapDungeon.OnClick_DungeonReset\nseconds 1");
        Assert.True(MessageBoxManager.Instance.IsShowMessageBox(eMessageBoxType.NotEnoughAssetConfirm));
        Assert.False(dungeon.CanEnter());
        dungeon.DoReset();
        AssertNoErrors();
    }

    [Theory]
    [InlineData(1, 0, false, 1)]
    [InlineData(3, 4 * 3600 - 60, false, 1)]
    [InlineData(4, 4 * 3600 + 60, true, 2)]
    [InlineData(13, 3600, false, 5)]
    public void WorldMapDungeon_ClearedReopensAfterFourHours_AndItsResetCostsOneTicketMoreEveryThreeLevels(int level, int secondsAgo, bool canEnter, int resetTickets)
    {
        WorldMapDungeonInfo dungeon = Dungeons[level - 1];
        // The clear time is set secondsAgo in the past: 4 h − 60 s ago is still closed, and 4 h +
        // 60 s ago is open again.
        dungeon.lastClearedTime = Util.GetAddTime(-secondsAgo);
        Assert.Equal(canEnter, dungeon.CanEnter());
        // The rows fit (level − 1) / 3 + 1 tickets with integer division: level 1 → 1, 3 → 1, 4 →
        // 2, and 13 → 12 / 3 + 1 = 5.
        Assert.Equal(resetTickets, dungeon.GetNeedTicketAmountForReset());
        dungeon.DoReset();
        Assert.True(dungeon.CanEnter());
    }
    #endregion

    #region the other players' armies
    [Fact]
    public void OtherPlayersArmies_FromTheServer_StandOnTheirStages_TheGiftPaysGold_AndANewListCostsJewels()
    {
        List<Node> road = WorldMap.Instance.GetNodeList(0);
        MapArmy[] others = WorldMap.Instance.stageOtherUserContainer.GetComponentsInChildren<MapArmy>();
        // The five copies made by the fixture, in order.
        Assert.Equal(new[] { "Other1", "Other2", "Other3", "Other4", "Other5" }, others.Select(a => a.nickname.text));
        // Each army walks to its stage's road node by the same index formula. Other1, on stage
        // 200, stands a quarter of the way along the road.
        TestGame.RunUntil(() => others.All(a => (road[(road.Count - 1) * a.GetUserData().stage / 800].GetLocalPos() - a.transform.localPosition).magnitude < 3), 30);

        long gold = Data.GetAssetAmount(eAssetType.Gold);
        // The gift pays at least 100 gold and empties the first army's progress bar.
        Run("click MapArmy#2.OnClick_GetGift\nseconds 1");
        Assert.True(Data.GetAssetAmount(eAssetType.Gold) >= gold + 100);
        Assert.Equal(0, others[0].progress.fillAmount);
        // the army's count goes to the server a few seconds later
        string file = Path.Combine(TestGame.Folder, "server", "players", "other1.json");
        // Waits until other1's server file has a clearedStage field.
        TestGame.RunUntil(() => JObject.Parse(File.ReadAllText(file))["clearedStage"] != null, 30);

        // The purchase leaves 0 of these 200 jewels.
        SetAsset(eAssetType.Jewel, 200);
        Run("click WorldMapUI.OnClick_ChangeStageOtherUser\nseconds 1");
        Assert.True(MessageBoxManager.Instance.IsShowMessageBox(eMessageBoxType.NeedAssetQuestion));
        Run("click NeedAssetQuestion.OnClick_Purchase");
        Assert.Equal(0, Data.GetAssetAmount(eAssetType.Jewel));
        // The button is enabled again once five new armies are listed.
        TestGame.RunUntil(() => WorldMap.Instance.chageOtherUserListButton.isEnabled && WorldMap.Instance.stageOtherUserContainer.GetComponentsInChildren<MapArmy>().Length == 5, 30);
        // The old armies compare equal to null through Unity's overloaded ==, as destroyed objects
        // do.
        Assert.All(others, a => Assert.True(a == null));
        AssertNoErrors();
    }
    #endregion

    #region the dungeon menu
    [Fact]
    public void DungeonMenu_ListsTheThreeDungeonsAndTheirRewards_AndEnterFightsOne_ThenConfirmReturns()
    {
        Run("click MainMenu.OnClick_PvP\nclick PvPUI.OnClick_Tab1\nseconds 1");
        DungeonItem[] items = PvPUI.Instance.dungeon.grid.GetComponentsInChildren<DungeonItem>();
        Assert.Equal(new[] { "늪지대", "용의 둥지", "지옥" }, items.Select(i => i.title.text));
        // The first dungeon's drop icons, in order.
        Assert.Equal(new[] { "item_strange_egg", "item_dragon_teeth", "item_evil_essence" }, items[0].dropIcon.Select(i => i.spriteName));

        DungeonInfo swamp = Data.userData.dungeonData.GetDungeonList()[0];
        int mails = Data.userData.mailData.mailList.Count;
        SetAsset(eAssetType.DungeonTicket, 1);
        // One ticket. Entering at the selected level spends it and starts the dungeon.
        Run("click DungeonItem.OnClick_Enter\nclick SelectDungeonLevel.OnClick_Enter\nseconds 2");
        Assert.Equal(eGameType.Dungeon, GameManager.Instance.GetCurrentGameType());
        Assert.Equal(0, Data.GetAssetAmount(eAssetType.DungeonTicket));
        // the player's own young heroes lose to the swamp's boss: the battle ends as when its last enemy falls
        GameManager.Instance.FinishBattle(eBattleResult.Win);
        Run("seconds 1");
        Assert.True(UIManager.Instance.dungeonInfoUI.win.activeSelf);
        // Clearing the selected level raises maxClearLevel to level + 1. The mail's first asset is
        // StrangeEgg, 3 + level of them, so level 2 gives 5.
        int level = PvPUI.Instance.selectDungeonLevel.GetSelectedLevel();
        Assert.Equal(level + 1, swamp.maxClearLevel);
        Assert.Equal(mails + 1, Data.userData.mailData.mailList.Count);
        Assert.Equal((eItemID.StrangeEgg, 3L + level), (Data.userData.mailData.mailList.Last().assetList[0].itemID, Data.userData.mailData.mailList.Last().assetList[0].amount));
        // Confirm closes the result and returns to the stage battle.
        Run("click DungeonInfoUI.OnClick_Confirm\nseconds 3");
        Assert.Equal(eGameType.Stage, GameManager.Instance.GetCurrentGameType());
        Assert.False(UIManager.Instance.dungeonInfoUI.gameObject.activeSelf);
        AssertNoErrors();
    }
    #endregion
}
