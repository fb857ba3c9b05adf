/*
 * Holds one ranked entry. The constructor computes its cost once from the entry's values and the
 * current PlayerData. The cost does not follow later PlayerData changes.
 */
using UnityEngine;

public class RankItemData
{
	public string name;
	public uint score;
	public uint rank;
	public uint id;
	public ushort plane;
	public ushort lv;
	public uint zl;
	public ushort helpLv;

	public uint cost;

	public RankItemData(uint id, ushort plane, string name, uint score, uint rank, ushort lv, uint zl, ushort helpLv) {
		this.id = id;
		this.plane = plane;
		this.name = name;
		this.score = score;
		this.rank = rank;
		this.lv = lv;
		this.zl = zl;
		this.helpLv = helpLv;
		SetCost ();
	}

	private void SetCost() {
		ushort selfLv = PlayerData.Instance.playerLevel;
		// The average of both help levels is capped at 6 before it is squared.
		float targetHelpLv = (helpLv + PlayerData.Instance.helpLevel) / 2f;
		if (targetHelpLv > 6) {
			targetHelpLv = 6f;
		}
		// 取攻击双方战力平均
		float power = (zl + PlayerData.Instance.selfPower)/2f;
		// 算出对方战力比
		float pressure = (power/(100*(selfLv*selfLv+selfLv+1)));
		// Only the share of power above the level's threshold counts, capped at 1.2. At or below
		// the threshold it counts as 0.
		if (pressure > 1) {
			if (pressure - 1 > 1.2f) {
				pressure = 1.2f;
			} else {
				pressure -= 1;
			}
		} else {
			pressure = 0;
		}

		float costBaseByPres = (targetHelpLv*targetHelpLv+targetHelpLv+1) * 0.005f + pressure;
		// With selfLv 1, both help levels 2 and power 300, pressure is 0 and the base is 0.035.
		// The cost is then (1.14 × 161) / 2 = 91.77, which truncates to 91.
		cost = (uint)((costBaseByPres*4+1 ) * (selfLv*selfLv+120*selfLv+40) / 2);
	}
}
