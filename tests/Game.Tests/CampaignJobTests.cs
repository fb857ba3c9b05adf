/*
 * Runs the campaign flow end to end against the shared ServerFixture: choosing a region, the stage
 * map, sortie preparation and helper hire. Each test uses its own account name, seeded through
 * Enter's callback. It opens a view with Open, drives widgets by SendMessage or direct calls, and
 * waits with Run on a condition or a fixed frame count. It then checks both client state and the
 * server account, read under Server.Accounts.Lock. Every Run returns log text, and the tests
 * append it to one string. End checks that string for "Error:" only after unloading, so a failing
 * assertion still leaves the scene and static state clean for the next test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

// Jobs 14-17: the star region and difficulty, the stage map, the sortie preparation, the helper hire.
public class CampaignJobTests : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Run stops at this bound even if its condition never holds; at 1 ms per frame that is at
    /// least 3 s of waiting.
    /// </summary>
    const int Net = 3000;   // frame bound when waiting for the server (each frame sleeps 1 ms)

    /// <summary>
    /// The setUp callback runs after the default FirstView flags are set, so a test can override
    /// them. The returned log covers the whole log-in, up to the first filled shop list.
    /// </summary>
    static string Enter(string name, Action<Server.Account> setUp = null)
    {
        FreshGates();
        string log = EnterMenu(name, a => { a.FirstView[1] = a.FirstView[2] = 1; setUp?.Invoke(a); });   // READY's and HELPER's guides seen
        UIController.Instance.PullView(ViewID.LOGINREWARD);
        return log + Run(() => PlayerData.Instance.shopList.Count > 0, Net);   // the log-in's state pushes are in
    }

    // Unloads the scene, then checks the log for the scripts' exceptions.
    static void End(string log)
    {
        Leave();
        FreshGates();
        // Props chosen in one test would otherwise still be in useDaoju when the next test opens
        // READY.
        PlayerData.Instance.useDaoju.Clear();
        Assert.DoesNotContain("Error:", log);
    }

    /// <summary>
    /// battleMode must be set before the view opens; for example, with mode 1 READY's GoGame goes
    /// through HELPER. The always-false condition makes Run spend all 45 frames.
    /// </summary>
    static string Open(ViewID id, int mode)
    {
        PlayerData.Instance.battleMode = mode;
        UIController.Instance.GotoView(id);
        return Run(() => false, 45);   // the panel loads, its opening animations and READY's plane (0.9 s)
    }

    /// <summary>
    /// Reads go under the same lock as the registrations below, since the server also uses these
    /// accounts.
    /// </summary>
    static Server.Account Account(string name) { lock (Server.Accounts.Lock) return Server.Accounts.Find(name); }
    /// <summary>
    /// First throws when nothing matches, so a missing widget fails the test here.
    /// FindObjectsOfType does not return inactive objects.
    /// </summary>
    static T Find<T>(Func<T, bool> which) where T : Component => UnityEngine.Object.FindObjectsOfType<T>().First(which);
    /// <summary>
    /// Gives "" while the tip is hidden, so a stale sprite name on a closed tip never matches.
    /// </summary>
    static string Tip() => TipController.Instance.gameObject.activeSelf ? TipController.Instance.content.spriteName : "";
    /// <summary>
    /// Counts the active pooled objects named Player_; a plane left behind by a view shows up as an
    /// extra.
    /// </summary>
    static int PlanesShown() => PathologicalGames.PoolManager.Pools["Planes"].transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name.StartsWith("Player_"));

    [Fact]
    public void RegionAndDifficultyOpenTheStageMapAndBackReturns()
    {
        string log = Enter("camp-region");
        UIController ui = UIController.Instance;
        MenuController.Instance.Mode1();
        log += Run(() => false, 60);   // the region buttons fade in at 1.5 s
        XingQuController xq = XingQuController.Instance;
        xq.ClickDifficult1();          // opens the choice
        xq.ClickDifficult2();          // picks "hard"
        Assert.Equal(1, PlayerData.difficultLevel);
        Assert.True(xq.difficult2.activeSelf && !xq.difficult1.activeSelf);
        Find<XingQuButton>(b => b.which == 0).SendMessage("OnClick");
        log += Run(() => false, 30);
        Assert.Equal(ViewID.GATE, ui.curViewID);
        Assert.Equal(0, PlayerData.Instance.battleMode);
        // A fresh account has no stars, so hard mode's map opens at "0/60".
        Assert.Equal("0/60", Find<GateController>(g => true).stars.text);
        Find<GateController>(g => true).Back();
        log += Run(() => false, 60);
        Assert.Equal(ViewID.XINGQU, ui.curViewID);
        xq.HideButton();               // faded region buttons take no click
        log += Run(() => false, 40);
        Find<XingQuButton>(b => b.which == 1).SendMessage("OnClick");
        Assert.Equal(1, PlayerData.Instance.bigGateId);
        xq.Back();
        log += Run(() => false, 5);
        Assert.Equal(ViewID.MENU, ui.curViewID);
        Assert.True(ui.panel_menu.activeSelf);
        Assert.Equal(-1, PlayerData.Instance.battleMode);
        // difficultLevel is static and outlives this test, so it is set back to normal here.
        PlayerData.difficultLevel = 0;
        End(log);
    }

    [Fact]
    public void StageMapShowsStarsLocksAndForceUnlocksAStage()
    {
        // The stars total 3 + 2 = 5. Stage 1-5 has a record with no stars, and 1-3 and 1-4 have no
        // record.
        string log = Enter("camp-gate", a => { a.Gates["1-1"] = new Server.Gate { Stars = 3 }; a.Gates["1-2"] = new Server.Gate { Stars = 2 }; a.Gates["1-5"] = new Server.Gate(); });
        log += Open(ViewID.GATE, 0);
        GateController gate = Find<GateController>(g => true);
        Assert.Equal("5/60", gate.stars.text);
        Func<string, GateButton> stage = n => gate.GetComponentsInChildren<GateButton>().First(b => b.num == n);
        stage("1-5").SendMessage("OnClick");
        Assert.Equal("3/3", gate.gateInfo.remain.text);      // the boss stage's own tries, from the server
        // A stage opens when the one before it has stars: 1-2 has 2, so 1-3 is open, while 1-3 has
        // none, so 1-4 stays locked.
        Assert.False(stage("1-3").isLock);                    // the stage before it has stars
        Assert.True(stage("1-4").isLock && stage("1-4").lockSprite.activeSelf);
        stage("1-4").SendMessage("OnClick");
        GateInfo info = gate.gateInfo;
        Assert.True(info.gameObject.activeSelf && info.unlockBn.activeSelf && !info.goBn.activeSelf);
        info.ForceUnlock();
        // The unlock waits for the server's answer; goBn appears only once it is in.
        log += Run(() => info.goBn.activeSelf, Net);
        Assert.False(stage("1-4").lockSprite.activeSelf);
        Assert.Equal(1, Account("camp-gate").Gates["1-4"].ForceUnlock);
        Assert.Equal(150, Account("camp-gate").Gem);
        info.Go();
        log += Run(() => false, 10);
        Assert.Equal(ViewID.READY, UIController.Instance.curViewID);
        // Go from stage 1-4 carries its number into smallGateId before READY opens.
        Assert.Equal(4, PlayerData.Instance.smallGateId);
        End(log);
    }

    [Fact]
    public void ForceUnlockWithoutGemsShowsTheBuyTip()
    {
        // A fresh account has no stars on 1-1, so 1-2 is locked, and 10 gems cannot pay for its
        // unlock.
        string log = Enter("camp-gate-poor", a => a.Gem = 10);
        log += Open(ViewID.GATE, 0);
        GateButton stage = Find<GateButton>(b => b.num == "1-2");
        stage.SendMessage("OnClick");
        Find<GateController>(g => true).gateInfo.ForceUnlock();
        log += Run(() => Tip() == "tip33", Net);
        Assert.Equal("tip33", Tip());
        // The failed unlock leaves the stage locked on the client as well.
        Assert.True(stage.isLock);
        End(log);
    }

    [Fact]
    public void SortiePicksAssistantBuysAPropAndStartsTheStage()
    {
        // Assistants 1 and 3 are owned and 1 is current, so one head's drag lands on 3.
        string log = Enter("camp-ready", a => { a.Assistants[1] = 1; a.Assistants[3] = 1; a.Assistant = 1; });
        log += Open(ViewID.READY, 0);
        ReadyController ready = ReadyController.Instance;
        GameObject pan = ready.dragPan.gameObject;
        pan.SendMessage("OnPress", true);
        pan.SendMessage("OnDrag", new Vector2(-90, 0));       // one head on: the second assistant owned
        pan.SendMessage("OnPress", false);
        ready.Press2();                                        // the power prop, dragged onto its slot
        CustomDragItem prop = Find<CustomDragItem>(d => d.name == "choose2");
        prop.SendMessage("OnDragStart");
        prop.SendMessage("OnDrag", new Vector2(0, 80));
        prop.SendMessage("OnDragEnd");
        log += Run(() => ready.daoju2.activeSelf, Net);
        // The dragged prop is recorded as 12. Its 40 gold comes off the account's 10000, which is
        // also the starting money in the hire test.
        Assert.Contains(12, PlayerData.Instance.useDaoju);
        Assert.Equal(3, Account("camp-ready").Assistant);
        Assert.Equal(10000 - 40, Account("camp-ready").Money);
        ready.GoGame();
        log += Run(() => Application.loadedLevelName == "Main", Net);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal(55, Account("camp-ready").Tili);
        End(log);
    }

    [Fact]
    public void LeavingTheSortieBeforeItsPlaneShowsLeavesNoPlane()
    {
        // Back is pressed before READY's delayed plane appears, and the 45 frames run past that
        // delay; no plane may show afterwards.
        string log = Enter("camp-leave");
        PlayerData.Instance.battleMode = 0;
        UIController.Instance.GotoView(ViewID.READY);
        log += Run(() => false, 3);                            // the panel is in; its plane comes at 0.9 s
        ReadyController.Instance.Back();
        log += Run(() => false, 45);
        Assert.Equal(ViewID.GATE, UIController.Instance.curViewID);
        Assert.Equal(0, PlanesShown());
        End(log);
    }

    [Fact]
    public void QuickSwipesOnTheSortieLeaveOnePlaneShown()
    {
        string log = Enter("camp-swipe");
        log += Open(ViewID.READY, 0);
        ReadyController ready = ReadyController.Instance;
        ready.RightPlane();
        // Two swipes in a row must still end on one index with only one plane visible.
        ready.RightPlane();                                    // before the second plane has slid in
        log += Run(() => false, 60);
        Assert.Equal(2, PlayerData.Instance.curPlane);
        Assert.Equal(1, PlanesShown());
        End(log);
    }

    [Fact]
    public void UnownedPlaneIsBoughtWithGemsOrThroughBillingUnpaid()
    {
        string log = Enter("camp-buy", a => a.Gem = 500);
        // Trial counts live on the device, so they are zeroed here rather than through the server
        // account.
        PlayerData.Instance.SetCanGameCount(1, 0);                 // trials are kept on the device
        PlayerData.Instance.SetCanGameCount(2, 0);
        log += Open(ViewID.READY, 0);
        ReadyController ready = ReadyController.Instance;
        ready.RightPlane();                                    // plane 2: not owned, no trial
        log += Run(() => false, 20);
        Assert.Equal("buy", ready.startBn.spriteName);
        ready.GoGame();
        Assert.True(ready.buyConfirm.gameObject.activeSelf);
        Assert.Equal("400", ready.buyConfirm.price.text);
        ready.buyConfirm.ClickYes();
        // The 400-gem price leaves 500 - 400 = 100, and the start button turns to "start" once the
        // purchase is confirmed.
        log += Run(() => ready.startBn.spriteName == "start", Net);
        Assert.Equal(1, PlayerData.Instance.GetPlane(1));
        Assert.Equal(100, Account("camp-buy").Gem);
        ready.RightPlane();                                    // plane 3 is paid with money: billing answers unpaid
        log += Run(() => false, 20);
        ready.GoGame();
        ready.buyConfirm.ClickYes();
        log += Run(() => false, 30);
        // An unpaid billing answer keeps the "buy" button and gives the server account no plane 3.
        Assert.Equal("buy", ready.startBn.spriteName);
        Assert.False(Account("camp-buy").Planes.ContainsKey(3));
        End(log);
    }

    [Fact]
    public void TrialPlaneSpendsATrialWhenTheStageStarts()
    {
        string log = Enter("camp-trial");
        PlayerData.Instance.SetCanGameCount(5, 1);
        log += Open(ViewID.READY, 0);
        ReadyController ready = ReadyController.Instance;
        ready.LeftPlane();                                     // from the first plane round to the last
        log += Run(() => false, 20);
        Assert.Equal(5, PlayerData.Instance.curPlane);
        Assert.Equal("shiwan", ready.startBn.spriteName);
        Assert.Equal("1", ready.shiwanLabel.text);
        ready.GoGame();
        // The trial is spent at once by GoGame, before the stage scene has loaded.
        Assert.Equal(0, PlayerData.Instance.GetCanGameCount(5));
        log += Run(() => Application.loadedLevelName == "Main", Net);
        Assert.Equal("Main", Application.loadedLevelName);
        End(log);
    }

    [Fact]
    public void PropsCostTheirPriceLessForVipAndRushIsOffInStages()
    {
        string log = Enter("camp-props", a => { a.Money = 200; a.Rmb = 100; });   // VIP 3: a quarter off
        log += Open(ViewID.READY, 0);
        ReadyController ready = ReadyController.Instance;
        // The prop in slot 3 cannot be picked in a campaign stage: its collider is off.
        Assert.False(ready.chooseDaojuSp[3].GetComponentInParent<BoxCollider>().enabled);
        ready.Press3();                                        // revive: 2 * 161 * 0.75 gold, more than 200
        // 2 * 161 * 0.75 = 241.5 gold is more than the 200 held, so only the tip shows and nothing
        // is bought.
        ready.Daoju(3);
        Assert.Equal("tip4", Tip());
        ready.Press1();                                        // a random prop: 40 * 0.75 gold
        ready.Daoju(1);
        log += Run(() => ready.daoju1.activeSelf, Net);
        Assert.InRange(PlayerData.Instance.useDaoju.Single(), 1, 11);
        // 40 * 0.75 = 30 gold, leaving 170; the prop itself is drawn at random from 1 to 11.
        Assert.Equal(200 - 30, Account("camp-props").Money);
        End(log);
    }

    [Fact]
    public void HelperIsHiredForGoldAndTheRunStarts()
    {
        Server.Account friend;
        // The friend is registered under the lock before Enter, so the new account's friend list
        // can name it.
        lock (Server.Accounts.Lock) friend = Server.Accounts.Register("camp-friend", "x");
        string log = Enter("camp-hire", a => a.Friends.Add(friend.Id));
        log += Open(ViewID.READY, 1);
        ReadyController.Instance.GoGame();                     // a YQ run goes through HELPER
        log += Run(() => false, 10);
        HelperController helper = HelperController.Instance;
        // Both the friend and the stranger lists must arrive before an item is picked; the two
        // extra frames let the new items start.
        log += Run(() => helper.friendGrid.transform.childCount > 0 && helper.strangerGrid.transform.childCount > 0, Net);
        log += Run(() => false, 2);                            // the new items start
        HelperItem item = helper.friendGrid.GetComponentInChildren<HelperItem>();
        Assert.Equal("camp-friend", item.name.text);
        item.costbn.SendMessage("OnClick");
        log += Run(() => helper.curHelper.gameObject.activeSelf, Net);
        Assert.Equal(friend.Id, PlayerData.Instance.helperId);
        Assert.Equal("camp-friend", helper.curHelper.name.text);
        helper.GoGame();
        log += Run(() => Application.loadedLevelName == "Main", Net);
        Assert.Equal("Main", Application.loadedLevelName);
        // The fee is the item's shown cost, taken from the default 10000.
        Assert.Equal(10000 - (int)item.cost, Account("camp-hire").Money);
        End(log);
    }

    [Fact]
    public void AFarStrongerHelperCostsTheMost()
    {
        Server.Account strong;
        lock (Server.Accounts.Lock) { strong = Server.Accounts.Register("camp-strong", "x"); strong.Power = 100000; }
        string log = Enter("camp-costly", a => a.Friends.Add(strong.Id));
        log += Open(ViewID.HELPER, 1);
        HelperController helper = HelperController.Instance;
        log += Run(() => helper.friendGrid.transform.childCount > 0, Net);
        log += Run(() => false, 2);
        HelperItem item = helper.friendGrid.GetComponentInChildren<HelperItem>();
        Assert.Equal("camp-strong", item.name.text);
        // The formula comes to 468.51, and the asserted 468 shows that the fraction is dropped.
        Assert.Equal(468u, item.cost);                         // the pressure at its cap of 1.2: ((0.005 + 1.2) * 4 + 1) * (1 + 120 + 40) / 2
        End(log);
    }

    [Fact]
    public void TooLittleGoldForAHelperShowsItsTipAndAnXlRunStartsWithout()
    {
        // Registering one more account keeps the stranger list from being empty.
        lock (Server.Accounts.Lock) Server.Accounts.Register("camp-stranger", "x");   // at least one stranger
        string log = Enter("camp-poor", a => a.Money = 50);
        log += Open(ViewID.HELPER, 2);
        HelperController helper = HelperController.Instance;
        log += Run(() => helper.strangerGrid.transform.childCount > 0, Net);
        helper.tab2.SendMessage("OnClick");
        log += Run(() => false, 2);                            // the strangers' items start once shown
        Assert.True(helper.strangerScrollView.gameObject.activeSelf);
        // At level 1 every stranger costs more than the 50 gold held, so whichever item comes
        // first fails the same way.
        HelperItem item = helper.strangerGrid.GetComponentInChildren<HelperItem>();   // any costs more than 50 at level 1
        item.costbn.SendMessage("OnClick");
        Assert.Equal("tip32", Tip());
        log += Run(() => false, 20);
        Assert.Equal(0u, PlayerData.Instance.helperId);
        helper.GoGame();
        log += Run(() => Application.loadedLevelName == "Main", Net);
        Assert.Equal("Main", Application.loadedLevelName);
        // The XL run starts with helperId still 0, and the account's 50 gold is untouched.
        Assert.Equal(50, Account("camp-poor").Money);
        End(log);
    }
}
