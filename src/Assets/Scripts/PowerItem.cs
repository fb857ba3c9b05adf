/*
 * Shows one ranking row from a RankItemData: its name and score, and, where those widgets are
 * assigned, its rank and a plane sprite named "plane-" plus the plane id.
 */
using UnityEngine;

public class PowerItem : MonoBehaviour {
	public UILabel name;
	public UILabel score;
	public UILabel rank;
	public UISprite plane;
	public RankItemData data;
	public void SetName(string name){
		this.name.text = name;
	}
	public void SetScore(uint score){
		this.score.text = score.ToString();
	}
	public void SetRank(uint rank){
		if(this.rank != null)
			this.rank.text = rank.ToString();
	}
	public void SetPlane(ushort plane){
		if(this.plane != null)
			this.plane.spriteName = "plane-"+plane;
	}
	public void SetData(RankItemData data){
		this.data = data;
		SetName(data.name);
		SetScore(data.score);
		SetRank(data.rank);
		SetPlane(data.plane);
	}
}
