// Stand-in for the game server's mission-selection endpoints: logistics, auto-battles, simulation points and the simulator team.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Running logistics are the player's "operation_act_info" rows (operation, echelon, start
    /// time) and the running auto-battle is "auto_mission_act_info" (its mission, echelons "1,2"
    /// and end time), the forms GameData.ReadUserInfo reads, so a re-login finds them. An echelon
    /// out on either, or on the map ("spot_act_info"), cannot be sent again. A job is finished only
    /// once its time is up. Logistics bring the operation's resources (one and a half times on a
    /// big success, whose chance is the one the team picker shows: 15% plus 45% of the echelon's
    /// average level) and one of each item of its pool; an auto-battle brings its experience to
    /// the commander, ten times that shared among its echelons' characters, and the numbers of
    /// characters and equipment its row gives, drawn from its pools. The simulator team is
    /// "team_in_coin_mission_info"; simulation points come back one per two hours up to five.
    /// </summary>
    public partial class Endpoints
    {
        /// <summary>
        /// The client keeps the server's time in whole seconds from the login, so its clock may run
        /// this much ahead when it finds a job's time up.
        /// </summary>
        private const long ClockSlack = 2;
        private const long BpMax = 5;
        private const long BpRecoverSeconds = 7200;
        private readonly Random missionRandom = new Random();

        private void RegisterMissions()
        {
            handlers[RequestUrls.StartOperation] = StartOperation;
            handlers[RequestUrls.AbortOperation] = AbortOperation;
            handlers[RequestUrls.FinishOperation] = FinishOperation;
            handlers[RequestUrls.StartAutoMission] = StartAutoMission;
            handlers[RequestUrls.AbortAutoMission] = AbortAutoMission;
            handlers[RequestUrls.FinishAutoMission] = FinishAutoMission;
            handlers[RequestUrls.RecoverBp] = RecoverBp;
            handlers[RequestUrls.CoinTeamChanged] = CoinTeamChanged;
        }

        private JsonArray Operations
        {
            get { return player.List("operation_act_info"); }
        }

        private JsonObject AutoMissionAct
        {
            get { return player.User["auto_mission_act_info"] as JsonObject; }
        }

        private JsonObject Operation(long operationId)
        {
            return Player.Find(Operations, "operation_id", operationId);
        }

        private List<JsonObject> EchelonGuns(long teamId)
        {
            List<JsonObject> guns = new List<JsonObject>();
            foreach (JsonNode gun in player.User["gun_with_user_info"].AsArray())
            {
                if (teamId != 0 && Player.Number(gun["team_id"]) == teamId)
                {
                    guns.Add(gun.AsObject());
                }
            }
            return guns;
        }

        /// <summary>
        /// Whether the echelon has characters and none of its jobs holds it: logistics, the
        /// auto-battle or the map.
        /// </summary>
        private bool EchelonFree(long teamId)
        {
            if (EchelonGuns(teamId).Count == 0)
            {
                return false;
            }
            foreach (JsonNode row in Operations)
            {
                if (Player.Number(row["team_id"]) == teamId)
                {
                    return false;
                }
            }
            if (AutoMissionAct != null && Player.Ids(Player.Text(AutoMissionAct["team_ids"])).Contains(teamId))
            {
                return false;
            }
            foreach (JsonNode spot in (player.User["spot_act_info"] as JsonArray) ?? new JsonArray())
            {
                if (Player.Number(spot["team_id"]) == teamId)
                {
                    return false;
                }
            }
            return true;
        }

        private void AddResources(long mp, long ammo, long mre, long part)
        {
            Player.Add(player.UserInfo, "mp", mp);
            Player.Add(player.UserInfo, "ammo", ammo);
            Player.Add(player.UserInfo, "mre", mre);
            Player.Add(player.UserInfo, "part", part);
        }

        #region Logistics

        /// <summary>
        /// StartOperation: a free echelon goes on an operation that is not running, four at most.
        /// </summary>
        private string StartOperation(Call call)
        {
            long operationId = Number(call, "operation_id");
            long teamId = Number(call, "team_id");
            if (player.FindRow("operation_info", "id", operationId) == null || Operation(operationId) != null || Operations.Count >= 4 || !EchelonFree(teamId))
            {
                return Error(2);
            }
            Operations.Add(new JsonObject
            {
                ["operation_id"] = operationId,
                ["team_id"] = teamId,
                ["mission_id"] = Number(call, "mission_id"),
                ["start_time"] = Server.Now(),
            });
            return One();
        }

        /// <summary>
        /// AbortOperation: the echelon comes back with nothing.
        /// </summary>
        private string AbortOperation(Call call)
        {
            JsonObject operation = Operation(Number(call, "operation_id"));
            if (operation == null)
            {
                return Error(2);
            }
            Operations.Remove(operation);
            return One();
        }

        /// <summary>
        /// FinishOperation: once its time is up, the operation's resources (a resource at 300000
        /// or more gains nothing) and its pool's items; the reply names the items ("id-1,...") and
        /// whether it was a big success.
        /// </summary>
        private string FinishOperation(Call call)
        {
            JsonObject operation = Operation(Number(call, "operation_id"));
            JsonObject info = operation == null ? null : player.FindRow("operation_info", "id", Player.Number(operation["operation_id"]));
            if (info == null || Player.Number(operation["start_time"]) + Player.Number(info["duration"]) > Server.Now() + ClockSlack)
            {
                return Error(2);
            }
            List<JsonObject> guns = EchelonGuns(Player.Number(operation["team_id"]));
            long levels = 0;
            foreach (JsonObject gun in guns)
            {
                levels += Player.Number(gun["gun_level"]);
            }
            long chance = guns.Count == 0 ? 15 : 15 + levels / guns.Count * 45 / 100;
            bool big = missionRandom.Next(100) < chance;
            foreach (string key in new[] { "mp", "ammo", "mre", "part" })
            {
                long gain = Player.Number(info[key]);
                if (Player.Number(player.UserInfo[key]) < 300000)
                {
                    Player.Add(player.UserInfo, key, big ? gain * 3 / 2 : gain);
                }
            }
            List<string> items = new List<string>();
            foreach (long itemId in Player.Ids(Player.Text(info["item_pool"])))
            {
                player.AddItem(itemId, 1);
                items.Add(itemId + "-1");
            }
            Operations.Remove(operation);
            return Reply(new JsonObject { ["item_id"] = string.Join(",", items), ["big_success"] = big });
        }

        #endregion

        #region Auto-battle

        /// <summary>
        /// StartAutoMission: as many free echelons as the auto-battle takes go out, paying its
        /// resources; one auto-battle at a time.
        /// </summary>
        private string StartAutoMission(Call call)
        {
            long missionId = Number(call, "auto_mission_id");
            JsonObject info = player.FindRow("auto_mission_info", "mission_id", missionId);
            List<long> teams = new List<long>();
            foreach (JsonNode team in (call.Data["team_ids"] as JsonArray) ?? new JsonArray())
            {
                teams.Add(Player.Number(team));
            }
            if (info == null || AutoMissionAct != null || teams.Count != Player.Number(info["team_count"]) || new HashSet<long>(teams).Count != teams.Count
                || !teams.TrueForAll(EchelonFree))
            {
                return Error(2);
            }
            foreach (string key in new[] { "mp", "ammo", "mre", "part" })
            {
                if (Player.Number(player.UserInfo[key]) < Player.Number(info[key]))
                {
                    return Error(2);
                }
            }
            AddResources(-Player.Number(info["mp"]), -Player.Number(info["ammo"]), -Player.Number(info["mre"]), -Player.Number(info["part"]));
            player.User["auto_mission_act_info"] = new JsonObject
            {
                ["auto_mission_id"] = missionId,
                ["team_ids"] = string.Join(",", teams),
                ["end_time"] = Server.Now() + Player.Number(info["duration"]),
            };
            return One();
        }

        /// <summary>
        /// AbortAutoMission: the echelons come back and the resources paid are given back.
        /// </summary>
        private string AbortAutoMission(Call call)
        {
            JsonObject act = AutoMissionAct;
            JsonObject info = act == null ? null : player.FindRow("auto_mission_info", "mission_id", Player.Number(act["auto_mission_id"]));
            if (info == null || Player.Number(act["auto_mission_id"]) != Number(call, "auto_mission_id"))
            {
                return Error(2);
            }
            AddResources(Player.Number(info["mp"]), Player.Number(info["ammo"]), Player.Number(info["mre"]), Player.Number(info["part"]));
            player.User.Remove("auto_mission_act_info");
            return One();
        }

        /// <summary>
        /// FinishAutoMission: once its end time is reached, the commander's experience, each of the
        /// echelons' characters' share of ten times that (their experience and life as they stand
        /// after it), and the new characters and equipment.
        /// </summary>
        private string FinishAutoMission(Call call)
        {
            JsonObject act = AutoMissionAct;
            JsonObject info = act == null ? null : player.FindRow("auto_mission_info", "mission_id", Player.Number(act["auto_mission_id"]));
            if (info == null || Player.Number(act["end_time"]) > Server.Now() + ClockSlack)
            {
                return Error(2);
            }
            long experience = Player.Number(info["experience"]);
            Player.Add(player.UserInfo, "experience", experience);
            List<long> teams = Player.Ids(Player.Text(act["team_ids"]));
            JsonArray gunExp = new JsonArray();
            foreach (long teamId in teams)
            {
                List<JsonObject> guns = EchelonGuns(teamId);
                foreach (JsonObject gun in guns)
                {
                    AddGunExp(gun, experience * 10 / teams.Count / guns.Count);
                    gunExp.Add(new JsonObject
                    {
                        ["gun_with_user_id"] = Player.Number(gun["id"]),
                        ["gun_exp"] = Player.Number(gun["gun_exp"]),
                        ["gun_life"] = gun.ContainsKey("life") ? Player.Number(gun["life"]) : FullLife(gun),
                    });
                }
            }
            JsonArray newGuns = new JsonArray();
            foreach (long gunId in Draw(info, "gun", Player.Number(info["get_gun_num"])))
            {
                newGuns.Add(new JsonObject { ["gun_with_user_id"] = player.AddGun(gunId), ["gun_id"] = gunId });
            }
            JsonArray newEquips = new JsonArray();
            foreach (long equipId in Draw(info, "equip", Player.Number(info["get_equip_num"])))
            {
                newEquips.Add(player.AddEquip(equipId));
            }
            player.User.Remove("auto_mission_act_info");
            return Reply(new JsonObject
            {
                ["add_user_exp"] = experience,
                ["add_gun_exp"] = gunExp,
                ["add_gun"] = newGuns,
                ["add_equip"] = newEquips,
            });
        }

        /// <summary>
        /// Count ids drawn from the auto-battle's pools of a kind (limit_, _n_pool, _1_pool).
        /// </summary>
        private List<long> Draw(JsonObject info, string kind, long count)
        {
            List<long> pool = new List<long>();
            foreach (string key in new[] { "limit_" + kind + "s", kind + "_n_pool", kind + "_1_pool" })
            {
                pool.AddRange(Player.Ids(Player.Text(info[key])));
            }
            List<long> drawn = new List<long>();
            for (int i = 0; i < count && pool.Count > 0; i++)
            {
                drawn.Add(pool[missionRandom.Next(pool.Count)]);
            }
            return drawn;
        }

        /// <summary>
        /// A character's life when unhurt (its row keeps no life): its type's life grown to its
        /// level, scaled by its ratio, times its dummy links.
        /// </summary>
        private long FullLife(JsonObject gun)
        {
            return Attribute(gun, "life", "life") * Math.Max(1, Player.Number(gun["number"]));
        }

        /// <summary>
        /// A character's attribute (per dummy link) as the client's Gun works it out: its type's
        /// value of key, grown to its level where the type gives a key_grow, scaled by its gun_info
        /// ratio_ of ratio, rounded up.
        /// </summary>
        private long Attribute(JsonObject gun, string key, string ratio)
        {
            JsonObject info = player.FindRow("gun_info", "id", Player.Number(gun["gun_id"]));
            JsonArray types = server.CatchData["gun_type_info"].AsArray();
            int type = info == null ? 0 : (int)Player.Number(info["type"]);
            if (type < 1 || type > types.Count)
            {
                return 0;
            }
            JsonObject basic = types[type - 1].AsObject();
            long level = Math.Max(1, Player.Number(gun["gun_level"]));
            float grow = basic[key + "_grow"] == null ? 0 : (float)basic[key + "_grow"].GetValue<double>();
            float grown = (float)basic[key].GetValue<double>() + grow * (level - 1);
            return (long)Math.Ceiling(grown * Player.Number(info["ratio_" + ratio]) / 100f);
        }

        #endregion

        #region Simulation

        /// <summary>
        /// RecoverBp: a point for each two hours since the last recovery, up to five; the reply
        /// gives the points recovered and the new recovery time.
        /// </summary>
        private string RecoverBp(Call call)
        {
            long now = Server.Now();
            long bp = Player.Number(player.UserInfo["bp"]);
            long last = Player.Number(player.UserInfo["last_bp_recover_time"]);
            long periods = Math.Max(0, (now - last) / BpRecoverSeconds);
            long recovered = Math.Min(periods, Math.Max(0, BpMax - bp));
            Player.Add(player.UserInfo, "bp", recovered);
            Player.Set(player.UserInfo, "last_bp_recover_time", bp + recovered >= BpMax ? now : last + periods * BpRecoverSeconds);
            return Reply(new JsonObject
            {
                ["recover_bp"] = recovered,
                ["last_bp_recover_time"] = Player.Number(player.UserInfo["last_bp_recover_time"]),
            });
        }

        /// <summary>
        /// CoinTeamChanged: the simulator team becomes the characters named for slots 1-5 (0 for an
        /// empty slot), each with its grid position.
        /// </summary>
        private string CoinTeamChanged(Call call)
        {
            JsonObject change = call.Data["team_change"] as JsonObject;
            if (change == null)
            {
                return Error(2);
            }
            JsonObject team = new JsonObject();
            foreach (var slot in change)
            {
                long gunId = Player.Number(slot.Value["gun_with_user_id"]);
                long location;
                if (gunId == 0)
                {
                    continue;
                }
                if (!long.TryParse(slot.Key, out location) || player.Owned("gun_with_user_info", gunId) == null)
                {
                    return Error(2);
                }
                team[slot.Key] = new JsonObject
                {
                    ["gun_with_user_id"] = gunId,
                    ["location"] = location,
                    ["position"] = Player.Number(slot.Value["position"]),
                };
            }
            player.User["team_in_coin_mission_info"] = team;
            return One();
        }

        #endregion
    }
}
