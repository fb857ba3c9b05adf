/*
 * Returns the loot row for a 1-based dlv from the mode1loot JSON asset. The asset and the parsed
 * array are cached separately on first use, so later calls return the same shared row objects.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Mode1Loot
{
    public int dlv;
    public int score;
    public float gold;
    public float item11;
    public float item12;
    public float item41;
    public float item21;
    public float item31;
    public float item32;
    public float item33;
    public float item34;
    public float item51;

    private static TextAsset ta;
    private static Mode1Loot[] datas;

    public static Mode1Loot GetInstance(int dlv)
    {
        if (ta == null)
        {
            ta = Resources.Load("mode1loot", typeof(TextAsset)) as TextAsset;
        }
        if (datas == null)
        {
            datas = JsonConvert.DeserializeObject<Mode1Loot[]>(ta.text);
        }
        return datas[dlv - 1];
    }
}
