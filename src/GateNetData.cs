/*
 * GetData makes a new record for any num with starCount 2 and remainCount 5, and looks nothing up.
 */
using UnityEngine;

public class GateNetData
{    
    public string num;  
    public int starCount;   
    public int remainCount;

    public static GateNetData GetData(string num)
    {
        return new GateNetData{num=num,starCount=2,remainCount=5};
    }
}
