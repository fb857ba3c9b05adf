/*
 * Screen for upgrading three equipment slots. Each ShowEquipN fills the before/after stat labels
 * from Equipment at the current and next level of that slot, lists the required items and records
 * equipIndex and needItem. The upgrade button sends these to the server when PlayerData reports
 * enough items, and the success callback redraws the same slot after a second. While the screen is
 * enabled, a pooled model of the current plane is shown at a fixed pose. A tutorial path driven by
 * gate "1-3"'s guideFlag shows highlight markers once a dialog finishes.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ZhuangbeiShengji : MonoBehaviour {
	public PlayFillSprite playFill;

	public UILabel[] equip3lv;
	public UILabel lv;
	public PointBar lvBar;
	public UISprite title;
	public UISprite des;
	public UISprite info1;
	public UISprite info2;

	public UILabel[] before;
	public UILabel[] after;
	public UILabel[] itemsLabel;
	public UISprite[] itemsSprite;
	public GameObject upgradeBn;

	public Transform zb1Guide;
	public Transform zb2Guide;
	public Transform zb3Guide;
	public Transform upgradeGuide;

	public GameObject grayCover;

	/// <summary>
	/// Indexed by plane number, like planeNames and cachedPos, so curPlane must be 0–5.
	/// </summary>
	private Transform[] planesTrans=new Transform[6];
    private string[] planeNames = new string[] { 
    	"Player_Wind(Zhanshu)",
    	"Player_Light(Zhanshu)",
    	"Player_Knife(Zhanshu)",
    	"Player_Star(Zhanshu)",
    	"Player_Shadow(Zhanshu)",
    	"Player_Ghost(Zhanshu)",
    };
    private Vector3[] cachedPos=new Vector3[6]{
    	new Vector3(3f,25f,0f),
    	new Vector3(2.2f,24.53f,0f),
    	new Vector3(6.1f,25.38f,0f),
    	new Vector3(4.5f,25.5f,0f),
    	new Vector3(4.83f,25.55f,0f),
    	new Vector3(4.6f,26.37f,0f),
    };
    private Vector3 cachedRot=new Vector3(26,0f,128);
    
    private DialogController dialogController;

    /// <summary>
    /// Shown slot, 0–2; SendUpgradeEquip sends 1+equipIndex and EquipUpgradeSuccess uses it to pick
    /// which slot to redraw.
    /// </summary>
    public static int equipIndex;
    public UISprite icon;
    private string needItem;
    /// <summary>
    /// Item ids of the shown requirement rows, read by ShowItem1–4; entries past the current
    /// requirement count keep their earlier values.
    /// </summary>
    private uint[] itemIds=new uint[4];
    private SpawnPool playerPool;
    public static ZhuangbeiShengji Instance;


	void Awake(){
		Instance=this;
		Debug.Log("guide no:"+PlayerData.Instance.guideNo);
		// The dialog is hooked only while the tutorial is unfinished or gate 1-3's guideFlag is 1;
		// otherwise dialogController stays null, which OnDestroy checks for.
		if(PlayerData.Instance.guideNo<PlayerData.guideLength || GateData.GetData("1-3").guideFlag==1){
			if(dialogController==null){
		        dialogController=UIController.Instance.dialogController;
			}
        	dialogController.onFinish+=DialogFinish;	
		}
	}

	void Start () {
		// Both subscriptions are removed in OnDestroy.
		FJSocket2.Instance.onEquipUpgrade+=EquipUpgradeSuccess;

		UIEventListener.Get(upgradeBn).onClick+=SendUpgradeEquip;
	}


    private void DialogFinish(){
        // Flag 1 means the guide is pending: show the four markers and the gray cover, then set
        // flag 2 locally and on the server so this runs once.
        if(GateData.GetData("1-3").guideFlag==1){
            zb1Guide.FindChild("guide").gameObject.SetActive(true);
            zb2Guide.FindChild("guide").gameObject.SetActive(true);
            zb3Guide.FindChild("guide").gameObject.SetActive(true);
            upgradeGuide.FindChild("guide").gameObject.SetActive(true);
            grayCover.SetActive(true);
            GateData.GetData("1-3").guideFlag=2;
            FJSocket2.Instance.SendGateGuideFlag(1,3,2);
        }
    }

	void OnEnable(){
		Debug.Log("-----onenable show plane");
		ShowEquip1();
		// The plane appears 0.55 s after enabling; OnDisable cancels a pending call so closing
		// quickly does not spawn a plane afterwards.
		Invoke("DelayShowPlane",0.55f);

        // Sets dialogNo to 11 before playing; when the dialog ends, DialogFinish shows the guide
        // markers.
        if(GateData.GetData("1-3").guideFlag==1){
            PlayerData.Instance.dialogNo=11;
            dialogController.Play();
        }


		equip3lv[0].text=PlayerData.Instance.equip1Lv.ToString();
		equip3lv[1].text=PlayerData.Instance.equip2Lv.ToString();
		equip3lv[2].text=PlayerData.Instance.equip3Lv.ToString();

		ShowAni();
	}

	private void ShowAni(){
	}

	private IEnumerator ShowItem(GameObject obj,float waitTime){
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(true);
	}


	public void HideGuide(){
		// The gray cover being active marks that the guide highlights are showing.
		if(grayCover.activeSelf){
			grayCover.SetActive(false);

			zb1Guide.FindChild("guide").gameObject.SetActive(false);
			zb2Guide.FindChild("guide").gameObject.SetActive(false);
			zb3Guide.FindChild("guide").gameObject.SetActive(false);
			upgradeGuide.FindChild("guide").gameObject.SetActive(false);
		}
	}

	private void DelayShowPlane(){
		ShowPlane(PlayerData.Instance.curPlane);
		playFill.gameObject.SetActive(true);
		playFill.Play();
	}

	void OnDisable(){
		Debug.Log("-----ondisable hide plane");
		HidePlane(PlayerData.Instance.curPlane);
		playFill.gameObject.SetActive(false);
		if(IsInvoking("DelayShowPlane")){
			CancelInvoke("DelayShowPlane");
		}
	}

	void OnDestroy(){
		FJSocket2.Instance.onEquipUpgrade-=EquipUpgradeSuccess;
		UIEventListener.Get(upgradeBn).onClick-=SendUpgradeEquip;
		if(dialogController!=null){
			dialogController.onFinish-=DialogFinish;
		}
		Instance=null;
	}

	public void ShowEquip1(){
		equipIndex=0;
		HideGuide();
		int equipLv=PlayerData.Instance.equip1Lv;
		for (int i = 0; i < before.Length; i++) {
			// The lookup uses all three slot levels; the "after" value raises only this slot's
			// level by one.
			Equipment current=Equipment.GetEquipment(PlayerData.Instance.equip1Lv,PlayerData.Instance.equip2Lv,PlayerData.Instance.equip3Lv);
			Debug.Log(i+" before[i]:"+before[i]+","+current.coreArgs);
			before[i].text=((int)current.coreArgs[i]).ToString();
			Equipment next=Equipment.GetEquipment(PlayerData.Instance.equip1Lv+1,PlayerData.Instance.equip2Lv,PlayerData.Instance.equip3Lv);
			after[i].text=((int)next.coreArgs[i]).ToString();
		}
		// equipUpgradeItem is indexed by level−1, so the level must be at least 1. Its entries are
		// comma-separated "id-count" pairs, e.g. "101-3,205-1" gives two rows showing owned/3 and
		// owned/1 with sprites item101 and item205.
		needItem=PlayerData.Instance.equipUpgradeItem[equipLv-1];
		string[] strItems=PlayerData.Instance.equipUpgradeItem[equipLv-1].Split(',');
		for (int i = 0; i < itemsSprite.Length; i++) {
			if(i<strItems.Length){
				string[] str=strItems[i].Split('-');
				uint id=uint.Parse(str[0]);
				itemIds[i]=id;
				itemsLabel[i].text=PlayerData.Instance.HasItem(id)+"/"+str[1];
				itemsSprite[i].spriteName="item"+str[0];
				itemsSprite[i].gameObject.SetActive(true);
			}else{
				// Rows beyond the requirement count are blanked and hidden.
				itemsLabel[i].text=string.Empty;
				itemsSprite[i].gameObject.SetActive(false);
			}
		}

		equip3lv[0].text=equipLv.ToString();
		lv.text=equipLv.ToString();
		// Bar fill is level/60, e.g. level 30 gives 0.5.
		lvBar.SetValue(equipLv/60f);
		title.spriteName="title1";
		des.spriteName="des1";
		info1.spriteName="text1";
		info2.spriteName="text1";
		des.MakePixelPerfect();
		info1.MakePixelPerfect();
		info2.MakePixelPerfect();
		icon.spriteName="icon1";
		icon.MakePixelPerfect();
	}

	/// <summary>
	/// Same steps as ShowEquip1 for slot 2, using capacityArgs, equip2Lv and equip3lv[1].
	/// </summary>
	public void ShowEquip2(){
		equipIndex=1;
		HideGuide();
		int equipLv=PlayerData.Instance.equip2Lv;
		for (int i = 0; i < before.Length; i++) {
			Equipment current=Equipment.GetEquipment(PlayerData.Instance.equip1Lv,PlayerData.Instance.equip2Lv,PlayerData.Instance.equip3Lv);
			before[i].text=((int)current.capacityArgs[i]).ToString();
			Equipment next=Equipment.GetEquipment(PlayerData.Instance.equip1Lv,PlayerData.Instance.equip2Lv+1,PlayerData.Instance.equip3Lv);
			after[i].text=((int)next.capacityArgs[i]).ToString();
		}

		needItem=PlayerData.Instance.equipUpgradeItem[equipLv-1];
		string[] strItems=PlayerData.Instance.equipUpgradeItem[equipLv-1].Split(',');
		for (int i = 0; i < itemsSprite.Length; i++) {
			if(i<strItems.Length){
				string[] str=strItems[i].Split('-');
				uint id=uint.Parse(str[0]);
				itemIds[i]=id;
				itemsLabel[i].text=PlayerData.Instance.HasItem(id)+"/"+str[1];
				itemsSprite[i].spriteName="item"+str[0];
				itemsSprite[i].gameObject.SetActive(true);
			}else{
				itemsLabel[i].text=string.Empty;
				itemsSprite[i].gameObject.SetActive(false);
			}
		}

		equip3lv[1].text=equipLv.ToString();
		lv.text=equipLv.ToString();
		lvBar.SetValue(equipLv/60f);
		title.spriteName="title2";
		des.spriteName="des2";
		info1.spriteName="text2";
		info2.spriteName="text2";
		des.MakePixelPerfect();
		info1.MakePixelPerfect();
		info2.MakePixelPerfect();
		icon.spriteName="icon2";
		icon.MakePixelPerfect();
	}

	/// <summary>
	/// Same steps as ShowEquip1 for slot 3, using shipArgs, equip3Lv and equip3lv[2].
	/// </summary>
	public void ShowEquip3(){
		equipIndex=2;
		HideGuide();
		int equipLv=PlayerData.Instance.equip3Lv;
		for (int i = 0; i < before.Length; i++) {
			Equipment current=Equipment.GetEquipment(PlayerData.Instance.equip1Lv,PlayerData.Instance.equip2Lv,PlayerData.Instance.equip3Lv);
			before[i].text=((int)current.shipArgs[i]).ToString();
			Equipment next=Equipment.GetEquipment(PlayerData.Instance.equip1Lv,PlayerData.Instance.equip2Lv,PlayerData.Instance.equip3Lv+1);
			after[i].text=((int)next.shipArgs[i]).ToString();
		}
		needItem=PlayerData.Instance.equipUpgradeItem[equipLv-1];
		string[] strItems=PlayerData.Instance.equipUpgradeItem[equipLv-1].Split(',');
		for (int i = 0; i < itemsSprite.Length; i++) {
			if(i<strItems.Length){
				string[] str=strItems[i].Split('-');
				uint id=uint.Parse(str[0]);
				itemIds[i]=id;
				itemsLabel[i].text=PlayerData.Instance.HasItem(id)+"/"+str[1];
				itemsSprite[i].spriteName="item"+str[0];
				itemsSprite[i].gameObject.SetActive(true);
			}else{
				itemsLabel[i].text=string.Empty;
				itemsSprite[i].gameObject.SetActive(false);
			}
		}

		equip3lv[2].text=equipLv.ToString();
		lv.text=equipLv.ToString();
		lvBar.SetValue(equipLv/60f);
		title.spriteName="title3";
		des.spriteName="des3";
		info1.spriteName="text3";
		info2.spriteName="text3";
		des.MakePixelPerfect();
		info1.MakePixelPerfect();
		info2.MakePixelPerfect();
		icon.spriteName="icon3";
		icon.MakePixelPerfect();
	}

	/// <summary>
	/// Spawns the plane from the "Planes" pool, fetched on first use. Its TweenPosition is disabled
	/// so the fixed pose from cachedPos and cachedRot holds, FX1 is shown instead of FX2, and idle1
	/// restarts.
	/// </summary>
	public void ShowPlane(int index){
		if(playerPool==null){
			playerPool=PathologicalGames.PoolManager.Pools["Planes"];
		}
		planesTrans[index]=playerPool.Spawn(playerPool.prefabs[planeNames[index]]);
		TweenPosition tp=planesTrans[index].GetComponent<TweenPosition>();
		if(tp!=null) tp.enabled=false;
		planesTrans[index].position=cachedPos[index];
		planesTrans[index].eulerAngles=cachedRot;
		planesTrans[index].FindChild("FX2").gameObject.SetActive(false);
		planesTrans[index].FindChild("FX1").gameObject.SetActive(true);
		planesTrans[index].GetComponent<Animation>().Stop();
		planesTrans[index].GetComponent<Animation>().Play("idle1");
	}

	/// <summary>
	/// Resets the animation to idle1, then despawns only if the pool still lists the instance as
	/// spawned.
	/// </summary>
	public void HidePlane(int index){
		if(planesTrans[index]!=null){
			planesTrans[index].GetComponent<Animation>().Stop();
			planesTrans[index].GetComponent<Animation>().Play("idle1");
			if(playerPool.IsSpawned(planesTrans[index])){
				playerPool.Despawn(planesTrans[index]);
			}
		}
	}



    /// <summary>
    /// Work is queued onto the main thread through Loom, where Unity objects can be changed. A
    /// success bar is shown, then the current slot is redrawn after 1 s so it reflects the new
    /// level.
    /// </summary>
    private void EquipUpgradeSuccess(){
        Loom.QueueOnMainThread(()=>{
            LittleLoad.Instance.Hide();
            UpgradeBar.Instance.success=true;
            UpgradeBar.Instance.tipName="tip12";
            UpgradeBar.Instance.Begin();
            if(equipIndex==0){
                Invoke("ShowEquip1",1f);
            }else if(equipIndex==1){
                Invoke("ShowEquip2",1f);
            }else if(equipIndex==2){
                Invoke("ShowEquip3",1f);
            }
        });
    }

    /// <summary>
    /// Checks needItem locally first. If there are enough items, it sends slot 1–3 with the
    /// requirement string and shows the loading indicator, which EquipUpgradeSuccess hides.
    /// Otherwise it shows failure tip31.
    /// </summary>
    private void SendUpgradeEquip(GameObject go){
		HideGuide();
    	Debug.Log(lv.text+",need item:"+needItem);
    	if(PlayerData.Instance.IsEnough(needItem)){
	        FJSocket2.Instance.SendEquipUpgrade((ushort)(1+equipIndex),needItem);
	        LittleLoad.Instance.Show();
		}else{
            UpgradeBar.Instance.success=false;
            UpgradeBar.Instance.tipName="tip31";
            UpgradeBar.Instance.Begin();
		}
    }

    /// <summary>
    /// ShowItem1–4 open item details for the requirement rows by position.
    /// </summary>
    public void ShowItem1(){
    	UIController.Instance.ShowItem(itemIds[0]);
    }
    public void ShowItem2(){
    	UIController.Instance.ShowItem(itemIds[1]);
    }
    public void ShowItem3(){
    	UIController.Instance.ShowItem(itemIds[2]);
    }
    public void ShowItem4(){
    	UIController.Instance.ShowItem(itemIds[3]);
    }

	public void Back(){
		UIController.Instance.GotoView(ViewID.ZHANSHU);
	}
}
