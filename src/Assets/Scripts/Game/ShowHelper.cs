/*
 * Fills the helper card on Start. Plane numbers are 0-based but the sprite names are 1-based, so
 * plane 0 shows "plane-1"; the card also shows the helper's name and level.
 */
using UnityEngine;

public class ShowHelper : MonoBehaviour {
	
	public UISprite plane;
	public UILabel name;
	public UILabel lv;
	
	void Start () {
		plane.spriteName = "plane-" + (PlayerData.Instance.curPlane + 1);
		name.text = PlayerData.Instance.helperName;
		lv.text = "Lv." + PlayerData.Instance.helpLevel;
	}
}
