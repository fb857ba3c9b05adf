/*
 * Shows the player's stamina, money and gems in a header bar and drives two tutorial sequences on
 * it. UpdateInfo refreshes the labels at start and on each stamina result from the socket. After
 * the player returns from gate 1-5 of mode 0 with that gate's guide flag at 1, ShowGuide starts a
 * chain keyed by PlayerData.dialogNo. Dialog 40 highlights the head, 41 the stamina box, then the
 * buy popup, and 42 money and gems; the chain ends when the shop opens. After gate 1-10 it plays
 * dialog 50 and highlights the head with tip2, and ShowPlayerInfo ends that chain. Highlighting
 * moves a transform under the dialog or the cover and shows its "guide" child, and the one
 * oldParent field records where to put it back.
 */
using UnityEngine;

public class PlayerHeadController : MonoBehaviour {

	public UILabel tili;
	public UILabel money;
	public UILabel gem;
	public UIProgressBar bar;
	public GameObject pop;
	public Transform headTrans;
	public Transform tiliTrans;
	public Transform moneyTrans;
	public Transform gemTrans;
	public Transform noBuyTiliTrans;
	/// <summary>
	/// Parent saved before a transform is lifted onto the dialog or cover. Only one is held at a
	/// time, so each guide step returns the previous element before saving the next one's parent.
	/// </summary>
	Transform oldParent;
	public GameObject tip1;
	public GameObject tip2;
	DialogController dialogController;

	void Start () {
		FJSocket2.Instance.onTiliResult += UpdateInfo;
		UpdateInfo();
	}
	void OnEnable(){
		// ShowGuide runs 0.1 seconds after every enable, so the gate checks repeat each time the
		// header is shown.
		Invoke("ShowGuide",0.1f);
	}
	void ShowGuide(){
		if(FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 5
		   && GateData.GetData("1-5").guideFlag == 1){
			if(dialogController == null){
				dialogController = UIController.Instance.dialogController;
			}
			// DialogFinish is added at each guide start and removed only in the 42 step or in
			// OnDestroy.
			dialogController.onFinish += DialogFinish;
			// In the gate 1-5 guide, the head is raised onto the dialog layer while dialog 40
			// plays.
			oldParent = headTrans.parent;
			headTrans.parent = dialogController.transform;
			headTrans.FindChild("guide").gameObject.SetActive(true);			
			UIController.Instance.ParentChange(headTrans);
			PlayerData.Instance.dialogNo = 40;
			dialogController.Play();
		}else if(FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 10
		         && GateData.GetData("1-10").guideFlag == 1){
			if(dialogController == null){
				dialogController = UIController.Instance.dialogController;
			}
			dialogController.onFinish += DialogFinish;
			PlayerData.Instance.dialogNo = 50;
			dialogController.Play();
		}
	}
	void DialogFinish(){
		// Runs when a dialog finishes; the current dialogNo decides which element is moved under
		// the cover for the player to tap.
		if(PlayerData.Instance.dialogNo == 40){
			headTrans.parent = CoverController.Instance.transform;
			headTrans.FindChild("guide").gameObject.SetActive(true);
			UIController.Instance.ParentChange(headTrans);
			// Only the 40 step waits for a tap on the cover itself; the later steps wait for the
			// highlighted button's own handler.
			CoverController.Instance.onClickCover += ClickCover;
			CoverController.Instance.gameObject.SetActive(true);
		}else if(PlayerData.Instance.dialogNo == 41){
			tiliTrans.parent = CoverController.Instance.transform;
			tiliTrans.FindChild("guide").gameObject.SetActive(true);
			UIController.Instance.ParentChange(tiliTrans);
			CoverController.Instance.gameObject.SetActive(true);
		}else if(PlayerData.Instance.dialogNo == 42){
			moneyTrans.parent = CoverController.Instance.transform;
			moneyTrans.FindChild("guide").gameObject.SetActive(true);
			UIController.Instance.ParentChange(moneyTrans);
			gemTrans.parent = CoverController.Instance.transform;
			gemTrans.FindChild("guide").gameObject.SetActive(true);
			UIController.Instance.ParentChange(gemTrans);
			CoverController.Instance.gameObject.SetActive(true);
			// This is the last step of the 1-5 chain, so the handler is dropped here; ShowShop
			// then clears the highlights.
			dialogController.onFinish -= DialogFinish;
		}else if(PlayerData.Instance.dialogNo == 50){
			// The 1-10 chain saves the head's parent here, because ShowGuide did not move the head
			// for dialog 50.
			oldParent = headTrans.parent;
			headTrans.parent = CoverController.Instance.transform;
			headTrans.FindChild("guide").gameObject.SetActive(true);			
			UIController.Instance.ParentChange(headTrans);
			tip2.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(tip2.transform);
			tip2.SetActive(true);
			CoverController.Instance.gameObject.SetActive(true);
		}
	}
	void ClickCover(){
		// Tapping the cover after dialog 40 returns the head, lifts the stamina box onto the
		// dialog and plays dialog 41.
		if(PlayerData.Instance.dialogNo == 40){
			CoverController.Instance.gameObject.SetActive(false);
			
			headTrans.parent = oldParent;
			headTrans.FindChild("guide").gameObject.SetActive(false);
			UIController.Instance.ParentChange(headTrans);
			
			oldParent = tiliTrans.parent;
			tiliTrans.parent = dialogController.transform;
			tiliTrans.FindChild("guide").gameObject.SetActive(true);
			UIController.Instance.ParentChange(tiliTrans);
			PlayerData.Instance.dialogNo = 41;
			dialogController.Play();
			CoverController.Instance.onClickCover -= ClickCover;
		}
	}
	public void ShowBuyTili(){
		// Taps are ignored while a guide dialog is still showing.
		if(dialogController != null && dialogController.gameObject.activeSelf){
			return;
		}
		// An active cover here means step 41 is waiting: the stamina box is returned, and the
		// no-buy area and tip1 are lifted onto the cover.
		if(CoverController.Instance.gameObject.activeSelf){
			tiliTrans.parent = oldParent;
			tiliTrans.FindChild("guide").gameObject.SetActive(false);
			UIController.Instance.ParentChange(tiliTrans);
			oldParent = noBuyTiliTrans.parent;
			noBuyTiliTrans.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(noBuyTiliTrans);
			tip1.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(tip1.transform);
			tip1.SetActive(true);
		}
		pop.SetActive(true);
	}
	public void HideBuyTili(){
		// Closing the popup during the guide returns the no-buy area and tip1, then lifts money
		// and gems onto the dialog for dialog 42.
		if(CoverController.Instance.gameObject.activeSelf){
			CoverController.Instance.gameObject.SetActive(false);
			noBuyTiliTrans.parent = oldParent;
			UIController.Instance.ParentChange(noBuyTiliTrans);
			tip1.transform.parent = transform;
			UIController.Instance.ParentChange(tip1.transform);
			tip1.SetActive(false);
			oldParent = moneyTrans.parent;
			moneyTrans.parent = dialogController.transform;			
			moneyTrans.FindChild("guide").gameObject.SetActive(true);			
			UIController.Instance.ParentChange(moneyTrans);
			// gemTrans's parent is not saved; ShowShop puts it back under the parent saved from
			// moneyTrans.
			gemTrans.parent = dialogController.transform;
			gemTrans.FindChild("guide").gameObject.SetActive(true);
			UIController.Instance.ParentChange(gemTrans);
			PlayerData.Instance.dialogNo = 42;
			dialogController.Play();
		}
		pop.SetActive(false);
	}
	void OnDestroy(){
		FJSocket2.Instance.onTiliResult -= UpdateInfo;
		if(dialogController != null){
			dialogController.onFinish -= DialogFinish;
		}
	}
	public void UpdateInfo(){
		// The UI writes are queued onto the main thread with Loom, so this can also run from the
		// socket's tili event. For example, 30 of 60 stamina sets the bar to 0.5 and the label to
		// 30/60.
		Loom.QueueOnMainThread(()=>{
			bar.value = (float)PlayerData.Instance.tili/(float)PlayerData.Instance.tiliMax;
			tili.text = PlayerData.Instance.tili+"/"+PlayerData.Instance.tiliMax;
			money.text = PlayerData.Instance.money.ToString();
			gem.text = PlayerData.Instance.gem.ToString();
		});	
		
	}
	public void BuyTili(){	
		// A purchase is refused once the bought count reaches the allowed count. Otherwise 50 gems
		// are required before the request is sent, and the popup closes without waiting for the
		// reply.
		if(PlayerData.Instance.hasBuyTiliCount >= PlayerData.Instance.canBuyTiliCount){
			TipController.Instance.Show("tip29");
		}else{
			if(PlayerData.Instance.gem >= 50){
				FJSocket2.Instance.SendBuyTili();
				pop.SetActive(false);
			}else{
				TipController.Instance.ShowBuy2();
			}
		}
	}
	public void ShowPlayerInfo(){
		Debug.Log("ShowPlayerInfo--"+GateData.GetData("1-5").guideFlag);
		// Opening the info view is blocked while guideNo is 3.
		if(PlayerData.Instance.guideNo == 3){
			return;
		}
		// During the 1-5 guide, tapping the head does nothing.
		if(GateData.GetData("1-5").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 5){
			return;
		}
		// Ends the 1-10 head step: the head and tip2 go back, the cover hides, and the player info
		// view opens, where PlayerInfoController continues the guide.
		if(GateData.GetData("1-10").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 10){
			headTrans.parent = oldParent;
			headTrans.FindChild("guide").gameObject.SetActive(false);
			UIController.Instance.ParentChange(headTrans);
			tip2.transform.parent = transform;
			UIController.Instance.ParentChange(tip2.transform);
			tip2.SetActive(false);
			CoverController.Instance.gameObject.SetActive(false);
		}
		UIController.Instance.PushView(ViewID.PLAYERINFO);
	}
	public void ShowShop(){
		if(PlayerData.Instance.guideNo == 3){
			return;
		}
		if(dialogController != null && dialogController.gameObject.activeSelf){
			return;
		}
		// An active cover here means the money and gem highlights from step 42 are up. They are
		// returned, the cover is hidden and the shop is set to open on page 0.
		if(CoverController.Instance.gameObject.activeSelf){
			moneyTrans.parent = oldParent;
			moneyTrans.FindChild("guide").gameObject.SetActive(false);
			UIController.Instance.ParentChange(moneyTrans);
			gemTrans.parent = oldParent;
			gemTrans.FindChild("guide").gameObject.SetActive(false);
			UIController.Instance.ParentChange(gemTrans);
			CoverController.Instance.gameObject.SetActive(false);
			ShopController.showPage = 0;
		}
		UIController.Instance.PushView(ViewID.SHOP);
	}
}
