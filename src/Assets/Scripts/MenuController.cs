/*
 * Runs the main menu screen. Each time it is enabled it shows the buttons, starts a 4-second alpha
 * pulse on two sprites and calls ShowGuide, which picks one of several things to show: a
 * step-by-step tutorial dialog, a one-off highlight of the notice or yueqian button after certain
 * gate results, the daily reward view, or the help box and achievement popups. During guide step
 * 3, each DialogController finish event advances dialogIndex and moves a highlighted sprite under
 * the dialog or back again. Mode2, Social, Zhanshu and Notice ignore clicks while guideNo is 3,
 * Mode1 forwards them to the dialog, and any highlight is undone before navigating away.
 */
using UnityEngine;
using System.Collections;
using System;

public class MenuController : MonoBehaviour
{
	public GameObject allButton;
	public GameObject grayCover;
	public Transform zhanshuSp;
	public Transform gateSp;
	public UISprite startSprite;
	public GameObject exitButton;
	public Transform headSp;
	public PlayFillSprite playFill;
	private DialogController dialogController;
	public Transform noticeGuide;
	public Transform yueqianGuide;
	public TweenAlpha noticeTw;
	public TweenAlpha mode1Tw;
	public GameObject helpReward;
	public GameObject helpRewardPrefab;
	
	/// <summary>
	/// Static, so it keeps its value when the menu object is recreated; ShowGuide and DialogFinish
	/// read it to choose the daily reward over the help box, and ShowDayReward clears it.
	/// </summary>
	public static bool showDayReward = false;
	private static int hasShowGift = 0;
	/// <summary>
	/// A single slot holding the original parent of whichever sprite is currently lifted out for
	/// highlighting, so each sprite must be put back before the next one is saved.
	/// </summary>
	private Transform oldParent;
	private GameObject mode1bn;
	private GameObject mode2bn;
	private GameObject zhanshubn;
	private GameObject noticebn;
	private GameObject socialbn;
	private UISprite lastSp;
	private int giftDeltaTime = 3600;
	public float flashDeltaTime = 0.05f;
	public float allHideDelayTime = 0.1f;
	
	/// <summary>
	/// Points at the live menu and is cleared in OnDestroy.
	/// </summary>
	public static MenuController Instance = null;
	
	void Awake()
	{	
		Instance = this;
		// Once the guide is finished, dialogController stays null, and the null checks in
		// OnEnable, OnDisable and OnDestroy then skip the subscription work.
		if (PlayerData.Instance.guideNo < PlayerData.guideLength) {
			if (dialogController == null) {
				dialogController = UIController.Instance.dialogController;
			}
			dialogController.onFinish += DialogFinish;
		}
		// FindChild returns null for a missing child, so allButton must have children named mode1,
		// mode2, zhanshu, notice and social, or .gameObject throws.
		mode1bn = allButton.transform.FindChild("mode1").gameObject;
		mode2bn = allButton.transform.FindChild("mode2").gameObject;
		zhanshubn = allButton.transform.FindChild("zhanshu").gameObject;
		noticebn = allButton.transform.FindChild("notice").gameObject;
		socialbn = allButton.transform.FindChild("social").gameObject;
	}
	
	void Start() {
		Debug.Log("Menu Start()");
		UIEventListener.Get(exitButton).onClick += ExitGame;
		playFill.onFillFinish += PlayFillEnd;
	}
	
	public void ShowDayReward() {
		// Cleared first so the reward is requested only once per time the flag is set; the view is
		// pushed only when PlayerData.getDayReward is not 1.
		showDayReward = false;
		if (PlayerData.getDayReward != 1) {
			grayCover.SetActive(true);
			UIController.Instance.PushView(ViewID.LOGINREWARD);
		}
	}
	
	void ExitGame(GameObject obj) {
	}
	
	void Root3Show(GameObject obj) {
		obj.SetActive(true);
	}
	
	/// <summary>
	/// Acts only in guide step 3. ShowGuide plays entry 0; each finish here increments dialogIndex
	/// and plays the next entry. For example, with 5 entries, indices 1–4 play and the fifth finish
	/// ends the guide. After Play, index 2 lifts headSp, index 3 returns headSp and lifts
	/// zhanshuSp, and index 4 returns zhanshuSp and lifts gateSp.
	/// </summary>
	private void DialogFinish() {
		if (PlayerData.Instance.guideNo == 3) {
			dialogIndex++;
			if (dialogIndex < PlayerData.Instance.guideDialogs[PlayerData.Instance.guideNo].Count) {
				PlayerData.Instance.dialogNo = PlayerData.Instance.guideDialogs[PlayerData.Instance.guideNo][dialogIndex];
				dialogController.Play();
				Debug.Log("continue--" + dialogIndex);
			} else {
				CoverController.Instance.gameObject.SetActive(true);
				// gateSp goes under the cover without being returned, so oldParent still holds its
				// original parent; Mode1 uses that to put it back.
				gateSp.parent = CoverController.Instance.transform;
				ParentChange(gateSp);
				
				Debug.Log("guideNo 3 over--");
				// Moving past 3 makes later finish events do nothing and unlocks the menu buttons.
				PlayerData.Instance.guideNo = 4;
				if (showDayReward) {
					ShowDayReward();
				} else {
					ShowHelpBox();
				}
				// Skips the highlight steps below, since dialogIndex is already past the last
				// entry.
				return;
			}
			
			if (dialogIndex == 2) {
				oldParent = headSp.parent;
				headSp.parent = dialogController.transform;
				headSp.FindChild("guide").gameObject.SetActive(true);
				ParentChange(headSp);
			} else if (dialogIndex == 3) {
				headSp.parent = oldParent;
				headSp.FindChild("guide").gameObject.SetActive(false);
				ParentChange(headSp);
				
				oldParent = zhanshuSp.parent;
				zhanshuSp.parent = dialogController.transform;
				zhanshuSp.FindChild("guide").gameObject.SetActive(true);
				ParentChange(zhanshuSp);
			} else if (dialogIndex == 4) {
				zhanshuSp.parent = oldParent;
				zhanshuSp.FindChild("guide").gameObject.SetActive(false);
				ParentChange(zhanshuSp);
				
				oldParent = gateSp.parent;
				gateSp.parent = dialogController.transform;
				gateSp.FindChild("guide").gameObject.SetActive(true);
				ParentChange(gateSp);
			}
		}
	}
	
	void ParentChange(Transform obj) {
		UIController.Instance.ParentChange(obj);
	}
	
	/// <summary>
	/// Removes both subscriptions so the dialog and fill objects no longer call into a destroyed
	/// menu, then clears Instance and forces a garbage collection.
	/// </summary>
	void OnDestroy()
	{
		if (dialogController != null) {
			dialogController.onFinish -= DialogFinish;
		}
		playFill.onFillFinish -= PlayFillEnd;
		Debug.Log("Menu Destory set null");
		Instance = null;
		GC.Collect();
	}
	
	void SetButtonLight(UISprite sp) {
	}
	
	/// <summary>
	/// Position within guideDialogs[guideNo]; ShowGuide resets it to 0 before each guide run.
	/// </summary>
	int dialogIndex = 0;
	
	public void ShowGuide () {
		Debug.Log("ShowGuide()" + PlayerData.Instance.guideNo);
		// Checked in priority order: an unfinished guide first, then the post-battle highlights
		// for gates 1-11 and 1-6, and otherwise the daily reward or help box.
		if (PlayerData.Instance.guideNo < PlayerData.guideLength) {
			Debug.Log("PlayerData.Instance.guideNo=" + PlayerData.Instance.guideNo + "," + PlayerData.Instance.dialogNo);
			dialogIndex = 0;
			if (PlayerData.Instance.guideNo == 3) {
				PlayerData.Instance.dialogNo = PlayerData.Instance.guideDialogs[PlayerData.Instance.guideNo][dialogIndex];
				dialogController.Play();
			} else if (showDayReward) {
				ShowDayReward();
			}  else {
				ShowHelpBox();
			}
		} else if (GateData.GetData("1-11").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null 
				&& FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 11) {
			CoverController.Instance.gameObject.SetActive(true);
			noticeGuide.parent = CoverController.Instance.transform;
			ParentChange(noticeGuide);
			noticeGuide.FindChild("guide").gameObject.SetActive(true);
			// Notice reads this flag to undo the highlight and open the activity view.
			ActivityController.showActivityGuide = true;
		} else if (GateData.GetData("1-6").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null 
				&& FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 6) {
			CoverController.Instance.gameObject.SetActive(true);
			yueqianGuide.parent = CoverController.Instance.transform;
			yueqianGuide.FindChild("guide").gameObject.SetActive(true);
			ParentChange(yueqianGuide);
			// Mode2 reads this flag to undo the highlight and open the yueqian view.
			YueQianController.showYueqianGuide = true;
		} else {
			Debug.Log("PlayerData.Instance.battleMode:" + PlayerData.Instance.battleMode);
			if (showDayReward) {
				ShowDayReward();
			} else {
				ShowHelpBox();
			}
		}
	}
	
	public void ShowHelpBox() {
		// Reward boxes take priority; a pending achievement is shown only when both box counts are
		// zero, and only the first entry of hasAchieves is shown.
		grayCover.SetActive(false);
		if (PlayerData.Instance.helpBoxCount > 0 || PlayerData.Instance.mysticalBoxCount > 0) {
			helpReward.SetActive(true);
		} else if (GetAchieve.hasAchieves.Count > 0 && GetAchieve.Instance != null) {
			Debug.Log("no box reward after show achieve:" + GetAchieve.hasAchieves[0]);
			GetAchieve.Instance.Show(GetAchieve.hasAchieves[0]);
		}
	}
	
	/// <summary>
	/// Waits, then spawns a reward popup under the menu with unit scale at the local origin, and
	/// plays it with the given id and count.
	/// </summary>
	IEnumerator ShowItem(int id, int count, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		GameObject item = Instantiate(helpRewardPrefab);
		item.transform.parent = Instance.transform;
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
		HelpReward h = item.GetComponent<HelpReward>();
		h.SetData(id, count);
		h.Play();
	}
	
	void OnEnable()
	{
		Debug.Log("Menu OnEnable");
		allButton.SetActive(true);
		
		Debug.Log("Time.realtimeSinceStartup=" + Time.realtimeSinceStartup);
		if (PlayerData.Instance.firstLogin) {
			PlayerData.Instance.firstLogin = false;
		}
		
		// The IsInvoking check keeps repeated enables from stacking a second repeating timer.
		if (!IsInvoking("PlayTweenAlpha")) {
			InvokeRepeating("PlayTweenAlpha", 0f, 4f);
		}
		if (dialogController != null) {
			// Awake has already subscribed once, so removing before adding keeps exactly one
			// handler on the first enable and on every later one.
			dialogController.onFinish -= DialogFinish;
			dialogController.onFinish += DialogFinish;
		}
		
		ShowGuide();
	}
	
	void OnDisable()
	{
		// Unsubscribes so that a hidden menu does not advance the guide; OnEnable subscribes
		// again.
		if (dialogController != null) {
			dialogController.onFinish -= DialogFinish;
		}
		Debug.Log("Time.realtimeSinceStartup=" + Time.realtimeSinceStartup);
		if (IsInvoking("PlayFill")) {
			CancelInvoke("PlayFill");
		}
		if (IsInvoking("PlayTweenAlpha")) {
			CancelInvoke("PlayTweenAlpha");
		}
	}
	
	/// <summary>
	/// Runs every 4 seconds. A fully opaque sprite fades forward and any other sprite is reversed,
	/// so the two sprites keep pulsing back and forth.
	/// </summary>
	void PlayTweenAlpha() {
		if (mode1Tw.GetComponent<UISprite>().alpha == 1f) {
			mode1Tw.PlayForward();
		} else {
			mode1Tw.PlayReverse();
		}
		
		if (noticeTw.GetComponent<UISprite>().alpha == 1f) {
			noticeTw.PlayForward();
		} else {
			noticeTw.PlayReverse();
		}
	}
	
	void PlayFill() {
		// Rewinds each sprite's fade tween before refilling, so the sprites start from the tween's
		// starting alpha.
		for (int i = 0; i < playFill.sprites.Length; i++) {
			TweenAlpha ta = playFill.sprites[i].GetComponent<TweenAlpha>();
			if (ta != null) {
				ta.ResetToBeginning();
			}
		}
		playFill.Play();
	}
	
	/// <summary>
	/// Continues the fill cycle: 2 seconds after the fill completes the sprites fade, and 1 second
	/// after that the fill is set back to 0.
	/// </summary>
	void PlayFillEnd() {
		Invoke("PlayAlpha", 2f);
		Invoke("ResetFill", 3f);
	}
	
	void ResetFill() {
		playFill.Reset();
	}
	
	void PlayAlpha() {
		for (int i = 0; i < playFill.sprites.Length; i++) {
			TweenAlpha ta = playFill.sprites[i].GetComponent<TweenAlpha>();
			if (ta != null) {
				ta.ResetToBeginning();
				ta.enabled = true;
				ta.Play();
			}
		}
	}
	
	public void HideGuide() {
		grayCover.SetActive(false);
		// Setting guideNo to guideLength marks every guide step done, so ShowGuide skips the
		// tutorial branch from then on.
		PlayerData.Instance.guideNo = PlayerData.guideLength;
	}
	
	public void Mode1() {
		if (PlayerData.Instance.guideNo == 3) {
			dialogController.Click();
			return;
		}
		// The cover is active after the guide highlights gateSp; gateSp is returned to its saved
		// parent before navigating.
		if (CoverController.Instance.gameObject.activeSelf) {
			CoverController.Instance.gameObject.SetActive(false);
			gateSp.parent = oldParent;
			gateSp.FindChild("guide").gameObject.SetActive(false);
			ParentChange(gateSp);
		}
		UIController.Instance.GotoView(ViewID.XINGQU);
	}
	
	public void Mode2() {
		if (PlayerData.Instance.guideNo == 3) {
			
			return;
		}
		// The yueqian highlight is returned to allButton, not to oldParent. Without the guide, the
		// view opens only when gate 1-6's guideFlag is 2; otherwise tip17 is shown.
		if (YueQianController.showYueqianGuide) {
			CoverController.Instance.gameObject.SetActive(false);
			yueqianGuide.parent = allButton.transform;
			yueqianGuide.FindChild("guide").gameObject.SetActive(false);
			ParentChange(yueqianGuide);
			PlayerData.Instance.battleMode = 1;
			UIController.Instance.GotoView(ViewID.YUEQIAN);
		} else if (GateData.GetData("1-6").guideFlag == 2) {
			PlayerData.Instance.battleMode = 1;
			UIController.Instance.GotoView(ViewID.YUEQIAN);
		} else {
			TipController.Instance.Show("tip17");
		}
	}
	
	public void Social() {
		if (PlayerData.Instance.guideNo == 3) {
			return;
		}
		UIController.Instance.GotoView(ViewID.SOCIAL);
	}
	
	public void Zhanshu() {
		if (PlayerData.Instance.guideNo == 3) {
			return;
		}
		UIController.Instance.GotoView(ViewID.ZHANSHU);
	}
	
	public void Notice() {
		if (PlayerData.Instance.guideNo == 3) {
			return;
		}
		// Same pattern as Mode2: gate 1-11's guideFlag must be 2, otherwise tip18 is shown; a
		// normal open resets the activity page to 0.
		if (ActivityController.showActivityGuide) {
			CoverController.Instance.gameObject.SetActive(false);
			noticeGuide.parent = allButton.transform;
			noticeGuide.FindChild("guide").gameObject.SetActive(false);
			ParentChange(noticeGuide);
			UIController.Instance.GotoView(ViewID.ACTIVITY);
		} else if (GateData.GetData("1-11").guideFlag == 2) {
			ActivityController.showPage = 0;
			UIController.Instance.GotoView(ViewID.ACTIVITY);
		} else {
			TipController.Instance.Show("tip18");
		}
	}
	
	IEnumerator ShowItem(GameObject obj, float waitTime, bool isShow) {
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(isShow);
	}
	
	IEnumerator GoView(ViewID id, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		UIController.Instance.GotoView(id);
	}
	
	public void Exit() {
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit();
	}
}
