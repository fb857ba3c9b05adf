/*
 * Runs the social screen: the player's own power, four friend power slots, a friend list, a paged
 * global power ranking and the help-level upgrade. OnEnable asks FJSocket2 for data, and the
 * socket events it hooks call handlers that hand their UI work to Loom.QueueOnMainThread. Both
 * lists reuse grid children named item00, item01 and so on, and create a prefab instance only for
 * a missing name. The first fill after a list opens resets its scroll and reveals the rows one by
 * one. A first visit plays a dialog, and its finish shows the guide overlays.
 */
using UnityEngine;
using System.Collections;
using System;

public class SocialController : MonoBehaviour {
	public PlayFillSprite playFill;

	public PowerItem myPower;
	public UILabel myZL0;
	public UILabel myZL; 
	public UILabel myName;
	public PowerItem[] f4Powers;

	public GameObject friendBn;
	public GameObject panel_friend;

	public GameObject norequire;

	public GameObject rankBn;
	public GameObject panel_rank;
	
	public UIScrollView scroll_friend;
	public UIGrid friendGrid;
	public GameObject friendItemPrefab;
	
	public UIScrollView scroll_rank;
	public UIGrid rankGrid;
	public GameObject rankItemPrefab;
	
	public GameObject helpLevelUpgradeBn;
	public UILabel helpBefore;
	public UILabel helpAfter;
	public UILabel helpLvPercent;
	public UILabel helpLv;
	public PointBar lvBar;
	
	private DialogController dialogController;

	/// <summary>
	/// Bonus text for help levels 0 to 6; ShowHelpInfo reads helpLevel+1 only below level 6.
	/// </summary>
	private string[] helpInfo = new string[7]{"+100%","+110%","+120%","+130%","+140%","+150%","+160%"};
	
	private uint powerBegin = 1;
	private uint powerCount = 10;//每次拉取数量
	
	/// <summary>
	/// True until the list is next filled. HideRank and HideAddFriend set them back, so reopening
	/// resets the scroll and replays the staggered reveal.
	/// </summary>
	private bool firstShowRank = true;
	private bool firstShowFriend = true;

	public float delayTime = 0.1f;
	
	public Transform friendGuide;
	public Transform rankGuide;
	public Transform upgradeGuide;
	/// <summary>
	/// Parent that the three guide transforms return to when the guide closes.
	/// </summary>
	public Transform oldParent;
	
	private Transform panel_cover;
	
	void Awake(){
		panel_cover = UIController.Instance.panel_cover;
		// DialogFinish is hooked only while the tutorial is unfinished or this screen has never
		// been seen. Otherwise dialogController stays null, which OnDestroy checks before
		// unhooking.
		if(PlayerData.Instance.guideNo < PlayerData.guideLength){
			if(dialogController==null){
				dialogController = UIController.Instance.dialogController;
			}
			dialogController.onFinish += DialogFinish;
		}else if(PlayerData.Instance.firstSocial==0){
			if(dialogController==null){
				dialogController = UIController.Instance.dialogController;
			}
			dialogController.onFinish += DialogFinish;
		}
		
		FJSocket2.Instance.onFriendPowerRank += ShowFriendPower;
	}
	
	void Start () {
		firstShowRank = true;

		UIEventListener.Get(friendBn).onClick += ShowAddFriend;
		
		UIEventListener.Get(rankBn).onClick += ShowRank;
		scroll_rank.onDragFinished += ScrollBottom;

		UIEventListener.Get(helpLevelUpgradeBn).onClick += HelpUpgrade;
	}
	

	void ShowHelpInfo(){
		helpLv.text = PlayerData.Instance.helpLevel.ToString();
		helpBefore.text = helpInfo[PlayerData.Instance.helpLevel];
		// Level 6 is the top: the upgrade controls hide, the level reads Max and the bar fills.
		if(PlayerData.Instance.helpLevel>=6){
			helpLevelUpgradeBn.SetActive(false);
			helpAfter.gameObject.SetActive(false);
			helpLvPercent.gameObject.SetActive(false);
			
			helpLevelUpgradeBn.SetActive(false);
			helpLvPercent.text = string.Empty;
			helpLv.text = "Max";
			helpLvPercent.text = string.Empty;
			helpAfter.text = string.Empty;
			lvBar.SetValue(1);
		}else{
			helpAfter.text = helpInfo[PlayerData.Instance.helpLevel+1];
			// Each entry is an id-count pair. With "1005-3" and 2 of that item held, the label
			// reads 2/3 and the bar 0.667.
			string[] idAndCount = PlayerData.Instance.helpUpgradeItem[PlayerData.Instance.helpLevel].Split('-');
			UInt32 id = UInt32.Parse(idAndCount[0]);
			helpLvPercent.text = PlayerData.Instance.HasItem(id)+"/"+idAndCount[1];
			
			lvBar.SetValue(PlayerData.Instance.HasItem(id)/float.Parse(idAndCount[1]));
		}
	}
	
	void OnDestroy(){
		UIEventListener.Get(friendBn).onClick -= ShowAddFriend;
		UIEventListener.Get(rankBn).onClick -= ShowRank;
		scroll_rank.onDragFinished -= ScrollBottom;
		
		FJSocket2.Instance.onSelfPowerRank -= ShowMyPower;
		FJSocket2.Instance.onFriendPowerRank -= ShowFriendPower;
		FJSocket2.Instance.onPowerRank -= RefreshAllPower;

		UIEventListener.Get(helpLevelUpgradeBn).onClick -= HelpUpgrade; 
		FJSocket2.Instance.onHelpUpgrade -= HelpUpgradeSucc;
		if(dialogController!=null){
			dialogController.onFinish -= DialogFinish;
		}
	}

	//初次进入
	void ShowGuide(){//显示指引界面
		// Lifts the three guide transforms onto the shared cover panel with their guide child
		// shown, calling UIController.ParentChange after each move. A click on the cover runs
		// HideGuide.
		panel_cover.gameObject.SetActive(true);
		friendGuide.parent = panel_cover; 
		friendGuide.FindChild("guide").gameObject.SetActive(true);
		ParentChange(friendGuide);
		rankGuide.parent = panel_cover;
		rankGuide.FindChild("guide").gameObject.SetActive(true);
		ParentChange(rankGuide);
		upgradeGuide.parent = panel_cover;
		upgradeGuide.FindChild("guide").gameObject.SetActive(true);
		ParentChange(upgradeGuide);
		CoverController.Instance.onClickCover += HideGuide;

	}

	void HideGuide(){//隐藏指引界面
		//在没有显示的时候不执行
		if(!panel_cover.gameObject.activeSelf){
			return;
		}
		Debug.Log("SocialController HideGuide()");
		panel_cover.gameObject.SetActive(false);
		friendGuide.parent = oldParent;
		friendGuide.FindChild("guide").gameObject.SetActive(false);
		ParentChange(friendGuide);
		rankGuide.parent = oldParent;
		rankGuide.FindChild("guide").gameObject.SetActive(false);
		ParentChange(rankGuide);
		upgradeGuide.parent = oldParent;
		upgradeGuide.FindChild("guide").gameObject.SetActive(false);
		ParentChange(upgradeGuide);
		CoverController.Instance.onClickCover -= HideGuide; 
		PlayerData.Instance.firstSocial = 1;
	}
	
	void ParentChange(Transform obj){
		UIController.Instance.ParentChange(obj);
	}

	void DialogFinish(){
		ShowGuide();
	}

	void OnEnable(){
		ShowMyPower();
		// OnDisable leaves these handlers attached, so each one is added only when its event has
		// no handler at all.
		if(FJSocket2.Instance.onSelfPowerRank==null){
			FJSocket2.Instance.onSelfPowerRank += ShowMyPower;
		}
		// The cached values are drawn first, and these requests ask the server for new ones. Four
		// matches the four friend slots that ShowFriendPower clears.
		FJSocket2.Instance.SendMyPower();
		FJSocket2.Instance.SendFriendPower(4);
		
		if(FJSocket2.Instance.onPowerRank==null){
			FJSocket2.Instance.onPowerRank += RefreshAllPower;
		}
		
		if(FJSocket2.Instance.onHelpUpgrade==null){
			FJSocket2.Instance.onHelpUpgrade += HelpUpgradeSucc;
		}
		
		// On a first visit this plays dialog 16 and records the visit both locally and on the
		// server, so later enables skip it.
		if(PlayerData.Instance.firstSocial==0){
			PlayerData.Instance.dialogNo = 16;
			dialogController.Play();
			PlayerData.Instance.firstSocial = 1;
			FJSocket2.Instance.SendSetFirstView(1,PlayerData.Instance.firstSocial);
		}

		ShowHelpInfo();

		playFill.Reset();
	}

	void ShowAni(){
	}

	void OnDisable(){
		playFill.Reset();
		if(base.IsInvoking("ShowAni")){
			base.CancelInvoke("ShowAni");
		}
	}

	void HelpUpgrade(GameObject go){//champion等级升级
		HideGuide();
		// The cost for the current level is checked locally. On success the loader stays up until
		// HelpUpgradeSucc, hooked to onHelpUpgrade, hides it and redraws. Otherwise tip9 is shown
		// as a failed upgrade.
		if(PlayerData.Instance.IsEnough(PlayerData.Instance.helpUpgradeItem[PlayerData.Instance.helpLevel])){
			FJSocket2.Instance.SendHelpUpgrade(PlayerData.Instance.helpUpgradeItem[PlayerData.Instance.helpLevel]);
			LittleLoad.Instance.Show();
		}else{
			UpgradeBar.Instance.success = false;
			UpgradeBar.Instance.tipName = "tip9";
			UpgradeBar.Instance.Begin();
		}
	}

	void HelpUpgradeSucc(){
		Loom.QueueOnMainThread(()=>{
			LittleLoad.Instance.Hide();
			UpgradeBar.Instance.success = true;
			UpgradeBar.Instance.tipName = "tip12";
			UpgradeBar.Instance.Begin();
			ShowHelpInfo();
		});
	}
	
	void ShowMyPower(){
		Loom.QueueOnMainThread(()=>{
			myPower.SetScore(PlayerData.Instance.selfPower);
			myZL.text = PlayerData.Instance.selfPower.ToString();
			myZL0.text = "[00ff00]战力[-]"+PlayerData.Instance.selfPower.ToString();
			myPower.SetRank(PlayerData.Instance.selfPowerRank);
			myName.text = PlayerData.Instance.nickName;
		});
	}

	void ShowFriendPower(){
		Loom.QueueOnMainThread(()=>{
			// All four slots are hidden first, so only as many show as friends were received,
			// filled in the dictionary's key order.
			f4Powers[0].gameObject.SetActive(false);
			f4Powers[1].gameObject.SetActive(false);
			f4Powers[2].gameObject.SetActive(false);
			f4Powers[3].gameObject.SetActive(false);
			
			int i=0;
			foreach(uint key in PlayerData.Instance.friendPowerRank.Keys){
				if(i>=f4Powers.Length) break;	//the helper panel asks for ten friends
				f4Powers[i].gameObject.SetActive(true);
				f4Powers[i].SetData(PlayerData.Instance.friendPowerRank[key]);
				f4Powers[i].score.text = "[00ff00]战力[-]" + PlayerData.Instance.friendPowerRank[key].score;
				i++;
			}
		});
	}
	
	//社区－加入好友
	void RefreshAddFriend(){
		Loom.QueueOnMainThread(()=>{
			AddFriendItem();
		});
	}
	
	void RefreshAllPower(){
		Loom.QueueOnMainThread(()=>{
			AddRankItem();
		});
	}
	
	public void Back(){
		UIController.Instance.GotoView(ViewID.MENU);
	}
	
	void ScrollBottom(){
		SpringPanel sp = scroll_rank.GetComponent<SpringPanel>();
		if(sp!=null && sp.enabled){
			// When a drag ends with the rank spring's target y above 100, the next 20 entries are
			// requested, starting after those already loaded. For example, 40 loaded asks for 41
			// onward.
			if(sp.target.y>100){
				Debug.Log("ScrollBottom");
				FJSocket2.Instance.SendPowerRank((uint)(1+PlayerData.Instance.allPowerRank.Count), 20);
				LittleLoad.Instance.Show();
			}
		}
	}
	
	//社区－排行显示界面
	void ShowRank(GameObject go){
		HideGuide();
		panel_rank.SetActive(true);
		LittleLoad.Instance.Show();
		// With fewer than 20 cached entries, the first page is fetched and its reply reaches
		// AddRankItem through RefreshAllPower. Otherwise the cache is drawn now. Either way,
		// AddRankItem hides the loader shown here.
		if(PlayerData.Instance.allPowerRank.Count<20){
			FJSocket2.Instance.SendPowerRank(1, 20);
		}else{
			AddRankItem();
		}
	}

	public void HideRank(){
		scroll_rank.ResetPosition();
		panel_rank.SetActive(false);
		firstShowRank = true;
	}

	//社区－好友显示界面
	void ShowAddFriend(GameObject go){
		HideGuide();
		panel_friend.SetActive(true);
		AddFriendItem();
	}

	public void HideAddFriend(){
		scroll_friend.ResetPosition();
		panel_friend.SetActive(false);
		firstShowFriend = true;
	}


	//社区－加入好友
	public void AddFriendItem(){
		// Names are padded to two digits (item00 to item09, then item10), and the surplus loop
		// below builds them the same way.
		Debug.Log(firstShowFriend + " AddFriendItem()--"+PlayerData.Instance.friendList.Count);
		int i = 0;
		foreach(string key in PlayerData.Instance.friendList.Keys){
			string itemName;
			if(i<10){
				itemName = "item0"+i;
			}else{
				itemName = "item"+i;
			}
			
			Transform item = friendGrid.transform.FindChild(itemName);
			// A missing name gets a new prefab instance under the grid, with its drag routed to
			// the friend scroll view. An existing child is reactivated and given current data.
			if(item==null){
				GameObject go = GameObject.Instantiate(friendItemPrefab);
				go.name = itemName;
				go.transform.parent = friendGrid.transform;
				go.layer = friendGrid.gameObject.layer;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				go.GetComponent<UIDragScrollView>().scrollView = scroll_friend;
				
				FriendItem fi = go.GetComponent<FriendItem>();
				fi.SetData(PlayerData.Instance.friendList[key]);
			}else{
				item.gameObject.SetActive(true);
				//更新战力
				FriendItem fi = item.GetComponent<FriendItem>();
				fi.SetData(PlayerData.Instance.friendList[key]);
			}
			i++;
		}

		//隐藏多余的元素
		if(friendGrid.transform.childCount>PlayerData.Instance.friendList.Count){
			for(i=PlayerData.Instance.friendList.Count;i<friendGrid.transform.childCount;i++){
				string itemName;
				if(i<10){
					itemName = "item0"+i;
				}else{
					itemName = "item"+i;
				}
				Transform item = friendGrid.transform.FindChild(itemName);
				if(item!=null){
					item.gameObject.SetActive(false);
				}
			}
		}
		
		if(PlayerData.Instance.friendList.Count==0){
			norequire.SetActive(true);
		}else{
			norequire.SetActive(false);
		}

		friendGrid.Reposition();

		if(firstShowFriend){
			firstShowFriend = false;
			scroll_friend.ResetPosition();
			Debug.Log("friend reposition");

			if(PlayerData.Instance.friendList.Count!=0){
				// All rows are hidden 0.05 s later, and coroutines then reactivate the first Count
				// children in sibling order from 0.2 s on. With delayTime 0.1, three friends
				// appear at 0.2, 0.3 and 0.4 s.
				base.Invoke("HideFriendItem",0.05f);
				float showTime = 0.2f;
				for(i=0; i<PlayerData.Instance.friendList.Count;i++){
					StartCoroutine(ShowItem(friendGrid.transform.GetChild(i).gameObject,showTime));
					showTime += delayTime;
				}
			}
		}
	}

	void HideFriendItem(){
		for(int i=0;i<friendGrid.transform.childCount;i++){
			friendGrid.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	//社区－排行
	private void AddRankItem(){
		// Rows are reused by name as in the friend list; a reused row gets new data, but its
		// active state is left as it is.
		int i = 0;
		foreach(uint key in PlayerData.Instance.allPowerRank.Keys){
			string itemName;
			if(i<10){
				itemName = "item0"+i;
			}else{
				itemName = "item"+i;
			}
			
			Transform item = rankGrid.transform.FindChild(itemName);
			if(item==null){
				GameObject go = GameObject.Instantiate(rankItemPrefab);
				go.name = itemName;
				go.transform.parent = rankGrid.transform;
				go.layer = rankGrid.gameObject.layer;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				go.GetComponent<UIDragScrollView>().scrollView = scroll_rank;
				
				RankItem ri = go.GetComponent<RankItem>();
				ri.SetData(PlayerData.Instance.allPowerRank[key]);
			}else{
				//更新战力
				RankItem ri = item.GetComponent<RankItem>();
				ri.SetData(PlayerData.Instance.allPowerRank[key]);
			}
			i++;
		}
		rankGrid.Reposition();

		Debug.Log("AddRankItem() "+firstShowRank);
		if(firstShowRank){
			firstShowRank = false;

			// Every child is hidden now and then reactivated in turn from 0.2 s on, delayTime
			// apart.
			scroll_rank.ResetPosition();
			//由于spring panel没有隐藏需求，只能隐藏children
			for(i=0;i<rankGrid.transform.childCount;i++){
				rankGrid.transform.GetChild(i).gameObject.SetActive(false);
			}

			float showTime = 0.2f;
			for(i=0;i<rankGrid.transform.childCount;i++){
				StartCoroutine(ShowItem(rankGrid.transform.GetChild(i).gameObject,showTime));
				showTime += delayTime;
			}
		}

		LittleLoad.Instance.Hide();
	}

	void DelayShow(){
	}

	IEnumerator ShowItem(GameObject obj,float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(true);
	}
}
