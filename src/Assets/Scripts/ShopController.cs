/*
 * Drives a three-page shop panel. Page 1 lists owned items for sale, page 2 shows the assistant
 * entries, and page 3 shows the VIP level. Requests go out through FJSocket2. Its onSaleItem,
 * onBuyAssistant and onRecharge callbacks are queued onto the main thread through Loom before they
 * touch PlayerData or the UI. The static showPage chooses the page: OnEnable replays the scale
 * tween, and ScaleFinish colors the tabs, reveals them one after another and builds that page.
 * OnDisable hides everything again, so the next opening replays the staggered reveal.
 */
using UnityEngine;
using System.Collections;

public class ShopController : MonoBehaviour {

	public GameObject panel_shop;
	public GameObject page1;
	public GameObject page2;
	public GameObject page3;
	public UISprite tab1;
	public UISprite tab2;
	public UISprite tab3;
	public GameObject backBn;
	public ScrollNum sn1;
	public ScrollNum sn2;
	public ScrollNum sn3;
	public GameObject saleItemPrefab;
	public GameObject selectCount;
	public UILabel saleName;
	public UIGrid grid;
	public UIScrollView scrollPanel;
	public UIScrollView page2ScrollView;
	/// <summary>
	/// One label per money offer, written in Start. m5.Length drives a loop over the five-entry
	/// moneys and moneyRates arrays, so m5 can have at most five labels.
	/// </summary>
	public UILabel[] m5;

	public GameObject as7;
	public GameObject as8;


	/// <summary>
	/// Page 2 objects that ShowItem reveals one at a time.
	/// </summary>
	public GameObject[] page2DelayObj;



	DialogController dialogController;

	public GameObject[] page3DelayObj;
	public UILabel vip;

	public Transform tab2Trans;
	public Transform tab3Trans;
	Transform oldParent;

	int baseM;
	/// <summary>
	/// Multipliers of baseM. At player level 1, baseM is 161, giving 161, 837, 1771, 8855 and
	/// 17710.
	/// </summary>
	float[] moneyRates = new float[]{1f, 5.2f, 11f, 55f, 110f};
	int[] moneys = new int[5];
	/// <summary>
	/// Gem prices. The first five are the money offers in BuyMoney1–5, and 880 and 680 pay for
	/// assistants 7 and 8.
	/// </summary>
	int[] gems = new int[]{10, 50, 100, 500, 1000, 880, 680};

	/// <summary>
	/// Set by ShowSaleCount and read by SaleItem when the sale is confirmed.
	/// </summary>
	uint saleId;

	TweenScale tweenScale;

	/// <summary>
	/// Static, so the chosen page outlives any one instance. Page1–3 set it, and OnDisable and
	/// ScaleFinish read it.
	/// </summary>
	public static int showPage;

	/// <summary>
	/// Remembers which assistant was requested, so UpdateAssistant can pick the matching dialog. It
	/// is reset to 0 afterwards.
	/// </summary>
	int buyAssistantId;

	public float delayTime = 0.8f;

	public static ShopController Instance = null;

	/// <summary>
	/// Deactivates itself right away, so the panel stays hidden and Start runs on its first
	/// activation. The dialog controller is cached here only when assistant 7 or 8 is missing;
	/// otherwise ShowGuide fetches it later.
	/// </summary>
	void Awake(){
		Instance = this;
		tweenScale = GetComponent<TweenScale>();
		if (!PlayerData.Instance.assistantList.ContainsKey(7) || !PlayerData.Instance.assistantList.ContainsKey(8)) {
			if(dialogController == null){
				dialogController = UIController.Instance.dialogController;
			}
		}
		gameObject.SetActive (false);
	}

	void Start () {

		int playerLevel = PlayerData.Instance.playerLevel;
		// Quadratic in player level: level 1 gives 1 + 120 + 40 = 161, and level 10 gives 100 +
		// 1200 + 40 = 1340.
		baseM = playerLevel * playerLevel + 120 * playerLevel + 40;

		for(int i = 0; i < m5.Length; i++){
			// The cast truncates, so 5.2 × 161 = 837.2 becomes 837.
			moneys[i] = (int)(moneyRates[i] * baseM);
			m5[i].text = moneys[i].ToString();
		}

		// These handlers are removed again in OnDestroy.
		FJSocket2.Instance.onBuyAssistant += UpdateAssistant;
		FJSocket2.Instance.onSaleItem += SaleResult;

		FJSocket2.Instance.onRecharge += Recharge;

	}

	void OnDestroy(){
		Instance = null;
		FJSocket2.Instance.onBuyAssistant -= UpdateAssistant;
		FJSocket2.Instance.onSaleItem -= SaleResult;
		
		FJSocket2.Instance.onRecharge -= Recharge;

	}

	void OnEnable(){
		tweenScale.ResetToBeginning();
		tweenScale.enabled = true;
		tweenScale.Play();
		// ShowGuide runs 0.3 seconds after each enable.
		Invoke ("ShowGuide", 0.3f);
	}

	void ShowGuide () {
		// The guide runs only when the last game result has mode 0, ids 1 and 5, and gate "1-5"
		// still has guide flag 1. DialogFinish sets the flag to 2, which stops it repeating.
		if (FJSocket2.Instance.tempGameResult != null
		    && FJSocket2.Instance.tempGameResult.gameMode == 0
		    && FJSocket2.Instance.tempGameResult.bigId == 1
		    && FJSocket2.Instance.tempGameResult.smallId == 5 
		    && GateData.GetData("1-5").guideFlag == 1) {
			
			if(dialogController == null){
				dialogController = UIController.Instance.dialogController;
			}

			// Both tabs move under the dialog and are refreshed through ParentChange. Only tab 2's
			// parent is saved, and DialogFinish restores both tabs to it, so the two must share a
			// parent.
			oldParent = tab2Trans.parent;
			tab2Trans.parent = dialogController.transform;
			tab2Trans.FindChild("guide").gameObject.SetActive(true);
			UIController.Instance.ParentChange(tab2Trans);

			tab3Trans.parent = dialogController.transform;
			tab3Trans.FindChild("guide").gameObject.SetActive(true);
			UIController.Instance.ParentChange(tab3Trans);


			PlayerData.Instance.dialogNo = 43;
			dialogController.Play();
			// DialogFinish unsubscribes itself.
			dialogController.onFinish += DialogFinish;
			
			tab1.color = Color.gray;
			tab3.color = Color.white;
			tab2.color = Color.white;
			
		}
		
	}

	/// <summary>
	/// Hides pages, tabs and the back button, then re-activates the page for showPage. Grid rows
	/// and the delayed page objects stay hidden, so ScaleFinish and the page methods can reveal
	/// them staggered.
	/// </summary>
	void OnDisable(){
		page1.SetActive (false);
		page2.SetActive (false);
		page3.SetActive (false);
		tab1.gameObject.SetActive (false);
		tab2.gameObject.SetActive (false);
		tab3.gameObject.SetActive (false);
		backBn.SetActive (false);

		if (showPage == 0) {
			page1.SetActive (true);
		}else if(showPage == 1){
			page2.SetActive (true);
		}else if(showPage == 2){
			page3.SetActive (true);
		}


		for(int i = 0; i < grid.transform.childCount; i++){
			grid.transform.GetChild(i).gameObject.SetActive(false);
		}

		for (int i = 0; i < page2DelayObj.Length; i++) {
			page2DelayObj[i].SetActive(false);
		}

		for (int i = 0; i < page3DelayObj.Length; i++) {
			page3DelayObj[i].SetActive(false);
		}
	}

	void DialogFinish(){
		// Ignores the end of any dialog other than 43.
		if(PlayerData.Instance.dialogNo == 43){
			
			tab2Trans.parent = oldParent;
			tab2Trans.FindChild("guide").gameObject.SetActive(false);
			UIController.Instance.ParentChange(tab2Trans);


			tab3Trans.parent = oldParent;
			tab3Trans.FindChild("guide").gameObject.SetActive(false);
			UIController.Instance.ParentChange(tab3Trans);



			dialogController.onFinish -= DialogFinish;	
			
			// Flag 2 stops ShowGuide from matching again and is also sent to the server for gate
			// 1, 5.
			GateData.GetData("1-5").guideFlag = 2;
			FJSocket2.Instance.SendGateGuideFlag(1,5,2);

			tab1.color = Color.white;
			tab3.color = Color.gray;
			tab2.color = Color.gray;
		}
	}

	/// <summary>
	/// With the default delayTime of 0.8, tab 1 appears at once, tab 2 after 0.8 seconds, and tab 3
	/// and the back button after 1.6 seconds. The page for showPage is built at the same time.
	/// </summary>
	public void ScaleFinish(){
		Debug.Log ("Shop Scale Finish ");
		if (showPage == 0) {
			tab2.color = Color.gray;
			tab3.color = Color.gray;
			tab1.color = Color.white;
		}else if(showPage == 1){
			tab1.color = Color.gray;
			tab3.color = Color.gray;
			tab2.color = Color.white;
		}else if(showPage == 2){
			tab2.color = Color.gray;
			tab1.color = Color.gray;
			tab3.color = Color.white;
		}
		
		//show header icon
		float waitTime = 0;
		StartCoroutine(ShowItem(tab1.gameObject, waitTime));
		waitTime += delayTime;
		StartCoroutine(ShowItem(tab2.gameObject, waitTime));
		waitTime += delayTime;
		StartCoroutine(ShowItem(tab3.gameObject, waitTime));
		StartCoroutine(ShowItem(backBn, waitTime));
		waitTime += delayTime;
		
		
		if (showPage == 0) {
			Page1();
		}else if(showPage == 1){
			Page2();
		}else if(showPage == 2){
			Page3();
		}
	}

	/// <summary>
	/// Waits, then activates the object. Callers stagger many of these by passing growing wait
	/// times.
	/// </summary>
	IEnumerator ShowItem(GameObject obj, float waitTime){
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(true);
	}

	/// <summary>
	/// BuyMoney1–5 follow one pattern: if the player holds enough gems, the price is sent as a
	/// ushort; otherwise the buy tip is shown.
	/// </summary>
	public void BuyMoney1(){
		if(PlayerData.Instance.gem >= gems[0]){
			FJSocket2.Instance.SendBuyMoney((ushort)gems[0]);
		}else{
			TipController.Instance.ShowBuy2();
		}
	}

	public void BuyMoney2(){
		if(PlayerData.Instance.gem >= gems[1]){
			FJSocket2.Instance.SendBuyMoney((ushort)gems[1]);
		}else{
			TipController.Instance.ShowBuy2();
		}
	}
	
	public void BuyMoney3(){
		if(PlayerData.Instance.gem >= gems[2]){
			FJSocket2.Instance.SendBuyMoney((ushort)gems[2]);
		}else{
			TipController.Instance.ShowBuy2();
		}
	}
	
	public void BuyMoney4(){
		if(PlayerData.Instance.gem >= gems[3]){
			FJSocket2.Instance.SendBuyMoney((ushort)gems[3]);
		}else{
			TipController.Instance.ShowBuy2();
		}
	}
	
	public void BuyMoney5(){
		if(PlayerData.Instance.gem >= gems[4]){
			FJSocket2.Instance.SendBuyMoney((ushort)gems[4]);
		}else{
			TipController.Instance.ShowBuy2();
		}
	}

	/// <summary>
	/// Assistant purchases send the assistant id with the gem price and record the id for
	/// UpdateAssistant.
	/// </summary>
	public void BuyMoney6(){
		if(PlayerData.Instance.gem >= gems[5]){
			FJSocket2.Instance.SendBuyAssistant(7, (uint)gems[5]);
			buyAssistantId = 7;
		}else{
			TipController.Instance.ShowBuy2();
		}
	}

	public void BuyMoney7(){
		if(PlayerData.Instance.gem >= gems[6]){
			FJSocket2.Instance.SendBuyAssistant(8, (uint)gems[6]);
			buyAssistantId = 8;
		}else{
			TipController.Instance.ShowBuy2();
		}
	}

	public void BuyGem1(){
		// Each BuyGem method only sets a pay code and asks BillingResult to send the order.
		BillingResult.Instance.payCode = "005";
		BillingResult.Instance.SendReOrder ();
	}

	public void BuyGem2(){
		BillingResult.Instance.payCode = "006";
		BillingResult.Instance.SendReOrder ();
	}

	public void BuyGem3(){
		BillingResult.Instance.payCode = "007";
		BillingResult.Instance.SendReOrder ();
	}

	public void BuyGem4(){
		BillingResult.Instance.payCode = "008";
		BillingResult.Instance.SendReOrder ();
	}

	public void Back(){
		panel_shop.SetActive (false);
	}

	/// <summary>
	/// Builds sale rows from hasItems, skipping keys 1, 2, 201 and 202. Rows are named
	/// item00–item09 and then item10 onward. An existing row with that name is reused; otherwise a
	/// new one is made at y = -175 × row. Returns the number of rows filled.
	/// </summary>
	int InitItems(){
		Debug.Log("InitItems()");
		int rowCount = 0;
		foreach(uint key in PlayerData.Instance.hasItems.Keys){
			if(key == 1 || key == 2 || key == 201 || key == 202){
				continue;
			}
			string rowName = null;
			if(rowCount < 10){
				rowName = "item0" + rowCount;	
			}else{
				rowName = "item" + rowCount;
			}
			Transform child = grid.transform.FindChild(rowName);
			if(child == null){
				GameObject obj = Instantiate(saleItemPrefab);
				obj.name = rowName;
				obj.transform.parent = grid.transform;
				obj.transform.localPosition = new Vector3(0, -175 * rowCount, 0);
				obj.transform.localScale = Vector3.one;
				obj.GetComponent<UIDragScrollView>().scrollView = scrollPanel;

				SaleItem si = obj.GetComponent<SaleItem>();
				si.SetData(key);
			}else{
				child.gameObject.SetActive(true);
				SaleItem si = child.GetComponent<SaleItem>();
				si.SetData(key);
			}

			rowCount++;
		}
		// Rows are created in order, so sibling index i is row i. Children from rowCount on are
		// left over from a longer earlier list and are hidden.
		for(int i = rowCount; i < grid.transform.childCount; i++){
			grid.transform.GetChild(i).gameObject.SetActive(false);
		}
		scrollPanel.ResetPosition();
		grid.Reposition();
		return rowCount;
	}

	public void ShowSaleCount(uint id){
		saleId = id;
		saleName.text = PlayerData.Instance.allItemData[id].name;
		selectCount.SetActive (true);
	}

	public void SaleItem(){
		// The three ScrollNum indices form the digits: 1, 2 and 5 give 125. A total of zero does
		// nothing, and more than the held amount shows tip16.
		int count = sn1.index * 100 + sn2.index * 10 + sn3.index;
		if (count > 0) {
			if(count > PlayerData.Instance.hasItems[saleId]){
				TipController.Instance.Show("tip16");
			}else{
				FJSocket2.Instance.SendSaleItem((ushort)saleId, (ushort)count);
				selectCount.SetActive(false);
			}
		}
	}

	void SaleResult(ushort id, ushort count){
		// Deferred to the main thread through Loom. The held count drops by the sold amount, and
		// the list is rebuilt.
		Loom.QueueOnMainThread (() => {
			PlayerData.Instance.AdjustItem(id, -count);
			InitItems();
		});
	}

	public void Page1(){
		tab2.color = Color.gray;
		tab3.color = Color.gray;
		tab1.color = Color.white;

		tab1.GetComponent<UIButtonColor> ().defaultColor = Color.white;

		page1.SetActive (true);
		page2.SetActive (false);
		page3.SetActive (false);
		// InitItems activates the rows, but they are hidden again at once. They then reveal one by
		// one: row i appears after delayTime × (i + 1).
		int rows = InitItems();
		showPage = 0;
		
		for(int i = 0; i < grid.transform.childCount; i++){
			grid.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		float count = delayTime;
		for(int i = 0; i < rows; i++){
			StartCoroutine(ShowItem(grid.transform.GetChild(i).gameObject, count));
			count += delayTime;
		}
	}

	public void Page2(){
		// Tab switching is blocked while the guide dialog is showing.
		if(dialogController != null && dialogController.gameObject.activeSelf){
			return;
		}

		tab1.color = Color.gray;
		tab3.color = Color.gray;
		tab2.color = Color.white;

		tab2.GetComponent<UIButtonColor> ().defaultColor = Color.white;

		page2.SetActive (true);
		page1.SetActive (false);
		page3.SetActive (false);
		InitAssistant ();
		showPage = 1;

		// The objects are activated briefly so ResetPosition measures the scroll bounds with them
		// present. They are then hidden again for the staggered reveal.
		for (int i = 0; i < page2DelayObj.Length; i++) {
			page2DelayObj[i].SetActive(true);
		}
		page2ScrollView.ResetPosition ();
		
		for (int i = 0; i < page2DelayObj.Length; i++) {
			page2DelayObj[i].SetActive(false);
		}
		
		float count = delayTime;
		for (int i = 0; i < page2DelayObj.Length; i++) {
			StartCoroutine(ShowItem(page2DelayObj[i], count));
			count += delayTime;
		}
		

	}

	public void Page3(){
		if(dialogController != null && dialogController.gameObject.activeSelf){
			return;
		}

		tab2.color = Color.gray;
		tab1.color = Color.gray;
		tab3.color = Color.white;

		tab3.GetComponent<UIButtonColor> ().defaultColor = Color.white;

		page3.SetActive (true);
		page2.SetActive (false);
		page1.SetActive (false);

		for (int i = 0; i < page3DelayObj.Length; i++) {
			page3DelayObj[i].SetActive(false);
		}

		showPage = 2;
		vip.text = PlayerData.Instance.playerVipLevel.ToString ();

		float count = delayTime;
		for (int i = 0; i < page3DelayObj.Length; i++) {
			StartCoroutine(ShowItem(page3DelayObj[i], count));
			count += delayTime;
		}
	}

	/// <summary>
	/// A recharge rebuilds page 3, which refreshes the VIP label from PlayerData.
	/// </summary>
	void Recharge(ushort vip){
		Loom.QueueOnMainThread (() => {
			Page3();
		});
	}

	void UpdateAssistant(){
		Loom.QueueOnMainThread (() => {
			InitAssistant();
			if(buyAssistantId == 7){
				// Plays dialog 27 or 28 depending on the assistant just requested, then clears the
				// request.
				PlayerData.Instance.dialogNo = 27;
				dialogController.Play();
			}else if(buyAssistantId == 8){
				PlayerData.Instance.dialogNo = 28;
				dialogController.Play();
			}
			buyAssistantId = 0;
		});
	}

	/// <summary>
	/// Owned assistants are greyed and their colliders disabled, so they can't be bought again.
	/// Nothing here re-enables them.
	/// </summary>
	void InitAssistant () {
		if (PlayerData.Instance.assistantList.ContainsKey (7)) {
			as7.GetComponent<UISprite> ().color = Color.gray;
			as7.GetComponent<BoxCollider> ().enabled = false;
			Debug.Log("set as7 color gray");
		}
		if (PlayerData.Instance.assistantList.ContainsKey (8)) {
			as8.GetComponent<UISprite> ().color = Color.gray;
			as8.GetComponent<BoxCollider> ().enabled = false;
			Debug.Log("set as8 color gray");
		}
	}


}
