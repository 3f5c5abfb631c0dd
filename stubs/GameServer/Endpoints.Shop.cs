// Stand-in for the game server's shop endpoints: gem purchases, the money products and their orders, Kalina's affection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Endpoints
    {
        /// <summary>
        /// The server day (days since 1970, UTC) each mall good was last bought on, for goods with a
        /// daily quota.
        /// </summary>
        private readonly Dictionary<long, long> shopBoughtDay = new Dictionary<long, long>();
        private long shopLastOrderId;

        /// <summary>
        /// The user_info field each construction type (MallGood.ConstructionType) raises, and the
        /// max_cost_list field that prices it.
        /// </summary>
        private static readonly string[] ShopConstructionFields = { null, "maxgun", "maxequip", "maxteam", "max_build_slot", "max_fix_slot", "max_equip_build_slot", "maxdorm" };

        private void RegisterShop()
        {
            handlers[RequestUrls.GemBuyItem] = GemBuyGood;
            handlers[RequestUrls.GemBuyRes] = GemBuyGood;
            handlers[RequestUrls.GemBuyGiftbag] = GemBuyGood;
            handlers[RequestUrls.GemBuyConstruction] = GemBuyConstruction;
            handlers[RequestUrls.GemQuickBuyResource] = GemQuickBuyResource;
            handlers[RequestUrls.RMBBuyConfirm] = RMBBuyConfirm;
            handlers[RequestUrls.DormKalinaFavor] = DormKalinaFavor;
            handlers[RequestUrls.DormKalinaFavorUpLevel] = DormKalinaFavorUpLevel;
        }

        private long ShopConfig(string name)
        {
            return Player.Number(JsonValue.Create(player.Config(name)));
        }

        /// <summary>
        /// Gems spent raise Kalina's favor by as much, as the client counts it (UserInfo.gem); false, taking
        /// nothing, when the player has fewer.
        /// </summary>
        private bool ShopSpendGems(long gems)
        {
            if (!player.Spend(new Dictionary<string, long> { ["gem"] = gems }))
            {
                return false;
            }
            Player.Add(player.User["kalina_with_user_info"].AsObject(), "favor", gems);
            return true;
        }

        private JsonObject ShopProduct(string id)
        {
            foreach (JsonNode product in player.Seed["products"].AsArray())
            {
                if (Player.Text(product["id"]) == id)
                {
                    return product.AsObject();
                }
            }
            return null;
        }

        /// <summary>
        /// A good of the gem mall (player.json "mall", the list GetMallList gives) bought with gems:
        /// {"mall_id"}. The price is gemprice, times discount inside the sale window (rounded up); a
        /// simulation point (type 3) costs gemprice times the day's count of such buys, at most
        /// discount x 400. The gems go, the good's contents come, its stock falls. "1" when
        /// bought, "2" for a good of daily quota bought already today.
        /// </summary>
        private string GemBuyGood(Call call)
        {
            long id = Number(call, "mall_id");
            JsonObject good = Player.Find(player.Seed["mall"]["mall_list"].AsArray(), "id", id);
            long now = Server.Now();
            long endTime = good != null && good.ContainsKey("end_time") ? Player.Number(good["end_time"]) : -1;
            long rest = good != null && good.ContainsKey("rest_num") ? Player.Number(good["rest_num"]) : -1;
            if (good == null || (endTime != -1 && endTime <= now) || rest == 0)
            {
                return Error(2);
            }
            long day;
            if (Player.Number(good["quota"]) == 1 && shopBoughtDay.TryGetValue(id, out day) && day == now / 86400)
            {
                return "2";
            }
            float discount = good.ContainsKey("discount") ? (float)double.Parse(Player.Text(good["discount"]), CultureInfo.InvariantCulture) : 1f;
            bool onSale = Player.Number(good["sale_starttime"]) < now && Player.Number(good["sale_endtime"]) > now;
            long price = (long)Math.Ceiling(Player.Number(good["gemprice"]) * (onSale ? discount : 1f));
            JsonObject record = player.User["user_record"].AsObject();
            if (Player.Number(good["type"]) == 3)
            {
                price = Math.Min((long)Math.Ceiling(discount * 400), price * (Player.Number(record["bp_buy_count"]) + 1));
            }
            if (!ShopSpendGems(price))
            {
                return Error(2);
            }
            if (Player.Number(good["type"]) == 3)
            {
                Player.Add(record, "bp_buy_count", 1);
                Player.Set(record, "last_bp_buy_time", now);
            }
            if (rest != -1)
            {
                Player.Set(good, "rest_num", rest - 1);
            }
            shopBoughtDay[id] = now / 86400;
            player.Grant(good);
            return One();
        }

        /// <summary>
        /// A higher cap bought with gems: {"type"} names the cap; its price and step are those of
        /// the first max_cost_list row of that field above the current value. "1" when bought.
        /// </summary>
        private string GemBuyConstruction(Call call)
        {
            long type = Number(call, "type");
            if (type < 1 || type >= ShopConstructionFields.Length)
            {
                return Error(2);
            }
            string field = ShopConstructionFields[type];
            long current = Player.Number(player.UserInfo[field]);
            JsonObject tier = null;
            foreach (JsonNode row in player.Seed["mall"]["max_cost_list"].AsArray())
            {
                if (tier == null && Player.Text(row["field"]) == field && Player.Number(row["max_num"]) > current)
                {
                    tier = row.AsObject();
                }
            }
            if (tier == null || !ShopSpendGems(Player.Number(tier["cost"])))
            {
                return Error(2);
            }
            Player.Add(player.UserInfo, field, Player.Number(tier["step"]));
            return One();
        }

        /// <summary>
        /// Resources bought with gems when short: {"resource": {"mp": gems, ...}} gives 8.33 of
        /// manpower, ammo or rations per gem and 2.77 parts, rounded down. "1" when bought.
        /// </summary>
        private string GemQuickBuyResource(Call call)
        {
            JsonObject resource = call.Data["resource"] as JsonObject;
            if (resource == null)
            {
                return Error(2);
            }
            long total = 0;
            foreach (var pair in resource)
            {
                if (Array.IndexOf(new[] { "mp", "ammo", "mre", "part" }, pair.Key) < 0 || Player.Number(pair.Value) < 0)
                {
                    return Error(2);
                }
                total += Player.Number(pair.Value);
            }
            if (!ShopSpendGems(total))
            {
                return Error(2);
            }
            foreach (var pair in resource)
            {
                float rate = pair.Key == "part" ? 2.77f : 8.33f;
                Player.Add(player.UserInfo, pair.Key, (long)Math.Floor((float)Player.Number(pair.Value) * rate));
            }
            return One();
        }

        /// <summary>
        /// May the player buy this money product ({"product_id"}): "1" for a product on sale.
        /// </summary>
        private string RMBBuyConfirm(Call call)
        {
            return ShopProduct(Player.Text(call.Data["product_id"])) == null ? Error(2) : One();
        }

        /// <summary>
        /// The billing calls the client makes to the list server's address (c=micasdk / c=sdk):
        /// the money products (player.json "products", under the keys "0", "1", ... followed by
        /// Err_No and Err_Msg) and a new order for one of them. Payment itself is the billing SDK's.
        /// </summary>
        public Response Billing(string action, Call call)
        {
            JsonObject reply = new JsonObject();
            if (action == "micasdk/getProducts")
            {
                JsonArray products = player.Seed["products"].AsArray();
                for (int i = 0; i < products.Count; i++)
                {
                    reply[i.ToString()] = products[i].DeepClone();
                }
            }
            else if (action == "sdk/evrato_order" && player.Sign != null && call.Field("uid") == player.Uid && ShopProduct(call.Field("product_id")) != null)
            {
                reply["order_id"] = (++shopLastOrderId).ToString();
            }
            else
            {
                return Response.Text(Server.ToJson(new JsonObject { ["Err_No"] = 101, ["Err_Msg"] = "no such order" }));
            }
            reply["Err_No"] = 100;
            reply["Err_Msg"] = string.Empty;
            return Response.Text(Server.ToJson(reply));
        }

        /// <summary>
        /// One tap on Kalina: her favor rises by kalina_favor_click, up to kalina_favor_n taps.
        /// </summary>
        private string DormKalinaFavor(Call call)
        {
            JsonObject kalina = player.User["kalina_with_user_info"].AsObject();
            if (Player.Number(kalina["click_num"]) >= ShopConfig("kalina_favor_n"))
            {
                return Error(2);
            }
            Player.Add(kalina, "favor", ShopConfig("kalina_favor_click"));
            Player.Add(kalina, "click_num", 1);
            return One();
        }

        /// <summary>
        /// Kalina's favor level rises to the highest kalina_favor_info level her favor reaches;
        /// the reply gives the new level.
        /// </summary>
        private string DormKalinaFavorUpLevel(Call call)
        {
            JsonObject kalina = player.User["kalina_with_user_info"].AsObject();
            long level = Player.Number(kalina["level"]);
            long reached = level;
            foreach (JsonNode row in server.CatchData["kalina_favor_info"].AsArray())
            {
                if (Player.Number(row["min_favor"]) <= Player.Number(kalina["favor"]))
                {
                    reached = Math.Max(reached, Player.Number(row["level"]));
                }
            }
            if (reached == level)
            {
                return Error(2);
            }
            Player.Set(kalina, "level", reached);
            return Reply(new JsonObject { ["level"] = reached });
        }
    }
}
