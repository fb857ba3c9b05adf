/*
 * A singleton cover that hides itself on Awake. It forwards clicks to whatever is subscribed to
 * onClickCover.
 */
using UnityEngine;

public class CoverController : MonoBehaviour {
	public delegate void ClickCover();

	public ClickCover onClickCover;

	public static CoverController Instance;

	void Awake()
	{
		Instance=this;
		this.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		// Clears the static reference so callers stop reaching a destroyed cover.
		Instance=null;
	}

	public void ClickGrayCover()
	{
		if(onClickCover != null)
		{
			Debug.Log("ClickGrayCover()");
			onClickCover();
		}
		else
		{
			Debug.Log("event null click");
		}
	}
}
