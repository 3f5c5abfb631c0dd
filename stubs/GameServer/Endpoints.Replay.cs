// Stand-in for the battle record server: keeps each battle a client reports (battleFinish) and gives them to the replay tool (BattleMoni).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// A record is kept under the game server's world id (the region, from the battleFinish path
    /// ".../index.php/&lt;world&gt;/Mission/battleFinish") and the player's uid. Its content is what
    /// BattleMoni.LoadRecord reads: "battle_rec", the battle as the client reported it (its
    /// "user_rec" text, the seed and the player's actions, read as JSON), and the battle's start:
    /// the enemy team, the boss's life, the turn and the echelon's gun rows as they were. The
    /// record server's addresses take no game session.
    /// </summary>
    public partial class Endpoints
    {
        private class BattleRecord
        {
            public string Zid;
            public string Uid;
            public string Id;
            public string Time;
            public JsonObject Content;
        }

        private readonly List<BattleRecord> battleRecords = new List<BattleRecord>();
        private readonly Dictionary<string, Func<Call, string>> recordServer = new Dictionary<string, Func<Call, string>>();

        private void RegisterReplay()
        {
            recordServer["api/battleUidReturn"] = BattleUidReturn;
            recordServer["api/battleRecReturn"] = BattleRecReturn;
            recordServer["api/recContentReturn"] = RecContentReturn;
        }

        /// <summary>
        /// Called by BattleFinish before it applies the battle: keeps the report and the battle's start.
        /// </summary>
        private void RecordBattle(Call call, JsonObject spot)
        {
            string[] parts = call.Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            JsonObject report = call.Data.DeepClone().AsObject();
            if (report["user_rec"] is JsonValue)
            {
                report["user_rec"] = JsonNode.Parse(Player.Text(report["user_rec"]));
            }
            JsonArray guns = new JsonArray();
            foreach (JsonObject gun in EchelonGuns(Player.Number(spot["team_id"])))
            {
                guns.Add(gun.DeepClone());
            }
            battleRecords.Add(new BattleRecord
            {
                Zid = parts.Length >= 3 ? parts[parts.Length - 3] : string.Empty,
                Uid = player.Uid,
                Id = (battleRecords.Count + 1).ToString(),
                Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Content = new JsonObject
                {
                    ["enemy_team_id"] = Player.Number(spot["enemy_team_id"]),
                    ["boss_hp"] = Player.Number(spot["boss_hp"]),
                    ["turn"] = Player.Number(MissionAct["turn"]),
                    ["battle_guns"] = guns,
                    ["battle_rec"] = report,
                },
            });
        }

        /// <summary>
        /// The uids with records in the region zid: a JSON array of their texts.
        /// </summary>
        private string BattleUidReturn(Call call)
        {
            List<string> uids = new List<string>();
            foreach (BattleRecord record in battleRecords)
            {
                if (record.Zid == call.Field("zid") && !uids.Contains(record.Uid))
                {
                    uids.Add(record.Uid);
                }
            }
            JsonArray list = new JsonArray();
            uids.ForEach(uid => list.Add(uid));
            return Server.ToJson(list);
        }

        /// <summary>
        /// The records of uid in zid: their ids and times.
        /// </summary>
        private string BattleRecReturn(Call call)
        {
            JsonArray list = new JsonArray();
            foreach (BattleRecord record in battleRecords)
            {
                if (record.Zid == call.Field("zid") && record.Uid == call.Field("uid"))
                {
                    list.Add(new JsonObject { ["battle_rec_id"] = record.Id, ["log_time"] = record.Time });
                }
            }
            return Server.ToJson(list);
        }

        /// <summary>
        /// One record's content.
        /// </summary>
        private string RecContentReturn(Call call)
        {
            BattleRecord found = battleRecords.Find(r => r.Zid == call.Field("zid") && r.Uid == call.Field("uid") && r.Id == call.Field("battle_rec_id"));
            return Server.ToJson(found == null ? null : found.Content);
        }
    }
}
