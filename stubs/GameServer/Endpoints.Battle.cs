// Stand-in for the game server's map and battle endpoints: a mission's start, moves, turns, supply, reinforcement, withdrawal, repair, abort and the battles' results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// The running mission is the player's "mission_act_info" (mission, turn, action points) and
    /// "spot_act_info" (each spot's owner, echelon and enemy team), the form GameData.ReadUserInfo
    /// reads, so a re-login resumes it. Spots start as the catchdata's spot_info says. The map rules
    /// kept here are the plain ones the replies carry: a team that stands alone on a spot takes it,
    /// the mission is won when the enemy headquarters are taken (win types 1 and 2) or no enemy team
    /// is left (3 and 4), and lost when the enemy takes a friendly headquarters or no echelon is
    /// left. An enemy team whose enemy_team_info "ai" is 1 steps each enemy turn along its routes
    /// toward the nearest echelon. A battle's outcome is what the client reports.
    /// </summary>
    public partial class Endpoints
    {
        private void RegisterBattle()
        {
            handlers[RequestUrls.StartMission] = StartMission;
            handlers[RequestUrls.MoveTeam] = MoveTeam;
            handlers[RequestUrls.EndTurn] = EndTurn;
            handlers[RequestUrls.StartTurn] = StartTurn;
            handlers[RequestUrls.SupplyTeam] = SupplyTeam;
            handlers[RequestUrls.ReinforceTeam] = ReinforceTeam;
            handlers[RequestUrls.Withdraw] = Withdraw;
            handlers[RequestUrls.MissionFix] = MissionFix;
            handlers[RequestUrls.AbortMission] = AbortMission;
            handlers[RequestUrls.battleFinish] = BattleFinish;
            handlers[RequestUrls.CoinBattleFinish] = CoinBattleFinish;
            handlers[RequestUrls.DefenseTrialMissionStart] = DefenseTrialMissionStart;
            handlers[RequestUrls.DefenseTrialBattleStart] = DefenseTrialBattleStart;
            handlers[RequestUrls.DefenseTrialBattleFinish] = DefenseTrialBattleFinish;
            handlers[RequestUrls.DefenseTrialAbort] = DefenseTrialAbort;
        }

        #region The map

        private JsonObject MissionAct
        {
            get { return player.User["mission_act_info"] as JsonObject; }
        }

        private JsonArray SpotActs
        {
            get { return player.User["spot_act_info"] as JsonArray ?? new JsonArray(); }
        }

        private JsonObject SpotAct(long spotId)
        {
            return Player.Find(SpotActs, "spot_id", spotId);
        }

        private JsonObject SpotActOfTeam(long teamId)
        {
            return teamId == 0 ? null : Player.Find(SpotActs, "team_id", teamId);
        }

        private JsonObject SpotInfo(long spotId)
        {
            return player.FindRow("spot_info", "id", spotId);
        }

        private List<long> Route(long spotId)
        {
            return Player.Ids(Player.Text(SpotInfo(spotId)["route"]));
        }

        /// <summary>
        /// Manpower an echelon costs to put on the map: two per dummy link, as the client counts it.
        /// </summary>
        private long DeployCost(long teamId)
        {
            long cost = 0;
            foreach (JsonObject gun in EchelonGuns(teamId))
            {
                cost += 2 * Math.Max(1, Player.Number(gun["number"]));
            }
            return cost;
        }

        /// <summary>
        /// A spot's owner becomes that of the team standing alone on it.
        /// </summary>
        private void Occupy(JsonObject spot)
        {
            if (Player.Number(spot["team_id"]) != 0 && Player.Number(spot["enemy_team_id"]) == 0)
            {
                spot["belong"] = "1";
            }
            else if (Player.Number(spot["enemy_team_id"]) != 0 && Player.Number(spot["team_id"]) == 0)
            {
                spot["belong"] = "2";
            }
        }

        private JsonObject Mission(long missionId)
        {
            return player.FindRow("mission_info", "id", missionId);
        }

        /// <summary>
        /// StartMission: the echelons go on the spots asked for (friendly headquarters or airports
        /// of the mission, each echelon once), paying their manpower; the mission's spots take
        /// their owners and enemy teams from spot_info.
        /// </summary>
        private string StartMission(Call call)
        {
            long missionId = Number(call, "mission_id");
            JsonObject info = Mission(missionId);
            if (info == null || MissionAct != null)
            {
                return Error(2);
            }
            Dictionary<long, long> teams = new Dictionary<long, long>();
            long cost = 0;
            foreach (JsonNode spot in (call.Data["spots"] as JsonArray) ?? new JsonArray())
            {
                long spotId = Player.Number(spot["spot_id"]);
                long teamId = Player.Number(spot["team_id"]);
                JsonObject spotInfo = SpotInfo(spotId);
                if (spotInfo == null || Player.Number(spotInfo["mission_id"]) != missionId || Player.Text(spotInfo["belong"]) != "1"
                    || (Player.Text(spotInfo["type"]) != "1" && Player.Text(spotInfo["type"]) != "3")
                    || EchelonGuns(teamId).Count == 0 || teams.ContainsValue(teamId) || teams.ContainsKey(spotId))
                {
                    return Error(2);
                }
                teams[spotId] = teamId;
                cost += DeployCost(teamId);
            }
            if (teams.Count == 0 || Player.Number(player.UserInfo["mp"]) < cost)
            {
                return Error(2);
            }
            Player.Add(player.UserInfo, "mp", -cost);

            JsonArray spots = new JsonArray();
            foreach (JsonNode row in server.CatchData["spot_info"].AsArray())
            {
                if (Player.Number(row["mission_id"]) != missionId)
                {
                    continue;
                }
                long spotId = Player.Number(row["id"]);
                spots.Add(new JsonObject
                {
                    ["spot_id"] = spotId.ToString(),
                    ["team_id"] = (teams.ContainsKey(spotId) ? teams[spotId] : 0).ToString(),
                    ["enemy_team_id"] = Player.Number(row["enemy_team_id"]).ToString(),
                    ["boss_hp"] = "0",
                    ["if_random"] = Player.Number(row["if_random"]).ToString(),
                    ["belong"] = Player.Text(row["belong"]),
                    ["supply_count"] = "0",
                });
            }
            player.User["spot_act_info"] = spots;
            player.User["mission_act_info"] = new JsonObject
            {
                ["mission_id"] = missionId.ToString(),
                ["turn"] = "1",
                ["turn_end_time"] = (Server.Now() + Player.Number(info["turn_duration"])).ToString(),
                ["enemydie_num"] = 0,
                ["gundie_num"] = 0,
            };
            MissionAct["ap"] = ActionPoints().ToString();
            MissionRecord(missionId, true)["counter"] = (Player.Number(MissionRecord(missionId, true)["counter"]) + 1).ToString();
            return Reply(new JsonObject());
        }

        /// <summary>
        /// A turn's action points: one per friendly headquarters or airport and one per echelon on
        /// the map.
        /// </summary>
        private long ActionPoints()
        {
            long ap = 0;
            foreach (JsonNode spot in SpotActs)
            {
                string type = Player.Text(SpotInfo(Player.Number(spot["spot_id"]))["type"]);
                if (Player.Text(spot["belong"]) == "1" && (type == "1" || type == "3"))
                {
                    ap++;
                }
                if (Player.Number(spot["team_id"]) != 0)
                {
                    ap++;
                }
            }
            return ap;
        }

        private long Ap
        {
            get { return Player.Number(MissionAct["ap"]); }
            set { MissionAct["ap"] = value.ToString(); }
        }

        /// <summary>
        /// MoveTeam: an echelon steps along a route of its spot (a friendly echelon there swaps
        /// places with it) for one action point.
        /// </summary>
        private string MoveTeam(Call call)
        {
            long teamId = Number(call, "team_id");
            JsonObject from = SpotAct(Number(call, "from_spot_id"));
            JsonObject to = SpotAct(Number(call, "to_spot_id"));
            if (MissionAct == null || from == null || to == null || Player.Number(from["team_id"]) != teamId
                || !Route(Number(call, "from_spot_id")).Contains(Number(call, "to_spot_id")))
            {
                return Error(2);
            }
            long other = Player.Number(to["team_id"]);
            if (other == 0 && Ap <= 0)
            {
                return Error(2);
            }
            to["team_id"] = teamId.ToString();
            from["team_id"] = other.ToString();
            if (other == 0)
            {
                Ap = Ap - 1;
            }
            return Reply(new JsonObject());
        }

        /// <summary>
        /// EndTurn: the echelons take the spots they stand on alone; a won mission ends here.
        /// Otherwise the enemy moves: each moving enemy team steps toward the nearest echelon, and a
        /// mission with no echelon left is lost.
        /// </summary>
        private string EndTurn(Call call)
        {
            if (MissionAct == null)
            {
                return Error(2);
            }
            foreach (JsonNode spot in SpotActs)
            {
                if (Player.Number(spot["team_id"]) != 0)
                {
                    Occupy(spot.AsObject());
                }
            }
            JsonObject reply = new JsonObject();
            if (IsWon())
            {
                reply["mission_win_result"] = FinishMission(true);
                return Reply(reply);
            }
            if (SpotActOfAnyTeam() == null)
            {
                reply["mission_lose_result"] = FinishMission(false);
                return Reply(reply);
            }
            JsonArray moves = new JsonArray();
            foreach (JsonNode node in SpotActs)
            {
                JsonObject spot = node.AsObject();
                long enemyTeamId = Player.Number(spot["enemy_team_id"]);
                JsonObject team = enemyTeamId == 0 ? null : player.FindRow("enemy_team_info", "id", enemyTeamId);
                if (team == null || Player.Number(team["ai"]) != 1 || Player.Number(spot["team_id"]) != 0 || moves.Count > 0 && Moved(moves, spot))
                {
                    continue;
                }
                JsonObject next = StepTowardEchelon(spot);
                if (next != null)
                {
                    next["enemy_team_id"] = enemyTeamId.ToString();
                    next["boss_hp"] = Player.Text(spot["boss_hp"]);
                    spot["enemy_team_id"] = "0";
                    spot["boss_hp"] = "0";
                    moves.Add(new JsonObject { ["from_spot_id"] = Player.Text(spot["spot_id"]), ["to_spot_id"] = Player.Text(next["spot_id"]) });
                }
            }
            reply["enemy_move"] = new JsonObject { ["info"] = moves };
            MissionAct["turn_end_time"] = "0";
            return Reply(reply);
        }

        private static bool Moved(JsonArray moves, JsonObject spot)
        {
            foreach (JsonNode move in moves)
            {
                if (Player.Text(move["to_spot_id"]) == Player.Text(spot["spot_id"]))
                {
                    return true;
                }
            }
            return false;
        }

        private JsonObject SpotActOfAnyTeam()
        {
            foreach (JsonNode spot in SpotActs)
            {
                if (Player.Number(spot["team_id"]) != 0)
                {
                    return spot.AsObject();
                }
            }
            return null;
        }

        /// <summary>
        /// The first spot on a shortest route path from the spot to one with an echelon; null when
        /// none is reachable or the next spot already holds another enemy team.
        /// </summary>
        private JsonObject StepTowardEchelon(JsonObject start)
        {
            long startId = Player.Number(start["spot_id"]);
            Dictionary<long, long> firstStep = new Dictionary<long, long> { [startId] = 0 };
            Queue<long> queue = new Queue<long>();
            queue.Enqueue(startId);
            while (queue.Count > 0)
            {
                long id = queue.Dequeue();
                foreach (long next in Route(id))
                {
                    if (firstStep.ContainsKey(next) || SpotAct(next) == null)
                    {
                        continue;
                    }
                    firstStep[next] = id == startId ? next : firstStep[id];
                    if (Player.Number(SpotAct(next)["team_id"]) != 0)
                    {
                        JsonObject step = SpotAct(firstStep[next]);
                        return Player.Number(step["enemy_team_id"]) == 0 ? step : null;
                    }
                    queue.Enqueue(next);
                }
            }
            return null;
        }

        private bool IsWon()
        {
            long winType = Player.Number(Mission(Player.Number(MissionAct["mission_id"]))["type"]);
            foreach (JsonNode spot in SpotActs)
            {
                JsonObject info = SpotInfo(Player.Number(spot["spot_id"]));
                bool enemyHq = Player.Text(info["type"]) == "1" && Player.Text(info["belong"]) == "2";
                if (winType <= 2 ? enemyHq && Player.Text(spot["belong"]) != "1" : Player.Number(spot["enemy_team_id"]) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// StartTurn: the enemy teams take the spots they stand on alone; a friendly headquarters
        /// taken loses the mission. The turn counts on and the action points are worked out anew.
        /// </summary>
        private string StartTurn(Call call)
        {
            if (MissionAct == null)
            {
                return Error(2);
            }
            bool hqLost = false;
            foreach (JsonNode spot in SpotActs)
            {
                Occupy(spot.AsObject());
                JsonObject info = SpotInfo(Player.Number(spot["spot_id"]));
                hqLost |= Player.Text(info["type"]) == "1" && Player.Text(info["belong"]) == "1" && Player.Text(spot["belong"]) == "2";
            }
            JsonObject reply = new JsonObject();
            if (hqLost)
            {
                reply["mission_lose_result"] = FinishMission(false);
                return Reply(reply);
            }
            MissionAct["turn"] = (Player.Number(MissionAct["turn"]) + 1).ToString();
            MissionAct["turn_end_time"] = (Server.Now() + Player.Number(Mission(Player.Number(MissionAct["mission_id"]))["turn_duration"])).ToString();
            Ap = ActionPoints();
            foreach (JsonNode spot in SpotActs)
            {
                foreach (JsonObject gun in EchelonGuns(Player.Number(spot["team_id"])))
                {
                    Player.Set(gun, "mre", Math.Max(0, Number(gun, "mre", 10) - 1));
                }
            }
            return Reply(reply);
        }

        private static long Number(JsonObject row, string key, long missing)
        {
            return row.ContainsKey(key) ? Player.Number(row[key]) : missing;
        }

        /// <summary>
        /// The end of the mission: the record of the mission (its counts and best rank, and the
        /// next mission of the campaign opened by a win) and the result the client reads. A win's
        /// rank follows the mission's expectations (turns, echelon losses, enemies destroyed), each
        /// one missed taking a rank off S; the experience is the mission's exp_parameter, less for a
        /// lower rank.
        /// </summary>
        private JsonObject FinishMission(bool win)
        {
            long missionId = Player.Number(MissionAct["mission_id"]);
            JsonObject info = Mission(missionId);
            long turn = Player.Number(MissionAct["turn"]);
            long gunDie = Player.Number(MissionAct["gundie_num"]);
            long enemyDie = Player.Number(MissionAct["enemydie_num"]);
            JsonObject missionInfo = new JsonObject { ["turn"] = turn.ToString(), ["gundie_num"] = gunDie.ToString(), ["enemydie_num"] = enemyDie.ToString() };
            player.User.Remove("mission_act_info");
            player.User.Remove("spot_act_info");
            if (!win)
            {
                JsonObject lose = missionInfo;
                lose["user_exp"] = "0";
                return lose;
            }
            long rank = 5;
            rank -= turn > Player.Number(info["expect_turn"]) ? 1 : 0;
            rank -= gunDie > Player.Number(info["expect_gun_die_num"]) ? 1 : 0;
            rank -= enemyDie < Player.Number(info["expect_enemy_die_num"]) ? 1 : 0;
            long exp = Player.Number(info["exp_parameter"]) * rank / 5;
            Player.Add(player.UserInfo, "experience", exp);
            JsonObject record = MissionRecord(missionId, true);
            record["win_counter"] = (Player.Number(record["win_counter"]) + 1).ToString();
            record["bestrank"] = Math.Max(rank, Player.Number(record["bestrank"])).ToString();
            record["medal1"] = "1";
            JsonArray open = new JsonArray();
            foreach (JsonNode next in server.CatchData["mission_info"].AsArray())
            {
                if (Player.Number(next["campaign"]) == Player.Number(info["campaign"]) && Player.Number(next["sub"]) == Player.Number(info["sub"]) + 1
                    && Player.Number(next["duplicate_type"]) == Player.Number(info["duplicate_type"]) && MissionRecord(Player.Number(next["id"]), false) == null)
                {
                    MissionRecord(Player.Number(next["id"]), true);
                    open.Add(Player.Number(next["id"]));
                }
            }
            return new JsonObject { ["rank"] = rank.ToString(), ["user_exp"] = exp.ToString(), ["mission_info"] = missionInfo, ["open"] = open };
        }

        private JsonObject MissionRecord(long missionId, bool make)
        {
            JsonArray records = player.User["mission_with_user_info"].AsArray();
            JsonObject record = Player.Find(records, "mission_id", missionId);
            if (record != null || !make)
            {
                return record;
            }
            JsonObject made = new JsonObject
            {
                ["mission_id"] = missionId.ToString(), ["medal1"] = "0", ["medal4"] = "0", ["bestrank"] = "0", ["counter"] = "0",
                ["win_counter"] = "0", ["shortest_in_coinmission"] = 0, ["type5_score"] = "0",
            };
            records.Add(made);
            return made;
        }

        #endregion

        #region Echelons on the map

        /// <summary>
        /// SupplyTeam: the echelon's ammo and rations are filled from the player's stock, as much as
        /// the client reckons each needs (its share of the gun's full supply left empty).
        /// </summary>
        private string SupplyTeam(Call call)
        {
            List<JsonObject> guns = EchelonGuns(Number(call, "team_id"));
            long ammo = 0, mre = 0;
            foreach (JsonObject gun in guns)
            {
                JsonObject info = player.FindRow("gun_info", "id", Player.Number(gun["gun_id"]));
                long number = Math.Max(1, Player.Number(gun["number"]));
                long maxAmmo = Player.Number(info["baseammo"]) + Player.Number(info["ammo_add_withnumber"]) * (number - 1);
                long maxMre = Player.Number(info["basemre"]) + Player.Number(info["mre_add_withnumber"]) * (number - 1);
                ammo += maxAmmo - (long)Math.Ceiling(maxAmmo * Number(gun, "ammo", 5) / 5.0);
                mre += maxMre - (long)Math.Ceiling(maxMre * Number(gun, "mre", 10) / 10.0);
            }
            if (MissionAct == null || guns.Count == 0 || SpotActOfTeam(Number(call, "team_id")) == null
                || ammo > Player.Number(player.UserInfo["ammo"]) || mre > Player.Number(player.UserInfo["mre"]))
            {
                return Error(2);
            }
            Player.Add(player.UserInfo, "ammo", -ammo);
            Player.Add(player.UserInfo, "mre", -mre);
            foreach (JsonObject gun in guns)
            {
                Player.Set(gun, "ammo", 5);
                Player.Set(gun, "mre", 10);
            }
            return One();
        }

        /// <summary>
        /// ReinforceTeam: another echelon comes onto a friendly headquarters or airport for its
        /// manpower and one action point.
        /// </summary>
        private string ReinforceTeam(Call call)
        {
            long teamId = Number(call, "team_id");
            JsonObject spot = SpotAct(Number(call, "spot_id"));
            long cost = DeployCost(teamId);
            if (MissionAct == null || spot == null || Player.Number(spot["team_id"]) != 0 || Player.Text(spot["belong"]) != "1"
                || EchelonGuns(teamId).Count == 0 || SpotActOfTeam(teamId) != null || Ap <= 0 || Player.Number(player.UserInfo["mp"]) < cost)
            {
                return Error(2);
            }
            Player.Add(player.UserInfo, "mp", -cost);
            spot["team_id"] = teamId.ToString();
            Ap = Ap - 1;
            return Reply(new JsonObject());
        }

        /// <summary>
        /// Withdraw: the echelon on the spot leaves the map.
        /// </summary>
        private string Withdraw(Call call)
        {
            JsonObject spot = SpotAct(Number(call, "spot_id"));
            if (MissionAct == null || spot == null || Player.Number(spot["team_id"]) == 0)
            {
                return Error(2);
            }
            spot["team_id"] = "0";
            return One();
        }

        /// <summary>
        /// MissionFix: a damaged character of an echelon on the map is repaired to full on the
        /// spot with a quick repair contract (item 4) and, as the client's repair box
        /// (ReinforcementConfirmBoxController.Init) charges an echelon on a spot, twice its repair's
        /// manpower and parts.
        /// </summary>
        private string MissionFix(Call call)
        {
            JsonObject gun = player.Owned("gun_with_user_info", Number(call, "gun_with_user_id"));
            JsonObject spot = SpotAct(Number(call, "spot_id"));
            long mp = 0, part = 0;
            if (MissionAct == null || gun == null || spot == null || Player.Number(spot["team_id"]) != Player.Number(gun["team_id"])
                || !gun.ContainsKey("life"))
            {
                return Error(2);
            }
            AddFixCost(gun, ref mp, ref part);
            if (!player.Spend(new Dictionary<string, long> { ["mp"] = mp * 2, ["part"] = part * 2 }, 4, 1))
            {
                return Error(2);
            }
            gun.Remove("life");
            return Reply(new JsonObject());
        }

        /// <summary>
        /// AbortMission: the mission ends without a result; the echelons that were on the map come
        /// back with their supplies spent.
        /// </summary>
        private string AbortMission(Call call)
        {
            if (MissionAct == null)
            {
                return Error(2);
            }
            foreach (JsonNode spot in SpotActs)
            {
                foreach (JsonObject gun in EchelonGuns(Player.Number(spot["team_id"])))
                {
                    Player.Set(gun, "ammo", 0);
                    Player.Set(gun, "mre", 0);
                }
            }
            player.User.Remove("mission_act_info");
            player.User.Remove("spot_act_info");
            return Reply(new JsonObject());
        }

        #endregion

        #region Battles

        /// <summary>
        /// battleFinish: the client reports the battle at a spot (whether the enemy team died, the
        /// echelon's life). The characters keep that life and spend one ammo and one ration; a win
        /// clears the spot's enemy team and gives experience, a loss sends the echelon off the map.
        /// The rank: a win is S less one for each character that fell, at least B; a loss is D.
        /// The experience: ten for each level of each enemy dummy link, half of it to the
        /// commander; each standing character gets it all, the most damaging one (mvp) double.
        /// </summary>
        private string BattleFinish(Call call)
        {
            JsonObject spot = SpotAct(Number(call, "spot_id"));
            if (MissionAct == null || spot == null || Player.Number(spot["team_id"]) == 0 || Player.Number(spot["enemy_team_id"]) == 0)
            {
                return Error(2);
            }
            RecordBattle(call, spot);
            bool win = call.Data["if_enemy_die"] != null && call.Data["if_enemy_die"].GetValue<bool>();
            long teamId = Player.Number(spot["team_id"]);
            long enemyTeamId = Player.Number(spot["enemy_team_id"]);
            long mvp = Number(call, "mvp");
            Dictionary<long, long> lives = new Dictionary<long, long>();
            foreach (JsonNode gun in (call.Data["guns"] as JsonArray) ?? new JsonArray())
            {
                lives[Player.Number(gun["id"])] = Math.Max(0, Player.Number(gun["life"]));
            }
            long exp = 0;
            foreach (JsonNode row in server.CatchData["enemy_in_team_info"].AsArray())
            {
                if (Player.Number(row["enemy_team_id"]) == enemyTeamId)
                {
                    exp += 10 * Player.Number(row["level"]) * Math.Max(1, Player.Number(row["number"]));
                }
            }
            long fallen = 0;
            JsonArray gunLife = new JsonArray();
            JsonArray gunExp = new JsonArray();
            foreach (JsonObject gun in EchelonGuns(teamId))
            {
                long id = Player.Number(gun["id"]);
                if (!lives.ContainsKey(id))
                {
                    continue;
                }
                Player.Set(gun, "life", lives[id]);
                Player.Set(gun, "ammo", Math.Max(0, Number(gun, "ammo", 5) - 1));
                Player.Set(gun, "mre", Math.Max(0, Number(gun, "mre", 10) - 1));
                gunLife.Add(new JsonObject { ["gun_with_user_id"] = id, ["life"] = lives[id] });
                if (lives[id] == 0)
                {
                    fallen++;
                }
                else if (win)
                {
                    long gained = id == mvp ? 2 * exp : exp;
                    AddGunExp(gun, gained);
                    gunExp.Add(new JsonObject { ["gun_with_user_id"] = id.ToString(), ["exp"] = gained.ToString() });
                }
            }
            MissionAct["gundie_num"] = (Player.Number(MissionAct["gundie_num"]) + fallen).ToString();
            if (call.Data["last_battle_info"] != null)
            {
                MissionAct["last_battle_info"] = Player.Text(call.Data["last_battle_info"]);
            }
            JsonObject reply = new JsonObject
            {
                ["battle_rank"] = (win ? Math.Max(3, 5 - fallen) : 1).ToString(),
                ["gun_life"] = gunLife,
            };
            if (win)
            {
                spot["enemy_team_id"] = "0";
                spot["boss_hp"] = "0";
                MissionAct["enemydie_num"] = Player.Number(MissionAct["enemydie_num"]) + 1;
                Player.Add(player.UserInfo, "experience", exp / 2);
                reply["user_exp"] = (exp / 2).ToString();
                reply["gun_exp"] = gunExp;
            }
            else
            {
                spot["team_id"] = "0";
            }
            return Reply(reply);
        }

        /// <summary>
        /// CoinBattleFinish: a combat simulation's battle as the client reports it (the boss team's
        /// life left, the time) costs the mission's simulation points and gives its data (coin_type):
        /// three for each point spent when the boss team fell, one otherwise.
        /// </summary>
        private string CoinBattleFinish(Call call)
        {
            JsonObject info = Mission(Number(call, "mission_id"));
            long cost = info == null ? 0 : Player.Number(info["costbp"]);
            if (info == null || Player.Number(info["duplicate_type"]) != 3 || Player.Number(player.UserInfo["bp"]) < cost)
            {
                return Error(2);
            }
            long coinType = Player.Number(info["coin_type"]);
            long coins = cost * (Number(call, "boss_hp") == 0 ? 3 : 1);
            Player.Add(player.UserInfo, "bp", -cost);
            Player.Add(player.UserInfo, "coin" + coinType, coins);
            return Reply(new JsonObject { ["coin_type"] = coinType, ["coin_num"] = coins });
        }

        #endregion

        #region The defense drill

        /// <summary>
        /// The drill in progress is the player's "trial_exercise_info" (the wave, the echelons, the
        /// one fighting) and its record "trial_with_user_info" (drills run, highest wave), as
        /// DefenseTrialAction reads them; "start_trial" and "cleared" keep where this run began and
        /// the last wave it won. A run starts after the last checkpoint reached (a trial_info row
        /// with a prize).
        /// </summary>
        private JsonObject Drill
        {
            get { return player.User["trial_exercise_info"] as JsonObject; }
        }

        private JsonObject DrillRecord
        {
            get
            {
                if (!(player.User["trial_with_user_info"] is JsonObject))
                {
                    player.User["trial_with_user_info"] = new JsonObject { ["counter"] = 0, ["max_trial"] = 0 };
                }
                return player.User["trial_with_user_info"].AsObject();
            }
        }

        /// <summary>
        /// DefenseTrialMissionStart: a drill with the chosen echelons begins, for 5 simulation
        /// points, at the wave after the last checkpoint reached.
        /// </summary>
        private string DefenseTrialMissionStart(Call call)
        {
            List<long> teams = new List<long>();
            foreach (string id in Player.Text(call.Data["team_ids"]).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                teams.Add(long.Parse(id));
            }
            long battleTeam = Number(call, "battle_team");
            if (Drill != null && Player.Number(Drill["trial_id"]) != 0 || !teams.Contains(battleTeam) || EchelonGuns(battleTeam).Count == 0
                || Player.Number(player.UserInfo["bp"]) < 5)
            {
                return Error(2);
            }
            long checkpoint = 0;
            foreach (JsonNode row in server.CatchData["trial_info"].AsArray())
            {
                if (Player.Number(row["prize_id"]) != 0 && Player.Number(row["id"]) <= Player.Number(DrillRecord["max_trial"]))
                {
                    checkpoint = Math.Max(checkpoint, Player.Number(row["id"]));
                }
            }
            Player.Add(player.UserInfo, "bp", -5);
            Player.Add(DrillRecord, "counter", 1);
            player.User["trial_exercise_info"] = new JsonObject
            {
                ["trial_id"] = checkpoint + 1,
                ["team_ids"] = Player.Text(call.Data["team_ids"]),
                ["battle_team"] = battleTeam,
                ["start_trial"] = checkpoint + 1,
                ["cleared"] = checkpoint,
            };
            return Reply(new JsonObject { ["trial_id"] = checkpoint + 1 });
        }

        /// <summary>
        /// DefenseTrialBattleStart: the next wave, fought by the chosen echelon of the drill.
        /// </summary>
        private string DefenseTrialBattleStart(Call call)
        {
            long team = Number(call, "team_id");
            if (Drill == null || !Player.Text(Drill["team_ids"]).Split(',').Contains(team.ToString())
                || player.FindRow("trial_info", "id", Player.Number(Drill["cleared"]) + 1) == null)
            {
                return Error(2);
            }
            Drill["trial_id"] = Player.Number(Drill["cleared"]) + 1;
            Drill["battle_team"] = team;
            return One();
        }

        /// <summary>
        /// DefenseTrialBattleFinish: the wave's result as the client reports it; the echelon keeps
        /// its life. A won wave goes on to the next; a lost one, or the last wave won, ends the
        /// drill with its rewards.
        /// </summary>
        private string DefenseTrialBattleFinish(Call call)
        {
            if (Drill == null)
            {
                return Error(2);
            }
            JsonObject guns = call.Data["battle_guns"] as JsonObject ?? new JsonObject();
            JsonObject lives = Drill["lives"] as JsonObject ?? new JsonObject();
            JsonObject dps = Drill["dps"] as JsonObject ?? new JsonObject();
            foreach (var gun in guns)
            {
                lives[gun.Key] = Player.Number(gun.Value["life"]);
                dps[gun.Key] = Player.Number(dps[gun.Key]) + Player.Number(gun.Value["dps"]);
            }
            Drill["lives"] = lives;
            Drill["dps"] = dps;
            if (Number(call, "if_win") == 1)
            {
                Drill["cleared"] = Player.Number(Drill["trial_id"]);
                if (player.FindRow("trial_info", "id", Player.Number(Drill["cleared"]) + 1) != null)
                {
                    return Reply(new JsonObject());
                }
            }
            return Reply(EndDrill());
        }

        /// <summary>
        /// DefenseTrialAbort: the drill ends with the rewards of the waves won.
        /// </summary>
        private string DefenseTrialAbort(Call call)
        {
            return Drill == null ? Error(2) : Reply(EndDrill());
        }

        /// <summary>
        /// The end of a drill: the highest wave won is recorded; the vouchers of the waves won (item
        /// 44) and the prizes of the checkpoints passed are given; the reply carries them, the
        /// echelons' life and the damage each character dealt.
        /// </summary>
        private JsonObject EndDrill()
        {
            JsonObject drill = Drill;
            player.User["trial_exercise_info"] = null;
            long cleared = Player.Number(drill["cleared"]);
            DrillRecord["max_trial"] = Math.Max(cleared, Player.Number(DrillRecord["max_trial"]));
            long voucher = 0;
            JsonArray prizes = new JsonArray();
            for (long wave = Player.Number(drill["start_trial"]); wave <= cleared; wave++)
            {
                JsonObject trial = player.FindRow("trial_info", "id", wave);
                voucher += Player.Number(trial["reward_voucher"]);
                JsonObject prize = player.FindRow("prize_info", "id", Player.Number(trial["prize_id"]));
                if (prize != null)
                {
                    JsonObject given = player.Grant(prize);
                    given["id"] = Player.Number(prize["id"]);
                    prizes.Add(given);
                }
            }
            player.AddItem(44, voucher);
            JsonObject lives = drill["lives"] as JsonObject ?? new JsonObject();
            foreach (var life in lives)
            {
                foreach (JsonNode gun in player.User["gun_with_user_info"].AsArray())
                {
                    if (Player.Text(gun["id"]) == life.Key || Player.Number(gun["id"]).ToString() == life.Key)
                    {
                        Player.Set(gun.AsObject(), "life", Player.Number(life.Value));
                    }
                }
            }
            return new JsonObject
            {
                ["reward_voucher"] = voucher,
                ["prize"] = prizes,
                ["guns_real_life"] = lives.DeepClone(),
                ["guns_dps"] = (drill["dps"] as JsonObject ?? new JsonObject()).DeepClone(),
            };
        }

        #endregion
    }
}
