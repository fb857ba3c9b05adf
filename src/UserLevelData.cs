/*
 * Loads the per-level player stats from the userleveldata JSON resource once, and caches the row
 * for the player's current level as Instance.
 */
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// 玩家等级数据: datas[i] 为 i+1 级 (exp 为到达该级的累计经验)
/// </summary>
public class UserLevelData
{
    public int exp;
    public float pw;
    public float atk;
    public float ehp;
    public float def;
    public float cri;
    public float CDMG;

    private static UserLevelData _Instance;
    public static UserLevelData Instance
    {
        get
        {
            if (_Instance == null)
            {
                // This row is fixed at the first read, so a later level-up shows only after
                // Instance is set again, for example to null.
                _Instance = GetData(PlayerData.Instance.playerLevel);
            }
            return _Instance;
        }
        set
        {
            _Instance = value;
        }
    }

    private static UserLevelData[] datas;

    public static UserLevelData[] GetAllDatas()
    {
        if (datas == null)
        {
            TextAsset text = Resources.Load("userleveldata", typeof(TextAsset)) as TextAsset;
            datas = JsonConvert.DeserializeObject<UserLevelData[]>(text.text);
        }
        return datas;
    }

    public static UserLevelData GetData(int level)
    {
        // Level 1 maps to index 0, so a level of 0, or one past the table's end, throws
        // IndexOutOfRangeException.
        return GetAllDatas()[level - 1];
    }
}
