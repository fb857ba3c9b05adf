/*
 * Fills the player profile view with nickname, level progress, VIP status, scores, current
 * assistant and plane, gate progress, and an AI upgrade panel. Start copies the level thresholds,
 * fills the view and subscribes to the AI upgrade, recharge and VIP carousel events, which
 * OnDestroy removes. Each enable refreshes the AI panel. While the 1-10 gate guide flag is 1, each
 * enable also plays dialog 51 and then lifts the upgrade button and tip1 onto the cover. AiUpgrade
 * closes that guide and then either sends the upgrade request or shows a failure bar; the socket's
 * success event refreshes the panel and checks AI achievements.
 */
using UnityEngine;

public class PlayerInfoController : MonoBehaviour {
	public UILabel nick;
	public UILabel playerLv;
	public UIProgressBar lvBar;
	public UILabel playerVip;
	public UIProgressBar vipBar;
	public UILabel gateProgress;
	public UILabel yqScore;
	public UILabel xlScore;
	public UILabel xlRank;
	public UILabel power;
	public UISprite planeHead;
	public UISprite assistantHead;	
	public UILabel aiLv;	
	public PointBar bar;
	public UILabel before1;
	public UILabel before2;
	public UILabel after1;
	public UILabel after2;
	public GameObject aiUpgradeBn;
	public UILabel aiLvPercent;
	public GameObject tip1;
	Transform oldParent;
	/// <summary>
	/// Holds three icon sprite numbers per VIP page, read by CenterFinish. Page i uses indices
	/// (i-1)*3 to (i-1)*3+2, so page 2 reads 11, 12 and 15.
	/// </summary>
	int[] iconsNo = new int[]{1,2,3,
								11,12,15,
								4,6,17,
								6,3,12,
								1,7,18,
								10,9,13,
								4,16,18,
								5,15,8,
								11,12,15};
	/// <summary>
	/// One entry per AI level from 0 to 11. Each entry is two values joined by a comma and split
	/// into the two before or after labels, so level 3 shows +240 and 15%, with level 4's +330 and
	/// 20% as the after values.
	/// </summary>
	string[] aiText = new string[]{"+60,0%",
									"+105,5%",
									"+165,10%",
									"+240,15%",
									"+330,20%",
									"+435,25%",
									"+555,30%",
									"+690,35%",
									"+840,40%",
									"+1005,45%",
									"+1185,50%",
									"+1380,60%"
									};
	public UILabel rmb;
	public UILabel nextVip;
	public GameObject rechargeBn;
	int[] exps;
	int[] vipExps = new int[]{6,18,30,50,100,200,500,1000,2000};
	public UICenterOnChild vipCenterChild;
	public UISprite[] vipIcons;
	public UISprite[] vipContents;
	string n1 = string.Empty;
	/// <summary>
	/// Indexed by VIP level 0 to 2 for the rmb label in InitVip.
	/// </summary>
	string[] rmbNums = new string[]{"6","18","30"};
	DialogController dialogController;

	void Start () {
		UserLevelData[] levels = UserLevelData.GetAllDatas();
		exps = new int[levels.Length];
		// exps[i] holds the level table's exp for row i; InitPlayerInfo uses these as level
		// bounds.
		for(int i=0;i<levels.Length;i++){
			exps[i] = levels[i].exp;
		}
		InitPlayerInfo();
		FJSocket2.Instance.onAIUpgrade += AiUpgradeSucc;
		UIEventListener.Get(aiUpgradeBn).onClick += AiUpgrade;
		vipCenterChild.onHasCenter += CenterFinish;
		FJSocket2.Instance.onRecharge += Recharge;
	}
	void CenterFinish(){
		Debug.Log("center obj:"+vipCenterChild.centeredObject.name);
		// The centered child's name must parse as a VIP page number starting at 1. It selects the
		// c{i}_1 to c{i}_3 content sprites and three iconsNo entries.
		int i = int.Parse(vipCenterChild.centeredObject.name);
		vipContents[0].spriteName = "c"+i+"_1";
		vipContents[1].spriteName = "c"+i+"_2";
		vipContents[2].spriteName = "c"+i+"_3";
		vipContents[0].MakePixelPerfect();
		vipContents[1].MakePixelPerfect();
		vipContents[2].MakePixelPerfect();
		i = (i-1)*3;
		vipIcons[0].spriteName = iconsNo[i].ToString();
		vipIcons[1].spriteName = iconsNo[i+1].ToString();
		vipIcons[2].spriteName = iconsNo[i+2].ToString();
		vipIcons[0].MakePixelPerfect();
		vipIcons[1].MakePixelPerfect();
		vipIcons[2].MakePixelPerfect();
	}
	void OnDestroy(){
		FJSocket2.Instance.onAIUpgrade -= AiUpgradeSucc;
		UIEventListener.Get(aiUpgradeBn).onClick -= AiUpgrade;
		vipCenterChild.onHasCenter -= CenterFinish;
		FJSocket2.Instance.onRecharge -= Recharge;
	}
	void OnEnable(){
		ShowAiInfo();
		// Continues the 1-10 guide after the header's head step. DialogFinish is attached on each
		// enable and removed in OnDisable or once it runs.
		if(GateData.GetData("1-10").guideFlag == 1){
			if(dialogController == null){
				dialogController = UIController.Instance.dialogController;
			}
			PlayerData.Instance.dialogNo = 51;
			dialogController.Play();
			dialogController.onFinish += DialogFinish;
		}
	}
	void DialogFinish(){
		if(PlayerData.Instance.dialogNo == 51){
			dialogController.onFinish -= DialogFinish;
			oldParent = aiUpgradeBn.transform.parent;
			// The upgrade button is lifted onto the cover with its guide child shown, and
			// AiUpgrade puts it back.
			aiUpgradeBn.transform.parent = CoverController.Instance.transform;
			aiUpgradeBn.transform.FindChild("guide").gameObject.SetActive(true);			
			UIController.Instance.ParentChange(aiUpgradeBn.transform);
			tip1.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(tip1.transform);
			tip1.SetActive(true);
			
			CoverController.Instance.gameObject.SetActive(true);
		}
	}
	void OnDisable(){
		if(dialogController != null){
			dialogController.onFinish -= DialogFinish;
		}
	}
	void InitPlayerInfo(){
		nick.text = PlayerData.Instance.nickName;
		playerLv.text = PlayerData.Instance.playerLevel.ToString();
		InitVip();
		if(PlayerData.Instance.playerLevel < 60){
			int exp = PlayerData.Instance.playerExp;
			int level = PlayerData.Instance.playerLevel;
			// Shows the fraction of the way through the current level. With exps[level-1]=100,
			// exps[level]=300 and 200 exp, the bar reads 0.5. At level 60 and above, the bar is
			// left unchanged.
			lvBar.value = (float)(exp - exps[level-1])/(float)(exps[level]-exps[level-1]);
		}
		yqScore.text = PlayerData.Instance.selfYQScore.ToString();
		xlScore.text = PlayerData.Instance.selfXLScore.ToString();
		xlRank.text = PlayerData.Instance.selfXLRank.ToString()+"名";
		power.text = PlayerData.Instance.selfPower.ToString();
		// An id of 0 hides the head sprite; otherwise the id is appended to a fixed prefix to form
		// the sprite name.
		if(PlayerData.Instance.assistant == 0){
			assistantHead.gameObject.SetActive(false);
		}
		else{
			assistantHead.spriteName = "item10" + PlayerData.Instance.assistant;
		}
		if(PlayerData.Instance.lastPlane == 0){
			planeHead.gameObject.SetActive(false);
		}else{
			planeHead.spriteName = "item11" + PlayerData.Instance.lastPlane;
		}
		
		// topXq is used 1-based as the index into xqTopRank.
		gateProgress.text = "第"+PlayerData.Instance.topXq+"星区"+"第"+PlayerData.Instance.xqTopRank[PlayerData.Instance.topXq-1]+"星等";
	}
	void InitVip(){
		playerVip.text = PlayerData.Instance.playerVipLevel.ToString();
		if(PlayerData.Instance.playerVipLevel < 9){
			// The bar value is the level divided by 3, so the bar is full from level 3 up.
			vipBar.value = PlayerData.Instance.playerVipLevel/3f;
		}
		// Below level 3, the rmb label and next level come from rmbNums. At level 3, fixed text is
		// shown and the recharge button is hidden. Above level 3, these are left unchanged.
		if(PlayerData.Instance.playerVipLevel < 3){
			rmb.text = rmbNums[PlayerData.Instance.playerVipLevel];
			nextVip.text = (PlayerData.Instance.playerVipLevel+1).ToString();
			rechargeBn.SetActive(true);
		}else if(PlayerData.Instance.playerVipLevel == 3){
			rmb.text = "30";
			nextVip.text = "3";
			rechargeBn.SetActive(false);
		}
	}
	void Recharge(ushort vip){
		// Queued onto the main thread with Loom; the vip argument is not read, because InitVip
		// reads PlayerData instead.
		Loom.QueueOnMainThread(()=>{
			InitVip();
		});
	}
	void ShowAiInfo(){
		Debug.Log("PlayerData.Instance.aiLevel:"+PlayerData.Instance.aiLevel);
		// Level 11 and above is treated as the maximum, so the upgrade button and the after labels
		// are hidden.
		if(PlayerData.Instance.aiLevel >= 11){
			aiUpgradeBn.SetActive(false);
			after1.gameObject.SetActive(false);
			after2.gameObject.SetActive(false);
			aiLv.text = "Max";
		}else {
			aiLv.text = PlayerData.Instance.aiLevel.ToString();
		}
		string[] before = aiText[PlayerData.Instance.aiLevel].Split(',');
		before1.text = before[0];
		before2.text = before[1];		
		
		
		if(PlayerData.Instance.aiLevel < 11){
			string[] after = aiText[PlayerData.Instance.aiLevel+1].Split(',');
			after1.text = after[0];
			after2.text = after[1];			
			// The upgrade cost string has the form itemId-count. Progress is the held count over
			// the needed count, so holding 4 of 10 gives 0.4 on the point bar.
			string[] aiLvStr = PlayerData.Instance.aiUpgradeItem[PlayerData.Instance.aiLevel].Split('-');
			uint itemId = uint.Parse(aiLvStr[0]);
			aiLvPercent.text = PlayerData.Instance.HasItem(itemId)+"/"+aiLvStr[1];
			bar.SetValue((float)PlayerData.Instance.HasItem(itemId)/(float)int.Parse(aiLvStr[1]));
		}else{
			after1.text = string.Empty;
			after2.text = string.Empty;
			bar.SetValue(1);
			aiLvPercent.text = string.Empty;
		}
	}
	void AiUpgradeSucc(){
		// Hides the loading indicator shown by AiUpgrade and runs the success bar. AiAchieve is
		// then checked 1.5 seconds later, after the panel shows the new level.
		Loom.QueueOnMainThread(()=>{
			LittleLoad.Instance.Hide();			
			UpgradeBar.Instance.success = true;
			UpgradeBar.Instance.tipName = "tip12";
			UpgradeBar.Instance.Begin();
			ShowAiInfo();
			Invoke("AiAchieve",1.5f);
		});
	}
	void AiAchieve(){
		
		// Only the first of achievements 8, 24, 36, 48 and 65 whose state is 0 is checked, against
		// thresholds 2, 5, 8, 9 and 11. If the level falls short of that threshold, later ones are
		// not tried, so at most one achievement is sent per call.
		if(PlayerData.Instance.achieveList[8].state == 0){
			if(PlayerData.Instance.aiLevel >= 2)
				FJSocket2.Instance.SendSetAchieve(8);
		}else if(PlayerData.Instance.achieveList[24].state == 0){
			if(PlayerData.Instance.aiLevel >= 5)
				FJSocket2.Instance.SendSetAchieve(24);
		}else if(PlayerData.Instance.achieveList[36].state == 0){
			if(PlayerData.Instance.aiLevel >= 8)
				FJSocket2.Instance.SendSetAchieve(36);
		}else if(PlayerData.Instance.achieveList[48].state == 0){
			if(PlayerData.Instance.aiLevel >= 9)
				FJSocket2.Instance.SendSetAchieve(48);
		}else if(PlayerData.Instance.achieveList[65].state == 0){
			if(PlayerData.Instance.aiLevel >= 11)
				FJSocket2.Instance.SendSetAchieve(65);
		}
	}
	void AiUpgrade(GameObject go){
		// Tapping the button ends the 1-10 guide. The button and tip1 are returned, the cover is
		// hidden, and flag 2 is stored locally and sent to the server, so OnEnable stops replaying
		// dialog 51.
		if(GateData.GetData("1-10").guideFlag == 1){
			aiUpgradeBn.transform.parent = oldParent;
			aiUpgradeBn.transform.FindChild("guide").gameObject.SetActive(false);
			UIController.Instance.ParentChange(aiUpgradeBn.transform);
			tip1.transform.parent = transform;
			UIController.Instance.ParentChange(tip1.transform);
			tip1.SetActive(false);
			CoverController.Instance.gameObject.SetActive(false);
			GateData.GetData("1-10").guideFlag = 2;
			FJSocket2.Instance.SendGateGuideFlag(1,10,2);
		}
		// The same cost string that IsEnough checks is sent as the request.
		if(PlayerData.Instance.IsEnough(PlayerData.Instance.aiUpgradeItem[PlayerData.Instance.aiLevel])){
			FJSocket2.Instance.SendAiUpgrade(PlayerData.Instance.aiUpgradeItem[PlayerData.Instance.aiLevel]);
			LittleLoad.Instance.Show();
		}else{
			UpgradeBar.Instance.success = false;
			UpgradeBar.Instance.tipName = "tip8";
			UpgradeBar.Instance.Begin();
		}
	}
	public void GoRecharge(){
		// Only VIP levels 0 to 2 pick a pay code and send an order; other levels do nothing.
		switch(PlayerData.Instance.playerVipLevel){
			case 0:
				BillingResult.Instance.payCode = "009";
				BillingResult.Instance.SendOrder();
				break;
			case 1:
				BillingResult.Instance.payCode = "010";
				BillingResult.Instance.SendOrder();
				break;
			case 2:
				BillingResult.Instance.payCode = "011";
				BillingResult.Instance.SendOrder();
				break;
		}
	}
	public void Back(){
		UIController.Instance.PullView(ViewID.PLAYERINFO);
	}
}
