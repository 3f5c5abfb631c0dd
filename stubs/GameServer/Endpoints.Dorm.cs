// Stand-in for the game server's Dorm endpoints: the furniture list, patting, the layout, recycling, gifts and outfits, the furniture gacha and the black-card exchange.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Endpoints
    {
        private void RegisterDorm()
        {
            handlers[RequestUrls.DormList] = DormList;
            handlers[RequestUrls.DormPet] = DormPet;
            handlers[RequestUrls.ChangeFurniture] = ChangeFurniture;
            handlers[RequestUrls.SellFurniture] = SellFurniture;
            handlers[RequestUrls.GiftToGun] = GiftToGun;
            handlers[RequestUrls.DressToGun] = DressToGun;
            handlers[RequestUrls.GetGashaInfo] = GetGashaInfo;
            handlers[RequestUrls.DrawGashaPrize] = DrawGashaPrize;
            handlers[RequestUrls.ExchangeGashaPrize] = ExchangeGashaPrize;
            handlers[RequestUrls.BlackCardExchangeList] = BlackCardExchangeList;
            handlers[RequestUrls.ExchangeBlackCard] = ExchangeBlackCard;
        }

        /// <summary>
        /// The player's items kept as item_with_user_info rows: purchase coins (41), exchange coins
        /// (42), black cards (43).
        /// </summary>
        private const long PurchaseCoin = 41, ExchangeCoin = 42, BlackCard = 43;

        private JsonObject DormSeed
        {
            get { return player.Seed["dorm"].AsObject(); }
        }

        #region Dorm

        /// <summary>
        /// The player's furniture, placed (dorm N, x, y) or in the warehouse (dorm 0).
        /// </summary>
        private string DormList(Call call)
        {
            return Reply(new JsonObject { ["furniture_with_user_info"] = player.List("furniture_with_user_info").DeepClone() });
        }

        /// <summary>
        /// A pat of a character living in that dorm, once until the next daily reset (can_click 1
        /// becomes 2): its favor rises by player.json dorm.pet_favor (up to its cap).
        /// </summary>
        private string DormPet(Call call)
        {
            JsonObject gun = player.Owned("gun_with_user_info", Number(call, "gun_with_user_id"));
            if (gun == null || Player.Number(gun["team_id"]) != Number(call, "dorm_id") || Player.Number(gun["can_click"]) != 1)
            {
                return Error(2);
            }
            long favor = AddFavor(gun, Player.Number(DormSeed["pet_favor"]));
            Player.Set(gun, "can_click", 2);
            return Reply(new JsonObject { ["favor_click"] = favor });
        }

        /// <summary>
        /// The dorm's new layout: every piece named in furn_pos ([id, x, y]) stands in that dorm at
        /// that place; the dorm's other pieces go back to the warehouse.
        /// </summary>
        private string ChangeFurniture(Call call)
        {
            long dorm = Number(call, "dorm_id");
            JsonArray rows = player.List("furniture_with_user_info");
            JsonArray placed = call.Data["furn_pos"] as JsonArray;
            if (dorm < 1 || dorm > Player.Number(player.UserInfo["maxdorm"]) || placed == null)
            {
                return Error(2);
            }
            foreach (JsonNode pos in placed)
            {
                if (!(pos is JsonArray) || pos.AsArray().Count != 3 || Player.Find(rows, "id", Player.Number(pos[0])) == null)
                {
                    return Error(2);
                }
            }
            foreach (JsonNode row in rows)
            {
                if (Player.Number(row["dorm"]) == dorm)
                {
                    Player.Set(row.AsObject(), "dorm", 0);
                }
            }
            foreach (JsonNode pos in placed)
            {
                JsonObject row = Player.Find(rows, "id", Player.Number(pos[0]));
                Player.Set(row, "dorm", dorm);
                Player.Set(row, "x", Player.Number(pos[1]));
                Player.Set(row, "y", Player.Number(pos[2]));
            }
            return Reply(new JsonObject { ["all_favorup_gun"] = new JsonArray() });
        }

        /// <summary>
        /// Recycles warehouse pieces: each is gone and gives one of its decompose_gift; the reply
        /// counts the gifts given by id.
        /// </summary>
        private string SellFurniture(Call call)
        {
            JsonArray rows = player.List("furniture_with_user_info");
            JsonArray ids = call.Data["ids"] as JsonArray;
            if (ids == null || ids.Count == 0)
            {
                return Error(2);
            }
            foreach (JsonNode id in ids)
            {
                JsonObject row = Player.Find(rows, "id", Player.Number(id));
                if (row == null || Player.Number(row["dorm"]) != 0)
                {
                    return Error(2);
                }
            }
            JsonObject gifts = new JsonObject();
            foreach (JsonNode id in ids)
            {
                JsonObject row = Player.Find(rows, "id", Player.Number(id));
                rows.Remove(row);
                JsonObject info = player.FindRow("furniture_info", "id", Player.Number(row["furniture_id"]));
                string gift = Player.Number(info["decompose_gift"]).ToString();
                gifts[gift] = Player.Number(gifts[gift]) + 1;
            }
            foreach (var gift in gifts)
            {
                player.AddGift(long.Parse(gift.Key), Player.Number(gift.Value));
            }
            return Reply(new JsonObject { ["gift_list"] = gifts });
        }

        /// <summary>
        /// One gift of the player's, of the given type, spent on a character: the gift's row of
        /// gift_item_info, the character's row, or refused.
        /// </summary>
        private bool SpendGift(Call call, long type, out JsonObject info, out JsonObject gun)
        {
            long giftId = Number(call, "item_id");
            info = player.FindRow("gift_item_info", "id", giftId);
            gun = player.Owned("gun_with_user_info", Number(call, "gun_with_user_id"));
            JsonObject owned = Player.Find(player.List("gift_with_user_info"), "item_id", giftId);
            if (info == null || gun == null || owned == null || Player.Number(owned["number"]) < 1 || Player.Number(info["type"]) != type)
            {
                return false;
            }
            Player.Add(owned, "number", -1);
            return true;
        }

        /// <summary>
        /// Raises a character's favor, at most to the client's Gun.currentMaxFavor (1000000, after
        /// the oath 2000000); gives the rise.
        /// </summary>
        private static long AddFavor(JsonObject gun, long favor)
        {
            long before = Player.Number(gun["favor"]);
            Player.Set(gun, "favor", Math.Min(before + favor, Player.Number(gun["soul_bond"]) == 1 ? 2000000 : 1000000));
            return Player.Number(gun["favor"]) - before;
        }

        /// <summary>
        /// The favor the client sets (favor_afteradd) and then adds to (skin_add_favor).
        /// </summary>
        private JsonObject FavorReply(JsonObject gun, long skinAddFavor)
        {
            return new JsonObject
            {
                ["all_favorup_gun"] = new JsonArray(new JsonObject { ["gun_with_user_id"] = Player.Number(gun["id"]), ["favor_afteradd"] = Player.Number(gun["favor"]) - skinAddFavor }),
                ["skin_add_favor"] = skinAddFavor,
            };
        }

        /// <summary>
        /// A normal gift: the character's favor rises by the gift's favor (up to its cap); the reply
        /// gives the favor after it.
        /// </summary>
        private string GiftToGun(Call call)
        {
            JsonObject info, gun;
            if (!SpendGift(call, 1, out info, out gun))
            {
                return Error(2);
            }
            AddFavor(gun, Player.Number(info["favor"]));
            return Reply(FavorReply(gun, 0));
        }

        /// <summary>
        /// An outfit, for its own character only: the skin is the player's (a black card instead
        /// when it already was), the gift's poster furniture goes to the warehouse and the favor
        /// rises by the gift's favor (up to its cap).
        /// </summary>
        private string DressToGun(Call call)
        {
            JsonObject info, gun;
            if (!SpendGift(call, 2, out info, out gun) || Player.Number(gun["gun_id"]) != Player.Number(info["fit_gun"]))
            {
                return Error(2);
            }
            long skin = Player.Number(info["skin"]);
            if (Player.Find(player.List("skin_with_user_info"), "skin_id", skin) != null)
            {
                player.AddItem(BlackCard, 1);
            }
            player.AddSkin(skin);
            JsonObject furniture = player.AddFurniture(Player.Number(info["poster"]));
            JsonObject reply = FavorReply(gun, AddFavor(gun, Player.Number(info["favor"])));
            reply["dorm_with_user_id"] = furniture["dorm_with_user_id"].DeepClone();
            reply["furniture_id"] = furniture["furniture_id"].DeepClone();
            return Reply(reply);
        }

        #endregion

        #region Furniture gacha

        /// <summary>
        /// The gachas (player.json dorm.gasha.activity_list; one without times started a minute
        /// before and lasts 30 days) and their prizes (dorm.gasha.reward_list).
        /// </summary>
        private string GetGashaInfo(Call call)
        {
            JsonObject gasha = DormSeed["gasha"].AsObject();
            long now = Server.Now();
            foreach (JsonNode activity in gasha["activity_list"].AsArray())
            {
                if (activity["start_time"] == null)
                {
                    activity["start_time"] = now - 60;
                    activity["end_time"] = now + 30 * 86400;
                }
            }
            return Reply(new JsonObject { ["activity_list"] = gasha["activity_list"].DeepClone(), ["reward_list"] = gasha["reward_list"].DeepClone() });
        }

        private JsonObject Gasha(long type)
        {
            return Player.Find(DormSeed["gasha"]["activity_list"].AsArray(), "type", type);
        }

        private JsonObject Prize(long id)
        {
            return Player.Find(DormSeed["gasha"]["reward_list"].AsArray(), "id", id);
        }

        private static bool InPool(JsonObject prize, long type)
        {
            foreach (string pool in Player.Text(prize["pool"]).Split(','))
            {
                if (pool == type.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives a prize's furniture (item_type 1) or gift (2); the reply names the prize and, for
        /// furniture, the new piece.
        /// </summary>
        private JsonObject GrantPrize(JsonObject prize)
        {
            JsonObject reply = new JsonObject { ["id"] = Player.Number(prize["id"]) };
            if (Player.Number(prize["item_type"]) == 1)
            {
                reply["dorm_with_user_id"] = player.AddFurniture(Player.Number(prize["item_id"]))["dorm_with_user_id"].DeepClone();
            }
            else
            {
                player.AddGift(Player.Number(prize["item_id"]), 1);
            }
            return reply;
        }

        /// <summary>
        /// The draws made so far: the pool's prizes come in turn.
        /// </summary>
        private int gashaDraws;

        /// <summary>
        /// One or ten draws from a gacha's pool, the pool's prizes in turn, paid with purchase coins
        /// at the gacha's price; a draw on type 2 also gives exchange coins (1, or 11 for ten).
        /// </summary>
        private string DrawGashaPrize(Call call)
        {
            long type = Number(call, "type");
            long count = Number(call, "draw_type");
            JsonObject gasha = Gasha(type);
            if (gasha == null || (count != 1 && count != 10))
            {
                return Error(2);
            }
            long price = Player.Number(gasha[count == 1 ? "price_1" : "price_10"]);
            JsonArray pool = new JsonArray();
            foreach (JsonNode prize in DormSeed["gasha"]["reward_list"].AsArray())
            {
                if (InPool(prize.AsObject(), type))
                {
                    pool.Add(prize.DeepClone());
                }
            }
            if (pool.Count == 0 || !player.SpendItem(PurchaseCoin, price))
            {
                return Error(2);
            }
            if (type == 2)
            {
                player.AddItem(ExchangeCoin, count == 1 ? 1 : 11);
            }
            JsonArray reply = new JsonArray();
            for (int i = 0; i < count; i++)
            {
                reply.Add(GrantPrize(pool[gashaDraws++ % pool.Count].AsObject()));
            }
            return Reply(reply);
        }

        /// <summary>
        /// A prize bought with exchange coins at its exchange_cost.
        /// </summary>
        private string ExchangeGashaPrize(Call call)
        {
            JsonObject prize = Prize(Number(call, "id"));
            if (prize == null || Player.Number(prize["is_exchange"]) == 0 || !InPool(prize, Number(call, "type"))
                || !player.SpendItem(ExchangeCoin, Player.Number(prize["exchange_cost"])))
            {
                return Error(2);
            }
            JsonObject granted = GrantPrize(prize);
            return Reply(new JsonObject { ["dorm_with_user_id"] = Player.Number(granted["dorm_with_user_id"]) });
        }

        /// <summary>
        /// The prizes black cards buy.
        /// </summary>
        private string BlackCardExchangeList(Call call)
        {
            JsonArray list = new JsonArray();
            foreach (JsonNode prize in DormSeed["gasha"]["reward_list"].AsArray())
            {
                if (Player.Number(prize["is_blackcard_exchange"]) != 0)
                {
                    list.Add(prize.DeepClone());
                }
            }
            return Reply(new JsonObject { ["list"] = list });
        }

        /// <summary>
        /// A prize bought with black cards at its blackcard_exchange_cost.
        /// </summary>
        private string ExchangeBlackCard(Call call)
        {
            JsonObject prize = Prize(Number(call, "id"));
            if (prize == null || Player.Number(prize["is_blackcard_exchange"]) == 0
                || !player.SpendItem(BlackCard, Player.Number(prize["blackcard_exchange_cost"])))
            {
                return Error(2);
            }
            JsonObject granted = GrantPrize(prize);
            return Reply(new JsonObject { ["dorm_with_user_id"] = Player.Number(granted["dorm_with_user_id"]) });
        }

        #endregion
    }
}
