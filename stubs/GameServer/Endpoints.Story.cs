// Stand-in for the game server's guide endpoint: keeps the guide steps done that the client sends and gives them back at the next login.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Endpoints
    {
        /// <summary>
        /// GAME_GUIDE_COURSE, when set, stands for the player's guide steps done instead of the seeded ones: a comma
        /// list of 0/1 in step order, empty for a new player who has done none (the first login then plays the tutorial).
        /// </summary>
        private void RegisterStory()
        {
            handlers[RequestUrls.SetGuideInfo] = SetGuideInfo;
            string course = Environment.GetEnvironmentVariable("GAME_GUIDE_COURSE");
            if (course != null)
            {
                JsonArray steps = new JsonArray();
                foreach (string step in course.Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    steps.Add(int.Parse(step));
                }
                player.User["guide_info"]["guide"] = new JsonObject { ["course"] = steps };
            }
        }

        /// <summary>
        /// The steps done, sent as the text of {"course":[1,0,...]}, kept in the form the login's guide_info gives.
        /// </summary>
        private string SetGuideInfo(Call call)
        {
            player.User["guide_info"]["guide"] = JsonNode.Parse(Player.Text(call.Data["guide"]));
            return One();
        }
    }
}
