using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// Shared steps of the job tests: a player logged in to the in-process server (ServerFixture), the Menu scene, frames until a condition.
public static class TestWorld
{
    // Each test runs on a thread-pool thread and holds it while it steps frames; FJSocket2's answers and the server stand-in's
    // work come on pool threads too. With the pool's usual floor (one thread a core) a 2-core machine held them back for up to a
    // second, past the tests' bounds; a higher floor lets the pool start them at once.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void RoomForTheSocket() => ThreadPool.SetMinThreads(16, 16);

    // Runs frames until done() or the limit, with the log captured; the scripts' exceptions show in it as "Error:" lines.
    public static string Run(Func<bool> done, int frames)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        TextWriter synced = TextWriter.Synchronized(log);   // the socket thread may still write through it after the swap back
        Console.SetOut(synced);
        // Sleep(1) yields between frames so the pool threads answering for the socket and the
        // server can run.
        try { for (int i = 0; i < frames && !done(); i++) { FrameLoop.Step(); Thread.Sleep(1); } }
        finally { Console.SetOut(console); }
        lock (synced) return log.ToString();   // the synchronized writer locks itself
    }

    // A new account on the server stand-in (its state first set by setUp), logged in through FJSocket2, which fills PlayerData.
    public static void LogIn(string name, Action<Server.Account> setUp = null)
    {
        using (var http = new HttpClient())
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["arg"] = "1", ["username"] = name, ["password"] = "xs123456" });
            http.PostAsync($"http://127.0.0.1:{Server.ServerHost.HttpPort}/center/register.php", form).Result.EnsureSuccessStatusCode();
        }
        // Server threads use the accounts too, so setUp runs under their lock.
        if (setUp != null) lock (Server.Accounts.Lock) setUp(Server.Accounts.Find(name));
        // One clock serves both waits: up to 3 s for the old connection, then the login has until
        // 8 s in total, e.g. 5 s after a full first wait.
        var clock = Stopwatch.StartNew();
        while (FJSocket2.Instance.isConnection() && FJSocket2.Instance.serverPort != Server.ServerHost.TcpPort && clock.ElapsedMilliseconds < 3000)
            Thread.Sleep(10);   // a connection to an earlier test's server closes when that server stops
        FJSocket2.Instance.serverIp = "127.0.0.1";
        FJSocket2.Instance.serverPort = Server.ServerHost.TcpPort;
        bool info = false;
        // The handler is kept in a variable so the same delegate can be taken off the event after
        // the wait.
        FJSocket2.PlayerInfo onInfo = () => info = true;
        FJSocket2.Instance.onPlayerInfo += onInfo;
        FJSocket2.Instance.SendLogin(name, "xs123456");
        while (!info && clock.ElapsedMilliseconds < 8000) Thread.Sleep(10);
        FJSocket2.Instance.onPlayerInfo -= onInfo;
        Assert.True(info);
    }

    // A new player past the tutorial, logged in, brought to the Menu scene through Load (which makes "Billing" on its first run, as
    // when the game starts), after the menu's first frames; returns the log.
    public static string EnterMenu(string name, Action<Server.Account> setUp = null)
    {
        Leave();   // an earlier test that failed midway left its scene (and its scripts on FJSocket2's events)
        FrameLoop.Reset();
        PlayerData.Instance = new PlayerData();
        LogIn(name, setUp);
        PlayerData.Instance.mGuideNo = PlayerData.guideLength;
        Scenes.Register();
        // This is the same static flag as in StartTests: Load's first-run path makes "Billing".
        typeof(SceneLoading).GetField("firstLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        SceneLoading.TargetScene = "Menu";
        Application.LoadLevel("Load");
        // Load gets at most 400 frames to reach Menu.
        string log = Run(() => Application.loadedLevelName == "Menu", 400);
        Assert.Equal("Menu", Application.loadedLevelName);
        return log + Run(() => false, 10);
    }

    // GateData keeps the stages' stars, locks and guide flags in a static table: a test that relies on them starts from the data file.
    public static void FreshGates() => typeof(GateData).GetField("dic", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    // Unloads the scene (OnDestroy takes the scripts off FJSocket2's events) before the next test.
    public static void Leave()
    {
        // Loading a registered empty scene unloads the current one, and the step below lets the
        // load take effect.
        FrameLoop.RegisterScene("Empty", () => { });
        Application.LoadLevel("Empty");
        FrameLoop.Step();
    }
}
