// Stand-in for the game server's Home endpoints: new-mail check, mail list, one mail, a mail's attachment, resource recovery, the mall list.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Endpoints
    {
        /// <summary>
        /// The fields of a mail in the list, as Mail(JsonData) reads them.
        /// </summary>
        private static readonly string[] MailListKeys = { "id", "sub_id", "title", "type", "if_read", "start_time", "end_time", "equip_ids" };

        /// <summary>
        /// The reward fields of a mail, as Package(JsonData) reads them.
        /// </summary>
        private static readonly string[] MailRewardKeys = { "mp", "ammo", "mre", "part", "gem", "core", "bp", "item_ids", "coins", "gift", "skin", "gun_id", "equip_ids", "furniture" };

        private static bool Current(JsonObject mail, long now)
        {
            return Player.Number(mail["start_time"]) <= now && Player.Number(mail["end_time"]) > now;
        }

        /// <summary>
        /// Whether a mail came that no mail list has carried yet.
        /// </summary>
        private string CheckNewMail(Call call)
        {
            long now = Server.Now();
            bool found = false;
            foreach (JsonNode mail in player.Mails)
            {
                found |= Player.Number(mail["id"]) > player.LastListedMailId && Current(mail.AsObject(), now);
            }
            return Reply(new JsonObject { ["if_new_mail"] = found });
        }

        /// <summary>
        /// The mails after start_id that have not ended (with ignore_time 0, only those already
        /// started), the numbers as strings.
        /// </summary>
        private string GetMailList(Call call)
        {
            long startId = Number(call, "start_id");
            bool ignoreTime = Number(call, "ignore_time") == 1;
            long now = Server.Now();
            JsonArray list = new JsonArray();
            foreach (JsonNode node in player.Mails)
            {
                JsonObject mail = node.AsObject();
                long id = Player.Number(mail["id"]);
                if (id <= startId || Player.Number(mail["end_time"]) <= now || (!ignoreTime && Player.Number(mail["start_time"]) > now))
                {
                    continue;
                }
                JsonObject row = new JsonObject();
                foreach (string key in MailListKeys)
                {
                    row[key] = mail.ContainsKey(key) ? Player.Text(mail[key]) : (key == "if_read" ? "0" : string.Empty);
                }
                list.Add(row);
                player.LastListedMailId = Math.Max(player.LastListedMailId, id);
            }
            player.LastListedMailId = Math.Max(player.LastListedMailId, startId);
            return Reply(list);
        }

        /// <summary>
        /// One mail's text, experience and rewards; the mail is read from now on.
        /// </summary>
        private string GetOneMail(Call call)
        {
            JsonObject mail = Player.Find(player.Mails, "id", Number(call, "mail_with_user_id"));
            if (mail == null)
            {
                return Error(2);
            }
            mail["if_read"] = "1";
            JsonObject reply = new JsonObject
            {
                ["content"] = Player.Text(mail["content"]),
                ["user_exp"] = Player.Number(mail["user_exp"]),
            };
            foreach (string key in MailRewardKeys)
            {
                if (mail.ContainsKey(key))
                {
                    reply[key] = mail[key].DeepClone();
                }
            }
            return Reply(reply);
        }

        /// <summary>
        /// Gives the mail's experience and rewards once: the mail is gone afterwards, so asking again
        /// is refused. The reply names the new character, equipment and furniture.
        /// </summary>
        private string GetMailResource(Call call)
        {
            JsonObject mail = Player.Find(player.Mails, "id", Number(call, "mail_with_user_id"));
            if (mail == null || Player.Number(mail["end_time"]) <= Server.Now())
            {
                return Error(2);
            }
            player.Mails.Remove(mail);
            return Reply(player.Grant(mail));
        }

        /// <summary>
        /// Resources that came in since the last recovery: player.json "recover" gives the amount
        /// per period of "seconds" for each resource, up to "cap".
        /// </summary>
        private string RecoverResource(Call call)
        {
            JsonObject rule = player.Seed["recover"].AsObject();
            long seconds = Math.Max(1, Player.Number(rule["seconds"]));
            long now = Server.Now();
            long periods = Math.Max(0, (now - player.LastRecoverTime) / seconds);
            player.LastRecoverTime += periods * seconds;
            long cap = Player.Number(rule["cap"]);
            JsonObject reply = new JsonObject();
            foreach (string key in new[] { "mp", "ammo", "mre", "part" })
            {
                long current = Player.Number(player.UserInfo[key]);
                long recovered = Math.Min(periods * Player.Number(rule[key]), Math.Max(0, cap - current));
                Player.Add(player.UserInfo, key, recovered);
                reply["recover_" + key] = recovered;
            }
            reply["all_favorup_gun"] = new JsonArray();
            return Reply(reply);
        }

        /// <summary>
        /// The gem mall's goods, the prices of storage and slot expansions and the highest sizes
        /// (player.json "mall").
        /// </summary>
        private string GetMallList(Call call)
        {
            return Reply(player.Seed["mall"].DeepClone());
        }
    }
}
