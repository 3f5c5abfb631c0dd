// Stand-in for the game server's ranking and adjutant endpoints: the ranking lists of the players it holds, one entry's team, the adjutant change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Endpoints
    {
        private void RegisterBook()
        {
            handlers[RequestUrls.CheckRankingList] = CheckRankingList;
            handlers[RequestUrls.InquireTeamData] = InquireTeamData;
            handlers[RequestUrls.ChangeAdjutant] = ChangeAdjutant;
        }

        /// <summary>
        /// The ranking's settings and the other players it holds (player.json "ranking"): each with
        /// its name, level, server, its records ({id, type, sub_type, num or duration, last_time})
        /// and its echelons as the team reply gives them.
        /// </summary>
        private JsonObject Ranking
        {
            get { return player.Seed["ranking"].AsObject(); }
        }

        /// <summary>
        /// The records of one list (type, sub_type): the held players' and the player's own (the
        /// characters collected for type 4, the furniture collected for type 5), best first: the
        /// shortest duration, or the highest num; earlier reached first among equals.
        /// </summary>
        private List<JsonObject> RankRows(long type, long subType)
        {
            List<JsonObject> rows = new List<JsonObject>();
            foreach (JsonNode other in Ranking["players"].AsArray())
            {
                foreach (JsonNode record in other["records"].AsArray())
                {
                    if (Player.Number(record["type"]) == type && Player.Number(record["sub_type"]) == subType)
                    {
                        rows.Add(Row(other.AsObject(), record.AsObject()));
                    }
                }
            }
            JsonObject own = OwnRecord(type, subType);
            if (own != null)
            {
                rows.Add(own);
            }
            return rows.OrderBy(r => r.ContainsKey("duration") ? Player.Number(r["duration"]) : -Player.Number(r["num"]))
                .ThenBy(r => Player.Number(r["last_time"])).ToList();
        }

        private static JsonObject Row(JsonObject who, JsonObject record)
        {
            JsonObject row = new JsonObject
            {
                ["id"] = Player.Text(record["id"]),
                ["user_id"] = Player.Text(who["user_id"]),
                ["user_name"] = Player.Text(who["user_name"]),
                ["user_level"] = Player.Text(who["user_level"]),
                ["server_name"] = Player.Text(who["server_name"]),
                ["last_time"] = Player.Text(record["last_time"]),
            };
            foreach (string key in new[] { "num", "duration" })
            {
                if (record.ContainsKey(key))
                {
                    row[key] = Player.Text(record[key]);
                }
            }
            return row;
        }

        /// <summary>
        /// The player's own record on the collection lists, from what the player has collected now.
        /// </summary>
        private JsonObject OwnRecord(long type, long subType)
        {
            long count;
            if (type == 4 && subType == 0)
            {
                count = Player.Text(player.UserInfo["gun_collect"]).Split(',', StringSplitOptions.RemoveEmptyEntries).Length;
            }
            else if (type == 5 && subType == 0)
            {
                JsonNode collected = player.User["furniture_collect_info"];
                count = collected == null ? 0 : collected.AsArray().Count;
            }
            else
            {
                return null;
            }
            JsonObject who = new JsonObject
            {
                ["user_id"] = player.UserId,
                ["user_name"] = Player.Text(player.UserInfo["name"]),
                ["user_level"] = Level(),
                ["server_name"] = Player.Text(player.Seed["servers"][0]["name"]),
            };
            return Row(who, new JsonObject { ["id"] = player.UserId, ["num"] = count, ["last_time"] = Server.Now() });
        }

        /// <summary>
        /// The player's level from the experience: each level needs 100 per level up to 25, then
        /// 100*floor((0.2*level)^2) up to 99, 100*floor((0.11*level)^2.5) up to 199, and
        /// 100*floor((0.0118*level)^9) beyond.
        /// </summary>
        private string Level()
        {
            long experience = Player.Number(player.UserInfo["experience"]);
            int level = 0;
            do
            {
                level++;
                double need = level <= 25 ? level : level <= 99 ? Math.Floor(Math.Pow(level * 0.2, 2)) : level <= 199 ? Math.Floor(Math.Pow(level * 0.11, 2.5)) : Math.Floor(Math.Pow(level * 0.0118, 9));
                experience -= (long)need * 100;
            } while (experience >= 0);
            return level.ToString();
        }

        /// <summary>
        /// The rows of one list from rank index (0 standing for the top) on, length of them, with
        /// the list's size, its next refresh and the player's own standing (rank "0": no record).
        /// </summary>
        private string CheckRankingList(Call call)
        {
            long type = Number(call, "type");
            long subType = Number(call, "sub_type");
            long index = Number(call, "index");
            long length = Number(call, "length");
            List<JsonObject> rows = RankRows(type, subType);
            JsonArray list = new JsonArray();
            JsonObject mine = new JsonObject { ["rank"] = "0" };
            for (int i = 0; i < rows.Count; i++)
            {
                JsonObject row = rows[i];
                row["rank"] = (i + 1).ToString();
                if (i + 1 >= index && i + 1 < index + length)
                {
                    list.Add(row.DeepClone());
                }
                if (Player.Text(row["user_id"]) == player.UserId)
                {
                    mine = row.DeepClone().AsObject();
                }
            }
            long seconds = Math.Max(1, Player.Number(Ranking["refresh_seconds"]));
            return Reply(new JsonObject
            {
                ["count"] = rows.Count.ToString(),
                ["rank_count"] = rows.Count,
                ["refresh_time"] = ((Server.Now() / seconds + 1) * seconds).ToString(),
                ["user_info"] = mine,
                ["rank_list"] = list,
            });
        }

        /// <summary>
        /// The echelons of the player named by user_id: a held player's as seeded, the player's own
        /// from the characters in echelons.
        /// </summary>
        private string InquireTeamData(Call call)
        {
            string userId = Number(call, "user_id").ToString();
            JsonArray guns = new JsonArray();
            if (userId == player.UserId)
            {
                foreach (JsonNode gun in player.User["gun_with_user_info"].AsArray())
                {
                    if (Player.Number(gun["team_id"]) != 0)
                    {
                        guns.Add(new JsonObject
                        {
                            ["team_id"] = Player.Text(gun["team_id"]),
                            ["gun_id"] = Player.Number(gun["gun_id"]),
                            ["location"] = Player.Number(gun["location"]),
                            ["number"] = Player.Number(gun["number"]),
                            ["gun_level"] = Player.Number(gun["gun_level"]),
                        });
                    }
                }
                return Reply(new JsonObject { ["gun_info"] = guns });
            }
            foreach (JsonNode other in Ranking["players"].AsArray())
            {
                if (Player.Text(other["user_id"]) == userId)
                {
                    return Reply(new JsonObject { ["gun_info"] = other["team"].DeepClone() });
                }
            }
            return Error(2);
        }

        /// <summary>
        /// Keeps the adjutant as the player's record gives it back: "id,skin,damaged".
        /// </summary>
        private string ChangeAdjutant(Call call)
        {
            player.User["user_record"]["adjutant"] = Number(call, "gun_id") + "," + Number(call, "skin_id") + "," + Number(call, "is_sexy");
            return One();
        }
    }
}
