// Stand-in for UnityEngine.WWW (Unity engine): real HTTP GET/POST (every http(s) address goes to GAME_SERVER_URL when set; other hosts are refused) and file:// reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests time out after 30 seconds and then end with the error "Request timeout";
        /// Unity's WWW sets no time limit of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<Task> pending = new List<Task>();

        readonly string requestUrl;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool finished;
        byte[] result = new byte[0];
        string err;
        AssetBundle bundle;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            requestUrl = url;
            if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                string target;
                string refusal = Route(url, out target);
                if (refusal != null) { err = refusal; finished = true; return; }
                Task t = Task.Run(() => Fetch(target, form));
                lock (pending) pending.Add(t);
            }
            else ReadFile(url);
        }

        // Points an http(s) address at GAME_SERVER_URL (scheme, host, port), keeping path and query; without the setting only loopback is allowed.
        internal static string Route(string url, out string target)
        {
            target = null;
            Uri u;
            if (!Uri.TryCreate(url, UriKind.Absolute, out u)) return "Malformed URL: " + url;
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (!string.IsNullOrEmpty(server)) { target = server.TrimEnd('/') + u.PathAndQuery; return null; }
            if (u.IsLoopback) { target = url; return null; }
            return "Cannot connect to destination host (GAME_SERVER_URL is not set)";
        }

        async Task Fetch(string target, WWWForm form)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
                if (form != null)
                {
                    ByteArrayContent body = new ByteArrayContent(form.data);
                    foreach (KeyValuePair<string, string> h in form.headers) body.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    request.Content = body;
                }
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                {
                    result = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                err = e is TaskCanceledException && !cancel.IsCancellationRequested ? "Request timeout" : e.Message;
            }
            finally
            {
                finished = true;
            }
        }

        void ReadFile(string url)
        {
            string path = url ?? "";
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = path.Substring(7);
            if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);
            try { result = File.ReadAllBytes(Uri.UnescapeDataString(path)); }
            catch (Exception e) { err = "Couldn't open file " + path + ": " + e.Message; }
            finished = true;
        }

        // The frame loop waits for requests in flight (up to the limit), so a reply comes within a frame or two.
        internal static void WaitForPending(int milliseconds)
        {
            Task[] tasks;
            lock (pending)
            {
                pending.RemoveAll(t => t.IsCompleted);
                tasks = pending.ToArray();
            }
            if (tasks.Length == 0) return;
            try { Task.WaitAll(tasks, milliseconds); }
            catch (AggregateException) { }
        }

        public string url { get { return requestUrl; } }
        public bool isDone { get { return finished; } }
        /// <summary>
        /// Progress jumps from 0 straight to 1 when the request ends, unlike Unity, where it rises
        /// as the download comes in.
        /// </summary>
        public float progress { get { return finished ? 1f : 0f; } }
        public override bool keepWaiting { get { return !finished; } }
        public string error { get { return finished ? err : null; } }
        public byte[] bytes { get { return finished ? result : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        /// <summary>
        /// Each read gives a new 1 by 1 texture, named from the address, whatever bytes came back;
        /// Unity instead decodes the downloaded image into the texture.
        /// </summary>
        public Texture2D texture { get { Texture2D t = new Texture2D(1, 1); t.name = Path.GetFileNameWithoutExtension(requestUrl ?? ""); return t; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!finished || err != null) return null;
                if (bundle == null) bundle = new AssetBundle(Path.GetFileNameWithoutExtension(requestUrl.Split('?')[0]), result, null);
                return bundle;
            }
        }

        public void Dispose() { if (!finished) cancel.Cancel(); }
    }
}
