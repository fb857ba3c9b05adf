/*
 * Shows one friend row by copying a FriendData's name, plane sprite and score into its widgets.
 */
using UnityEngine;

public class FriendItem : MonoBehaviour {

	public UILabel name;
	public UILabel info;
	public UISprite plane;
	public GameObject okBn;
	public GameObject noBn;
	
	private FriendData data;
	
	private void Start()
	{
	}
	
	private void OnDestroy()
	{
	}

	public void SetData(FriendData data)
	{
		this.data = data;
		name.text = data.name;
		name.MakePixelPerfect();
		// Plane 3 selects sprite plane-3.
		plane.spriteName = "plane-"+data.plane;
		info.text = "[00ff00]战力[-]"+data.score;
	}
		
}
