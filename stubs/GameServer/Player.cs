// Stand-in for the game server's player store: the one player's data in memory, seeded from player.json and changed as calls ask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// player.json holds the server's settings (servers, accounts, sms_code, client_version,
    /// banners, mall, recover) and the player: "user" is the reply GameData.ReadUserInfo reads, kept
    /// in the same form (numbers stay numbers, numeric strings stay strings), and "mails" the
    /// mailbox. A seeded mail or banner without times starts a minute before the server and lasts
    /// 30 days; seeded attendance without times is done for the day.
    /// </summary>
    public class Player
    {
        public readonly JsonObject Seed;
        public readonly JsonObject User;
        public readonly JsonArray Mails;
        private readonly JsonObject catchData;

        /// <summary>
        /// The game session set by the game login: the player's uid and the sign replies are
        /// encoded with. Null before a login.
        /// </summary>
        public string Uid;
        public string Sign;

        /// <summary>
        /// When resources were last recovered, and the highest mail id a mail list has carried.
        /// </summary>
        public long LastRecoverTime;
        public long LastListedMailId;

        public Player(JsonObject seed, JsonObject catchData)
        {
            Seed = seed;
            this.catchData = catchData;
            User = seed["user"].DeepClone().AsObject();
            Mails = seed["mails"].DeepClone().AsArray();
            long now = Server.Now();
            foreach (JsonNode mail in Mails)
            {
                SetTimes(mail.AsObject(), now, true);
            }
            foreach (JsonNode banner in Seed["banners"].AsArray())
            {
                SetTimes(banner.AsObject(), now, false);
            }
            // Seeded without attendance times: today's sign-in is done, the next one is due tomorrow.
            JsonObject record = User["user_record"].AsObject();
            foreach (string key in new[] { "attendance_type1_time", "attendance_type2_time" })
            {
                if (!record.ContainsKey(key))
                {
                    record[key] = (now / 86400 + 1) * 86400;
                }
            }
            LastRecoverTime = now;
        }

        private static void SetTimes(JsonObject row, long now, bool asString)
        {
            if (!row.ContainsKey("start_time"))
            {
                row["start_time"] = asString ? (JsonNode)(now - 60).ToString() : now - 60;
            }
            if (!row.ContainsKey("end_time"))
            {
                row["end_time"] = asString ? (JsonNode)(now + 30 * 86400).ToString() : now + 30 * 86400;
            }
        }

        public JsonObject UserInfo
        {
            get { return User["user_info"].AsObject(); }
        }

        public string UserId
        {
            get { return (string)UserInfo["user_id"]; }
        }

        #region Values

        /// <summary>
        /// A number or a numeric string as a number; missing or empty is 0.
        /// </summary>
        public static long Number(JsonNode node)
        {
            if (node == null)
            {
                return 0;
            }
            JsonValue value = node.AsValue();
            long l;
            int i;
            double d;
            string s;
            bool b;
            if (value.TryGetValue(out l))
            {
                return l;
            }
            if (value.TryGetValue(out i))
            {
                return i;
            }
            if (value.TryGetValue(out d))
            {
                return (long)d;
            }
            if (value.TryGetValue(out s))
            {
                return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
            }
            return value.TryGetValue(out b) && b ? 1 : 0;
        }

        public static string Text(JsonNode node)
        {
            string s;
            if (node == null)
            {
                return string.Empty;
            }
            return node.AsValue().TryGetValue(out s) ? s : node.ToJsonString();
        }

        /// <summary>
        /// Sets a value in the form the key already has (a numeric string stays a string).
        /// </summary>
        public static void Set(JsonObject row, string key, long value)
        {
            JsonNode old = row[key];
            string text;
            bool asString = old != null && old.AsValue().TryGetValue(out text);
            row[key] = asString ? (JsonNode)value.ToString(CultureInfo.InvariantCulture) : value;
        }

        public static void Add(JsonObject row, string key, long delta)
        {
            Set(row, key, Number(row[key]) + delta);
        }

        public JsonArray List(string key)
        {
            if (User[key] == null)
            {
                User[key] = new JsonArray();
            }
            return User[key].AsArray();
        }

        private static long NextId(JsonArray rows, string key)
        {
            long max = 0;
            foreach (JsonNode row in rows)
            {
                max = Math.Max(max, Number(row[key]));
            }
            return max + 1;
        }

        /// <summary>
        /// The first row whose key holds the number; null when none.
        /// </summary>
        public static JsonObject Find(JsonArray rows, string key, long value)
        {
            foreach (JsonNode row in rows)
            {
                if (Number(row[key]) == value)
                {
                    return row.AsObject();
                }
            }
            return null;
        }

        /// <summary>
        /// The row of a catchdata table whose key holds the id; null when none.
        /// </summary>
        public JsonObject FindRow(string table, string key, long id)
        {
            JsonNode rows = catchData[table];
            return rows == null ? null : Find(rows.AsArray(), key, id);
        }

        /// <summary>
        /// A game_config_info value ("" when the table has none of that name).
        /// </summary>
        public string Config(string name)
        {
            foreach (JsonNode row in catchData["game_config_info"].AsArray())
            {
                if (Text(row["parameter_name"]) == name)
                {
                    return Text(row["parameter_value"]);
                }
            }
            return string.Empty;
        }

        #endregion

        #region What the player owns

        /// <summary>
        /// The player's record of a list (gun_with_user_info, equip_with_user_info, ...) with the id; null when none.
        /// </summary>
        public JsonObject Owned(string list, long id)
        {
            return Find(List(list), "id", id);
        }

        public long ItemCount(long itemId)
        {
            JsonObject row = Find(List("item_with_user_info"), "item_id", itemId);
            return row == null ? 0 : Number(row["number"]);
        }

        /// <summary>
        /// Takes what a price asks: amounts of user_info fields (resources, gems, cores, training data) and, for an
        /// itemId other than 0, items of that kind; false, taking nothing, when the player has too little of one.
        /// </summary>
        public bool Spend(IDictionary<string, long> amounts, long itemId = 0, long items = 0)
        {
            foreach (var pair in amounts)
            {
                if (Number(UserInfo[pair.Key]) < pair.Value)
                {
                    return false;
                }
            }
            if (itemId != 0 && ItemCount(itemId) < items)
            {
                return false;
            }
            foreach (var pair in amounts)
            {
                Add(UserInfo, pair.Key, -pair.Value);
            }
            if (itemId != 0)
            {
                AddItem(itemId, -items);
            }
            return true;
        }

        public bool SpendItem(long itemId, long items)
        {
            return Spend(new Dictionary<string, long>(), itemId, items);
        }

        public void AddItem(long itemId, long amount)
        {
            AddCounted(List("item_with_user_info"), itemId, amount);
        }

        public void AddGift(long itemId, long amount)
        {
            AddCounted(List("gift_with_user_info"), itemId, amount);
        }

        private static void AddCounted(JsonArray rows, long itemId, long amount)
        {
            foreach (JsonNode row in rows)
            {
                if (Number(row["item_id"]) == itemId)
                {
                    Add(row.AsObject(), "number", amount);
                    return;
                }
            }
            rows.Add(new JsonObject { ["item_id"] = itemId, ["number"] = amount });
        }

        public void AddSkin(long skinId)
        {
            JsonArray skins = List("skin_with_user_info");
            foreach (JsonNode row in skins)
            {
                if (Number(row["skin_id"]) == skinId)
                {
                    return;
                }
            }
            skins.Add(new JsonObject { ["skin_id"] = skinId });
        }

        /// <summary>
        /// A new character: level 1, one dummy link, in no echelon. Gives its id.
        /// </summary>
        public long AddGun(long gunInfoId)
        {
            JsonArray guns = List("gun_with_user_info");
            long id = NextId(guns, "id");
            guns.Add(new JsonObject
            {
                ["id"] = id,
                ["gun_id"] = gunInfoId,
                ["gun_exp"] = 0,
                ["gun_level"] = 1,
                ["number"] = 1,
                ["team_id"] = 0,
                ["location"] = 0,
                ["position"] = 0,
                ["skill1"] = 1,
                ["skill2"] = 1,
                ["favor"] = 0,
                ["skin"] = 0,
                ["is_locked"] = 0,
            });
            AddCollected(gunInfoId);
            return id;
        }

        private void AddCollected(long gunInfoId)
        {
            string collect = Text(UserInfo["gun_collect"]);
            foreach (string id in collect.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                if (id == gunInfoId.ToString())
                {
                    return;
                }
            }
            UserInfo["gun_collect"] = collect.Length == 0 ? gunInfoId.ToString() : collect + "," + gunInfoId;
        }

        /// <summary>
        /// A new equipment, worn by no one, with each attribute its equip_info row gives a range at
        /// the top of that range (base 10000). Gives its record, as the client reads it.
        /// </summary>
        public JsonObject AddEquip(long equipInfoId)
        {
            JsonArray equips = List("equip_with_user_info");
            JsonObject equip = new JsonObject
            {
                ["id"] = NextId(equips, "id"),
                ["equip_id"] = equipInfoId,
                ["gun_with_user_id"] = 0,
                ["equip_level"] = 0,
                ["equip_exp"] = 0,
                ["adjust_count"] = 0,
                ["is_locked"] = 0,
            };
            JsonObject info = FindRow("equip_info", "id", equipInfoId);
            if (info != null)
            {
                foreach (var column in info)
                {
                    if (Array.IndexOf(EquipAttributes, column.Key) >= 0 && Text(column.Value).Length > 0)
                    {
                        equip[column.Key] = 10000;
                    }
                }
            }
            equips.Add(equip);
            return equip.DeepClone().AsObject();
        }

        /// <summary>
        /// The attributes an equip_info row may give a range ("min,max") for.
        /// </summary>
        public static readonly string[] EquipAttributes = new string[]
        {
            "pow", "hit", "dodge", "speed", "rate", "critical_harm_rate", "critical_percent", "armor_piercing",
            "armor", "shield", "damage_amplify", "damage_reduction", "night_view_percent", "bullet_number_up",
        };

        /// <summary>
        /// A new piece of furniture in the warehouse (not placed). Gives it as a reward reply names it.
        /// </summary>
        public JsonObject AddFurniture(long furnitureId)
        {
            JsonArray furniture = List("furniture_with_user_info");
            long id = NextId(furniture, "id");
            furniture.Add(new JsonObject { ["id"] = id, ["furniture_id"] = furnitureId, ["dorm"] = 0, ["x"] = 0, ["y"] = 0 });
            JsonArray collected = List("furniture_collect_info");
            bool known = false;
            foreach (JsonNode row in collected)
            {
                known |= Number(row["furniture_id"]) == furnitureId;
            }
            if (!known)
            {
                collected.Add(new JsonObject { ["furniture_id"] = furnitureId });
            }
            return new JsonObject { ["dorm_with_user_id"] = id, ["furniture_id"] = furnitureId };
        }

        /// <summary>
        /// Gives the player what a reward (Package fields: user_exp, gem, core, mp, ammo, mre, part,
        /// bp, item_ids "id-n,...", coins "k-n,..." (item 30+k), gift "id-n,...", skin, gun_id,
        /// equip_ids, furniture) holds, and answers what the client cannot know itself: the new
        /// character's id and the new equipment and furniture records.
        /// </summary>
        public JsonObject Grant(JsonObject package)
        {
            JsonObject user = UserInfo;
            Add(user, "experience", Number(package["user_exp"]));
            foreach (string key in new[] { "gem", "core", "mp", "ammo", "mre", "part", "bp" })
            {
                Add(user, key, Number(package[key]));
            }
            foreach (long[] pair in Pairs(Text(package["item_ids"])))
            {
                AddItem(pair[0], pair[1]);
            }
            foreach (long[] pair in Pairs(Text(package["coins"])))
            {
                AddItem(30 + pair[0], pair[1]);
            }
            foreach (long[] pair in Pairs(Text(package["gift"])))
            {
                AddGift(pair[0], pair[1]);
            }
            if (Number(package["skin"]) != 0)
            {
                AddSkin(Number(package["skin"]));
            }
            JsonObject reply = new JsonObject();
            reply["gun_with_user_id"] = Number(package["gun_id"]) != 0 ? AddGun(Number(package["gun_id"])) : 0;
            JsonArray equips = new JsonArray();
            foreach (long id in Ids(Text(package["equip_ids"])))
            {
                equips.Add(AddEquip(id));
            }
            reply["equips"] = equips;
            JsonArray furniture = new JsonArray();
            foreach (long id in Ids(Text(package["furniture"])))
            {
                furniture.Add(AddFurniture(id));
            }
            reply["furniture"] = furniture;
            return reply;
        }

        private static List<long[]> Pairs(string text)
        {
            var pairs = new List<long[]>();
            foreach (string part in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] two = part.Split('-');
                long id, amount;
                if (two.Length == 2 && long.TryParse(two[0], out id) && long.TryParse(two[1], out amount))
                {
                    pairs.Add(new[] { id, amount });
                }
            }
            return pairs;
        }

        /// <summary>
        /// The ids of a comma-separated list ("1,2,3"), leaving out 0 and what is not a number.
        /// </summary>
        public static List<long> Ids(string text)
        {
            var ids = new List<long>();
            foreach (string part in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                long id;
                if (long.TryParse(part, out id) && id != 0)
                {
                    ids.Add(id);
                }
            }
            return ids;
        }

        #endregion
    }
}
