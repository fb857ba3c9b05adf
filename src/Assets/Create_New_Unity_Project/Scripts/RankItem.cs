/*
 * Fills one leaderboard row's labels and sprites. SetData passes a RankItemData through the name,
 * score, rank and plane setters in turn. A rank below 4 shows a sprite in place of the number.
 */
using UnityEngine;

public class RankItem : MonoBehaviour {

	public UILabel name;
	public UILabel score;
	public UILabel rank;
	public UISprite rankSprite;
	public UISprite plane;

	public void SetName(string name) {
		this.name.text = name;
		// Resizes the label to fit the new text.
		this.name.MakePixelPerfect();
	}

	public void SetScore(uint score) {
		this.score.text = score.ToString ();
	}

	public void SetRank(uint rank) {
		// A rank of 2, for example, shows sprite "no2". Larger ranks hide the sprite and write the
		// number into the label.
		if (rank < 4) {
			rankSprite.enabled = true;
			rankSprite.spriteName = "no" + rank;
		} else {
			rankSprite.enabled = false;
			this.rank.text = rank.ToString ();
		}
	}

	public void SetPlane(ushort plane) {
		// The plane sprite is optional; if it is unassigned, the call does nothing.
		if (this.plane != null) {
			this.plane.spriteName = "plane-" + plane;
		}
	}

	public void SetData(RankItemData data) {
		SetName (data.name);
		SetScore (data.score);
		SetRank (data.rank);
		SetPlane (data.plane);
	}
}
