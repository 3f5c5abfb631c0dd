// Stand-in for the game server's endpoints of quests, events, carnival, share and achievements; the mail's are Home's.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// player.json "records" holds the player's counts the quests, the carnival and the achievements
    /// read (by the type their tables name), "attendance" the rewards of the daily (type1) and event
    /// (type2) sign-in by day, "cdkeys" the CD keys and what each gives. Rewards come as mails, as
    /// the client collects them.
    /// </summary>
    public partial class Endpoints
    {
        private readonly long mailServerStart = Server.Now();
        private long mailLastId;
        private readonly Random mailRandom = new Random();

        private void RegisterMail()
        {
            handlers[RequestUrls.GetQuest] = GetQuest;
            handlers[RequestUrls.GetAttendance] = GetAttendance;
            handlers[RequestUrls.CDKey] = CDKey;
            handlers[RequestUrls.Draw] = Draw;
            handlers[RequestUrls.DrawShareReward] = DrawShareReward;
            handlers[RequestUrls.CheckCarnival] = CheckCarnival;
            handlers[RequestUrls.ShareReward] = ShareReward;
            handlers[RequestUrls.UpdateAchievement] = UpdateAchievement;
        }

        private JsonObject MailRecord(string kind)
        {
            return player.Seed["records"][kind].AsObject();
        }

        /// <summary>
        /// A new mail of the type (MailType) with the reward fields of the row; it starts now, lasts
        /// 30 days and gets the next id no mail had.
        /// </summary>
        private void MailSend(int type, long subId, string title, string content, JsonObject reward)
        {
            foreach (JsonNode old in player.Seed["mails"].AsArray())
            {
                mailLastId = Math.Max(mailLastId, Player.Number(old["id"]));
            }
            foreach (JsonNode old in player.Mails)
            {
                mailLastId = Math.Max(mailLastId, Player.Number(old["id"]));
            }
            long now = Server.Now();
            JsonObject mail = new JsonObject
            {
                ["id"] = (++mailLastId).ToString(),
                ["sub_id"] = subId.ToString(),
                ["type"] = type.ToString(),
                ["if_read"] = "0",
                ["title"] = title,
                ["content"] = content,
                ["start_time"] = (now - 1).ToString(),
                ["end_time"] = (now + 30 * 86400).ToString(),
                ["user_exp"] = Player.Number(reward["user_exp"]),
                ["equip_ids"] = Player.Text(reward["equip_ids"]),
            };
            foreach (string key in MailRewardKeys)
            {
                if (reward.ContainsKey(key) && !mail.ContainsKey(key))
                {
                    mail[key] = reward[key].DeepClone();
                }
            }
            player.Mails.Add(mail);
        }

        /// <summary>
        /// The player's daily and weekly counts for every type the quest tables name (0 when the
        /// record has none).
        /// </summary>
        private string GetQuest(Call call)
        {
            JsonObject reply = new JsonObject();
            foreach (string period in new[] { "daily", "weekly" })
            {
                JsonObject counts = new JsonObject();
                foreach (JsonNode quest in server.CatchData[period + "_info"].AsArray())
                {
                    string type = Player.Text(quest["type"]);
                    counts[type] = Player.Number(MailRecord(period)[type]);
                }
                reply[period] = counts;
            }
            return Reply(reply);
        }

        /// <summary>
        /// The sign-in rewards and the player's progress; a sign-in that is due (its time has come)
        /// is made first: the day's reward comes as an attendance mail, the next day is due at the
        /// next midnight (UTC), and after the last day the first comes again.
        /// </summary>
        private string GetAttendance(Call call)
        {
            JsonObject record = player.User["user_record"].AsObject();
            JsonObject reply = new JsonObject();
            long now = Server.Now();
            for (int type = 1; type <= 2; type++)
            {
                string dayKey = "attendance_type" + type + "_day", timeKey = "attendance_type" + type + "_time";
                JsonArray days = player.Seed["attendance"]["type" + type].AsArray();
                JsonArray rows = new JsonArray();
                foreach (JsonNode day in days)
                {
                    JsonObject row = day.DeepClone().AsObject();
                    row["attendance_type"] = type;
                    row["start_time"] = mailServerStart - 60;
                    row["end_time"] = mailServerStart + 30 * 86400;
                    rows.Add(row);
                }
                if (days.Count > 0 && Player.Number(record[timeKey]) <= now)
                {
                    long day = Player.Number(record[dayKey]);
                    day = day < 1 || day > days.Count ? 1 : day;
                    MailSend(6, day, "Day " + day, "Signed in for day " + day + ".", days[(int)day - 1].AsObject());
                    Player.Set(record, dayKey, day % days.Count + 1);
                    Player.Set(record, timeKey, (now / 86400 + 1) * 86400);
                }
                reply["attendance_type" + type] = rows;
                reply["attendant" + type] = new JsonObject
                {
                    [dayKey] = Player.Number(record[dayKey]),
                    [timeKey] = Player.Number(record[timeKey]),
                };
            }
            return Reply(reply);
        }

        /// <summary>
        /// A CD key ({"giftToken"}) of player.json "cdkeys" gives its reward as a mail, once: "1";
        /// any other key gets "error:" and the reason, which the client shows.
        /// </summary>
        private string CDKey(Call call)
        {
            string token = Player.Text(call.Data["giftToken"]);
            foreach (JsonNode key in player.Seed["cdkeys"].AsArray())
            {
                if (Player.Text(key["key"]) != token)
                {
                    continue;
                }
                if (key["used"] != null)
                {
                    return "error:this CD key has been used";
                }
                key["used"] = true;
                MailSend(1, 0, Player.Text(key["title"]), "Your CD key: " + token, key.AsObject());
                return One();
            }
            return "error:no such CD key";
        }

        private JsonObject MailDrawEvent(long id)
        {
            JsonObject draw = player.FindRow("draw_event_info", "id", id);
            long now = Server.Now();
            return draw != null && Player.Number(draw["start_time"]) < now && Player.Number(draw["end_time"]) > now ? draw : null;
        }

        /// <summary>
        /// A lottery draw ({"id", "type"}: 1 or 10 draws) takes as many of the event's items and
        /// gives as many prizes, each picked from the event's prize_ids (prize_info rows). The
        /// reply lists them with what the client cannot know (new character, equipment, furniture).
        /// </summary>
        private string Draw(Call call)
        {
            JsonObject draw = MailDrawEvent(Number(call, "id"));
            long times = Number(call, "type");
            long itemId = draw == null ? 0 : Player.Number(draw["item_id"]);
            if (draw == null || (times != 1 && times != 10) || !player.SpendItem(itemId, times))
            {
                return Error(2);
            }
            string[] prizes = Player.Text(draw["prize_ids"]).Split(',', StringSplitOptions.RemoveEmptyEntries);
            JsonArray list = new JsonArray();
            for (int i = 0; i < times; i++)
            {
                long prizeId = long.Parse(prizes[mailRandom.Next(prizes.Length)]);
                JsonObject drawn = new JsonObject { ["prize_id"] = prizeId };
                foreach (var given in player.Grant(player.FindRow("prize_info", "id", prizeId)))
                {
                    drawn[given.Key] = given.Value.DeepClone();
                }
                list.Add(drawn);
            }
            return Reply(new JsonObject { ["list"] = list });
        }

        /// <summary>
        /// Sharing a draw's prizes ({"id"}) gives one more of the event's items.
        /// </summary>
        private string DrawShareReward(Call call)
        {
            JsonObject draw = MailDrawEvent(Number(call, "id"));
            if (draw == null)
            {
                return Error(2);
            }
            player.AddItem(Player.Number(draw["item_id"]), 1);
            return One();
        }

        /// <summary>
        /// The player's counts for the carnival's task types.
        /// </summary>
        private string CheckCarnival(Call call)
        {
            return Reply(new JsonObject { ["carnival_info"] = MailRecord("carnival").DeepClone() });
        }

        /// <summary>
        /// The weekly share prize (prize_info 10000), once a week: the next share that pays is a
        /// week on (share_with_user_info.last_time, as the client reads it).
        /// </summary>
        private string ShareReward(Call call)
        {
            JsonObject share = player.User["share_with_user_info"].AsObject();
            JsonObject prize = player.FindRow("prize_info", "id", 10000);
            if (prize == null || Server.Now() <= Player.Number(share["last_time"]))
            {
                return Error(2);
            }
            Player.Set(share, "last_time", Server.Now() + 7 * 86400);
            player.Grant(prize);
            return Reply(new JsonObject { ["prize_id"] = 10000 });
        }

        /// <summary>
        /// The player's achievement counts by type and the achievements done.
        /// </summary>
        private string UpdateAchievement(Call call)
        {
            JsonObject reply = MailRecord("achievement").DeepClone().AsObject();
            reply["id"] = 1;
            reply["user_id"] = player.UserId;
            return Reply(reply);
        }
    }
}
