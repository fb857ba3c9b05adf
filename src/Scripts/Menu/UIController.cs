/*
 * Drives the menu scene's panels as a singleton. Awake instantiates shared overlays, and Start
 * picks the first screen from PlayerData, the gates' guide flags and the last game result held by
 * FJSocket2. GotoView swaps full-screen views tracked in curViewID and preViewID, loading each
 * panel prefab on first use through LoadAndShow and LoadItem, which hide the old view only once
 * the new panel is active. PushView and PullView lay the player info, shop and login reward panels
 * over the current view, hiding and then restoring it. Socket callbacks reach the UI through
 * Loom.QueueOnMainThread, and VIP rewards are staggered through ShowItemReward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIController : MonoBehaviour {
	/// <summary>
	/// When set before Awake runs, Awake also loads Panel_Test under this object's own transform.
	/// </summary>
	public bool test = false;
	public GameObject galaxyStars;
	public GameObject enemyCollider;
	/// <summary>
	/// Although public, these three are overwritten by DelayLoad once djTipBord has been
	/// instantiated: the TweenAlpha on its root and the UISprites on its "title" and "content"
	/// children.
	/// </summary>
	public TweenAlpha tipTweenAlpha;
	public UISprite tipTitle;
	public UISprite tipContent;
	/// <summary>
	/// Replaced by the Panel_cover(ngui) instance one frame after Awake.
	/// </summary>
	public GameObject grayCover;
	public Transform panel_cover;
	/// <summary>
	/// Parent for the dialog, tip, achievement, upgrade, item info, tip board and shop panels. The
	/// full-screen views are parented to this object's transform instead.
	/// </summary>
	public Transform root3Trans;
	public GameObject panel_menu;
	public GameObject panel_playerHead;

	/// <summary>
	/// Each panel field stays null until its prefab is first loaded. GotoView and PushView test for
	/// null to choose between loading the prefab and simply reactivating the panel.
	/// </summary>
	private GameObject panel_playerInfo;
	private GameObject panel_social;
	private GameObject panel_genius;
	private GameObject panel_assistant;
	private GameObject panel_equip;
	private GameObject panel_xingqu;
	private GameObject panel_yueqian;
	private GameObject panel_zhanshu;
	private GameObject panel_activity;
	private GameObject panel_gate;
	private GameObject panel_ready;
	private GameObject panel_helper;
	private GameObject panel_loginReward;
	private GameObject panel_shop;
	/// <summary>
	/// Instantiated once per reward entry by ShowItemReward.
	/// </summary>
	public GameObject helpRewardPrefab;

	/// <summary>
	/// Set only when the ITEMINFO DelayLoad coroutine resumes, one frame after Awake, and ShowItem
	/// depends on it.
	/// </summary>
	private ItemInfo itemInfo;

	private DialogController _dialogController;

	/// <summary>
	/// Lazily builds the dialog on first access: it instantiates Panel_dialog synchronously under
	/// root3Trans, caches its DialogController, and shows and hides the loading indicator within
	/// the same call. Later accesses return the cached component without loading again.
	/// </summary>
	public DialogController dialogController{
		get{
			if(_dialogController==null){
				LittleLoad.Instance.Show();
				GameObject prefab = Resources.Load("Menu/Panel_dialog") as GameObject;
				GameObject panel = GameObject.Instantiate(prefab);
				panel.transform.parent = root3Trans;
				panel.transform.localScale = Vector3.one;
				panel.transform.localPosition = Vector3.zero;
				_dialogController = panel.GetComponent<DialogController>();
				LittleLoad.Instance.Hide();
			}
			return _dialogController;
		}
	}

	/// <summary>
	/// Assigned in Awake and cleared in OnDestroy, so it points to the live controller only while
	/// the menu object exists.
	/// </summary>
	static public UIController Instance;
	/// <summary>
	/// Static, so it survives the scene being left and re-entered. Only the first Start in the
	/// process subscribes onPlayerInfo and may show the loading indicator.
	/// </summary>
	static bool firstEnter = true;

	/// <summary>
	/// curViewID is the full-screen view now shown, and preViewID the one before it. GotoView
	/// updates both before any loading starts.
	/// </summary>
	public ViewID curViewID;
	private ViewID preViewID;

	private Transform mTrans;

	/// <summary>
	/// Each DelayLoad instantiates its prefab at once but stores references and applies the show
	/// flag one frame later. The tip, achievement and upgrade panels end up active, while the
	/// cover, item info and tip board end up inactive.
	/// </summary>
	void Awake(){
		Instance = this;
		mTrans = transform;
		panel_cover.gameObject.SetActive(true);
		// These handlers are removed again in OnDestroy, so a destroyed controller is no longer
		// called by the socket.
		FJSocket2.Instance.onReconnect += ShowReconnect;
		FJSocket2.Instance.onConnectFail += ConnectFail;
		StartCoroutine(DelayLoad("Menu/Panel_cover(ngui)",ViewID.GRAYCOVER,mTrans,false,Vector3.zero));
		StartCoroutine(DelayLoad("Menu/Panel_tip",ViewID.NULL,root3Trans,true,Vector3.zero));
		StartCoroutine(DelayLoad("Menu/Panel_getachieve",ViewID.NULL,root3Trans,true,Vector3.zero));
		StartCoroutine(DelayLoad("Menu/Panel_upgrade",ViewID.NULL,root3Trans,true,Vector3.zero));
		StartCoroutine(DelayLoad("Menu/ItemInfo",ViewID.ITEMINFO,root3Trans,false,Vector3.zero));
		// The tip board is offset to (-160, 310, 0) in root3Trans local space, while every other
		// panel sits at the origin.
		StartCoroutine(DelayLoad("Menu/djTipBord",ViewID.DJTIP,root3Trans,false,new Vector3(-160,310,0)));
		if(test){
			StartCoroutine(DelayLoad("Menu/Panel_Test",ViewID.NULL,mTrans,false,Vector3.zero));
		}
	}

	/// <summary>
	/// onGetVipItem is subscribed on every Start, and OnDestroy removes it again.
	/// </summary>
	void Start() {
		FJSocket2.Instance.onGetVipItem += ShowVipItem;
		if (firstEnter) {
			firstEnter = false;
			// The loader stays up until the PlayerInfo callback hides it on the main thread.
			if (!FJSocket2.hasPlayerInfo) {
				LittleLoad.Instance.Show();
			}
			FJSocket2.Instance.onPlayerInfo += PlayerInfo;
		} 
		Debug.Log(PlayerData.Instance.battleMode + ",guide:" + PlayerData.Instance.guideNo + " gotoView:" + PlayerData.Instance.gotoView);
		// A pending gotoView code takes priority over the tutorial chain. Code 1 overlays player
		// info via PushView; codes 2 to 4 switch views. The code is reset to 0 whatever its value,
		// so it acts only once.
		if (PlayerData.Instance.gotoView != 0) {
			switch (PlayerData.Instance.gotoView) {
			case 1:
				PushView (ViewID.PLAYERINFO);
				break;
			case 2:
				GotoView (ViewID.GENIUS);
				break;
			case 3:
				GotoView (ViewID.ASSISTANT);
				break;
			case 4:
				GotoView (ViewID.EQUIPUPGRADE);
				break;
			}
			PlayerData.Instance.gotoView = 0;
			// Only the first entry of GetAchieve.hasAchieves is shown here, and only if a
			// GetAchieve instance exists.
			if (GetAchieve.hasAchieves.Count > 0 && GetAchieve.Instance != null) {
				Debug.Log ("box after show achieve:" + GetAchieve.hasAchieves [0]);
				GetAchieve.Instance.Show (GetAchieve.hasAchieves [0]);
			}
		} else if (PlayerData.Instance.guideNo != 3) {
			if(GateData.GetData("1-16").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null 
				   && FJSocket2.Instance.tempGameResult.gameMode == 0 
				   && FJSocket2.Instance.tempGameResult.bigId == 1
					&& FJSocket2.Instance.tempGameResult.smallId == 16){
					GeniusController.showJinjieGuide = true;
					Debug.Log("GeniusController.showJinjieGuide set true");
					GotoView(ViewID.ZHANSHU);
			}else if(GateData.GetData("1-12").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null 
			   && FJSocket2.Instance.tempGameResult.gameMode == 0 
			   && FJSocket2.Instance.tempGameResult.bigId == 1
			   && FJSocket2.Instance.tempGameResult.smallId == 12){
				ActivityController.showShopGuide = true;
				Debug.Log("showShopGuide set true");
				GotoView(ViewID.ACTIVITY);
			}else if(FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 
			   && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 3 
			   && GateData.GetData("1-3").guideFlag == 1){
				Debug.Log("1-3");
				GotoView(ViewID.ZHANSHU);
			}else if(FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 
			   && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 5 
			   && GateData.GetData("1-5").guideFlag == 1){
				Debug.Log("1-5");
				panel_menu.SetActive(true);
			}else if(FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 
				&& FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 7 
				&& GateData.GetData("1-7").guideFlag == 1){
					Debug.Log("1-7");
					GotoView(ViewID.ZHANSHU);
			}else if(FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0
			 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 8 
			 && GateData.GetData("1-8").guideFlag == 1){
				// For gate 1-8, curPlane is reset to 0 before the ZHANSHU view opens.
				PlayerData.Instance.curPlane = 0;
				Debug.Log("1-8");
				GotoView(ViewID.ZHANSHU);
			}else if(FJSocket2.Instance.tempGameResult != null && FJSocket2.Instance.tempGameResult.gameMode == 0 
			 && FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 10 
			 && GateData.GetData("1-10").guideFlag == 1){
				Debug.Log("1-10");
				panel_menu.SetActive(true);
			}else if(GateData.GetData("1-11").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null 
				&& FJSocket2.Instance.tempGameResult.gameMode == 0 
				&& FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 11){
					Debug.Log("1-11");
					panel_menu.SetActive(true);
			}else if(GateData.GetData("1-6").guideFlag == 1 && FJSocket2.Instance.tempGameResult != null 
				&& FJSocket2.Instance.tempGameResult.gameMode == 0 
				&& FJSocket2.Instance.tempGameResult.bigId == 1 && FJSocket2.Instance.tempGameResult.smallId == 6){
					Debug.Log("1-6");
					panel_menu.SetActive(true);
			}else if(PlayerData.Instance.battleMode == 1 || PlayerData.Instance.battleMode == 2){
				Debug.Log("go YUEQIAN");
				GotoView(ViewID.YUEQIAN);
				if (GetAchieve.hasAchieves.Count > 0 && GetAchieve.Instance != null) {
					Debug.Log ("box after show achieve:" + GetAchieve.hasAchieves [0]);
					GetAchieve.Instance.Show (GetAchieve.hasAchieves [0]);
				}
			}else if(PlayerData.Instance.battleMode == 0){
				Debug.Log("go GATE");
				GotoView(ViewID.GATE);
				if (GetAchieve.hasAchieves.Count > 0 && GetAchieve.Instance != null) {
					Debug.Log ("box after show achieve:" + GetAchieve.hasAchieves [0]);
					GetAchieve.Instance.Show (GetAchieve.hasAchieves [0]);
				}
			}else{
				Debug.Log(" go MENU");
				panel_menu.SetActive(true);
			}
		}else{
			Debug.Log("guide3 go MENU");
			panel_menu.SetActive(true);
		}
	}

	/// <summary>
	/// onPlayerInfo is removed only when it is non-null. The other handlers are removed
	/// unconditionally.
	/// </summary>
	void OnDestroy(){
		Instance = null;
		FJSocket2.Instance.onReconnect -= ShowReconnect;
		FJSocket2.Instance.onConnectFail -= ConnectFail;
		if(FJSocket2.Instance.onPlayerInfo != null){
			FJSocket2.Instance.onPlayerInfo -= PlayerInfo;
		}
		FJSocket2.Instance.onGetVipItem -= ShowVipItem;
	}

	/// <summary>
	/// Does nothing if the target is already current. Otherwise it records the old view and sets
	/// the new one first, because LoadAndShow and LoadItem read curViewID to pick the prefab. A
	/// loaded panel is activated straight away after hiding the previous view. An unloaded one is
	/// loaded, and the previous view stays visible until the load finishes. GENIUS and ACTIVITY
	/// hide the player head, which HideView restores when leaving them.
	/// </summary>
	public void GotoView(ViewID goViewID){
		if (curViewID == goViewID) {
			return;
		}
		Debug.Log("curViewID:" + curViewID + ",goViewID:" + goViewID);
		preViewID = curViewID;
		curViewID = goViewID;
		Debug.Log("set curViewId:" + goViewID);
		// An open player-info overlay is closed on any real view change.
		if(panel_playerInfo != null && panel_playerInfo.activeSelf){
			panel_playerInfo.SetActive(false);
		}
		switch (goViewID) {
		case ViewID.MENU:
			// MENU is never loaded lazily; panel_menu is assigned in the inspector.
			HideView(preViewID);
			panel_playerHead.SetActive(true);
			panel_menu.SetActive(true);
			break;
		case ViewID.XINGQU:
			if(panel_xingqu == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_xingqu.SetActive(true);
			}
			break;
		case ViewID.GENIUS:
			panel_playerHead.SetActive(false);
			if(panel_genius == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_genius.SetActive(true);
			}
			break;
		case ViewID.ASSISTANT:
			if(panel_assistant == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_assistant.SetActive(true);
			}
			break;
		case ViewID.EQUIPUPGRADE:
			if(panel_equip == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_equip.SetActive(true);
			}
			break;
		case ViewID.YUEQIAN:
			if(panel_yueqian == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_yueqian.SetActive(true);
			}
			break;
		case ViewID.SOCIAL:
			if(panel_social == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_social.SetActive(true);
			}
			break;
		case ViewID.ZHANSHU:
			panel_playerHead.SetActive(true);
			if(panel_zhanshu == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_zhanshu.SetActive(true);
			}
			break;
		case ViewID.ACTIVITY:
			panel_playerHead.SetActive(false);
			if(panel_activity == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_activity.SetActive(true);
			}
			break;
		case ViewID.GATE:
			if(panel_gate == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_gate.SetActive(true);
			}
			break;
		case ViewID.READY:
			if(panel_ready == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_ready.SetActive(true);
			}
			break;
		case ViewID.HELPER:
			if(panel_helper == null){
				LoadAndShow();
			}else{
				HideView(preViewID);
				panel_helper.SetActive(true);
			}
			break;
		}
	}

	/// <summary>
	/// Deactivates the panel of the given view, and the panel must already be loaded. Ids without a
	/// case, such as views never loaded, leave everything unchanged.
	/// </summary>
	private void HideView(ViewID id){
		switch (id) {
		case ViewID.MENU:
			panel_menu.SetActive(false);
			break;
		case ViewID.XINGQU:
			panel_xingqu.SetActive(false);
			break;
		case ViewID.GATE:
			panel_gate.SetActive(false);
			break;
		case ViewID.READY:
			panel_ready.SetActive(false);
			break;
		case ViewID.YUEQIAN:
			panel_yueqian.SetActive(false);
			break;
		case ViewID.ACTIVITY:
			panel_activity.SetActive(false);
			panel_playerHead.SetActive(true);
			break;
		case ViewID.GENIUS:
			panel_playerHead.SetActive(true);
			panel_genius.SetActive(false);
			break;
		case ViewID.HELPER:
			panel_helper.SetActive(false);
			break;
		case ViewID.ZHANSHU:
			panel_zhanshu.SetActive(false);
			break;
		case ViewID.EQUIPUPGRADE:
			panel_equip.SetActive(false);
			break;
		case ViewID.ASSISTANT:
			panel_assistant.SetActive(false);
			break;
		case ViewID.SOCIAL:
			panel_social.SetActive(false);
			break;
		}
	}
	
	public void BackView(){
	}
	
	/// <summary>
	/// Overlays are loaded on first push through LoadItemAndRef, with the loader shown until it
	/// finishes. Later pushes only reactivate the overlay. For PLAYERINFO, the player head and the
	/// current view's panel are hidden too, either here or in LoadItemAndRef after loading.
	/// </summary>
	public void PushView(ViewID pushID){
		switch (pushID) {
		case ViewID.LOGINREWARD:
			if(panel_loginReward == null){
				LittleLoad.Instance.Show();
				StartCoroutine(LoadItemAndRef(ViewID.LOGINREWARD ,"Menu/Panel_loginreward",mTrans));
			}else{
				panel_loginReward.SetActive(true);
			}
			break;
		case ViewID.PLAYERINFO:
			if(panel_playerInfo ==null){
				LittleLoad.Instance.Show();
				StartCoroutine(LoadItemAndRef(ViewID.PLAYERINFO ,"Menu/Panel_playerinfo",mTrans));
				Debug.Log("load info");
			}else{
				panel_playerInfo.SetActive(true);
				panel_playerHead.SetActive(false);
				switch(curViewID){
				case ViewID.MENU:
					panel_menu.SetActive(false);
					break;
				case ViewID.READY:
					panel_ready.SetActive(false);
					break;
				case ViewID.ZHANSHU:
					panel_zhanshu.SetActive(false);
					break;
				case ViewID.EQUIPUPGRADE:
					panel_equip.SetActive(false);
					break;
				case ViewID.XINGQU:
					panel_xingqu.SetActive(false);
					break;
				case ViewID.ASSISTANT:
					panel_assistant.SetActive(false);
					break;
				case ViewID.SOCIAL:
					panel_social.SetActive(false);
					break;
				case ViewID.YUEQIAN:
					panel_yueqian.SetActive(false);
					break;
				case ViewID.HELPER:
					panel_helper.SetActive(false);
					break;
				case ViewID.GATE:
					panel_gate.SetActive(false);
					break;
				}
			}
			break;
		case ViewID.SHOP:
			if(panel_shop == null){
				Debug.Log("LittleLoad.Instance:" + LittleLoad.Instance);
				LittleLoad.Instance.Show();
				StartCoroutine(LoadItemAndRef(ViewID.SHOP,"Menu/Panel_shop",root3Trans));
			}else{
				panel_shop.SetActive(false);	//an open shop opens again on showPage
				panel_shop.SetActive(true);
			}
			break;
		}
	}
	
	/// <summary>
	/// Hides the overlay, then reactivates the panel of curViewID whichever overlay was pulled.
	/// This undoes the hiding done for PLAYERINFO; for the other overlays it reactivates a panel
	/// that was already active. Views outside this switch, such as GENIUS or ACTIVITY, are not
	/// touched.
	/// </summary>
	public void PullView(ViewID pullView){
		switch (pullView) {
		case ViewID.LOGINREWARD:
			panel_loginReward.SetActive(false);
			break;
		case ViewID.PLAYERINFO:
			panel_playerInfo.SetActive(false);
			panel_playerHead.SetActive(true);
			break;
		case ViewID.SHOP:
			panel_shop.SetActive(false);
			break;
		}
		switch (curViewID) {
		case ViewID.MENU:
			panel_menu.SetActive(true);
			break;
		case ViewID.READY:
			panel_ready.SetActive(true);
			break;
		case ViewID.ZHANSHU:
			panel_zhanshu.SetActive(true);
			break;
		case ViewID.EQUIPUPGRADE:
			panel_equip.SetActive(true);
			break;
		case ViewID.XINGQU:
			panel_xingqu.SetActive(true);
			break;
		case ViewID.ASSISTANT:
			panel_assistant.SetActive(true);
			break;
		case ViewID.SOCIAL:
			panel_social.SetActive(true);
			break;
		case ViewID.YUEQIAN:
			panel_yueqian.SetActive(true);
			break;
		case ViewID.HELPER:
			panel_helper.SetActive(true);
			break;
		case ViewID.GATE:
			panel_gate.SetActive(true);
			break;
		}
	}
	
	
	/// <summary>
	/// Forwards to the ItemInfo component set up by DelayLoad.
	/// </summary>
	public void ShowItem(uint id){
		itemInfo.Show(id);
	}

	
	/// <summary>
	/// The three socket callbacks below only queue their work through Loom.QueueOnMainThread, so
	/// the UI calls run on Unity's main thread.
	/// </summary>
	void ShowReconnect(){
		Loom.QueueOnMainThread(()=>{
			TipController.Instance.ShowReconnect();
		});
	}
	
	void ConnectFail(){
		Loom.QueueOnMainThread(()=>{
			TipController.Instance.Show("tip37");
		});
	}

	/// <summary>
	/// Hides the loader that Start showed while player info was missing.
	/// </summary>
	void PlayerInfo(){
		Loom.QueueOnMainThread(()=>{
			LittleLoad.Instance.Hide();
		});
	}

	/// <summary>
	/// Called from GotoView after curViewID has been set, and picks the prefab path from it.
	/// EQUIPUPGRADE maps to Panel_zbshengji. The loader shown here is hidden by LoadItem.
	/// </summary>
	void LoadAndShow(){
		LittleLoad.Instance.Show();
		switch (curViewID) {
		case ViewID.XINGQU:
			StartCoroutine(LoadItem("Menu/Panel_xingqu",mTrans));
			break;
		case ViewID.GENIUS:
			StartCoroutine(LoadItem("Menu/Panel_genius",mTrans));
			break;
		case ViewID.ASSISTANT:
			StartCoroutine(LoadItem("Menu/Panel_assistant",mTrans));
			break;
		case ViewID.EQUIPUPGRADE:
			StartCoroutine(LoadItem("Menu/Panel_zbshengji",mTrans));
			break;
		case ViewID.YUEQIAN:
			StartCoroutine(LoadItem("Menu/Panel_yueqian",mTrans));
			break;
		case ViewID.ZHANSHU:
			StartCoroutine(LoadItem("Menu/Panel_zhanshu",mTrans));
			break;
		case ViewID.ACTIVITY:
			StartCoroutine(LoadItem("Menu/Panel_activity",mTrans));
			break;
		case ViewID.GATE:
			StartCoroutine(LoadItem("Menu/Panel_gate",mTrans));
			break;
		case ViewID.READY:
			StartCoroutine(LoadItem("Menu/Panel_ready",mTrans));
			break;
		case ViewID.HELPER:
			StartCoroutine(LoadItem("Menu/Panel_helper",mTrans));
			break;
		case ViewID.SOCIAL:
			StartCoroutine(LoadItem("Menu/Panel_social",mTrans));
			break;
		}
	}
	
	/// <summary>
	/// Instantiates synchronously with unit scale at the parent's origin. It copies curViewID and
	/// preViewID before yielding, so a view change during that frame cannot redirect which field
	/// gets the panel or which view is hidden. After one frame it stores the panel, activates it,
	/// hides the loader and only then hides the previous view. For example, going from MENU to GATE
	/// the first time shows Panel_gate on the next frame and hides panel_menu in the same step.
	/// </summary>
	IEnumerator LoadItem(string prefabPath,Transform parent){
		GameObject prefab = Resources.Load(prefabPath) as GameObject;
		GameObject panel = GameObject.Instantiate(prefab);
		panel.transform.parent = parent;
		panel.transform.localScale = Vector3.one;
		panel.transform.localPosition = Vector3.zero;
		ViewID id = curViewID, pre = preViewID;
		yield return 0;
		switch (id) {
		case ViewID.XINGQU:
			panel_xingqu = panel;
			break;
		case ViewID.PLAYERINFO:
			panel_playerInfo = panel;
			break;
		case ViewID.GENIUS:
			panel_genius = panel;
			break;
		case ViewID.ASSISTANT:
			panel_assistant = panel;
			break;
		case ViewID.EQUIPUPGRADE:
			panel_equip = panel;
			break;
		case ViewID.YUEQIAN:
			panel_yueqian = panel;
			break;
		case ViewID.ZHANSHU:
			panel_zhanshu = panel;
			break;
		case ViewID.ACTIVITY:
			panel_activity = panel;
			break;
		case ViewID.GATE:
			panel_gate = panel;
			break;
		case ViewID.READY:
			panel_ready = panel;
			break;
		case ViewID.HELPER:
			panel_helper = panel;
			break;
		case ViewID.SOCIAL:
			panel_social = panel;
			break;
		}
		panel.SetActive(true);
		LittleLoad.Instance.Hide();
		HideView(pre);
	}
	
	/// <summary>
	/// Unlike LoadItem, the target field comes from setRef, and curViewID is read after the
	/// one-frame yield. The panel hidden behind player info is therefore the one current when
	/// loading finishes.
	/// </summary>
	IEnumerator LoadItemAndRef(ViewID setRef,string prefabPath,Transform parent){
		GameObject prefab = Resources.Load(prefabPath) as GameObject;
		GameObject panel = GameObject.Instantiate(prefab);
		panel.transform.parent = parent;
		panel.transform.localScale = Vector3.one;
		panel.transform.localPosition = Vector3.zero;
		yield return 0;
		panel.SetActive(true);
		switch (setRef) {
		case ViewID.PLAYERINFO:
			panel_playerInfo = panel;
			panel_playerHead.SetActive(false);
			switch(curViewID){
			case ViewID.MENU:
				panel_menu.SetActive(false);
				break;
			case ViewID.READY:
				panel_ready.SetActive(false);
				break;
			case ViewID.ZHANSHU:
				panel_zhanshu.SetActive(false);
				break;
			case ViewID.EQUIPUPGRADE:
				panel_equip.SetActive(false);
				break;
			case ViewID.XINGQU:
				panel_xingqu.SetActive(false);
				break;
			case ViewID.ASSISTANT:
				panel_assistant.SetActive(false);
				break;
			case ViewID.SOCIAL:
				panel_social.SetActive(false);
				break;
			case ViewID.YUEQIAN:
				panel_yueqian.SetActive(false);
				break;
			case ViewID.HELPER:
				panel_helper.SetActive(false);
				break;
			case ViewID.GATE:
				panel_gate.SetActive(false);
				break;
			}
			break;
		case ViewID.SHOP:
			panel_shop = panel;
			break;
		case ViewID.LOGINREWARD:
			panel_loginReward = panel;
			break;
		}
		LittleLoad.Instance.Hide();
		Debug.Log("load result:" + panel.name);
	}

	/// <summary>
	/// Places the prefab at pos in the parent's local space. One frame later it keeps references
	/// for GRAYCOVER, DJTIP and ITEMINFO. ViewID.NULL panels are only placed. The object is then
	/// set active or inactive according to show.
	/// </summary>
	IEnumerator DelayLoad(string path, ViewID id, Transform parent,bool show, Vector3 pos){
		GameObject prefab = Resources.Load(path) as GameObject;
		GameObject panel = Instantiate(prefab);
		panel.transform.parent = parent;
		panel.transform.localScale = Vector3.one;
		panel.transform.localPosition = pos;
		yield return 0;
		switch (id) {
		case ViewID.GRAYCOVER:
			grayCover = panel;
			break;
		case ViewID.DJTIP:
			tipTweenAlpha = panel.GetComponent<TweenAlpha>();
			tipTitle = panel.transform.FindChild("title").GetComponent<UISprite>();
			tipContent = panel.transform.FindChild("content").GetComponent<UISprite>();
			break;
		case ViewID.ITEMINFO:
			itemInfo = panel.GetComponent<ItemInfo>();
			break;
		}
		panel.SetActive(show);
	}

	/// <summary>
	/// The item string is a comma-separated list of "id-count" pairs, and an empty string shows
	/// nothing. Each pair starts a coroutine delayed 0.8 s more than the one before. For example,
	/// "101-2,205-1" shows two of item 101 at once and one of item 205 after 0.8 s.
	/// </summary>
	private void ShowVipItem(string item){
		Loom.QueueOnMainThread(()=>{
			float time = 0;
			if(!item.Equals(string.Empty)){
				string[] items = item.Split(',');
				for(int i=0;i<items.Length;i++) {
					string[] reward = items[i].Split('-');
					StartCoroutine(ShowItemReward(int.Parse(reward[0]),int.Parse(reward[1]),time));
					time+=0.8f;
				}
			}
		});
	}
	
	/// <summary>
	/// Waits the given delay, then spawns one reward effect at this object's origin and plays it.
	/// </summary>
	IEnumerator ShowItemReward(int id, int count, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		GameObject hr = Instantiate(helpRewardPrefab);
		hr.transform.parent = mTrans;
		hr.transform.localScale = Vector3.one;
		hr.transform.localPosition = Vector3.zero;
		HelpReward h = hr.GetComponent<HelpReward>();
		h.SetData(id , count);
		h.Play();
	}
	
	/// <summary>
	/// Used after obj has been reparented, so obj must have a parent. It copies the parent's layer
	/// onto obj, tells its sprites and labels that their parent changed, marks the labels dirty,
	/// and applies the layer to the whole subtree through NGUITools.
	/// </summary>
	public void ParentChange(Transform obj){
		obj.gameObject.layer = obj.parent.gameObject.layer;
		UISprite sprite = obj.GetComponent<UISprite>();
		if(sprite != null){
			sprite.ParentHasChanged();
		}
		UISprite[] ups = obj.GetComponentsInChildren<UISprite>();
		for(int i=0;i<ups.Length;i++){
			ups[i].ParentHasChanged();
		}
		UILabel[] uls = obj.GetComponentsInChildren<UILabel>();
		for(int i=0;i<uls.Length;i++){
			uls[i].ParentHasChanged();
			uls[i].SetDirty();
		}
		NGUITools.SetLayer(obj.gameObject, obj.gameObject.layer);
		NGUITools.SetChildLayer(obj, obj.gameObject.layer);
	}

	/// <summary>
	/// Forces an immediate garbage collection across all generations.
	/// </summary>
	public void GC1(){
		System.GC.Collect();
	}

	/// <summary>
	/// Closes the socket connection as the application exits.
	/// </summary>
	void OnApplicationQuit() {
		FJSocket2.Instance.Closed();
		Debug.Log("Closed!!!");
	}
}
