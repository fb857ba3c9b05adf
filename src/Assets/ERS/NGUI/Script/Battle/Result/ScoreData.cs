/// <summary>
/// Plain record of one result row: a number, a name, an unsigned score and a plane type. The
/// parameterless constructor fills in zeros and the text "null".
/// </summary>
public class ScoreData
{
    public ScoreData()
    {
        no = 0;
        name = "null";
        score = 0;
        planeType = 0;
    }
    public ScoreData(ushort no, string name, uint score, ushort planeType)
    {
        this.no = no;
        this.name = name;
        this.score = score;
        this.planeType = planeType;
    }
    public ushort no;
    public string name;
    public uint score;
    public ushort planeType;
}
