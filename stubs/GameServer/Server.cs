// Stand-in for the game's server: HTTP on 127.0.0.1, routing each call (the c/a fields, the catchdata path, the game endpoint path) to its answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using AC;

namespace GameServer
{
    /// <summary>
    /// One call as it came: the path, the form fields (query and url-encoded body together) and, for
    /// a game endpoint, the request's JSON decoded with the session sign.
    /// </summary>
    public class Call
    {
        public string Path;
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public JsonNode Data = new JsonObject();

        public string Field(string key)
        {
            string value;
            return Form.TryGetValue(key, out value) ? value : null;
        }
    }

    /// <summary>
    /// The reply's HTTP status and body.
    /// </summary>
    public class Response
    {
        public int Status = 200;
        public string ContentType = "text/plain; charset=utf-8";
        public byte[] Body;

        public static Response Text(string text)
        {
            return new Response { Body = Encoding.UTF8.GetBytes(text) };
        }

        public static Response NotFound(string path)
        {
            return new Response { Status = 404, Body = Encoding.UTF8.GetBytes("not found: " + path) };
        }
    }

    public class Server
    {
        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly object gate = new object();
        private readonly string catchDataJson;
        private HttpListener listener;
        private Thread loop;

        public readonly Player Player;
        public readonly JsonObject CatchData;
        /// <summary>
        /// The static tables' version, from their content: a changed data/catchdata.json gets a new
        /// version, so the client fetches it again.
        /// </summary>
        public readonly string DataVersion;
        public readonly Accounts Accounts;
        public readonly ServerList ServerList;
        public readonly Endpoints Endpoints;
        public readonly ResourceServer Resources;
        public int Port { get; private set; }

        public Server(string dataDir, string playerFile)
        {
            catchDataJson = File.ReadAllText(System.IO.Path.Combine(dataDir, "catchdata.json"));
            CatchData = JsonNode.Parse(catchDataJson).AsObject();
            DataVersion = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(catchDataJson))).Substring(0, 8).ToLowerInvariant();
            Player = new Player(JsonNode.Parse(File.ReadAllText(playerFile)).AsObject(), CatchData);
            Accounts = new Accounts(Player);
            ServerList = new ServerList(this);
            Endpoints = new Endpoints(this);
            Resources = new ResourceServer(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(playerFile), "ResConfigData.txt"));
        }

        public void Start(int port)
        {
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            loop = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            loop.Start();
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        private void Loop()
        {
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Response reply;
                try
                {
                    Call call = Read(context.Request);
                    lock (gate)
                    {
                        reply = Route(call);
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    reply = new Response { Status = 500, Body = Encoding.UTF8.GetBytes(e.Message) };
                }
                try
                {
                    context.Response.StatusCode = reply.Status;
                    context.Response.ContentType = reply.ContentType;
                    context.Response.ContentLength64 = reply.Body.Length;
                    context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                    context.Response.Close();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                }
            }
        }

        private static Call Read(HttpListenerRequest request)
        {
            Call call = new Call { Path = request.Url.AbsolutePath };
            AddFields(call.Form, request.Url.Query.TrimStart('?'));
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    AddFields(call.Form, reader.ReadToEnd());
                }
            }
            return call;
        }

        private static void AddFields(Dictionary<string, string> form, string encoded)
        {
            foreach (string pair in encoded.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Unescape(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : Unescape(pair.Substring(eq + 1));
            }
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        /// <summary>
        /// The catchdata file by its path; the resource server's index and bundles; the notice pages the server list names (player.json
        /// "pages"); a call naming a controller and action (c, a) to the server
        /// list, the account server or the billing; anything else to the game endpoint its path ends with.
        /// </summary>
        public Response Route(Call call)
        {
            Log(call);
            if (call.Path.EndsWith("/catchdata.dat", StringComparison.Ordinal))
            {
                return CatchDataFile(call.Path);
            }
            Response resource = Resources.Answer(call.Path);
            if (resource != null)
            {
                return resource;
            }
            JsonNode page = Player.Seed["pages"][call.Path.TrimStart('/')];
            if (page != null)
            {
                return new Response { ContentType = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes((string)page) };
            }
            string c = call.Field("c");
            string a = call.Field("a");
            if (c == "user" && a != null)
            {
                return Accounts.Answer(a, call);
            }
            if (c == "game" && a != null)
            {
                return ServerList.Answer(a, call);
            }
            if ((c == "micasdk" || c == "sdk") && a != null)
            {
                return Endpoints.Billing(c + "/" + a, call);
            }
            return Endpoints.Answer(call);
        }

        /// <summary>
        /// The static tables of the current version as the client's download reads them: gzip of the
        /// JSON text, at .../&lt;version&gt;/catchdata.dat.
        /// </summary>
        private Response CatchDataFile(string path)
        {
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || parts[parts.Length - 2] != DataVersion)
            {
                return Response.NotFound(path);
            }
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionLevel.Optimal, true))
                {
                    byte[] json = Encoding.UTF8.GetBytes(catchDataJson);
                    gzip.Write(json, 0, json.Length);
                }
                return new Response { ContentType = "application/octet-stream", Body = output.ToArray() };
            }
        }

        private static void Log(Call call)
        {
            string what = call.Field("c") != null ? call.Field("c") + "/" + call.Field("a") : call.Path;
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + what + (call.Field("req_id") != null ? " req_id=" + call.Field("req_id") : string.Empty));
        }

        public static string ToJson(JsonNode node)
        {
            return node == null ? "null" : node.ToJsonString(JsonOptions);
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        /// <summary>
        /// Encodes a reply the way the client decodes it: the project's own AuthCode keyed by key.
        /// </summary>
        public static string Encode(JsonNode node, string key)
        {
            return AuthCode.Encode(ToJson(node), key);
        }
    }
}
