/*
 * Sends one server command chosen in the inspector, using the matching public fields. BuyAssistant
 * and Other send nothing.
 */
using UnityEngine;

public class CommandTest : MonoBehaviour {
	public enum CmdType
	{
		BuyItem,BuyAssistant,GetMoney,GetSaoDang,Recharge,Other
	}

	public int item_id;
	public int item_count;
	public int money;
	public int gem;
	public int saodangCount;
	public int rechargeCount;
	public CmdType cmd;

	void Start () {
	
	}

	void OnEnable()
	{
	}

	public void Send()
	{
		if(cmd == CmdType.BuyAssistant)
		{

		}
		else if(cmd == CmdType.BuyItem)
		{
			// Item id 12 with a count of 3 gives "12-3", the same id-count form
			// AssistantController splits.
			string itemStr=item_id+"-"+item_count;
			FJSocket2.Instance.SendAddItems(itemStr);
		}
		else if(cmd == CmdType.GetMoney)
		{
			FJSocket2.Instance.SendAddMoney((uint)money,(uint)gem);
		}
		else if(cmd == CmdType.GetSaoDang)
		{
			FJSocket2.Instance.SendAddSaoDang((ushort)saodangCount);
		}
		else if(cmd == CmdType.Recharge)
		{
			
			// rechargeCount is cast to uint unchecked before being sent.
			FJSocket2.Instance.SendRecharge((uint)rechargeCount);
		}
		else if(cmd == CmdType.Other)
		{
		}
	}
}
