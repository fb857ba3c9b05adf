using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;
using static TestWorld;

// Jobs 18-23: the battle (scene Main) from the sortie to the result, and the rules it rests on.
public class BattleJobTests : IClassFixture<ServerFixture>
{
    static Transform Spawn(string pool, string prefab, Vector3 at)
    {
        Transform t = PoolManager.Pools[pool].Spawn(PoolManager.Pools[pool].prefabs[prefab]);
        t.position = at;
        return t;
    }

    // From the menu of a logged-in player (past the first-run guides) into the battle, as the player starts it: READY's GoGame
    // for stage 1-1 (mode 0), HELPER's GoGame for a YQ or XL run (modes 1 and 2).
    static string Sortie(string name, int mode, Action<Server.Account> setUp, int idleSeconds = 0)
    {
        string log = EnterMenu(name, a => { a.FirstView[2] = 2; setUp?.Invoke(a); });
        // At 30 frames to a second, the 1,000 s of the first test are 30,000 frames.
        FrameLoop.Run(idleSeconds * 30);   // the player stays in the menu a while
        PlayerData pd = PlayerData.Instance;
        pd.battleMode = mode; pd.bigGateId = 1; pd.smallGateId = 1; pd.enemyFlag = 1;
        UIController.Instance.GotoView(mode == 0 ? ViewID.READY : ViewID.HELPER);
        // A condition that never holds just runs the 30 frames, so the view is open before its
        // GoGame is called.
        log += Run(() => false, 30);
        if (mode == 0) ReadyController.Instance.GoGame(); else UnityEngine.Object.FindObjectOfType<HelperController>().GoGame();
        // Run gives up after its frames without failing, so the assert below is what catches a
        // scene that never came.
        log += Run(() => Application.loadedLevelName == "Main", 3000);
        Assert.Equal("Main", Application.loadedLevelName);
        // Two more frames, so the new scene's objects have run before the caller reads
        // GameControl.
        return log + Run(() => false, 2);
    }

    // Stage 1-1 set up straight away for one plane, without the server (for the rules); setUp adds to the player's data.
    internal static void Battle(int plane, Action<PlayerData> setUp = null)
    {
        // The earlier scene and frame clock go first, so nothing of a previous battle runs on into
        // this one.
        Leave();
        FrameLoop.Reset();
        PlayerData pd = PlayerData.Instance = new PlayerData();
        pd.mGuideNo = PlayerData.guideLength;
        pd.playerLevel = 20; pd.equip1Lv = pd.equip2Lv = pd.equip3Lv = 1;
        pd.battleMode = 0; pd.bigGateId = 1; pd.smallGateId = 1; pd.curPlane = plane;
        // After the defaults, so setUp can override them, and before the load, so the scene reads
        // its values.
        setUp?.Invoke(pd);
        Scenes.Register();
        Application.LoadLevel("Main");
        FrameLoop.Run(2);
    }

    // One finger on the touch pad moving the plane by a world distance (the pad turns pixels into world units).
    static void Drag(Vector2 world)
    {
        Input.SetTouches(new Touch());
        FrameLoop.Step();
        // The pad divides by pixelWidth / 64 again: at 640 px wide, 1 world unit is sent as 10 px.
        UnityEngine.Object.FindObjectOfType<TouchControl>().SendMessage("OnDrag", world * (UICamera.currentCamera.pixelWidth / 64f));
        // The finger is lifted so later frames see no touch.
        Input.SetTouches();
    }

    // An enemy bullet brings the plane down (once its invincibility is over); the revive offer comes 2 s later.
    static string Fall(GameControl gc)
    {
        string log = Run(() => !gc.player.gameObject.activeSelf || !gc.player.hp.statusEffects.invincible, 300);
        // A plane already down needs no bullet.
        if (gc.player.gameObject.activeSelf)
        {
            SimpleBullet shot = Spawn("Bullets", "EnemyBullet", gc.player.transform.position).GetComponent<SimpleBullet>();
            // A million damage gets through any crystals, shield and hull in one hit; speed 0
            // keeps the bullet on the plane.
            shot.damage = 1e6f;
            shot.speed = 0;
        }
        // The game stops the clock for the revive offer (or the result), so a time scale of 0
        // marks that the fall was taken.
        return log + Run(() => Time.timeScale == 0, 300);
    }

    static string SkipCountUps(ResultControl result)
    {
        result.touchPad.SendMessage("OnClick");
        return Run(() => result.exitButton.activeSelf, 300);
    }

    // Sets Random so that the next draws of wanted() come out as it wants (a fixed seed stands for the dice).
    static void Seed(Func<bool> wanted)
    {
        // Tries seeds 1, 2, 3 and so on until wanted() draws what it asks for. wanted() must draw
        // in the same order as the game does, and the loop has no end if no seed fits.
        int s = 0;
        do UnityEngine.Random.seed = ++s; while (!wanted());
        // wanted() used up the draws of seed s, so s is set again for the game to draw the same
        // values.
        UnityEngine.Random.seed = s;
    }

    [Fact]
    public void CampaignStageIsWonAndTheMenuCountsItsStarsAndLoot()
    {
        string name = "battle-gq";
        // Level 10 with 5,490 exp, so the battle's exp is enough to reach level 11.
        Sortie(name, 0, a => { a.Level = 10; a.Exp = 5490; }, idleSeconds: 1000);   // late in a session: the clock past 1,000 s
        GameControl gc = GameControl.instance;
        PlayerData pd = PlayerData.Instance;
        GateData.GetData("1-1").starCount = 0;   // the game's gate table is one per process: as this new player has it
        int money = pd.money, hits = 0;
        gc.player.hp.onHurt += hp => hits++;
        // Three times the normal speed; 30 * 80 frames below is then 80 s of frames.
        gc.tm.SetScale(3, 1000);   // the game's own fast-forward
        string log = Run(() => gc.resultControl.gameObject.activeSelf, 30 * 80);
        Assert.True(hits > 0);   // the enemies' bullets hit the plane too
        Assert.True(gc.winTheGame && gc.resultControl.winTitle.activeSelf);   // the boss fell, then its drops were picked up
        Assert.Empty(gc.enemyList);
        Assert.Equal(0, gc.itemCount);
        Assert.True(gc.score >= 1000 && gc.coinCount > 0);
        int coins = gc.coinCount;
        log += Run(() => pd.money == money + coins, 300);   // the server took the battle end
        log += Run(() => gc.resultControl.exitButton.activeInHierarchy, 30 * 60);   // the count-ups play out untouched
        // One "show lv" line means the level count-up ran once and no more.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "show lv\n"));   // once: score, level, loot, reward
        Assert.Equal(11, pd.playerLevel);                  // a level gained on the way
        gc.resultControl.OnExit();
        log += Run(() => Application.loadedLevelName == "Menu", 300) + Run(() => false, 30);
        Assert.Equal(ViewID.GATE, UIController.Instance.curViewID);
        int stars = GateData.GetData("1-1").starCount;
        Assert.InRange(stars, 1, 3);
        // The server writes its accounts from its own side; read them under its lock.
        lock (Server.Accounts.Lock) Assert.Equal(stars, Server.Accounts.Find(name).Gates["1-1"].Stars);
        Assert.Equal(money + coins, pd.money);
        Leave();
        // Reset again so later tests in this process start with no stars on 1-1.
        GateData.GetData("1-1").starCount = 0;
        // Checked last: errors the game logs fail the test even when every assert held.
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void YqRunGoesThroughItsLevelsAndRewardWaveUntilThePlaneFalls()
    {
        Sortie("battle-yq", 1, a => a.Level = 20);
        GameControl gc = GameControl.instance;
        PlayerData pd = PlayerData.Instance;
        pd.helperId = 7;   // a helper hired in HELPER
        gc.tm.SetScale(3, 10000);
        bool rewardWave = false;
        // |= keeps a sighting of the reward wave (appearance 102) after it has gone; it is not
        // short-circuited, so it is looked at every frame.
        string log = Run(() => (rewardWave |= gc.enemyList.Any(e => e.GetComponent<Enemy>().ai?.stageData.appearance == 102))
            && gc.loader.nowDlv == 2, 30 * 60);   // level 1, its boss, the reward wave, then level 2
        Assert.True(rewardWave);
        Assert.Equal(2, gc.loader.nowDlv);
        Assert.True(gc.cooperationButton.activeSelf);   // the co-op item 1032, dropped by level 1's boss
        log += Fall(gc);
        gc.reviveControl.OnNo();
        log += Run(() => pd.YQTopLevel == 2, 300);   // the server took the run's end
        Assert.Equal(2, pd.YQTopLevel);
        Assert.Equal((uint)gc.score, pd.selfYQScore);
        log += SkipCountUps(gc.resultControl);
        gc.resultControl.rewardControl.OnExit();
        log += Run(() => Application.loadedLevelName == "Menu", 300) + Run(() => false, 30);
        Assert.Equal(ViewID.YUEQIAN, UIController.Instance.curViewID);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void XlRunSwitchesRaceWithAnAssistantPickAndRunsASpecialWave()
    {
        string name = "battle-xl";
        Sortie(name, 2, a => { a.Level = 20; a.Assistants[1] = 1; a.Assistants[3] = 1; });
        GameControl gc = GameControl.instance;
        PlayerData pd = PlayerData.Instance;
        StageLoader loader = gc.loader;
        GameObject pan = loader.assistantPanel;
        gc.tm.SetScale(3, 10000);
        // The first call only moves the run from level 1 to level 2; the race draw comes at the
        // next.
        loader.OnDLVEnd();   // as after each boss: level 1 ends, level 2 begins
        int race = loader.race;
        // Seeded before the call, so the game's own draw lands in the "another race" band.
        Seed(() => UnityEngine.Random.Range(0f, 1f) is >= 0.3f and < 0.8f);   // every second level: 30% same race, 50% another, 20% a special wave
        loader.OnDLVEnd();
        string log = Run(() => false, 2);
        Assert.NotEqual(race, loader.race);
        Assert.True(pan.activeSelf);   // the assistant pick for the new race, the game paused
        Assert.Equal(0, Time.timeScale);
        // Assistant 1, the first the account owns, is picked to begin with.
        Assert.Equal(1, pd.assistant);
        DragPan dial = pan.GetComponent<PanControl>().dragPan;
        dial.SendMessage("OnPress", true);
        // The account has assistants 1 and 3 only, so one head along goes from 1 to 3.
        dial.SendMessage("OnDrag", new Vector2(-90, 0));   // one head along the dial
        dial.SendMessage("OnPress", false);
        loader.SetAssistant();
        Assert.Equal(3, pd.assistant);
        Assert.Equal(3, CopilotData.Instance.type);
        Assert.False(pan.activeSelf);
        // The pick gives back the fast-forward's scale of 3, not 1.
        Assert.Equal(3, Time.timeScale);
        Func<bool> told = () => { lock (Server.Accounts.Lock) return Server.Accounts.Find(name).Assistant == 3; };
        log += Run(told, 60);
        Assert.True(told());   // the pick went to the server
        // Back to an odd level, so the next call is again a level with the race draw.
        loader.OnDLVEnd();
        // Range(0, 6) >= 0 always holds: it only takes the draw the game makes between the other
        // two.
        Seed(() => UnityEngine.Random.Range(0f, 1f) >= 0.8f && UnityEngine.Random.Range(0, 6) >= 0 && UnityEngine.Random.Range(0, 3) == 1);
        loader.OnDLVEnd();
        Assert.True(gc.meteoriteWarning.activeSelf);   // a meteor shower
        bool rocks = false;
        // |= keeps the sighting of a rock after the shower is over.
        log += Run(() => (rocks |= UnityEngine.Object.FindObjectOfType<Meteorite>() != null) && pan.activeSelf, 30 * 40);
        Assert.True(rocks && pan.activeSelf);   // the shower, its last rock, its reward wave, then the pick again
        loader.SetAssistant();
        log += Fall(gc);
        gc.reviveControl.OnNo();
        log += Run(() => pd.XLTopLevel == loader.disDlv, 300);
        Assert.Equal(loader.disDlv, pd.XLTopLevel);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void PlaneFliesWithinBoundsShootsPicksUpItemsAndFiresItsEx()
    {
        Battle(0);
        GameControl gc = GameControl.instance;
        Player plane = gc.player;
        Drag(new Vector2(100, 200));
        // The drag asks for (100, 200); x is held at 30 and y at 45, and z stays at -1.
        Assert.Equal(new Vector3(30, 45, -1), plane.transform.position);   // held within ±30 × ±45
        Drag(new Vector2(-32, -64));
        // From (30, 45) a drag of (-32, -64) gives (-2, -19): within the bounds, so nothing is
        // held back.
        Assert.Equal(new Vector3(-2, -19, -1), plane.transform.position);
        string log = Run(() => UnityEngine.Object.FindObjectsOfType<SimpleBullet>().Any(b => b.targetTag != "Player"), 60);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<SimpleBullet>(), b => b.targetTag != "Player");   // it shoots by itself
        // HP at 0 so the HP item's gain shows.
        plane.hp.valueE = 0;
        foreach (string item in new[] { "Item1001", "Item1006", "Item1031", "Item1021", "Item1041", "Item1201", "BombItem" })
            Spawn("Items", item, plane.transform.position);
        log += Run(() => gc.itemCount == 0 && plane.hadBombCount == 1, 90);   // they home in on the plane
        Assert.Equal((1, 5, 2), (gc.coinCount, gc.jewelCount, gc.powerLevel));   // a coin, gems, exp to the next power level
        Assert.True(plane.hp.valueE >= plane.hp.maxEHP * 0.15f);               // HP
        Assert.Equal(1, gc.resultControl.loot[11]);                           // a material
        Assert.Equal(1, gc.resultControl.loot[61]);                           // an assistant card
        Assert.True(gc.bombButton.activeSelf);                                // an EX charge
        gc.OnBombButton();
        Assert.Equal(0, plane.hadBombCount);
        Assert.False(gc.bombButton.activeSelf);
        Assert.True(plane.hp.statusEffects.invincible);
        log += Run(() => UnityEngine.Object.FindObjectOfType<WindEx>() != null, 40);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<WindEx>());
        // A new charge for the two-finger EX below.
        plane.EatBomb(0);
        Input.SetTouches(new Touch(), new Touch { fingerId = 1 });   // two fingers
        // Two fingers fire the EX within 3 frames.
        log += Run(() => plane.hadBombCount == 0, 3);
        Input.SetTouches();
        Assert.Equal(0, plane.hadBombCount);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    // Light and Ghost have no class of their own (src names none): they are plain Player planes of type 2 and 6, which fight with the
    // EX bomb Player picks by type. The others shoot by themselves as well (the Ghost through its gun child, below).
    [Theory]
    [InlineData(0, typeof(PlaneWind), typeof(WindEx))]
    [InlineData(1, typeof(Player), typeof(LightEx))]
    [InlineData(2, typeof(PlaneKnife), typeof(KnifeEx))]
    [InlineData(3, typeof(PlaneStar), typeof(StarEx))]
    [InlineData(4, typeof(PlaneShadow), typeof(ShadowGreen))]
    [InlineData(5, typeof(Player), typeof(GhostEx))]
    public void EachPlaneFliesAndFightsTheBoss(int index, Type plane, Type ex)
    {
        Battle(index);
        GameControl gc = GameControl.instance;
        gc.tm.SetScale(3, 1000);
        Enemy boss = null;
        // Only 1-1's boss has 2,000 hull or more.
        string log = Run(() => (boss = UnityEngine.Object.FindObjectsOfType<Enemy>().FirstOrDefault(e => e.hp.maxCHP >= 2000)) != null
            && boss.transform.position.y < 36, 30 * 15);   // 1-1's boss comes down to its place at the top
        Player player = gc.player;
        Assert.Equal(plane, player.GetType());
        Assert.Equal(index + 1, player.type);
        // The drag is the difference from the plane's place, so the plane ends at (0, -4) wherever
        // it was.
        Drag(new Vector2(0, -4) - (Vector2)player.transform.position);   // under the boss
        Assert.Equal(new Vector3(0, -4, -1), player.transform.position);
        player.EatBomb(0);
        gc.OnBombButton();
        log += Run(() => UnityEngine.Object.FindObjectOfType(ex) != null, 40);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(ex));
        // Either the boss took damage or the EX scored at least 1,000.
        log += Run(() => boss.hp.CHP < 2000 || gc.score >= 1000, 60);
        Assert.True(boss.hp.CHP < 2000 || gc.score >= 1000);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    // The Ghost's main gun: its GhostShooter, started by AutoShoot, shoots stage 1-1's first enemies down.
    [Fact]
    public void TheGhostsGunShootsDownStageOneOnesEnemies()
    {
        Battle(5);
        GameControl gc = GameControl.instance;
        string log = Run(() => gc.destroyPlaneCount > 0, 30 * 20);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<SimpleBullet>(), b => b.name.StartsWith("GhostBullet1"));
        Assert.True(gc.destroyPlaneCount > 0);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void FrmBombIsUsedThenBoughtUnpaidAndTheCoopSkillFires()
    {
        string name = "battle-frm";
        Sortie(name, 0, a => { a.Items[201] = 1; a.Level = 20; });
        GameControl gc = GameControl.instance;
        PlayerData pd = PlayerData.Instance;
        Assert.False(gc.bombButton.activeSelf || gc.cooperationButton.activeSelf);   // hidden until charged or picked up
        gc.FRMBomb();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<FRMHurt>());   // clears the screen
        Assert.True(gc.player.hp.statusEffects.invincible);
        // The bomb comes off the player's items at once, before the server has answered.
        Assert.Equal(0, pd.hasItems.TryGetValue(201, 0));
        Func<bool> spent = () => { lock (Server.Accounts.Lock) return Server.Accounts.Find(name).Has(201) == 0; };
        string log = Run(spent, 60);
        Assert.True(spent());   // the server took the bomb
        gc.FRMBomb();   // none left: the offer to buy four
        Assert.True(gc.buyFrmPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        gc.BuyFRM();    // billing answers unpaid
        // Ten frames for billing's answer; the panel stays open and no bomb is added.
        log += Run(() => false, 10);
        Assert.True(gc.buyFrmPanel.activeSelf);
        Assert.Equal(0, pd.hasItems.TryGetValue(201, 0));
        gc.HideFRMPanel();
        Assert.Equal(1, Time.timeScale);
        Spawn("Items", "Item1032", gc.player.transform.position);
        log += Run(() => gc.itemCount == 0, 90);
        // Picking up the item without a helper shows no button.
        Assert.False(gc.cooperationButton.activeSelf);      // no helper hired: nothing to call
        pd.helperId = 7;   // a helper hired in HELPER
        Spawn("Items", "Item1032", gc.player.transform.position);
        log += Run(() => gc.cooperationButton.activeSelf, 90);
        Assert.True(gc.cooperationButton.activeSelf);
        // The skill is used only once the FRM bomb's invincibility is over, so the invincibility
        // below is the skill's own.
        log += Run(() => !gc.player.hp.statusEffects.invincible, 90);
        gc.OnCooperationSkill();
        Assert.False(gc.cooperationButton.activeSelf);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<CooperationBomb>());
        Assert.True(gc.player.hp.statusEffects.invincible);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void FallenPlaneIsRevivedForGemsOrGivesUp()
    {
        Sortie("battle-revive", 0, a => { a.Level = 20; a.Gem = 15; });
        GameControl gc = GameControl.instance;
        PlayerData pd = PlayerData.Instance;
        ReviveControl revive = gc.reviveControl;
        string log = Fall(gc);
        Assert.True(revive.gameObject.activeSelf);
        // 15 gems pay the first revive (10) but not the second (30), as the asserts below go.
        Assert.Equal(("5", "10"), (revive.remainTips.text, revive.costTips.text));
        revive.OnYes();
        Assert.True(gc.player.gameObject.activeSelf);   // back at full power, invincible for a while
        Assert.Equal(3, gc.powerLevel);
        Assert.True(gc.player.hp.statusEffects.invincible);
        Assert.Equal(1, Time.timeScale);
        log += Run(() => pd.gem == 5, 60);   // the server took the gems
        Assert.Equal(5, pd.gem);
        log += Fall(gc);
        Assert.Equal(("4", "30"), (revive.remainTips.text, revive.costTips.text));
        revive.OnYes();   // too few gems
        Assert.True(revive.notEnoughTips.activeSelf);
        Assert.False(gc.player.gameObject.activeSelf);
        revive.OnBuyJewel();   // billing answers unpaid
        log += Run(() => false, 10);
        Assert.Equal(5, pd.gem);
        revive.OnNo();
        Assert.True(gc.resultControl.loseTitle.activeSelf);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void RevivesCostMoreEachTimeLessFromVip2AndRunOut()
    {
        Sortie("battle-vip", 0, a => { a.Rmb = 30; a.Gem = 1000; a.Level = 20; });   // VIP 2
        GameControl gc = GameControl.instance;
        gc.tm.SetScale(3, 1000);
        var costs = new List<string>();
        // Five revives plus the one VIP 1 adds; the seventh fall has none left.
        for (int i = 0; i < 6; i++)   // VIP 1 adds a sixth revive
        {
            Fall(gc);
            costs.Add(gc.reviveControl.costTips.text);
            gc.reviveControl.OnYes();
        }
        Assert.Equal(new[] { "10", "20", "40", "80", "150", "250" }, costs);
        Fall(gc);
        Assert.False(gc.reviveControl.gameObject.activeSelf);   // none left: the result
        Assert.True(gc.resultControl.loseTitle.activeSelf);
        Leave();
    }

    [Fact]
    public void LostBattleResultOffersAPlaneWhosePurchaseOpensInReady()
    {
        Sortie("battle-result", 0, null);
        GameControl gc = GameControl.instance;
        PlayerData pd = PlayerData.Instance;
        ResultControl result = gc.resultControl;
        // A count of 1 makes this battle the second play.
        PlayerPrefs.SetInt("PlayCount", 1);
        string log = Fall(gc);
        gc.reviveControl.OnNo();
        Assert.True(result.loseTitle.activeSelf);
        Assert.Equal(0, FJSocket2.Instance.tempGameResult.stars);   // the battle end, without stars
        Assert.False(result.exitButton.activeSelf);
        log += SkipCountUps(result);   // a tap skips the count-ups
        Assert.True(result.intensify.gameObject.activeSelf);   // after a loss: ways to get stronger
        Assert.True(result.buyPlane.gameObject.activeSelf);    // on the second play: the first plane not owned
        result.buyPlane.Buy();
        log += Run(() => Application.loadedLevelName == "Menu", 300) + Run(() => false, 30);
        UIController.Instance.GotoView(ViewID.READY);
        log += Run(() => false, 30);
        Assert.Equal(1, pd.curPlane);
        Assert.True(ReadyController.Instance.buyConfirm.gameObject.activeSelf);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void GettingStrongerOpensTheMenuOnTheChosenPanel()
    {
        EnterMenu("battle-intensify");
        PlayerData pd = PlayerData.Instance;
        var views = new List<string>();
        foreach (string go in new[] { "Go1", "Go2", "Go3", "Go4" })
        {
            pd.battleMode = 0; pd.bigGateId = 1; pd.smallGateId = 1;
            Application.LoadLevel("Main");
            // Waits until the new scene's GameControl exists.
            Run(() => GameControl.instance, 5);
            GameControl.instance.resultControl.intensify.SendMessage(go);
            Run(() => Application.loadedLevelName == "Menu", 300);
            Run(() => false, 5);
            // The player info panel is not a view of its own, so it is found by its active panel.
            Transform info = UIController.Instance.transform.Cast<Transform>().FirstOrDefault(t => t.name.StartsWith("Panel_playerinfo"));
            views.Add(info != null && info.gameObject.activeSelf ? "PLAYERINFO" : UIController.Instance.curViewID.ToString());
        }
        Assert.Equal(new[] { "PLAYERINFO", "GENIUS", "ASSISTANT", "EQUIPUPGRADE" }, views);
        Leave();
    }

    [Fact]
    public void HighScoreGivesGoldAndTrialsThenAReplayWithTheTrialPlane()
    {
        Battle(0);
        PlayerData pd = PlayerData.Instance;
        pd.SetPlane(0);
        // Planes 1 and 2 start with no trial, so the reward's grants show.
        foreach (int p in new[] { 1, 2 }) { PlayerPrefs.SetInt("canBuyPlane" + p, 0); pd.SetCanGameCount(p, 0); }
        int money = pd.money;
        RewardControl reward = GameControl.instance.resultControl.rewardControl;
        // A score of 5,000,000 gives 50,000 gold and three trial games on each of planes 1 and 2.
        reward.OnShow(5000000);
        Assert.Equal(money + 50000, pd.money);
        Assert.Equal((1, 3, 1, 3), (pd.GetCanBuyPlane(1), pd.GetCanGameCount(1), pd.GetCanBuyPlane(2), pd.GetCanGameCount(2)));
        Assert.True(reward.tips[0].gameObject.activeSelf);
        GameControl last = GameControl.instance;
        reward.OnGamePlane();
        // A new GameControl with a plane marks the replay.
        string log = Run(() => GameControl.instance != last && GameControl.instance?.player, 300);
        Assert.Equal(2, pd.curPlane);
        Assert.IsType<PlaneKnife>(GameControl.instance.player);
        // The replay used one of the three trial games.
        Assert.Equal(2, pd.GetCanGameCount(2));
        Leave();
        // These values are kept on the device, not per player, so they are reset for later tests.
        foreach (int p in new[] { 1, 2 }) { PlayerPrefs.SetInt("canBuyPlane" + p, 0); pd.SetCanGameCount(p, 0); }   // kept on the device
    }

    [Fact]
    public void DamageWearsCrystalsThenTheShieldThenTheHull()
    {
        Battle(0);
        Health hp = new GameObject("target").AddComponent<Health>();
        bool dead = false;
        hp.onDead += h => dead = true;
        // Two crystals of two uses each take the first four hits whole; then a defence of 5 and a
        // shield factor of 0.5.
        hp.maxEHP = 50; hp.maxCHP = 100; hp.crystal_max = 2; hp.crystal_utility_max = 2; hp.def = 5; hp.shield = 0.5f;
        hp.FullHP();
        hp.GetDamage(20);   // a crystal takes a hit for each use it has
        Assert.Equal((2, 0, 50f), (hp.crystal, hp.crystal_utility, hp.EHP));
        hp.GetDamage(20);   // then breaks; the next has its uses again
        Assert.Equal((1, 1, 50f), (hp.crystal, hp.crystal_utility, hp.EHP));
        hp.GetDamage(20);
        hp.GetDamage(20);
        Assert.Equal((0, 0, 50f), (hp.crystal, hp.crystal_utility, hp.EHP));
        hp.GetDamage(25);   // the shield loses what passes the defence, times its factor
        Assert.Equal((40f, 100f), (hp.EHP, hp.CHP));
        hp.GetDamage(125);  // 60 more: the shield runs out and the hull takes the rest
        Assert.Equal((0f, 80f), (hp.EHP, hp.CHP));
        Assert.False(dead);
        // 200 is more than the 80 hull left: the plane dies and the hull stays at 0.
        hp.GetDamage(200);
        Assert.True(dead);
        Assert.Equal(0f, hp.CHP);
        Leave();
    }

    [Fact]
    public void KilledEnemyDropsItsLootByCountAndChance()
    {
        Battle(0);
        GameControl gc = GameControl.instance;
        // Each drop is id-count-chance: two coins always, exp at chance 0 never, a heart at chance
        // 100 always.
        var data = new StageData { appearance = 1, chp = 10, atk = 1, moveType = "101-1", attackType = 1, dropItem = "1001-2,1031-1-0,1021-1-100" };
        MoveType move = MoveType.GetList(data.moveType)[0];
        SimpleAI ai = Spawn("Planes", "AI" + move.mode.Split('-')[0], Vector3.zero).GetComponent<SimpleAI>();   // as StageLoader.SpawnAI
        ai.stageData = data; ai.moveType = move; ai.canDrop = true;
        ai.Init();
        string log = Run(() => ai.planes.Count > 0, 30);
        Func<int, int> dropped = id => UnityEngine.Object.FindObjectsOfType<SimpleItem>().Count(i => i.id == id);
        int items = gc.itemCount, coins = dropped(1001), hearts = dropped(1021), exp = dropped(1031);
        // 1,000 damage is far past the 10 hull, so one hit kills.
        ai.planes[0].GetComponent<Health>().GetDamage(1000);
        Assert.Equal(items + 3, gc.itemCount);
        Assert.Equal((coins + 2, hearts + 1, exp), (dropped(1001), dropped(1021), dropped(1031)));
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    // The Shadow's side gun, from power level 2: the first genius makes it hit harder, not softer.
    [Fact]
    public void ShadowsSideGunHitsHarderWithTheFirstGenius()
    {
        var damage = new List<float>();
        foreach (ushort genius in new ushort[] { 0, 1 })
        {
            // Plane 4's first genius, at level 0 and then 1.
            Battle(4, pd => pd.planeGenius[4, 0] = genius);
            GameControl gc = GameControl.instance;
            PlaneShadow plane = (PlaneShadow)gc.player;
            Spawn("Items", "Item1031", plane.transform.position);   // exp to power level 2
            Run(() => gc.powerLevel == 2, 90);
            // 30 frames are the half second before the guns are set.
            Run(() => false, 30);   // the guns are set half a second after the level change
            Assert.Equal(2, gc.powerLevel);
            // Taken against the plane's base attack, so only the genius makes a difference.
            damage.Add(plane.fShooter.damage / plane.atk_base);
        }
        Assert.True(damage[0] > 0 && damage[0] < damage[1]);
        Leave();
    }

    // A boss drops now and then the card of an assistant the player has: Item1200 + the assistant's type.
    [Fact]
    public void BossDropsTheCardOfAnOwnedAssistant()
    {
        Battle(0, pd => pd.assistantList[3] = 2);   // assistant 3, at level 2
        var data = new StageData { appearance = 7, chp = 10, atk = 1, moveType = "2005-3", attackType = 21001, dropItem = "" };   // 1-1's boss
        MoveType move = MoveType.GetList(data.moveType)[0];
        string log = "";
        SimpleItem card = null;
        // A card drops only now and then: up to 40 bosses are killed until one does.
        for (int i = 0; i < 40 && card == null; i++)
        {
            SimpleAI ai = Spawn("Planes", "AI" + move.mode.Split('-')[0], Vector3.zero).GetComponent<SimpleAI>();   // as StageLoader.SpawnAI
            ai.stageData = data; ai.moveType = move; ai.canDrop = true;
            ai.Init();
            log += Run(() => ai.planes.Count > 0, 30);
            ai.planes[0].GetComponent<Health>().GetDamage(1000);
            card = UnityEngine.Object.FindObjectsOfType<SimpleItem>().FirstOrDefault(it => it.id > 1200);
        }
        // Item 1200 + type 3 of the owned assistant.
        Assert.Equal(1203, card?.id);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    // On the YQ run's last level (the data's last row, where the level number stays), its P enemy and its reward wave come with
    // the drops of that row.
    [Fact]
    public void YqRunsLastLevelBringsItsPEnemyAndRewardWave()
    {
        Sortie("battle-yq-last", 1, a => a.Level = 20);
        GameControl gc = GameControl.instance;
        StageLoader loader = gc.loader;
        Mode1Data[] rows = Mode1Data.GetDatas(1);
        gc.tm.SetScale(3, 10000);
        gc.player.hp.statusEffects.SetInvincible(1000);   // the plane rides the levels out
        while (loader.nowDlv < rows.Length) loader.OnDLVEnd();   // as after each boss
        // The first two draws are taken in any case; the last two place the P enemy early in the
        // level.
        Seed(() => UnityEngine.Random.Range(80, 100) > 0 && UnityEngine.Random.Range(0.33f, 0.4f) > 0
            && UnityEngine.Random.Range(0f, 1f) < 0.15f && UnityEngine.Random.Range(0.4f, 0.8f) < 0.45f);   // this level has its P enemy early
        loader.OnDLVEnd();
        Assert.Equal(rows.Length, loader.nowDlv);
        Func<int, StageData> wave = appearance => gc.enemyList.Select(e => e.GetComponent<Enemy>().ai?.stageData)
            .FirstOrDefault(d => d?.appearance == appearance);
        string log = Run(() => wave(101) != null, 30 * 30);
        // The last row's P enemy and reward wave come with the last row's drops.
        Assert.Equal(rows[^1].loot_p, wave(101)?.dropItem);
        loader.LoadReward();   // as after the level's boss
        log += Run(() => wave(102) != null, 30 * 10);
        Assert.Equal(rows[^1].loot_tp, wave(102)?.dropItem);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    // The Shadow's black shadow (its sixth genius) fires missiles while its plane flies: none once the plane falls, as many as
    // before once it is revived.
    [Fact]
    public void BlackShadowFiresOnlyWithItsPlane()
    {
        Battle(4, pd => pd.planeGenius[4, 5] = 1);
        GameControl gc = GameControl.instance;
        Func<HashSet<Transform>> flying = () => UnityEngine.Object.FindObjectsOfType<SimpleMissile>()
            .Where(m => m.name.StartsWith("MissileBlack")).Select(m => m.transform).ToHashSet();
        Func<int, int> fired = frames =>   // missiles that come up over so many frames
        {
            int count = 0;
            // Missiles that are there now but were not in the frame before are counted as new.
            for (var before = flying(); frames-- > 0;) { FrameLoop.Step(); var now = flying(); count += now.Count(m => !before.Contains(m)); before = now; }
            return count;
        };
        FrameLoop.Run(30);   // the first missiles a second after the shadow came
        int flies = fired(30);
        Assert.True(flies > 0);
        Fall(gc);
        Assert.Null(UnityEngine.Object.FindObjectOfType<ShadowBlack>());
        // As OnYes does: the offer is hidden and the clock runs again before the revive.
        gc.reviveControl.gameObject.SetActive(false);
        gc.tm.Pause(false);
        gc.Revive();   // as ReviveControl.OnYes once the gems are paid (no server here to take them)
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ShadowBlack>());
        FrameLoop.Run(30);
        // After the revive, the same number of missiles over the same 30 frames as before the
        // fall.
        Assert.Equal(flies, fired(30));
        Leave();
    }
}
