using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class StartTests : IClassFixture<ServerFixture>
{
    // Runs frames until done() or the limit, with the log captured; the scripts' exceptions show in it as "Error:" lines.
    static string Run(Func<bool> done, int frames)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { for (int i = 0; i < frames && !done(); i++) { FrameLoop.Step(); Thread.Sleep(1); } }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    // Unloads the scene (OnDestroy takes the scripts off FJSocket2's events) before the next test.
    static void Leave()
    {
        FrameLoop.RegisterScene("Empty", () => { });
        Application.LoadLevel("Empty");
        FrameLoop.Step();
    }

    // A new account on the server stand-in, logged in through FJSocket2, which fills PlayerData from the server's answers.
    static void LogIn(string name)
    {
        using (var http = new HttpClient())
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["arg"] = "1", ["username"] = name, ["password"] = "xs123456" });
            http.PostAsync($"http://127.0.0.1:{Server.ServerHost.HttpPort}/center/register.php", form).Result.EnsureSuccessStatusCode();
        }
        var clock = Stopwatch.StartNew();
        while (FJSocket2.Instance.isConnection() && FJSocket2.Instance.serverPort != Server.ServerHost.TcpPort && clock.ElapsedMilliseconds < 3000)
            Thread.Sleep(10);   // a connection to an earlier test's server closes when that server stops
        FJSocket2.Instance.serverIp = "127.0.0.1";
        FJSocket2.Instance.serverPort = Server.ServerHost.TcpPort;
        bool info = false;
        FJSocket2.PlayerInfo onInfo = () => info = true;
        FJSocket2.Instance.onPlayerInfo += onInfo;
        FJSocket2.Instance.SendLogin(name, "xs123456");
        while (!info && clock.ElapsedMilliseconds < 8000) Thread.Sleep(10);
        FJSocket2.Instance.onPlayerInfo -= onInfo;
        Assert.True(info);
    }

    [Fact]
    public void TheStartGoesFromLoadToLogin()
    {
        FrameLoop.Reset();
        SceneLoading.TargetSence = "Login";   // as when the game starts (earlier tests loaded other scenes)
        typeof(SceneLoading).GetField("firstLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Scenes.Register();
        Application.LoadLevel("Load");
        string log = Run(() => Application.loadedLevelName == "Login", 400);
        Assert.Equal("Login", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Billing").GetComponent<BillingResult>());
        FrameLoop.Step();
        Assert.NotNull(LoginController.Instance);
        Assert.DoesNotContain("Error:", log);
        Leave();
    }

    [Fact]
    public void TheMenuOpensEachPanelForALoggedInPlayer()
    {
        FrameLoop.Reset();
        PlayerData.Instance = new PlayerData();
        LogIn("start-menu");
        PlayerData.Instance.mGuideNo = PlayerData.guideLength;
        Scenes.Register();
        Application.LoadLevel("Menu");
        string log = Run(() => false, 10);
        UIController ui = UIController.Instance;
        Func<int> open = () => ui.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name.StartsWith("Panel_"));
        Assert.Equal(1, open());           // a new day: the daily reward comes up first
        ui.PullView(ViewID.LOGINREWARD);
        foreach (ViewID id in new[] { ViewID.XINGQU, ViewID.GATE, ViewID.READY, ViewID.HELPER, ViewID.YUEQIAN, ViewID.ZHANSHU,
            ViewID.GENIUS, ViewID.EQUIPUPGRADE, ViewID.ASSISTANT, ViewID.SOCIAL, ViewID.ACTIVITY })
        {
            ui.GotoView(id);
            log += Run(() => false, 60);   // the panel's opening animations
            Assert.Equal(1, open());       // this one shown, the one before hidden
        }
        ui.GotoView(ViewID.MENU);
        foreach (ViewID id in new[] { ViewID.LOGINREWARD, ViewID.PLAYERINFO, ViewID.SHOP })
        {
            ui.PushView(id);
            log += Run(() => false, 30);
            ui.PullView(id);
        }
        log += Run(() => false, 10);
        Assert.Equal(0, open());
        Assert.True(ui.panel_menu.activeSelf);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void TheBattleOfStageOneOneSpawnsItsFirstEnemies()
    {
        FrameLoop.Reset();
        PlayerData pd = PlayerData.Instance = new PlayerData();
        pd.mGuideNo = PlayerData.guideLength;
        pd.playerLevel = 1; pd.equip1Lv = pd.equip2Lv = pd.equip3Lv = 1;
        pd.battleMode = 0; pd.bigGateId = 1; pd.smallGateId = 1;
        Scenes.Register();
        Application.LoadLevel("Main");
        string log = Run(() => GameControl.instance && GameControl.instance.enemyList.Count > 0, 30 * 3);   // the first group comes at 1 s
        Assert.NotNull(GameControl.instance.enemyList[0].GetComponent<Enemy>());
        log += Run(() => false, 30 * 20);
        Assert.True(GameControl.instance.destroyPlaneCount > 0);                        // shot down by the plane
        Leave();
        Assert.DoesNotContain("Error:", log);
    }
}
