// Stand-in for the game's server: starts it on 127.0.0.1, port from GAME_SERVER_PORT (default 5000), until stopped.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = 5000;
            if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
            {
                Console.Error.WriteLine("GAME_SERVER_PORT is not a number: " + setting);
                return 1;
            }
            string dataDir = FindDataDir();
            if (dataDir == null)
            {
                Console.Error.WriteLine("data/catchdata.json not found (set GAME_DATA_DIR)");
                return 1;
            }
            Server server = new Server(dataDir, Path.Combine(AppContext.BaseDirectory, "player.json"));
            server.Start(port);
            Console.WriteLine("listening on http://127.0.0.1:" + port);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.WaitOne();
            server.Stop();
            return 0;
        }

        /// <summary>
        /// The project's data/ folder: GAME_DATA_DIR when set (as the engine stand-in reads it), else
        /// the first data/ with a catchdata.json above the working folder or the program.
        /// </summary>
        public static string FindDataDir()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (!string.IsNullOrEmpty(setting))
            {
                return Path.GetFullPath(setting);
            }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "data");
                    if (File.Exists(Path.Combine(candidate, "catchdata.json")))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }
    }
}
