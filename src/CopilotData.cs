/*
 * Holds the numeric arguments of the player's current assistant, read from a static table by
 * assistant type and level. Instance is built lazily from PlayerData, using level 1 when the
 * assistant is not in assistantList. SetTypeFactor rebuilds Instance so that a new factor takes
 * effect. GetDropList lists owned assistant ids that are not yet in today's card dictionary for
 * the current game mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopilotData
{
    private static CopilotData _Instance;
    public int type;
    public int level;
    public float[] args;

    public static CopilotData Instance
    {
        get
        {
            if (_Instance == null)
            {
                int level = 1;
                if (PlayerData.Instance.assistantList.ContainsKey(PlayerData.Instance.assistant))
                {
                    level = PlayerData.Instance.assistantList[PlayerData.Instance.assistant];
                }
                _Instance = new CopilotData(PlayerData.Instance.assistant, level);
            }
            return _Instance;
        }
        set { _Instance = value; }
    }

    public static int dropCountPerDay = 2;

    public static Dictionary<ushort, ushort> todayDropList;

    public CopilotData(int type, int level)
    {
        UnityEngine.Debug.Log("assistant " + type + " level " + level);
        this.type = type;
        this.level = level;
        // Type 0 leaves args null.
        if (type == 0)
        {
            return;
        }
        args = new float[argLengths[type - 1]];
        for (int i = 0; i < args.Length; i++)
        {
            // allargs holds five level values per argument, starting at typeIndexes[type-1]. For
            // type 2 at level 3, args[0] = allargs[12] and args[1] = allargs[17], and args[1] is
            // then multiplied by typeFactor.
            args[i] = allargs[typeIndexes[type - 1] + i * 5 + level - 1];
            if (i == 1 && type < 3)
            {
                args[i] *= typeFactor;
                UnityEngine.Debug.Log("override b = " + args[i]);
            }
        }
    }

    private static float[] allargs = new float[80]{
        43.6f,47.6f,51.6f,55.6f,63.6f,
        57,87,117,147,207,
        43.6f,47.6f,51.6f,55.6f,63.6f,
        57,87,117,147,207,
        100,120,140,160,185,
        17,24,31,38,45,
        60f,60f,60f,60f,60f,
        30f,30f,30f,30f,30f,
        30f,30f,30f,30f,30f,
        181,218,246,277,300,
        10,15,20,25,35,
        96.7f,127.5f,164.8f,208.5f,313.8f,
        4f,4f,4f,4f,4f,
        10f,10f,10f,10f,10f,
        202.7f,223.4f,242.3f,259.7f,291.7f,
        175f,400f,725f,1150f,2300f
    };

    private static int[] typeIndexes = new int[8]{
     0,10,20,30,45,50,60,70
    };

    private static int[] argLengths = new int[8]{
        2,2,2,3,1,2,2,1
    };

    private static float typeFactor = 1;

    public static List<int> GetDropList()
    {
        // Also replaces the static todayDropList: gameMode 0 uses gateAssistantCard, and any other
        // value uses xlAssistantCard.
        todayDropList = GameControl.instance.gameMode == 0 ? PlayerData.Instance.gateAssistantCard : PlayerData.Instance.xlAssistantCard;

        List<int> result = new List<int>();
        Dictionary<ushort, ushort> all = PlayerData.Instance.assistantList;
        foreach (ushort key in all.Keys)
        {
            if (!todayDropList.ContainsKey(key))
            {
                result.Add(key);
            }
        }
        return result;
    }

    public static void SetTypeFactor(float factor)
    {
        typeFactor = factor;
        // Only args[1] of types 1 and 2 uses the factor.
        if (_Instance != null)
        {
            _Instance = new CopilotData(_Instance.type, _Instance.level);
        }
    }
}
