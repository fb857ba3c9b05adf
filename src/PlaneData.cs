/// <summary>
/// Holds a single int, combination, and has no behavior.
/// </summary>
public class PlaneData
{
    public int combination;
}
