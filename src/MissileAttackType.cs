/*
 * Uses the same grouping as the boss and laser tables, for rows from the missileattacktype JSON
 * asset. GetList parses and groups the rows once, keyed by the last non-empty type seen, and
 * GetStep returns the rows of one step inside a group. Unlike those tables, i is a string field
 * here.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class MissileAttackType
{
    private static Dictionary<string, List<MissileAttackType>> dic = null;

    public string type;
    public int cannonType;
    public float o;
    public float a;
    public float b;
    public float c;
    public float k;
    public float s;
    public string step;
    public string i;
    public string position;
    public string interval;
    public string specialType;

    private static MissileAttackType[] datas;

    public static List<MissileAttackType> GetList(string type)
    {
        if (datas == null)
        {
            TextAsset text = Resources.Load("missileattacktype", typeof(TextAsset)) as TextAsset;
            datas = JsonConvert.DeserializeObject<MissileAttackType[]>(text.text);
        }
        if (dic == null)
        {
            dic = new Dictionary<string, List<MissileAttackType>>();
            List<MissileAttackType> l = new List<MissileAttackType>();
            string t;
            string ct = "error";
            for (int i = 0; i < datas.Length; i++)
            {
                l.Add(datas[i]);
                t = datas[i].type;
                if (t != string.Empty)
                {
                    ct = t;
                }

                // Example: types M, "", N give M → rows 0–1 and N → row 2.
                if (i + 1 >= datas.Length)
                {
                    dic.Add(ct, l);
                    l = new List<MissileAttackType>();
                }
                else if (datas[i + 1].type != string.Empty)
                {
                    dic.Add(ct, l);
                    l = new List<MissileAttackType>();
                }


            }
        }
        // A type that is not in the asset throws KeyNotFoundException.
        return dic[type];
    }

    static bool isChecked;

    /// <summary>
    /// isChecked is static and is reset on each call. Example: steps 1, "", 2 with step 1 return
    /// rows 0 and 1, stopping at the row marked 2.
    /// </summary>
    public static List<MissileAttackType> GetStep(List<MissileAttackType> currentData, string step)
    {
        List<MissileAttackType> l = new List<MissileAttackType>();
        isChecked = false;
        for (int i = 0; i < currentData.Count; i++)
        {
            if (currentData[i].step == step)
            {
                isChecked = true;
            }
            if (currentData[i].step != string.Empty && currentData[i].step != step)
            {
                if (isChecked)
                {
                    return l;
                }
                else
                {
                    isChecked = false;
                }
            }
            if (isChecked)
            {
                l.Add(currentData[i]);
            }
        }
        return l;
    }
}
