// Stand-in for the game's resource server: its resource index (ResConfigData.txt beside the program) and the bundles the index lists, blank, at the address the index names (resUrl).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class ResourceServer
    {
        private readonly string index;
        private readonly string root;
        private readonly HashSet<string> bundles = new HashSet<string>();

        public ResourceServer(string indexFile)
        {
            index = File.ReadAllText(indexFile);
            JsonNode data = JsonNode.Parse(index);
            root = new Uri((string)data["resUrl"]).AbsolutePath;
            foreach (string list in new[] { "BaseAssetBundles", "JPVoiceAssetBundles", "CNVoiceAssetBundles" })
            {
                foreach (JsonNode bundle in data[list]?.AsArray() ?? new JsonArray())
                {
                    bundles.Add((string)bundle["assetBundleName"]);
                }
            }
        }

        /// <summary>
        /// The index at resUrl + "ResConfigData.txt", a listed bundle at resUrl + platform + "/" + name (blank); null for
        /// a path outside resUrl.
        /// </summary>
        public Response Answer(string path)
        {
            if (!path.StartsWith(root, StringComparison.Ordinal))
            {
                return null;
            }
            string[] rest = path.Substring(root.Length).Split('/');
            if (rest.Length == 1 && rest[0] == "ResConfigData.txt")
            {
                return Response.Text(index);
            }
            if (rest.Length == 2 && bundles.Contains(rest[1]))
            {
                return new Response { ContentType = "application/octet-stream", Body = new byte[0] };
            }
            return Response.NotFound(path);
        }
    }
}
