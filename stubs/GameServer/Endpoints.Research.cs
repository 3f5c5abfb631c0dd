// Stand-in for the game server's repair and research endpoints (JOBS E1-E4): repair slots, skill training, equipment enhancement and calibration.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Repairs live in user "fix_act_info" (fix_slot, gun_with_user_id, start_time) and end with the
    /// gun's "life" dropped, which the client reads as full life; trainings live in
    /// "upgrade_act_info" (its fields as strings, as GameData reads them). Costs come from the
    /// catchdata's game_config_info, the same tables the client prices with; repair costs depend on
    /// the gun's max life, which only the client reckons, so they are left to it.
    /// </summary>
    public partial class Endpoints
    {
        /// <summary>
        /// The bases an equipment had before its last calibration, until it is kept or reset.
        /// </summary>
        private readonly Dictionary<long, JsonObject> calibrationBefore = new Dictionary<long, JsonObject>();

        private void RegisterResearch()
        {
            handlers[RequestUrls.FixGun] = FixGun;
            handlers[RequestUrls.QuickFix] = QuickFix;
            handlers[RequestUrls.FixFinish] = FixFinish;
            handlers[RequestUrls.SkillBeginTraining] = SkillBeginTraining;
            handlers[RequestUrls.SkillTrainingFinish] = SkillTrainingFinish;
            handlers[RequestUrls.SkillQuicklyFinish] = SkillQuicklyFinish;
            handlers[RequestUrls.EquipmentLevelUp] = EquipmentLevelUp;
            handlers[RequestUrls.EquipmentCalibration] = EquipmentCalibration;
            handlers[RequestUrls.EquipmentResetCalibration] = EquipmentResetCalibration;
        }

        #region Repair

        /// <summary>
        /// fix_guns maps gun ids to free slots. A quick repair uses one quick-repair contract (item
        /// 4) per gun and restores life at once; otherwise each gun takes its slot from now on.
        /// </summary>
        private string FixGun(Call call)
        {
            JsonObject guns = call.Data["fix_guns"] as JsonObject;
            bool quick = Number(call, "if_quick") == 1;
            JsonArray fixes = Rows.List(player, "fix_act_info");
            if (guns == null || guns.Count == 0 || (quick && Rows.ItemCount(player, 4) < guns.Count))
            {
                return Error(2);
            }
            foreach (var pair in guns)
            {
                long slot = Player.Number(pair.Value);
                if (Rows.Gun(player, long.Parse(pair.Key)) == null || Rows.Find(fixes, "gun_with_user_id", long.Parse(pair.Key)) != null
                    || (!quick && (Rows.Find(fixes, "fix_slot", slot) != null || slot < 1 || slot > Player.Number(player.UserInfo["max_fix_slot"]))))
                {
                    return Error(2);
                }
            }
            foreach (var pair in guns)
            {
                long gunId = long.Parse(pair.Key);
                if (quick)
                {
                    Rows.Gun(player, gunId).Remove("life");
                    player.AddItem(4, -1);
                }
                else
                {
                    fixes.Add(new JsonObject { ["fix_slot"] = Player.Number(pair.Value), ["gun_with_user_id"] = gunId, ["start_time"] = Server.Now() });
                }
            }
            return One();
        }

        /// <summary>
        /// Ends a slot's repair time now for one quick-repair contract; the client then finishes it.
        /// </summary>
        private string QuickFix(Call call)
        {
            JsonObject fix = Rows.Find(Rows.List(player, "fix_act_info"), "fix_slot", Number(call, "fix_slot"));
            if (fix == null || Rows.ItemCount(player, 4) < 1)
            {
                return Error(2);
            }
            player.AddItem(4, -1);
            fix["start_time"] = 0;
            return One();
        }

        /// <summary>
        /// Frees the slot; the gun's life is full.
        /// </summary>
        private string FixFinish(Call call)
        {
            JsonArray fixes = Rows.List(player, "fix_act_info");
            JsonObject fix = Rows.Find(fixes, "fix_slot", Number(call, "fix_slot"));
            if (fix == null)
            {
                return Error(2);
            }
            fixes.Remove(fix);
            JsonObject gun = Rows.Gun(player, Player.Number(fix["gun_with_user_id"]));
            if (gun != null)
            {
                gun.Remove("life");
            }
            return One();
        }

        #endregion

        #region Skill training

        /// <summary>
        /// Trains skill 1 or 2 of a gun from its level: skill_train_coin_num/_type give the training
        /// data it costs, skill_train_time the hours (whole hours for skill 1, as the client counts).
        /// A quick training also uses a quick-training contract (item 8) and raises the level at once.
        /// </summary>
        private string SkillBeginTraining(Call call)
        {
            JsonObject gun = Rows.Gun(player, Number(call, "gun_with_user_id"));
            long skill = Number(call, "skill");
            long slot = Number(call, "upgrade_slot");
            bool quick = Number(call, "if_quick") == 1;
            JsonArray trainings = Rows.List(player, "upgrade_act_info");
            if (gun == null || (skill != 1 && skill != 2) || slot < 1 || Rows.Find(trainings, "upgrade_slot", slot) != null
                || Rows.Find(trainings, "gun_with_user_id", Player.Number(gun["id"])) != null || (quick && Rows.ItemCount(player, 8) < 1))
            {
                return Error(2);
            }
            string skillKey = "skill" + skill;
            int level = (int)Player.Number(gun[skillKey]);
            string coin = "coin" + Rows.ConfigValue(server.CatchData, "skill_train_coin_type", level);
            long price = (long)Rows.ConfigValue(server.CatchData, "skill_train_coin_num", level);
            if (level >= 10 || Player.Number(player.UserInfo[coin]) < price)
            {
                return Error(2);
            }
            Player.Add(player.UserInfo, coin, -price);
            if (quick)
            {
                player.AddItem(8, -1);
                Player.Add(gun, skillKey, 1);
                return One();
            }
            double hours = Rows.ConfigValue(server.CatchData, "skill_train_time", level);
            long seconds = skill == 1 ? (long)hours * 3600 : (long)(hours * 3600);
            trainings.Add(new JsonObject
            {
                ["upgrade_slot"] = slot.ToString(),
                ["gun_with_user_id"] = Player.Number(gun["id"]).ToString(),
                ["skill"] = skill.ToString(),
                ["end_time"] = (Server.Now() + seconds).ToString(),
            });
            return One();
        }

        private string SkillTrainingFinish(Call call)
        {
            return FinishTraining(Number(call, "upgrade_slot"), false);
        }

        private string SkillQuicklyFinish(Call call)
        {
            return FinishTraining(Number(call, "upgrade_slot"), true);
        }

        /// <summary>
        /// Frees the slot and raises the trained skill by one; finishing early uses a quick-training
        /// contract.
        /// </summary>
        private string FinishTraining(long slot, bool quick)
        {
            JsonArray trainings = Rows.List(player, "upgrade_act_info");
            JsonObject training = Rows.Find(trainings, "upgrade_slot", slot);
            if (training == null || (quick && Rows.ItemCount(player, 8) < 1))
            {
                return Error(2);
            }
            if (quick)
            {
                player.AddItem(8, -1);
            }
            trainings.Remove(training);
            JsonObject gun = Rows.Gun(player, Player.Number(training["gun_with_user_id"]));
            if (gun != null)
            {
                Player.Add(gun, "skill" + Player.Text(training["skill"]), 1);
            }
            return One();
        }

        #endregion

        #region Equipment enhancement and calibration

        /// <summary>
        /// Feeds equipment lying in the warehouse to another: each gives basic_equip_exp of its
        /// rarity, times same_equip_exp_rate when it is the same equipment; the exp costs the
        /// equipment's powerup_* resources each. The fed equipment is gone; the level follows the
        /// exp (equip_exp_info totals times equip_exp_rate of the rarity and exclusive_rate), up to
        /// equip_lv_limit.
        /// </summary>
        private string EquipmentLevelUp(Call call)
        {
            JsonArray equips = Rows.List(player, "equip_with_user_info");
            JsonObject main = Rows.Find(equips, "id", Number(call, "equip_with_user_id"));
            JsonArray food = call.Data["food"] as JsonArray;
            JsonObject mainInfo = main == null ? null : player.FindRow("equip_info", "id", Player.Number(main["equip_id"]));
            if (mainInfo == null || food == null || food.Count == 0)
            {
                return Error(2);
            }
            List<JsonObject> eaten = new List<JsonObject>();
            long exp = 0;
            foreach (JsonNode id in food)
            {
                JsonObject equip = Rows.Find(equips, "id", Player.Number(id));
                if (equip == null || equip == main || eaten.Contains(equip) || Player.Number(equip["gun_with_user_id"]) != 0 || Player.Number(equip["is_locked"]) != 0)
                {
                    return Error(2);
                }
                JsonObject info = player.FindRow("equip_info", "id", Player.Number(equip["equip_id"]));
                long gain = (long)Rows.ConfigRate(server.CatchData, "basic_equip_exp", info == null ? 0 : Player.Number(info["rank"]));
                exp += Player.Number(equip["equip_id"]) == Player.Number(main["equip_id"]) ? gain * (long)Rows.ConfigNumber(server.CatchData, "same_equip_exp_rate") : gain;
                eaten.Add(equip);
            }
            Dictionary<string, long> cost = new Dictionary<string, long>();
            foreach (string resource in new[] { "mp", "ammo", "mre", "part" })
            {
                cost[resource] = (long)Math.Ceiling(Math.Round(Rows.Double(mainInfo["powerup_" + resource]) * exp, 2));
                if (Player.Number(player.UserInfo[resource]) < cost[resource])
                {
                    return Error(2);
                }
            }
            foreach (var pair in cost)
            {
                Player.Add(player.UserInfo, pair.Key, -pair.Value);
            }
            foreach (JsonObject equip in eaten)
            {
                equips.Remove(equip);
            }
            Player.Add(main, "equip_exp", exp);
            JsonArray totals = server.CatchData["equip_exp_info"].AsArray();
            double rate = Rows.ConfigRate(server.CatchData, "equip_exp_rate", Player.Number(mainInfo["rank"])) * (mainInfo.ContainsKey("exclusive_rate") ? Rows.Double(mainInfo["exclusive_rate"]) : 1);
            long level = 0;
            while (level < Math.Min(totals.Count, (long)Rows.ConfigNumber(server.CatchData, "equip_lv_limit"))
                && Math.Round(Player.Number(totals[(int)level]["exp"]) * rate) <= Player.Number(main["equip_exp"]))
            {
                level++;
            }
            Player.Set(main, "equip_level", Math.Max(level, Player.Number(main["equip_level"])));
            return Reply(new JsonObject { ["equip_add_exp"] = exp });
        }

        /// <summary>
        /// Draws each attribute that the equipment's equip_info row gives a range anew, as a base of
        /// 0 to 10000 over that range, for rectify_cost (mp, ammo, mre, part) and the calibration
        /// tickets (item 44) rectify_voucher_cost asks for this count (else rectify_cost's fifth
        /// value). Answers the new bases.
        /// </summary>
        private string EquipmentCalibration(Call call)
        {
            JsonObject equip = Rows.Find(Rows.List(player, "equip_with_user_info"), "id", Number(call, "equip_with_user_id"));
            JsonObject info = equip == null ? null : player.FindRow("equip_info", "id", Player.Number(equip["equip_id"]));
            if (info == null)
            {
                return Error(2);
            }
            string[] costs = Rows.Config(server.CatchData, "rectify_cost").Split(',');
            long tickets = costs.Length > 4 ? long.Parse(costs[4]) : 0;
            foreach (string pair in Rows.Config(server.CatchData, "rectify_voucher_cost").Split(','))
            {
                string[] two = pair.Split('-');
                if (two.Length == 2 && long.Parse(two[0]) == Player.Number(equip["adjust_count"]) + 1)
                {
                    tickets = long.Parse(two[1]);
                }
            }
            string[] resources = { "mp", "ammo", "mre", "part" };
            for (int i = 0; i < resources.Length; i++)
            {
                if (Player.Number(player.UserInfo[resources[i]]) < long.Parse(costs[i]))
                {
                    return Error(2);
                }
            }
            if (Rows.ItemCount(player, 44) < tickets)
            {
                return Error(2);
            }
            for (int i = 0; i < resources.Length; i++)
            {
                Player.Add(player.UserInfo, resources[i], -long.Parse(costs[i]));
            }
            player.AddItem(44, -tickets);
            Player.Add(equip, "adjust_count", 1);
            JsonObject before = new JsonObject();
            JsonObject after = new JsonObject();
            foreach (var column in info)
            {
                if (Array.IndexOf(Rows.CalibratedAttributes, column.Key) < 0 || Player.Text(column.Value).Split(',').Length != 2)
                {
                    continue;
                }
                before[column.Key] = Player.Number(equip[column.Key]);
                equip[column.Key] = Random.Shared.Next(0, 10001);
                after[column.Key] = Player.Number(equip[column.Key]);
            }
            calibrationBefore[Player.Number(equip["id"])] = before;
            return Reply(after);
        }

        /// <summary>
        /// Puts back the bases the last calibration replaced and answers them; [] when there is
        /// nothing to put back.
        /// </summary>
        private string EquipmentResetCalibration(Call call)
        {
            long id = Number(call, "equip_with_user_id");
            JsonObject equip = Rows.Find(Rows.List(player, "equip_with_user_info"), "id", id);
            JsonObject before;
            if (equip == null)
            {
                return Error(2);
            }
            if (!calibrationBefore.TryGetValue(id, out before))
            {
                return Reply(new JsonArray());
            }
            calibrationBefore.Remove(id);
            foreach (var pair in before)
            {
                equip[pair.Key] = Player.Number(pair.Value);
            }
            return Reply(before.DeepClone());
        }

        #endregion
    }

    /// <summary>
    /// The player's rows and the catchdata's config values these endpoints read (this file's own helpers).
    /// </summary>
    file static class Rows
    {
        /// <summary>
        /// The attributes an equip_info row may give a range ("min,max") for.
        /// </summary>
        public static readonly string[] CalibratedAttributes =
        {
            "pow", "hit", "dodge", "speed", "rate", "critical_harm_rate", "critical_percent", "armor_piercing",
            "armor", "shield", "damage_amplify", "damage_reduction", "night_view_percent", "bullet_number_up",
        };

        public static JsonArray List(Player player, string key)
        {
            if (!(player.User[key] is JsonArray))
            {
                player.User[key] = new JsonArray();
            }
            return player.User[key].AsArray();
        }

        public static JsonObject Find(JsonArray rows, string key, long value)
        {
            foreach (JsonNode row in rows)
            {
                if (Player.Number(row[key]) == value)
                {
                    return row.AsObject();
                }
            }
            return null;
        }

        public static JsonObject Gun(Player player, long id)
        {
            return Find(List(player, "gun_with_user_info"), "id", id);
        }

        public static long ItemCount(Player player, long itemId)
        {
            JsonObject item = Find(List(player, "item_with_user_info"), "item_id", itemId);
            return item == null ? 0 : Player.Number(item["number"]);
        }

        public static double Double(JsonNode node)
        {
            double d;
            return double.TryParse(Player.Text(node), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : Player.Number(node);
        }

        public static string Config(JsonObject catchData, string name)
        {
            foreach (JsonNode row in catchData["game_config_info"].AsArray())
            {
                if (Player.Text(row["parameter_name"]) == name)
                {
                    return Player.Text(row["parameter_value"]);
                }
            }
            return string.Empty;
        }

        public static double ConfigNumber(JsonObject catchData, string name)
        {
            return Double(JsonValue.Create(Config(catchData, name)));
        }

        /// <summary>
        /// Entry index of a comma-separated config list, clamped to the list as Ratio.GetValue does.
        /// </summary>
        public static double ConfigValue(JsonObject catchData, string name, int index)
        {
            string[] values = Config(catchData, name).Split(',');
            return Double(JsonValue.Create(values[Math.Max(0, Math.Min(index, values.Length - 1))]));
        }

        /// <summary>
        /// The value for a key of a "key:value,..." config list; 0 when it has none.
        /// </summary>
        public static double ConfigRate(JsonObject catchData, string name, long key)
        {
            foreach (string pair in Config(catchData, name).Split(','))
            {
                string[] two = pair.Split(':');
                if (two.Length == 2 && two[0] == key.ToString())
                {
                    return Double(JsonValue.Create(two[1]));
                }
            }
            return 0;
        }
    }
}
