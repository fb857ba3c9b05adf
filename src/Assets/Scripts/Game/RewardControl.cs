/*
 * Grants end-of-game rewards based on the score and shows up to two tip panels. GetReward1 gives a
 * high-score bonus: money, a bomb, or trial runs of the first plane the player lacks. GetReward2
 * grants purchase rights and trials for the next planes, depending on the current plane and the
 * score. Each sets display1/display2 and the sprite args. OnShow shows tips[0] for reward 1 or
 * tips[1] for reward 2; when both apply, it shows tips[0] and then swaps to tips[1] after two
 * seconds. OnGamePlane starts a game with the last plane granted, and OnExit returns to the menu.
 */
using UnityEngine;
using System.Collections;

public class RewardControl : MonoBehaviour {

    public SimpleTips[] tips;

    /// <summary>
    /// A non-null value marks which panel to show. display1 is only assigned when a score threshold
    /// is met, while display2 is reassigned on every GetReward2 call.
    /// </summary>
    string display1 = null;
    string display2 = null;

    string[] details1 = new string[] {
        "恭喜舰长获得了500W以上的高分！并幸运的获得这份机友协会的奖励！我们发现您仍未拥有{0}战机，因此机友们决定赠与您三次试驾机会，以及5w金币的奖励金",
        "恭喜舰长获得了500W以上的高分！获得5w金币的奖励金",
        "恭喜舰长获得了200W以上的高分！联盟为表彰您这次出色的战斗，决定赠送您1枚FRM炸弹和10000金币！",
    };

    string[] details2 = new string[] {
        "使用风翼战机达到50W的分数可以解锁",
        "使用光翼战机达到100W的分数可以解锁",
        "使用剑翼战机达到100W的分数可以解锁",
        "使用星翼战机达到100W的分数可以解锁",
        "使用花翼战机达到100W的分数可以解锁",
        "使用幽翼战机达到200W的分数是没有战机可以解锁的哦舰长~",
    };

    string text2 = @"舰长：
   祝贺您使用{0}战机获得了{1}w分这证明了您的实力足以驾驭
{2}战机。您将得到它的购买权，并获得3次试驾机会！";

    /// <summary>
    /// Indexed by plane number 0..5; each entry is used both in the reward text and as the sprite
    /// name.
    /// </summary>
    string[] names = new string[] { "wind", "light", "knife", "star", "flower", "ghost" };


    /// <summary>
    /// args1 holds the header sprite and a plane sprite. args2 holds the current plane, the score
    /// in units of 10,000 (the "w" in the text), and the granted plane names joined by a comma.
    /// Both are passed to SimpleTips.SetSprites.
    /// </summary>
    string[] args1;
    string[] args2;


    public void OnShow(int score) {
        if (DEBUG)
        {
            score = debugScore;
        }

        GetReward1(score);
        GetReward2(score);

        // When both rewards apply, the first panel's buttons are hidden because ShowTips2 replaces
        // that panel with the second one.
        if (display1 != null && display2 != null)
        {
            tips[0].SetSprites(args1);
            tips[0].ActiveButtons(false);
            tips[0].gameObject.SetActive(true);
            StartCoroutine(ShowTips2(2));

        }
        else if (display1 != null)
        {
            tips[0].SetSprites(args1);
            tips[0].ActiveButtons(true);
            tips[0].gameObject.SetActive(true);
        }
        else if (display2 != null)
        {
            tips[1].SetSprites(args2);
            tips[1].ActiveButtons(true);
            tips[1].gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Counts NGUI's RealTime.deltaTime rather than scaled time, so the two-second delay still
    /// elapses while Time.timeScale is 0.
    /// </summary>
    IEnumerator ShowTips2(float delay) { 
        float time = 0.0f;
        while (time < delay)
        {
            time += RealTime.deltaTime;
            yield return null;
        }
        tips[0].gameObject.SetActive(false);
        tips[1].SetSprites(args2);
        tips[1].ActiveButtons(true);
        tips[1].gameObject.SetActive(true);
    }

    /// <summary>
    /// The plane that last received trial runs. GetReward2 runs after GetReward1, so a plane
    /// granted there overrides the one from reward 1.
    /// </summary>
    int curGamePlane = 0;

    void GetReward1(int score) {
        int plane = GetPlane();

        // For example, a score of 3,000,000 misses this branch and takes the next one: one FRM
        // bomb plus 10,000 money.
        if (score >= 5000000)
        {
            args1 = new string[2];

            // GetPlane() returns 0 both when plane 0 is the first unowned plane and when every
            // plane is owned. Either way, 0 takes the money-only text.
            if (plane != 0)
            {
                display1 = string.Format(details1[0], names[plane]);
                PlayerData.Instance.SetCanBuyPlane(plane);
                // This grant adds 3 trials with no cap, unlike the capped loop in GetReward2.
                PlayerData.Instance.SetCanGameCount(plane, PlayerData.Instance.GetCanGameCount(plane) + 3);

                curGamePlane = plane;

                args1[0] = "500wtips";
                args1[1] = names[plane];
            }
            else {
                display1 = details1[1];
                args1[0] = "500wtips2";
				args1[1] = string.Empty;
            }
            PlayerData.Instance.money += 50000;
        }
        else if (score >= 2000000)
        {
            display1 = details1[2];
            PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount() + 1);
            PlayerData.Instance.money += 10000;
            args1 = new string[2];
            args1[0] = "200wtips";
			args1[1] = string.Empty;
        }
        
    }

    void GetReward2(int score) {
        args2 = new string[3];
        args2[0] = names[PlayerData.Instance.curPlane];

        bool showTips = false;

        int[] plane = new int[0];

        // The unlock rules are: plane 0 at 500,000 offers planes 2 and 1; planes 1 and 2 at
        // 1,000,000 offer 3 and 4; planes 3 and 4 at 1,000,000 offer 5; plane 5 offers nothing.
        // Only planes not yet buyable are kept.
        switch (PlayerData.Instance.curPlane)
        {
            case 0:
                if (score >= 500000)
                {
                    args2[1] = "50";

                    plane = GetPlane(new int[] { 2, 1});

                    if (plane.Length == 1)
                    {
                        args2[2] = names[plane[0]];
                        showTips = true;
                    }
                    else if (plane.Length == 2)
                    {
                        // If both planes qualify, this becomes "knife,light", which SimpleTips
                        // splits at the comma into two sprites.
                        args2[2] = names[plane[0]] + "," + names[plane[1]];
                        showTips = true;
                    }
                }
                break;
            case 1:
                if (score >= 1000000)
                {
                    args2[1] = "100";

                    plane = GetPlane(new int[] { 3, 4 });

                    if (plane.Length == 1)
                    {
                        args2[2] = names[plane[0]];
                        showTips = true;
                    }
                    else if (plane.Length == 2)
                    {
                        args2[2] = names[plane[0]] + "," + names[plane[1]];
                        showTips = true;
                    }
                }
                break;
            case 2:
                if (score >= 1000000)
                {
                    args2[1] = "100";

                    plane = GetPlane(new int[] { 3, 4 });

                    if (plane.Length == 1)
                    {
                        args2[2] = names[plane[0]];
                        showTips = true;
                    }
                    else if (plane.Length == 2)
                    {
                        args2[2] = names[plane[0]] + "," + names[plane[1]];
                        showTips = true;
                    }
                }
                break;
            case 3:
                if (score >= 1000000)
                {
                    args2[1] = "100";

                    plane = GetPlane(new int[] { 5 });

                    if (plane.Length == 1)
                    {
                        args2[2] = names[plane[0]];
                        showTips = true;
                    }
                }
                break;
            case 4:
                if (score >= 1000000)
                {
                    args2[1] = "100";

                    plane = GetPlane(new int[] { 5 });

                    if (plane.Length == 1)
                    {
                        args2[2] = names[plane[0]];
                        showTips = true;
                    }
                }
                break;
			case 5:
				break;
        }

        for (int i = 0; i < plane.Length; i++)
        {
            PlayerData.Instance.SetCanBuyPlane(plane[i]);

            int c = PlayerData.Instance.GetCanGameCount(plane[i]) + 3;
            // Trials are capped at 10; for example, 9 + 3 = 12 is clamped to 10.
            c = c > 10 ? 10 : c;

            PlayerData.Instance.SetCanGameCount(plane[i], c);

            curGamePlane = plane[i];
        }

        if (showTips)
        {
            // The [ff5c45]…[-] pairs are NGUI colour markup that tints the score and the plane
            // names.
            display2 = string.Format(text2, args2[0], "[ff5c45]" + args2[1] + "[-]", "[ff5c45]" + args2[2] + "[-]");
        }
        else {
            display2 = null;
        }
    }

    /// <summary>
    /// Returns, in input order, the planes whose GetCanBuyPlane is 0. The result is first built in
    /// an array of input length and then copied to its exact size. For example, {2, 1} with plane 2
    /// already buyable gives {1}.
    /// </summary>
    int[] GetPlane(int[] plane) {
        int[] p;

        int[] temp = new int[plane.Length];

        int index = 0;
        for (int i = 0; i < plane.Length; i++)
        {
            if (PlayerData.Instance.GetCanBuyPlane(plane[i]) == 0)
            {
                temp[index] = plane[i];
                index++;
            }
        }

        p = new int[index];

        for (int i = 0; i < index; i++)
        {
            p[i] = temp[i];
        }

        return p;
    }

    /// <summary>
    /// Returns the first plane index whose GetPlane value is 0, or 0 when there is none.
    /// </summary>
    int GetPlane() {
        for (int i = 0; i < PlayerData.Instance.planeNum; i++)
        {
            if (PlayerData.Instance.GetPlane(i) == 0) {
                return i;
            }
        }
        return 0;
    }

    public void OnGamePlane() {
        PlayerData.Instance.curPlane = curGamePlane;
        // Starting the game spends one trial run of the chosen plane.
        PlayerData.Instance.SetCanGameCount(curGamePlane, PlayerData.Instance.GetCanGameCount(curGamePlane) - 1);

        SceneLoading.TargetScene = "Main";
        Application.LoadLevel("Load");
    }

    public void OnExit() {
        SceneLoading.TargetScene = "Menu";
        Application.LoadLevel("Load");
    }

    /// <summary>
    /// When DEBUG is set, OnShow ignores the passed score and uses debugScore instead.
    /// </summary>
    public bool DEBUG = false;
    public int debugScore = 0;
}
