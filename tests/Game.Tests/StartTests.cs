/*
 * Start-up tests: the Update scene fetching the resource pack from the centre, the Menu opening
 * each panel, and the first battle of stage 1-1. Each test resets FrameLoop, registers the scenes,
 * loads one scene directly and steps frames with TestWorld.Run, asserting on the scene reached,
 * the panels shown and the captured log.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The centre on 8008 (CentreFixture): the start fetches the resource pack from it.
public class StartTests : IClassFixture<CentreFixture>
{
    [Fact]
    public void TheStartFetchesThePackThenGoesThroughLoadToLogin()
    {
        FrameLoop.Reset();
        SceneLoading.TargetScene = "Login";   // as when the game starts (earlier tests loaded other scenes)
        // firstLoad is private and static, so it is set through reflection to make the loader act
        // as on the game's first run.
        typeof(SceneLoading).GetField("firstLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Scenes.Register();
        Application.LoadLevel("Update");
        string log = TestWorld.Run(() => Application.loadedLevelName == "Login", 1000);
        Assert.Equal("Login", Application.loadedLevelName);
        Assert.Contains("Scene Update\n", log);
        Assert.Contains("Length = 40\n", log);   // the pack's "text" asset: a header byte and the inner bundle
        // The pack arrives before Load, and Load runs before Login.
        Assert.True(log.IndexOf("Length = 40") < log.IndexOf("Scene Load") && log.IndexOf("Scene Load") < log.IndexOf("Scene Login"));
        Assert.NotNull(GameObject.Find("Billing").GetComponent<BillingResult>());
        // One more frame runs the Login scene's scripts, which set LoginController.Instance.
        FrameLoop.Step();
        Assert.NotNull(LoginController.Instance);
        Assert.DoesNotContain("Error:", log);
        TestWorld.Leave();
    }

    [Fact]
    public void TheMenuOpensEachPanelForALoggedInPlayer()
    {
        FrameLoop.Reset();
        PlayerData.Instance = new PlayerData();
        TestWorld.LogIn("start-menu");
        PlayerData.Instance.mGuideNo = PlayerData.guideLength;
        Scenes.Register();
        Application.LoadLevel("Menu");
        string log = TestWorld.Run(() => false, 10);
        UIController ui = UIController.Instance;
        // Counts the active children of the UI root whose names begin with "Panel_".
        Func<int> open = () => ui.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name.StartsWith("Panel_"));
        Assert.Equal(1, open());           // a new day: the daily reward comes up first
        ui.PullView(ViewID.LOGINREWARD);
        foreach (ViewID id in new[] { ViewID.XINGQU, ViewID.GATE, ViewID.READY, ViewID.HELPER, ViewID.YUEQIAN, ViewID.ZHANSHU,
            ViewID.GENIUS, ViewID.EQUIPUPGRADE, ViewID.ASSISTANT, ViewID.SOCIAL, ViewID.ACTIVITY })
        {
            ui.GotoView(id);
            log += TestWorld.Run(() => false, 60);   // the panel's opening animations
            // Exactly one panel is shown after each switch.
            Assert.Equal(1, open());       // this one shown, the one before hidden
        }
        ui.GotoView(ViewID.MENU);
        foreach (ViewID id in new[] { ViewID.LOGINREWARD, ViewID.PLAYERINFO, ViewID.SHOP })
        {
            // Pushed views are pulled again, so none stays open after the loop.
            ui.PushView(id);
            log += TestWorld.Run(() => false, 30);
            ui.PullView(id);
        }
        log += TestWorld.Run(() => false, 10);
        // With every pushed view pulled, only the menu remains shown.
        Assert.Equal(0, open());
        Assert.True(ui.panel_menu.activeSelf);
        TestWorld.Leave();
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
        // At 30 frames a second, 90 frames allow three seconds for the first group.
        string log = TestWorld.Run(() => GameControl.instance && GameControl.instance.enemyList.Count > 0, 30 * 3);   // the first group comes at 1 s
        Assert.NotNull(GameControl.instance.enemyList[0].GetComponent<Enemy>());
        log += TestWorld.Run(() => false, 30 * 20);
        Assert.True(GameControl.instance.destroyPlaneCount > 0);                        // shot down by the plane
        TestWorld.Leave();
        Assert.DoesNotContain("Error:", log);
    }
}
