/*
 * Reads laser attack rows from the laserattacktype JSON asset and caches them in datas. On the
 * first GetList call it cuts them into groups keyed by the type of each group's first row. GetStep
 * narrows one group to the rows of a single step, where an empty step value means the row belongs
 * to the step above it.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class LaserAttackType
{
    private static Dictionary<string, List<LaserAttackType>> dic = null;

    public string type;
    public int cannonType;
    public float o;
    public float a;
    public float b;
    public float c;
    public float k;
    public float i;
    public float s;
    public string step;
    public string position;
    public string interval;
    public string specialType;

    private static LaserAttackType[] datas;

    public static List<LaserAttackType> GetList(string type)
    {
        if (datas == null)
        {
            TextAsset text = Resources.Load("laserattacktype", typeof(TextAsset)) as TextAsset;
            datas = JsonConvert.DeserializeObject<LaserAttackType[]>(text.text);
        }
        if (dic == null)
        {
            dic = new Dictionary<string, List<LaserAttackType>>();
            List<LaserAttackType> l = new List<LaserAttackType>();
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

                // A group is added when the next row names a new type or the input ends. Leading
                // untyped rows are keyed "error", and a repeated type makes Add throw.
                if (i + 1 >= datas.Length)
                {
                    dic.Add(ct, l);
                    l = new List<LaserAttackType>();
                }
                else if (datas[i + 1].type != string.Empty)
                {
                    dic.Add(ct, l);
                    l = new List<LaserAttackType>();
                }
            }
        }
        return dic[type];
    }

    static bool isChecked;

    /// <summary>
    /// Collection starts at the first row whose step matches and stops at the next different
    /// non-empty step. If the step never matches, the list is empty.
    /// </summary>
    public static List<LaserAttackType> GetStep(List<LaserAttackType> currentData, string step)
    {
        List<LaserAttackType> l = new List<LaserAttackType>();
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
