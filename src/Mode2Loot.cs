/*
 * Works the same way as Mode1Loot for the mode2loot asset: dlv 1 maps to datas[0], and dlv 0 or a
 * value past the row count throws IndexOutOfRangeException.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Mode2Loot
{
    public int dlv;
    public int score;
    public float gold;
    public float item41;
    public float item21;
    public float item22;
    public float item23;
    public float item24;
    public float item51;

    private static TextAsset ta;
    private static Mode2Loot[] datas;

    public static Mode2Loot GetInstance(int dlv)
    {
        if (ta == null)
        {
            ta = Resources.Load("mode2loot", typeof(TextAsset)) as TextAsset;
        }
        if (datas == null)
        {
            datas = JsonConvert.DeserializeObject<Mode2Loot[]>(ta.text);
        }
        return datas[dlv - 1];
    }
}
