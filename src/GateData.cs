/*
 * Stage records are loaded from the gateData JSON asset into a static dictionary keyed by num, and
 * each record's remainCount starts at aTimes. GetData and HaveNext both load the dictionary on
 * first use. AddBossATimes and GetRankGates only work on an already loaded dictionary, so one of
 * the loaders must run first. Star counts live on the shared records and change through
 * SetStarCountLocal.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class GateData
{
    private static Dictionary<string, GateData> dic = null;
    public string num;
    public string exNum;
    public int rank;
    public int bg = 1;
    public int lv;
    public float epw;
    public int aTimes;
    public string rewardF;
    public string rewardS;
    public string saoDang;
    public int score;
    public int icon;
    public string story;

    public int enemyType;
    /// <summary>
    /// 星级数量
    /// </summary>
    public int starCount;


    public int remainCount;

    public bool isLock = true;

    public bool forceUnlock;

    public int guideFlag;

    public static GateData GetData(string num)
    {
        if (dic == null)
        {
            dic = new Dictionary<string, GateData>();
            TextAsset text = Resources.Load("gateData", typeof(TextAsset)) as TextAsset;
            GateData[] datas = JsonConvert.DeserializeObject<GateData[]>(text.text);
            for (int i = 0; i < datas.Length; i++)
            {
                dic.Add(datas[i].num, datas[i]);
                datas[i].remainCount = datas[i].aTimes;
            }
        }
        return dic[num];
    }

    /// <summary>
    /// 判断指定关卡的下一关是否可以进入
    /// </summary>
    public static bool HaveNext(int a, int b)
    {
        if (dic == null)
        {
            dic = new Dictionary<string, GateData>();
            TextAsset text = Resources.Load("gateData", typeof(TextAsset)) as TextAsset;
            GateData[] datas = JsonConvert.DeserializeObject<GateData[]>(text.text);
            for (int i = 0; i < datas.Length; i++)
            {
                dic.Add(datas[i].num, datas[i]);
                datas[i].remainCount = datas[i].aTimes;
            }
        }
        // Example: HaveNext(2, 4) checks "2-5". It is open when its exNum is "0". Otherwise the
        // gate whose num equals exNum needs at least one star, and an exNum that is not a key
        // throws.
        string nextNum = a + "-" + (b + 1);
        if (dic.ContainsKey(nextNum))
        {
            if (dic[nextNum].exNum == "0")
            {
                return true;
            }
            return dic[dic[nextNum].exNum].starCount > 0;
        }
        else
        {
            return false;
        }
    }

    public static void AddBossATimes()
    {
        if (dic != null)
        {
            foreach (string key in dic.Keys)
            {
                // Only gates with aTimes of exactly 3 grow, so a second call leaves them at 4.
                if (dic[key].aTimes == 3)
                {
                    dic[key].aTimes += 1;
                    dic[key].remainCount += 1;
                }
            }
        }
    }

    public static GateData[] GetRankGates(int bigId, int rank)
    {
        List<GateData> l = new List<GateData>();
        foreach (string key in dic.Keys)
        {
            if (dic[key].rank == rank)
            {
                // The part of num before the first '-' must parse as an integer, or int.Parse
                // throws.
                string[] split = dic[key].num.Split('-');
                if (int.Parse(split[0]) == bigId)
                {
                    l.Add(dic[key]);
                }
            }
        }
        return l.ToArray();
    }

    public bool SetStarCountLocal(int newCount)
    {
        // Returns true only when the gate had no stars before. The count is overwritten even when
        // the new value is lower.
        bool firstStars = starCount == 0;
        starCount = newCount;
        return firstStars;
    }
}
