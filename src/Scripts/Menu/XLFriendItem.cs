/*
 * Fills one ranking row's labels and plane sprite from a RankItemData, with each setter formatting
 * its value. For example, rank 3 shows "3名", level 5 shows "Lv5", and plane 2 selects sprite
 * "plane-2".
 */
using UnityEngine;

public class XLFriendItem : MonoBehaviour {
	public UILabel name;
	public UILabel score;
	public UILabel rank;
	public UILabel lv;
	public UISprite plane;

	public void SetName(string name){
		this.name.text = name;
	}

	public void SetScore(uint score){
		this.score.text = score.ToString();
	}

	public void SetRank(uint rank){
		this.rank.text = rank.ToString() + "名";
	}

	public void SetLv(ushort lv){
		this.lv.text = "Lv" + lv.ToString();
	}

	public void SetPlane(ushort plane){
		this.plane.spriteName = "plane-" + plane;
	}

	public void SetData(RankItemData data){
		Debug.Log("SetData name:" + data.name + ",plane:" + data.plane);
		SetName(data.name);
		SetScore(data.score);
		SetRank(data.rank);
		SetLv(data.lv);
		SetPlane(data.plane);
	}
}
