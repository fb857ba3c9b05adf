/*
 * Builds equipment stats from the equipmentData JSON asset, which whichever GetEquipment overload
 * runs first parses into datas. Each row's args holds nine values in three groups of three. The
 * three-level overload takes each group from the row of its own level, and Instance caches that
 * result for the player's current levels.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Equipment
{
    public int level;
    public int type;
    public float[] args;
    public float[] coreArgs;
    public float[] capacityArgs;
    public float[] shipArgs;

    private static Equipment _Instance;
    public static Equipment Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = GetEquipment(PlayerData.Instance.equip1Lv, PlayerData.Instance.equip2Lv, PlayerData.Instance.equip3Lv);
            }
            return _Instance;
        }
        set
        {
            _Instance = value;
        }
    }

    private static Equipment[] datas;

    public static Equipment GetEquipment(int level)
    {
        if (datas == null)
        {
            TextAsset text = Resources.Load("equipmentData", typeof(TextAsset)) as TextAsset;
            datas = JsonConvert.DeserializeObject<Equipment[]>(text.text);
        }
        // Levels are 1-based, and the shared row is returned, not a copy.
        return datas[level - 1];
    }

    public static Equipment GetEquipment(int coreLv, int capacityLv, int shipLv)
    {
        if (datas == null)
        {
            TextAsset text = Resources.Load("equipmentData", typeof(TextAsset)) as TextAsset;
            datas = JsonConvert.DeserializeObject<Equipment[]>(text.text);
        }
        Equipment eq = new Equipment();
        // Example: levels 2, 5, 1 take args[0..2] of datas[1], args[3..5] of datas[4] and
        // args[6..8] of datas[0]. Level, type and args stay unset on the result.
        eq.coreArgs = new float[] { datas[coreLv - 1].args[0], datas[coreLv - 1].args[1], datas[coreLv - 1].args[2] };
        eq.capacityArgs = new float[] { datas[capacityLv - 1].args[3], datas[capacityLv - 1].args[4], datas[capacityLv - 1].args[5] };
        eq.shipArgs = new float[] { datas[shipLv - 1].args[6], datas[shipLv - 1].args[7], datas[shipLv - 1].args[8] };
        return eq;

    }
}
