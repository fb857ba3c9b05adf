/*
 * Tests the game's social, XL-ranking (YueQian), ranking, activity and battle screens against an
 * in-process server shared through ServerFixture. A test seeds server accounts with Other, logs in
 * and enters the Menu scene through TestWorld, then steps frames with Run until a condition or a
 * frame limit before checking the UI, PlayerData and the server's own account record. World
 * derives the expected order of a ranking from every account the server holds, so accounts left by
 * earlier tests fit in too. Tests end with Leave and assert that the captured log holds no
 * "Error:" line.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

public class SocialJobTests : IClassFixture<ServerFixture>
{
    // Accounts for the world ranking and friends, on the server stand-in.
    static Server.Account Other(string name, uint power)
    {
        // The server's work runs on pool threads, so its account table is only read or changed
        // under this lock.
        lock (Server.Accounts.Lock)
        {
            // Finding before registering lets a second call with the same name reuse the account;
            // the power is set again on each call.
            var a = Server.Accounts.Find(name) ?? Server.Accounts.Register(name, "xs123456");
            a.Power = power;
            return a;
        }
    }

    // The server's power or XL ranking, best first (every test's accounts are in it).
    static string[] World(Func<Server.Account, uint> score)
    {
        // ThenBy(Id) gives equal scores a fixed order, so two accounts both at 100 come lowest Id
        // first, the same order the tests expect of the server's lists.
        lock (Server.Accounts.Lock) return Server.Accounts.All.OrderByDescending(score).ThenBy(x => x.Id).Select(x => x.Shown).ToArray();
    }

    [Fact]
    public void SocialComparesPowerListsFriendsPagesTheWorldAndUpgradesHelping()
    {
        var friends = new[] { Other("soc-f1", 500), Other("soc-f2", 300) };
        // Scores 900000 to 900024 outrank the player's 400 and give the ranking more than 20 rows,
        // so a second page exists.
        for (int i = 0; i < 25; i++) Other("soc-w" + i, 900000u + (uint)i);
        // Six of item 41 covers the first help level, which takes five.
        string log = EnterMenu("soc-me", a => { a.Power = 400; foreach (var f in friends) a.Friends.Add(f.Id); a.Items[41] = 6; });
        UIController.Instance.GotoView(ViewID.SOCIAL);
        var social = UnityEngine.Object.FindObjectOfType<SocialController>();
        // Both friend slots filled and the own-power label set mean the social data has arrived.
        log += Run(() => social.f4Powers[1].data != null && social.myZL.text != "", 300);
        Assert.Equal(PlayerData.Instance.selfPower.ToString(), social.myZL.text);
        // Only active slots count; the friends come highest power first, 500 then 300.
        Assert.Equal(new[] { "soc-f1", "soc-f2" }, social.f4Powers.Where(p => p.gameObject.activeSelf).Select(p => p.data.name));
        social.friendBn.SendMessage("OnClick");
        // A condition that is never true simply steps the full 30 frames.
        log += Run(() => false, 30);
        Assert.Equal(2, social.friendGrid.GetComponentsInChildren<FriendItem>().Length);
        social.rankBn.SendMessage("OnClick");
        log += Run(() => social.rankGrid.transform.childCount >= 20, 300);
        // The top row is whichever account has the most power on the whole server, not only this
        // test's accounts.
        Assert.Equal(World(x => x.Power)[0], social.rankGrid.transform.GetChild(0).GetComponent<RankItem>().name.text);
        log += Run(() => false, 90);   // the rows come in one by one
        // Row 19 is the last of a first page of 20.
        GameObject row = social.rankGrid.transform.GetChild(19).gameObject;
        row.SendMessage("OnDrag", new Vector2(0, 5000));   // dragged past the bottom and let go
        row.SendMessage("OnPress", false);
        log += Run(() => social.rankGrid.transform.childCount > 20, 300);   // the next page
        // The row named item20 is the 21st entry, so it matches World index 20.
        Assert.Equal(World(x => x.Power)[20], social.rankGrid.transform.Find("item20").GetComponent<RankItem>().name.text);
        social.helpLevelUpgradeBn.SendMessage("OnClick");
        log += Run(() => PlayerData.Instance.helpLevel == 1, 300);
        // Six items minus the five the upgrade takes leaves one.
        Assert.Equal(1, PlayerData.Instance.HasItem(41));
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void YueQianShowsXLRanksClaimsTheRankBoxOnceAndGoesToReady()
    {
        var friend = Other("xl-f1", 100);
        // Other takes the same lock again; C# locks can be re-entered by the thread that holds
        // them, so the nesting does not block.
        for (int i = 0; i < 25; i++) lock (Server.Accounts.Lock) Other("xl-w" + i, 100).XLScore = 800000u + (uint)i;
        lock (Server.Accounts.Lock) friend.XLScore = 500;
        // 4000000000 still fits in a uint and is above every XL score set in these tests, so the
        // player ranks first; GetXLReward = 1 makes the rank box claimable.
        string log = EnterMenu("xl-me", a => { a.XLScore = 4000000000; a.GetXLReward = 1; a.Friends.Add(friend.Id); });
        UIController ui = UIController.Instance;
        ui.GotoView(ViewID.YUEQIAN);
        var yq = UnityEngine.Object.FindObjectOfType<YueQianController>();
        log += Run(() => yq.myRank.text != "" && yq.f4[1].name.text != "", 300);
        Assert.Equal("1", yq.myRank.text);
        // The slots show the player and the friend, highest XL score first.
        Assert.Equal(new[] { "xl-me", "xl-f1" }, yq.f4.Where(f => f.gameObject.activeSelf).Select(f => f.name.text));
        yq.ShowRank();
        log += Run(() => yq.grid.transform.childCount >= 20, 300);
        log += Run(() => false, 90);   // the rows come in one by one
        GameObject row = yq.grid.transform.GetChild(19).gameObject;
        row.SendMessage("OnDrag", new Vector2(0, 5000));
        row.SendMessage("OnPress", false);
        log += Run(() => yq.grid.transform.childCount > 20, 300);
        Assert.Equal(World(x => x.XLScore)[20], yq.grid.transform.Find("item20").GetComponent<RankItem>().name.text);
        int gems = PlayerData.Instance.gem;
        yq.ShowRewardBox();
        yq.SendGetXLReward();
        log += Run(() => PlayerData.Instance.gem > gems, 300);
        // Rank 1 gives 100 gems, so the gem count rises by exactly 100.
        Assert.Equal(gems + 100, PlayerData.Instance.gem);   // rank 1: the first box, 100 gems and more
        yq.ShowRewardBox();
        yq.SendGetXLReward();
        log += Run(() => false, 30);
        // A second claim gives nothing: the count stays at gems + 100.
        Assert.Equal(gems + 100, PlayerData.Instance.gem);
        yq.GoReady1();
        Assert.Equal(ViewID.READY, ui.curViewID);
        Assert.Equal(1, PlayerData.Instance.battleMode);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void RankControllerPagesTheScoreRankingThroughFJSocket()
    {
        // Fourteen accounts at 5000000 and up fill two pages of seven rows, and the player's 1000
        // places below them.
        for (int i = 0; i < 14; i++) lock (Server.Accounts.Lock) Other("rk-w" + i, 100).XLScore = 5000000u + (uint)i;
        string log = EnterMenu("rk-me", a => a.XLScore = 1000);
        var rank = UIController.Instance.GetComponentsInChildren<RankController>(true).Single();
        // Reads the text of the named label under row i of the ranking.
        Func<int, string, string> cell = (i, n) => rank.lines[i].transform.Find(n).GetComponent<UILabel>().text;
        rank.panel_menu.transform.Find("allButton/rank").SendMessage("OnClick");   // the menu's ranking button
        Assert.False(rank.panel_menu.activeSelf);
        log += Run(() => cell(0, "Name") != "", 300);
        string[] world = World(x => x.XLScore);
        // Rows 0 to 6 hold the first seven entries of the server-wide XL order.
        Assert.Equal(new[] { world[0], world[6] }, new[] { cell(0, "Name"), cell(6, "Name") });
        // Row 7 is the player's own line, with their rank and score.
        Assert.Equal(PlayerData.Instance.selfXLRank.ToString(), cell(7, "No"));
        Assert.Equal("1000", cell(7, "Score"));
        rank.NextPage();
        log += Run(() => cell(0, "Name") != world[0], 300);
        // The second page holds entries 7 to 13.
        Assert.Equal(new[] { world[7], world[13] }, new[] { cell(0, "Name"), cell(6, "Name") });
        rank.PrePage();
        log += Run(() => cell(0, "Name") == world[0], 300);
        Assert.Equal(world[0], cell(0, "Name"));
        rank.Back();
        Assert.True(rank.panel_menu.activeSelf);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void MessageHandlerSavesTheBattleWhenTheServerTakesItsResult()
    {
        FrameLoop.Reset();
        // A fresh PlayerData keeps earlier tests' stage and mode out of this battle.
        PlayerData pd = PlayerData.Instance = new PlayerData();
        LogIn("rk-battle");
        pd.mGuideNo = PlayerData.guideLength;
        // Normal mode on stage 1-2, which the record's fields 9 and 10 should echo.
        pd.battleMode = 0; pd.bigGateId = 1; pd.smallGateId = 2;
        // Clearing the saved results makes the wait below see only this battle's record.
        PlayerPrefs.SetString("battleResults", "");
        FJSocket.Instance.receiveScore = FJSocket.Instance.receiveFail = false;   // earlier tests' battles and dropped connections
        Scenes.Register();
        Application.LoadLevel("Main");
        // Waits until the battle has begun and scored, up to 600 frames.
        string log = Run(() => GameControl.instance && GameControl.instance.score > 0, 30 * 20);
        GameControl.instance.reviveControl.OnNo();   // shot down, the player gives up: the result goes to the server
        log += Run(() => PlayerPrefs.GetString("battleResults", "") != "", 300);
        string[] record = PlayerPrefs.GetString("battleResults", "").Split(',');   // one battle: plane, date, score... stage 1-2
        Assert.Equal(GameControl.instance.score.ToString(), record[2]);
        Assert.Equal(new[] { "1", "2" }, record.Skip(9).Take(2));
        // A saved battle has 12 comma-separated fields: score at index 2, stage numbers at 9 and
        // 10.
        Assert.Equal(12, record.Length);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    // A player past the guides of gate 1-11 (activities) and of each page opens the activities from the menu, on the given page.
    static ActivityController OpenActivity(string name, Action<Server.Account> setUp = null, string page = "ClickPage1")
    {
        // The setUp runs after the gate and guide defaults, so a test can add to or override them.
        EnterMenu(name, a => { a.Gates["1-11"] = new Server.Gate { Stars = 3, GuideFlag = 2 }; a.FirstView = new ushort[] { 1, 1, 1, 1, 1 }; setUp?.Invoke(a); });
        // Notice opens the activities from the menu.
        UIController.Instance.panel_menu.GetComponent<MenuController>().Notice();
        Run(() => ActivityController.Instance != null, 60);
        Run(() => false, 10);   // page 1 comes first
        ActivityController act = ActivityController.Instance;
        // Page switches are the controller's own message handlers, called by name.
        act.SendMessage(page);
        Run(() => false, 10);
        return act;
    }

    // Runs a test at the given local hour, whatever the real time: the client and the server read DateTime.Now, so the process's
    // time zone is set to one where it is that hour now.
    static void AtHour(int hour, Action test)
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        // Offset in hours east of UTC that makes local time equal hour; +36 keeps the left side of
        // % positive. For hour 12 at 15 UTC: (12 - 15 + 36) % 24 - 12 = -3, three hours west. The
        // result runs from -12 to 11.
        int east = (hour - DateTime.UtcNow.Hour + 36) % 24 - 12;
        try
        {
            // In the tz database's Etc zones the sign is inverted, so Etc/GMT+3 is three hours
            // west of UTC; east -3 thus becomes Etc/GMT+3.
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (east > 0 ? "-" : "+") + Math.Abs(east));
            // TimeZoneInfo caches the local zone, so the new TZ is only read after the cache is
            // cleared.
            TimeZoneInfo.ClearCachedData();
            test();
        }
        finally
        {
            // Restores the earlier value; a null one removes the variable.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void DailyTaskMilestonesAreClaimedOnceTheirPointsAreReached()
    {
        var act = OpenActivity("act-tasks", a =>
        {
            a.Day = DateTime.Today; a.Level = 10;   // today's tasks: 20 + 20 + 10 points
            // Progress per daily task, by task id.
            foreach (var (id, n) in new (ushort, ushort)[] { (1, 5), (2, 2), (3, 1), (4, 0), (5, 2), (6, 0) }) a.DayTask[id] = n;
        });
        Assert.True(act.page1.activeSelf);
        Assert.Equal("50", act.taskTotalPercent.text);
        // Task 3 stands at one of its three steps.
        Assert.Equal(new[] { 1f, 1f, 1 / 3f, 0f, 1f, 0f }, act.sixTaskBar.Select(b => b.value));
        PlayerData pd = PlayerData.Instance;
        int money = pd.money;
        string log = "";
        // Rewards 3 and 4 need more than the 50 points, and the final click repeats reward 1,
        // which is already taken.
        foreach (string click in new[] { "ClickTaskReward1", "ClickTaskReward2", "ClickTaskReward3", "ClickTaskReward4", "ClickTaskReward1" })
        {
            act.SendMessage(click);
            log += Run(() => false, 30);
        }
        // Only the first two milestones pay: 100 money and the counts of items 11 and 12.
        Assert.Equal(money + 100, pd.money);
        Assert.Equal(new[] { 26, 11 }, new[] { pd.HasItem(11), pd.HasItem(12) });
        Assert.Equal(new ushort[] { 1, 1, 0, 0 }, pd.getTaskReward);
        // Grey marks a claimed milestone, black one not yet claimed.
        Assert.Equal(new[] { Color.gray, Color.gray, Color.black, Color.black }, act.fourTaskReward.Select(r => r.color));
        // The server's record agrees with the client's.
        lock (Server.Accounts.Lock) Assert.Equal(new ushort[] { 1, 1, 0, 0 }, Server.Accounts.Find("act-tasks").TaskReward);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void FreeStaminaIsClaimedOnceInsideItsHours() => AtHour(12, () =>
    {
        var act = OpenActivity("act-tili", page: "ClickPage2");
        UISprite lunch = act.tili1.GetComponent<UISprite>(), dinner = act.tili2.GetComponent<UISprite>();
        // At noon lunch can be claimed and dinner is not yet open.
        Assert.Equal(new[] { "rewardbn", "nottime" }, new[] { lunch.spriteName, dinner.spriteName });
        int tili = PlayerData.Instance.tili;
        act.tili1.SendMessage("OnClick");
        string log = Run(() => lunch.spriteName == "got", 300);
        // One lunch claim adds 60 stamina.
        Assert.Equal(tili + 60, PlayerData.Instance.tili);
        act.tili1.SendMessage("OnClick");   // spent
        act.tili2.SendMessage("OnClick");   // not yet dinner
        log += Run(() => false, 30);
        Assert.Equal(tili + 60, PlayerData.Instance.tili);
        Leave();
        Assert.DoesNotContain("Error:", log);
    });

    [Fact]
    public void AnAchievementIsClaimedFromItsCategoryOnPageThree()
    {
        // Achievement 2 is set finished (1) and achievement 3 claimed (2).
        var act = OpenActivity("act-achieve", a => { a.Achieve[2] = 1; a.Achieve[3] = 2; }, "ClickPage3");
        Assert.True(act.page3.activeSelf);
        act.TurnMiddle(0);
        // Waits until the fifth slot of the category is shown.
        string log = Run(() => act.F5[4].activeSelf, 120);
        Assert.Equal(new ushort[] { 2, 1, 4, 5, 3 }, act.F5Item.Select(i => i.id));   // finished first, claimed last
        // The first item is achievement 2, the finished one.
        act.F5Item[0].SendMessage("OnClick");
        Assert.Equal("x30", act.achieveRewardCount.text);
        int gem = PlayerData.Instance.gem;
        act.GetAchieveReward();
        // State 2 marks achievement 2 as claimed.
        log += Run(() => PlayerData.Instance.achieveList[2].state == 2, 300);
        log += Run(() => false, 10);
        Assert.Equal(gem + 30, PlayerData.Instance.gem);
        act.GetAchieveReward();
        log += Run(() => false, 30);
        // A second claim adds no gems.
        Assert.Equal(gem + 30, PlayerData.Instance.gem);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void TheAchievementPopupLeadsToTheFinishedAchievement()
    {
        string log = EnterMenu("act-popup", a => { a.Gates["1-11"] = new Server.Gate { Stars = 3, GuideFlag = 2 }; a.FirstView = new ushort[] { 1, 1, 1, 1, 1 }; });
        FJSocket2.Instance.SendSetAchieve(15);   // as the socket does when the three parts reach level 15
        log += Run(() => GetAchieve.Instance != null && GetAchieve.Instance.gameObject.activeSelf, 300);
        // Titles are read at the achievement id minus one.
        Assert.Equal(AchieveData.achieveTitles[14], GetAchieve.Instance.title.text);
        GetAchieve.Instance.GoActivity();
        log += Run(() => ActivityController.Instance != null && ActivityController.Instance.achieveDes.text != "", 150);
        ActivityController act = ActivityController.Instance;
        Assert.True(act.page3.activeSelf);
        Assert.Equal(PlayerData.Instance.achieveList[15].des, act.achieveDes.text);
        Assert.Equal(Color.white, act.getAchieveRewardBn.color);   // ready to claim
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void SocialKeepsItsFourSlotsWhenTheHelperPanelAsksForTenFriends()
    {
        // Six friends with power 1000 to 1005.
        var friends = Enumerable.Range(0, 6).Select(i => Other("soc-h" + i, 1000u + (uint)i)).ToArray();
        string log = EnterMenu("soc-helper", a => { foreach (var f in friends) a.Friends.Add(f.Id); });
        UIController ui = UIController.Instance;
        ui.GotoView(ViewID.SOCIAL);
        log += Run(() => false, 60);
        ui.GotoView(ViewID.HELPER);   // its friend list: ten friends' power, which Social also hears
        // Waits until all six friends' power has arrived.
        log += Run(() => PlayerData.Instance.friendPowerRank.Count == 6, 300);
        log += Run(() => false, 30);
        var social = ui.GetComponentsInChildren<SocialController>(true).Single();
        // The four slots keep the four highest of the six, best first.
        Assert.Equal(new[] { "soc-h5", "soc-h4", "soc-h3", "soc-h2" }, social.f4Powers.Select(p => p.data.name));
        // The helper's own list shows all six.
        Assert.Equal(6, ui.GetComponentsInChildren<HelperController>(true).Single().friendGrid.transform.childCount);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void HelpUpgradeWithoutTheMaterialsShowsTheTipAndAsksNothing()
    {
        // Four of item 41 is one short of the first level.
        string log = EnterMenu("soc-poor", a => a.Items[41] = 4);   // level 1 takes 5
        UIController.Instance.GotoView(ViewID.SOCIAL);
        log += Run(() => false, 30);
        UIController.Instance.GetComponentsInChildren<SocialController>(true).Single().helpLevelUpgradeBn.SendMessage("OnClick");
        log += Run(() => false, 30);
        Assert.Equal("tip9", UpgradeBar.Instance.tipName);
        Assert.Equal(0, PlayerData.Instance.helpLevel);
        // The server still has 4, so no upgrade request reached it.
        lock (Server.Accounts.Lock) Assert.Equal(4, Server.Accounts.Find("soc-poor").Items[41]);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void GoReady2RefusesWithNoXLTriesLeftUntilAVipLevelAddsOne()
    {
        // Three tries already used today leave none at VIP 0.
        string log = EnterMenu("xl-spent", a => { a.Day = DateTime.Today; a.UsedXL = 3; });
        UIController ui = UIController.Instance;
        ui.GotoView(ViewID.YUEQIAN);
        log += Run(() => false, 30);
        var yq = ui.GetComponentsInChildren<YueQianController>(true).Single();
        Assert.Equal("0", yq.remainCount.text);
        yq.GoReady2();
        // Refused: the view stays on YUEQIAN with tip38 shown.
        Assert.Equal(ViewID.YUEQIAN, ui.curViewID);
        Assert.Equal("tip38", TipController.Instance.content.spriteName);
        FJSocket2.Instance.SendRecharge(6);   // VIP 1: one more try a day
        log += Run(() => yq.remainCount.text == "1", 300);
        yq.GoReady2();
        Assert.Equal(ViewID.READY, ui.curViewID);
        // Battle mode 2 is the one GoReady2 starts; GoReady1 starts mode 1.
        Assert.Equal(2, PlayerData.Instance.battleMode);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void TheFirstXLScoreEarnsTheRankRewardBox()
    {
        FrameLoop.Reset();
        PlayerData.Instance = new PlayerData();
        LogIn("xl-first");
        Assert.Equal(0, PlayerData.Instance.getXLReward);
        // Two scores in a row, 1000 then 2000.
        FJSocket2.Instance.SendXLBattleEnd(1000, "", 1, 0, 1, 0, 0);   // as the result screen sends an XL run's end
        FJSocket2.Instance.SendXLBattleEnd(2000, "", 1, 0, 1, 0, 0);
        Run(() => PlayerData.Instance.selfXLScore == 2000, 300);
        LogIn("xl-first");   // the box shows from the next log-in on
        // The box flag is only filled in at log-in, so it shows after logging in again.
        Assert.Equal(1, PlayerData.Instance.getXLReward);
        lock (Server.Accounts.Lock) Server.Accounts.Find("xl-first").GetXLReward = 0;   // claimed
        FJSocket2.Instance.SendXLBattleEnd(3000, "", 1, 0, 1, 0, 0);
        Run(() => PlayerData.Instance.selfXLScore == 3000, 300);
        // A later, better score leaves the flag at 0.
        lock (Server.Accounts.Lock) Assert.Equal(0, Server.Accounts.Find("xl-first").GetXLReward);   // once, not at each better score
    }

    [Fact]
    public void FreeStaminaIsRefusedOutsideItsHoursAndTheSecondTime() => AtHour(15, () =>
    {
        var act = OpenActivity("act-tili-late", page: "ClickPage2");
        // At 15:00 the lunch window has closed and dinner's has not opened.
        Assert.Equal(new[] { "timeout", "nottime" }, new[] { act.tili1, act.tili2 }.Select(t => t.GetComponent<UISprite>().spriteName));
        int tili = PlayerData.Instance.tili;
        act.tili1.SendMessage("OnClick");
        act.tili2.SendMessage("OnClick");
        // Asking the server directly at this hour adds no stamina either.
        FJSocket2.Instance.SendGetTili();   // asked all the same: the server refuses too
        string log = Run(() => false, 30);
        Assert.Equal(tili, PlayerData.Instance.tili);
        // The inner AtHour puts TZ back to the 15:00 zone when it ends.
        AtHour(18, () =>
        {
            FJSocket2.Instance.SendGetTili();
            // Two requests inside the dinner hours yield one claim of 60.
            FJSocket2.Instance.SendGetTili();
            log += Run(() => false, 60);
        });
        Assert.Equal(tili + 60, PlayerData.Instance.tili);
        Leave();
        Assert.DoesNotContain("Error:", log);
    });
}

