using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as the README does (the server stand-in on 127.0.0.1, the start's scenes) and plays typed lines.
public static class Harness
{
    static readonly string Root = FindRoot();
    static Process server;

    // The last server stand-in stops with the test run.
    static Harness()
    {
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (server != null && !server.HasExited) server.Kill(); };
    }

    /// <summary>A fresh server with its seeded player, a fresh data folder, and the client in the scene HotUpdate (or the
    /// scene named, as the start's argument opens it).</summary>
    public static void Start(string scene = "HotUpdate")
    {
        if (server != null && !server.HasExited) server.Kill();
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"), "data");
        Copy(Path.Combine(Root, "data"), data);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
        int port = FreePort();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        string config = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(Root, "stubs/GameServer/bin", config, "net10.0/GameServer.dll"));
        start.Environment["GAME_SERVER_PORT"] = port.ToString();
        start.RedirectStandardOutput = start.RedirectStandardError = true;
        server = Process.Start(start);
        server.ErrorDataReceived += (s, e) => { };
        server.BeginErrorReadLine();
        Assert.Contains("listening", server.StandardOutput.ReadLine());

        ConnectionController.queueRequest.Clear();
        ConnectionController.existsRequest = false;
        // A top bar of the last test's scene (Reset sends it no OnDestroy) leaves the resource event.
        CommonTopController.RefershResourceEvent = null;
        // What the last test left that a fresh program starts without: its tutorial battle's id (which keeps any other
        // simulator of the scene Battle away), the mission it chose (which a battle reads its echelon by) and the stories'
        // replay setting.
        BattleSimulatorController.tutorialBattleId = -1000;
        GameData.currentSelectedMissionInfo = null;
        ConfigData.playReplay = false;
        Restart(scene);
    }

    /// <summary>The client started again on the same data folder, as a new program (without the last one's resource
    /// index and bundles), in the scene HotUpdate or the scene named.</summary>
    public static void Restart(string scene = "HotUpdate")
    {
        ResManager.DataClear();
        // The last scene is unloaded first, as the engine unloads it (Reset drops its objects without their OnDestroy,
        // which would leave the map's and battle's static event listeners behind).
        EngineHost.LoadScene(string.Empty);
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(scene);
    }

    /// <summary>Plays the lines; returns what they printed.</summary>
    public static string Play(params string[] lines)
    {
        TextWriter console = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        try { foreach (string line in lines) Program.Execute(line); }
        finally { System.Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>What the game logged (to standard error) while the lines ran.</summary>
    public static string Logged(params string[] lines)
    {
        TextWriter error = System.Console.Error;
        StringWriter log = new StringWriter();
        System.Console.SetError(log);
        try { Play(lines); }
        finally { System.Console.SetError(error); }
        return log.ToString();
    }

    /// <summary>Runs frames until done holds, at most max of them; whether it holds.</summary>
    public static bool RunUntil(Func<bool> done, int max)
    {
        for (int i = 0; i < max && !done(); i++) EngineHost.Step();
        return done();
    }

    /// <summary>The text of the Text at the path.</summary>
    public static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>From the start to Home, signed in as the server stand-in's player.</summary>
    public static string SignIn()
    {
        Start();
        return Play("wait 60",
            "type Login/Login/InputAccount commander", "type Login/Login/InputPassword commander", "click Login/Login/LoginButton", "wait 30",
            "click Login/EnterGame/EnterButton", "wait 150");
    }

    /// <summary>The path of the holder of the gun in the character list at listPath, as typed lines name it (Name#N in the
    /// list's order).</summary>
    public static string CharacterHolder(string listPath, long gunId)
    {
        const string name = "CharacterListLabelHolder(Clone)";
        Transform[] holders = GameObject.Find(listPath).GetComponent<CommonCharacterListController>().transformItems.Cast<Transform>()
            .Where(t => t.name == name).ToArray();
        int n = Array.FindIndex(holders, t => t.GetComponent<CommonCharacterListLabelHolderController>().gun.id == gunId) + 1;
        Assert.True(n > 0, "no holder of gun " + gunId + " in " + listPath);
        return listPath + "/transformItems/" + name + "#" + n;
    }

    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from))
            if (Path.GetFileName(dir) != "Persistent") Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    static string FindRoot()
    {
        DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(d.FullName, "stubs"))) d = d.Parent;
        return d.FullName;
    }
}
