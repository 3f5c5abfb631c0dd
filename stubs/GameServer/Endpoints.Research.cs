// Stand-in for the game server's repair and research endpoints: repair slots, skill training, equipment enhancement and calibration.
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
    /// catchdata's game_config_info, the same tables the client prices with; repair costs on the
    /// gun's missing life and rank (gun_info, gun_type_info).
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
        /// fix_guns maps gun ids to free slots. Each gun costs what the client's Gun.GetFixInformation
        /// charges: rank / 10 manpower and rank / 30 parts per missing life point, rounded up. A
        /// quick repair also uses one quick-repair contract (item 4) per gun and restores life at
        /// once; otherwise each gun takes its slot from now on.
        /// </summary>
        private string FixGun(Call call)
        {
            JsonObject guns = call.Data["fix_guns"] as JsonObject;
            bool quick = Number(call, "if_quick") == 1;
            JsonArray fixes = player.List("fix_act_info");
            long mp = 0, part = 0;
            if (guns == null || guns.Count == 0)
            {
                return Error(2);
            }
            foreach (var pair in guns)
            {
                long slot = Player.Number(pair.Value);
                JsonObject gun = player.Owned("gun_with_user_info", long.Parse(pair.Key));
                if (gun == null || Player.Find(fixes, "gun_with_user_id", long.Parse(pair.Key)) != null
                    || (!quick && (Player.Find(fixes, "fix_slot", slot) != null || slot < 1 || slot > Player.Number(player.UserInfo["max_fix_slot"]))))
                {
                    return Error(2);
                }
                AddFixCost(gun, ref mp, ref part);
            }
            if (!player.Spend(new Dictionary<string, long> { ["mp"] = mp, ["part"] = part }, quick ? 4 : 0, guns.Count))
            {
                return Error(2);
            }
            foreach (var pair in guns)
            {
                long gunId = long.Parse(pair.Key);
                if (quick)
                {
                    player.Owned("gun_with_user_info", gunId).Remove("life");
                }
                else
                {
                    fixes.Add(new JsonObject { ["fix_slot"] = Player.Number(pair.Value), ["gun_with_user_id"] = gunId, ["start_time"] = Server.Now() });
                }
            }
            return One();
        }

        /// <summary>
        /// Adds a character's repair cost as the client's Gun.GetFixInformation charges it: rank / 10
        /// manpower and rank / 30 parts per missing life point, rounded up.
        /// </summary>
        private void AddFixCost(JsonObject gun, ref long mp, ref long part)
        {
            long lost = gun.ContainsKey("life") ? Math.Max(0, FullLife(gun) - Player.Number(gun["life"])) : 0;
            long rank = Player.Number(player.FindRow("gun_info", "id", Player.Number(gun["gun_id"]))["rank"]);
            mp += (long)Math.Ceiling(lost * rank / 10f);
            part += (long)Math.Ceiling(lost * rank / 30f);
        }

        /// <summary>
        /// Ends a slot's repair time now for one quick-repair contract; the client then finishes it.
        /// </summary>
        private string QuickFix(Call call)
        {
            JsonObject fix = Player.Find(player.List("fix_act_info"), "fix_slot", Number(call, "fix_slot"));
            if (fix == null || !player.SpendItem(4, 1))
            {
                return Error(2);
            }
            fix["start_time"] = 0;
            return One();
        }

        /// <summary>
        /// Frees the slot; the gun's life is full.
        /// </summary>
        private string FixFinish(Call call)
        {
            JsonArray fixes = player.List("fix_act_info");
            JsonObject fix = Player.Find(fixes, "fix_slot", Number(call, "fix_slot"));
            if (fix == null)
            {
                return Error(2);
            }
            fixes.Remove(fix);
            JsonObject gun = player.Owned("gun_with_user_info", Player.Number(fix["gun_with_user_id"]));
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
            JsonObject gun = player.Owned("gun_with_user_info", Number(call, "gun_with_user_id"));
            long skill = Number(call, "skill");
            long slot = Number(call, "upgrade_slot");
            bool quick = Number(call, "if_quick") == 1;
            JsonArray trainings = player.List("upgrade_act_info");
            if (gun == null || (skill != 1 && skill != 2) || slot < 1 || Player.Find(trainings, "upgrade_slot", slot) != null
                || Player.Find(trainings, "gun_with_user_id", Player.Number(gun["id"])) != null)
            {
                return Error(2);
            }
            string skillKey = "skill" + skill;
            int level = (int)Player.Number(gun[skillKey]);
            string coin = "coin" + Rows.ConfigValue(player, "skill_train_coin_type", level);
            long price = (long)Rows.ConfigValue(player, "skill_train_coin_num", level);
            if (level >= 10 || !player.Spend(new Dictionary<string, long> { [coin] = price }, quick ? 8 : 0, 1))
            {
                return Error(2);
            }
            if (quick)
            {
                Player.Add(gun, skillKey, 1);
                return One();
            }
            double hours = Rows.ConfigValue(player, "skill_train_time", level);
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
            JsonArray trainings = player.List("upgrade_act_info");
            JsonObject training = Player.Find(trainings, "upgrade_slot", slot);
            if (training == null || (quick && !player.SpendItem(8, 1)))
            {
                return Error(2);
            }
            trainings.Remove(training);
            JsonObject gun = player.Owned("gun_with_user_info", Player.Number(training["gun_with_user_id"]));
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
            JsonArray equips = player.List("equip_with_user_info");
            JsonObject main = Player.Find(equips, "id", Number(call, "equip_with_user_id"));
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
                JsonObject equip = Player.Find(equips, "id", Player.Number(id));
                if (equip == null || equip == main || eaten.Contains(equip) || Player.Number(equip["gun_with_user_id"]) != 0 || Player.Number(equip["is_locked"]) != 0)
                {
                    return Error(2);
                }
                JsonObject info = player.FindRow("equip_info", "id", Player.Number(equip["equip_id"]));
                long gain = (long)Rows.ConfigRate(player, "basic_equip_exp", info == null ? 0 : Player.Number(info["rank"]));
                exp += Player.Number(equip["equip_id"]) == Player.Number(main["equip_id"]) ? gain * (long)Rows.ConfigNumber(player, "same_equip_exp_rate") : gain;
                eaten.Add(equip);
            }
            Dictionary<string, long> cost = new Dictionary<string, long>();
            foreach (string resource in new[] { "mp", "ammo", "mre", "part" })
            {
                cost[resource] = (long)Math.Ceiling(Math.Round(Rows.Double(mainInfo["powerup_" + resource]) * exp, 2));
            }
            if (!player.Spend(cost))
            {
                return Error(2);
            }
            foreach (JsonObject equip in eaten)
            {
                equips.Remove(equip);
            }
            Player.Add(main, "equip_exp", exp);
            JsonArray totals = server.CatchData["equip_exp_info"].AsArray();
            double rate = Rows.ConfigRate(player, "equip_exp_rate", Player.Number(mainInfo["rank"])) * (mainInfo.ContainsKey("exclusive_rate") ? Rows.Double(mainInfo["exclusive_rate"]) : 1);
            long level = 0;
            while (level < Math.Min(totals.Count, (long)Rows.ConfigNumber(player, "equip_lv_limit"))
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
            JsonObject equip = Player.Find(player.List("equip_with_user_info"), "id", Number(call, "equip_with_user_id"));
            JsonObject info = equip == null ? null : player.FindRow("equip_info", "id", Player.Number(equip["equip_id"]));
            if (info == null)
            {
                return Error(2);
            }
            string[] costs = player.Config("rectify_cost").Split(',');
            long tickets = costs.Length > 4 ? long.Parse(costs[4]) : 0;
            foreach (string pair in player.Config("rectify_voucher_cost").Split(','))
            {
                string[] two = pair.Split('-');
                if (two.Length == 2 && long.Parse(two[0]) == Player.Number(equip["adjust_count"]) + 1)
                {
                    tickets = long.Parse(two[1]);
                }
            }
            string[] resources = { "mp", "ammo", "mre", "part" };
            Dictionary<string, long> cost = new Dictionary<string, long>();
            for (int i = 0; i < resources.Length; i++)
            {
                cost[resources[i]] = long.Parse(costs[i]);
            }
            if (!player.Spend(cost, 44, tickets))
            {
                return Error(2);
            }
            Player.Add(equip, "adjust_count", 1);
            JsonObject before = new JsonObject();
            JsonObject after = new JsonObject();
            foreach (var column in info)
            {
                if (Array.IndexOf(Player.EquipAttributes, column.Key) < 0 || Player.Text(column.Value).Split(',').Length != 2)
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
            JsonObject equip = Player.Find(player.List("equip_with_user_info"), "id", id);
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
    /// The catchdata's config values as numbers, as these endpoints read them (this file's own helpers).
    /// </summary>
    file static class Rows
    {
        public static double Double(JsonNode node)
        {
            double d;
            return double.TryParse(Player.Text(node), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : Player.Number(node);
        }

        public static double ConfigNumber(Player player, string name)
        {
            return Double(JsonValue.Create(player.Config(name)));
        }

        /// <summary>
        /// Entry index of a comma-separated config list, clamped to the list as Ratio.GetValue does.
        /// </summary>
        public static double ConfigValue(Player player, string name, int index)
        {
            string[] values = player.Config(name).Split(',');
            return Double(JsonValue.Create(values[Math.Max(0, Math.Min(index, values.Length - 1))]));
        }

        /// <summary>
        /// The value for a key of a "key:value,..." config list; 0 when it has none.
        /// </summary>
        public static double ConfigRate(Player player, string name, long key)
        {
            foreach (string pair in player.Config(name).Split(','))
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
