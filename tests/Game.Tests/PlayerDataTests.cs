/*
 * Checks values that PlayerData derives: the power total recomputed when a gate list arrives, the
 * level read from experience, and the item counts that decide what can be upgraded. Server
 * messages go straight into FJSocket2's private command dispatcher, so no socket is needed. Each
 * test first installs a fresh PlayerData singleton, and the assertions read that instance after
 * the dispatch.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class PlayerDataTests
{
    // Feeds one server message to FJSocket2's parser, as if it had come off the socket.
    static void Receive(ushort cmd, params object[] fields)
    {
        // The payload is the fields' bytes back to back in the platform's byte order. A ushort
        // adds 2 bytes and an int adds 4. Any other field is unboxed as uint, so a long or a byte
        // here would throw InvalidCastException. For example, (11u, -10, 1u, 500) gives 16 bytes.
        var bytes = new List<byte>();
        foreach (object f in fields)
            bytes.AddRange(f is ushort s ? BitConverter.GetBytes(s) : f is int i ? BitConverter.GetBytes(i) : BitConverter.GetBytes((uint)f));
        // DispatchCommand is non-public, so it is reached by reflection and run on the FJSocket2
        // singleton with the command number and the payload.
        typeof(FJSocket2).GetMethod("DispatchCommand", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(FJSocket2.Instance, new object[] { cmd, bytes.ToArray() });
    }

    [Fact]
    public void PowerComesFromLevelEquipmentAssistantAndAI()
    {
        // A fresh singleton keeps state left by other tests out of the power total.
        PlayerData pd = PlayerData.Instance = new PlayerData();
        pd.playerLevel = 1; pd.equip1Lv = pd.equip2Lv = pd.equip3Lv = 1;
        Receive(134, (ushort)0);    // the gate list recalculates the power
        Equipment eq = Equipment.GetEquipment(1, 1, 1);
        // The expected total adds the level's power, the first core, capacity and ship arguments
        // of equipment at levels 1, 1, 1, and 60. The uint cast below truncates any fraction
        // before the comparison with tempPower.
        float basePower = UserLevelData.GetData(1).pw + eq.coreArgs[0] + eq.capacityArgs[0] + eq.shipArgs[0] + 60;
        Assert.Equal((uint)basePower, pd.tempPower);

        // The higher player level, first equipment level and AI level, plus assistant 8 at level 1
        // as both the current and an owned assistant, must all show up in the next recalculation.
        pd.playerLevel = 10; pd.equip1Lv = 5; pd.aiLevel = 2;
        pd.assistant = 8; pd.assistantList.Add(8, 1);
        Receive(134, (ushort)0);
        // GetEquipment's first argument follows equip1Lv, now 5.
        eq = Equipment.GetEquipment(5, 1, 1);
        // With these changes the constant term goes from 60 to 165, and the assistant's first
        // argument is added on top.
        float power = UserLevelData.GetData(10).pw + eq.coreArgs[0] + eq.capacityArgs[0] + eq.shipArgs[0]
            + 165 + new CopilotData(8, 1).args[0];
        Assert.Equal((uint)power, pd.tempPower);
        Assert.True(pd.tempPower > (uint)basePower);
    }

    [Fact]
    public void LevelFollowsExperience()
    {
        PlayerData pd = PlayerData.Instance = new PlayerData();
        UserLevelData[] levels = UserLevelData.GetAllDatas();
        // levels[4] is the fifth entry, so its experience threshold reads back as level 5, and one
        // point below the sixth entry's threshold still reads 5.
        pd.playerExp = levels[4].exp;
        Assert.Equal(5, pd.GetLevel());
        pd.playerExp = levels[5].exp - 1;
        Assert.Equal(5, pd.GetLevel());
        // Both the stored level and the level derived from experience must read 21 afterwards.
        pd.SetLevel(21);
        Assert.Equal(21, pd.playerLevel);
        Assert.Equal(21, pd.GetLevel());
    }

    [Fact]
    public void InventoryAndDeltasDecideWhatCanBeUpgraded()
    {
        PlayerData pd = PlayerData.Instance = new PlayerData();
        string cost = pd.planeUpgradeItem[0];    // "11-20,12-20"
        // With an empty inventory neither item of the cost is held.
        Assert.False(pd.IsEnough(cost));
        // The log-in inventory is laid out as a ushort count followed by id and count pairs: 30 of
        // item 11 and 25 of item 12.
        Receive(137, (ushort)2, 11u, 30u, 12u, 25u);     // inventory at log-in
        // The battle delta is applied per id: item 11 goes 30 - 10 = 20, and id 1 adds 500 to
        // money.
        Receive(104, 11u, -10, 1u, 500);                  // after a battle: 10 crystals used, 500 gold won
        Assert.Equal(20, pd.HasItem(11));
        Assert.Equal(500, pd.money);
        // 20 of item 11 and 25 of item 12 now meet the 20-of-each cost.
        Assert.True(pd.IsEnough(cost));
        // Taking all 25 of item 12 leaves 0, and at 0 the entry is removed from hasItems rather
        // than kept with a zero count.
        Receive(104, 12u, -25);
        Assert.Equal(0, pd.HasItem(12));
        Assert.False(pd.hasItems.ContainsKey(12));       // gone from the shop's sell list
        Assert.False(pd.IsEnough(cost));

        // The FRM count is stored in hasItems under id 201, so the setter and the item table
        // agree.
        pd.SetFRMCount(pd.GetFRMCount() + 2);            // gift pack, read back by the battle
        Assert.Equal(2, pd.hasItems.TryGetValue(201, 0));
    }
}
