// Stand-in for the game's list server (c=game): the server list as ServerInfo parses it (XML) and the home banners (JSON).
using System.Text;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public class ServerList
    {
        private readonly Server server;

        public ServerList(Server server)
        {
            this.server = server;
        }

        public Response Answer(string action, Call call)
        {
            switch (action)
            {
                case "serverList": return List();
                case "bannerEvent": return Banners();
            }
            return Response.NotFound("c=game&a=" + action);
        }

        /// <summary>
        /// One &lt;server&gt; per player.json "servers" row; every address points at this server, and
        /// the first row carries the newest client version and the current data version.
        /// </summary>
        private Response List()
        {
            JsonObject seed = server.Player.Seed;
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (XmlWriter xml = XmlWriter.Create(sb, settings))
            {
                xml.WriteStartElement("servers");
                foreach (JsonNode row in seed["servers"].AsArray())
                {
                    string worldId = (string)row["world_id"];
                    string site = "http://127.0.0.1:" + server.Port;
                    xml.WriteStartElement("server");
                    xml.WriteElementString("worldId", worldId);
                    xml.WriteElementString("addr", site + "/index.php/" + worldId + "/");
                    xml.WriteElementString("name", (string)row["name"]);
                    xml.WriteElementString("recommended", (string)row["recommended"]);
                    xml.WriteElementString("condition", (string)row["condition"]);
                    xml.WriteElementString("notice_url", site + "/notice.html");
                    xml.WriteElementString("update_log_url", site + "/update_log.html");
                    xml.WriteElementString("update_start_time", "0");
                    xml.WriteElementString("update_end_time", "0");
                    xml.WriteElementString("is_check", "0");
                    xml.WriteElementString("client_version", (string)seed["client_version"]);
                    xml.WriteElementString("data_version", server.DataVersion);
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
            }
            return new Response { ContentType = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes(sb.ToString()) };
        }

        /// <summary>
        /// The banners under the keys "0", "1", ..., as ServerInfo reads them, with Err_No 100.
        /// </summary>
        private Response Banners()
        {
            JsonObject reply = new JsonObject { ["Err_No"] = 100 };
            JsonArray banners = server.Player.Seed["banners"].AsArray();
            for (int i = 0; i < banners.Count; i++)
            {
                reply[i.ToString()] = banners[i].DeepClone();
            }
            return Response.Text(Server.ToJson(reply));
        }
    }
}
