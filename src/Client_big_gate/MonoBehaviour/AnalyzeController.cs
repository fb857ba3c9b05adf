/*
 * Steps a label through a fixed list of seven plane choices with left and right buttons, and tells
 * the map to switch plane on each step. A button is hidden whenever the next step would go past
 * that end. Enabling the view always resets to the first entry.
 */
using UnityEngine;

public class AnalyzeController : MonoBehaviour {
	public GameObject panel_menu;
	public GameObject panel_analyze;
	public UILabel plane_select;
	public GameObject plane_left_bn;
	public GameObject plane_right_bn;
	public DrawMap drawMap;
	private string[] select_plane=new string[]{"全部战机","风翼","光翼","剑翼","星翼","花翼","幽翼"};
	private int planeIndex;
	void OnEnable()
	{
		plane_select.text=select_plane[0];
		planeIndex=0;
		plane_left_bn.SetActive(false);
		plane_right_bn.SetActive(true);
	}

	public void Back()
	{
		panel_analyze.SetActive(false);
		panel_menu.SetActive(true);
	}

	/// <summary>
	/// Does nothing at index 0, so the map is never moved before the first entry. Reaching 0 hides
	/// the left button, and any step left re-shows the right one.
	/// </summary>
	public void Plane_Left()
	{
		if(planeIndex > 0)
		{
			plane_right_bn.SetActive(true);
			planeIndex--;
			plane_select.text=select_plane[planeIndex];
			if(planeIndex == 0)
			{
				plane_left_bn.SetActive(false);
			}
			drawMap.TurnPrePlane();
		}
		
	}

	public void Plane_Right()
	{
		if(planeIndex < select_plane.Length - 1)
		{
			plane_left_bn.SetActive(true);
			planeIndex++;
			plane_select.text=select_plane[planeIndex];
			if(planeIndex == select_plane.Length - 1)
			{
				plane_right_bn.SetActive(false);
			}
			drawMap.TurnNextPlane();
		}	
		
	}
}
