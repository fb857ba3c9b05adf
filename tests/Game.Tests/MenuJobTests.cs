/*
 * Drives the menu scene through the shared test world against a server fixture. Each test calls
 * controller methods directly, as a button or the frame loop would, then checks the open panels,
 * tip sprites, PlayerData and the server's account record. Tests enter for their own account name
 * and add each Run's returned log to a string; most end by asserting that string holds no
 * "Error:". Helpers below share the longer sequences: opening boxes, opening the profile, entering
 * at a tutorial step, fighting a tutorial battle and returning from a battle. GateData guide flags
 * and static guide switches are written directly, and tests that change them reset them in finally
 * blocks or with FreshGates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

// Jobs 7-13: the menu hub, the daily reward, the boxes, stamina, the profile and VIP, the AI upgrade and the tutorial guides.
public class MenuJobTests : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Returns the first active direct child of the UI root whose name starts with "Panel_", which
    /// is the panel over the menu, or null when none is shown. Tests read its name and also use the
    /// null result to confirm the menu stands alone.
    /// </summary>
    static Transform Shown(UIController ui) =>
        ui.transform.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf && t.name.StartsWith("Panel_"));

    // Frames until done(), noting the reward popups ("金币 x1000") that show meanwhile.
    static string RunSeeing(HashSet<string> popups, Func<bool> done, int frames) => Run(() =>
    {
        // Popups fade and are destroyed, so their texts are sampled on every frame. Because the
        // set drops repeats, a reward text shown on several frames or twice is counted once.
        foreach (HelpReward h in UnityEngine.Object.FindObjectsOfType<HelpReward>()) popups.Add(h.count.text);
        return done();
    }, frames);

    [Fact]
    public void MenuButtonsOpenTheirPanelsAndBackReturns()
    {
        // On a new day the menu opens over the login-reward panel. PullView takes it away so the
        // loop below starts from the bare menu.
        string log = EnterMenu("hub-panels");
        UIController ui = UIController.Instance;
        MenuController menu = MenuController.Instance;
        Assert.Equal("Panel_loginreward(Clone)", Shown(ui).name);   // ShowDayReward, on a new day
        ui.PullView(ViewID.LOGINREWARD);
        // Each opener gets 40 frames to bring its panel in. The panel is then sent "Back", and the
        // menu must be the current view again with no Panel_ child still active.
        foreach (Action open in new Action[] { menu.Mode1, menu.Mode2, menu.Social, menu.Zhanshu, menu.Notice })
        {
            GateData.GetData("1-6").guideFlag = GateData.GetData("1-11").guideFlag = 2;   // YQ and activities unlocked
            open();
            log += Run(() => false, 40);
            Assert.False(ui.panel_menu.activeSelf);
            // SendMessage calls Back by name on whatever controller the panel carries, so one line
            // serves all five panels.
            Shown(ui).gameObject.SendMessage("Back");
            log += Run(() => false, 5);
            Assert.Equal(ViewID.MENU, ui.curViewID);
            Assert.True(ui.panel_menu.activeSelf);
            Assert.Null(Shown(ui));
        }
        Assert.Equal(1, PlayerData.Instance.battleMode);   // Mode2 picked YQ (XingQu's Back had reset it to -1)
        menu.ShowDayReward();
        Assert.True(ui.transform.Find("Panel_loginreward(Clone)").gameObject.activeSelf);
        // The frame count is taken before Exit. If three FrameLoop runs leave it unchanged, the
        // loop no longer ticks.
        int frames = Time.frameCount;
        menu.Exit();
        FrameLoop.Run(3);
        Assert.Equal(frames, Time.frameCount);             // the game has quit
        Run(() => TipController.Instance.content.spriteName == "tip36", 3000);   // (its connection closed: let the reconnect tip come)
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void ModeTwoAndNoticeRefuseBeforeTheirGuides()
    {
        string log = EnterMenu("hub-locked");
        UIController ui = UIController.Instance;
        // With both gates' guides at 0, Mode2 is refused with tip17 and Notice with tip18, and
        // neither leaves the menu.
        GateData.GetData("1-6").guideFlag = GateData.GetData("1-11").guideFlag = 0;
        MenuController.Instance.Mode2();
        Assert.Equal("tip17", TipController.Instance.content.spriteName);
        MenuController.Instance.Notice();
        Assert.Equal("tip18", TipController.Instance.content.spriteName);
        log += Run(() => false, 10);
        Assert.Equal(ViewID.MENU, ui.curViewID);
        // The refused Mode2 picked no battle mode.
        Assert.Equal(-1, PlayerData.Instance.battleMode);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void TodaysLoginRewardIsClaimed()
    {
        string log = EnterMenu("hub-day");
        // The reward panel shown on entering the menu. The test holds it to detect when it is
        // destroyed.
        DayRward day = UnityEngine.Object.FindObjectOfType<DayRward>();
        // After 20 frames the wallet is still the starting 10000 gold.
        day.GetReward2();                                  // not today's button
        log += Run(() => false, 20);
        Assert.Equal(10000, PlayerData.Instance.money);
        var popups = new HashSet<string>();
        day.GetReward1();
        // `!day` uses Unity's overloaded bool test and becomes true once the panel's component is
        // destroyed.
        log += RunSeeing(popups, () => !day, 3000);         // the panel goes once the popups have shown
        // 10000 + 1000 from today's reward gives 11000. The gem count likewise goes from the
        // starting 200 to 205.
        Assert.Equal(11000, PlayerData.Instance.money);
        Assert.Equal(205, PlayerData.Instance.gem);
        // Sorted, so the check does not depend on which popup came first.
        Assert.Equal(new[] { "宝石 x5", "金币 x1000" }, popups.OrderBy(p => p));
        Assert.False(MenuController.Instance.grayCover.activeSelf);   // ShowHelpBox came next
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    // The menu's box after the day's reward: its count, and the player's wallet on both sides once the boxes are opened.
    static void OpenBoxes(string name, Action<Server.Account> setUp, HashSet<string> popups, out string log)
    {
        // The account is set up through setUp before log-in. Pulling the login-reward view lets
        // ShowHelpBox put the box on the menu.
        log = EnterMenu(name, setUp);
        UIController.Instance.PullView(ViewID.LOGINREWARD);
        MenuController.Instance.ShowHelpBox();
        var box = MenuController.Instance.helpReward.GetComponent<HelpRewardController>();
        log += Run(() => false, 2);
        // The label shows both kinds of box together: one help box and one mystical box read "x2".
        Assert.Equal("x" + (PlayerData.Instance.helpBoxCount + PlayerData.Instance.mysticalBoxCount), box.count.text);
        // Opens one box per pass while either count is above zero, and only while the controller
        // still exists. Each pass gets 30 frames for its popups to show.
        while (box && (PlayerData.Instance.helpBoxCount > 0 || PlayerData.Instance.mysticalBoxCount > 0))
        {
            box.GetReward();
            log += RunSeeing(popups, () => false, 30);
        }
        // The box is destroyed only after the last popups have shown, so this waits up to 3000
        // frames for it to go.
        log += RunSeeing(popups, () => !box, 3000);
        Assert.False(box);                                 // all opened: the box is gone
        // The popups fade on their own afterwards, within 300 frames.
        log += Run(() => UnityEngine.Object.FindObjectsOfType<HelpReward>().Length == 0, 300);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<HelpReward>());   // and the popups have faded away
    }

    [Fact]
    public void HelpAndMysticBoxesOpenIntoRewards()
    {
        var popups = new HashSet<string>();
        // One box of each kind. At level 1 the fractional part 1/8 or 1/4 of 1 rounds to 0, so
        // each box gives 120 + 40 = 160 gold.
        OpenBoxes("hub-box", a => a.HelpBox = a.MysticalBox = 1, popups, out string log);   // earned as a helper
        Server.Account acc = Server.Accounts.Find("hub-box");
        Assert.Contains("金币 x160", popups);               // each box: 1/8 or 1/4 of level^2, + 120 * level + 40 gold
        // Waits until the server has applied both boxes and the client wallet matches it.
        Run(() => acc.MysticalBox == 0 && PlayerData.Instance.money == acc.Money, 3000);
        Assert.Equal(0, acc.HelpBox + acc.MysticalBox);
        // 10000 + 160 + 160 = 10320.
        Assert.Equal(10320, acc.Money);
        Assert.Equal(acc.Money, PlayerData.Instance.money);
        Assert.Equal(acc.Gem, PlayerData.Instance.gem);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void TheLastBoxOfAVipSixGivesShieldsAndStamina()
    {
        var popups = new HashSet<string>();
        // One mystical box and an Rmb total of 1000. Opening that last box also brings item 202,
        // stamina and the item 251 popup.
        OpenBoxes("hub-vipbox", a => { a.MysticalBox = 1; a.Rmb = 1000; }, popups, out string log);
        // Waits for the follow-up rewards to reach the client: stamina 110 and ten of item 202.
        Run(() => PlayerData.Instance.tili == 110 && PlayerData.Instance.HasItem(202) == 10, 3000);
        Assert.Equal(110, PlayerData.Instance.tili);       // the stamina through SendGetVipTili
        Assert.Equal(10, PlayerData.Instance.HasItem(202));
        Assert.Contains(PlayerData.Instance.allItemData[202].name + " x10", popups);   // the later rewards show too, before the box goes
        Assert.Contains(PlayerData.Instance.allItemData[251].name + " x50", popups);
        Assert.Equal(0, PlayerData.Instance.HasItem(251)); // not a stamina item besides
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void StaminaIsBoughtForFiftyGems()
    {
        string log = EnterMenu("hub-tili");
        PlayerHeadController head = UIController.Instance.panel_playerHead.GetComponent<PlayerHeadController>();
        // ShowBuyTili only opens the confirmation popup. BuyTili closes it and sends the purchase.
        head.ShowBuyTili();
        Assert.True(head.pop.activeSelf);
        head.BuyTili();
        Assert.False(head.pop.activeSelf);
        // The stamina label can pass its maximum: 180 over 100 is the expected text.
        log += Run(() => head.tili.text == "180/100", 3000);
        Assert.Equal("180/100", head.tili.text);
        // A fresh account's 200 gems less the fifty spent.
        Assert.Equal("150", head.gem.text);
        Assert.Equal(1, PlayerData.Instance.hasBuyTiliCount);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void StaminaIsRefusedWithoutBuysLeftOrGems()
    {
        string log = EnterMenu("hub-notili");
        PlayerHeadController head = UIController.Instance.panel_playerHead.GetComponent<PlayerHeadController>();
        PlayerData pd = PlayerData.Instance;
        // With every allowed buy used, the refusal is tip29, and it is checked before the gems
        // are.
        pd.hasBuyTiliCount = pd.canBuyTiliCount;
        head.BuyTili();
        Assert.Equal("tip29", TipController.Instance.content.spriteName);
        pd.hasBuyTiliCount = 0;
        // 49 is one gem short of the fifty a buy costs, so this gives tip33.
        pd.gem = 49;
        head.BuyTili();
        Assert.Equal("tip33", TipController.Instance.content.spriteName);   // go and buy gems
        log += Run(() => false, 30);
        // The server still holds 200 gems. Neither refused buy spent anything there, and the local
        // 49 was only set on the client.
        Assert.Equal(200, Server.Accounts.Find("hub-notili").Gem);
        Leave();
    }

    // The profile through the head's button; recharging goes to billing, which answers unpaid.
    static PlayerInfoController OpenProfile(ref string log)
    {
        // Waits until selfPower equals tempPower, so the profile's power label can be compared
        // with selfPower.
        log += Run(() => PlayerData.Instance.selfPower == PlayerData.Instance.tempPower, 3000);
        UIController.Instance.panel_playerHead.GetComponent<PlayerHeadController>().ShowPlayerInfo();
        // The controller is instantiated a few frames after the button; two more frames pass
        // before it is read.
        log += Run(() => UnityEngine.Object.FindObjectOfType<PlayerInfoController>() != null, 10);
        log += Run(() => false, 2);
        return UnityEngine.Object.FindObjectOfType<PlayerInfoController>();
    }

    [Fact]
    public void ProfileShowsThePlayerAndRechargeStaysUnpaid()
    {
        // Level 2 with 200 experience; the level bar is checked against these values below.
        string log = EnterMenu("hub-info", a => { a.Level = 2; a.Exp = 200; });
        PlayerInfoController info = OpenProfile(ref log);
        Assert.False(UIController.Instance.panel_menu.activeSelf);
        Assert.Equal("hub-info", info.nick.text);
        Assert.Equal("2", info.playerLv.text);
        Assert.Equal(0.5f, info.lvBar.value);              // halfway from 100 to 300
        Assert.Equal("0", info.playerVip.text);
        Assert.Equal("第1星区第0星等", info.gateProgress.text);
        Assert.Equal(PlayerData.Instance.selfPower.ToString(), info.power.text);
        Assert.Equal("6", info.rmb.text);
        Assert.Equal("c1_1", info.vipContents[0].spriteName);               // VIP 1's benefits as the profile opens
        Assert.Equal(new[] { "1", "2", "3" }, info.vipIcons.Select(i => i.spriteName));
        GameObject page = info.vipCenterChild.transform.Find("1").gameObject;
        page.SendMessage("OnDrag", new Vector2(-700, 0));                   // the VIP pages dragged on, let go nearer page 2
        page.SendMessage("OnPress", false);
        Assert.Equal("c2_1", info.vipContents[0].spriteName);               // VIP 2's benefits
        Assert.Equal(new[] { "11", "12", "15" }, info.vipIcons.Select(i => i.spriteName));
        // Recharging only reaches billing. After 30 frames neither the VIP label nor the server's
        // Rmb has moved.
        info.GoRecharge();
        log += Run(() => false, 30);
        Assert.Equal("0", info.playerVip.text);
        Assert.Equal(0u, Server.Accounts.Find("hub-info").Rmb);
        // Billing's success answer is what credits the account, after which the profile shows VIP
        // 1.
        BillingResult.Instance.Result009("success");       // only a test's own call pays
        log += Run(() => info.playerVip.text == "1", 3000);
        Assert.Equal("1", info.playerVip.text);
        Assert.Equal("18", info.rmb.text);
        // Back closes the profile and brings both the menu and the player head back.
        info.Back();
        Assert.True(UIController.Instance.panel_menu.activeSelf && UIController.Instance.panel_playerHead.activeSelf);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void AiUpgradeSpendsMaterials()
    {
        string log = EnterMenu("hub-ai");
        GateData.GetData("1-10").guideFlag = 0;
        PlayerInfoController info = OpenProfile(ref log);
        // Clicked with no item 31 held, the upgrade bar names tip8 and nothing is spent.
        info.aiUpgradeBn.SendMessage("OnClick");           // no AI modules yet
        Assert.Equal("tip8", UpgradeBar.Instance.tipName);
        // Three of item 31 are added through the server, and the test waits for the client to see
        // them.
        FJSocket2.Instance.SendAddItems("31-3");
        log += Run(() => PlayerData.Instance.HasItem(31) == 3, 3000);
        info.aiUpgradeBn.SendMessage("OnClick");
        log += Run(() => info.aiLv.text == "1", 3000);
        Assert.Equal("1", info.aiLv.text);
        Assert.Equal("tip12", UpgradeBar.Instance.tipName);
        // The upgrade took two of the three modules, leaving one.
        Assert.Equal(1, PlayerData.Instance.HasItem(31));
        Assert.Equal("1/4", info.aiLvPercent.text);        // the next level needs 4
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    // A new player at a tutorial step, logged in, in the Menu scene after its first frames.
    static string EnterMenuAt(string name, int guideNo)
    {
        // Leaves any previous session, restarts the frame loop and replaces PlayerData, so no
        // state from an earlier test remains. The account is then logged in at the given tutorial
        // step before the Menu scene loads.
        Leave();
        FrameLoop.Reset();
        PlayerData.Instance = new PlayerData();
        LogIn(name, a => a.GuideNo = (ushort)guideNo);
        Scenes.Register();
        Application.LoadLevel("Menu");
        // Ten frames let the scene run its first updates; the returned log is the caller's to
        // check.
        return Run(() => false, 10);
    }

    // Clicks the dialog on: the first click types the line out, the next goes on.
    static void Next(DialogController dialog) { dialog.Click(); dialog.Click(); }

    [Fact]
    public void BackFromTheTutorialBattlesTheMenuDialogsShowTheButtons()
    {
        // Guide step 3 starts the menu's walkthrough at dialog 4.
        string log = EnterMenuAt("hub-guide3", 3);
        UIController ui = UIController.Instance;
        MenuController menu = MenuController.Instance;
        DialogController dialog = ui.dialogController;
        Assert.True(ui.panel_menu.activeSelf && dialog.gameObject.activeSelf);
        // dialogNo is recorded before the first click and after each Next, which gives the five
        // dialogs 4 to 8.
        var shown = new List<int> { PlayerData.Instance.dialogNo };
        Next(dialog); shown.Add(PlayerData.Instance.dialogNo);
        Next(dialog); shown.Add(PlayerData.Instance.dialogNo);
        // The button a dialog points at is reparented under the dialog, which is how these checks
        // tell which one is highlighted.
        Assert.Same(dialog.transform, menu.headSp.parent);                      // "tap your head for your profile"
        Assert.True(menu.headSp.Find("guide").gameObject.activeSelf);
        Next(dialog); shown.Add(PlayerData.Instance.dialogNo);
        Assert.Same(dialog.transform, menu.zhanshuSp.parent);                   // the hangar
        Assert.False(menu.headSp.Find("guide").gameObject.activeSelf);
        Next(dialog); shown.Add(PlayerData.Instance.dialogNo);
        Assert.Same(dialog.transform, menu.gateSp.parent);                      // the star map
        Assert.Equal(new[] { 4, 5, 6, 7, 8 }, shown);
        // While the dialog waits for the star map, Social does nothing; only Mode1 moves it on.
        menu.Social();                                                          // other buttons wait
        menu.Mode1(); menu.Mode1();                                             // the highlighted button ends the dialog
        Assert.Equal(4, PlayerData.Instance.guideNo);
        // After the dialogs, the cover holds the star-map button so the next press goes there.
        Assert.True(CoverController.Instance.gameObject.activeSelf);
        Assert.Same(CoverController.Instance.transform, menu.gateSp.parent);
        // The new guide step reaches the server asynchronously, so the test waits for it.
        log += Run(() => Server.Accounts.Find("hub-guide3").GuideNo == 4, 3000);
        Assert.Equal(ViewID.MENU, ui.curViewID);
        Assert.Equal(4, Server.Accounts.Find("hub-guide3").GuideNo);           // kept on the server
        // This Mode1 is no longer taken by the guide: it opens the XingQu view and the cover goes.
        menu.Mode1();
        log += Run(() => false, 30);
        Assert.False(CoverController.Instance.gameObject.activeSelf);
        Assert.Equal(ViewID.XINGQU, ui.curViewID);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void TheMenuDialogsGoOnAfterAPanelOverTheMenuIsClosed()
    {
        string log = EnterMenuAt("hub-guide3-away", 3);
        MenuController menu = MenuController.Instance;
        // The walkthrough has opened at its first menu dialog.
        Assert.Equal(4, PlayerData.Instance.dialogNo);
        // The analyze button takes the menu off screen for the battle chart.
        menu.transform.Find("allButton/analyze").gameObject.SendMessage("OnClick");   // the battle chart over the menu, and back
        Assert.False(menu.gameObject.activeSelf);
        UnityEngine.Object.FindObjectOfType<AnalyzeController>().Back();
        // Coming back re-runs the menu's activation, and the walkthrough resumes where it was, so
        // one Next reaches dialog 5.
        Assert.True(menu.gameObject.activeSelf);           // the menu's first dialog again
        Next(UIController.Instance.dialogController);
        Assert.Equal(5, PlayerData.Instance.dialogNo);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    // A tutorial battle to its result, clicking each dialog and tip away; returns the dialogs in the order they came.
    static List<int> FightGuide(string name, int guideNo, int stage)
    {
        // Same fresh start as EnterMenuAt, but with battle mode 0 and the given stage set before
        // the Main scene loads.
        Leave();
        FrameLoop.Reset();
        PlayerData pd = PlayerData.Instance = new PlayerData();
        LogIn(name, a => a.GuideNo = (ushort)guideNo);
        pd.battleMode = 0; pd.smallGateId = stage;
        Scenes.Register();
        Application.LoadLevel("Main");
        Run(() => false, 2);
        GameControl gc = GameControl.instance;
        Assert.Equal(0f, Time.timeScale);                  // the first dialog holds the battle
        gc.player.hp.def = 1000f;                          // (the player dodges)
        var dialogs = new List<int>();
        // Runs up to 5000 frames until the result panel shows. Each time a dialog appears, only
        // the dialogNo it opened with is recorded before all its lines are clicked through, and
        // any tip is dismissed.
        for (int i = 0; i < 5000 && !gc.resultControl.gameObject.activeSelf; i++)
        {
            if (gc.dialogController.gameObject.activeSelf) { dialogs.Add(pd.dialogNo); while (gc.dialogController.gameObject.activeSelf) Next(gc.dialogController); }
            if (gc.tipsController.gameObject.activeSelf) gc.tipsController.DisMiss();
            Run(() => false, 1);
        }
        Assert.True(gc.resultControl.gameObject.activeSelf);
        return dialogs;
    }

    [Fact]
    public void TheFirstTutorialBattleTalksThePlayerThroughAndMovesTheGuideOn()
    {
        // Guide step 1 fights stage 1.
        var dialogs = FightGuide("hub-guide1", 1, 1);
        Assert.Equal(new[] { 0, 1 }, dialogs);             // the welcome, then the boss down
        Assert.Equal(2, PlayerData.Instance.guideNo);
        Run(() => Server.Accounts.Find("hub-guide1").GuideNo == 2, 3000);
        Assert.Equal(2, Server.Accounts.Find("hub-guide1").GuideNo);
        Leave();
    }

    [Fact]
    public void TheSecondTutorialBattleGivesTheFirstAssistant()
    {
        // Guide step 2 fights stage 2. The assistant with key 1 must appear in the server's
        // record.
        var dialogs = FightGuide("hub-guide2", 2, 2);
        Assert.Equal(new[] { 2, 30, 31, 32, 33, 34, 35, 36, 37, 38, 3 }, dialogs);   // the tips on the way, then an assistant joins
        Assert.Equal(3, PlayerData.Instance.guideNo);
        Run(() => Server.Accounts.Find("hub-guide2").Assistants.ContainsKey(1), 3000);
        Assert.True(Server.Accounts.Find("hub-guide2").Assistants.ContainsKey(1));
        Leave();
    }

    // Back from a battle (mode 0, 1-N, or none), with 1-N's guide flag at 1: the Menu scene again, after its first frames.
    static UIController Return(int smallId, int battleMode = 0, int gotoView = 0)
    {
        // Every listed guide gate is marked done (2) except smallId, which is marked just won (1).
        // With smallId 0, all stay done and no result is pending.
        foreach (int n in new[] { 3, 5, 6, 7, 8, 10, 11, 12, 16 }) GateData.GetData("1-" + n).guideFlag = n == smallId ? 1 : 2;
        // With a pending result the menu treats the return as coming back from that gate; with
        // null, as an ordinary return.
        FJSocket2.Instance.tempGameResult = smallId == 0 ? null : new GameResultData(1, (ushort)smallId, 3, "", 1, 0, 0, 0);
        PlayerData.Instance.battleMode = battleMode;
        PlayerData.Instance.gotoView = gotoView;
        Application.LoadLevel("Menu");
        // Return does not hand back its log, so errors are checked here.
        Assert.DoesNotContain("Error:", Run(() => false, 40));
        return UIController.Instance;
    }

    [Fact]
    public void AfterTheGuideGatesTheMenuOpensWhatTheyUnlocked()
    {
        // Entered at guideLength, past the whole tutorial, so only the gate-driven guides apply.
        EnterMenuAt("hub-routes", PlayerData.guideLength);
        try
        {
            Assert.Equal(ViewID.ZHANSHU, Return(3).curViewID);                  // the equipment guide
            Assert.Equal(ViewID.ZHANSHU, Return(7).curViewID);                  // the assistant guide
            ActivityController.showPage = 0;                                    // static: a shop test may have left page 4 open
            Assert.Equal(ViewID.ACTIVITY, Return(12).curViewID);                // the mystery shop
            Assert.True(ActivityController.showShopGuide);
            Assert.Equal(ViewID.ZHANSHU, Return(16).curViewID);                 // advancing planes
            Assert.True(GeniusController.showJinjieGuide);
            UIController ui = Return(11);                                      // activities: the menu, their button shown on the cover
            Assert.True(ui.panel_menu.activeSelf && CoverController.Instance.gameObject.activeSelf);
            Assert.Same(CoverController.Instance.transform, MenuController.Instance.noticeGuide.parent);
            MenuController.Instance.Notice();
            Assert.DoesNotContain("Error:", Run(() => false, 40));
            Assert.Equal(ViewID.ACTIVITY, ui.curViewID);
            Assert.False(CoverController.Instance.gameObject.activeSelf);
            // With no gate result, battle mode 0 returns to the gate view and mode 1 to the
            // YueQian view.
            Assert.Equal(ViewID.GATE, Return(0).curViewID);                     // otherwise the mode played last
            Assert.Equal(ViewID.YUEQIAN, Return(0, 1).curViewID);
            ui = Return(0, -1, 4);                                             // or the upgrade the result screen picked
            Assert.Equal(ViewID.EQUIPUPGRADE, ui.curViewID);
            // gotoView is consumed: set back to 0 once the view is opened.
            Assert.Equal(0, PlayerData.Instance.gotoView);
        }
        finally
        {
            // These static switches outlive the test, so they are cleared whatever the outcome.
            ActivityController.showShopGuide = ActivityController.showActivityGuide = GeniusController.showJinjieGuide = false;
            FJSocket2.Instance.tempGameResult = null;
            Leave();
        }
    }

    // Past the tutorial, a first win of 1-3 in battle: the server marks the gate's guide and the menu opens the hangar's.
    [Fact]
    public void AFirstWinOfAGuideGateOpensItsGuide()
    {
        // Gate data is refreshed before and after, since the win changes 1-3's flag and remain
        // count.
        FreshGates();
        // Gates 1-1 and 1-2 already have three stars, so 1-3 is playable. FirstView[1] = 1 marks
        // the Ready screen's first tips as seen, so they do not hold the start.
        string log = EnterMenu("hub-firstwin", a => { a.Gates["1-1"] = new Server.Gate { Stars = 3 }; a.Gates["1-2"] = new Server.Gate { Stars = 3 }; a.FirstView[1] = 1; });
        Assert.Equal(4, PlayerData.Instance.guideNo);      // where the menu walkthrough leaves the player
        UIController ui = UIController.Instance;
        PlayerData.Instance.battleMode = 0;
        ui.GotoView(ViewID.GATE);
        log += Run(() => false, 30);
        GateController gate = UnityEngine.Object.FindObjectOfType<GateController>();
        // Selects 1-3 on the star map, confirms it, then starts from the Ready screen once it has
        // loaded.
        gate.GetComponentsInChildren<GateButton>().First(b => b.num == "1-3").SendMessage("OnClick");
        gate.gateInfo.Go();
        log += Run(() => false, 45);
        ReadyController.Instance.GoGame();
        log += Run(() => Application.loadedLevelName == "Main", 3000) + Run(() => false, 2);
        GameControl gc = GameControl.instance;
        gc.player.hp.def = 1000f;                          // (the player dodges)
        gc.tm.SetScale(3, 1000);
        // Waits up to 3600 frames for the result's exit button.
        log += Run(() => gc.resultControl.exitButton.activeInHierarchy, 30 * 120);
        Assert.True(gc.winTheGame);
        gc.resultControl.OnExit();
        log += Run(() => Application.loadedLevelName == "Menu", 300) + Run(() => false, 40);
        Assert.Equal(ViewID.ZHANSHU, UIController.Instance.curViewID);   // the equipment guide
        Assert.Equal(1, GateData.GetData("1-3").guideFlag);
        // The server's account store is read under its lock. The client's remain count for 1-3
        // must equal the server's.
        lock (Server.Accounts.Lock) Assert.Equal(GateData.GetData("1-3").remainCount, Server.Accounts.Find("hub-firstwin").Gates["1-3"].Remain);
        FJSocket2.Instance.tempGameResult = null;
        Leave();
        FreshGates();
        Assert.DoesNotContain("Error:", log);
    }

    // Back from 1-6's first win: Mode2 leads through the YQ guide, whose end is kept on the server, so YQ stays open after a new log-in.
    [Fact]
    public void ModeTwoStaysOpenAfterItsGuideAndANewLogIn()
    {
        FreshGates();
        // A pending 1-6 win, with the gate's flag at 1 on the server, makes Mode2 start the
        // YueQian guide.
        FJSocket2.Instance.tempGameResult = new GameResultData(1, 6, 3, "", 1, 0, 0, 0);
        string log = EnterMenu("hub-yqguide", a => a.Gates["1-6"] = new Server.Gate { Stars = 3, GuideFlag = 1 });
        try
        {
            MenuController.Instance.Mode2();
            log += Run(() => false, 40);
            UIController ui = UIController.Instance;
            Assert.Equal(ViewID.YUEQIAN, ui.curViewID);
            while (ui.dialogController.gameObject.activeSelf) Next(ui.dialogController);
            // The cover click ends the guide, and the server's flag for 1-6 must become 2.
            CoverController.Instance.ClickGrayCover();
            log += Run(() => Server.Accounts.Find("hub-yqguide").Gates["1-6"].GuideFlag == 2, 3000);
            Assert.Equal(2, Server.Accounts.Find("hub-yqguide").Gates["1-6"].GuideFlag);
            // The pending result is cleared and gates refreshed, so the second log-in reads the
            // flag only from the server.
            FJSocket2.Instance.tempGameResult = null;
            FreshGates();
            log += EnterMenu("hub-yqguide");
            // Removes the login-reward panel so Mode2 acts on the bare menu.
            UIController.Instance.PullView(ViewID.LOGINREWARD);
            MenuController.Instance.Mode2();
            log += Run(() => false, 40);
            Assert.Equal(ViewID.YUEQIAN, UIController.Instance.curViewID);
        }
        finally
        {
            // The guide's static switch outlives the test and is cleared here.
            YueQianController.showYueqianGuide = false;
            FJSocket2.Instance.tempGameResult = null;
            Leave();
            FreshGates();
        }
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void CoverClicksLeadTheStaminaAndReadyGuidesOn()
    {
        EnterMenuAt("hub-cover", PlayerData.guideLength);
        try
        {
            // Returning after 1-5 starts the head walkthrough at dialog 40.
            UIController ui = Return(5);                                       // after 1-5: stamina, gold and gems
            PlayerHeadController head = ui.panel_playerHead.GetComponent<PlayerHeadController>();
            DialogController dialog = ui.dialogController;
            CoverController cover = CoverController.Instance;
            Assert.Equal(40, PlayerData.Instance.dialogNo);
            // Each dialog moves its target under the dialog. After Next the target moves under the
            // cover, and the cover's click or the target's own action moves on to the next dialog.
            Next(dialog);
            Assert.True(cover.gameObject.activeSelf);
            Assert.Same(cover.transform, head.headTrans.parent);
            cover.ClickGrayCover();
            Assert.Equal(41, PlayerData.Instance.dialogNo);
            Assert.Same(dialog.transform, head.tiliTrans.parent);
            Next(dialog);
            Assert.Same(cover.transform, head.tiliTrans.parent);
            // Opening and closing the stamina popup moves the walkthrough to dialog 42.
            head.ShowBuyTili();
            Assert.True(head.pop.activeSelf && head.tip1.activeSelf);
            head.HideBuyTili();
            Assert.Equal(42, PlayerData.Instance.dialogNo);
            Next(dialog);
            Assert.Same(cover.transform, head.gemTrans.parent);
            // Opening the shop ends the walkthrough: the cover goes and the gem button is returned
            // from it.
            head.ShowShop();
            Assert.False(cover.gameObject.activeSelf);
            Assert.NotSame(cover.transform, head.gemTrans.parent);
            Assert.DoesNotContain("Error:", Run(() => false, 40));
            Assert.True(ui.root3Trans.Find("Panel_shop(Clone)").gameObject.activeSelf);

            // A plain return, then the Ready screen's first visit, whose tips start at dialog 29.
            ui = Return(0);                                                    // the first Ready screen: its tips on the gray cover
            ui.GotoView(ViewID.READY);
            Run(() => ui.dialogController.gameObject.activeSelf, 60);
            Assert.Equal(29, PlayerData.Instance.dialogNo);
            while (ui.dialogController.gameObject.activeSelf) Next(ui.dialogController);
            Assert.True(ui.grayCover.activeSelf && ReadyController.Instance.tip1.activeSelf);
            // The gray cover's click moves from tip1 to tip2 on the cover controller. Two cover
            // clicks then show tip3 and close it.
            ui.grayCover.GetComponent<GrayCover>().Click();
            Assert.False(ui.grayCover.activeSelf);
            Assert.True(ReadyController.Instance.tip2.activeSelf && CoverController.Instance.gameObject.activeSelf);
            CoverController.Instance.ClickGrayCover();
            Assert.True(ReadyController.Instance.tip3.activeSelf);
            CoverController.Instance.ClickGrayCover();
            Assert.False(CoverController.Instance.gameObject.activeSelf);
            // The first Ready visit is marked as seen in FirstView[1], written to the server
            // asynchronously.
            Run(() => Server.Accounts.Find("hub-cover").FirstView[1] == 1, 3000);
            Assert.Equal(1, Server.Accounts.Find("hub-cover").FirstView[1]);   // seen: kept on the server
        }
        finally
        {
            FJSocket2.Instance.tempGameResult = null;
            Leave();
        }
    }
}
