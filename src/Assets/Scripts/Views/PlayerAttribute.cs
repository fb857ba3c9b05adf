/// <summary>
/// 战术界面显示的玩家属性: 等级, 装备, 助手, 领航AI (同 Player.SetData, 不含战斗中的加成)
/// </summary>
public class PlayerAttribute
{
    public float atk_base;
    public float ehp;
    public float def;
    public float pw;
    public float cri;
    public float ere;
    public float cre;

    public PlayerAttribute()
    {
        UserLevelData level = UserLevelData.Instance;
        CopilotData copilot = CopilotData.Instance;
        Equipment equip = Equipment.Instance;

        // Power adds the level's base, the copilot's first arg only for copilot type 8, the first
        // arg of the core, capacity and ship equipment, and the navigator AI's power: 60 + 7.5 × 2
        // × 7 = 165 at AI level 2.
        pw = level.pw + (copilot.type == 8 ? copilot.args[0] : 0)
            + equip.coreArgs[0]
            + equip.capacityArgs[0]
            + equip.shipArgs[0]
            + NavigatorData.GetPW();
        atk_base = level.atk + equip.coreArgs[1];
        ehp = level.ehp + (copilot.type == 6 ? copilot.args[0] : 0) + equip.capacityArgs[1];
        // Recovery is args[1] percent of ehp for copilot type 6, otherwise 2%, so an ehp of 500
        // gives 10.
        ere = copilot.type == 6 ? ehp * copilot.args[1] / 100 : ehp * 0.02f;
        cre = 0;
        def = level.def + equip.shipArgs[1];
        cri = level.cri;
    }
}
