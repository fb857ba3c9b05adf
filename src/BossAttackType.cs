/*
 * Loads boss attack rows from the bossattacktype JSON asset, splits them into named groups, and
 * then splits a group into steps. GetList parses the asset once into datas and builds dic on its
 * first call. GetStep then filters a list that GetList returned. Both passes depend on row order:
 * a row with a non-empty type or step opens a new block, and the empty-valued rows after it belong
 * to that block.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class BossAttackType
{
    private static Dictionary<string, List<BossAttackType>> dic = null;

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

    private static BossAttackType[] datas;

    public static List<BossAttackType> GetList(string type)
    {
        Debug.Log("Get type " + type);
        if (datas == null)
        {
            TextAsset text = Resources.Load("bossattacktype", typeof(TextAsset)) as TextAsset;
            datas = JsonConvert.DeserializeObject<BossAttackType[]>(text.text);
        }
        if (dic == null)
        {
            dic = new Dictionary<string, List<BossAttackType>>();
            List<BossAttackType> l = new List<BossAttackType>();
            string t;
            string ct = "error";
            // Example: types A, "", "", B, "" give A → rows 0–2 and B → rows 3–4. Rows before the
            // first named row fall under "error", and a repeated name makes Add throw.
            for (int i = 0; i < datas.Length; i++)
            {
                l.Add(datas[i]);
                t = datas[i].type;
                if (t != string.Empty)
                {
                    ct = t;
                }

                if (i + 1 >= datas.Length)
                {
                    dic.Add(ct, l);
                    l = new List<BossAttackType>();
                }
                else if (datas[i + 1].type != string.Empty)
                {
                    dic.Add(ct, l);
                    l = new List<BossAttackType>();
                }
            }
        }
        // A type that is not in the asset throws KeyNotFoundException.
        return dic[type];
    }

    static bool isChecked;

    /// <summary>
    /// Example: steps 1, "", 2, "" with step 2 return rows 2 and 3. Only the first run of that step
    /// is taken, and a step that never appears gives an empty list.
    /// </summary>
    public static List<BossAttackType> GetStep(List<BossAttackType> currentData, string step)
    {
        List<BossAttackType> l = new List<BossAttackType>();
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
