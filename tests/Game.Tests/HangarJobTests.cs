/*
 * Plays the hangar jobs through the game's controllers against the test server. Each test logs a
 * fresh player in through Hangar, with server state set beforehand. It then steps frames until the
 * client shows the server's answer and checks both PlayerData and the server account. The static
 * log gathers every frame's output, and Done leaves the scene and fails on any "Error:" line.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

// Jobs 24-28: the hangar, the talents, plane advancement, equipment and assistants.
public class HangarJobTests : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Hangar assigns rather than appends, so every test starts with a fresh log.
    /// </summary>
    static string log;

    // A logged-in player (server state first set by setUp) in the hangar, its plane shown.
    static ZhanShuController Hangar(string name, Action<Server.Account> setUp = null)
    {
        log = EnterMenu(name, setUp);
        MenuController.Instance.Zhanshu();
        ZhanShuController z = ZhanShuController.Instance;
        // The first plane's name sprite marks the hangar as ready; up to 150 frames are allowed.
        log += Run(() => z.nameSp.spriteName == "planename1", 150);
        return z;
    }

    /// <summary>
    /// Reads the server's account under its lock, as every account read and change in these tests
    /// does.
    /// </summary>
    static Server.Account Account(string name) { lock (Server.Accounts.Lock) return Server.Accounts.Find(name); }
    static void Click(GameObject button) => button.SendMessage("OnClick");
    /// <summary>
    /// Returns "" while no tip shows, so asserts compare tip names directly.
    /// </summary>
    static string Tip() => TipController.Instance.gameObject.activeSelf ? TipController.Instance.content.spriteName : "";
    // The attack of a level-1 player with the core at coreLv.
    static string Attack(int coreLv) => ((int)(UserLevelData.GetData(1).atk + Equipment.GetEquipment(coreLv, 1, 1).coreArgs[1])).ToString();
    static void Done() { Leave(); Assert.DoesNotContain("Error:", log); }
    // Frames until the server's answers are in, and the ones they bring with them (achievements) applied.
    static void Answered(Func<bool> done) { log += Run(done, 300); log += Run(() => false, 3); }
    /// <summary>
    /// The id indexes achieveList; state 1 counts as reached.
    /// </summary>
    static Func<bool> Achieved(int id) => () => PlayerData.Instance.achieveList[(ushort)id].state == 1;
    /// <summary>
    /// A reset frees every talent point (3 remain) and earns achievement 3; both must arrive before
    /// the test goes on.
    /// </summary>
    static void Reset(GeniusController g) => Answered(() => g.remainGenius.text == "3" && Achieved(3)());
    /// <summary>
    /// Counts live hangar planes in the Planes pool by the "(Zhanshu)" in their names, so a
    /// duplicated or leftover plane shows up.
    /// </summary>
    static int PlanesShown() => PathologicalGames.PoolManager.Pools["Planes"].transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name.Contains("(Zhanshu)"));

    [Fact]
    public void HangarShowsStatsAndBuysTheGemPlane()
    {
        // 1000 gems cover the 400-gem plane, leaving the 600 checked on the server.
        ZhanShuController z = Hangar("hangar-buy", a => { a.Gem = 1000; a.Assistants[3] = 1; a.Assistant = 3; a.Items[103] = 1; });
        Assert.Equal(Attack(1), z.sh.text);
        Assert.Equal(0.5f, z.assistantLvBar.value);    // assistant 3's progress: 1 of the 2 cards she needs
        Assert.False(z.lockIcon.activeSelf);
        z.Right();
        log += Run(() => z.nameSp.spriteName == "planename2", 90);
        Assert.True(z.lockIcon.activeSelf);
        z.GoGenius();                                   // locked: the buy dialog
        Assert.Equal("400", z.buyConfirm.price.text);
        z.buyConfirm.ClickYes();
        log += Run(() => !z.lockIcon.activeSelf, 300);
        Assert.Equal(1, PlayerData.Instance.hasPlane[1]);
        Assert.Equal(600, Account("hangar-buy").Gem);
        z.GoGenius();                                   // owned: its talents
        Assert.Equal(ViewID.GENIUS, UIController.Instance.curViewID);
        Done();
    }

    [Fact]
    public void QuickSwipesInTheHangarLeaveOnePlaneShown()
    {
        ZhanShuController z = Hangar("hangar-swipe");
        z.Right();
        z.Right();                                      // before the second plane has slid in
        log += Run(() => z.nameSp.spriteName == "planename3", 90);
        // 30 more frames let any late slide-in finish, which would leave a second plane shown.
        log += Run(() => false, 30);
        Assert.Equal(1, PlanesShown());
        Done();
    }

    [Fact]
    public void ALockedPlaneStaysLockedWithoutGemsOrPayment()
    {
        ZhanShuController z = Hangar("hangar-poor");   // 200 gems
        z.Right();
        z.GoGenius();
        // 200 of 400 gems: refused with tip33.
        z.buyConfirm.ClickYes();
        Assert.Equal("tip33", Tip());
        z.Right();
        log += Run(() => z.nameSp.spriteName == "planename3", 90);
        z.GoGenius();
        Assert.Equal("8", z.buyConfirm.price.text);
        z.buyConfirm.ClickYes();                        // billing answers unpaid
        // After this pay-code answer the plane must stay locked on both client and server.
        Assert.Equal("001", BillingResult.Instance.payCode);
        log += Run(() => false, 30);
        Assert.True(z.lockIcon.activeSelf);
        Assert.Equal(0, PlayerData.Instance.hasPlane[2]);
        Assert.Equal(1, Account("hangar-poor").Planes.Count);
        z.Left();
        log += Run(() => z.nameSp.spriteName == "planename2", 90);
        Done();
    }

    // The talents of the first plane (owned from the start: talents 1, 3 and 6 set, no point left, 3 resets).
    static GeniusController Talents(string name, Action<Server.Account> setUp = null)
    {
        ZhanShuController z = Hangar(name, setUp);
        z.GoGenius();
        // Ten frames for the talent view to open before its instance is read.
        log += Run(() => false, 10);
        return GeniusController.Instance;
    }

    static GeniusPoint Point(GeniusController g, int i) => g.trees[0].allGenius[i];

    [Fact]
    public void TalentPointsAreSpentTakenBackAndSaved()
    {
        GeniusController g = Talents("genius-spend");
        // Spends one of the 3 resets (3 → 2) and frees every point, so point 0 starts at 0.
        g.ResetGenius(null);
        Reset(g);
        Assert.Equal("2", g.resetCount.text);
        Assert.Equal(0, Point(g, 0).pointNum);
        Point(g, 0).SendMessage("OnClick");
        // Adjust1 adds a point to the selected talent (3 → 2 left) and Adjust2 takes it back; the
        // last Adjust1 leaves one point for Back to save.
        g.Adjust1();
        Assert.Equal(1, Point(g, 0).pointNum);
        Assert.Equal("2", g.remainGenius.text);
        g.Adjust2();
        Assert.Equal("3", g.remainGenius.text);
        g.Adjust1();
        g.Back();
        // The server shows 2 points left and only the first talent at 1.
        log += Run(() => Account("genius-spend").Planes[1].Remain == 2, 300);
        Assert.Equal(new ushort[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 }, Account("genius-spend").Planes[1].Genius);
        Assert.Equal(ViewID.ZHANSHU, UIController.Instance.curViewID);
        Done();
    }

    [Fact]
    public void TalentsKeepToTheRemainingPointsTheTreeAndWhatIsSaved()
    {
        GeniusController g = Talents("genius-rules");
        Point(g, 1).SendMessage("OnClick");
        g.Adjust1();                                    // no point left
        Assert.Equal("tip34", Tip());
        Assert.Equal(0, Point(g, 1).pointNum);
        Point(g, 0).SendMessage("OnClick");
        g.Adjust2();                                    // a saved point stays
        Assert.Equal(1, Point(g, 0).pointNum);
        // With all points free after the reset, the next refusal can only come from the tree rule.
        g.ResetGenius(null);
        Reset(g);
        Point(g, 3).SendMessage("OnClick");
        g.Adjust1();                                    // the row above has no point
        Assert.Equal("tip39", Tip());
        Assert.Equal(0, Point(g, 3).pointNum);
        Done();
    }

    [Fact]
    public void ResetsAreBoughtWithGems()
    {
        // No resets left and 200 gems, at 150 a reset: only one can be bought.
        GeniusController g = Talents("genius-buy", a => { a.ResetGenius = 0; a.Gem = 200; });
        g.ResetGenius(null);
        Assert.True(g.buyResetCountDialog.activeSelf);
        Assert.Equal("150", g.vipPrice.text);
        g.BuyResetCount();
        log += Run(() => g.resetCount.text == "1", 300);
        g.ResetGenius(null);
        Reset(g);
        g.ResetGenius(null);
        g.BuyResetCount();                              // 50 gems left
        Assert.Equal("tip33", Tip());
        // The refused buy leaves the server's gems at 200 − 150 = 50.
        Assert.Equal(50, Account("genius-buy").Gem);
        Done();
    }

    [Fact]
    public void APlaneIsAdvancedWithMaterials()
    {
        // Guide flag 2 on stage 1-16 lets the advance panel open; 20 of each material meets what
        // the panel asks.
        GeniusController g = Talents("advance", a => { a.Gates["1-16"] = new Server.Gate { GuideFlag = 2 }; a.Items[11] = 20; a.Items[12] = 20; });
        Click(g.jinjieShowBn);
        Assert.True(g.jinjiePanel.activeSelf);
        Assert.Equal("20/20", g.jinjieItems[0].text);
        Click(g.jinjieBn);
        log += Run(() => g.planeLv.text == "进阶+2", 300);
        Assert.Equal(2, PlayerData.Instance.planeLevels[0]);
        Assert.Equal(2, Account("advance").Planes[1].Level);
        // Advancing spends all 20 of item 11.
        Assert.Equal(0, PlayerData.Instance.HasItem(11));
        Done();
    }

    [Fact]
    public void TheAdvancePanelClosedAtOnceShowsNoPlane()
    {
        GeniusController g = Talents("advance-close", a => a.Gates["1-16"] = new Server.Gate { GuideFlag = 2 });
        Click(g.jinjieShowBn);
        g.HideJinJiePanel();                            // before its plane comes (0.6 s)
        // 30 frames (1 s) outlast the 0.6 s wait for the plane.
        log += Run(() => false, 30);
        Assert.False(g.jinjiePanel.activeSelf);
        Assert.Equal(0, PlanesShown());
        Done();
    }

    [Fact]
    public void AdvancementRefusesWithoutMaterialsOrBeforeItsGuide()
    {
        GeniusController g = Talents("advance-no", a => a.Gates["1-16"] = new Server.Gate { GuideFlag = 2 });
        Click(g.jinjieShowBn);
        // This account has no materials: the bar reports failure with tip30 and the level stays 1.
        Click(g.jinjieBn);
        log += Run(() => false, 30);
        Assert.False(UpgradeBar.Instance.success);
        Assert.Equal("tip30", UpgradeBar.Instance.tipName);
        Assert.Equal(1, PlayerData.Instance.planeLevels[0]);
        g.HideJinJiePanel();
        GateData.GetData("1-16").guideFlag = 0;         // stage 1-16's guide not yet seen
        Click(g.jinjieShowBn);
        // With the guide unseen the panel does not open at all.
        Assert.Equal("tip22", Tip());
        Assert.False(g.jinjiePanel.activeSelf);
        Done();
    }

    [Fact]
    public void EquipmentIsUpgradedWithMaterialsShowingStatsBeforeAndAfter()
    {
        ZhanShuController z = Hangar("equip", a => a.Items[21] = 5);
        z.GoShengji();
        log += Run(() => false, 10);
        ZhuangbeiShengji e = ZhuangbeiShengji.Instance;
        e.ShowEquip2();
        Assert.Equal(((int)Equipment.GetEquipment(1, 2, 1).capacityArgs[1]).ToString(), e.after[1].text);
        e.ShowEquip1();
        string after = e.after[0].text;
        // Before and after differ; after the upgrade, the new before equals this after.
        Assert.NotEqual(e.before[0].text, after);
        Click(e.upgradeBn);
        // The upgrade also completes daily task 6, which comes with the answer.
        Answered(() => e.lv.text == "2" && PlayerData.Instance.dayTask[6] == 1);
        Assert.Equal(after, e.before[0].text);
        Assert.Equal(2, Account("equip").Equip[0]);
        e.ShowEquip3();
        Click(e.upgradeBn);                             // the materials are spent
        log += Run(() => false, 30);
        Assert.Equal("tip31", UpgradeBar.Instance.tipName);
        Assert.Equal(1, PlayerData.Instance.equip3Lv);
        e.Back();                                       // the hangar shows the new attack
        // Equipment 1 is the core here: at level 2 the hangar's attack becomes Attack(2).
        log += Run(() => z.sh.text != Attack(1), 60);
        Assert.Equal(Attack(2), z.sh.text);
        Done();
    }

    [Fact]
    public void AnOwnedAssistantLevelsUpToFive()
    {
        ZhanShuController z = Hangar("assistant", a => { a.Assistants[2] = 3; a.Items[102] = 30; });
        z.GoAssistant();
        log += Run(() => false, 10);
        AssistantController c = UnityEngine.Object.FindObjectOfType<AssistantController>();
        Assert.False(c.upgradeBn.activeSelf);           // assistant 1, not owned
        c.PlaneClick();
        // Tapping an assistant not owned shows tip14.
        Assert.Equal("tip14", Tip());
        Click(c.rightbn);
        // Moving right reaches assistant 2, set to level 3 on the server.
        Assert.Equal("3", c.lv.text);
        Click(c.upgradeBn);
        // Level 4 also earns achievement 9; at level 5 the button hides and all 30 of item 102 are
        // spent.
        Answered(() => c.lv.text == "4" && Achieved(9)());
        Click(c.upgradeBn);
        log += Run(() => c.lv.text == "5", 300);
        Assert.False(c.upgradeBn.activeSelf);
        Assert.Equal(5, Account("assistant").Assistants[2]);
        Assert.Equal(0, PlayerData.Instance.HasItem(102));
        Click(c.leftbn);
        Assert.Equal(PlayerData.assistantNames[0], c.assistantName.text);
        Done();
    }
}
