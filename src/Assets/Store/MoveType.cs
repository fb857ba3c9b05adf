/*
 * Reads the movetype JSON resource on the first call, groups its rows into per-type lists in file
 * order, and keeps them cached. Later calls only look a type up in that cache.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 移动方式: 一组敌机中每架的出场延时, AI模式, 路径点, 速度与开火延时
/// </summary>
public class MoveType
{
    private static Dictionary<string, List<MoveType>> dic = null;

    public string type;
    public float time;          // 组内出场延时
    public string mode;         // "AI编号-子类型"
    public string p1;
    public string p2;
    public string p3;
    public string position;
    public float speed;
    public float waitTime;      // 开火前等待

    public static List<MoveType> GetList(string type)
    {
        if (dic == null)
        {
            TextAsset text = Resources.Load("movetype", typeof(TextAsset)) as TextAsset;
            MoveType[] datas = JsonConvert.DeserializeObject<MoveType[]>(text.text);
            dic = new Dictionary<string, List<MoveType>>();
            // Rows that come before the first row with a type are filed under "error".
            string currentType = "error";
            for (int i = 0; i < datas.Length; i++)
            {
                if (!string.IsNullOrEmpty(datas[i].type))
                {
                    currentType = datas[i].type;     // type 为空的行属于上一组
                }
                if (!dic.ContainsKey(currentType))
                {
                    dic.Add(currentType, new List<MoveType>());
                }
                dic[currentType].Add(datas[i]);
            }
        }
        // A type that is not in the file throws KeyNotFoundException. The list returned is the
        // cached one, so any change a caller makes to it persists.
        return dic[type];
    }
}
