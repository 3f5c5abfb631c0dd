// Stand-in for the game server's formation, equipment, character and warehouse endpoints: echelon members and order, grid cells, equipment worn, skin, oath, lock flags.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Endpoints
    {
        /// <summary>
        /// The nine cells of the 3x3 formation grid as the 5x5 numbers gun records keep (GridPos.map9to25).
        /// </summary>
        private static readonly long[] GridCells = { 7, 8, 9, 12, 13, 14, 17, 18, 19 };

        private const long RingItemId = 7;

        private void RegisterFormation()
        {
            handlers[RequestUrls.BuildTeam] = BuildTeam;
            handlers[RequestUrls.ChangeGunLocation] = ChangeGunLocation;
            handlers[RequestUrls.SetPosition] = SetPosition;
            handlers[RequestUrls.ChangeEquip] = ChangeEquip;
            handlers[RequestUrls.ChangeCloth] = ChangeCloth;
            handlers[RequestUrls.Contract] = Contract;
            handlers[RequestUrls.ChangeLockStatus] = ChangeGunLock;
            handlers[RequestUrls.EquipChangeLockStatus] = ChangeEquipLock;
        }

        private IEnumerable<JsonObject> Owned(string list)
        {
            JsonNode rows = player.User[list];
            if (rows == null)
            {
                yield break;
            }
            foreach (JsonNode row in rows.AsArray())
            {
                yield return row.AsObject();
            }
        }

        /// <summary>
        /// Puts a character at a place (1-5) of an echelon, or empties the place (gun 0): the one
        /// there leaves the echelon. A character new to the echelon takes its cell, or the lowest
        /// free one when a teammate holds it (as Gun.UpdatePos does).
        /// </summary>
        private string BuildTeam(Call call)
        {
            long teamId = Number(call, "team_id");
            long gunId = Number(call, "gun_with_user_id");
            long location = Number(call, "location");
            JsonObject gun = gunId == 0 ? null : player.Owned("gun_with_user_info", gunId);
            if (teamId < 1 || teamId > Player.Number(player.UserInfo["maxteam"]) || location < 1 || location > 5 || (gunId != 0 && gun == null))
            {
                return Error(2);
            }
            foreach (JsonObject other in Owned("gun_with_user_info"))
            {
                if (other != gun && Player.Number(other["team_id"]) == teamId && Player.Number(other["location"]) == location)
                {
                    Player.Set(other, "team_id", 0);
                    Player.Set(other, "location", 0);
                }
            }
            if (gun != null)
            {
                Player.Set(gun, "team_id", teamId);
                Player.Set(gun, "location", location);
                SettleCell(gun);
            }
            return One();
        }

        private void SettleCell(JsonObject gun)
        {
            long teamId = Player.Number(gun["team_id"]);
            var taken = new HashSet<long>();
            foreach (JsonObject other in Owned("gun_with_user_info"))
            {
                if (other != gun && Player.Number(other["team_id"]) == teamId)
                {
                    taken.Add(Player.Number(other["position"]));
                }
            }
            long cell = Array.IndexOf(GridCells, Player.Number(gun["position"])) >= 0 ? Player.Number(gun["position"]) : GridCells[0];
            if (taken.Contains(cell))
            {
                foreach (long free in GridCells)
                {
                    if (!taken.Contains(free))
                    {
                        cell = free;
                        break;
                    }
                }
            }
            Player.Set(gun, "position", cell);
        }

        /// <summary>
        /// New places (1-5) for members of an echelon: "guns" maps a character id to its place.
        /// </summary>
        private string ChangeGunLocation(Call call)
        {
            long teamId = Number(call, "team_id");
            JsonObject guns = call.Data["guns"] as JsonObject;
            if (guns == null)
            {
                return Error(2);
            }
            var moves = new List<KeyValuePair<JsonObject, long>>();
            foreach (var entry in guns)
            {
                long id;
                JsonObject gun = long.TryParse(entry.Key, out id) ? player.Owned("gun_with_user_info", id) : null;
                long location = Player.Number(entry.Value);
                if (gun == null || Player.Number(gun["team_id"]) != teamId || location < 1 || location > 5)
                {
                    return Error(2);
                }
                moves.Add(new KeyValuePair<JsonObject, long>(gun, location));
            }
            foreach (var move in moves)
            {
                Player.Set(move.Key, "location", move.Value);
            }
            return One();
        }

        /// <summary>
        /// Grid cells (the 5x5 numbers) of characters: the request maps a character id to its cell.
        /// </summary>
        private string SetPosition(Call call)
        {
            JsonObject cells = call.Data as JsonObject;
            if (cells == null)
            {
                return Error(2);
            }
            var moves = new List<KeyValuePair<JsonObject, long>>();
            foreach (var entry in cells)
            {
                long id;
                JsonObject gun = long.TryParse(entry.Key, out id) ? player.Owned("gun_with_user_info", id) : null;
                long cell = Player.Number(entry.Value);
                if (gun == null || Array.IndexOf(GridCells, cell) < 0)
                {
                    return Error(2);
                }
                moves.Add(new KeyValuePair<JsonObject, long>(gun, cell));
            }
            foreach (var move in moves)
            {
                Player.Set(move.Key, "position", move.Value);
            }
            return One();
        }

        /// <summary>
        /// Puts an equipment on a character's slot (if_outfit 1), taking off what the slot held and
        /// moving it from whoever wore it; or takes it off (if_outfit 0).
        /// </summary>
        private string ChangeEquip(Call call)
        {
            long gunId = Number(call, "gun_with_user_id");
            long slot = Number(call, "equip_slot");
            JsonObject gun = player.Owned("gun_with_user_info", gunId);
            JsonObject equip = player.Owned("equip_with_user_info", Number(call, "equip_with_user_id"));
            if (gun == null || equip == null)
            {
                return Error(2);
            }
            if (Number(call, "if_outfit") == 0)
            {
                if (Player.Number(equip["gun_with_user_id"]) != gunId)
                {
                    return Error(2);
                }
                Player.Set(equip, "gun_with_user_id", 0);
                Player.Set(equip, "equip_slot", 0);
                return One();
            }
            foreach (JsonObject worn in Owned("equip_with_user_info"))
            {
                if (worn != equip && Player.Number(worn["gun_with_user_id"]) == gunId && Player.Number(worn["equip_slot"]) == slot)
                {
                    Player.Set(worn, "gun_with_user_id", 0);
                    Player.Set(worn, "equip_slot", 0);
                }
            }
            Player.Set(equip, "gun_with_user_id", gunId);
            Player.Set(equip, "equip_slot", slot);
            return One();
        }

        /// <summary>
        /// The skin a character wears: one the player owns, or 0 for its own look.
        /// </summary>
        private string ChangeCloth(Call call)
        {
            JsonObject gun = player.Owned("gun_with_user_info", Number(call, "gun_with_user_id"));
            long skinId = Number(call, "skin_id");
            bool owned = skinId == 0;
            foreach (JsonObject skin in Owned("skin_with_user_info"))
            {
                owned |= Player.Number(skin["skin_id"]) == skinId;
            }
            if (gun == null || !owned)
            {
                return Error(2);
            }
            Player.Set(gun, "skin", skinId);
            return One();
        }

        /// <summary>
        /// The oath: the character is bonded and one ring is used.
        /// </summary>
        private string Contract(Call call)
        {
            JsonObject gun = player.Owned("gun_with_user_info", Number(call, "gun_with_user_id"));
            if (gun == null || Player.Number(gun["soul_bond"]) == 1 || !player.SpendItem(RingItemId, 1))
            {
                return Error(2);
            }
            gun["soul_bond"] = 1;
            return One();
        }

        private string ChangeGunLock(Call call)
        {
            return ChangeLock(call, "gun_with_user_info");
        }

        private string ChangeEquipLock(Call call)
        {
            return ChangeLock(call, "equip_with_user_info");
        }

        /// <summary>
        /// Lock flags: "lock" and "unlock" list the ids of characters or equipment.
        /// </summary>
        private string ChangeLock(Call call, string list)
        {
            var changes = new List<KeyValuePair<JsonObject, long>>();
            foreach (string key in new[] { "lock", "unlock" })
            {
                JsonArray ids = call.Data[key] as JsonArray;
                if (ids == null)
                {
                    return Error(2);
                }
                foreach (JsonNode id in ids)
                {
                    JsonObject row = player.Owned(list, Player.Number(id));
                    if (row == null)
                    {
                        return Error(2);
                    }
                    changes.Add(new KeyValuePair<JsonObject, long>(row, key == "lock" ? 1 : 0));
                }
            }
            foreach (var change in changes)
            {
                Player.Set(change.Key, "is_locked", change.Value);
            }
            return One();
        }
    }
}
