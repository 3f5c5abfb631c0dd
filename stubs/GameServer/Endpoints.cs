// Stand-in for the game server's endpoints (RequestUrls): one handler per path, the session check, the game login and the player's data.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using AC;

namespace GameServer
{
    /// <summary>
    /// A game endpoint is the server address plus a RequestUrls value ("Controller/action"); it is
    /// found by the last two parts of the path. The form carries uid and either outdatacode (the
    /// request's JSON encoded with the sign) or signcode (the sign encoded with itself). A reply is
    /// the JSON encoded with the sign (Reply), "1" (One) or "error:N" as the client checks it: 0 for
    /// a session that is not the current one, 2 for a request the player's data does not allow.
    /// Each job's handlers live in their own file (Endpoints.Home.cs, ...); the start path's are listed here, the
    /// others' are added by a method Register<Job> in their file.
    /// The battle record server's addresses (Endpoints.Replay.cs) take no session.
    /// </summary>
    public partial class Endpoints
    {
        private readonly Server server;
        private readonly Player player;
        private readonly Dictionary<string, Func<Call, string>> handlers;
        /// <summary>
        /// The last request of the session and its reply: a request sent again (the client's retry
        /// after a lost reply) gets the same reply instead of being applied twice.
        /// </summary>
        private string lastReqId;
        private string lastReply;

        public Endpoints(Server server)
        {
            this.server = server;
            player = server.Player;
            handlers = new Dictionary<string, Func<Call, string>>
            {
                // Login and the player's data.
                { RequestUrls.GetUserInfo, GetUserInfo },
                { RequestUrls.UploadUserLog, UploadUserLog },
                // Home.
                { RequestUrls.CheckNewMail, CheckNewMail },
                { RequestUrls.GetMailList, GetMailList },
                { RequestUrls.GetOneMail, GetOneMail },
                { RequestUrls.GetMailResource, GetMailResource },
                { RequestUrls.RecoverResource, RecoverResource },
                { RequestUrls.GetMallList, GetMallList },
            };
            // The other jobs' files each add their handlers in a method named Register<Job>.
            foreach (System.Reflection.MethodInfo register in typeof(Endpoints).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            {
                if (register.Name.StartsWith("Register") && register.GetParameters().Length == 0) register.Invoke(this, null);
            }
        }

        public Response Answer(Call call)
        {
            string[] parts = call.Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            string path = parts.Length >= 2 ? parts[parts.Length - 2] + "/" + parts[parts.Length - 1] : call.Path;
            if (path == RequestUrls.GetUid)
            {
                return Response.Text(GetUid(call));
            }
            Func<Call, string> handler;
            if (recordServer.TryGetValue(path, out handler))
            {
                return Response.Text(handler(call));
            }
            if (!handlers.TryGetValue(path, out handler))
            {
                return Response.NotFound(call.Path);
            }
            string refusal = OpenSession(call);
            if (refusal != null)
            {
                return Response.Text(refusal);
            }
            string reqId = call.Field("req_id");
            if (reqId != null && reqId == lastReqId)
            {
                return Response.Text(lastReply);
            }
            string reply = handler(call);
            if (reqId != null)
            {
                lastReqId = reqId;
                lastReply = reply;
            }
            return Response.Text(reply);
        }

        /// <summary>
        /// Checks the call belongs to the current session and decodes its JSON into call.Data; gives
        /// "error:0" when it does not.
        /// </summary>
        private string OpenSession(Call call)
        {
            if (player.Sign == null || call.Field("uid") != player.Uid)
            {
                return Error(0);
            }
            string signcode = call.Field("signcode");
            if (signcode != null && AuthCode.Decode(signcode, player.Sign) != player.Sign)
            {
                return Error(0);
            }
            string outdatacode = call.Field("outdatacode");
            if (outdatacode != null)
            {
                string json = AuthCode.Decode(outdatacode, player.Sign);
                if (json.Length == 0)
                {
                    return Error(0);
                }
                call.Data = JsonNode.Parse(json);
            }
            return null;
        }

        private string Reply(JsonNode node)
        {
            return Server.Encode(node, player.Sign);
        }

        private static string One()
        {
            return "1";
        }

        private static string Error(int code)
        {
            return "error:" + code;
        }

        /// <summary>
        /// The request's value of key as a number (0 when missing).
        /// </summary>
        private static long Number(Call call, string key)
        {
            JsonObject data = call.Data as JsonObject;
            return data == null ? 0 : Player.Number(data[key]);
        }

        #region Login and the player's data

        /// <summary>
        /// Game login (LoginController): the account token from the account server opens a session;
        /// the reply is encoded with that token and gives uid, sign and the server's time.
        /// </summary>
        private string GetUid(Call call)
        {
            string token = call.Field("access_token") ?? string.Empty;
            if (server.Accounts.AccountOfToken(token) == null)
            {
                return Server.Encode(new JsonObject { ["error"] = "token expired, sign in again" }, token);
            }
            player.Uid = player.UserId;
            player.Sign = Guid.NewGuid().ToString("N");
            player.LastListedMailId = 0;
            lastReqId = null;
            return Server.Encode(new JsonObject
            {
                ["uid"] = player.Uid,
                ["sign"] = player.Sign,
                ["time"] = Server.Now(),
            }, token);
        }

        /// <summary>
        /// The player's data, as GameData.ReadUserInfo reads it.
        /// </summary>
        private string GetUserInfo(Call call)
        {
            return Reply(player.User);
        }

        /// <summary>
        /// The client's request log, sent after an "error:2"; written to the console.
        /// </summary>
        private string UploadUserLog(Call call)
        {
            JsonObject data = call.Data as JsonObject;
            Console.WriteLine("client log: " + (data != null ? Player.Text(data["content"]) : string.Empty));
            return One();
        }

        #endregion
    }
}
