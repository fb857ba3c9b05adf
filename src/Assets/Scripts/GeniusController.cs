/*
 * Runs the talent screen for the plane selected in PlayerData.Instance.curPlane. On enable it
 * shows only that plane's tree, loads each point's stored value and may start a guide dialog,
 * depending on gate guide flags. Clicking a point moves one of two popups onto it. Adjust1 and
 * Adjust2 change the point and a local remainPoint count. Nothing is sent until SaveUseGenius runs
 * from Back or a save confirmation. Upgrade, reset and buy requests go out through FJSocket2, and
 * their success events are queued to the main thread with Loom before they touch the UI.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class GeniusController : MonoBehaviour {

	/// <summary>
	/// Tells ConfirmYes and ConfirmNo which action to finish. SaveGenius is the first member, so it
	/// is also the value confirmState holds until ResetGenius or MaxLv assigns it.
	/// </summary>
	enum ConfirmState
	{
		SaveGenius,
		ResetGenius,
		MaxLv,
	}

	private DialogController dialogController;
	private Transform panel_cover;
	public Transform adjustButtons;

	public Transform adjustButtons2;

	public UILabel description;
	public UILabel name;
	public UISprite sp;
	public UILabel pNum;
	public GameObject addBn;
	public UILabel description2;
	public UILabel name2;
	public UISprite sp2;
	public UILabel pNum2;
	public GameObject addBn2;
	public UILabel remainGenius;
	public UILabel resetCount;
	public UISprite planeSprite;
	public UISprite sprite0;
	public UILabel num0;
	public UISprite sprite1;
	public UILabel num1;
	public UISprite[] line2Sprites;
	public UILabel[] line2Labels;
	/// <summary>
	/// Filled in Start with one array per plane and read as geniusDes[curPlane][pointIndex];
	/// geniusName below is laid out the same way.
	/// </summary>
	private List<string[]> geniusDes=new List<string[]>();
	private List<string[]> geniusName=new List<string[]>();
	/// <summary>
	/// Index into allGenius of the point whose popup is open. OnEnable sets it to -1, meaning no
	/// point is selected yet.
	/// </summary>
	private int geniusIndex;
	private List<int[]> useGenius;
	/// <summary>
	/// Points of the tree that is currently shown; Init assigns it from the active tree.
	/// </summary>
	private GeniusPoint[] allGenius;
	public GeniusTree[] trees;
	public TurnupOneByOne[] turnups;

	public UILabel planeLv;
	public GameObject jinjieShowBn;
	public GameObject jinjiePanel;
	public UILabel[] jinjieItems;
	public UISprite[] spriteItems;
	public GameObject jinjieBn;
	public GameObject resetBn;
	public Transform resetBnParent;
	private Transform oldParent;
	private SpawnPool playerPool;
	/// <summary>
	/// One slot per plane index, filled by ShowPlane and despawned by HidePlane.
	/// </summary>
	private Transform[] planesTrans = new Transform[6];//加工过的飞机
	/// <summary>
	/// Prefab names in the "Planes" pool, indexed by curPlane, in the same order as intros.
	/// </summary>
	private string[] planeNames = { "Player_Wind(Zhanshu)", "Player_Light(Zhanshu)", "Player_Knife(Zhanshu)", "Player_Star(Zhanshu)", "Player_Shadow(Zhanshu)", "Player_Ghost(Zhanshu)" };
	/// <summary>
	/// World pose given to the spawned display plane (cachedRot holds Euler angles).
	/// </summary>
	private Vector3 cachedPos = new Vector3(4f, 25f, 0f);
	private Vector3 cachedRot = new Vector3(26f, 0f, 128f);
	public UILabel intro;
	private string[] intros = { "双风之翼拥有最密集的子弹和广阔的打击面，能在一瞬间摧毁大量的敌人。通过不同的科技升级，可以强化它的打击能力，或者大幅增强其人形态的作战能力。", "以超强激光为人了解的战场收割者，往往一扫而过就让敌军灰飞烟灭。通过不同的科技升级，可以转变为多束激光，也可以主力增加核心激光束，使其拥有穿刺敌机的强大威力。", "最强的能量聚合战机，压缩能量再瞬间释放，宛如剑斩一般将敌机解体。通过不同的科技升级，可以针对单个敌人狂烈的释放强力攻击，也可以转变为对一片范围进行打击。", "星陨之翼制造能量集合体，然后向敌人陨落释放范围爆炸的特级战机，对付密集的敌人完全不费吹灰之力。通过不同的科技升级，可以拥有特殊的攻击方式，以及连锁型摧毁敌人。", "凋花之翼是人类跃迁技术的最高结晶，在积蓄了一定能量后凋花之翼将召唤3种不同的僚机对敌人进行扫荡。通过不同的科技升级，可以增强其僚机的能力，或者增强其主机的能力。", "幽魅之翼隶属于人类的暗杀部队，拥有短途传送能力，以及人类机密科技的时间停滞装置。通过不同的科技升级，可以强化子弹的威力，或者让它的跃迁装置产生特殊的吸收和攻击能力。" };
	/// <summary>
	/// Ids of the required upgrade items, written by ShowJinJiePanel in slot order and read by
	/// ShowItem1 to ShowItem4.
	/// </summary>
	private uint[] itemIds = new uint[4];
	public GameObject buyResetCountDialog;
	public UILabel vipPrice;

	/// <summary>
	/// Working count of unspent points. Init reloads it from PlayerData, Adjust1 lowers it, Adjust2
	/// raises it, and SaveUseGenius writes it back.
	/// </summary>
	private int remainPoint;
	private ConfirmState confirmState;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before Awake runs and after the
	/// object is destroyed.
	/// </summary>
	private static GeniusController _instance;
	public static GeniusController Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		if(dialogController==null)
		{
			dialogController=UIController.Instance.dialogController;
		}
		// OnEnable removes and re-adds this handler, which keeps exactly one subscription even
		// after DialogFinish has unsubscribed itself.
		dialogController.onFinish+=DialogFinish;
		panel_cover=UIController.Instance.panel_cover;
	}

	// Use this for initialization
	void Start() {
		// These tables must be filled before ClickGenius runs, because it indexes them by plane
		// and point.
		geniusName.Add(GeniusDescription.geniusName1);
		geniusName.Add(GeniusDescription.geniusName2);
		geniusName.Add(GeniusDescription.geniusName3);
		geniusName.Add(GeniusDescription.geniusName4);
		geniusName.Add(GeniusDescription.geniusName5);
		geniusName.Add(GeniusDescription.geniusName6);

		geniusDes.Add(GeniusDescription.genius1);
		geniusDes.Add(GeniusDescription.genius2);
		geniusDes.Add(GeniusDescription.genius3);
		geniusDes.Add(GeniusDescription.genius4);
		geniusDes.Add(GeniusDescription.genius5);
		geniusDes.Add(GeniusDescription.genius6);

		// Every button and socket subscription made here is removed in OnDestroy.
		UIEventListener.Get(jinjieShowBn).onClick+=ShowJinJiePanel;
		UIEventListener.Get(jinjieBn).onClick+=ClickJinJie;
		UIEventListener.Get(resetBn).onClick+=ResetGenius;
		FJSocket2.Instance.onPlaneUpgrade+=JinJieSuccess;
		FJSocket2.Instance.onResetGenius+=ResetGeniusSuccess;
		FJSocket2.Instance.onBuyResetSuccess+=BuyResetGeniusSuccess;
	}

	/// <summary>
	/// Activates only the tree whose index equals curPlane and takes its points; for example,
	/// curPlane 2 enables trees[2] and sets the sprite to "plane3". Each point i then gets the
	/// stored value planeGenius[curPlane, i].
	/// </summary>
	private void Init()
	{
		planeSprite.spriteName="plane"+(PlayerData.Instance.curPlane+1);
		remainGenius.text=PlayerData.Instance.GetRemainGenius().ToString();
		resetCount.text=PlayerData.Instance.resetGeniusCount.ToString();
		remainPoint=PlayerData.Instance.GetRemainGenius();
		Debug.Log("remainPoint="+remainPoint);

		for(int i = 0, count = trees.Length; i < count; i++)
		{
			if(i==PlayerData.Instance.curPlane)
			{
				trees[i].gameObject.SetActive(true);
				allGenius=trees[i].allGenius;
			}
			else
			{
				trees[i].gameObject.SetActive(false);
			}
		}
		for(int i = 0, count = allGenius.Length; i < count; i++)
		{
			allGenius[i].UpdatePoint(PlayerData.Instance.planeGenius[PlayerData.Instance.curPlane,i]);
		}
		ShowPlaneLv();
	}

	/// <summary>
	/// Level 4 is shown as "Max" and any other level as its number after the prefix.
	/// </summary>
	private void ShowPlaneLv()
	{
		int lv=PlayerData.Instance.planeLevels[PlayerData.Instance.curPlane];
		string lvStr = "";
		if(lv==4)
		{
			lvStr="Max";
		}
		else
		{
			lvStr=lv.ToString();
		}
		planeLv.text="进阶+"+lvStr;
	}

	/// <summary>
	/// Spawns the current plane's prefab from the "Planes" pool, poses it and plays "idle1" with
	/// FX1 on and FX2 off. Its TweenPosition is disabled so the tween does not move it away from
	/// cachedPos.
	/// </summary>
	private void ShowPlane()
	{
		int index=PlayerData.Instance.curPlane;
		if(playerPool==null)
		{
			playerPool=PoolManager.Pools["Planes"];
		}
		planesTrans[index] = playerPool.Spawn(playerPool.prefabs[planeNames[index]]);
		planesTrans[index].position = cachedPos;
		planesTrans[index].eulerAngles = cachedRot;

		Animation ani=planesTrans[index].GetComponent<Animation>();
		ani.Play("idle1");
		planesTrans[index].FindChild("FX2").gameObject.SetActive(false);
		planesTrans[index].FindChild("FX1").gameObject.SetActive(true);
		planesTrans[index].GetComponent<TweenPosition>().enabled =false;
	}

	/// <summary>
	/// Plays "idle0" before despawning, and despawns only if the pool still holds the plane as
	/// spawned, so a repeat call does not despawn it twice.
	/// </summary>
	private void HidePlane(int index)
	{
		Animation ani=planesTrans[index].GetComponent<Animation>();
		ani.Play("idle0");
		if (playerPool.IsSpawned(planesTrans[index]))
			playerPool.Despawn(planesTrans[index]);
	}

	/// <summary>
	/// Levels 0 and 1 both use planeUpgradeItem[0]; any level n of 1 or more uses entry n-1, so
	/// level 3 uses entry 2. The plane id is sent as curPlane+1, and the loading overlay stays up
	/// until JinJieSuccess hides it.
	/// </summary>
	private void ClickJinJie(GameObject go)
	{
		int lv=PlayerData.Instance.planeLevels[PlayerData.Instance.curPlane];
		if(lv==0)
		{
			lv++;
		}
		if(PlayerData.Instance.IsEnough(PlayerData.Instance.planeUpgradeItem[lv-1]))
		{
			FJSocket2.Instance.SendPlaneUpgrade((ushort)(PlayerData.Instance.curPlane+1),PlayerData.Instance.planeUpgradeItem[lv-1]);
			LittleLoad.Instance.Show();
		}
		else
		{
			UpgradeBar.Instance.success=false;
			UpgradeBar.Instance.tipName="tip30";
			UpgradeBar.Instance.Begin();
		}
	}

	/// <summary>
	/// Socket callback; the UI work is queued with Loom to run on the main thread.
	/// </summary>
	private void JinJieSuccess()
	{
		Loom.QueueOnMainThread(() =>
		{
			LittleLoad.Instance.Hide();
			ShowPlaneLv();
			UpgradeBar.Instance.success=true;
			UpgradeBar.Instance.tipName="tip12";
			UpgradeBar.Instance.Begin();
		});
	}

	/// <summary>
	/// Resets the selection, reloads the screen, then picks a guide. The upgrade guide plays dialog
	/// 19. The stage 1-8 guide plays dialog 45, but only if its flag is 1 and the last game result
	/// was mode 0 at stage 1-8.
	/// </summary>
	void OnEnable()
	{
		geniusIndex=-1;
		Init();
		if(showJinjieGuide)
		{
			Debug.Log ("---showJinjieGuide is true");
			if(dialogController==null)
			{
				dialogController=UIController.Instance.dialogController;
			}
			// Removing before adding prevents a second subscription if the handler is still
			// attached.
			dialogController.onFinish-=DialogFinish;
			dialogController.onFinish+=DialogFinish;
			PlayerData.Instance.dialogNo=19;
			dialogController.Play();
		}
		else
		{
			Debug.Log ("---showJinjieGuide is false");
			if(GateData.GetData("1-8").guideFlag==1 && FJSocket2.Instance.tempGameResult!=null &&FJSocket2.Instance.tempGameResult.gameMode==0
			   && FJSocket2.Instance.tempGameResult.bigId==1 && FJSocket2.Instance.tempGameResult.smallId==8)
			{
				if(dialogController==null)
				{
					dialogController=UIController.Instance.dialogController;
				}
				dialogController.onFinish-=DialogFinish;
				dialogController.onFinish+=DialogFinish;
				PlayerData.Instance.dialogNo=45;
				dialogController.Play();
			}
		}

		Invoke("ShowAni",0.1f);
	}

	private void ShowAni()
	{
	}

	/// <summary>
	/// Static, so the value outlives any one instance; ShowJinJiePanel clears it once the guided
	/// button is pressed.
	/// </summary>
	public static bool showJinjieGuide=false;

	/// <summary>
	/// Decides the next guide step when a dialog ends. In the upgrade guide it raises jinjieShowBn
	/// above the cover with its guide marker. In the stage 1-8 guide, dialog 45 highlights the
	/// reset button, and dialog 46 sets the flag to 2 locally and on the server, then unsubscribes.
	/// </summary>
	private void DialogFinish()
	{
		if(showJinjieGuide)
		{
			panel_cover.gameObject.SetActive(true);
			jinjieShowBn.transform.parent=panel_cover;
			jinjieShowBn.transform.FindChild("guide").gameObject.SetActive(true);
			ParentChange(jinjieShowBn.transform);
			dialogController.onFinish-=DialogFinish;
		}
		else if(GateData.GetData("1-8").guideFlag==1)
		{
			if(PlayerData.Instance.dialogNo==45)
			{
				panel_cover.gameObject.SetActive(true);
				resetBn.transform.parent=panel_cover;
				resetBn.transform.FindChild("guide").gameObject.SetActive(true);
				ParentChange(resetBn.transform);
			}
			else if(PlayerData.Instance.dialogNo==46)
			{
				GateData.GetData("1-8").guideFlag=2;
				FJSocket2.Instance.SendGateGuideFlag(1,8,2);
				dialogController.onFinish-=DialogFinish;
			}
		}
	}

	private void ClickCover()
	{
		Debug.Log ("--ClickCover");
		PlayerData.Instance.dialogNo=19;
		dialogController.Play();
	}

	void OnDisable()
	{
	}

	void OnDestroy()
	{
		_instance = null;
		dialogController.onFinish-=DialogFinish;
		UIEventListener.Get(jinjieShowBn).onClick-=ShowJinJiePanel;
		UIEventListener.Get(jinjieBn).onClick-=ClickJinJie;
		UIEventListener.Get(resetBn).onClick-=ResetGenius;
		FJSocket2.Instance.onPlaneUpgrade-=JinJieSuccess;
		FJSocket2.Instance.onResetGenius-=ResetGeniusSuccess;
		FJSocket2.Instance.onBuyResetSuccess-=BuyResetGeniusSuccess;
	}

	/// <summary>
	/// Works only during the upgrade guide: it returns the reset button to its parent, replays
	/// dialog 19, moves jinjieShowBn under the dialog controller with its marker shown, and stops
	/// listening for cover clicks.
	/// </summary>
	public void HideGrayCover()
	{
		if(showJinjieGuide)
		{
			resetBn.transform.parent=resetBnParent;
			resetBn.transform.FindChild("guide").gameObject.SetActive(false);
			ParentChange(resetBn.transform);
			panel_cover.gameObject.SetActive(false);

			PlayerData.Instance.dialogNo=19;
			dialogController.Play();

			jinjieShowBn.transform.parent=dialogController.transform;
			jinjieShowBn.transform.FindChild("guide").gameObject.SetActive(true);
			ParentChange(jinjieShowBn.transform);
			CoverController.Instance.onClickCover-=HideGrayCover;
			Debug.Log ("--HideGrayCover()");
		}
	}

	/// <summary>
	/// Opens the upgrade panel when the upgrade guide is running (this also sets guide 1-16's flag
	/// to 2 and sends it) or when that flag is already 2; otherwise it shows tip22. The item list
	/// and plane are set up only below level 4.
	/// </summary>
	private void ShowJinJiePanel(GameObject go)
	{
		if(showJinjieGuide)
		{
			showJinjieGuide=false;
			GateData.GetData("1-16").guideFlag=2;
			FJSocket2.Instance.SendGateGuideFlag(1,16,2);
			jinjieShowBn.transform.parent=resetBnParent;
			jinjieShowBn.transform.FindChild("guide").gameObject.SetActive(false);
			ParentChange(jinjieShowBn.transform);
			panel_cover.gameObject.SetActive(false);
			int lv=PlayerData.Instance.planeLevels[PlayerData.Instance.curPlane];
			if(lv<4)
			{
				jinjiePanel.SetActive(true);
				if(lv==0)
				{
					lv++;
				}
				// The requirement string holds comma-separated "id-count" pairs. For "12-3,15-1",
				// slot 0 shows HasItem(12) + "/3" with sprite "item12" and itemIds[0] = 12.
				string[] items=PlayerData.Instance.planeUpgradeItem[lv-1].Split(',');
				for(int i=0;i<items.Length;i++)
				{
					string[] pair=items[i].Split('-');
					uint id=uint.Parse(pair[0]);
					jinjieItems[i].text=PlayerData.Instance.HasItem(id)+"/"+pair[1];
					spriteItems[i].spriteName="item"+pair[0];
					itemIds[i]=uint.Parse(pair[0]);
				}
				// The display plane is spawned 0.6 seconds later; HideJinJiePanel cancels this if
				// the panel closes first.
				Invoke("ShowPlane",0.6f);
			}
			intro.text=intros[PlayerData.Instance.curPlane];
		}
		else if(GateData.GetData("1-16").guideFlag==2)
		{
			int lv=PlayerData.Instance.planeLevels[PlayerData.Instance.curPlane];
			if(lv<4)
			{
				jinjiePanel.SetActive(true);
				if(lv==0)
				{
					lv++;
				}
				string[] items=PlayerData.Instance.planeUpgradeItem[lv-1].Split(',');
				for(int i=0;i<items.Length;i++)
				{
					string[] pair=items[i].Split('-');
					uint id=uint.Parse(pair[0]);
					jinjieItems[i].text=PlayerData.Instance.HasItem(id)+"/"+pair[1];
					spriteItems[i].spriteName="item"+pair[0];
					itemIds[i]=uint.Parse(pair[0]);
				}
				Invoke("ShowPlane",0.6f);
			}
			intro.text=intros[PlayerData.Instance.curPlane];
		}
		else
		{
			TipController.Instance.Show("tip22");
		}
	}


	/// <summary>
	/// Each ShowItemN opens details for the item in slot N-1 of the last panel shown.
	/// </summary>
	public void ShowItem1()
	{
		UIController.Instance.ShowItem(itemIds[0]);
	}

	public void ShowItem2()
	{
		UIController.Instance.ShowItem(itemIds[1]);
	}
	
	public void ShowItem3()
	{
		UIController.Instance.ShowItem(itemIds[2]);
	}

	public void ShowItem4()
	{
		UIController.Instance.ShowItem(itemIds[3]);
	}

	/// <summary>
	/// If ShowPlane is still pending it is cancelled, so no plane was ever spawned; otherwise the
	/// spawned plane is despawned.
	/// </summary>
	public void HideJinJiePanel()
	{
		if(IsInvoking("ShowPlane"))
		{
			CancelInvoke("ShowPlane");
		}
		else
		{
			HidePlane(PlayerData.Instance.curPlane);
		}
		jinjiePanel.SetActive(false);
	}

	/// <summary>
	/// During the upgrade guide the reset button only moves the guide on. Otherwise it requests a
	/// reset, and during the stage 1-8 guide it also drops the cover and returns the button to
	/// resetBnParent.
	/// </summary>
	public void ResetGenius(GameObject go)
	{
		if(showJinjieGuide)
		{
			HideGrayCover();
		}
		else
		{
			confirmState=ConfirmState.ResetGenius;
			SendResetGenius();
			if(GateData.GetData("1-8").guideFlag==1)
			{
				panel_cover.gameObject.SetActive(false);
				resetBn.transform.parent=resetBnParent;
				resetBn.transform.FindChild("guide").gameObject.SetActive(false);
				ParentChange(resetBn.transform);
			}
		}
	}

	private void ParentChange(Transform obj)
	{
		UIController.Instance.ParentChange(obj);
	}

	/// <summary>
	/// Points hold at most 1. Adding is refused with tip34 when no points remain, silently when the
	/// point is already 1, and with tip39 when no prerequisite is met. Both popups' labels are
	/// updated, and only the add button of the visible popup is hidden.
	/// </summary>
	public void Adjust1()
	{
		if(remainPoint<=0)
		{
			TipController.Instance.Show("tip34");
			return;
		}

		if(allGenius[geniusIndex].pointNum>=1)
		{
			return;
		}
		if(!PreGeniusMax(geniusIndex))
		{
			TipController.Instance.Show("tip39");
			return;
		}
		allGenius[geniusIndex].UpdatePoint(allGenius[geniusIndex].pointNum+1);
		pNum.text=allGenius[geniusIndex].pointNum.ToString();
		pNum2.text=allGenius[geniusIndex].pointNum.ToString();
		remainPoint--;
		remainGenius.text=remainPoint.ToString();
		if(adjustButtons.gameObject.activeSelf)
		{
			if(allGenius[geniusIndex].pointNum==1)
			{
				addBn.SetActive(false);
			}
		}
		else
		{
			if(allGenius[geniusIndex].pointNum==1)
			{
				addBn2.SetActive(false);
			}
		}
	}

	/// <summary>
	/// preGenius[curPlane, index] lists prerequisite indices separated by commas. An entry of -1
	/// means the point has none, and the result is true as soon as any listed point is 1; for "3,4"
	/// either point 3 or point 4 is enough. The parameter hides the field of the same name.
	/// </summary>
	private bool PreGeniusMax(int geniusIndex)
	{
		Debug.Log (PlayerData.Instance.preGenius[0,0]+"---"+PlayerData.Instance.preGenius[0,1]);
		Debug.Log(PlayerData.Instance.curPlane+","+geniusIndex+" 前置天赋:"+PlayerData.Instance.preGenius[PlayerData.Instance.curPlane,geniusIndex]);
		string[] preIndexes=PlayerData.Instance.preGenius[PlayerData.Instance.curPlane,geniusIndex].Split(',');
		for(int i=0;i<preIndexes.Length;i++)
		{
			int preIndex=int.Parse(preIndexes[i]);
			if(preIndex==-1)
			{
				return true;
			}
			if(allGenius[preIndex].pointNum==1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A point can be lowered only while it is above GetUseGenius(geniusIndex) and at least 1. The
	/// refunded point goes back into remainPoint, and the add button of the visible popup is shown
	/// again.
	/// </summary>
	public void Adjust2()
	{
		if(allGenius[geniusIndex].pointNum<=PlayerData.Instance.GetUseGenius(geniusIndex) || allGenius[geniusIndex].pointNum<1)
		{
			return;
		}
		allGenius[geniusIndex].UpdatePoint(allGenius[geniusIndex].pointNum-1);
		remainPoint++;
		if(adjustButtons.gameObject.activeSelf)
		{
			addBn.SetActive(true);
		}
		else
		{
			addBn2.SetActive(true);
		}
		remainGenius.text=remainPoint.ToString();
		pNum.text=allGenius[geniusIndex].pointNum.ToString();
		pNum2.text=allGenius[geniusIndex].pointNum.ToString();
	}

	/// <summary>
	/// Sends only points that are 1 here but not yet 1 in planeGenius, using one-based plane and
	/// point ids. Each one is marked saved, and the plane's remaining points are set to
	/// remainPoint.
	/// </summary>
	private void SaveUseGenius()
	{
		for(int i=0;i<allGenius.Length;i++)
		{
			Debug.Log(allGenius[i].pointNum+",has "+PlayerData.Instance.planeGenius[PlayerData.Instance.curPlane,i]);
			if(allGenius[i].pointNum==1 && PlayerData.Instance.planeGenius[PlayerData.Instance.curPlane,i]!=1)
			{
				FJSocket2.Instance.SendSetGenius((ushort)(PlayerData.Instance.curPlane+1),(ushort)(i+1));
				PlayerData.Instance.planeGenius[PlayerData.Instance.curPlane,i]=1;
				PlayerData.Instance.remainGenius[PlayerData.Instance.curPlane]=remainPoint;
			}
		}
	}
	
	/// <summary>
	/// With no resets left it opens the buy dialog, showing a price of 100 for VIP level 7 or
	/// higher and 150 otherwise, the same rule BuyResetCount charges by.
	/// </summary>
	private void SendResetGenius()
	{
		if(PlayerData.Instance.resetGeniusCount>0)
		{
			FJSocket2.Instance.SendResetGenius((ushort)(PlayerData.Instance.curPlane+1));
		}
		else
		{
			buyResetCountDialog.gameObject.SetActive(true);
			if(PlayerData.Instance.playerVipLevel>=7)
			{
				vipPrice.text="100";
			}
			else
			{
				vipPrice.text="150";
			}
		}
	}

	/// <summary>
	/// Updates PlayerData before Init, because Init reads the reset count, the remaining points
	/// (set to 3) and the cleared point values from there. During the stage 1-8 guide it plays
	/// dialog 46, which DialogFinish uses to end that guide.
	/// </summary>
	private void ResetGeniusSuccess()
	{
		Loom.QueueOnMainThread(() =>
		{
			PlayerData.Instance.resetGeniusCount--;
			PlayerData.Instance.remainGenius[PlayerData.Instance.curPlane]=3;
			PlayerData.Instance.ResetUseGenius();
			Init();
			TipController.Instance.Show("tip20");
			Debug.Log("ResetGeniusSuccess:"+GateData.GetData("1-8").guideFlag);
			if(GateData.GetData("1-8").guideFlag==1)
			{
				PlayerData.Instance.dialogNo=46;
				dialogController.Play();
				panel_cover.gameObject.SetActive(false);
				resetBn.transform.parent=resetBnParent;
				resetBn.transform.FindChild("guide").gameObject.SetActive(false);
				ParentChange(resetBn.transform);
			}
		});
	}

	/// <summary>
	/// Refreshes only the label; the count itself is read from PlayerData.
	/// </summary>
	private void BuyResetGeniusSuccess()
	{
		Loom.QueueOnMainThread(() =>
		{
			resetCount.text=PlayerData.Instance.resetGeniusCount.ToString();
		});
	}

	/// <summary>
	/// Checks gems against the price before sending the purchase; no gems are deducted here.
	/// </summary>
	public void BuyResetCount()
	{
		int price=150;
		if(PlayerData.Instance.playerVipLevel>=7)
		{
			price=100;
		}
		if(PlayerData.Instance.gem>=price)
		{
			FJSocket2.Instance.SendBuyResetCount();
			buyResetCountDialog.gameObject.SetActive(false);
		}
		else
		{
			TipController.Instance.ShowBuy2();
		}
	}

	/// <summary>
	/// For MaxLv below level 21, 500 gems set level 21 directly and refresh the screen. For
	/// SaveGenius the points are sent and both popups close; ResetGenius does nothing here.
	/// </summary>
	public void ConfirmYes()
	{
		switch(confirmState)
		{
		case ConfirmState.MaxLv:
			if(PlayerData.Instance.GetLevel()<21)
			{
				if(PlayerData.Instance.gem>=500)
				{
					PlayerData.Instance.gem-=500;
					PlayerData.Instance.SetLevel(21);
					Init();
				}
				else
				{

				}
			}
			else
			{

			}
			break;

		case ConfirmState.ResetGenius:
			break;

		case ConfirmState.SaveGenius:
			SaveUseGenius();
			adjustButtons.gameObject.SetActive(false);
			adjustButtons2.gameObject.SetActive(false);
			break;
			
		default:
			break;
		}
	}

		
	/// <summary>
	/// For MaxLv below level 21, 22500 money buys one level. For SaveGenius both popups close
	/// without sending anything, and the unsaved points stay on the point objects until Init
	/// reloads them.
	/// </summary>
	public void ConfirmNo()
	{
		switch(confirmState)
		{
		case ConfirmState.MaxLv:
			if(PlayerData.Instance.GetLevel()<21)
			{
				if(PlayerData.Instance.money>=22500)
				{
					PlayerData.Instance.money-=22500;
					PlayerData.Instance.SetLevel(PlayerData.Instance.GetLevel()+1);
					Init();
				}
				else
				{

				}
			}
			else
			{

			}
			break;
			
		case ConfirmState.ResetGenius:
			break;
			
		case ConfirmState.SaveGenius:
			adjustButtons.gameObject.SetActive(false);
			adjustButtons2.gameObject.SetActive(false);
			break;
			
		default:
			break;
		}
	}

		/// <summary>
		/// Trades 250 gems for 198000 money, changing PlayerData locally only; with too few gems
		/// nothing happens.
		/// </summary>
		public void BuyMoney()
		{
			if(PlayerData.Instance.gem>=250)
			{
				PlayerData.Instance.gem-=250;
				PlayerData.Instance.money+=198000;
			}
			else
			{

			}
		}

	public void BuyGem()
	{
		BillingResult.Instance.payCode="PAY_CODE_PLACEHOLDER";
		BillingResult.Instance.SendReOrder();
	}

	/// <summary>
	/// Only records the state, and only below level 21; ConfirmYes and ConfirmNo do the actual
	/// change.
	/// </summary>
	public void MaxLv()
	{
		if(PlayerData.Instance.GetLevel()<21)
		{
			confirmState=ConfirmState.MaxLv;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Escape works the same as the back button, so unsaved points are sent there too.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Back();
		}
	}
	
	/// <summary>
	/// Saves before leaving so points added on this screen reach the server, then closes both
	/// popups and goes to the ZHANSHU view.
	/// </summary>
	public void Back()
	{
		SaveUseGenius();
		adjustButtons.gameObject.SetActive(false);
		adjustButtons2.gameObject.SetActive(false);
		UIController.Instance.GotoView(ViewID.ZHANSHU);
	}

	/// <summary>
	/// While guideNo is 11 a click only advances the guide. Otherwise it picks a popup by column:
	/// for planes 1 and 2, points 2, 5 and 8 use the second popup; for the other planes, points 1,
	/// 4 and 7 do.
	/// </summary>
	public void ClickGenius(int index,Transform trans)
	{
		if(PlayerData.Instance.guideNo==11)
		{
			HideGrayCover();
			return;
		}
		Debug.Log("PlayerData.Instance.curPlane:"+PlayerData.Instance.curPlane+",index:"+index);
		if(PlayerData.Instance.curPlane==1 || PlayerData.Instance.curPlane==2)
		{
			if(index==2 || index == 5 || index == 8)
			{
				// Hiding the other popup matters because Adjust1 and Adjust2 check
				// adjustButtons.activeSelf to decide which add button to toggle.
				adjustButtons.gameObject.SetActive(false);
				// The popup is parented to the clicked point and placed at its local origin, so it
				// sits on that point.
				adjustButtons2.parent=trans;
				adjustButtons2.localPosition=Vector3.zero;
				adjustButtons2.gameObject.SetActive(true);
				name2.text=geniusName[PlayerData.Instance.curPlane][index];
				sp2.spriteName=allGenius[index].sp.spriteName;
				int lv=allGenius[index].pointNum;
				if(lv==1)
				{
					addBn2.SetActive(false);
				}
				else
				{
					addBn2.SetActive(true);
				}
				pNum2.text=lv.ToString();
				// "cur" in the description is replaced by the current value, so a point at 0 shows
				// "0" there.
				description2.text=geniusDes[PlayerData.Instance.curPlane][index].Replace("cur",lv.ToString());
				// Stored last, and later read by Adjust1 and Adjust2.
				geniusIndex=index;
			}
			else
			{
				adjustButtons2.gameObject.SetActive(false);
				adjustButtons.parent=trans;
				adjustButtons.localPosition=Vector3.zero;
				adjustButtons.gameObject.SetActive(true);
				name.text=geniusName[PlayerData.Instance.curPlane][index];
				sp.spriteName=allGenius[index].sp.spriteName;
				int lv=allGenius[index].pointNum;
				if(lv==1)
				{
					addBn.SetActive(false);
				}
				else
				{
					addBn.SetActive(true);
				}
				pNum.text=lv.ToString();
				description.text=geniusDes[PlayerData.Instance.curPlane][index].Replace("cur",lv.ToString());
				geniusIndex=index;
			}
		}
		else
		{
			// Same popup setup as above, with the second popup serving columns 1, 4 and 7 for the
			// remaining planes.
			if(index==1 || index == 4 || index == 7)
			{
				adjustButtons.gameObject.SetActive(false);
				adjustButtons2.parent=trans;
				adjustButtons2.localPosition=Vector3.zero;
				adjustButtons2.gameObject.SetActive(true);
				name2.text=geniusName[PlayerData.Instance.curPlane][index];
				sp2.spriteName=allGenius[index].sp.spriteName;
				int lv=allGenius[index].pointNum;
				if(lv==1)
				{
					addBn2.SetActive(false);
				}
				else
				{
					addBn2.SetActive(true);
				}
				pNum2.text=lv.ToString();
				description2.text=geniusDes[PlayerData.Instance.curPlane][index].Replace("cur",lv.ToString());
				geniusIndex=index;
			}
			else
			{
				adjustButtons2.gameObject.SetActive(false);
				adjustButtons.parent=trans;
				adjustButtons.localPosition=Vector3.zero;
				adjustButtons.gameObject.SetActive(true);
				name.text=geniusName[PlayerData.Instance.curPlane][index];
				sp.spriteName=allGenius[index].sp.spriteName;
				int lv=allGenius[index].pointNum;
				if(lv==1)
				{
					addBn.SetActive(false);
				}
				else
				{
					addBn.SetActive(true);
				}
				pNum.text=lv.ToString();
				description.text=geniusDes[PlayerData.Instance.curPlane][index].Replace("cur",lv.ToString());
				geniusIndex=index;
			}
		}
	}
}
