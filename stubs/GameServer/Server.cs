// Stand-in for the game's server: a plain HTTP server on 127.0.0.1 that answers each Mode that WWWManager sends,
// in WWWManager's encoding (form fields zipped as Util.ToZip writes them, answers zipped JSON), keeping each player's data.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server
    {
        public string Url;
        // the version the server announces (GetVersion, CheckConnect); a client below it must update
        public string Version = Environment.GetEnvironmentVariable("GAME_SERVER_VERSION") ?? "1.0.0";
        public readonly List<JObject> Contacts = new List<JObject>();

        readonly string folder;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, JObject> players = new Dictionary<string, JObject>();
        readonly Dictionary<string, int> coupons = new Dictionary<string, int>();
        // every event (EventInfoClass: a player's feat) sent, in order; its eventNo is its place, from 1
        readonly JArray events = new JArray();
        readonly object gate = new object();

        public static Server Start(string folder)
        {
            Server server = new Server(folder);
            server.listener.Start();
            server.listener.BeginGetContext(server.OnContext, null);
            return server;
        }

        Server(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(Path.Combine(folder, "players"));
            foreach (string file in Directory.GetFiles(Path.Combine(folder, "players"), "*.json"))
            {
                JObject player = JObject.Parse(File.ReadAllText(file));
                players[(string)player["userID"]] = player;
            }
            // coupons.json: { "CODE": couponType, ... }: the codes this server knows
            string couponFile = Path.Combine(folder, "coupons.json");
            if (File.Exists(couponFile))
                foreach (var pair in JObject.Parse(File.ReadAllText(couponFile))) coupons[pair.Key] = (int)pair.Value;
            string eventFile = Path.Combine(folder, "events.json");
            if (File.Exists(eventFile)) events = JArray.Parse(File.ReadAllText(eventFile));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public void Stop()
        {
            listener.Close();
        }

        #region encoding
        // the same as the game's Util.ToZip / ToUnZip: UTF-8, raw deflate, Base64
        public static string Zip(string text)
        {
            MemoryStream output = new MemoryStream();
            using (DeflateStream deflate = new DeflateStream(output, CompressionLevel.Optimal, true))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                deflate.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(output.ToArray());
        }

        public static string UnZip(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            using (DeflateStream deflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(deflate, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        static Dictionary<string, string> ReadForm(string body)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq).Replace('+', ' '));
                string value = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                fields[name] = UnZip(value);
            }
            return fields;
        }
        #endregion

        void OnContext(IAsyncResult ar)
        {
            HttpListenerContext context;
            try { context = listener.EndGetContext(ar); }
            catch (Exception) { return; }
            listener.BeginGetContext(OnContext, null);
            int status = 200;
            string answer;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Dictionary<string, string> form = ReadForm(body);
                form.TryGetValue("Data", out string data);
                lock (gate) answer = Answer(form.TryGetValue("Mode", out string mode) ? mode : string.Empty,
                    string.IsNullOrEmpty(data) ? new JObject() : JObject.Parse(data), ref status);
            }
            catch (Exception e)
            {
                status = 500;
                answer = e.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Json(object value) => Zip(JsonConvert.SerializeObject(value));

        static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        JObject Player(string userID) => userID != null && players.TryGetValue(userID, out JObject p) ? p : null;

        // a player's server record: userID, userNo, the saved data (as the game sent it) and what the server keeps beside it
        JObject NewPlayer(string userID)
        {
            JObject p = new JObject
            {
                ["userID"] = userID, ["userNo"] = players.Count + 1, ["userGID"] = string.Empty, ["save"] = null,
                ["respectLog"] = new JArray(), ["battleLog"] = new JArray(), ["eventsSeen"] = events.Count,
                ["dailyPackage"] = new JObject(), ["block"] = false,
            };
            players[userID] = p;
            return p;
        }

        void Keep(JObject p) => File.WriteAllText(Path.Combine(folder, "players", Uri.EscapeDataString((string)p["userID"]) + ".json"), p.ToString());

        static JObject UserSave(JObject p)
        {
            string text = (string)p["save"]?["_userSaveData"];
            return string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
        }

        #region PvP
        // a player's PvP record, kept by the server: the rating and the fights of each ePvPType (Normal..ExpertDaily), wins, losses
        static JObject PvP(JObject p)
        {
            if (!(p["pvp"] is JObject pvp))
                p["pvp"] = pvp = new JObject { ["rating"] = new JArray(0, 0, 0, 0, 0), ["fights"] = new JArray(0, 0, 0, 0, 0), ["win"] = 0, ["lose"] = 0 };
            return pvp;
        }

        static int Rating(JObject p, int pvpType) => (int)PvP(p)["rating"][pvpType];

        // points for an attack: +5 won, -3 lost (not below 0); the defender's rating stays; returns the change made
        static int AddRating(JObject p, int pvpType, int points)
        {
            int rating = Math.Max(0, Rating(p, pvpType) + points);
            int change = rating - Rating(p, pvpType);
            PvP(p)["rating"][pvpType] = rating;
            return change;
        }

        // the tier (eRankGrade: Bronze..Master) that a rating reaches
        static readonly int[] gradeRating = { 0, 100, 200, 400, 700, 1000 };
        static int Grade(int rating) => Array.FindLastIndex(gradeRating, r => rating >= r);

        // the ranked players of a PvP type: those who fought in it (attacking or defending), best rating first
        List<JObject> Ranked(int pvpType) => players.Values.Where(x => x["save"] is JObject && (int)PvP(x)["fights"][pvpType] > 0)
            .OrderByDescending(x => Rating(x, pvpType)).ThenBy(x => (int)x["userNo"]).ToList();

        // 9999: has not fought in that type
        int Ranking(JObject p, int pvpType)
        {
            int index = Ranked(pvpType).IndexOf(p);
            return index < 0 ? 9999 : index + 1;
        }

        // the game's MyPvPInfoClass
        JObject MyPvPInfo(JObject p)
        {
            JArray ranking = new JArray(), grade = new JArray();
            for (int type = 0; type < 5; type++)
            {
                ranking.Add(Ranking(p, type));
                grade.Add(Grade(Rating(p, type)));
            }
            return new JObject { ["totalBattleWin"] = PvP(p)["win"], ["totalBattleLose"] = PvP(p)["lose"], ["rating"] = PvP(p)["rating"].DeepClone(), ["ranking"] = ranking, ["grade"] = grade };
        }

        // a player's saved data as others get it: with the server's PvP info and respect count
        JObject Shown(JObject p)
        {
            JObject save = (JObject)p["save"].DeepClone();
            JObject user = UserSave(p);
            user["myPvPInfo"] = MyPvPInfo(p);
            user["respectCount"] = ((JArray)p["respectLog"]).Count;
            save["_userSaveData"] = user.ToString(Formatting.None);
            return save;
        }

        // a battle log entry (BattleLogInfoClass) of one side of fight pvpNo; logType 0 attack, 1 defence; result 0 win, 1 lose
        static JObject BattleLogEntry(int pvpNo, int logType, int pvpType, JObject opponent, int result, int points) => new JObject
        {
            ["pvpNo"] = pvpNo, ["logType"] = logType, ["pvpType"] = pvpType, ["opponentID"] = opponent["userID"], ["nickname"] = UserSave(opponent)["nickName"] ?? string.Empty,
            ["portraitIndex"] = UserSave(opponent)["portraitIndex"] ?? 0, ["result"] = result, ["points"] = points, ["date"] = Now(),
        };

        static JArray Log(JObject p) => (JArray)p["battleLog"];
        #endregion

        IEnumerable<JObject> Others(string userID) => players.Values.Where(x => (string)x["userID"] != userID && x["save"] != null && x["save"].Type != JTokenType.Null).OrderBy(x => (int)x["userNo"]);

        JObject ArmyUser(JObject p)
        {
            JObject save = UserSave(p);
            return new JObject
            {
                ["userNo"] = p["userNo"], ["userID"] = p["userID"], ["nickname"] = save["nickName"] ?? string.Empty,
                ["portrait"] = save["portraitIndex"] ?? 0, ["realMaxStage"] = save["realMaxStageLevel"] ?? 1,
                ["stage"] = save["currentStageLevel"] ?? 1, ["badgeLevel"] = save["badgeLevel"] ?? 0,
                ["clearedStageCount"] = p["clearedStage"] ?? 0, ["getDate"] = Now(),
            };
        }

        static JObject NewSaveData()
        {
            // a new player: nothing saved yet; the game makes its default data
            JObject save = new JObject { ["_userSaveData"] = "{}" };
            foreach (string name in new[] { "_userCharacterData", "_userInventoryData", "_userStorageData", "_userRuneInventoryData", "_userArtifactData",
                "_questData", "_dungeonData", "_storeData", "_mailData", "_archivementData", "_missionData", "_worldMapDungeonData", "_worldMapNPCData" })
                save[name] = string.Empty;
            return save;
        }

        JObject VersionObject()
        {
            string[] v = Version.Split('.');
            return new JObject { ["buildVersion"] = int.Parse(v[0]), ["majorVersion"] = int.Parse(v[1]), ["minorVersion"] = int.Parse(v[2]) };
        }

        string Answer(string mode, JObject data, ref int status)
        {
            string userID = (string)data["userID"];
            JObject me = Player(userID);
            switch (mode)
            {
                case "GetVersion":
                    return Json(VersionObject());
                case "GetNewAppURL":
                case "GetNewDownloadURL":
                    return Url + "app";
                case "GetServerTime":
                    return JsonConvert.SerializeObject(new JObject { ["ServerTime"] = Zip(Now()) });
                case "CheckConnect":
                    return Json(new JObject
                    {
                        ["serverVersion"] = VersionObject(), ["mailList"] = me?["mail"] ?? new JArray(),
                        ["respectCount"] = me?["respectLog"]?.Count() ?? 0,
                    });
                case "LoadUserData":
                    if (me == null) me = NewPlayer(userID);
                    if (!string.IsNullOrEmpty((string)data["userGID"])) me["userGID"] = data["userGID"];
                    if (me["moved"] is JObject movedHere) { me["save"] = movedHere; me.Remove("moved"); } // ChangeDevice: the device takes it at its next start
                    Keep(me);
                    return Json(me["save"] is JObject saved ? saved : NewSaveData());
                case "SaveUserData":
                    {
                        string id = (string)JObject.Parse((string)data["_userSaveData"] ?? "{}")["userID"];
                        JObject p = Player(id) ?? NewPlayer(id);
                        p["save"] = data;
                        Keep(p);
                        return "OK";
                    }
                case "GetUserInfo":
                    {
                        JObject p = Player(userID);
                        return p?["save"] is JObject ? Json(Shown(p)) : string.Empty;
                    }
                case "SetBlock":
                    if (me != null) { me["block"] = true; Keep(me); }
                    return "OK";
                case "SearchPvP":
                    {
                        // the nearest rating among the other saved players; the fight counts as lost until SendPvPWin says it was won
                        int type = (int)data["pvpType"];
                        JObject opponent = me == null ? null : Others(userID).OrderBy(x => Math.Abs(Rating(x, type) - Rating(me, type))).FirstOrDefault();
                        if (opponent == null) { status = 404; return string.Empty; }
                        int pvpNo = 1 + players.Values.Sum(x => Log(x).Count(l => (int)l["logType"] == 0));
                        JObject answer = new JObject { ["pvpNo"] = pvpNo, ["opponent"] = Shown(opponent) };
                        Log(me).Add(BattleLogEntry(pvpNo, 0, type, opponent, 1, AddRating(me, type, -3)));
                        Log(opponent).Add(BattleLogEntry(pvpNo, 1, type, me, 0, 0));
                        PvP(me)["lose"] = (int)PvP(me)["lose"] + 1;
                        PvP(me)["fights"][type] = (int)PvP(me)["fights"][type] + 1;
                        PvP(opponent)["fights"][type] = (int)PvP(opponent)["fights"][type] + 1;
                        Keep(me); Keep(opponent);
                        return Json(answer);
                    }
                case "SendPvPWin":
                    {
                        JObject attack = me == null ? null : Log(me).OfType<JObject>().FirstOrDefault(l => (int)l["logType"] == 0 && (int)l["pvpNo"] == (int)data["pvpNo"] && (int)l["result"] == 1);
                        if (attack == null) { status = 404; return string.Empty; }
                        int type = (int)attack["pvpType"];
                        attack["points"] = (int)attack["points"] + AddRating(me, type, 5 - (int)attack["points"]);
                        attack["result"] = 0;
                        PvP(me)["lose"] = (int)PvP(me)["lose"] - 1;
                        PvP(me)["win"] = (int)PvP(me)["win"] + 1;
                        JObject opponent = Player((string)attack["opponentID"]);
                        JToken defence = opponent == null ? null : Log(opponent).FirstOrDefault(l => (int)l["logType"] == 1 && (int)l["pvpNo"] == (int)attack["pvpNo"]);
                        if (defence != null) { defence["result"] = 1; Keep(opponent); }
                        // a normal fight won pays what its result window shows (PvPInfoUI: 50 gold), by server mail for 7 days
                        if (type == 0)
                        {
                            JArray mail = me["mail"] as JArray ?? new JArray();
                            mail.Add(new JObject { ["title"] = "PvP 승리 보상", ["assetList"] = new JArray(new JObject { ["assetType"] = 0, ["amount"] = 50 }),
                                ["remainTime"] = DateTime.Now.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss") });
                            me["mail"] = mail;
                        }
                        Keep(me);
                        return "OK";
                    }
                case "RankingList":
                    {
                        int type = (int)data["pvpType"];
                        // RankingInfoClass of each ranked player, and mine (9999: not ranked)
                        Func<JObject, JObject> info = p => new JObject
                        {
                            ["userID"] = p["userID"], ["pvpType"] = type, ["nickName"] = UserSave(p)["nickName"] ?? string.Empty, ["portraitIndex"] = UserSave(p)["portraitIndex"] ?? 0,
                            ["ranking"] = Ranking(p, type), ["rating"] = Rating(p, type), ["rankGrade"] = Grade(Rating(p, type)),
                        };
                        return Json(new JObject { ["myRanking"] = me?["save"] is JObject ? info(me) : null, ["rankingList"] = new JArray(Ranked(type).Select(info)) });
                    }
                case "GetPvPInfo":
                    {
                        // Season: a week to Sunday midnight; the daily ones: to midnight
                        string week = DateTime.Now.Date.AddDays(7 - (int)DateTime.Now.DayOfWeek).ToString("yyyy-MM-dd HH:mm:ss");
                        string day = DateTime.Now.Date.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
                        return Json(new JObject { ["seasonCount"] = new JArray(1, 1, 1, 1), ["seasonFinishDate"] = new JArray(week, day, day, day) });
                    }
                case "GetMyPvPInfo":
                    return Json(me != null ? MyPvPInfo(me) : new JObject());
                case "GetPvPRewardInfo":
                    {
                        // each ranking type: six tiers (0 the best), jewels and honor points
                        JArray rankingList = new JArray();
                        for (int type = 0; type < 4; type++)
                        {
                            JArray items = new JArray();
                            for (int tier = 0; tier < 6; tier++)
                                items.Add(new JObject { ["tier"] = tier, ["asset"] = new JArray(2, 3), ["amount"] = new JArray(100 * (6 - tier), 10 * (6 - tier)) });
                            rankingList.Add(new JObject { ["rewardItem"] = items });
                        }
                        return Json(new JObject { ["rankingList"] = rankingList });
                    }
                case "BattleLogList":
                    {
                        // the attack (logType 0) or defence (1) log, newest first
                        int logType = (int?)data["logType"] ?? 0;
                        return Json(new JObject { ["battleLogList"] = new JArray(me == null ? new JToken[0] : Log(me).Where(l => (int)l["logType"] == logType).Reverse().ToArray()) });
                    }
                case "VertifyBilling":
                    // billing is never verified here: every purchase is refused
                    status = 403;
                    return string.Empty;
                case "DeleteMail":
                    // the player took its server mail (CheckConnect's mailList)
                    if (me != null) { me["mail"] = new JArray(); Keep(me); }
                    return "OK";
                case "GetEventList":
                    {
                        // the other players' events sent since this player's last list
                        int seen = (int?)me?["eventsSeen"] ?? events.Count;
                        JArray list = new JArray(events.Skip(seen).Where(e => (string)e["userID"] != userID));
                        if (me != null) { me["eventsSeen"] = events.Count; Keep(me); }
                        return Json(new JObject { ["eventInfoList"] = list });
                    }
                case "SendEventInfo":
                    if (me != null)
                    {
                        JObject e = (JObject)data.DeepClone();
                        e["eventNo"] = events.Count + 1;
                        if (string.IsNullOrEmpty((string)e["userNickName"])) e["userNickName"] = UserSave(me)["nickName"] ?? string.Empty;
                        events.Add(e);
                        File.WriteAllText(Path.Combine(folder, "events.json"), events.ToString());
                    }
                    return "OK";
                case "SetSendDailyPackage":
                    {
                        string key = ((int?)data["packageType"] ?? 0).ToString();
                        string today = DateTime.Now.ToString("yyyy-MM-dd");
                        bool send = me != null && (string)me["dailyPackage"][key] != today;
                        if (send) { me["dailyPackage"][key] = today; Keep(me); }
                        return Json(new JObject { ["needToSendReward"] = send });
                    }
                case "SendContact":
                    Contacts.Add(data);
                    File.AppendAllText(Path.Combine(folder, "contacts.txt"), data.ToString(Formatting.None) + "\n");
                    return "OK";
                case "GetAccountList":
                    {
                        string gid = (string)data["userGID"];
                        JArray list = new JArray();
                        foreach (JObject p in players.Values.Where(x => !string.IsNullOrEmpty(gid) && (string)x["userGID"] == gid && x["save"] is JObject))
                        {
                            JObject save = UserSave(p);
                            list.Add(new JObject { ["userID"] = p["userID"], ["nickname"] = save["nickName"] ?? string.Empty, ["portrait"] = save["portraitIndex"] ?? 0, ["userCharacterData"] = p["save"]["_userCharacterData"] });
                        }
                        return Json(new JObject { ["accountList"] = list });
                    }
                case "ChangeDevice":
                    {
                        // the data of the account changeID moves to this device's account (keeping its own userID in it); the device
                        // saves once more as it quits, so the moved data becomes its save when it loads at its next start
                        JObject from = Player((string)data["changeID"]);
                        if (me == null || !(from?["save"] is JObject moved)) { status = 404; return string.Empty; }
                        JObject userSave = UserSave(from);
                        userSave["userID"] = userID;
                        me["moved"] = moved.DeepClone();
                        me["moved"]["_userSaveData"] = userSave.ToString(Formatting.None);
                        Keep(me);
                        return "OK";
                    }
                case "DoRespect":
                    {
                        JObject target = Player((string)data["respectTargetUserID"]);
                        if (me == null || target == null) { status = 404; return string.Empty; }
                        JObject save = UserSave(me);
                        ((JArray)target["respectLog"]).Add(new JObject { ["portrait"] = save["portraitIndex"] ?? 0, ["date"] = Now(), ["userID"] = userID, ["userNickName"] = save["nickName"] ?? string.Empty });
                        Keep(target);
                        return "OK";
                    }
                case "GetRespectLog":
                    return Json(new JObject { ["logList"] = me?["respectLog"] ?? new JArray() });
                case "AdLog":
                    return "OK";
                case "RequestOtherStageUser":
                case "RequestResetOtherStageUser":
                    return Json(new JObject { ["loadedStageUserDataTime"] = Now(), ["armyUserList"] = new JArray(Others(userID).Select(ArmyUser)) });
                case "RequestOtherStageUserUpdate":
                    return Json(new JObject { ["armyUserList"] = new JArray(Others(userID).Select(x => new JObject { ["userNo"] = x["userNo"], ["stage"] = UserSave(x)["currentStageLevel"] ?? 1 })) });
                case "RequestOtherStageUserClearStageUpdate":
                    foreach (JToken other in (JArray)data["otherUsers"] ?? new JArray())
                    {
                        JObject p = players.Values.FirstOrDefault(x => (int)x["userNo"] == (int)other["userNo"]);
                        if (p != null) { p["clearedStage"] = other["clearedStage"]; Keep(p); }
                    }
                    return "OK";
                case "RequestSeasonBestUser":
                case "RequestStageProgress":
                    {
                        JObject best = mode == "RequestSeasonBestUser" ? Ranked(1).FirstOrDefault()
                            : Others(userID).Where(x => (int)(UserSave(x)["currentStageLevel"] ?? 1) >= (int)(data["stage"] ?? 0)).FirstOrDefault();
                        if (best == null) return string.Empty;
                        JObject save = UserSave(best);
                        return Json(new JObject { ["userID"] = best["userID"], ["nickname"] = save["nickName"] ?? string.Empty, ["portrait"] = save["portraitIndex"] ?? 0 });
                    }
                case "RequestWorldMapBattleFriendList":
                    {
                        JArray list = new JArray();
                        foreach (JToken no in (JArray)data["userNoList"] ?? new JArray())
                        {
                            JObject p = players.Values.FirstOrDefault(x => (int)x["userNo"] == (int)no);
                            if (p?["save"] is JObject) list.Add(p["save"]);
                        }
                        return Json(new JObject { ["userSaveDataList"] = list });
                    }
                case "RequestCoupon":
                    {
                        // eCouponResult: known code 0 (Ok, with the reward's couponType); unknown 1 (NotValid); used already by this player 2 (Used)
                        string code = (string)data["couponNo"] ?? string.Empty;
                        bool known = coupons.TryGetValue(code, out int type);
                        if (known && me != null)
                        {
                            JArray used = me["coupons"] as JArray ?? new JArray();
                            if (used.Any(c => (string)c == code)) return Json(new JObject { ["result"] = 2, ["couponType"] = 0 });
                            used.Add(code);
                            me["coupons"] = used;
                            Keep(me);
                        }
                        return Json(new JObject { ["result"] = known ? 0 : 1, ["couponType"] = known ? type : 0 });
                    }
            }
            status = 404;
            return string.Empty;
        }
    }
}
