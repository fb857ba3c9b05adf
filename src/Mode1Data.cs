/*
 * Returns level data for a mode. Mode 3 gets five new entries with hp 180, atk 60 and loot_tp
 * "1001-2-100", with the other fields at their defaults. Mode 1 reads mode1data, and every other
 * mode reads mode2data. The asset is loaded and parsed again on each call, so each call returns
 * fresh objects.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Mode1Data
{
    public int dlv;
    public int lv;
    public float pw;
    public float atk;
    public float hp;
    public int score;
    public string loot_1;
    public string loot_2;
    public string loot_3;
    public string loot_4;
    public string loot_p;
    public string loot_tp;

    public static Mode1Data[] GetDatas(int mode)
    {
        if (mode == 3)
        {
            Mode1Data[] datas = new Mode1Data[5];
            for (int i = 0; i < datas.Length; i++)
            {
                datas[i] = new Mode1Data();
                datas[i].hp = 180;
                datas[i].atk = 60;
                datas[i].loot_tp = "1001-2-100";
            }
            return datas;
        }
        TextAsset text = Resources.Load(mode == 1 ? "mode1data" : "mode2data", typeof(TextAsset)) as TextAsset;
        return JsonConvert.DeserializeObject<Mode1Data[]>(text.text);
    }
}
