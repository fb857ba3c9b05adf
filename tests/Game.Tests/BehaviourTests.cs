/*
 * Two tests drive hand-built game objects through the stepped FrameLoop. Each starts with
 * FrameLoop.Reset and a new PlayerData.Instance, because both are static and would carry over from
 * the previous test. The first test builds a battle and its result panel, feeds eaten items and
 * shows the result. It checks the GameResultData left in FJSocket2.Instance.tempGameResult, skips
 * the count-ups and follows OnExit through the "Load" scene into "Menu". The second plays a
 * two-line guide dialog and checks the typing, skipping and finishing.
 */
using UnityEngine;
using Xunit;

public class BehaviourTests
{
    [Fact]
    public void CampaignWinSendsStarsAndLootThenReachesMenu()
    {
        FrameLoop.Reset();
        PlayerData pd = PlayerData.Instance = new PlayerData();
        pd.playerLevel = 1; pd.bigGateId = 1; pd.smallGateId = 3;
        FJSocket2.Instance.tempGameResult = null;

        var battle = new GameObject("GameControl");
        // Unity runs Awake on an added component only once its object is active, so the references
        // assigned below are in place before the component first runs.
        battle.SetActive(false);
        GameControl gc = GameControl.instance = battle.AddComponent<GameControl>();
        gc.tm = battle.AddComponent<TimeManager>();
        gc.loader = battle.AddComponent<StageLoader>();
        gc.loader.stage = "1-3";
        Prefabs.FillReferences(battle);
        gc.score = 5000; gc.coinCount = 40; gc.jewelCount = 5;
        var plane = new GameObject("Player_Wind");
        gc.player = plane.AddComponent<Player>();
        gc.player.hp = plane.AddComponent<Health>();
        gc.player.hp.maxEHP = 100; gc.player.hp.maxCHP = 100; gc.player.hp.valueC = 90;   // 45 % left: 2 stars

        var panel = new GameObject("Result");
        panel.SetActive(false);
        ResultControl rc = gc.resultControl = panel.AddComponent<ResultControl>();
        rc.stars = new UISprite[3];
        rc.levelAnim = panel.AddComponent<LevelAnim>();
        rc.showLoot = panel.AddComponent<ShowLoot>();
        rc.showLoot.prefab = new GameObject("loot", typeof(UISprite));
        new GameObject("count", typeof(UILabel)).transform.parent = rc.showLoot.prefab.transform;
        rc.rewardControl = panel.AddComponent<RewardControl>();
        rc.intensify = panel.AddComponent<IntensifyController>(); rc.buyPlane = panel.AddComponent<BuyPlaneControl>();
        Prefabs.FillReferences(panel);

        // The same item eaten twice is merged: 21 twice and 11 with a count of 5 give "21-2,11-5",
        // in order of first pickup.
        rc.EatItem(21);
        rc.EatItem(11, 5);
        rc.EatItem(21);
        rc.OnShow(0);

        GameResultData sent = FJSocket2.Instance.tempGameResult;
        Assert.Equal(0, sent.gameMode);
        Assert.Equal(1, sent.bigId);
        Assert.Equal(3, sent.smallId);
        Assert.Equal(2, sent.stars);
        Assert.Equal("21-2,11-5", sent.items);
        Assert.Equal(40u, sent.money);
        Assert.Equal(5u, sent.gem);
        Assert.Equal(50u, sent.exp);
        Assert.True(rc.stars[1].gameObject.activeSelf && !rc.stars[2].gameObject.activeSelf);
        // Showing the result pauses the game, so the clip from here on must advance through
        // FrameLoop, not scaled time.
        Assert.Equal(0f, Time.timeScale);

        rc.touchPad.SendMessage("OnClick");     // tap: skip the count-ups
        FrameLoop.Run(40);
        Assert.Equal("5000", rc.scoreLabel.text);
        Assert.True(rc.exitButton.activeSelf);

        int menus = 0;
        FrameLoop.RegisterScene("Load", () => Application.LoadLevel(SceneLoading.TargetScene));
        FrameLoop.RegisterScene("Menu", () => menus++);
        rc.OnExit();
        FrameLoop.Run(2);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(1, menus);
    }

    [Fact]
    public void DialogPlaysGuideLinesToTheEnd()
    {
        FrameLoop.Reset();
        PlayerData.Instance = new PlayerData();
        var panel = new GameObject("Panel_dialog");
        panel.SetActive(false);
        DialogController dialog = panel.AddComponent<DialogController>();
        var text = new GameObject("content", typeof(UILabel));
        text.transform.parent = panel.transform;
        dialog.content = text.AddComponent<TypeWriterCustom>();
        UILabel label = text.GetComponent<UILabel>();
        int finished = 0;
        dialog.onFinish += () => finished++;

        PlayerData.Instance.dialogNo = 29;      // the Ready screen's guide: two lines
        dialog.Play();
        Assert.True(panel.activeSelf);
        // Two frames into typing, only part of the line is shown; 60 more frames must extend that
        // same prefix.
        FrameLoop.Run(2);
        string typing = label.text;
        FrameLoop.Run(60);
        string first = label.text;
        Assert.True(first.Length > typing.Length && first.StartsWith(typing));

        panel.SendMessage("OnClick");           // next line
        FrameLoop.Run(2);
        // Click while typing completes the line at once; the next five frames must leave the text
        // unchanged.
        dialog.Click();                         // types it out at once
        string second = label.text;
        Assert.NotEqual(first, second);
        FrameLoop.Run(5);
        Assert.Equal(second, label.text);
        Assert.Equal(0, finished);

        // A Click on the last, fully typed line raises onFinish once and deactivates the panel.
        dialog.Click();
        Assert.Equal(1, finished);
        Assert.False(panel.activeSelf);
    }
}
