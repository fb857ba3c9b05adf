/*
 * Drives the shop screens and the menu panels beside them through their controllers in a running
 * menu, with the in-process server from ServerFixture answering each request. Each test enters the
 * menu under its own account through TestWorld.EnterMenu, seeding that account first where needed.
 * It then opens a panel the way its button does and asserts on PlayerData, the widgets, and
 * sometimes the server's own account record. Unless seeded otherwise, amounts count from 10000
 * gold and 200 gems. End leaves the scene and fails the test if the collected log holds "Error:".
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 35-40: the mystery shop, the shop's three pages, paid orders, the battle history chart and the test panel.
public class ShopJobTests : IClassFixture<ServerFixture>
{
    static PlayerData Pd => PlayerData.Instance;
    static string Run(Func<bool> done, int frames = 100) => TestWorld.Run(done, frames);

    // The shop overlay opened from the resource bar on a page (0 sell, 1 gold, 2 gems), after its opening animation.
    static string OpenShop(int page)
    {
        // showPage is static and is set before ShowShop so the shop opens on that page.
        ShopController.showPage = page;
        UnityEngine.Object.FindObjectOfType<PlayerHeadController>().ShowShop();
        // A predicate that only returns false makes Run go through all 90 frames.
        return Run(() => false, 90);
    }

    // The activity panel from the menu's notice button, on the mystery shop page; the shop is open once the 1-12 guide is done.
    static string OpenMysteryShop()
    {
        UnityEngine.Object.FindObjectOfType<MenuController>().Notice();
        // Sixty frames let the activity panel come up before the mystery-shop page is chosen; the
        // page's effects are checked right after ClickPage4, with no further frames.
        string log = Run(() => false, 60);
        ActivityController.Instance.ClickPage4();
        return log;
    }

    static void GuidesDone(Server.Account a)
    {
        // GuideFlag 2 on gates 1-11 and 1-12 marks both guides as done.
        a.Gates["1-11"] = new Server.Gate { GuideFlag = 2 };
        a.Gates["1-12"] = new Server.Gate { GuideFlag = 2 };
    }

    static void Click(GameObject button) => button.SendMessage("OnClick");

    static void End(string log)
    {
        // Leave runs before the assertion, so the scene is left even when the log holds an error.
        TestWorld.Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void MysteryShopSellsGoodsForGoldOrGemsAndRefreshesForGems()
    {
        string log = TestWorld.EnterMenu("shop-mystery", GuidesDone);
        log += OpenMysteryShop();
        ActivityController act = ActivityController.Instance;
        Assert.True(act.page4.activeSelf);
        Assert.Equal("item11", act.goods[0].head.spriteName);              // 5 of item 11 for 5000 gold
        Assert.Equal("item21", act.goods[2].head.spriteName);              // 1 of item 21 for 20 gems
        // Good 0 costs 5000 gold (10000 to 5000), and good 2 costs 20 gems (200 to 180).
        Click(act.goods[0].buyBn.gameObject);
        Click(act.goods[2].buyBn.gameObject);
        // Both purchases are awaited together, through the gem good's item count and its bought
        // counter.
        log += Run(() => Pd.HasItem(21) == 1 && Pd.shopList[21].hasBuyed == 1);
        Assert.Equal(5, Pd.HasItem(11));
        Assert.Equal(1, Pd.shopList[21].hasBuyed);
        Assert.Equal(5000, Pd.money);
        Assert.Equal(180, Pd.gem);
        // A refresh costs another 20 gems, 180 to 160, and brings in the catalogue's next six
        // goods.
        Click(act.shopRefresh);
        log += Run(() => act.goods[0].head.spriteName == "item12");
        Assert.Equal("item12", act.goods[0].head.spriteName);               // the next six of the catalogue
        Assert.Equal(160, Pd.gem);
        End(log);
    }

    [Fact]
    public void SellingItemsGivesTheirPriceInGold()
    {
        string log = TestWorld.EnterMenu("shop-sell", a => a.Items[11] = 10);
        log += OpenShop(0);
        ShopController shop = ShopController.Instance;
        // Calling Sale on the row for item 11 opens the count picker with that item's name.
        shop.grid.GetComponentsInChildren<SaleItem>().First(s => s.id == 11).Sale();
        Assert.True(shop.selectCount.activeSelf);
        Assert.Equal(Pd.allItemData[11].name, shop.saleName.text);
        log += Run(() => false, 2);                                          // the count wheels come up
        GameObject digit = shop.sn3.transform.GetChild(0).gameObject;
        // The wheel scrolls 60 per digit, so a drag of 3 × 60 + 20 = 200 is 3.33 digits, and
        // releasing it snaps to index 3.
        digit.SendMessage("OnDrag", new Vector2(0, 3 * 60 + 20));           // the units wheel turned by three and a bit, let go
        digit.SendMessage("OnPress", false);
        Assert.Equal(3, shop.sn3.index);                                    // centred on the nearest digit
        shop.SaleItem();
        // Selling 3 of 10 leaves 7 and adds 150 gold, 50 each.
        log += Run(() => Pd.HasItem(11) == 7 && Pd.money == 10150);
        Assert.False(shop.selectCount.activeSelf);
        Assert.Equal("x7", shop.grid.GetComponentsInChildren<SaleItem>().First(s => s.id == 11).count.text);
        Assert.Equal(10150, Pd.money);
        End(log);
    }

    [Fact]
    public void GemsBuyGoldAndAPremiumAssistant()
    {
        string log = TestWorld.EnterMenu("shop-gold", a => a.Gem = 1000);
        log += OpenShop(1);
        ShopController shop = ShopController.Instance;
        Assert.True(shop.page2.activeSelf);
        Assert.Equal("837", shop.m5[1].text);                               // level 1: 5.2 x (1 + 120 + 40)
        shop.BuyMoney2();
        // Gold pack 2 trades 50 gems for 837 gold: gems go 1000 to 950 and gold 10000 to 10837.
        log += Run(() => Pd.gem == 950 && Pd.money == 10837);
        Assert.Equal(10837, Pd.money);
        // Assistant 7 costs 880 gems (950 to 70), and its button's collider is switched off.
        shop.BuyMoney6();
        log += Run(() => !shop.as7.GetComponent<BoxCollider>().enabled);
        Assert.False(shop.as7.GetComponent<BoxCollider>().enabled);         // bought once only
        Assert.True(Pd.assistantList.ContainsKey(7));
        Assert.Equal(27, Pd.dialogNo);                                       // the assistant introduces itself
        Assert.Equal(70, Pd.gem);
        End(log);
    }

    [Fact]
    public void GemsForRealMoneyAreAnsweredUnpaidAndNothingIsCredited()
    {
        string log = TestWorld.EnterMenu("shop-gems");
        log += OpenShop(2);
        ShopController shop = ShopController.Instance;
        Assert.True(shop.page3.activeSelf);
        // All four gem packs are ordered and a gift of type 13 is confirmed; after 30 frames no
        // gems, gold or VIP level may have been added.
        shop.BuyGem1(); shop.BuyGem2(); shop.BuyGem3(); shop.BuyGem4();
        var gift = new GameObject("gift").AddComponent<GiftController>();
        // The gift panel is built by hand, so its prefab references are filled in explicitly.
        Prefabs.FillReferences(gift.gameObject);
        gift.SetGiftType(13);
        gift.ClickOk();
        log += Run(() => false, 30);
        Assert.Equal(200, Pd.gem);
        Assert.Equal(10000, Pd.money);
        Assert.Equal(0, Pd.playerVipLevel);
        // The server-side account is read under Server.Accounts.Lock and must still hold 200 gems.
        lock (Server.Accounts.Lock) Assert.Equal(200, Server.Accounts.Find("shop-gems").Gem);
        End(log);
    }

    [Fact]
    public void BattleHistoryChartShowsSavedBattlesByPlane()
    {
        string log = TestWorld.EnterMenu("shop-history");
        // Saved battles live in the battleResults preference, which is emptied first so that only
        // the three battles below are charted.
        PlayerPrefs.SetString("battleResults", "");
        foreach (var (plane, score) in new[] { (0, 5000u), (1, 8000u), (0, 3000u) })
        {
            Pd.curPlane = plane;
            // SaveBattle stores the pending result from tempGameResult together with curPlane;
            // only the score differs between the three battles.
            FJSocket2.Instance.tempGameResult = new GameResultData(1, 2, 3, "", 1, 10, 100, 0) { score = score };
            Pd.SaveBattle();
        }
        // Clearing tempGameResult leaves no pending result for later steps.
        FJSocket2.Instance.tempGameResult = null;
        // The chart panel is inactive at this point, so it is found with includeInactive set.
        var analyze = UIController.Instance.GetComponentsInChildren<AnalyzeController>(true).Single();
        analyze.panel_menu.transform.Find("allButton/analyze").SendMessage("OnClick");   // the menu's chart button
        Assert.True(analyze.gameObject.activeSelf && !analyze.panel_menu.activeSelf);
        log += Run(() => false, 3);
        DrawMap map = analyze.drawMap;
        Func<int> points = () => map.scorePoints.Count(p => p.activeSelf);
        // With every plane shown, all three saved battles are points, and labels[1] shows the one
        // saved last, 3000.
        Assert.Equal(3, points());
        Assert.Equal("3000", map.labels[1].text);                            // the latest battle is picked
        Assert.Equal("100W", map.maxLabel.text);
        // Each Plane_Right moves to the next plane. curPlane 0 has two battles and curPlane 1 has
        // one (8000). The plane after that has none, which hides every point and blanks the label.
        analyze.Plane_Right();                                               // plane 1 (Wind, curPlane 0)
        Assert.Equal(2, points());
        analyze.Plane_Right();
        Assert.Equal(1, points());
        Assert.Equal("8000", map.labels[1].text);
        analyze.Plane_Right();                                               // no battles with this plane
        Assert.Equal(0, points());
        Assert.Equal("", map.labels[1].text);
        analyze.Back();
        Assert.True(analyze.panel_menu.activeSelf);
        // The preference is emptied again so these battles do not reach other tests.
        PlayerPrefs.SetString("battleResults", "");
        End(log);
    }

    // Battles saved as the result screen saves them (plane, score, the XL rank then), then the chart from the menu's button.
    static DrawMap OpenChart(ref string log, params (int plane, uint score, uint rank)[] battles)
    {
        PlayerPrefs.SetString("battleResults", "");
        foreach (var (plane, score, rank) in battles)
        {
            Pd.curPlane = plane;
            // selfXLRank is set before each save so the rank at that moment is stored with the
            // battle.
            Pd.selfXLRank = rank;
            FJSocket2.Instance.tempGameResult = new GameResultData(1, 2, 3, "", 1, 10, 100, 0) { score = score };
            Pd.SaveBattle();
        }
        FJSocket2.Instance.tempGameResult = null;
        var analyze = UIController.Instance.GetComponentsInChildren<AnalyzeController>(true).Single();
        analyze.panel_menu.transform.Find("allButton/analyze").SendMessage("OnClick");
        // log is passed by ref so the frames run here add to the caller's log.
        log += Run(() => false, 3);
        return analyze.drawMap;
    }

    [Fact]
    public void TheChartTakesDragsAgainAfterAPlaneWithoutBattles()
    {
        string log = TestWorld.EnterMenu("chart-drag");
        DrawMap map = OpenChart(ref log, (0, 5000u, 0u));
        var analyze = UIController.Instance.GetComponentsInChildren<AnalyzeController>(true).Single();
        analyze.Plane_Right();                                               // plane 1: one battle
        analyze.Plane_Right();                                               // plane 2: none
        // Going left from the empty plane back to the plane with one battle must restore its label
        // and re-enable the chart's drag collider.
        analyze.Plane_Left();
        Assert.Equal("5000", map.labels[1].text);
        Assert.True(map.mapCollider.enabled);
        PlayerPrefs.SetString("battleResults", "");
        End(log);
    }

    [Fact]
    public void TheChartShowsTheXLRankOfTheBattle()
    {
        string log = TestWorld.EnterMenu("chart-rank");
        DrawMap map = OpenChart(ref log, (0, 5000u, 7u));
        // labels[10] shows the XL rank saved with the battle, 7.
        Assert.Equal("7", map.labels[10].text);
        PlayerPrefs.SetString("battleResults", "");
        End(log);
    }

    [Fact]
    public void AnItemSoldOutLeavesTheSellListAndStaysOffWhenItReopens()
    {
        string log = TestWorld.EnterMenu("shop-soldout", a => { a.Items[11] = 10; a.Items[12] = 5; });
        log += OpenShop(0);
        ShopController shop = ShopController.Instance;
        Func<uint[]> rows = () => shop.grid.GetComponentsInChildren<SaleItem>().Select(s => s.id).ToArray();
        Assert.Equal(new uint[] { 11, 12 }, rows());
        // SetIndex(5) selects all five of item 12 without dragging the wheel.
        shop.grid.GetComponentsInChildren<SaleItem>().First(s => s.id == 12).Sale();
        shop.sn3.SetIndex(5);
        shop.SaleItem();                                                     // all five
        log += Run(() => Pd.HasItem(12) == 0);
        Assert.Equal(new uint[] { 11 }, rows());
        // Closing and reopening the shop rebuilds the list, which must still leave out the
        // sold-out item.
        shop.Back();
        log += OpenShop(0);
        Assert.Equal(new uint[] { 11 }, rows());
        End(log);
    }

    [Fact]
    public void TheMysteryShopRefreshTakesItsPriceAtThePress()
    {
        string log = TestWorld.EnterMenu("shop-refresh", GuidesDone);
        log += OpenMysteryShop();
        ActivityController act = ActivityController.Instance;
        Click(act.shopRefresh);
        // The 20 gems are taken at the press, 200 to 180, before the server answers, and the
        // answer must not take them again.
        Assert.Equal(180, Pd.gem);
        log += Run(() => act.goods[0].head.spriteName == "item12");
        Assert.Equal(180, Pd.gem);
        End(log);
    }

    [Fact]
    public void TestPanelCommandsGoThroughTheServer()
    {
        // Scenes.Test is on only while the menu is entered and is reset in finally even if
        // entering fails, so later tests enter with it off.
        Scenes.Test = true;
        string log;
        try { log = TestWorld.EnterMenu("shop-test"); }
        finally { Scenes.Test = false; }
        CommandTest cmd = UIController.Instance.GetComponentsInChildren<CommandTest>(true).Single();
        // The panel sends four commands in a row: 3 of item 21, 500 gold with 5 gems, a SaoDang
        // count of 2, and a recharge of 30. The run then waits for the VIP level that the recharge
        // brings.
        cmd.cmd = CommandTest.CmdType.BuyItem; cmd.item_id = 21; cmd.item_count = 3; cmd.Send();
        cmd.cmd = CommandTest.CmdType.GetMoney; cmd.money = 500; cmd.gem = 5; cmd.Send();
        cmd.cmd = CommandTest.CmdType.GetSaoDang; cmd.saodangCount = 2; cmd.Send();
        cmd.cmd = CommandTest.CmdType.Recharge; cmd.rechargeCount = 30; cmd.Send();
        log += Run(() => Pd.playerVipLevel == 2);
        Assert.Equal(2, Pd.playerVipLevel);
        Assert.Equal(3, Pd.HasItem(21));
        Assert.Equal(10500, Pd.money);
        Assert.Equal(205, Pd.gem);
        // SaoDang is read from the server's own account record under its lock.
        lock (Server.Accounts.Lock) Assert.Equal(2, Server.Accounts.Find("shop-test").SaoDang);
        End(log);
    }

    [Fact]
    public void MysteryShopIsLockedUntilTheGateOneTwelveGuide()
    {
        // Both guides are marked done, then gate 1-12's flag is set back to 0, so only the 1-12
        // guide is missing.
        string log = TestWorld.EnterMenu("shop-locked", a => { GuidesDone(a); a.Gates["1-12"].GuideFlag = 0; });
        log += OpenMysteryShop();
        Assert.False(ActivityController.Instance.page4.activeSelf);
        // Instead of the page, a tip with sprite tip21 is shown.
        Assert.Equal("tip21", TipController.Instance.content.spriteName);
        End(log);
    }

    [Fact]
    public void TooLittleGoldForAGoodLeadsToTheGoldPageAndTooFewGemsKeepTheList()
    {
        string log = TestWorld.EnterMenu("shop-poor", a => { GuidesDone(a); a.Money = 100; a.Gem = 10; });
        log += OpenMysteryShop();
        ActivityController act = ActivityController.Instance;
        // Good 0 costs 5000 gold but the account holds 100, so a tip with sprite tip32 comes up.
        Click(act.goods[0].buyBn.gameObject);
        Assert.True(TipController.Instance.gameObject.activeSelf);
        Assert.Equal("tip32", TipController.Instance.content.spriteName);
        // A refresh costs 20 gems and the account holds 10, so the gems stay at 10 and good 0 is
        // still item11.
        Click(act.shopRefresh);
        log += Run(() => false, 20);
        Assert.Equal(10, Pd.gem);
        Assert.Equal("item11", act.goods[0].head.spriteName);
        // GoBuy from this tip opens the shop on the gold page, and 90 frames let its animation
        // finish.
        TipController.Instance.GoBuy();
        log += Run(() => false, 90);
        Assert.True(ShopController.Instance.page2.activeSelf);
        End(log);
    }

    [Fact]
    public void SellingMoreThanHeldIsRefused()
    {
        string log = TestWorld.EnterMenu("shop-oversell", a => a.Items[12] = 5);
        log += OpenShop(0);
        ShopController shop = ShopController.Instance;
        shop.grid.GetComponentsInChildren<SaleItem>().First(s => s.id == 12).Sale();
        // Index 6 asks to sell six items when five are held.
        shop.sn3.SetIndex(6);
        shop.SaleItem();
        log += Run(() => false, 20);
        // The sale is refused with tip16, the count picker stays open, and neither the item count
        // nor the gold changes.
        Assert.Equal("tip16", TipController.Instance.content.spriteName);
        Assert.True(shop.selectCount.activeSelf);
        Assert.Equal(5, Pd.HasItem(12));
        Assert.Equal(10000, Pd.money);
        End(log);
    }

    [Fact]
    public void TooFewGemsForAnAssistantOfferTheGemPage()
    {
        string log = TestWorld.EnterMenu("shop-fewgems");
        log += OpenShop(1);
        ShopController shop = ShopController.Instance;
        // Assistant 8's offer costs more than the 200 gems held, so it is refused with tip33.
        shop.BuyMoney7();
        log += Run(() => false, 20);
        Assert.Equal("tip33", TipController.Instance.content.spriteName);
        Assert.False(Pd.assistantList.ContainsKey(8));
        Assert.Equal(200, Pd.gem);
        TipController.Instance.GoBuy();                                     // the shop still open on the gold page
        log += Run(() => false, 90);
        // GoBuy from this tip switches the shop that is already open to the gem page.
        Assert.True(shop.page3.activeSelf);
        Assert.False(shop.page2.activeSelf);
        End(log);
    }
}
