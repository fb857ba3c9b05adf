/*
 * Looks up one AttackType record by its integer type in the attacktype JSON asset, which is parsed
 * once into a static dictionary on the first call and reused afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class AttackType
{
    private static Dictionary<int, AttackType> dic;
    public int type;
    public int cannonType;
    public float o;
    public float a;
    public float b;
    public float c;
    public float k;
    public float i;
    public float s;

    public static AttackType GetInstance(int type)
    {
        return GetInstance(type, "attacktype");
    }

    private static AttackType GetInstance(int type, string file)
    {
        // The file is read only while dic is null, so every later call uses the cache from the
        // first load. A repeated type in the JSON makes Add throw.
        if (dic == null)
        {
            dic = new Dictionary<int, AttackType>();
            TextAsset text = Resources.Load(file, typeof(TextAsset)) as TextAsset;
            AttackType[] datas = JsonConvert.DeserializeObject<AttackType[]>(text.text);
            for (int i = 0; i < datas.Length; i++)
            {
                dic.Add(datas[i].type, datas[i]);
            }
        }
        // A missing type is logged, and then the indexer below still throws KeyNotFoundException.
        if (!dic.ContainsKey(type))
        {
            UnityEngine.Debug.LogError(type + " is not in dictionary");
        }
        return dic[type];
    }
}
