/*
 * Plays this screen's intro each time it is enabled: the cover fades in, a star backdrop appears
 * after 0.1 seconds and the buttons fade in after 1.5 seconds. Disabling it hides the stars and
 * resets the difficulty layout. Difficulty is chosen with two clicks. The first click shows the
 * other option beside the current one, and the second writes PlayerData.difficultLevel and
 * collapses the choice back to one.
 */
using UnityEngine;

public class XingQuController : MonoBehaviour
{
	public TweenAlpha coverTA;
	public GameObject difficult1;
	public GameObject difficult2;

	public TweenAlpha[] twAlphas;

	public static XingQuController Instance;
	/// <summary>
	/// True while only the current difficulty is visible; cleared once the second option has been
	/// revealed beside it.
	/// </summary>
	bool difficultSelected = true;
	Vector3 leftPos = new Vector3 (-50, 0, 0);

	void Start ()
	{
		Instance = this;
		DifficultRePosition ();
	}

	void OnEnable ()
	{
		ShowAni ();
	}

	void OnDisable ()
	{
		DifficultRePosition ();
		HideStar ();
	}

	void OnDestroy ()
	{
		Instance = null;
	}

	void ShowAni ()
	{
		// The buttons are switched off here and turned back on by DelayShowBn, so they stay hidden
		// while the cover fades.
		foreach (TweenAlpha t in twAlphas) {
			t.gameObject.SetActive (false);
		}
		coverTA.ResetToBeginning ();
		coverTA.Play (true);
		Invoke ("DelayShowBn", 1.5f);
		Invoke ("ShowStar", 0.1f);
	}

	void DelayShowBn ()
	{
		foreach (TweenAlpha t in twAlphas) {
			t.gameObject.SetActive (true);
			t.Play (false);
		}
	}

	public void HideButton ()
	{
		Debug.Log ("HideButton");
		foreach (TweenAlpha t in twAlphas) {
			t.Play (true);
		}
	}

	public void ShowButton ()
	{
		foreach (TweenAlpha t in twAlphas) {
			t.Play (false);
		}
	}

	void DifficultRePosition ()
	{
		difficultSelected = true;
		// Level 0 centres difficult1 and parks difficult2, inactive, at leftPos; any other level
		// does the reverse.
		if (PlayerData.difficultLevel == 0) {
			difficult1.SetActive (true);
			difficult1.transform.localPosition = Vector3.zero;
			difficult2.SetActive (false);
			difficult2.transform.localPosition = leftPos;
		} else {
			difficult2.SetActive (true);
			difficult2.transform.localPosition = Vector3.zero;
			difficult1.SetActive (false);
			difficult1.transform.localPosition = leftPos;
		}
	}

	public void GoGate (int which)
	{
		PlayerData.Instance.battleMode = 0;
		UIController.Instance.GotoView (ViewID.GATE);
	}

	public void ShowStar ()
	{
		UIController.Instance.galaxyStars.SetActive (true);
	}

	public void HideStar ()
	{
		UIController.Instance.galaxyStars.SetActive (false);
	}

	public void Back ()
	{
		PlayerData.Instance.battleMode = -1;
		UIController.Instance.GotoView (ViewID.MENU);
	}

	public void ClickDifficult1 ()
	{
		// The first click reveals difficult2 at leftPos; a click while both are showing picks
		// level 0.
		if (difficultSelected) {
			difficult2.SetActive (true);
			difficult2.transform.localPosition = leftPos;
			difficultSelected = false;
		} else {
			PlayerData.difficultLevel = 0;
			DifficultRePosition ();
		}
	}

	public void ClickDifficult2 ()
	{
		if (difficultSelected) {
			difficult1.SetActive (true);
			difficult1.transform.localPosition = leftPos;
			difficultSelected = false;
		} else {
			PlayerData.difficultLevel = 1;
			DifficultRePosition ();
		}
	}
}
