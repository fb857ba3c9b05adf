/*
 * Runs a Unity NGUI ready screen shown before a battle. It staggers the panel's pieces into view
 * and shows one pooled menu plane at a time, which the player pages through with arrows or a
 * horizontal drag. The player can also pick an assistant, buy items, planes or currency packs, and
 * then start. Shared state lives in PlayerData.Instance (curPlane, useDaoju, assistant, money,
 * gem), and FJSocket2 replies are moved to the main thread through Loom before they touch objects.
 * OnEnable rebuilds the screen on every showing and OnDisable undoes its per-showing hooks and
 * despawns the shown plane, so the two must stay paired. On a player's first visit in each battle
 * mode, a chain of tutorial tips runs through DialogFinish, ClickGuideTip and ClickCover.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// Singleton-style screen controller. Instance is set in Awake and cleared in OnDestroy, so other
/// code sees null once this object is gone.
/// </summary>
public class ReadyController : MonoBehaviour
{
	public GameObject bg;
	public GameObject upbg;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject middleLine;
	public GameObject bord1;
	public GameObject bord2;
	public GameObject bord3;
	public GameObject bord4;
	public GameObject choose1;
	public GameObject choose2;
	public GameObject choose3;
	public GameObject choose4;
	public GameObject bottomLine1;
	public GameObject bottomLine2;
	public GameObject backBn;
	public GameObject goBn;
	public UISprite startBn;
	public UILabel shiwanLabel;

	public GameObject daoju1;
	public GameObject daoju2;
	public GameObject daoju3;
	public GameObject daoju4;
	public BoxCollider leftScrollCollider;
	public BoxCollider rightScrollCollider;



	//道具价格
	private float[] djPosX = {-4f,70f,144f,218f};
	/// <summary>
	/// Item prices. Entries 0 to 2 are rebuilt in Awake from the player level and checked against
	/// money in Daoju. Entry 3 starts at 35, is checked against gem, and doubles as the marker
	/// OnEnable uses to apply the discount only once.
	/// </summary>
	private int[] djPrices = {5000,5000,15000,35};
	/**********/
	public BuyConfirm buyConfirm;
	
	/// <summary>
	/// Start button mode set by ChangePlane: 0 means the plane is owned, 1 means trial plays remain
	/// (GoGame spends one), and 3 means it must be bought (GoGame opens the purchase instead of
	/// starting).
	/// </summary>
	private int planeState = 0;
	/// <summary>
	/// Remaining trial plays for the current plane, read from GetCanGameCount and shown on
	/// shiwanLabel.
	/// </summary>
	private int shiwanCount = 0;
		
	/// <summary>
	/// Prefab names in the "Planes" pool, indexed by curPlane. There are six of them, matching the
	/// six slots of planesTrans.
	/// </summary>
	private string[] playerNames = {"Player_Wind(Menu)","Player_Light(Menu)","Player_Knife(Menu)","Player_Star(Menu)","Player_Shadow(Menu)","Player_Ghost(Menu)"};
	
	/// <summary>
	/// A shown plane rests at cachedPos. leftPos and rightPos are the off-centre ends of its slide
	/// in or out.
	/// </summary>
	private Vector3 cachedPos = new Vector3(0f,17f,0f);
	private Vector3 leftPos = new Vector3(-60f,17f,0f);
	private Vector3 rightPos = new Vector3(60f,17f,0f);
	/// <summary>
	/// Spawn point for the enemy that appears only beside plane index 2.
	/// </summary>
	private Vector3 enemyPos = new Vector3(-8f,44f,0f);
	private string enmeyType1Name = "EnemyType1(Menu)";
	
	private PathologicalGames.SpawnPool playerPool;
	private Transform enemyTrans;
	/// <summary>
	/// Last spawned transform for each plane index. A slot keeps its reference after despawn, which
	/// is why every use checks IsSpawned first.
	/// </summary>
	private Transform[] planesTrans = new Transform[6];
	
	public static ReadyController Instance;
	
	/// <summary>
	/// rmb and index are set from outside and read by BuyYes. index picks one of four currency
	/// packs, and rmb routes the purchase through billing instead of gems.
	/// </summary>
	[HideInInspector]
	public bool rmb = false;
	[HideInInspector]
	public int index = 0;

	//* 助手
	public DragPan dragPan;
	/// <summary>
	/// One head sprite per dragPan slot, filled by ShowAssistant in the order the assistant
	/// dictionary enumerates.
	/// </summary>
	public UISprite[] assistantHeads;
	public UILabel[] priceLabels;
	public UISprite nameSp;
	//* 


	//小贴士
	private TweenAlpha tipTweenAlpha;
	private UISprite tipTitle;
	private UISprite tipContent;

	public UISprite flagSprite;
	
	/// <summary>
	/// The four item buttons. Press1 to Press4 raise the matching sprite's depth, and entry 3 is
	/// greyed and disabled in battle mode 0.
	/// </summary>
	public UISprite[] chooseDaojuSp;

	public GameObject planeDrag;

	/// <summary>
	/// Stays false until the delayed ShowPlane runs. LeftPlane and RightPlane ignore input until
	/// then, so paging cannot start before a plane exists.
	/// </summary>
	private bool hasShowPlane = false;
	/// <summary>
	/// Direction of the last page turn. With true, the incoming plane enters from leftPos and the
	/// outgoing one leaves toward rightPos, so both move the same way.
	/// </summary>
	private bool turnLeft = false;
		
	/// <summary>
	/// Runs once per object. It hooks the battle-begin reply and dragPan's selection callback, and
	/// it sets up prices that OnEnable later adjusts. The handler is added to onSetTargetFinish
	/// only when nothing is subscribed yet.
	/// </summary>
	void Awake()
	{
		Instance = this;
		playerPool = PathologicalGames.PoolManager.Pools["Planes"];

		FJSocket2.Instance.onGQBattleBegin += GQBegin;

		if(dragPan.onSetTargetFinish == null)
			dragPan.onSetTargetFinish += OnSetTargetFinish;

		int playerLv = PlayerData.Instance.playerLevel;
		// All three prices share the base playerLv² + 120·playerLv + 40. At level 10 that is 100 +
		// 1200 + 40 = 1340, giving 335, 335 and 2680 after truncation to int.
		djPrices[0] = (int)(0.25f *(playerLv*playerLv+120*playerLv+40));
		djPrices[1] = (int)(0.25f *(playerLv*playerLv+120*playerLv+40));
		djPrices[2] = (int)(2* (playerLv*playerLv+120*playerLv+40));
		// Labels are filled from djPrices by position, so priceLabels can hold at most four
		// entries before indexing throws.
		for(int i=0;i<priceLabels.Length;i++)
		{
			priceLabels[i].text = djPrices[i].ToString();
		}
		// Tip widgets and the grey cover are owned by UIController and shared with other screens;
		// they are only borrowed here.
		tipTweenAlpha = UIController.Instance.tipTweenAlpha;
		tipTitle = UIController.Instance.tipTitle;
		tipContent = UIController.Instance.tipContent;
		grayCover = UIController.Instance.grayCover;

	}

	//首次新手教程
	private DialogController dialogController;
	/// <summary>
	/// Called when the intro dialog ends and picks the tutorial branch. It unsubscribes itself so
	/// later dialogs do not restart the chain. In mode 0, tip1 appears over grayCover and waits for
	/// ClickGuideTip. Otherwise tip4 appears on the cover layer and ClickCover drives the remaining
	/// steps.
	/// </summary>
	private void DialogFinish()
	{
		if(PlayerData.Instance.battleMode == 0 && PlayerData.Instance.firstGateReady == 0)
		{
			dialogController.onFinish -= DialogFinish;
			grayCover.SetActive(true);
			tip1.SetActive(true);
			// Each time the tutorial moves an element to a new parent, it calls
			// UIController.Instance.ParentChange on that transform straight away. The same pairing
			// repeats throughout this code.
			tip1.transform.parent = grayCover.transform;
			UIController.Instance.ParentChange(tip1.transform);
		}
		else if(PlayerData.Instance.battleMode != 0 && PlayerData.Instance.firstYQXLReady == 0)
		{
			dialogController.onFinish -= DialogFinish;
			tip4.SetActive(true);
			tip4.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(tip4.transform);
			CoverController.Instance.onClickCover += ClickCover;
			CoverController.Instance.gameObject.SetActive(true);
		}
	}
	public GameObject tip1;
	/// <summary>
	/// Second step of the mode 0 tutorial, acting only while tip1 is visible. It swaps tip1 for
	/// tip2, lifts selectPan and enemyFlag onto the cover layer with two arrows, then activates the
	/// cover and hooks ClickCover for later taps.
	/// </summary>
	public void ClickGuideTip()
	{
		if(tip1.activeSelf)
		{
			tip1.SetActive(false);
			grayCover.SetActive(false);
			tip2.SetActive(true);
			tip2.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(tip2.transform);
			CoverController.Instance.onClickCover += ClickCover;

			selectPan.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(selectPan.transform);
			enemyFlag.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(enemyFlag.transform);
			arrow1.SetActive(true);
			arrow2.SetActive(true);
			CoverController.Instance.gameObject.SetActive(true);
		}
	}

	public GameObject tip2;
	public GameObject tip3;
	public GameObject tip4;
	public GameObject tip5;
	public GameObject tip6;
	public GameObject selectPan;
	public GameObject enemyFlag;
	public GameObject selectDj;
	public Transform panParent;
	public Transform djParent;
	public GameObject arrow1;
	public GameObject arrow2;
	public GameObject arrow3;
	private GameObject grayCover;
	/// <summary>
	/// Advances the tutorial on each cover tap, checking tip2, tip3, tip4 and tip5 in that order,
	/// so one tap moves only one step. The mode 0 chain runs tip2, tip3, then end. The other mode
	/// runs tip4, tip5, then tip6, which GoGame closes.
	/// </summary>
	private void ClickCover()
	{
		if(tip2.activeSelf)
		{
			arrow1.SetActive(false);
			arrow2.SetActive(false);
			// selectPan and enemyFlag go back under panParent, which holds them outside the
			// tutorial.
			selectPan.transform.parent = panParent;
			UIController.Instance.ParentChange(selectPan.transform);
			enemyFlag.transform.parent = panParent;
			UIController.Instance.ParentChange(enemyFlag.transform);

			tip3.SetActive(true);
			tip3.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(tip3.transform);
			arrow3.SetActive(true);
			selectDj.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(selectDj.transform);
			tip2.transform.parent = transform;
			UIController.Instance.ParentChange(tip2.transform);
			tip2.SetActive(false);
		}
		else if(tip3.activeSelf)
		{
			selectDj.transform.parent = djParent;
			UIController.Instance.ParentChange(selectDj.transform);
			arrow3.SetActive(false);
			tip3.transform.parent = transform;
			UIController.Instance.ParentChange(tip3.transform);
			tip3.SetActive(false);
			// Last mode 0 step: the handler and the cover are removed together so later taps do
			// nothing.
			CoverController.Instance.onClickCover -= ClickCover;
			CoverController.Instance.gameObject.SetActive(false);

			
			// The flag is stored locally and sent to the server so this tutorial is skipped on
			// later visits.
			if(PlayerData.Instance.battleMode == 0 && PlayerData.Instance.firstGateReady == 0)
			{
				PlayerData.Instance.firstGateReady = 1;
				FJSocket2.Instance.SendSetFirstView((int)FirstViewId.FirstGateReady,PlayerData.Instance.firstGateReady);
			}
		}
		else if(tip4.activeSelf)
		{
			tip4.SetActive(false);
			tip4.transform.parent = transform;
			UIController.Instance.ParentChange(tip4.transform);
			tip5.SetActive(true);
			tip5.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(tip5.transform);
		}
		else if(tip5.activeSelf)
		{
			tip5.SetActive(false);
			tip5.transform.parent = transform;
			UIController.Instance.ParentChange(tip5.transform);
			tip6.SetActive(true);
			tip6.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(tip6.transform);
			// goBn is raised onto the cover with its "guide" child shown. GoGame moves it back
			// under djParent and hides the guide.
			goBn.transform.parent = CoverController.Instance.transform;
			UIController.Instance.ParentChange(goBn.transform);
			goBn.transform.FindChild("guide").gameObject.SetActive(true);
		}
	}
	void Start()
	{
		// These hooks live for the whole object lifetime and are removed in OnDestroy, unlike the
		// per-showing ones added in OnEnable.
		UIEventListener.Get (planeDrag).onPress += PlanePress;
		UIEventListener.Get (planeDrag).onDrag += PlaneDrag;

		FJSocket2.Instance.onBuyPlane += BuyPlaneSuccess;
	}
	void Update()
	{
		// The Escape key (the Android back button in Unity) leaves the screen the same way the
		// back button does.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Back();
		}
		
	}
	/// <summary>
	/// Removes every hook added in Awake and Start; the per-showing hooks are already gone via
	/// OnDisable.
	/// </summary>
	void OnDestroy()
	{
		TouchControl.DeleteEvent();

		Instance = null;
		FJSocket2.Instance.onGQBattleBegin -= GQBegin;
		dragPan.onSetTargetFinish -= OnSetTargetFinish;
		UIEventListener.Get (planeDrag).onPress -= PlanePress;
		UIEventListener.Get (planeDrag).onDrag -= PlaneDrag;
		FJSocket2.Instance.onBuyPlane -= BuyPlaneSuccess;
	}
	/// <summary>
	/// Rebuilds the screen on each showing, in this order: prices, per-showing events, enemy flag,
	/// tutorial, item slots, assistant, intro animation. ShowAni runs last because it hides and
	/// re-reveals the widgets set up above.
	/// </summary>
	void OnEnable()
	{
		// The check on entry 3 still being 35 applies the 25% cut only once: after it, entry 3 is
		// (int)(35·0.75) = 26 and later showings skip the loop. At level 10, 335 becomes 251 and
		// 2680 becomes 2010.
		if(PlayerData.Instance.playerVipLevel >= 3 && djPrices[3] == 35)
		{
			for(int i=0;i<djPrices.Length;i++)
			{
				djPrices[i] = (int)(djPrices[i] * 0.75f);
			}
		}
		// Runs after the discount, so at this level entry 3 becomes 0. Since that is no longer 35,
		// the discount is not applied again.
		if(PlayerData.Instance.playerVipLevel >= 9)
		{
			djPrices[3] = 0;
		}


		UpdateMoney();
		// Subscribed here and removed in OnDisable, so exactly one subscription exists while the
		// screen is active.
		buyConfirm.onBuyYes += BuyPlaneOk;
		FJSocket2.Instance.onBuyDaoju += BuyDaojuSucess;

		// Random.Range with int bounds excludes the maximum, so modes other than 0 get a flag from
		// 1 to 6. Mode 0 keeps the stored flag.
		if(PlayerData.Instance.battleMode != 0)
		{
			PlayerData.Instance.enemyFlag = Random.Range(1,7);
		}
		// flagNames is read at enemyFlag - 1, so enemyFlag must lie in 1 to 6.
		flagSprite.spriteName = flagNames[PlayerData.Instance.enemyFlag - 1];
		flagSprite.MakePixelPerfect();
		// The two tutorial conditions exclude each other by battle mode. Each sets a dialog
		// number, plays it, and leaves DialogFinish to continue.
		if(PlayerData.Instance.battleMode == 0 && PlayerData.Instance.firstGateReady == 0)
		{
			if(dialogController == null)
			{
				dialogController = UIController.Instance.dialogController;
			}
			dialogController.onFinish += DialogFinish;
			PlayerData.Instance.dialogNo = 29;
			dialogController.Play();
		}
		if(PlayerData.Instance.battleMode != 0 && PlayerData.Instance.firstYQXLReady == 0)
		{
			if(dialogController == null)
			{
				dialogController = UIController.Instance.dialogController;
			}
			dialogController.onFinish += DialogFinish;
			PlayerData.Instance.dialogNo = 53;
			dialogController.Play();
		}

		// Item 4 is greyed and unclickable in mode 0. Daoju also refuses it in that mode.
		if(PlayerData.Instance.battleMode == 0)
		{
			chooseDaojuSp[3].GetComponentInParent<BoxCollider>().enabled = false;
			chooseDaojuSp[3].color = Color.gray;
		}
		else
		{
			chooseDaojuSp[3].GetComponentInParent<BoxCollider>().enabled = true;
			chooseDaojuSp[3].color = Color.white;
		}
		// A toBuyCode of 1 asks this screen to open the purchase dialog for toBuyPlane on arrival.
		// It is cleared first so the request fires once.
		if(PlayerData.Instance.toBuyCode == 1)
		{
			PlayerData.Instance.toBuyCode = 0;
			PlayerData.Instance.curPlane = (PlayerData.Instance.toBuyPlane);
			ShowBuyPlane();
		}

		Debug.Log("PlayerData.Instance.useDaoju.count:" + PlayerData.Instance.useDaoju.Count);
		// Item ids 1 to 11 all share the daoju1 icon, so it is shown if any of them is in
		// useDaoju. The loop breaks on the first hit, and with no hit the last iteration leaves it
		// hidden. Ids 12, 13 and 14 map to daoju2 to daoju4.
		for(int i=0;i<11;i++)
		{
			if(PlayerData.Instance.useDaoju.Contains(i+1))
			{
				daoju1.SetActive(true);
				break;
			}
			else
			{
				daoju1.SetActive(false);
			}
		}
		if(PlayerData.Instance.useDaoju.Contains(12))
			daoju2.SetActive(true);
		else
			daoju2.SetActive(false);
		if(PlayerData.Instance.useDaoju.Contains(13))
			daoju3.SetActive(true);
		else
			daoju3.SetActive(false);
		if(PlayerData.Instance.useDaoju.Contains(14))
			daoju4.SetActive(true);
		else
			daoju4.SetActive(false);



		// The enemy collider is switched on only while this screen is active; OnDisable turns it
		// off again.
		UIController.Instance.enemyCollider.SetActive(true);
		Player.autoShoot = true;
		ShowAssistant();

		ShowAni();
	}
	
	/// <summary>
	/// Hides every panel part, then reveals them with coroutines on growing delays. The timeline
	/// runs: bg 0.1, upbg 0.2, arrows 0.3, middleLine 0.4, bord1 to bord4 at 0.5 to 0.65. Next come
	/// bottomLine1 0.6, choose1 to choose4 at 0.7 to 0.85, bottomLine2 0.8, goBn 0.9, backBn 1.0,
	/// then name and plane 1.1, enemyFlag 1.2 and dragPan 1.3 and 1.4.
	/// </summary>
	void ShowAni()
	{
		bg.SetActive(false);
		upbg.SetActive(false);
		leftArrow.SetActive(false);
		rightArrow.SetActive(false);
		middleLine.SetActive(false);
		bord1.SetActive(false);
		bord2.SetActive(false);
		bord3.SetActive(false);
		bord4.SetActive(false);
		choose1.SetActive(false);
		choose2.SetActive(false);
		choose3.SetActive(false);
		choose4.SetActive(false);
		bottomLine1.SetActive(false);
		bottomLine2.SetActive(false);
		backBn.SetActive(false);
		goBn.SetActive(false);
		nameSp.gameObject.SetActive(false);
		dragPan.gameObject.SetActive(false);
		enemyFlag.SetActive(false);
		
		// TurnupOneByOne on dragPan is reset while dragPan is inactive, before it is shown again.
		dragPan.GetComponent<TurnupOneByOne>().Reset();
		
		float delay = 0.1f;
		StartCoroutine(ShowItem(bg,delay));
		
		delay += 0.1f;
		StartCoroutine(ShowScaleItem(upbg,delay));
		StartCoroutine(ShowFadeItem(upbg,delay));
		
		delay += 0.1f;
		StartCoroutine(ShowScaleItem(leftArrow,delay));
		StartCoroutine(ShowScaleItem(rightArrow,delay));

		delay += 0.1f;
		StartCoroutine(ShowScaleItem(middleLine,delay));
		delay += 0.1f;

		float delay2 = delay +0.1f;
		StartCoroutine(ShowScaleItem(bord1,delay));
		delay += 0.05f;
		StartCoroutine(ShowScaleItem(bord2,delay));
		delay += 0.05f;
		StartCoroutine(ShowScaleItem(bord3,delay));
		delay += 0.05f;
		StartCoroutine(ShowScaleItem(bord4,delay));
		delay += 0.05f;

		StartCoroutine(ShowScaleItem(bottomLine1,delay2));
		delay2 += 0.1f;


		float delay3 = delay2+0.1f;
		StartCoroutine(ShowScaleItem(choose1,delay2));
		delay2 += 0.05f;
		StartCoroutine(ShowScaleItem(choose2,delay2));
		delay2 += 0.05f;
		StartCoroutine(ShowScaleItem(choose3,delay2));
		delay2 += 0.05f;
		StartCoroutine(ShowScaleItem(choose4,delay2));
		delay2 += 0.05f;
		
		StartCoroutine(ShowScaleItem(bottomLine2,delay3));
		delay3 += 0.1f;
		
		StartCoroutine(ShowScaleItem(goBn,delay3));
		delay3 += 0.1f;
		
		StartCoroutine(ShowScaleItem(backBn,delay3));
		delay3 += 0.1f;
	
		StartCoroutine(ShowItem(nameSp.gameObject, delay3));
		// Invoke goes by method name. OnDisable cancels it so a plane is not spawned after the
		// screen is left.
		Invoke("ShowPlane",delay3);
		delay3 += 0.1f;
		StartCoroutine(ShowItem(enemyFlag, delay3));
		delay3 += 0.1f;
		StartCoroutine(ShowItem(dragPan.gameObject,delay3));
		delay3 += 0.1f;
		StartCoroutine(ShowOneByOneItem(dragPan.gameObject,delay3));
	}
	IEnumerator ShowItem(GameObject obj, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(true);
	}
	/// <summary>
	/// Activates the object, then replays its TweenScale from the start toward Vector3.one. An
	/// object without a TweenScale simply appears.
	/// </summary>
	IEnumerator ShowScaleItem(GameObject obj, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(true);
		TweenScale ts = obj.GetComponent<TweenScale>();
		if(ts != null)
		{
			ts.ResetToBeginning();
			ts.to = Vector3.one;
			ts.Play(true);
		}
	}
	/// <summary>
	/// upbg gets both this fade and a scale at the same delay.
	/// </summary>
	IEnumerator ShowFadeItem(GameObject obj, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(true);
		TweenAlpha ta = obj.GetComponent<TweenAlpha>();
		if(ta != null)
		{
			ta.ResetToBeginning();
			ta.Play(true);
		}
	}
	/// <summary>
	/// Activates the object after the wait, the same as ShowItem.
	/// </summary>
	IEnumerator ShowOneByOneItem(GameObject obj, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(true);
	}
	/// <summary>
	/// Reverses OnEnable. It clears hasShowPlane, cancels a pending ShowPlane, removes the shown
	/// plane and per-showing hooks, and hides the shared tip.
	/// </summary>
	void OnDisable()
	{
		if(UIController.Instance.enemyCollider != null)
		{
			UIController.Instance.enemyCollider.SetActive(false);
		}
		hasShowPlane = false;
		CancelInvoke("ShowPlane");
		// HidePlane first despawns any earlier outgoing plane and starts a slide. DisableHidePlane
		// then despawns the current one at once and resets lastIndex to -1.
		HidePlane(PlayerData.Instance.curPlane);
		DisableHidePlane();
		buyConfirm.onBuyYes -= BuyPlaneOk;
		FJSocket2.Instance.onBuyDaoju -= BuyDaojuSucess;
		if(tipTweenAlpha != null)
			tipTweenAlpha.gameObject.SetActive(false);
		Debug.Log("PlayerData.Instance.useDaoju.count:" + PlayerData.Instance.useDaoju.Count);
	}
	
	/************************************************************/
	//助手
	private int[] ids = {-1,-1,-1,-1,-1,-1,-1,-1};
	/// <summary>
	/// Read at key - 1, so assistant keys must lie in 1 to 8.
	/// </summary>
	private string[] assistantHeadNames = {"ah1","ah2","ah3","ah4","ah5","ah6","ah7","ah8"};
	/// <summary>
	/// Clears all heads, then fills slots in dictionary order while ids records the key for each
	/// slot. It then points dragPan at the slot holding the current assistant. With no assistant
	/// chosen (0), curIndex stays 0, so the first listed one is selected and sent to the server.
	/// </summary>
	private void ShowAssistant()
	{
		for(int i=0; i<assistantHeads.Length; i++)
		{ 
			assistantHeads[i].spriteName=string.Empty;
		}
		// This local index hides the public index field; the field used by BuyYes is not touched
		// here.
		int index = 0; 
		int curIndex = 0;
		foreach(ushort key in PlayerData.Instance.assistantList.Keys) 
		{  
			Debug.Log("assistant ids[" + index + "]:" + key);
			assistantHeads[index].spriteName = assistantHeadNames[key - 1];
			ids[index] = key;
			if(key == PlayerData.Instance.assistant)
				curIndex = index;
			index ++; 
		}
		Debug.Log("cur id:" + PlayerData.Instance.assistant);
		
		if(PlayerData.Instance.assistantList.Count > 0)
		{
			if(PlayerData.Instance.assistant == 0)
			{
				dragPan.SetTarget(curIndex);
				int key = ids[curIndex];
				FJSocket2.Instance.SendSetAssistant((ushort)key);
				PlayerData.Instance.assistant = (ushort)key;
			}
			else
			{
				dragPan.SetTarget(curIndex);
			}
		}
	}
	/// <summary>
	/// Called by dragPan when a slot is settled. An owned key is selected and sent to the server.
	/// Otherwise both directions are searched, wrapping over eight slots, for the nearest owned
	/// slot, and a tie goes right. The searches end because the list is non-empty and ShowAssistant
	/// put its keys into ids.
	/// </summary>
	private void OnSetTargetFinish(int targetIndex)
	{
		int targetKey = ids[targetIndex];
		if(PlayerData.Instance.assistantList.Count == 0)
			return;
		if(PlayerData.Instance.assistantList.ContainsKey((ushort)targetKey))
		{
			//拥有的助手
			FJSocket2.Instance.SendSetAssistant((ushort)targetKey);
			PlayerData.Instance.assistant = (ushort)targetKey;
		}
		else 
		{
			//当前助手不可用，自动选择下一个可用的
			int rightIndex = 0;
			int right = 0;
			do
			{
				right ++;
				// The modulo wraps the right search from slot 7 back to 0.
				rightIndex = (targetIndex + right)%8;
			}while(!PlayerData.Instance.assistantList.ContainsKey((ushort)ids[rightIndex]));
			
			int leftIndex = 0;
			int left = 0;
			do
			{
				left ++;
				leftIndex = targetIndex - left;
				// Adding 8 wraps the left search from slot 0 round to 7.
				if(leftIndex < 0)
				{
					leftIndex += 8;
				}
				leftIndex %= 8;
			}while(!PlayerData.Instance.assistantList.ContainsKey((ushort)ids[leftIndex]));
			Debug.Log("finish:" + targetIndex + ",left:" + left + ",right:" + right + ",temp1:" + rightIndex + ",temp2:" + leftIndex);
			// Left wins only if strictly nearer. Example: target 5 with owned slots 7 and 2 gives
			// right 2 steps and left 3 steps, so slot 7 is chosen.
			int index = (right>left) ? leftIndex : rightIndex;
			dragPan.SetTarget(index);
			int key = ids[index];
			FJSocket2.Instance.SendSetAssistant((ushort)key);
			PlayerData.Instance.assistant = (ushort)key;
		}
	}
	/************************************************************/
	
	//flag sprite
	public void ShowFlagInfo(){}
	/// <summary>
	/// Sprite names indexed by enemyFlag - 1, six entries to match Random.Range(1,7).
	/// </summary>
	private string[] flagNames = {"tenkal","kls","kkj","sl","gj","yj"};
	/// <summary>
	/// Starts the battle according to planeState: state 1 spends one trial play and continues,
	/// state 3 opens the purchase and returns, state 0 continues. It also closes the final tutorial
	/// step and clamps money and gem at zero. Mode 0 asks the server to begin and waits for
	/// GQBegin; modes 1 and 2 move to the HELPER view.
	/// </summary>
	public void GoGame()
	{
		Debug.Log(planeState + "----GoGame");
		if(planeState == 1)
		{
			//扣1次试玩次数
			PlayerData.Instance.SetCanGameCount(PlayerData.Instance.curPlane,PlayerData.Instance.GetCanGameCount(PlayerData.Instance.curPlane)-1);
		}
		else if(planeState == 3)
		{
			//购买
			ShowBuyPlane();
			return;
		}
		if(tip6.activeSelf)
		{
			tip6.SetActive(false);
			tip6.transform.parent = transform;
			UIController.Instance.ParentChange(tip6.transform);
			goBn.transform.parent = djParent;
			UIController.Instance.ParentChange(goBn.transform);
			goBn.transform.FindChild("guide").gameObject.SetActive(false);
			CoverController.Instance.gameObject.SetActive(false);
		}
		
		//front end
		PlayerData.Instance.money = PlayerData.Instance.money<0?0:PlayerData.Instance.money;
		PlayerData.Instance.gem = PlayerData.Instance.gem<0?0:PlayerData.Instance.gem;
		
		if(PlayerData.Instance.battleMode == 0)
		{
			FJSocket2.Instance.SendGQBattleBegin((ushort)PlayerData.Instance.bigGateId, (ushort)PlayerData.Instance.smallGateId, 0, 0);
			LittleLoad.Instance.Show();
		}
		else if(PlayerData.Instance.battleMode == 1)
		{
			UIController.Instance.GotoView(ViewID.HELPER);
		}
		else if(PlayerData.Instance.battleMode == 2)
		{
			UIController.Instance.GotoView(ViewID.HELPER);
		}
	}
	/// <summary>
	/// Socket reply to the battle-begin request. A non-zero result is ignored. The scene load is
	/// queued through Loom because Unity scene and object calls must run on the main thread.
	/// </summary>
	private void GQBegin(int result)
	{
		if(result != 0)
			return;
		Loom.QueueOnMainThread(delegate {
			
			SceneLoading.TargetScene = "Main";
			Application.LoadLevel("Load");
		});
	}
	/************************************************************/
	private void ShowBuyPlane()
	{
		// Shows the confirmation with the price read from planePrices at curPlane - 1.
		// buyConfirm.onBuyYes then leads to BuyPlaneOk.
		buyConfirm.Show(PlayerData.planePrices[PlayerData.Instance.curPlane - 1]);
	}
	/// <summary>
	/// curPlane 1 is paid with gems: at 400 or more it sends a buy for plane id curPlane + 1,
	/// otherwise it shows the buy prompt. Other planes build a billing code from "00" plus curPlane
	/// - 1, so curPlane 3 gives "002". The dialog is closed in every case.
	/// </summary>
	public void BuyPlaneOk()
	{
		if(PlayerData.Instance.curPlane == 1)
		{
			if(PlayerData.Instance.gem >= 400)
				FJSocket2.Instance.SendBuyPlane((ushort)(PlayerData.Instance.curPlane+1));
			else
			{
				TipController.Instance.ShowBuy2();
			}
		}
		else
		{
			BillingResult.Instance.payCode = "00" + (PlayerData.Instance.curPlane -1).ToString();
			BillingResult.Instance.SendOrder();
		}
		buyConfirm.gameObject.SetActive(false);
	}
	/// <summary>
	/// Server confirmation of a plane purchase. ChangePlane reads ownership again on the main
	/// thread, so the start button leaves the buy state.
	/// </summary>
	private void BuyPlaneSuccess(int planeId)
	{
		Loom.QueueOnMainThread(delegate {
			ChangePlane();
		});
	}
	/// <summary>
	/// Planes 1, 3 and 5 go to billing, whose outcome arrives elsewhere. Planes 2 and 4 cost 200
	/// and 1000 gems, are marked owned locally, and refresh at once through BuyPlaneSucc. With too
	/// few gems nothing happens.
	/// </summary>
	public void BuyPlane()
	{
		bool buySuccess = false;
		switch(PlayerData.Instance.curPlane)
		{
		case 1:
			BillingResult.Instance.payCode = "PAYCODE_001";
			BillingResult.Instance.SendOrder();
			break;
		case 2:
			if(PlayerData.Instance.gem >= 200)
			{
				PlayerData.Instance.SetPlane(PlayerData.Instance.curPlane);
				PlayerData.Instance.gem -= 200;
				buySuccess = true;
			}
			else
			{
				
			}
			break;
		case 3:
			BillingResult.Instance.payCode = "PAYCODE_002";
			BillingResult.Instance.SendOrder();
			break;
		case 4:
			if(PlayerData.Instance.gem >= 1000)
			{
				PlayerData.Instance.SetPlane(PlayerData.Instance.curPlane);
				PlayerData.Instance.gem -= 1000;
				buySuccess = true;
			}
			else
			{
				
			}
			break;
		case 5:
			BillingResult.Instance.payCode = "PAYCODE_003";
			BillingResult.Instance.SendOrder();
			break;
		}
		if(buySuccess)
			BuyPlaneSucc();
	}
	/// <summary>
	/// Puts the start button into the owned state straight after a local purchase.
	/// </summary>
	public void BuyPlaneSucc()
	{
		UpdateMoney();
		startBn.spriteName = "start";
		planeState = 0;
	}
	/// <summary>
	/// Returns to GATE in mode 0 and to YUEQIAN otherwise. curPlane is reset after GotoView so the
	/// next visit starts from plane 0.
	/// </summary>
	public void Back()
	{
		Debug.Log("PlayerData.Instance.battleMode:" + PlayerData.Instance.battleMode);
		if(PlayerData.Instance.battleMode == 0)
		{
			UIController.Instance.GotoView(ViewID.GATE);
		}
		else
		{
			UIController.Instance.GotoView(ViewID.YUEQIAN);
		}
		PlayerData.Instance.curPlane = 0;
	}
	public void ShowBuyConfirm()
	{
		
	}
	/// <summary>
	/// Sells one of four money packs chosen by index. With rmb set, it sends a billing re-order
	/// instead. Otherwise gems are swapped for money: 25 for 16500, 50 for 37500, 250 for 198000,
	/// 500 for 412500. With too few gems nothing changes.
	/// </summary>
	public void BuyYes()
	{
		switch(index)
		{
		case 0:
			if(rmb)
			{
				BillingResult.Instance.payCode = "PAYCODE_008";
				BillingResult.Instance.SendReOrder();
			}
			else if(PlayerData.Instance.gem >= 25)
			{
				PlayerData.Instance.money += 16500;
				PlayerData.Instance.gem -= 25;
			}
			else
			{
				
			}
			break;
		case 1:
			if(rmb)
			{
				BillingResult.Instance.payCode = "PAYCODE_009";
				BillingResult.Instance.SendReOrder();
			}
			else if(PlayerData.Instance.gem >= 50)
			{
				PlayerData.Instance.money += 37500;
				PlayerData.Instance.gem -= 50;
			}
			else
			{
				
			}
			break;
		case 2:
			if(rmb)
			{
				BillingResult.Instance.payCode = "PAYCODE_010";
				BillingResult.Instance.SendReOrder();
			}
			else if(PlayerData.Instance.gem >= 250)
			{
				PlayerData.Instance.money += 198000;
				PlayerData.Instance.gem -= 250;
			}
			else
			{
				
			}
			break;
		case 3:
			if(rmb)
			{
				BillingResult.Instance.payCode = "PAYCODE_011";
				BillingResult.Instance.SendReOrder();
			}
			else if(PlayerData.Instance.gem >= 500)
			{
				PlayerData.Instance.money += 412500;
				PlayerData.Instance.gem -= 500;
			}
			else
			{
				
			}
			break;
		}
		UpdateMoney();
	}
	/// <summary>
	/// Pages to the previous plane, wrapping from 0 to planeNum - 1 (0 becomes 5 with six planes).
	/// HidePlane runs before curPlane changes so the old index is the one slid out.
	/// </summary>
	public void LeftPlane()
	{
		if(!hasShowPlane)
			return;
		turnLeft = true;
		if(PlayerData.Instance.curPlane > 0)
		{
			HidePlane(PlayerData.Instance.curPlane);
			PlayerData.Instance.curPlane--;
			ShowPlane();
		}
		else
		{
			HidePlane(PlayerData.Instance.curPlane);
			PlayerData.Instance.curPlane = PlayerData.Instance.planeNum - 1;
			ShowPlane();
		}
	}
	/// <summary>
	/// Refreshes the name sprite ("planename" + (curPlane + 1), so plane 0 shows "planename1") and
	/// the start button. An owned plane gives state 0. Otherwise remaining trials give state 1 with
	/// the count shown, and with none left the button turns to buy with state 3, whatever
	/// GetCanBuyPlane returns.
	/// </summary>
	private void ChangePlane()
	{
		nameSp.spriteName = "planename" + (PlayerData.Instance.curPlane+1);
		shiwanLabel.gameObject.SetActive(false);
		if(PlayerData.Instance.GetPlane(PlayerData.Instance.curPlane) == 1)
		{
			startBn.spriteName = "start";
			planeState = 0;
		}
		else
		{
			shiwanCount = PlayerData.Instance.GetCanGameCount(PlayerData.Instance.curPlane);
			if(shiwanCount > 0)
			{
				startBn.spriteName = "shiwan";
				shiwanLabel.gameObject.SetActive(true);
				shiwanLabel.text = shiwanCount.ToString();
				planeState = 1;
			}
			else
			{
				startBn.spriteName = "buy";
				if(PlayerData.Instance.GetCanBuyPlane(PlayerData.Instance.curPlane) == 0)
				{
					planeState = 3;
				}
				else
				{
					planeState = 3;
				}
			}
		}
	}
	/// <summary>
	/// Pages to the next plane, wrapping from planeNum - 1 back to 0.
	/// </summary>
	public void RightPlane()
	{
		if(!hasShowPlane)
			return;
		turnLeft = false;
		if(PlayerData.Instance.curPlane < PlayerData.Instance.planeNum - 1)
		{
			HidePlane(PlayerData.Instance.curPlane);
			PlayerData.Instance.curPlane++;
			ShowPlane();
		}
		else
		{
			HidePlane(PlayerData.Instance.curPlane);
			PlayerData.Instance.curPlane = 0;
			ShowPlane();
		}
	}
	public void UpdateMoney()
	{
		
	}
	/// <summary>
	/// Spawns the prefab for curPlane from the "Planes" pool and slides it from the side set by
	/// turnLeft to the centre. TweenPositionFinish runs when it arrives. The pool is fetched again
	/// if the cached reference is null.
	/// </summary>
	public void ShowPlane()
	{
		int i = PlayerData.Instance.curPlane;
		
		if(playerPool == null)
		{
			playerPool = PathologicalGames.PoolManager.Pools["Planes"];
		}
		
		planesTrans[i] = playerPool.Spawn(playerPool.prefabs[playerNames[i]]);
		// Plane 2 is told to stop attacking while it slides in. TweenPositionFinish spawns its
		// enemy and restarts the attack on arrival.
		if(i == 2)
		{
			planesTrans[i].GetComponent<PlaneKnife>().StopAttack(0);
		}
		// A TweenPosition is added only when the spawned object lacks one, so later spawns reuse
		// the existing tween.
		TweenPosition tp = (planesTrans[i].GetComponent("TweenPosition")) as TweenPosition;
		if(tp == null)
		{
			tp = planesTrans[i].gameObject.AddComponent<TweenPosition>();
		}
		if(turnLeft)
			tp.from = leftPos;
		else
			tp.from = rightPos;
		tp.to = cachedPos;
		tp.ResetToBeginning();
		tp.enabled = true;
		tp.Play();
		EventDelegate.Add(tp.onFinished,TweenPositionFinish);
		ChangePlane();
		hasShowPlane = true;
	}
	/// <summary>
	/// Despawns the current plane at once, with no slide, plus plane 2's enemy. lastIndex is reset
	/// so the next HidePlane will not despawn a stale slot.
	/// </summary>
	public void DisableHidePlane()
	{
		if(playerPool.IsSpawned(planesTrans[PlayerData.Instance.curPlane]))
		{
			playerPool.Despawn(planesTrans[PlayerData.Instance.curPlane]);
		}
		if(PlayerData.Instance.curPlane == 2)
		{
			if(playerPool.IsSpawned(enemyTrans))
			{
				playerPool.Despawn(enemyTrans);
			}
		}
		lastIndex = -1;
	}
	/// <summary>
	/// Index of the plane last sent out by HidePlane, or -1 for none. The outgoing plane stays
	/// spawned during its slide and is despawned by TweenPositionFinish or by the next HidePlane
	/// for a different index.
	/// </summary>
	private int lastIndex = -1;
	/// <summary>
	/// For plane 2 it first removes the enemy and stops the attack. It despawns an earlier outgoing
	/// plane still on screen, records this index, and returns if the slot was never spawned.
	/// Otherwise it slides the plane from centre to the side opposite its arrival: after LeftPlane,
	/// the old plane leaves right while the new one enters left.
	/// </summary>
	public void HidePlane(int index)
	{
		if(index == 2)
		{
			if(playerPool.IsSpawned(enemyTrans))
			{
				playerPool.Despawn(enemyTrans);
			}
			if(playerPool.IsSpawned(planesTrans[index]))
			{
				planesTrans[index].GetComponent<PlaneKnife>().StopAttack(0);
			}
		}
		if(lastIndex >= 0 && lastIndex != index && playerPool.IsSpawned(planesTrans[lastIndex]))
		{
			playerPool.Despawn(planesTrans[lastIndex]);
		}
		lastIndex = index;
		if(planesTrans[index] == null)
			return;
		TweenPosition tp = (TweenPosition)planesTrans[index].GetComponent("TweenPosition");
		if(tp == null)
		{
			tp = planesTrans[index].gameObject.AddComponent<TweenPosition>();
		}
		tp.from = cachedPos;
		if(turnLeft)
			tp.to = rightPos;
		else
			tp.to = leftPos;
		tp.ResetToBeginning();
		tp.enabled = true;
		tp.Play();
		
		// The finish callback is taken off the outgoing tween, so only the incoming plane's
		// arrival triggers TweenPositionFinish.
		EventDelegate.Remove(tp.onFinished,TweenPositionFinish);
	}
	/// <summary>
	/// Runs when the incoming plane reaches the centre. It despawns the plane that slid out, and
	/// for plane 2 it spawns the enemy at enemyPos and restarts that plane's attack.
	/// </summary>
	public void TweenPositionFinish()
	{
		if(lastIndex >= 0 && playerPool.IsSpawned(planesTrans[lastIndex]))
		{
			playerPool.Despawn(planesTrans[lastIndex]);
		}
		if(PlayerData.Instance.curPlane == 2)
		{
			enemyTrans = playerPool.Spawn(playerPool.prefabs[enmeyType1Name]);
			enemyTrans.position = enemyPos;
			if(playerPool.IsSpawned(planesTrans[PlayerData.Instance.curPlane]))
			{
				planesTrans[PlayerData.Instance.curPlane].GetComponent<PlaneKnife>().ReAttack();
			}
		}
	}
	
	/// <summary>
	/// Which item button was last pressed: 1 to 4, or 0 before any press. Daoju uses it to decide
	/// what to buy.
	/// </summary>
	private int pressDj = 0;
	/// <summary>
	/// Shows the item 1 tip using sprites djtitle1 and djcontent1, replays the fade from the start,
	/// and raises the button to depth 8. Press2 to Press4 do the same for their own index.
	/// </summary>
	public void Press1()
	{
		pressDj = 1;
		tipTweenAlpha.gameObject.SetActive(true);
		tipTitle.spriteName = "djtitle1";
		tipContent.spriteName = "djcontent1";
		tipTitle.MakePixelPerfect();
		tipContent.MakePixelPerfect();
		tipTweenAlpha.ResetToBeginning();
		tipTweenAlpha.Play();
		chooseDaojuSp[0].depth = 8;
	}
	public void Press2()
	{
		pressDj = 2;
		tipTweenAlpha.gameObject.SetActive(true);
		tipTitle.spriteName = "djtitle2";
		tipContent.spriteName = "djcontent2";
		tipTitle.MakePixelPerfect();
		tipContent.MakePixelPerfect();
		tipTweenAlpha.ResetToBeginning();
		tipTweenAlpha.Play();
		chooseDaojuSp[1].depth = 8;
	}
	public void Press3()
	{
		pressDj = 3;
		tipTweenAlpha.gameObject.SetActive(true);
		tipTitle.spriteName = "djtitle3";
		tipContent.spriteName = "djcontent3";
		tipTitle.MakePixelPerfect();
		tipContent.MakePixelPerfect();
		tipTweenAlpha.ResetToBeginning();
		tipTweenAlpha.Play();
		chooseDaojuSp[2].depth = 8;
	}
	public void Press4()
	{
		pressDj = 4;
		tipTweenAlpha.gameObject.SetActive(true);
		tipTitle.spriteName = "djtitle4";
		tipContent.spriteName = "djcontent4";
		tipTitle.MakePixelPerfect();
		tipContent.MakePixelPerfect();
		tipTweenAlpha.ResetToBeginning();
		tipTweenAlpha.Play();
		chooseDaojuSp[3].depth = 8;
	}
	/// <summary>
	/// Tip sprite names are built from the enemy flag, so flag 3 gives "flagT3" and "flagC3".
	/// pressDj is left unchanged.
	/// </summary>
	public void PressFlag()
	{
		tipTweenAlpha.gameObject.SetActive(true);
		tipTitle.spriteName = "flagT" + PlayerData.Instance.enemyFlag;
		tipContent.spriteName = "flagC" + PlayerData.Instance.enemyFlag;
		tipTitle.MakePixelPerfect();
		tipContent.MakePixelPerfect();
		tipTweenAlpha.ResetToBeginning();
		tipTweenAlpha.Play();
	}
	
	private bool dragPlaneBegin = false;
	private float dragPlaneDistance = 0;
	/// <summary>
	/// A drag is counted from press to release. A total over 50 pages left, under -50 pages right,
	/// and anything within ±50 does nothing. Example: dragging 60 to the right shows the previous
	/// plane.
	/// </summary>
	public void PlanePress(GameObject go, bool isPressed)
	{
		if(isPressed)
		{
			dragPlaneBegin = true;
			dragPlaneDistance = 0;
		}
		else
		{
			dragPlaneBegin = false;
			Debug.Log("dragPlaneDistance:" + dragPlaneDistance);
			if(dragPlaneDistance > 50)
				LeftPlane();
			else if(dragPlaneDistance < -50)
				RightPlane();
		}
	}
	/// <summary>
	/// Only the horizontal part of each drag step is added, and only while the press is held.
	/// </summary>
	public void PlaneDrag(GameObject go, Vector2 delta)
	{
		if(dragPlaneBegin)
			dragPlaneDistance += delta.x;
	}
	/************************************************************/
	//道具
	private float[] probs = {11.25f,11.25f,11.25f,11.25f,11.25f,11.25f,11.25f,11.25f,3f,3f,4f};
	/// <summary>
	/// Buys the item picked by the last Press call. Items 1 to 3 need money at least equal to their
	/// price and show "tip4" if short. Item 4 needs gem and shows the buy prompt if short. With
	/// pressDj 0 nothing happens. Items 2 to 4 are sent only if not already in useDaoju. Item 1 can
	/// be bought again, and BuyDaojuSucess then replaces the earlier one.
	/// </summary>
	public void Daoju(int pos)
	{
		if(pressDj == 1 || pressDj == 2 || pressDj == 3)
		{
			if(PlayerData.Instance.money < djPrices[pressDj - 1])
			{
				TipController.Instance.Show("tip4");
				return;
			}
		}
		else if(pressDj == 4 && PlayerData.Instance.gem < djPrices[3])
		{
			//弹出购买
			TipController.Instance.ShowBuy2();
			return;
		}
		if(pressDj == 1)
		{
			//将id传到后台
			int dj1 = PlayerData.Instance.Choose(probs);
			FJSocket2.Instance.SendBuyDaoju((ushort)(dj1+1));
			LittleLoad.Instance.Show();

			tipTweenAlpha.gameObject.SetActive(true);
			
			tipTitle.spriteName = "djtitle1";
			tipContent.spriteName = "content" + (dj1+1);
			tipTitle.MakePixelPerfect();
			tipContent.MakePixelPerfect();
			
			tipTweenAlpha.ResetToBeginning();
			tipTweenAlpha.Play();
		}
		else if(pressDj == 2)
		{
			if(!PlayerData.Instance.useDaoju.Contains(12))
			{
				FJSocket2.Instance.SendBuyDaoju(12);
				LittleLoad.Instance.Show();
			}
		}
		else if(pressDj == 3)
		{
			if(!PlayerData.Instance.useDaoju.Contains(13))
			{
				FJSocket2.Instance.SendBuyDaoju(13);
				LittleLoad.Instance.Show();
			}
		}
		else if(pressDj == 4)
		{
			// Item 4 is refused in mode 0, matching the disabled button set in OnEnable.
			if(PlayerData.Instance.battleMode == 0)
				return;
			if(!PlayerData.Instance.useDaoju.Contains(14))
			{
				FJSocket2.Instance.SendBuyDaoju(14);
				LittleLoad.Instance.Show();
			}
		}
	}
	/// <summary>
	/// Row slot of the daoju1 icon. It is kept when an item from 1 to 11 is replaced, so the icon
	/// stays where it was.
	/// </summary>
	private int dj1Pos = 0;//第一个位置
	/// <summary>
	/// Socket reply for an item purchase, applied on the main thread after hiding the loader. For
	/// ids 1 to 11, any earlier one is removed so at most one stays. A new icon takes the next free
	/// slot, so {12} gives slot 1 and x = 74. For ids 12 to 14, x is 74 per step of the list count
	/// after adding, minus a fixed offset for each id.
	/// </summary>
	private void BuyDaojuSucess(int id)
	{
		Loom.QueueOnMainThread(delegate 
		{
			LittleLoad.Instance.Hide();
			Debug.Log("buy daoju " + id);
			if(id >= 1 && id <= 11)
			{
				bool hasDj1 = false;
				for(int i=0;i<11;i++)
				{
					if(PlayerData.Instance.useDaoju.Contains(i+1))
					{
						// Removing inside this loop is allowed because it walks item ids, not the
						// list itself.
						PlayerData.Instance.useDaoju.Remove(i+1);
						hasDj1 = true;
					}
				}
				if(!hasDj1)
				{
					dj1Pos = PlayerData.Instance.useDaoju.Count;
				}
				Debug.Log("has1:" + hasDj1 + ",1pos:" + dj1Pos);
				Vector3 posi1 = daoju1.transform.localPosition;
				posi1.x = dj1Pos * 74;
				daoju1.transform.localPosition = posi1;
				daoju1.SetActive(true);
				PlayerData.Instance.useDaoju.Add(id);
			}
			else if(id == 12)
			{
				PlayerData.Instance.useDaoju.Add(id);
				Vector3 posi1 = daoju2.transform.localPosition;
				Debug.Log("buy dj2 pos:" + (PlayerData.Instance.useDaoju.Count - 1));
				posi1.x = (PlayerData.Instance.useDaoju.Count - 1 - 1) * 74;
				daoju2.transform.localPosition = posi1;
				daoju2.SetActive(true);
			}
			else if(id == 13)
			{
				PlayerData.Instance.useDaoju.Add(id);
				Vector3 posi1 = daoju3.transform.localPosition;
				posi1.x = (PlayerData.Instance.useDaoju.Count - 1 - 2) * 74;
				daoju3.transform.localPosition = posi1;
				daoju3.SetActive(true);
			}
			else if(id == 14)
			{
				PlayerData.Instance.useDaoju.Add(id);
				Vector3 posi1 = daoju4.transform.localPosition;
				posi1.x = (PlayerData.Instance.useDaoju.Count - 1 - 3) * 74;
				daoju4.transform.localPosition = posi1;
				daoju4.SetActive(true);
			}
		});
	}
	public void ClickDaoju1()
	{
	}
	public void ClickDaoju2()
	{
	}
	public void ClickDaoju3()
	{
	}
	public void ClickDaoju4()
	{
	}
}
