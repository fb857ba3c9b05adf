// The scenes the scripts load, as the host sets them up: each set-up makes the scene's root objects with their components,
// links the ones that refer to each other, fills the engine references and leaves inactive what the game opens later.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    // UIController.test, ticked in the editor for a developer's run: the Menu then loads the test panel (CommandTest).
    public static bool Test;

    public static void Register()
    {
        Register("Update", Update);
        Register("Load", Load);
        Register("Login", Login);
        Register("Menu", Menu);
        Register("Main", Battle);
    }

    static void Register(string name, Action setUp)
    {
        FrameLoop.RegisterScene(name, () => { Debug.Log("Scene " + name); setUp(); });
    }

    // A root object, inactive until its scene is built: then its scripts wake together, as on a scene load.
    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static T Add<T>(Component parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }
    static T Add<T>(GameObject parent, string name) where T : Component { return Add<T>(parent.transform, name); }

    // Children named for the fields that the scripts look into (Find("guide"), the menu's buttons...).
    static void Children(Component parent, params string[] paths)
    {
        foreach (string path in paths)
        {
            Transform t = parent.transform;
            foreach (string name in path.Split('/')) t = t.Find(name) ?? Child(t, name).transform;
        }
    }

    static void Fill(params GameObject[] roots)
    {
        foreach (GameObject root in roots) Prefabs.FillReferences(root);
    }

    static void Hide(params GameObject[] objects)
    {
        foreach (GameObject go in objects) go.SetActive(false);
    }

    // The game's first scene: ResourceLoader fetches the resource pack from the centre, its slider following the download, then opens Load.
    static void Update()
    {
        GameObject ui = Root("UI Root");
        ui.AddComponent<ResourceLoader>().slider = Add<UISlider>(ui, "slider");
        ui.SetActive(true);
    }

    // The loading screen: on the first load it makes the "Billing" object (BillingResult) from its template.
    static void Load()
    {
        GameObject templates = Root("Templates"), ui = Root("UI Root");
        var loading = ui.AddComponent<SceneLoading>();
        loading.loadings = new TweenScale[0];
        loading.billingPrefabs = Add<BillingResult>(templates, "Billing").gameObject;
        Fill(templates, ui);
        ui.SetActive(true);
        // The device's side (UnitySendMessage on Android) tells "Billing" the device id, which names the guest account.
        GameObject.Find("Billing")?.SendMessage("SetID", Environment.MachineName);
    }

    // The log-in screen: LoginController with its panes, server item template, tip (woken by LoginController) and LittleLoad.
    static void Login()
    {
        GameObject templates = Root("Templates"), ui = Root("UI Root");
        var login = ui.AddComponent<LoginController>();
        login.serverItemPrefab = Add<ServerItem>(templates, "ServerItem");
        login.tip = Add<TipController>(ui, "tip").gameObject;
        login.tip.SetActive(false);
        Add<LittleLoad>(ui, "LittleLoad");
        Fill(templates, ui);
        Hide(login.regist_pane, login.nickName_pane, login.selectServer_pane, login.flashEnd, login.flashEnd2);
        ui.SetActive(true);
    }

    // The menu: UIController hosting the main menu (panel_menu, opened by UIController.Start), the resource bar, the cover
    // and root3Trans; the panels come from Resources/Menu.
    static void Menu()
    {
        GameObject templates = Root("Templates"), ui = Root("UI Root");
        var reward = Add<HelpReward>(templates, "HelpReward");
        reward.twA = Add<TweenAlpha>(reward, "twA");   // the popup's fade-out takes it away, as the day reward's popups do
        reward.twA.onFinished.Add(new EventDelegate { target = reward, methodName = "Finish" });
        var help = reward.gameObject;
        var uic = ui.AddComponent<UIController>();
        uic.helpRewardPrefab = help;
        Add<LittleLoad>(uic, "LittleLoad");
        Add<CoverController>(uic, "panel_cover");
        var menu = Add<MenuController>(uic, "panel_menu");
        menu.helpRewardPrefab = help;
        Add<HelpRewardController>(menu, "helpReward").helpRewardPrefab = help;
        Children(menu, "allButton/mode1", "allButton/mode2", "allButton/zhanshu", "allButton/notice", "allButton/social", "allButton/rank", "allButton/analyze",
            "headSp/guide", "zhanshuSp/guide", "gateSp/guide", "noticeGuide/guide", "yueqianGuide/guide");
        foreach (string tw in new[] { "mode1Tw", "noticeTw" }) Add<UISprite>(menu, tw).gameObject.AddComponent<TweenAlpha>();
        menu.playFill = Add<PlayFillSprite>(menu, "playFill");
        var head = Add<PlayerHeadController>(uic, "panel_playerHead");
        Children(head, "headTrans/guide", "tiliTrans/guide", "moneyTrans/guide", "gemTrans/guide");
        // The battle history chart over the main menu (AnalyzeController, DrawMap and its ten score points), opened by its menu button.
        var analyze = Add<AnalyzeController>(uic, "panel_analyze");
        analyze.panel_menu = menu.gameObject;
        analyze.panel_analyze = analyze.gameObject;
        analyze.drawMap = Add<DrawMap>(analyze, "drawMap");
        analyze.drawMap.scorePoints = new GameObject[10];
        analyze.drawMap.labels = new UILabel[11];
        // The older score ranking over the main menu (RankController: seven rows and the player's own, paged through FJSocket), opened by its menu button.
        var rank = Add<RankController>(uic, "panel_rank");
        rank.panel_menu = menu.gameObject;
        rank.panel_rank = rank.gameObject;
        rank.lines = new GameObject[8];
        for (int i = 0; i < rank.lines.Length; i++)
        {
            rank.lines[i] = Child(rank, "line" + i);
            foreach (string n in new[] { "No", "Name", "Score" }) Add<UILabel>(rank.lines[i], n);
            foreach (string n in new[] { "Sprite1", "rank" }) Add<UISprite>(rank.lines[i], n);
        }
        // Their buttons, wired as the editor would: a click shows the panel over the menu, the inverse of its Back.
        foreach (var (button, panel) in new[] { ("rank", rank.gameObject), ("analyze", analyze.gameObject) })
            UIEventListener.Get(menu.transform.Find("allButton/" + button).gameObject).onClick += go => { panel.SetActive(true); menu.gameObject.SetActive(false); };
        uic.test = Test;
        Fill(templates, ui);
        for (int i = 0; i < 10; i++) analyze.drawMap.scorePoints[i].AddComponent<ScorePoint>().index = i;
        Hide(menu.gameObject, menu.helpReward, menu.grayCover, uic.galaxyStars, uic.enemyCollider, head.pop, head.tip1, head.tip2,
            analyze.gameObject, rank.gameObject);
        ui.SetActive(true);
    }

    // The battle: GameControl with its StageLoader, TimeManager and music on one object (GameControl wakes first), the
    // scrolling background with its scenes and clouds, and the HUD: camera, touch pad, bars, and the panels opened later.
    static void Battle()
    {
        GameObject templates = Root("Templates"), game = Root("GameControl"), bg = Root("BackGround"), ui = Root("UI Root");
        var gc = game.AddComponent<GameControl>();
        gc.enemyList = new List<GameObject>();
        gc.tm = game.AddComponent<TimeManager>();
        gc.loader = game.AddComponent<StageLoader>();
        game.AddComponent<MediaPlayer>();
        game.AddComponent<MessageHandler>();   // saves the battle once the server takes its result (FJSocket)
        gc.mbg = bg.AddComponent<MoveBackGround>();
        var scenes = bg.AddComponent<ScenesManager>();
        scenes.mbg = gc.mbg;
        scenes.sprites = new tk2dBaseSprite[1];
        bg.AddComponent<CloudManager>();
        bg.AddComponent<CloudManager>();
        var cam = Add<Camera>(ui, "Camera").gameObject;
        cam.AddComponent<UICamera>();
        gc.sCamera = cam.AddComponent<ShakeCamera>();
        gc.sCamera.tp = cam.AddComponent<TweenCameraRect>();
        Add<TouchControl>(ui, "touchPad");
        gc.hpbar = Add<HPBar>(ui, "hpbar");
        gc.lvLabel = Add<SpriteNumber>(ui, "lvLabel");
        gc.lvLabel.sprites = new UISprite[3];
        gc.cdManager = Add<CoolDownManager>(ui, "cdManager");
        gc.tipsController = Add<TipsControl>(ui, "tipsController");
        gc.tipsController.textSprite = new UISprite[4];
        gc.dialogController = Add<DialogController>(ui, "dialogController");
        gc.dialogController.content = Add<TypeWriterCustom>(gc.dialogController, "content");
        gc.reviveControl = Add<ReviveControl>(ui, "reviveControl");
        ResultControl result = gc.resultControl = Add<ResultControl>(ui, "resultControl");
        result.stars = new UISprite[3];
        result.levelAnim = Add<LevelAnim>(result, "levelAnim");
        Add<TweenScale>(result.levelAnim, "num").gameObject.AddComponent<UILabel>();
        result.levelAnim.lvFx = Add<UIPlayParticle>(result.levelAnim, "lvFx");   // the level-up effect, played when a level is gained
        result.levelAnim.lvFx.autoPlay = false;
        result.showLoot = Add<ShowLoot>(result, "showLoot");
        result.showLoot.prefab = Add<UISprite>(templates, "loot").gameObject;
        Add<UILabel>(result.showLoot.prefab.transform, "count");
        RewardControl reward = result.rewardControl = Add<RewardControl>(result, "rewardControl");
        reward.tips = new[] { Add<SimpleTips>(reward, "tips0"), Add<SimpleTips>(reward, "tips1") };
        foreach (SimpleTips tips in reward.tips) { tips.sprites = new UISprite[5]; tips.buttons = new GameObject[0]; }
        result.intensify = Add<IntensifyController>(result, "intensify");
        result.buyPlane = Add<BuyPlaneControl>(result, "buyPlane");
        var pan = Add<PanControl>(ui, "assistantPanel");   // the XL run's assistant pick; StageLoader.SetAssistant closes it
        gc.loader.assistantPanel = pan.gameObject;
        pan.assistantHeads = new UISprite[8];
        pan.dragPan = Add<DragPan>(pan, "dragPan");
        Fill(templates, game, bg, ui);
        Hide(gc.cdManager.gameObject, gc.tipsController.gameObject, gc.dialogController.gameObject, gc.reviveControl.gameObject,
            result.gameObject, reward.tips[0].gameObject, reward.tips[1].gameObject, gc.loader.assistantPanel, gc.buyFrmPanel,
            gc.maxFrmTips, gc.meteoriteWarning, gc.bossWarning, gc.reviveControl.notEnoughTips, result.intensify.gameObject,
            result.buyPlane.gameObject, gc.bombButton, gc.cooperationButton);   // the EX and co-op buttons show once charged or picked up
        foreach (GameObject root in new[] { game, bg, ui }) root.SetActive(true);
    }
}
