/*
 * Drives a plane-selection screen. Each time it is enabled it plays a staggered reveal of its UI
 * pieces and fills the stat and assistant labels from PlayerData after 0.2 s. At 1.2 s it spawns
 * the current plane from the "Planes" pool and slides it to the centre. Left, Right and the
 * ZhanshuOnDrag swipe handler cycle PlayerData.Instance.curPlane with wrap-around: the old plane
 * slides out while the new one slides in, and the slide-in's finish callback despawns the old
 * plane and hands the new one to the drag handler. Guide branches keyed on GateData flags and the
 * last game result lift guide transforms above cover layers and put them back once the player
 * follows them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
public class ZhanShuController : MonoBehaviour {
    [HideInInspector]
    public GameObject bg;
    [HideInInspector]
    public GameObject upbg;
    [HideInInspector]
    public GameObject leftArrow;
    [HideInInspector]
    public GameObject rightArrow;
    [HideInInspector]
    public GameObject middlebg;
    [HideInInspector]
    public GameObject middleFX;
    [HideInInspector]
    public GameObject line1;
    [HideInInspector]
    public GameObject line2;
    [HideInInspector]
    public GameObject line3;
    [HideInInspector]
    public GameObject line4;
    [HideInInspector]
    public GameObject zb1;
    [HideInInspector]
    public GameObject zb2;
    [HideInInspector]
    public GameObject zb3;
    [HideInInspector]
    public GameObject bottombg;
    [HideInInspector]
    public GameObject bottomFX;
    [HideInInspector]
    public GameObject bottomhead;
    [HideInInspector]
    public GameObject bottomlv1;
    [HideInInspector]
    public GameObject bottomlv2;
    [HideInInspector]
    public GameObject bottomlvPoint1;
    [HideInInspector]
    public GameObject bottomlvPoint2;
    [HideInInspector]
    public GameObject bottomwriter;
    public UISprite nameSp;
    /// <summary>
    /// Spawned plane instance per plane index, filled by ShowPlane and read by HidePlane,
    /// DisableHidePlane and TweenPositionFinish with the same index as planeNames.
    /// </summary>
    private Transform[] planesTrans = new Transform[6];
    /// <summary>
    /// Pool prefab names, looked up by PlayerData.Instance.curPlane, the same index used for
    /// planesTrans.
    /// </summary>
    private string[] planeNames = new string[] { "Player_Wind(Zhanshu)",
        "Player_Light(Zhanshu)",
        "Player_Knife(Zhanshu)",
        "Player_Star(Zhanshu)",
        "Player_Shadow(Zhanshu)",
        "Player_Ghost(Zhanshu)"
    };
    /// <summary>
    /// Planes rest at cachedPos and enter or leave at x = -60 or +60 at the same height; cachedRot
    /// is the orientation every freshly spawned plane is reset to.
    /// </summary>
    private Vector3 cachedPos = new Vector3(0f, 30f, 0f);
    private Vector3 leftPos = new Vector3(-60f, 30f, 0f);
    private Vector3 rightPos = new Vector3(60f, 30f, 0f);
    private Vector3 cachedRot = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Assistant blurbs indexed by assistant id minus one; entry 0 is also shown when no assistant
    /// is chosen.
    /// </summary>
    private string[] assistantIntroStr = new string[] {
        "凯拉斯是Tenkrl的主要氏族，对于它们科技的研究也是最早的，通过对子弹附加一种合适的电场就可以中和它们的护盾，而雪莉就是此中的佼佼者。",
        "克洛娃是敌机实验室的一名研究员，通过不懈的努力他们终于掌握了摧毁肯卡嘉氏族强大护甲的技术。如今，她为了给同僚复仇而加入了你的队伍。",
        "艾丽丝是人类文明中最优秀的引力场控制者，她拥有冷峻姣丽的面容和能够几乎停止敌舰行动而不影响我方的精准控制能力。",
        "用腹黑来形容这个年纪轻轻的副驾驶是再合适不过了，无论是她的性格，还是她借用高伽氏族的强大火力反噬它们的技术。",
        "波利擅长于制造各种爆炸，这用来摧毁银晶氏族的护盾简直完美。而她不擅长的事情。。就多了。。。",
        "曾经的悲催经历让蕾切尔致力于提高战机的护盾能力，所幸这无损她活泼的性格。她所带来的强大防护能力，让你在敌群中穿梭都毫发无损。",
        "龙心是一名优秀的士官，联邦军事学校中精英的精英。擅长快、准、狠的攻击方式，虽然不能针对某一氏族是最优，但综合而言却是异常优秀。",
        "让门赛加入你的队伍几乎是不可能的事情，他高傲、火爆，信奉力量。拥有他，将+L570让你的战机拥有超强的攻击能力！"
    };
    private GameObject enemyCollider;
    public ZhanshuOnDrag drag;
    public UILabel playerLv;
    public UILabel sh;
    public UILabel hd;
    public UILabel fy;
    public UILabel nl;
    public UILabel bjl;
    public UILabel hdhf;
    public UILabel jghf;
    public UILabel equip1Lv;
    public UILabel equip2Lv;
    public UILabel equip3Lv;
    public UILabel assistantLv;
    public PointBar assistantLvBar;
    public UISprite assistantHead;
    public UILabel assistantName;
    public UILabel assistantIntroduce;
    public GameObject lockIcon;
    public BuyConfirm buyConfirm;
    public Transform planeGuide;
    public Transform equipGuide;
    public Transform assistantGuide;
    public GameObject grayCover;
    /// <summary>
    /// Parents the guide transforms had before being lifted onto a cover or dialog layer, so they
    /// can be put back; each is only set by the matching OnEnable branch.
    /// </summary>
    private Transform planeOldParent;
    private Transform equipOldParent;
    private Transform assistantOldParent;

    /// <summary>
    /// Extra hint objects for the 1-8 and 1-7 guides, lifted onto grayCover2 or the CoverController
    /// and returned under this object afterwards.
    /// </summary>
    public GameObject tip1, tip2;
    /// <summary>
    /// Subscribes DialogFinish once for the object's lifetime; it is removed either by DialogFinish
    /// itself when the 1-3 guide ends or in OnDestroy.
    /// </summary>
    void Awake(){ 
        Instance = this;
        if(dialogController == null){
            dialogController = UIController.Instance.dialogController;
        }
        dialogController.onFinish += DialogFinish;
        enemyCollider = UIController.Instance.enemyCollider;
        playerPool = PoolManager.Pools["Planes"];
        panel_cover = UIController.Instance.panel_cover;
        grayCover2 = UIController.Instance.grayCover.transform;
    }
    /// <summary>
    /// Runs when the dialog ends; only during the 1-3 guide does it return the plane and assistant
    /// guides to their saved parents and move the equipment guide onto panel_cover, where GoShengji
    /// later clears it. It then unsubscribes itself, so later dialogs do nothing here.
    /// </summary>
    void DialogFinish(){
        if(GateData.GetData("1-3").guideFlag == 1 
            && FJSocket2.Instance.tempGameResult != null 
            && FJSocket2.Instance.tempGameResult.gameMode == 0 
            && FJSocket2.Instance.tempGameResult.bigId == 1 
            && FJSocket2.Instance.tempGameResult.smallId == 3){
            planeGuide.gameObject.SetActive(false);
            planeGuide.parent = planeOldParent;
            ParentChange(planeGuide);
            assistantGuide.parent = assistantOldParent;
            assistantGuide.FindChild("guide").gameObject.SetActive(false);
            ParentChange(assistantGuide);
            panel_cover.gameObject.SetActive(true);
            equipGuide.parent = panel_cover;
            ParentChange(equipGuide);
            dialogController.onFinish -= DialogFinish;
        }
    }
    /// <summary>
    /// Every enable stops auto-fire, hides the enemy collider, schedules the info refresh and
    /// replays the reveal. At most one guide branch runs, checked in the order 1-3, 1-7, 1-8, then
    /// the genius guide flag; each saves the guide's current parent before moving it, so the
    /// matching handler can restore it.
    /// </summary>
    void OnEnable(){
        Player.autoShoot = false;
        enemyCollider.SetActive(false);
        // Delayed so the labels are filled 0.2 s into the reveal; DelayShowInfo also fetches the
        // pool if it is still null.
        Invoke("DelayShowInfo", 0.2f);
        if(GateData.GetData("1-3").guideFlag == 1 && FJSocket2.Instance.tempGameResult!=null && FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 3){
            // Dialog 10 carries the 1-3 guide; all three guide buttons are lifted under the dialog
            // so they stay above it until DialogFinish.
            PlayerData.Instance.dialogNo = 10;
            dialogController.Play();
            planeGuide.gameObject.SetActive(true);
            planeOldParent = planeGuide.parent;
            planeGuide.parent = dialogController.transform;
            ParentChange(planeGuide);
            equipOldParent = equipGuide.parent;
            equipGuide.parent = dialogController.transform;
            equipGuide.FindChild("guide").gameObject.SetActive(true);
            ParentChange(equipGuide);
            assistantOldParent = assistantGuide.parent;
            assistantGuide.parent = dialogController.transform;
            assistantGuide.FindChild("guide").gameObject.SetActive(true);
            ParentChange(assistantGuide);
        }else if(GateData.GetData("1-7").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 7){
            assistantOldParent = assistantGuide.parent;
            assistantGuide.gameObject.SetActive(true);
            assistantGuide.FindChild("guide").gameObject.SetActive(true);
            assistantGuide.parent = CoverController.Instance.transform;
            CoverController.Instance.gameObject.SetActive(true);
            ParentChange(assistantGuide);
            tip2.SetActive(true);
            tip2.transform.parent = CoverController.Instance.transform;
            ParentChange(tip2.transform);
        }else if(GateData.GetData("1-8").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 8){
            planeOldParent = planeGuide.parent;
            planeGuide.gameObject.SetActive(true);
            planeGuide.parent = grayCover2;
            grayCover2.gameObject.SetActive(true);
            ParentChange(planeGuide);
            tip1.SetActive(true);
            tip1.transform.parent = grayCover2;
            ParentChange(tip1.transform);
        }else if(GeniusController.showJinjieGuide){
            planeGuide.gameObject.SetActive(true);
            planeOldParent = planeGuide.parent;
            grayCover2.gameObject.SetActive(true);
            planeGuide.parent = grayCover2;
            ParentChange(planeGuide);
        }
        // Added on each enable and removed in OnDisable, so the subscriptions stay balanced across
        // repeated visits to this view.
        buyConfirm.onBuyYes += BuyPlaneOk;
        FJSocket2.Instance.onBuyPlane += BuyPlaneSuccess;
        ShowAni();
    }
    /// <summary>
    /// Hides every reveal piece, then starts one delayed coroutine per piece so they reappear in a
    /// stagger. Traced timings in seconds: bg 0.1, upbg 0.2, arrows 0.3, middlebg 0.4, line1-4 at
    /// 0.5-0.8, zb1-3 at 0.9-1.1, middleFX 0.6. The bottom chain gives bottombg 0.5, bottomhead
    /// 0.6, bottomFX 0.7, bottomlv1 0.7, bottomlv2 0.8, both point rows 0.9 and the writer 1.0,
    /// then the plane and its name at 1.2.
    /// </summary>
    void ShowAni(){
        nameSp.gameObject.SetActive(false);
        bottomwriter.SetActive(false);
        bottomlvPoint2.SetActive(false);
        bottomlvPoint1.SetActive(false);
        bottomlv2.SetActive(false);
        bottomlv1.SetActive(false);
        bottomhead.SetActive(false);
        bottombg.SetActive(false);
        zb1.SetActive(false);
        zb2.SetActive(false);
        zb3.SetActive(false);
        line1.SetActive(false);
        line2.SetActive(false);
        line3.SetActive(false);
        line4.SetActive(false);
        middlebg.SetActive(false);
        rightArrow.SetActive(false);
        leftArrow.SetActive(false);
        bg.SetActive(false);
        middleFX.SetActive(false);
        bottomFX.SetActive(false);
        upbg.SetActive(false);

        float sumTime = 0.1f;

        StartCoroutine(ShowItem(bg, sumTime));//1

        //2
        sumTime += 0.1f;
        StartCoroutine(ShowScaleItem(upbg, sumTime));
        StartCoroutine(ShowFadeItem(upbg, sumTime));

        //3        
        sumTime += 0.1f;
        StartCoroutine(ShowScaleItem(leftArrow, sumTime));
        StartCoroutine(ShowScaleItem(rightArrow, sumTime));
        //4
        sumTime += 0.1f;
        StartCoroutine(ShowScaleItem(middlebg, sumTime));
        StartCoroutine(ShowFadeItem(middlebg, sumTime));
        //5
        sumTime += 0.1f;
        StartCoroutine(ShowItem(middleFX, sumTime+0.1f));
        //6
        float sumTimetemp = sumTime;
        float timetemp = 0.1f;
        StartCoroutine(ShowFadeItem(line1, sumTime));
        sumTime += timetemp;

        StartCoroutine(ShowFadeItem(line2, sumTime));
        sumTime += timetemp;

        StartCoroutine(ShowFadeItem(line3, sumTime));
        sumTime += timetemp;

        StartCoroutine(ShowFadeItem(line4, sumTime));
        sumTime += timetemp;

        StartCoroutine(ShowFadeItem(zb1, sumTime));
        sumTime += timetemp;

        StartCoroutine(ShowFadeItem(zb2, sumTime));
        sumTime += timetemp;

        StartCoroutine(ShowFadeItem(zb3, sumTime));
        sumTime += timetemp;

        //7
        StartCoroutine(ShowScaleItem(bottombg, sumTimetemp));
        StartCoroutine(ShowFadeItem(bottombg, sumTimetemp));

        //8
        sumTimetemp += 0.1f;
        StartCoroutine(ShowItem(bottomFX, sumTimetemp+0.1f));
        //9
        StartCoroutine(ShowFadeItem(bottomhead, sumTimetemp));
        sumTimetemp += 0.1f;
        StartCoroutine(ShowFadeItem(bottomlv1, sumTimetemp));
        sumTimetemp += timetemp;
        StartCoroutine(ShowFadeItem(bottomlv2, sumTimetemp));
        sumTimetemp += timetemp;
        StartCoroutine(ShowOneByOneItem(bottomlvPoint1, sumTimetemp));
        StartCoroutine(ShowOneByOneItem(bottomlvPoint2, sumTimetemp));
        //10
        sumTimetemp += 0.1f;
        StartCoroutine(ShowWriterItem(bottomwriter, sumTimetemp));

        sumTimetemp += 0.2f;
        // ShowPlane is invoked rather than started as a coroutine so OnDisable can cancel it by
        // name; until it runs, hasShowPlane stays false and Left/Right do nothing.
        Invoke("ShowPlane",sumTimetemp);
        StartCoroutine(ShowItem(nameSp.gameObject, sumTimetemp));
        
    
    }
    /// <summary>
    /// Delayed activation helper; the scale and fade variants below also rewind and replay the
    /// object's tween when it has one, and otherwise just activate it.
    /// </summary>
    IEnumerator ShowItem(GameObject obj,float waitTime){
        yield return new WaitForSeconds(waitTime);
        obj.SetActive(true);
    }
    /// <summary>
    /// ResetToBeginning makes the tween replay from its start on every enable, not only the first.
    /// </summary>
    IEnumerator ShowScaleItem(GameObject obj,float waitTime){
        yield return new WaitForSeconds(waitTime);
        obj.SetActive(true);
        TweenScale ts = obj.GetComponent<TweenScale>();
        if(ts!=null){
            ts.ResetToBeginning();
            ts.Play(true);
        }
    }
    IEnumerator ShowFadeItem(GameObject obj,float waitTime){
        yield return new WaitForSeconds(waitTime);
        obj.SetActive(true);
        TweenAlpha ta = obj.GetComponent<TweenAlpha>();
        if(ta!=null){
            ta.ResetToBeginning();
            ta.Play(true);
        }
    }
    IEnumerator ShowOneByOneItem(GameObject obj,float waitTime){
        yield return new WaitForSeconds(waitTime);
        obj.SetActive(true);
    }
    /// <summary>
    /// The GetComponent result is used without a null check, so the writer object must carry a
    /// TypewriterEffect.
    /// </summary>
    IEnumerator ShowWriterItem(GameObject obj,float waitTime){
        yield return new WaitForSeconds(waitTime);
        obj.SetActive(true);
        obj.GetComponent<TypewriterEffect>().enabled = true;
    }
    /// <summary>
    /// Refreshes the shared data instances before ShowInfo builds its PlayerAttribute and writes
    /// the labels.
    /// </summary>
    void DelayShowInfo(){
        if(playerPool == null){
            playerPool = PoolManager.Pools["Planes"];
        }
        SetData();
        ShowInfo();
    }
    private bool hasShowPlane = false;
    /// <summary>
    /// Resets the show flag so swipes are ignored until the next reveal. It also starts the current
    /// plane's slide-out and then despawns that plane at once through DisableHidePlane, which
    /// clears lastIndex.
    /// </summary>
    void OnDisable(){
        hasShowPlane = false;
        HidePlane(PlayerData.Instance.curPlane);
        DisableHidePlane();
        if(PlayerData.Instance.guideNo == 11){
            panel_cover.gameObject.SetActive(false);
            planeGuide.gameObject.SetActive(false);
            planeGuide.parent = planeOldParent;
            ParentChange(planeGuide);
        }
        buyConfirm.onBuyYes -= BuyPlaneOk;
        FJSocket2.Instance.onBuyPlane -= BuyPlaneSuccess;
        // Cancels the 1.2 s ShowPlane if the view closes before the reveal finishes, so no plane
        // is spawned into a hidden view.
        if(IsInvoking("ShowPlane")){
            CancelInvoke("ShowPlane");
        }
    }
    PathologicalGames.SpawnPool playerPool;
    DialogController dialogController;
    Transform panel_cover;
    Transform grayCover2;
    public static ZhanShuController Instance;
    void OnDestroy()
    {
        if(dialogController != null){
            dialogController.onFinish -= DialogFinish;
        }
        Instance = null;
    }
    /// <summary>
    /// Every reparent in this view is followed by this call into UIController.ParentChange.
    /// </summary>
    void ParentChange(Transform obj){
        UIController.Instance.ParentChange(obj);
    }
    
    /// <summary>
    /// Rebuilds the shared Equipment, CopilotData and UserLevelData instances from PlayerData. With
    /// no assistant (assistant 0) the copilot falls back to id 1 at level 1; otherwise its level is
    /// read from assistantList, using the assistant id as the index.
    /// </summary>
    void SetData(){
        Equipment.Instance = Equipment.GetEquipment((int)PlayerData.Instance.equip1Lv, (int)PlayerData.Instance.equip2Lv, (int)PlayerData.Instance.equip3Lv);
        if(PlayerData.Instance.assistant > 0){
            CopilotData.Instance = new CopilotData(PlayerData.Instance.assistant, PlayerData.Instance.assistantList[PlayerData.Instance.assistant]);
        }else{
            CopilotData.Instance = new CopilotData(1, 1);
        }
        UnityEngine.Debug.Log("PlayerData.Instance.playerLevel:"+PlayerData.Instance.playerLevel);
        UserLevelData.Instance = UserLevelData.GetData(PlayerData.Instance.playerLevel);
    }
    /// <summary>
    /// Writes stats from a fresh PlayerAttribute, truncating each to an int; crit is shown as a
    /// percentage, e.g. cri 0.155 becomes 15.5 and then "15%".
    /// </summary>
    void ShowInfo(){
        playerLv.text = PlayerData.Instance.playerLevel.ToString();
        PlayerAttribute pa = new PlayerAttribute();
        sh.text = ((int)pa.atk_base).ToString();
        hd.text = ((int)pa.ehp).ToString();
        fy.text = ((int)pa.def).ToString();
        nl.text = ((int)pa.pw).ToString();
        bjl.text = (int)(pa.cri * 100) + "%";
        hdhf.text = ((int)pa.ere).ToString();
        jghf.text = ((int)pa.cre).ToString();
        equip1Lv.text = PlayerData.Instance.equip1Lv.ToString();
        equip2Lv.text = PlayerData.Instance.equip2Lv.ToString();
        equip3Lv.text = PlayerData.Instance.equip3Lv.ToString();
        // No assistant: show assistant 1's head, name and blurb at level 1 with an empty bar.
        if(PlayerData.Instance.assistant < 1){
            assistantLv.text = "1";
            assistantLvBar.SetValue(0);
            assistantHead.spriteName = "item101";
            assistantName.text = PlayerData.assistantNames[0];
            assistantIntroduce.text = assistantIntroStr[0];
        }else{
            UnityEngine.Debug.Log("PlayerData.Instance.assistantList:"
                + PlayerData.Instance.assistantList.Count + ",index:" + PlayerData.Instance.assistant);
            // assistantList is indexed by the assistant id itself, while assistantNames and
            // assistantIntroStr are indexed by id minus one.
            ushort lv = PlayerData.Instance.assistantList[PlayerData.Instance.assistant];
            assistantLv.text = lv.ToString();
            // Level 5 shows a full bar; below that, the bar shows the fraction of the next upgrade
            // item already held.
            if (lv == 5){
                assistantLvBar.SetValue(1);
            }
            else{
                PlayerData pd = PlayerData.Instance;
                string[][] upgradeItems = {pd.assistant1UpgradeItem, pd.assistant2UpgradeItem, pd.assistant3UpgradeItem, pd.assistant4UpgradeItem,
                    pd.assistant5UpgradeItem, pd.assistant6UpgradeItem, pd.assistant7UpgradeItem, pd.assistant8UpgradeItem};
                // Each entry is "itemId-count" for the step from level lv. For an entry "7-4" with
                // HasItem returning 2, the bar is set to 2 / 4 = 0.5.
                string one = upgradeItems[pd.assistant - 1][lv - 1];
                string[] oneItem = one.Split('-');
                uint itemId = uint.Parse(oneItem[0]);
                assistantLvBar.SetValue(PlayerData.Instance.HasItem(itemId) / float.Parse(oneItem[1]));
            }
            // Head sprite is "item10" plus the id, e.g. id 3 gives "item103".
            assistantHead.spriteName = "item10" + PlayerData.Instance.assistant;
            assistantName.text = PlayerData.assistantNames[PlayerData.Instance.assistant - 1];
            assistantIntroduce.text = assistantIntroStr[PlayerData.Instance.assistant - 1];
        }
    }
    void Test(){
    }
	public void SendUpgradeAssistant(){
    }
    /// <summary>
    /// Ignored while the dialog is showing. For an owned plane (hasPlane 1) it closes whichever
    /// plane guide is active, checking the genius guide first and then the 1-8 guide, and opens the
    /// genius view; an unowned plane opens the purchase prompt instead.
    /// </summary>
    public void GoGenius(){
        if(dialogController != null && dialogController.gameObject.activeSelf){
            return;
        }
        if (PlayerData.Instance.hasPlane[PlayerData.Instance.curPlane] == 1){
            if(GeniusController.showJinjieGuide){
                planeGuide.gameObject.SetActive(false);
                grayCover2.gameObject.SetActive(false);
                planeGuide.parent = planeOldParent;
                ParentChange(planeGuide);
            }else if(GateData.GetData("1-8").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 8){
                planeGuide.gameObject.SetActive(false);
                planeGuide.parent = planeOldParent;
                grayCover2.gameObject.SetActive(false);
                ParentChange(planeGuide);
                tip1.SetActive(false);
                tip1.transform.parent = this.transform;
                ParentChange(tip1.transform);
            }
            UIController.Instance.GotoView(ViewID.GENIUS);
        }else{
            ShowBuyPlaneDialog();
        }
    }
    /// <summary>
    /// The price is read from planePrices at curPlane - 1.
    /// </summary>
    void ShowBuyPlaneDialog()
    {
        Debug.Log("ShowBuyPlaneDialog() "+PlayerData.Instance.curPlane);
        buyConfirm.Show(PlayerData.planePrices[PlayerData.Instance.curPlane-1]);
    }

    /// <summary>
    /// Confirm handler subscribed in OnEnable. Plane 1 is bought with gems, needing at least 400,
    /// by sending id curPlane + 1 = 2. Any other plane goes through a billing order whose code is
    /// "00" followed by curPlane - 1, e.g. plane 3 gives "002". The prompt is closed in both cases.
    /// </summary>
    public void BuyPlaneOk(){
        if(PlayerData.Instance.curPlane == 1){
            Debug.Log("--BuyPlaneOk() gem");
            if(PlayerData.Instance.gem >= 400){
                FJSocket2.Instance.SendBuyPlane((ushort)(PlayerData.Instance.curPlane+1));
            }else{
                TipController.Instance.ShowBuy2();
            }
        }else{
            Debug.Log("--BuyPlaneOk() rmb");
            BillingResult.Instance.payCode = "00"+(PlayerData.Instance.curPlane-1);
            BillingResult.Instance.SendOrder();
        }
        buyConfirm.gameObject.SetActive(false);
    }
    /// <summary>
    /// Purchase reply handler; it ignores id and re-reads hasPlane for the plane on screen, with
    /// the icon change queued through Loom.QueueOnMainThread instead of run directly in this
    /// callback.
    /// </summary>
    void BuyPlaneSuccess(int id){
        
        Loom.QueueOnMainThread(() => {
            if(PlayerData.Instance.hasPlane[PlayerData.Instance.curPlane] == 0){
                lockIcon.SetActive(true);
            }else{
                lockIcon.SetActive(false);
            }
        });
        
    }
    /// <summary>
    /// While the dialog is showing, a tap advances it instead of navigating. If panel_cover is up,
    /// the equipment guide left there by DialogFinish is hidden and returned to its saved parent
    /// before the equipment view opens.
    /// </summary>
    public void GoShengji()
    {
        if(dialogController != null && dialogController.gameObject.activeSelf){
            dialogController.Click();
            return;
        }
        if(panel_cover.gameObject.activeSelf){
            panel_cover.gameObject.SetActive(false);
            equipGuide.FindChild("guide").gameObject.SetActive(false);
            equipGuide.parent = equipOldParent;
            ParentChange(equipGuide);
            UnityEngine.Debug.Log("----equip back");
        }
        UIController.Instance.GotoView(ViewID.EQUIPUPGRADE);
    }
    /// <summary>
    /// Ignored while the dialog is showing. During the 1-7 guide it returns the assistant guide and
    /// tip2 and hides the CoverController before opening the assistant view.
    /// </summary>
    public void GoAssistant()
    {
        if(dialogController != null && dialogController.gameObject.activeSelf){
            return;
        }
        if(GateData.GetData("1-7").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 7){
            assistantGuide.gameObject.SetActive(false);
            assistantGuide.parent = assistantOldParent;
            CoverController.Instance.gameObject.SetActive(false);
            assistantGuide.FindChild("guide").gameObject.SetActive(false);
            ParentChange(assistantGuide);
            tip2.SetActive(false);
            tip2.transform.parent = this.transform;
            ParentChange(tip2.transform);
        }
        UIController.Instance.GotoView(ViewID.ASSISTANT);
    }
    public void Back()
    {
        UIController.Instance.GotoView(ViewID.MENU);
    }
    /// <summary>
    /// Direction of the last switch; ShowPlane and HidePlane read it to pick the entry and exit
    /// sides.
    /// </summary>
    private bool turnLeft;
    /// <summary>
    /// Steps to the previous plane, wrapping from 0 to planeNum - 1 (e.g. with planeNum 6, plane 0
    /// goes to 5). The old plane is hidden before curPlane changes because HidePlane records the
    /// current index as lastIndex. Ignored until the reveal has shown the first plane.
    /// </summary>
    public void Left(){
        if(!hasShowPlane){
            return;
        }
        turnLeft = true;
        if(PlayerData.Instance.curPlane > 0){
            HidePlane(PlayerData.Instance.curPlane);
            PlayerData.Instance.curPlane--;
            ShowPlane();
        }else{
            HidePlane(PlayerData.Instance.curPlane);
            PlayerData.Instance.curPlane = PlayerData.Instance.planeNum-1;
            ShowPlane();
        }
    }
    /// <summary>
    /// Mirror of Left: steps forward, wrapping from planeNum - 1 back to 0, with the new plane
    /// entering from the right.
    /// </summary>
    public void Right(){
        if(!hasShowPlane){
            return;
        }
        turnLeft = false;
        if(PlayerData.Instance.curPlane < PlayerData.Instance.planeNum-1){
            HidePlane(PlayerData.Instance.curPlane);
            PlayerData.Instance.curPlane++;            
            ShowPlane();
        }else{
            HidePlane(PlayerData.Instance.curPlane);
            PlayerData.Instance.curPlane = 0;
            ShowPlane();
        }
    }
    /// <summary>
    /// Spawns a new instance for curPlane, resets its rotation, idle animation and effects, and
    /// slides it from the side given by turnLeft to cachedPos. The finish callback is added to the
    /// same TweenPosition that HidePlane later reuses for the exit, which is why HidePlane removes
    /// it again.
    /// </summary>
    public void ShowPlane(){
        int index = PlayerData.Instance.curPlane;    
        if(playerPool == null){
            playerPool = PathologicalGames.PoolManager.Pools["Planes"];
        }
        planesTrans[index] = playerPool.Spawn(playerPool.prefabs[planeNames[index]]);
        planesTrans[index].eulerAngles = cachedRot;
        planesTrans[index].GetComponent<Animation>().Play("idle1");        
        planesTrans[index].FindChild("FX2").gameObject.SetActive(false);
        planesTrans[index].FindChild("FX1").gameObject.SetActive(true);
        TweenPosition tp = planesTrans[index].GetComponent<TweenPosition>();
        // An existing TweenPosition is reused; one is added only when the object has none.
        if(tp == null){
            tp = planesTrans[index].gameObject.AddComponent<TweenPosition>();
        }
        if(turnLeft){
            tp.from = leftPos;
        }else{
            tp.from = rightPos;
        }
        tp.to = cachedPos;
        tp.ResetToBeginning();
        tp.enabled = true;
        tp.Play();
        EventDelegate.Add(tp.onFinished, TweenPositionFinish);
        hasShowPlane = true;
    }
    int lastIndex = -1;
    /// <summary>
    /// Starts the exit slide of the given plane. A plane left spawned by an earlier switch
    /// (lastIndex other than index) is despawned now. lastIndex is then set so TweenPositionFinish
    /// can despawn this plane once the next one has arrived.
    /// </summary>
    public void HidePlane(int index){
        if(lastIndex >= 0 && lastIndex != index && playerPool.IsSpawned(planesTrans[lastIndex])){
            playerPool.Despawn(planesTrans[lastIndex]);
        }
        lastIndex = PlayerData.Instance.curPlane;
        if(planesTrans[index] == null){
            return;
        }
        planesTrans[index].GetComponent<Animation>().Stop();
        drag.StopAni();
        TweenPosition tp = planesTrans[index].GetComponent<TweenPosition>();
        if(tp == null){
            tp = planesTrans[index].gameObject.AddComponent<TweenPosition>();
        }
        tp.from = cachedPos;
        // The old plane leaves on the side opposite to where the new one enters: Left sends it
        // right, Right sends it left.
        if(turnLeft){
            tp.to = rightPos;
        }else{
            tp.to = leftPos;
        }        
        tp.ResetToBeginning();
        tp.enabled = true;
        tp.Play();
        // Removing the callback keeps the exit slide from firing TweenPositionFinish.
        EventDelegate.Remove(tp.onFinished, TweenPositionFinish);
    }

    /// <summary>
    /// Despawns the current plane immediately without waiting for a tween and clears lastIndex, so
    /// the next ShowPlane's finish has nothing to despawn.
    /// </summary>
    public void DisableHidePlane()
    {
        if(playerPool.IsSpawned(planesTrans[PlayerData.Instance.curPlane])){
            playerPool.Despawn(planesTrans[PlayerData.Instance.curPlane]);
        }
        lastIndex = -1;
    }
    
    /// <summary>
    /// Runs when a slide-in ends. It despawns the plane that slid out, gives the new plane to the
    /// drag handler, and shows the lock icon for an unowned plane. It then sets the name sprite to
    /// "planename" plus curPlane + 1, e.g. plane 0 uses "planename1".
    /// </summary>
    public void TweenPositionFinish()
    {
        if(lastIndex >= 0 && playerPool.IsSpawned(planesTrans[lastIndex])){
            playerPool.Despawn(planesTrans[lastIndex]);
        }
        drag.SetTarget(planesTrans[PlayerData.Instance.curPlane]);
        if (PlayerData.Instance.hasPlane[PlayerData.Instance.curPlane] == 0){
            lockIcon.SetActive(true);
        }else{
            lockIcon.SetActive(false);
        }
        nameSp.spriteName = "planename" + (PlayerData.Instance.curPlane + 1);
    }
}

/// <summary>
/// Display and swipe handler for the selected plane. It spins the target slowly and switches it to
/// a second animation one second after it arrives. A press-drag-release beyond 50 units becomes a
/// plane change on ZhanShuController.Instance.
/// </summary>
public class ZhanshuOnDrag : MonoBehaviour {
    public  Transform target;
    private Vector3 cachedPos = new Vector3(0f, 30f, 0f);
    /// <summary>
    /// Set by SetTarget so Change plays the transition only once per new target.
    /// </summary>
    private bool firstDrag;
	private float from;
    public bool shouldRotate;
    /// <summary>
    /// Cancels pending Change and DelayShowFX2 so neither runs against a target after this object
    /// is disabled.
    /// </summary>
    void OnDisable(){
        if(IsInvoking("Change")){
            CancelInvoke("Change");
        }
        if(IsInvoking("DelayShowFX2")){
            CancelInvoke("DelayShowFX2");
        }
    }

    /// <summary>
    /// Called by HidePlane so a plane sliding out stops spinning and does not switch animations or
    /// effects later.
    /// </summary>
    public void StopAni(){
        shouldRotate = false;
        if(IsInvoking("Change")){
            CancelInvoke("Change");
        }
        if(IsInvoking("DelayShowFX2")){
            CancelInvoke("DelayShowFX2");
        }
    }
    /// <summary>
    /// Resets the new plane to idle with FX1 on, cancels any DelayShowFX2 still pending from the
    /// previous target, schedules Change in 1 s and starts the spin.
    /// </summary>
    public void SetTarget(Transform target){        
        this.target = target;
        target.GetComponent<Animation>().Play("idle1");        
        target.FindChild("FX2").gameObject.SetActive(false);
        target.FindChild("FX1").gameObject.SetActive(true);
        firstDrag = true;
        if(IsInvoking("DelayShowFX2")){
            CancelInvoke("DelayShowFX2");
        }
        Invoke("Change", 1f);
        shouldRotate = true;
    }

    bool dragPlaneBegin = false;
    float dragPlaneDistance = 0f;
    /// <summary>
    /// Sums horizontal drag only between press and release.
    /// </summary>
    void OnDrag(Vector2 delta){
        if(dragPlaneBegin){
            dragPlaneDistance += delta.x;
        }
    }
    /// <summary>
    /// Distance resets on each press. On release, a net drag over +50 goes to the previous plane
    /// and under -50 to the next; anything in between is ignored.
    /// </summary>
    void OnPress(bool isPressed){
        if(isPressed){
            dragPlaneBegin = true;
            dragPlaneDistance = 0;
        }else{
            dragPlaneBegin = false;
            Debug.Log("dragPlaneDistance:"+dragPlaneDistance);
            if(dragPlaneDistance > 50){
                ZhanShuController.Instance.Left();
            }else if(dragPlaneDistance < -50){
                ZhanShuController.Instance.Right();
            }
        }
    }
    /// <summary>
    /// Rotates the target 0.5 degrees about Y each frame, so the spin speed depends on frame rate.
    /// </summary>
    void Update() {
        if(target!=null && shouldRotate){
            target.localRotation = Quaternion.Euler(0f, -0.5f, 0f) * target.localRotation;
        }
    }
    /// <summary>
    /// Runs once per target: zeroes its rotation, plays trans2, hides FX1 and shows FX2 2.1 s
    /// later. Spinning continues afterwards because shouldRotate stays set.
    /// </summary>
    void Change(){
        if(firstDrag){
            firstDrag = false;
			from = 0f;
            target.eulerAngles = Vector3.zero;
            target.GetComponent<Animation>().Play("trans2");
            if(IsInvoking("DelayShowFX2")){
                CancelInvoke("DelayShowFX2");
            }
            Invoke("DelayShowFX2",2.1f);
            target.FindChild("FX1").gameObject.SetActive(false);
        }
    }
    void DelayShowFX2(){
        target.FindChild("FX2").gameObject.SetActive(true);
    }
}
