// Stand-in for the game server's Factory endpoints: builds of characters and equipment, their logs and bookmarks, retiring, feeding, dummy-linking.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Endpoints
    {
        /// <summary>
        /// The build logs (the player's own builds: the stand-in has no other players) and the
        /// bookmarked ones, as the log screens read them.
        /// </summary>
        private readonly JsonArray gunLogs = new JsonArray();
        private readonly JsonArray equipLogs = new JsonArray();
        private readonly JsonArray gunBookmarks = new JsonArray();
        private readonly JsonArray equipBookmarks = new JsonArray();

        private void RegisterFactory()
        {
            handlers[RequestUrls.DevelopGun] = DevelopGun;
            handlers[RequestUrls.QuickDevelopGun] = QuickDevelopGun;
            handlers[RequestUrls.FinishDevelopGun] = FinishDevelopGun;
            handlers[RequestUrls.StartEquipDevelop] = StartEquipDevelop;
            handlers[RequestUrls.QuickEquipDevelop] = QuickEquipDevelop;
            handlers[RequestUrls.FinishDevelopEquip] = FinishDevelopEquip;
            handlers[RequestUrls.GetDevelopGunLog] = call => Logs(gunLogs, Number(call, "dev_type"));
            handlers[RequestUrls.GetDevelopGunCollectList] = call => Logs(gunBookmarks, -1);
            handlers[RequestUrls.CollectDevelopGunLog] = call => Bookmark(call, gunLogs, gunBookmarks);
            handlers[RequestUrls.DelDevelopGunCollect] = call => Unbookmark(call, gunBookmarks);
            handlers[RequestUrls.GetDevelopEquipLog] = call => Logs(equipLogs, -1);
            handlers[RequestUrls.GetDevelopEquipCollectList] = call => Logs(equipBookmarks, -1);
            handlers[RequestUrls.CollectDevelopEquipLog] = call => Bookmark(call, equipLogs, equipBookmarks);
            handlers[RequestUrls.DelDevelopEquipCollect] = call => Unbookmark(call, equipBookmarks);
            handlers[RequestUrls.RetireGun] = RetireGun;
            handlers[RequestUrls.EatGun] = EatGun;
            handlers[RequestUrls.CombineGun] = CombineGun;
            handlers[RequestUrls.EquipmentRetire] = EquipmentRetire;
        }

        #region Builds

        /// <summary>
        /// Starts a character build in a free slot: takes the resources, a contract (a special build,
        /// input_level n: the contracts and cores of level n of special_develop_input), and puts in the
        /// slot the character the resources choose.
        /// </summary>
        private string DevelopGun(Call call)
        {
            long slot = Number(call, "build_slot");
            long level = Number(call, "input_level");
            long contracts = 1, cores = 0;
            if (level > 0)
            {
                string[] input = player.Config("special_develop_input").Split(',');
                if (level > input.Length)
                {
                    return Error(2);
                }
                contracts = long.Parse(input[level - 1].Split(':')[0]);
                cores = long.Parse(input[level - 1].Split(':')[1]);
            }
            if (FindBuild("develop_act_info", slot) != null || !Spend(call, cores, contracts, 1))
            {
                return Error(2);
            }
            JsonObject gun = Chosen("gun_info", call);
            long now = Server.Now();
            player.List("develop_act_info").Add(new JsonObject
            {
                ["build_slot"] = slot.ToString(),
                ["start_time"] = now.ToString(),
                ["gun_id"] = Player.Text(gun["id"]),
            });
            JsonObject log = Log(gunLogs, call, now);
            log["gun_id"] = Player.Number(gun["id"]);
            log["dev_type"] = level > 0 ? 2 : 0;
            log["item1_num"] = contracts;
            log["core"] = cores;
            log["input_level"] = level;
            return Reply(new JsonObject { ["gun_id"] = Player.Number(gun["id"]) });
        }

        /// <summary>
        /// Finishes a character build at once for quick-build contracts (one; a special build's slot,
        /// special_develop_quickInput).
        /// </summary>
        private string QuickDevelopGun(Call call)
        {
            long slot = Number(call, "build_slot");
            long price = slot % 2 == 0 ? long.Parse(player.Config("special_develop_quickInput")) : 1;
            return Quick("develop_act_info", slot, price);
        }

        /// <summary>
        /// A finished character build joins the player; the slot is free again.
        /// </summary>
        private string FinishDevelopGun(Call call)
        {
            JsonObject build = Finished("develop_act_info", "gun_info", "gun_id", Number(call, "build_slot"));
            if (build == null)
            {
                return Error(2);
            }
            long id = player.AddGun(Player.Number(build["gun_id"]));
            return Reply(new JsonObject
            {
                ["gun_with_user_add"] = new JsonObject { ["gun_with_user_id"] = id.ToString(), ["gun_id"] = Player.Text(build["gun_id"]) },
            });
        }

        /// <summary>
        /// Starts an equipment build in a free slot: takes the resources and an equipment contract,
        /// and puts in the slot the equipment the resources choose.
        /// </summary>
        private string StartEquipDevelop(Call call)
        {
            long slot = Number(call, "build_slot");
            if (FindBuild("develop_equip_act_info", slot) != null || !Spend(call, 0, 1, 2))
            {
                return Error(2);
            }
            JsonObject equip = Chosen("equip_info", call);
            long now = Server.Now();
            player.List("develop_equip_act_info").Add(new JsonObject
            {
                ["build_slot"] = slot,
                ["start_time"] = now,
                ["equip_id"] = Player.Number(equip["id"]),
            });
            Log(equipLogs, call, now)["equip_id"] = Player.Number(equip["id"]);
            return Reply(new JsonObject { ["equip_id"] = Player.Number(equip["id"]) });
        }

        private string QuickEquipDevelop(Call call)
        {
            return Quick("develop_equip_act_info", Number(call, "build_slot"), 1);
        }

        /// <summary>
        /// A finished equipment build joins the warehouse; the reply is its record.
        /// </summary>
        private string FinishDevelopEquip(Call call)
        {
            JsonObject build = Finished("develop_equip_act_info", "equip_info", "equip_id", Number(call, "build_slot"));
            if (build == null)
            {
                return Error(2);
            }
            return Reply(new JsonObject { ["equip_with_user"] = player.AddEquip(Player.Number(build["equip_id"])) });
        }

        /// <summary>
        /// The build in the slot of the list (develop_act_info, develop_equip_act_info); null when the slot is free.
        /// </summary>
        private JsonObject FindBuild(string key, long slot)
        {
            return Player.Find(player.List(key), "build_slot", slot);
        }

        /// <summary>
        /// Takes the resources the request names (mp, ammo, mre, part), the cores and the contracts (an item);
        /// false, taking nothing, when the player has too little.
        /// </summary>
        private bool Spend(Call call, long cores, long contracts, long contractItem)
        {
            Dictionary<string, long> amounts = new Dictionary<string, long> { ["core"] = cores };
            foreach (string key in new[] { "mp", "ammo", "mre", "part" })
            {
                if (Number(call, key) < 0)
                {
                    return false;
                }
                amounts[key] = Number(call, key);
            }
            return player.Spend(amounts, contractItem, contracts);
        }

        /// <summary>
        /// The row of the table (those with a develop_duration) that the request's resources choose:
        /// their sum, counted round the rows.
        /// </summary>
        private JsonObject Chosen(string table, Call call)
        {
            List<JsonObject> rows = new List<JsonObject>();
            foreach (JsonNode row in server.CatchData[table].AsArray())
            {
                if (Player.Number(row["develop_duration"]) > 0)
                {
                    rows.Add(row.AsObject());
                }
            }
            long sum = Number(call, "mp") + Number(call, "ammo") + Number(call, "mre") + Number(call, "part");
            return rows[(int)(sum % rows.Count)];
        }

        /// <summary>
        /// Quick-build contracts (item 3) finish the slot's build: its start time becomes 0.
        /// </summary>
        private string Quick(string key, long slot, long price)
        {
            JsonObject build = FindBuild(key, slot);
            if (build == null || !player.SpendItem(3, price))
            {
                return Error(2);
            }
            build["start_time"] = build["start_time"].GetValueKind() == System.Text.Json.JsonValueKind.String ? (JsonNode)"0" : 0;
            return One();
        }

        /// <summary>
        /// The slot's build once its develop_duration has passed, taken out of the slot; null while
        /// it runs.
        /// </summary>
        private JsonObject Finished(string key, string table, string idKey, long slot)
        {
            JsonObject build = FindBuild(key, slot);
            if (build == null)
            {
                return null;
            }
            JsonObject info = player.FindRow(table, "id", Player.Number(build[idKey]));
            if (Player.Number(build["start_time"]) + Player.Number(info["develop_duration"]) > Server.Now())
            {
                return null;
            }
            player.List(key).Remove(build);
            return build;
        }

        #endregion

        #region Logs and bookmarks

        /// <summary>
        /// A new log entry of the player's build with what the request gave.
        /// </summary>
        private JsonObject Log(JsonArray logs, Call call, long now)
        {
            JsonObject log = new JsonObject
            {
                ["id"] = gunLogs.Count + equipLogs.Count + 1,
                ["user_id"] = Player.Number(player.UserInfo["user_id"]),
                ["dev_uname"] = Player.Text(player.UserInfo["name"]),
                ["dev_lv"] = UserLevel(Player.Number(player.UserInfo["experience"])),
                ["mp"] = Number(call, "mp"),
                ["ammo"] = Number(call, "ammo"),
                ["mre"] = Number(call, "mre"),
                ["part"] = Number(call, "part"),
                ["dev_time"] = now,
            };
            logs.Add(log);
            return log;
        }

        /// <summary>
        /// The commander's level of the experience, as the client counts it (100 per level up to 25,
        /// then 100 * floor((level / 5)^2) up to 99).
        /// </summary>
        private static long UserLevel(long exp)
        {
            long level = 0;
            do
            {
                level++;
                exp -= level <= 25 ? level * 100 : 100 * (long)Math.Floor(Math.Pow(level * 0.2, 2));
            } while (exp >= 0 && level < 99);
            return level;
        }

        /// <summary>
        /// Adds experience to a character (gun_exp) and sets its gun_level to what the experience
        /// gives, as the client's Gun.experience counts it: 100 per level up to 25, then
        /// 100 * floor((level * 0.15)^p) with p 2.4 to 29, 2.5 to 69, 2.6 to 89 and 2.7 above, capped
        /// by gun_level_limit of its dummy links when the experience is given.
        /// </summary>
        private void AddGunExp(JsonObject gun, long exp)
        {
            Player.Add(gun, "gun_exp", exp);
            long left = Player.Number(gun["gun_exp"]);
            long cap = long.Parse(player.Config("gun_level_limit").Split(',')[Math.Max(1, Player.Number(gun["number"])) - 1]);
            long level = 0;
            do
            {
                level++;
                float power = level <= 29 ? 2.4f : level <= 69 ? 2.5f : level <= 89 ? 2.6f : 2.7f;
                left -= level <= 25 ? level * 100 : 100 * (long)Math.Floor((float)Math.Pow(level * 0.15f, power));
            } while (left >= 0 && level < cap);
            Player.Set(gun, "gun_level", level);
        }

        /// <summary>
        /// The log entries, newest first; devType >= 0 keeps those of that build type.
        /// </summary>
        private string Logs(JsonArray logs, long devType)
        {
            JsonArray list = new JsonArray();
            for (int i = logs.Count - 1; i >= 0; i--)
            {
                if (devType < 0 || Player.Number(logs[i]["dev_type"]) == devType)
                {
                    list.Add(logs[i].DeepClone());
                }
            }
            return Reply(new JsonObject { ["log_list"] = list });
        }

        /// <summary>
        /// Bookmarks a log entry (log_id) with the details the request gives (log_info).
        /// </summary>
        private string Bookmark(Call call, JsonArray logs, JsonArray bookmarks)
        {
            long logId = Number(call, "log_id");
            JsonObject info = call.Data["log_info"] as JsonObject;
            bool known = false;
            foreach (JsonNode log in logs)
            {
                known |= Player.Number(log["id"]) == logId;
            }
            foreach (JsonNode bookmark in bookmarks)
            {
                known &= Player.Number(bookmark["log_id"]) != logId;
            }
            if (!known || info == null)
            {
                return Error(2);
            }
            JsonObject entry = info.DeepClone().AsObject();
            entry["id"] = logId;
            entry["user_id"] = Number(call, "dev_uid");
            entry["log_id"] = logId;
            entry["collect_time"] = Server.Now();
            bookmarks.Add(entry);
            return One();
        }

        private string Unbookmark(Call call, JsonArray bookmarks)
        {
            long logId = Number(call, "log_id");
            foreach (JsonNode bookmark in bookmarks)
            {
                if (Player.Number(bookmark["log_id"]) == logId)
                {
                    bookmarks.Remove(bookmark);
                    return One();
                }
            }
            return Error(2);
        }

        #endregion

        #region Retire, feed, dummy-link

        /// <summary>
        /// The characters of the ids, when each is the player's, unlocked, in no echelon and not
        /// the one kept out; else null.
        /// </summary>
        private List<JsonObject> FreeGuns(JsonNode ids, long keptOut)
        {
            List<JsonObject> guns = new List<JsonObject>();
            foreach (JsonNode id in ids as JsonArray ?? new JsonArray())
            {
                JsonObject gun = player.Owned("gun_with_user_info", Player.Number(id));
                if (gun == null || guns.Contains(gun) || Player.Number(gun["id"]) == keptOut || Player.Number(gun["is_locked"]) != 0 || Player.Number(gun["team_id"]) != 0)
                {
                    return null;
                }
                guns.Add(gun);
            }
            return guns;
        }

        /// <summary>
        /// A character leaves the player; the equipment it wore goes back to the warehouse.
        /// </summary>
        private void RemoveGun(JsonObject gun)
        {
            foreach (JsonNode equip in player.User["equip_with_user_info"].AsArray())
            {
                if (Player.Number(equip["gun_with_user_id"]) == Player.Number(gun["id"]))
                {
                    Player.Set(equip.AsObject(), "gun_with_user_id", 0);
                }
            }
            player.User["gun_with_user_info"].AsArray().Remove(gun);
        }

        /// <summary>
        /// Retires the characters (a list of ids) and gives back their gun_info retire resources
        /// and the cores of their rank (retire_get_core, from rank 2).
        /// </summary>
        private string RetireGun(Call call)
        {
            List<JsonObject> guns = FreeGuns(call.Data, 0);
            if (guns == null || guns.Count == 0)
            {
                return Error(2);
            }
            string[] cores = player.Config("retire_get_core").Split(',');
            foreach (JsonObject gun in guns)
            {
                JsonObject info = player.FindRow("gun_info", "id", Player.Number(gun["gun_id"]));
                foreach (string key in new[] { "mp", "ammo", "mre", "part" })
                {
                    Player.Add(player.UserInfo, key, Player.Number(info["retire" + key]));
                }
                Player.Add(player.UserInfo, "core", long.Parse(cores[Player.Number(info["rank"]) - 2]));
                RemoveGun(gun);
            }
            return One();
        }

        /// <summary>
        /// The character (gun_with_user_id) eats the others (food) and capsules (item9_num), as the
        /// client's FeedController.FeedValuleCompute reckons it: each eaten character adds s / (s + M/2)
        /// to a stat, s its base and addition of that stat and M that stat's gun_grow_M (pow, rate,
        /// hit, dodge); the sum times gun_grow_N, rounded down, and one per capsule is added, at most
        /// up to the stat's maxAdd (its type's key_add scaled by its ratio). The reply is the new additions.
        /// </summary>
        private string EatGun(Call call)
        {
            JsonObject target = player.Owned("gun_with_user_info", Number(call, "gun_with_user_id"));
            long capsules = Number(call, "item9_num");
            List<JsonObject> food = target == null ? null : FreeGuns(call.Data["food"], Player.Number(target["id"]));
            if (food == null || capsules < 0 || food.Count + capsules == 0 || !player.SpendItem(9, capsules))
            {
                return Error(2);
            }
            JsonObject reply = new JsonObject();
            string[] keys = { "pow", "rate", "hit", "dodge" }, m = player.Config("gun_grow_M").Split(',');
            for (int i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                float sum = 0f;
                foreach (JsonObject gun in food)
                {
                    float s = Attribute(gun, key, key) + Player.Number(gun[key]);
                    sum += s / (s + float.Parse(m[i], CultureInfo.InvariantCulture) / 2);
                }
                long add = (long)Math.Floor(sum * float.Parse(player.Config("gun_grow_N"), CultureInfo.InvariantCulture)) + capsules;
                target[key] = Player.Number(target[key]) + Math.Min(Attribute(target, key + "_add", key) - Player.Number(target[key]), add);
                reply[key] = Player.Number(target[key]);
            }
            foreach (JsonObject gun in food)
            {
                RemoveGun(gun);
            }
            return Reply(reply);
        }

        /// <summary>
        /// Dummy-links the character (gun_with_user_id) with the characters of the same kind in
        /// combine: its number goes up by one and its life, rations and ammo are full, as the client
        /// sets them; the cores for the links not given by a character (combine_need_number,
        /// combine_need_core of its rank from 2) are taken.
        /// </summary>
        private string CombineGun(Call call)
        {
            JsonObject target = player.Owned("gun_with_user_info", Number(call, "gun_with_user_id"));
            List<JsonObject> guns = target == null ? null : FreeGuns(call.Data["combine"], Player.Number(target["id"]));
            if (guns == null || Player.Number(target["number"]) >= 5)
            {
                return Error(2);
            }
            foreach (JsonObject gun in guns)
            {
                if (Player.Number(gun["gun_id"]) != Player.Number(target["gun_id"]))
                {
                    return Error(2);
                }
            }
            JsonObject info = player.FindRow("gun_info", "id", Player.Number(target["gun_id"]));
            long needed = long.Parse(player.Config("combine_need_number").Split(',')[Player.Number(target["number"]) - 1]);
            long cores = Math.Max(0, needed - guns.Count) * long.Parse(player.Config("combine_need_core").Split(',')[Player.Number(info["rank"]) - 2]);
            if (!player.Spend(new Dictionary<string, long> { ["core"] = cores }))
            {
                return Error(2);
            }
            Player.Add(target, "number", 1);
            Player.Set(target, "life", FullLife(target));
            Player.Set(target, "mre", 10);
            Player.Set(target, "ammo", 5);
            foreach (JsonObject gun in guns)
            {
                RemoveGun(gun);
            }
            return One();
        }

        /// <summary>
        /// Retires equipment worn by no one and unlocked (equips: ids) and gives back its equip_info
        /// retire resources.
        /// </summary>
        private string EquipmentRetire(Call call)
        {
            JsonArray warehouse = player.User["equip_with_user_info"].AsArray();
            List<JsonObject> equips = new List<JsonObject>();
            foreach (JsonNode id in call.Data["equips"] as JsonArray ?? new JsonArray())
            {
                JsonObject equip = Player.Find(warehouse, "id", Player.Number(id));
                if (equip == null || equips.Contains(equip) || Player.Number(equip["gun_with_user_id"]) != 0 || Player.Number(equip["is_locked"]) != 0)
                {
                    return Error(2);
                }
                equips.Add(equip);
            }
            if (equips.Count == 0)
            {
                return Error(2);
            }
            foreach (JsonObject equip in equips)
            {
                JsonObject info = player.FindRow("equip_info", "id", Player.Number(equip["equip_id"]));
                foreach (string key in new[] { "mp", "ammo", "mre", "part" })
                {
                    Player.Add(player.UserInfo, key, Player.Number(info["retire_" + key]));
                }
                warehouse.Remove(equip);
            }
            return One();
        }

        #endregion
    }
}
