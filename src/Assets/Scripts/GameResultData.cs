/// <summary>
/// Carries the outcome of one finished game; the two constructors fill different field sets, and
/// gameMode tells readers which ones apply.
/// </summary>
public class GameResultData
{
    public ushort bigId;    //大关ID
    public ushort smallId;  //小关ID
    public ushort stars;    //星星个数
    public string items;    //道具个数
    public uint lv;         //新等级
    public uint exp;        //经验
    public uint money;      //金币
    public uint gem;        //宝石
    public uint score;      //成绩
    public ushort ceng;     //层数
    public int gameMode;    //-1为闪关1,0为关卡,1为无尽模式,2为2人模式

    //无尽或关卡
    public GameResultData(ushort bigId, ushort smallId, ushort stars, string items, uint lv, uint exp, uint money, uint gem)
    {
        // Stage result: gameMode is forced to 0, and score and ceng are left at zero.
        gameMode = 0;
        this.bigId = bigId;
        this.smallId = smallId;
        this.stars = stars;
        this.items = items;
        this.lv = lv;
        this.exp = exp;
        this.money = money;
        this.gem = gem;
    }

    /// <summary>
    /// Result for modes reported by score and ceng instead of stage ids; bigId, smallId and stars
    /// stay zero.
    /// </summary>
    public GameResultData(int gameMode, uint score, string items, uint lv, uint exp, ushort ceng, uint money, uint gem)
    {
        this.gameMode = gameMode;
        this.score = score;
        this.items = items;
        this.lv = lv;
        this.exp = exp;
        this.ceng = ceng;
        this.money = money;
        this.gem = gem;
    }

    public GameResultData()
    {
    }
}
