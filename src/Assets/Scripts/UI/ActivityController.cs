/*
 * Drives a four-tab activity screen: daily tasks with score-tier rewards, two timed tili claims,
 * grouped achievements with a slide-in detail view, and a shop with a refresh countdown. Button
 * handlers send requests through FJSocket2. The socket's result events are queued onto the main
 * thread with Loom before they update PlayerData and the widgets. The static showPage picks which
 * tab OnEnable opens. The static guide flags and PlayerData.dialogNo step a tutorial that moves
 * widgets onto panel_cover or the dialog so they sit above the mask, then puts them back.
 * Achievements are handled in groups of five ids, re-sorted by state into allRightF5, which both
 * the group icons and the detail rows index.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Instance is published in Start and cleared in OnDestroy. Handlers registered in Start are
/// removed in OnDestroy, so socket events stop reaching this object once it is gone.
/// </summary>
public class ActivityController : MonoBehaviour
{
    public GameObject page1, page2, page3, page4;
    public GameObject tili1;
    public GameObject tili2;
    public TypewriterEffect page2Writer;

    public GameObject tip3;
    public Transform tiliTrans;

    public GameObject shopRefresh;
    public GoodsItem[] goods;
    public TypewriterEffect page4Writer;

    public UILabel taskTotalPercent;
    public UIProgressBar taskTotalBar;
    public UIProgressBar[] sixTaskBar;
    public UISprite[] fourTaskReward;
    /// <summary>
    /// Target counts for daily tasks 1 to 6, read at id - 1. They are floats so that progress
    /// divided by target gives a fraction: for example, 1 done of 2 gives 0.5.
    /// </summary>
    float[] taskFinishCount = new float[] { 5, 2, 3, 1, 2, 1 };
    /// <summary>
    /// Score thresholds of the four task reward tiers, compared with totalScore on a 0 to 100
    /// scale.
    /// </summary>
    int[] taskFinishScore = new int[] { 20, 50, 80, 100 };
    /// <summary>
    /// Reward amounts computed in Start from player level. Tiers 1, 2, 3 and 4 use slots 0, 1, 3
    /// and 4, and slot 2 is the second item that tier 2 shows after a delay.
    /// </summary>
    int[] rewardCounts;

    public Transform titleTrans;
    Transform titlieParent;
    public Transform tasksTrans;
    Transform tasksParent;

    public GameObject tip1;
    public GameObject tip2;

    //for achievement
    public GameObject[] allRights;
    public UISprite[] allRightIcons;
    public TweenDimension[] allTweenDimension;
    public TweenPosition[] allRightBordTween;
    public GameObject F5Parent;
    public GameObject[] F5;
    public AchieveItem[] F5Item;
    public GameObject[] F5Title;
    /// <summary>
    /// Per achievement group, keyed by the index into allRights, the group's five achievement ids
    /// in display order. It is filled with empty lists in OnEnable and refilled by SortAchieve, and
    /// both TurnMiddle and ClickAchieve index rows through it.
    /// </summary>
    Dictionary<int, List<UInt16>> allRightF5 = new Dictionary<int, List<UInt16>>();
    public UILabel achieveDes;
    public UILabel achieveTitle;
    public UISprite achieveReward;
    public UILabel achieveRewardCount;
    public AchieveBord[] achieveBords;
    public GameObject tip4;
    /// <summary>
    /// Detail row currently selected in F5, or -1 for none. ClickAchieve ignores a click on the row
    /// that is already selected.
    /// </summary>
    int achieveIndex = -1;
    Vector3 leftPos = new Vector3(-218, 0, 0);
    Vector3 rightPos = new Vector3(218, 0, 0);
    /// <summary>
    /// Row positions of the detail view. When a group opens, TurnMiddle slides that group's board
    /// to F5Pos[4].
    /// </summary>
    Vector3[] F5Pos = new Vector3[] { new Vector3(46, -200, 0), new Vector3(46, -100, 0), new Vector3(46, 0, 0), new Vector3(46, 100, 0), new Vector3(46, 200, 0) };
    public GameObject tip5;
    public GameObject rightExp;
    public UISprite getAchieveRewardBn;
    public TweenPosition tw;
    public GameObject rewardPrefab;

    int totalScore;

    public UILabel shopRemainTime;
    /// <summary>
    /// Gem cost of one shop refresh. Refresh checks it and deducts it before sending the request.
    /// </summary>
    uint refreshGem = 20;

    public static ActivityController Instance;
    /// <summary>
    /// Tab that the next OnEnable opens: 0 tasks, 1 tili, 2 achievements, 3 shop. It is static, so
    /// it keeps its value between instances and can be set before the screen is shown.
    /// </summary>
    public static int showPage;

    /// <summary>
    /// True while the group overview is shown, and false while one group's detail rows are open.
    /// TurnMiddle flips it, and TurnEnd, InitAchieve and ClickAchieve branch on it.
    /// </summary>
    bool isMiddle = true;

    /// <summary>
    /// Item id parsed from the selected achievement's reward string. ShowAchieveRewardItem opens
    /// this item.
    /// </summary>
    UInt32 achieveRewardId;
    /// <summary>
    /// Achievement id of the selected detail row, which GetAchieveReward claims.
    /// </summary>
    UInt16 getAchieveRewardId;

    Transform panel_cover;
    /// <summary>
    /// Static flags that tell OnEnable to run the activity tutorial or the shop-tab tutorial.
    /// HideGuide clears the first and Page4 clears the second when their tutorials end.
    /// </summary>
    public static bool showActivityGuide;
    public static bool showShopGuide;
    public Transform tab1Guide, tab2Guide, tab3Guide, tab4Guide;
    public Transform oldParent;
    DialogController dialogController;
    /// <summary>
    /// Local position the group board is returned to whenever the detail view closes.
    /// </summary>
    Vector3 rightBordPosSrc = new Vector3(46, 0, 0);

    void Awake()
    {
        // DialogFinish is hooked here only while the tutorial is unfinished or gate 1-11 still has
        // guide flag 1. Page2 and Page3 hook it themselves for their first-view dialogs.
        if (PlayerData.Instance.guideNo < PlayerData.guideLength || GateData.GetData("1-11").guideFlag == 1)
        {
            if (dialogController == null)
                dialogController = UIController.Instance.dialogController;
            dialogController.onFinish += DialogFinish;
        }
        // Cached mask panel. Guide steps move widgets under it so they stay clickable above the
        // mask.
        panel_cover=UIController.Instance.panel_cover;
    }

    void Start()
    {
        // Instance is assigned here rather than in Awake, so it stays null until this object's
        // first Start.
        Instance = this;
        UIEventListener.Get(tili1).onClick += Tili1;
        UIEventListener.Get(tili2).onClick += Tili2;
        FJSocket2.Instance.onGetTili += GetTiliSuccess;
        UIEventListener.Get(shopRefresh).onClick += Refresh;

        FJSocket2.Instance.onShopList += InitShop;
        FJSocket2.Instance.onBuyGoods += BuyGoods;
        FJSocket2.Instance.onGetAchieveSuccess += GetAchieveRewardSuccess;
        FJSocket2.Instance.onGetDayTaskReward += GetTaskRewardSuccess;

        // Worked example at level 10: slot 0 = 0.2 * 500 = 100, slot 1 = (int)(0.25 * 107) = 26,
        // slot 2 = (int)(0.1111 * 107) = 11, slot 3 = (int)(0.3333 * 500) = 166, and slot 4 is
        // fixed at 15. The int casts truncate.
        rewardCounts = new int[5];
        int lv = PlayerData.Instance.playerLevel;
        rewardCounts[0] = (int)(0.2f * (55 * lv - 50));
        rewardCounts[1] = (int)(0.25f * (0.07f * lv * lv + 10 * lv));
        rewardCounts[2] = (int)(0.1111f * (0.07f * lv * lv + 10 * lv));
        rewardCounts[3] = (int)(0.3333f * (55 * lv - 50));
        rewardCounts[4] = 15;
    }

    void OnDestroy()
    {
        Instance = null;
        UIEventListener.Get(tili1).onClick -= Tili1;
        UIEventListener.Get(tili2).onClick -= Tili2;
        FJSocket2.Instance.onGetTili -= GetTiliSuccess;
        UIEventListener.Get(shopRefresh).onClick -= Refresh;
        FJSocket2.Instance.onShopList -= InitShop;
        FJSocket2.Instance.onBuyGoods -= BuyGoods;
        // The countdown timer is also cancelled here in case the object is destroyed while still
        // enabled.
        if (IsInvoking("ShowShopRemainTime"))
        {
            CancelInvoke("ShowShopRemainTime");
        }
        FJSocket2.Instance.onGetAchieveSuccess -= GetAchieveRewardSuccess;
        FJSocket2.Instance.onGetDayTaskReward -= GetTaskRewardSuccess;
        // dialogController is null when neither Awake nor a first-view page hooked the dialog, so
        // there is nothing to remove.
        if (dialogController != null)
            dialogController.onFinish -= DialogFinish;
    }

    /// <summary>
    /// Tutorial state machine driven by which dialog just finished. Dialog 13 chains to 52, and 52
    /// arms the cover click. Dialogs 55 and 56 mark the tili and achievement tab guides, and 57
    /// records that the achievement guide is done.
    /// </summary>
    void DialogFinish()
    {
        if (showActivityGuide)
        {
            if (PlayerData.Instance.dialogNo == 13)
            {
                // The tabs go back under oldParent and their guide marker is hidden, undoing what
                // OnEnable did for dialog 13.
                tab1Guide.parent = oldParent;
                tab1Guide.FindChild("guide").gameObject.SetActive(false);
                ParentChange(tab1Guide);
                NGUITools.MarkParentAsChanged(tab1Guide.gameObject);

                tab2Guide.parent = oldParent;
                tab2Guide.FindChild("guide").gameObject.SetActive(false);
                ParentChange(tab2Guide);

                tab3Guide.parent = oldParent;
                tab3Guide.FindChild("guide").gameObject.SetActive(false);
                ParentChange(tab3Guide);

                // The title's current parent is saved so that HideGuide can return the title there
                // later.
                titlieParent = titleTrans.parent;
                titleTrans.parent = dialogController.transform;
                titleTrans.FindChild("guide").gameObject.SetActive(true);
                ParentChange(titleTrans);

                // This plays dialog 52 straight away, and its finish lands in the branch below.
                PlayerData.Instance.dialogNo = 52;
                dialogController.Play();
            }
            else if (PlayerData.Instance.dialogNo == 52)
            {
                // From here on, clicks on the cover call HideGuide, which walks through tip1 and
                // then tip2.
                panel_cover.gameObject.SetActive(true);
                titleTrans.parent = panel_cover;
                titleTrans.FindChild("guide").gameObject.SetActive(true);
                ParentChange(titleTrans);
                tip1.transform.parent = panel_cover;
                ParentChange(tip1.transform);
                tip1.SetActive(true);
                CoverController.Instance.onClickCover += HideGuide;
            }
        }

        // Dialog 55 is started by Page2 on the first view of the tili tab. The tili widget and
        // tip3 are lifted over the cover, and this handler unhooks itself because the tili step
        // ends in HideGuide.
        if (PlayerData.Instance.dialogNo == 55)
        {
            tiliTrans.parent = panel_cover;
            tiliTrans.FindChild("guide").gameObject.SetActive(true);
            ParentChange(tiliTrans);
            tip3.transform.parent = panel_cover;
            ParentChange(tip3.transform);
            tip3.SetActive(true);
            CoverController.Instance.onClickCover += HideGuide;

            panel_cover.gameObject.SetActive(true);
            dialogController.onFinish -= DialogFinish;


        }
        else if (PlayerData.Instance.dialogNo == 56)
        {
            // Dialog 56 is started by Page3 on the first view. The first group board is lifted
            // with tip4, and TurnMiddle puts it back when that group is opened.
            achieveBords[0].transform.parent = panel_cover;
            achieveBords[0].transform.FindChild("guide").gameObject.SetActive(true);
            ParentChange(achieveBords[0].transform);
            tip4.transform.parent = panel_cover;
            ParentChange(tip4.transform);
            tip4.SetActive(true);
            panel_cover.gameObject.SetActive(true);
        }
        else if (PlayerData.Instance.dialogNo == 57)
        {
            // Dialog 57 is played by ClickAchieve at the end of the achievement guide. The first
            // view is recorded both locally and with the server.
            PlayerData.Instance.firstChenZhang = 1;
            FJSocket2.Instance.SendSetFirstView(5, 1);
        }
    }

    /// <summary>
    /// Advances the guide by one step for each cover click or guided button press. The step is
    /// chosen by which tip is active, or by dialogNo for the tili step.
    /// </summary>
    void HideGuide()
    {
        if (showActivityGuide)
        {
            if (tip1.activeSelf)
            {
                // Step tip1 to tip2: the title returns to its saved parent, and the task list is
                // lifted over the cover with tip2.
                titleTrans.parent = titlieParent;
                titleTrans.FindChild("guide").gameObject.SetActive(false);
                ParentChange(titleTrans);
                tip1.transform.parent = transform;
                ParentChange(tip1.transform);
                tip1.SetActive(false);

                tasksParent = tasksTrans.parent;
                tasksTrans.parent = panel_cover;
                ParentChange(tasksTrans);
                tip2.transform.parent = panel_cover;
                ParentChange(tip2.transform);
                tip2.SetActive(true);
            }
            else if (tip2.activeSelf)
            {
                // Last step of the activity guide: the widgets are returned and the cover hook is
                // removed. Gate 1-11 guide flag 2 is saved locally and sent, which keeps Awake
                // from hooking the dialog again.
                tasksTrans.parent = tasksParent;
                ParentChange(tasksTrans);
                tip2.transform.parent = transform;
                ParentChange(tip2.transform);
                tip2.SetActive(false);

                CoverController.Instance.onClickCover -= HideGuide;
                CoverController.Instance.gameObject.SetActive(false);
                GateData.GetData("1-11").guideFlag = 2;
                FJSocket2.Instance.SendGateGuideFlag(1, 11, 2);
                showActivityGuide = false;
            }
        }

        if (PlayerData.Instance.dialogNo == 55)
        {
            // The tili widget goes back under page2, the cover is hidden, and the first tili view
            // is sent as seen.
            tiliTrans.parent = page2.transform;
            tiliTrans.FindChild("guide").gameObject.SetActive(false);
            ParentChange(tiliTrans);
            tip3.transform.parent = transform;
            ParentChange(tip3.transform);
            tip3.SetActive(false);
            panel_cover.gameObject.SetActive(false);
            CoverController.Instance.onClickCover -= HideGuide;

            PlayerData.Instance.firstXiuZheng = 1;
            FJSocket2.Instance.SendSetFirstView(4, 1);
        }
        else if (PlayerData.Instance.dialogNo == 56)
        {

        }
    }

    /// <summary>
    /// Starts the shop countdown once per second, prepares the achievement lists, and starts any
    /// pending tutorial. It then opens the tab stored in showPage after 0.1 s. If showPage is
    /// outside 0 to 3, no tab opens.
    /// </summary>
    void OnEnable()
    {
        // The IsInvoking check keeps a second repeating timer from being stacked.
        if (!IsInvoking("ShowShopRemainTime"))
        {
            InvokeRepeating("ShowShopRemainTime", 0, 1);
        }
        if (allRightF5.Count == 0)
        {
            // One empty list is created per group on the first enable only. SortAchieve fills
            // these lists later and expects the keys to exist.
            for (int i = 0; i < allRights.Length; ++i)
            {
                allRightF5.Add(i, new List<UInt16>());
            }
        }

        if (showActivityGuide)
        {
            // The three tabs are lifted onto the dialog so they show above it while dialog 13
            // plays. The tutorial also forces the task tab.
            tab1Guide.parent = dialogController.transform;
            tab1Guide.FindChild("guide").gameObject.SetActive(true);
            ParentChange(tab1Guide);
            NGUITools.MarkParentAsChanged(tab1Guide.gameObject);

            tab2Guide.parent = dialogController.transform;
            tab2Guide.FindChild("guide").gameObject.SetActive(true);
            ParentChange(tab2Guide);

            tab3Guide.parent = dialogController.transform;
            tab3Guide.FindChild("guide").gameObject.SetActive(true);
            ParentChange(tab3Guide);

            PlayerData.Instance.dialogNo = 13;
            dialogController.Play();
            showPage = 0;
        }
        else if (showShopGuide)
        {
            // The shop guide masks the screen and lifts only tab 4, so the shop tab is what the
            // player presses; Page4 undoes this.
            panel_cover.gameObject.SetActive(true);
            tab4Guide.parent = panel_cover;
            tab4Guide.FindChild("guide").gameObject.SetActive(true);
            ParentChange(tab4Guide);
        }

        if (showPage == 0)
        {
            Invoke("Page1", 0.1f);
        }
        else if (showPage == 1)
        {
            Invoke("Page2", 0.1f);
        }
        else if (showPage == 2)
        {
            Invoke("Page3", 0.1f);
        }
        else if (showPage == 3)
        {
            Invoke("Page4", 0.1f);
        }
    }

    /// <summary>
    /// Stops the timer, stops both typewriters and hides every tab, so the next OnEnable starts
    /// from a blank screen.
    /// </summary>
    void OnDisable()
    {
        if (IsInvoking("ShowShopRemainTime"))
        {
            CancelInvoke("ShowShopRemainTime");
        }
        page2Writer.enabled = false;
        page4Writer.enabled = false;
        page1.SetActive(false);
        page2.SetActive(false);
        page3.SetActive(false);
        page4.SetActive(false);
    }

    /// <summary>
    /// Reparenting is delegated to UIController after each move, so every guide step goes through
    /// the same helper.
    /// </summary>
    void ParentChange(Transform obj)
    {
        UIController.Instance.ParentChange(obj);
    }

    /// <summary>
    /// Achievement id to open automatically the next time the achievement tab initializes, or -1
    /// for none. ShowAchieveReach reads it and DelayClick resets it.
    /// </summary>
    public static int showAchieveIndex = -1;

    public void ShowAchieveRewardItem()
    {
        UIController.Instance.ShowItem(achieveRewardId);
    }

    /// <summary>
    /// Selects one detail row of the open group and fills the description panel. It does nothing in
    /// the overview or when the row is already selected.
    /// </summary>
    public void ClickAchieve(int index)
    {
        Debug.Log("ClickAchieve " + index);

        if (!isMiddle)
        {
            if (achieveIndex == index)
            {
                return;
            }
            achieveIndex = index;
            rightExp.transform.parent = F5[index].transform;
            rightExp.transform.localPosition = Vector3.zero;
            rightExp.SetActive(true);
            // The row index is mapped through the sorted list, so row 0 is the first claimable
            // achievement of the group when one exists.
            UInt16 achieveID = allRightF5[bigIndex][index];
            getAchieveRewardId = achieveID;
            achieveDes.text = PlayerData.Instance.achieveList[achieveID].des;
            achieveTitle.text = PlayerData.Instance.achieveList[achieveID].title;
            // The reward string has the form "item-count". For example, "5-100" shows sprite
            // "item5" with the label "x100", and 5 becomes the id used by ShowAchieveRewardItem.
            string[] strs = PlayerData.Instance.achieveList[achieveID].count.Split('-');
            achieveRewardCount.text = "x" + strs[1];
            achieveReward.spriteName = "item" + strs[0];
            achieveRewardId = uint.Parse(strs[0]);

            for (int i = 0; i < F5Title.Length; ++i)
            {
                F5Title[i].SetActive(false);
            }
            // State 0 hides the claim button. State 2 shows it gray and state 1 shows it white.
            if (PlayerData.Instance.achieveList[achieveID].state == 0)
            {
                getAchieveRewardBn.gameObject.SetActive(false);
            }
            else
            {
                getAchieveRewardBn.gameObject.SetActive(true);
                if (PlayerData.Instance.achieveList[achieveID].state == 2)
                {
                    getAchieveRewardBn.color = Color.gray;
                }
                else if (PlayerData.Instance.achieveList[achieveID].state == 1)
                {
                    getAchieveRewardBn.color = Color.white;
                }
            }

            // An active cover here means the achievement guide is on row 0. The row is returned,
            // tip5 is hidden, and dialog 57 closes the guide.
            if (panel_cover.gameObject.activeSelf)
            {
                panel_cover.gameObject.SetActive(false);
                F5[0].transform.parent = F5[1].transform.parent;
                F5[0].transform.FindChild("guide").gameObject.SetActive(false);
                ParentChange(F5[0].transform);
                tip5.SetActive(false);
                PlayerData.Instance.dialogNo = 57;
                dialogController.Play();
            }
        }
    }

    /// <summary>
    /// Sends a claim only for state 1 and grays the button at once. PlayerData's state is not
    /// changed here, so a second click before the data changes would send again.
    /// </summary>
    public void GetAchieveReward()
    {
        if (PlayerData.Instance.achieveList[getAchieveRewardId].state == 1)
        {
            FJSocket2.Instance.SendGetAchieveReward(getAchieveRewardId);
            getAchieveRewardBn.color = Color.gray;
        }
        else
        {
        }
        Debug.Log("get achieve id:" + getAchieveRewardId + ",state:" + PlayerData.Instance.achieveList[getAchieveRewardId].state);
    }

    void GetAchieveRewardSuccess(int rewardType, string content)
    {
        // The socket event may arrive off Unity's main thread, so all widget work is queued
        // through Loom.
        Loom.QueueOnMainThread(delegate ()
        {
            // Reward type 1 carries "item-count", type 2 an equipment id shown as item 110 + id
            // (equipment 3 shows as item 113), and type 3 a count of item 250. The animation is
            // parented to the selected row, so achieveIndex must be 0 or more when this runs.
            if (rewardType == 1)
            {
                string[] strs = content.Split('-');
                ShowItem(int.Parse(strs[0]), int.Parse(strs[1]), F5[achieveIndex].transform);
            }
            else if (rewardType == 2)
            {
                int equipId = int.Parse(content);
                int itemId = (110 + equipId);
                ShowItem(itemId, 1, F5[achieveIndex].transform);
            }
            else if (rewardType == 3)
            {
                ShowItem(250, int.Parse(content), F5[achieveIndex].transform);
            }
        });
    }

    /// <summary>
    /// Spawns one reward animation under parent. Scale and position are reset after parenting so
    /// the prefab sits at the parent's origin, then HelpReward is given the id and count and
    /// played.
    /// </summary>
    public void ShowItem(int id, int count, Transform parent)
    {
        GameObject obj = Instantiate(rewardPrefab);
        obj.transform.parent = parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        HelpReward hr = obj.GetComponent<HelpReward>();
        hr.SetData(id, count);
        hr.Play();
    }

    /// <summary>
    /// Marks fully reached packages, re-sorts the groups and resets the tab to the overview. It
    /// then opens showAchieveIndex if one is pending.
    /// </summary>
    void InitAchieve()
    {
        for (int i = 0; i < PlayerData.Instance.achievePackageList.Count; ++i)
        {
            // Package n (1-based) covers achievement ids 5(n-1)+1 to 5n. For example, package 2
            // covers ids 6 to 10.
            UInt16 packageID = (UInt16)(i + 1);
            bool finish = true;
            for (int j = 0; j < 5; ++j)
            {
                UInt16 achieveID = (UInt16)(i * 5 + j + 1);
                if (PlayerData.Instance.achieveList[achieveID].state == 0)
                {
                    finish = false;
                    break;
                }
            }
            // A package becomes 1 when none of its five achievements is in state 0. State 2 is
            // kept, so an already claimed package is not reopened.
            if (finish && PlayerData.Instance.achievePackageList[packageID].state != 2)
            {
                PlayerData.Instance.achievePackageList[packageID].state = 1;
            }
        }
        SortAchieve();

        tw.transform.localPosition = Vector3.zero;
        rightExp.SetActive(false);
        for (int i = 0; i < allRights.Length; ++i)
        {
            allRights[i].SetActive(true);
        }
        for (int i = 0; i < F5.Length; ++i)
        {
            F5[i].SetActive(false);
        }
        achieveIndex = -1;
        // If the tab was left in the detail view, the open group's tweens and board are reset the
        // same way TurnMiddle's close branch does, without replaying the slide.
        if (!isMiddle)
        {
            allTweenDimension[bigIndex].Reset();
            allRightBordTween[bigIndex].transform.localPosition = rightBordPosSrc;
            Debug.Log("allRightBordTween[bigIndex].transform.localPosition:" + allRightBordTween[bigIndex].transform.localPosition);
            allRightBordTween[bigIndex].gameObject.SetActive(true);
            allRightBordTween[bigIndex].enabled = false;
            F5Parent.SetActive(false);
            for (int i = 0; i < F5Title.Length; ++i)
            {
                F5Title[i].SetActive(true);
            }
        }
        isMiddle = true;

        ShowAchieveReach();
    }

    /// <summary>
    /// Rebuilds each group's list in three passes: state 1 ids first, then state 0, then every id
    /// not yet added. For example, states [2,1,0,1,2] for ids 1 to 5 give the order 2, 4, 3, 1, 5.
    /// </summary>
    void SortAchieve()
    {
        for (int i = 0; i < achieveBords.Length; ++i)
        {
            achieveBords[i].Init();
            allRightF5[i].Clear();
            for (int j = 0; j < 5; ++j)
            {
                UInt16 achieveID = (UInt16)(i * 5 + j + 1);
                if (PlayerData.Instance.achieveList[achieveID].state == 1)
                {
                    allRightF5[i].Add(achieveID);
                }
            }
            for (int j = 0; j < 5; ++j)
            {
                UInt16 achieveID = (UInt16)(i * 5 + j + 1);
                if (PlayerData.Instance.achieveList[achieveID].state == 0)
                {
                    allRightF5[i].Add(achieveID);
                }
            }
            for (int j = 0; j < 5; ++j)
            {
                UInt16 achieveID = (UInt16)(i * 5 + j + 1);
                if (!allRightF5[i].Contains(achieveID))
                {
                    allRightF5[i].Add(achieveID);
                }
            }
            Debug.Log("i=" + i + ",count:" + allRightF5[i].Count);

            // The group icon shows the first id in the sorted list. It is gray when that id has
            // state 2, which happens only when no id of the group has state 1 or 0.
            UInt16 iconAchieveID = allRightF5[i][0];
            if (PlayerData.Instance.achieveList[iconAchieveID].state == 2)
            {
                allRightIcons[i].color = Color.gray;
            }
            else
            {
                allRightIcons[i].color = Color.white;
            }
            // iconNames is zero-based while achievement ids start at 1, hence the - 1.
            allRightIcons[i].spriteName = PlayerData.Instance.iconNames[iconAchieveID - 1];
        }
    }

    int bigIndex;
    /// <summary>
    /// Toggles between the group overview and one group's detail view. index is used only when
    /// opening. The slide tweens are started here, and TurnEnd finishes the opening once the motion
    /// ends.
    /// </summary>
    public void TurnMiddle(int index)
    {
        Debug.Log("TurnMiddle()" + isMiddle);
        if (isMiddle)
        {
            // The whole list slides from where it is now to leftPos, so a toggle in the middle of
            // a motion does not jump.
            tw.from = tw.transform.localPosition;
            tw.to = leftPos;
            tw.ResetToBeginning();
            tw.Play();

            bigIndex = index;
            // Fills the detail rows with the group's ids in sorted order. This reads one list
            // entry per F5Title, so the list must be at least that long.
            for (int i = F5Title.Length - 1; i >= 0; --i)
            {
                Debug.Log("bigIndex:" + bigIndex + ",i=" + i + ",len:" + allRightF5[bigIndex].Count);
                F5Item[i].id = allRightF5[bigIndex][i];
                F5Item[i].id2 = allRightF5[bigIndex][i];
                F5Item[i].GetComponent<UISprite>().spriteName = PlayerData.Instance.iconNames[F5Item[i].id - 1];
                Debug.Log("i=" + i + ",id:" + F5Item[i].id + ",title:" + PlayerData.Instance.achieveList[F5Item[i].id].title);
                F5Title[i].transform.FindChild("Title").GetComponent<UILabel>().text = PlayerData.Instance.achieveList[F5Item[i].id].title;
                F5Title[i].transform.FindChild("des").FindChild("Label").GetComponent<UILabel>().text = PlayerData.Instance.achieveList[F5Item[i].id].des;
            }
            for (int i = 0; i < allRights.Length; ++i)
            {
                if (i == index)
                {
                    allRights[i].SetActive(true);
                    // F5Parent is moved under the chosen group's dimension tween so the rows grow
                    // with it. The board slides to the last row position.
                    F5Parent.transform.parent = allTweenDimension[i].transform;
                    F5Parent.SetActive(true);
                    F5Parent.transform.localPosition = Vector3.zero;
                    allRightBordTween[i].from = allRightBordTween[i].transform.localPosition;
                    allRightBordTween[i].to = F5Pos[4];
                    allRightBordTween[i].ResetToBeginning();
                    allRightBordTween[i].Play();
                    allTweenDimension[i].Play();
                }
                else
                {
                    allRights[i].SetActive(false);
                }
            }
            // With the cover active, this is the achievement guide step. Opening group 0 returns
            // its board and hides tip4, and ShowLast4 continues the guide.
            if (bigIndex == 0 && panel_cover.gameObject.activeSelf)
            {
                achieveBords[0].transform.parent = allRights[0].transform.parent;
                achieveBords[0].transform.FindChild("guide").gameObject.SetActive(false);
                ParentChange(achieveBords[0].transform);
                tip4.transform.parent = transform;
                ParentChange(tip4.transform);
                tip4.SetActive(false);
            }
        }
        else
        {
            // Closing restores the titles, hides the rows and shows every group. It then slides
            // back to the origin and re-sorts, so any change in state since opening is shown.
            rightExp.SetActive(false);
            F5Parent.SetActive(false);
            for (int i = 0; i < F5Title.Length; ++i)
            {
                F5Title[i].SetActive(true);
            }
            for (int i = 0; i < F5.Length; ++i)
            {
                F5[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < allRights.Length; ++i)
            {
                allRights[i].SetActive(true);
            }
            tw.from = tw.transform.localPosition;
            tw.to = Vector3.zero;
            tw.ResetToBeginning();
            tw.Play();
            achieveIndex = -1;
            allTweenDimension[bigIndex].Reset();
            allRightBordTween[bigIndex].transform.localPosition = rightBordPosSrc;
            Debug.Log("allRightBordTween[bigIndex].transform.localPosition:" + allRightBordTween[bigIndex].transform.localPosition);
            allRightBordTween[bigIndex].gameObject.SetActive(true);
            allRightBordTween[bigIndex].enabled = false;
            SortAchieve();
        }
        // The flip happens after either branch, which is why TurnEnd sees false right after a
        // group was opened.
        isMiddle = !isMiddle;
    }

    /// <summary>
    /// Opens the pending achievement's group: id 13 gives (13 - 1) / 5 = 2. The row is selected 2.1
    /// s later by DelayClick. Nothing happens until firstChenZhang is 1.
    /// </summary>
    void ShowAchieveReach()
    {
        if (showAchieveIndex >= 0 && PlayerData.Instance.firstChenZhang == 1)
        {
            TurnMiddle((showAchieveIndex - 1) / 5);
            Invoke("DelayClick", 2.1f);
        }
    }

    void DelayClick()
    {
        // Finds the pending id's row in the sorted list and falls back to row 0 if it is not
        // there, then clears the pending id.
        int index = 0;
        for (int i = 0; i < allRightF5[bigIndex].Count; ++i)
        {
            if (allRightF5[bigIndex][i] == showAchieveIndex)
            {
                index = i;
            }
        }
        ClickAchieve(index);
        showAchieveIndex = -1;
    }

    /// <summary>
    /// Runs after the slide when a group has just been opened. The moving board is swapped for the
    /// real rows, which ShowLast4 reveals one by one.
    /// </summary>
    public void TurnEnd()
    {
        if (!isMiddle)
        {
            F5Parent.SetActive(true);
            allRightBordTween[bigIndex].gameObject.SetActive(false);
            StartCoroutine(ShowLast4());
        }
        Debug.Log("allRightBordTween[bigIndex].transform.localPosition:" + allRightBordTween[bigIndex].transform.localPosition);
    }

    /// <summary>
    /// Shows one row every 0.2 s and tints all its sprites gray for claimed (state 2) or white
    /// otherwise. This indexes the sorted list once per F5 entry.
    /// </summary>
    IEnumerator ShowLast4()
    {
        for (int i = 0; i < F5.Length; ++i)
        {
            F5[i].SetActive(true);
            if (PlayerData.Instance.achieveList[allRightF5[bigIndex][i]].state == 2)
            {
                Debug.Log("set " + i + " gray");
                foreach (UISprite sp in F5[i].GetComponentsInChildren<UISprite>())
                {
                    sp.color = Color.gray;
                }
            }
            else
            {
                Debug.Log("set " + i + " white");
                foreach (UISprite sp in F5[i].GetComponentsInChildren<UISprite>())
                {
                    sp.color = Color.white;
                }
            }
            yield return new WaitForSeconds(0.2f);
        }
        // During the achievement guide, row 0 is lifted over the cover with tip5 attached, and
        // ClickAchieve ends this step.
        if (bigIndex == 0 && panel_cover.gameObject.activeSelf)
        {
            panel_cover.gameObject.SetActive(true);
            F5[0].SetActive(true);
            F5[0].transform.parent = panel_cover;
            F5[0].transform.FindChild("guide").gameObject.SetActive(true);
            ParentChange(F5[0].transform);
            tip5.transform.parent = F5[0].transform;
            ParentChange(tip5.transform);
            tip5.transform.localPosition = Vector3.zero;
            tip5.SetActive(true);
        }
    }

    /// <summary>
    /// Called once per second by InvokeRepeating from OnEnable.
    /// </summary>
    void ShowShopRemainTime()
    {
        shopRemainTime.text = DateDiff(PlayerData.Instance.shopRefreshTime, System.DateTime.Now);
    }

    /// <summary>
    /// Formats the absolute gap between two times as hh:mm:ss. For example, 3 h 5 min 7 s gives
    /// "03:05:07".
    /// </summary>
    string DateDiff(DateTime DateTime1, DateTime DateTime2)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        try
        {
            TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
            TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
            // Duration makes the result positive whether the refresh time is past or future.
            TimeSpan ts = ts1.Subtract(ts2).Duration();

            // Only the Hours component is printed, so whole days are dropped: 1 day 2 h shows as
            // "02:...".
            if (ts.Hours < 10)
            {
                sb.Append("0");
            }
            sb.Append(ts.Hours.ToString());
            sb.Append(":");
            if (ts.Minutes < 10)
            {
                sb.Append("0");
            }
            sb.Append(ts.Minutes.ToString());
            sb.Append(":");
            if (ts.Seconds < 10)
            {
                sb.Append("0");
            }
            sb.Append(ts.Seconds.ToString());
        }
        catch
        {

        }
        return sb.ToString();
    }

    public void Back()
    {
        UIController.Instance.GotoView(ViewID.MENU);
    }

    /// <summary>
    /// While tip2 is up, the press advances the guide instead of leaving the screen. The same check
    /// is in GoMode12 and GoEquipUpgrade.
    /// </summary>
    public void GoMode0()
    {
        if (tip2.activeSelf)
        {
            HideGuide();
            return;
        }
        UIController.Instance.GotoView(ViewID.XINGQU);
    }
    public void GoMode12()
    {
        if (tip2.activeSelf)
        {
            HideGuide();
            return;
        }
        UIController.Instance.GotoView(ViewID.YUEQIAN);
    }

    public void GoEquipUpgrade()
    {
        if (tip2.activeSelf)
        {
            HideGuide();
            return;
        }
        UIController.Instance.GotoView(ViewID.EQUIPUPGRADE);
    }

    void Tili1(GameObject go)
    {
        // While tip3 is shown, the press only closes the tili guide step.
        if (tip3.activeSelf)
        {
            HideGuide();
            return;
        }
        // A claim is sent only when ShowTili has marked this slot as claimable. Tili2 applies the
        // same rule to the second slot.
        if (tili1.GetComponent<UISprite>().spriteName == "rewardbn")
        {
            FJSocket2.Instance.SendGetTili();
        }
    }

    void Tili2(GameObject go)
    {
        if (tip3.activeSelf)
        {
            HideGuide();
            return;
        }
        if (tili2.GetComponent<UISprite>().spriteName == "rewardbn")
        {
            FJSocket2.Instance.SendGetTili();
        }
    }

    /// <summary>
    /// Needs at least refreshGem gems. They are deducted locally before the request, and the new
    /// list arrives through onShopList and InitShop.
    /// </summary>
    void Refresh(GameObject go)
    {
        Debug.Log("RefreshShop has" + PlayerData.Instance.gem + ",need:" + refreshGem);
        if (PlayerData.Instance.gem >= refreshGem)
        {
            PlayerData.Instance.gem -= (int)refreshGem;
            FJSocket2.Instance.SendRefreshShop(refreshGem);
        }
    }

    void InitShop()
    {
        Loom.QueueOnMainThread(delegate ()
        {
            RefreshShop();
        });
    }
    /// <summary>
    /// Marks the bought entry and redraws the shop on the main thread.
    /// </summary>
    void BuyGoods(UInt16 goodsId)
    {
        Loom.QueueOnMainThread(delegate ()
        {
            PlayerData.Instance.shopList[goodsId].hasBuyed = 1;
            RefreshShop();
        });
    }

    /// <summary>
    /// Fills goods slots in the dictionary's enumeration order, so there must be at least as many
    /// slots as shop entries.
    /// </summary>
    void RefreshShop()
    {
        int i = 0;
        foreach (uint key in PlayerData.Instance.shopList.Keys)
        {
            goods[i].SetInfo(PlayerData.Instance.shopList[key]);
            i++;
        }
    }

    /// <summary>
    /// Marks the item bought and deducts the price from money when priceType is 1, or from gems for
    /// any other type. It then redraws the shop and raises onTiliResult if anyone is listening.
    /// </summary>
    void BuyGoodsSuccess(UInt16 id)
    {
        Loom.QueueOnMainThread(delegate ()
        {
            PlayerData.Instance.shopList[id].hasBuyed = 1;
            if (PlayerData.Instance.shopList[id].priceType == 1)
            {
                PlayerData.Instance.money -= (int)PlayerData.Instance.shopList[id].price;
            }
            else
            {
                PlayerData.Instance.gem -= (int)PlayerData.Instance.shopList[id].price;
            }
            RefreshShop();
            if (FJSocket2.Instance.onTiliResult != null)
            {
                FJSocket2.Instance.onTiliResult();
            }
        });
    }

    /// <summary>
    /// Hour 14 or earlier marks the first slot as claimed (tiliReward 1), and later hours mark the
    /// second (tiliReward 2). ShowTili then redraws both slots.
    /// </summary>
    void GetTiliSuccess()
    {
        Loom.QueueOnMainThread(delegate ()
        {
            if (System.DateTime.Now.Hour <= 14)
            {
                tili1.GetComponent<UISprite>().spriteName = "got";
                PlayerData.Instance.tiliReward = 1;
            }
            else
            {
                tili2.GetComponent<UISprite>().spriteName = "got";
                PlayerData.Instance.tiliReward = 2;
            }
            ShowTili();
        });
    }

    /// <summary>
    /// Slot 1 is claimable from 12:00 to 13:59 and slot 2 from 18:00 to 19:59, unless tiliReward
    /// already records that slot. Before its window a slot shows "nottime" and after it "timeout".
    /// For example, at 15:00 slot 1 shows "timeout" and slot 2 "nottime".
    /// </summary>
    void ShowTili()
    {
        if (System.DateTime.Now.Hour >= 12 && System.DateTime.Now.Hour < 14)
        {
            if (PlayerData.Instance.tiliReward != 1)
            {
                tili1.GetComponent<UISprite>().spriteName = "rewardbn";
            }
            else
            {
                tili1.GetComponent<UISprite>().spriteName = "got";
            }
        }
        else if (System.DateTime.Now.Hour < 12)
        {
            tili1.GetComponent<UISprite>().spriteName = "nottime";
        }
        else
        {
            tili1.GetComponent<UISprite>().spriteName = "timeout";
        }

        if (System.DateTime.Now.Hour >= 18 && System.DateTime.Now.Hour < 20)
        {
            if (PlayerData.Instance.tiliReward != 2)
            {
                tili2.GetComponent<UISprite>().spriteName = "rewardbn";
            }
            else
            {
                tili2.GetComponent<UISprite>().spriteName = "got";
            }
        }
        else if (System.DateTime.Now.Hour < 18)
        {
            tili2.GetComponent<UISprite>().spriteName = "nottime";
        }
        else
        {
            tili2.GetComponent<UISprite>().spriteName = "timeout";
        }
        // The four sprites can differ in size, so each widget is resized to its new sprite.
        tili1.GetComponent<UISprite>().MakePixelPerfect();
        tili2.GetComponent<UISprite>().MakePixelPerfect();
    }

    /// <summary>
    /// During the activity guide, a tab press first advances the dialog or the guide step. Pressing
    /// the tab already shown does not rebuild it; ClickPage2 and ClickPage3 follow the same
    /// pattern.
    /// </summary>
    public void ClickPage1()
    {
        if (showActivityGuide)
        {
            if (dialogController.gameObject.activeSelf)
            {
                dialogController.Click();
            }
            else
            {
                HideGuide();
            }
        }
        if (showPage == 0)
        {
            return;
        }
        Page1();
    }

    public void Page1()
    {
        showPage = 0;
        InitTask();
        page1.SetActive(true);
        page2.SetActive(false);
        page3.SetActive(false);
        page4.SetActive(false);
    }

    /// <summary>
    /// Draws the six task bars, the total score bar and the four reward tiers from PlayerData.
    /// </summary>
    void InitTask()
    {
        Debug.Log("taskTotalScore:"+PlayerData.Instance.taskTotalScore);
        totalScore = PlayerData.Instance.taskTotalScore;
        foreach (UInt16 id in PlayerData.Instance.dayTask.Keys)
        {
            // Task ids start at 1. For example, task 1 done 3 times of 5 gives 0.6, and values
            // above the target are clamped to 1.
            sixTaskBar[id - 1].value = Mathf.Clamp01(PlayerData.Instance.dayTask[id] / taskFinishCount[id - 1]);
        }
        taskTotalPercent.text = totalScore.ToString();
        taskTotalBar.value = Mathf.Clamp01(totalScore / 100f);
        // The thumb is shown only from a score of 10 upward (bar value 0.1).
        if (taskTotalBar.value >= 0.1f)
        {
            taskTotalBar.thumb.gameObject.SetActive(true);
        }
        else
        {
            taskTotalBar.thumb.gameObject.SetActive(false);
        }

        // A reached tier is white and an unreached one black. A claimed tier (non-zero
        // getTaskReward) is gray whatever the score. The loop runs over getTaskReward and reads
        // taskFinishScore at the same index.
        for (int i = 0; i < PlayerData.Instance.getTaskReward.Length; ++i)
        {
            if (totalScore >= taskFinishScore[i])
            {
                fourTaskReward[i].color = Color.white;
                Debug.Log(i + " set white");
            }
            else
            {
                fourTaskReward[i].color = Color.black;
            }
            if (PlayerData.Instance.getTaskReward[i] != 0)
            {
                fourTaskReward[i].color = Color.gray;
                Debug.Log(i + " set gray");
            }
        }
    }

    public void ClickTaskReward1()
    {
        // The tier is marked claimed locally and grayed before the server answers, so a second
        // press sends nothing. The other three ClickTaskReward methods do the same for their tier.
        if (totalScore >= taskFinishScore[0] && PlayerData.Instance.getTaskReward[0] == 0)
        {
            fourTaskReward[0].color = Color.gray;
            PlayerData.Instance.getTaskReward[0] = 1;
            FJSocket2.Instance.SendGetDayTaskReward(1);
        }
    }

    public void ClickTaskReward2()
    {
        if (totalScore >= taskFinishScore[1] && PlayerData.Instance.getTaskReward[1] == 0)
        {
            fourTaskReward[1].color = Color.gray;
            PlayerData.Instance.getTaskReward[1] = 1;
            FJSocket2.Instance.SendGetDayTaskReward(2);
        }
    }

    public void ClickTaskReward3()
    {
        if (totalScore >= taskFinishScore[2] && PlayerData.Instance.getTaskReward[2] == 0)
        {
            fourTaskReward[2].color = Color.gray;
            PlayerData.Instance.getTaskReward[2] = 1;
            FJSocket2.Instance.SendGetDayTaskReward(3);
        }
    }

    public void ClickTaskReward4()
    {
        if (totalScore >= taskFinishScore[3] && PlayerData.Instance.getTaskReward[3] == 0)
        {
            fourTaskReward[3].color = Color.gray;
            PlayerData.Instance.getTaskReward[3] = 1;
            FJSocket2.Instance.SendGetDayTaskReward(4);
        }
    }

    void GetTaskRewardSuccess(int id)
    {
        Loom.QueueOnMainThread(delegate ()
        {
            // Tier 1 shows item 1 and tier 3 item 1 with a larger amount. Tier 2 shows item 11 and
            // then item 12 after 0.8 s, and tier 4 shows item 2. Counts come from rewardCounts.
            switch (id)
            {
                case 1:
                    ShowItem(1, rewardCounts[0], transform);
                    break;
                case 2:
                    ShowItem(11, rewardCounts[1], transform);
                    Invoke("DelayShowItem", 0.8f);
                    break;
                case 3:
                    ShowItem(1, rewardCounts[3], transform);
                    break;
                case 4:
                    ShowItem(2, rewardCounts[4], transform);
                    break;
            }
            InitTask();
        });
    }

    void DelayShowItem()
    {
        ShowItem(12, rewardCounts[2], transform);
    }

    public void ClickPage2()
    {
        if (showActivityGuide)
        {
            if (dialogController.gameObject.activeSelf)
            {
                dialogController.Click();
            }
            else
            {
                HideGuide();
            }
        }
        if (showPage == 1)
        {
            return;
        }
        Page2();
    }

    /// <summary>
    /// Shows the tili tab and starts its typewriter. On the first view, it hooks DialogFinish and
    /// plays dialog 55, which leads into the tili guide step.
    /// </summary>
    public void Page2()
    {
        showPage = 1;
        page1.SetActive(false);
        page2.SetActive(true);
        page3.SetActive(false);
        page4.SetActive(false);
        ShowTili();
        page2Writer.enabled = true;

        if (PlayerData.Instance.firstXiuZheng == 0)
        {
            if (dialogController == null)
                dialogController = UIController.Instance.dialogController;
            dialogController.onFinish += DialogFinish;

            PlayerData.Instance.dialogNo = 55;
            dialogController.Play();
        }
    }

    public void ClickPage3()
    {
        if (showActivityGuide)
        {
            if (dialogController.gameObject.activeSelf)
            {
                dialogController.Click();
            }
            else
            {
                HideGuide();
            }
        }
        if (showPage == 2)
        {
            return;
        }
        Page3();
    }

    /// <summary>
    /// InitAchieve runs before the tab is shown, so the overview is already sorted and reset. On
    /// the first view, dialog 56 starts the achievement guide.
    /// </summary>
    public void Page3()
    {
        showPage = 2;
        InitAchieve();
        page1.SetActive(false);
        page2.SetActive(false);
        page3.SetActive(true);
        page4.SetActive(false);
        if (PlayerData.Instance.firstChenZhang == 0)
        {
            if (dialogController == null)
                dialogController = UIController.Instance.dialogController;
            // Removing before adding keeps DialogFinish registered once, even when Awake already
            // hooked it.
            dialogController.onFinish -= DialogFinish;
            dialogController.onFinish += DialogFinish;

            PlayerData.Instance.dialogNo = 56;
            dialogController.Play();
        }
    }

    public void ClickPage4()
    {
        if (showPage == 3)
        {
            return;
        }
        Page4();
    }

    /// <summary>
    /// Ends the shop guide on the first press: the tab is returned, and gate 1-12 guide flag 2 is
    /// saved locally and sent. The shop opens only when that flag is 2; otherwise tip "tip21" is
    /// shown and the current tab stays.
    /// </summary>
    public void Page4()
    {
        if (showShopGuide)
        {
            panel_cover.gameObject.SetActive(false);
            tab4Guide.parent = oldParent;
            tab4Guide.FindChild("guide").gameObject.SetActive(false);
            ParentChange(tab4Guide);
            showShopGuide = false;
            GateData.GetData("1-12").guideFlag = 2;
            FJSocket2.Instance.SendGateGuideFlag(1, 12, 2);
        }
        if (GateData.GetData("1-12").guideFlag == 2)
        {
            RefreshShop();
            page1.SetActive(false);
            page2.SetActive(false);
            page3.SetActive(false);
            page4.SetActive(true);
            showPage = 3;
            page4Writer.enabled = true;
        }
        else
        {
            TipController.Instance.Show("tip21");
        }
    }
}
