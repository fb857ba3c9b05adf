/*
 * Groups an array of PlaneData under a combination type. The constructor writes that type into
 * each plane's combination field and keeps a reference to the caller's array, not a copy.
 */
using UnityEngine;

public class Combination
{
    public int type;
    public PlaneData[] planes;

    public Combination(int type, PlaneData[] planes)
    {
        this.type = type;
        this.planes = planes;
        for (int i = 0; i < this.planes.Length; i++)
        {
            this.planes[i].combination = type;
        }
    }

    public Combination()
    { }
}
