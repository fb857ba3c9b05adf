/// <summary>
/// 关卡时间轴的一行: 一组敌机 (出现时间, 外形, 强度, 移动方式, 攻击方式, 掉落)
/// </summary>
public class StageData
{
    public float timeLine;          // 开场后出现的秒数
    public int appearance;          // 外形, Planes池 "Enemy"+appearance
    public float chp;
    public float ehp;
    public float ere;
    public float cre;
    public float def;
    public float atk;
    public int score;
    public int crystal;
    public int crystal_utility;
    public float crystal_restore;
    public string moveType;         // MoveType.GetList 的 key
    public int attackType;          // > 20000 为Boss
    public string dropItem = string.Empty;  // "id-count[-chance%],..."
}
