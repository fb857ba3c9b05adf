/*
 * Shows one of eight assistants at a time: portrait, intro, current and next-level stats, and the
 * item the next upgrade costs; it also sends upgrade requests to the server. The arrows and swipes
 * only change index and ask the centring component to move. Its onHasCenter callback then parses
 * the centred child's name and redraws. Ownership and levels are read from
 * PlayerData.assistantList, keyed by one-based id. While gate 1-7's guide flag is 1, enabling
 * plays a dialog and then lifts the upgrade button onto the cover until the guide is ended.
 */
using UnityEngine;

public class AssistantController : MonoBehaviour {
	public PlayFlash playFlash;
	public GameObject leftbn;
	public GameObject rightbn;
	public UISprite name;
	public UISprite head;
	public UISprite des;
	public GameObject line1;
	public GameObject line2;
	public UISprite beforeSp;
	public UISprite afterSp;
	public UILabel before1;
	public UILabel after1;
	public UILabel before2;
	public UILabel after2;
	public UILabel lv;
	public PointBar lvBar;
	public UILabel percent;
	public UILabel percent2;
	public UILabel intro;
	public GameObject upgradeBn;
	private Transform oldParent;

	public UILabel assistantName;
	public UICenterOnChild centerOnChild;

	/// <summary>
	/// names is only used for its length, which sets the wrap range of Left and Right; heads and
	/// the intro strings are indexed by the zero-based index.
	/// </summary>
	private string[] names=new string[]{"a1","a2","a3","a4","a5","a6","a7","a8"};
	private string[] heads=new string[]{"item101","item102","item103","item104","item105","item106","item107","item108"};
	private string[] assistantIntroStr=new string[]{
		"凯拉斯是Tenkrl的主要氏族，对于它们科技的研究也是最早的，通过对子弹附加一种合适的电场就可以中和它们的护盾，而雪莉就是此中的佼佼者。",
		"克洛娃是敌机实验室的一名研究员，通过不懈的努力他们终于掌握了摧毁肯卡嘉氏族强大护甲的技术。如今，她为了给同僚复仇而加入了你的队伍。",
		"艾丽丝是人类文明中最优秀的引力场控制者，她拥有冷峻姣丽的面容和能够几乎停止敌舰行动而不影响我方的精准控制能力。",
		"用腹黑来形容这个年纪轻轻的副驾驶是再合适不过了，无论是她的性格，还是她借用高伽氏族的强大火力反噬它们的技术。",
		"波利擅长于制造各种爆炸，这用来摧毁银晶氏族的护盾简直完美。而她不擅长的事情。。就多了。。。",
		"曾经的悲催经历让蕾切尔致力于提高战机的护盾能力，所幸这无损她活泼的性格。她所带来的强大防护能力，让你在敌群中穿梭都毫发无损。",
		"龙心是一名优秀的士官，联邦军事学校中精英的精英。擅长快、准、狠的攻击方式，虽然不能针对某一氏族是最优，但综合而言却是异常优秀。",
		"让门赛加入你的队伍几乎是不可能的事情，他高傲、火爆，信奉力量。拥有他，将+L570让你的战机拥有超强的攻击能力！"
	};
	/// <summary>
	/// Each stat table has five entries, one per level. ShowAssistant reads entry level-1 for the
	/// current column and nextLv-1 for the next, so level 3 shows entries 2 and 3. Assistant index
	/// 4 has a single table, which is why line2 is hidden for it.
	/// </summary>
	private string[] a1info1=new string[]{"+43.6%","+47.6%","+51.6%","+55.6%","+63.6%"};
	private string[] a1info2=new string[]{"57","87","117","147","207"};
	
	private string[] a2info1=new string[]{"+43.6%","+47.6%","+51.6%","+55.6%","+63.6%"};
	private string[] a2info2=new string[]{"+57","+87","+117","+147","+207"};
	
	private string[] a3info1=new string[]{"+100%","+120%","+140%","+160%","+185%"};
	private string[] a3info2=new string[]{"83%","76%","69%","62%","55%"};
	
	private string[] a4info1=new string[]{"+30%","+30%","+30%","+30%","+30%"};
	private string[] a4info2=new string[]{"+181%","+218%","+246%","+277%","+300%"};

	private string[] a5info1=new string[]{"+10","+12","+14","+16","+20"};
	
	private string[] a6info1=new string[]{"+97","+128","+165","+208","+314"};
	private string[] a6info2=new string[]{"4%","4%","4%","4%","4%"};

	private string[] a7info1=new string[]{"+10%","+10%","+10%","+10%","+10%"};
	private string[] a7info2=new string[]{"+202.7%","+223.4%","+242.25%","+259.72%","+291.68%"};

	private string[] a8info1=new string[]{"+175","+400","+725","+1150","+2300"};
	private string[] a8info2=new string[]{"+500","+600","+700","+800","+900"};

	public UISprite[] allAssistant;
	/// <summary>
	/// Zero-based; the id used with assistantList and the server is index+1.
	/// </summary>
	private int index;
	private Color grayColor=new Color(0.23f,0.23f,0.23f);

	/// <summary>
	/// An "id-count" string chosen by ShowAssistant for the current level; SendUpgrade checks it
	/// with IsEnough and sends it unchanged.
	/// </summary>
	private string needItem;

	private DialogController dialogController;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(leftbn).onClick += Left;
		UIEventListener.Get(rightbn).onClick += Right;

		// A positive value is taken as a one-based id; zero or less starts at the first assistant.
		if(PlayerData.Instance.assistant > 0)
		{
			index=PlayerData.Instance.assistant - 1;
		}
		else
		{
			index=0;
		}

		centerOnChild.CenterOn(allAssistant[index].transform);

		// Called directly because CenterFinish is only attached at the end of Start.
		ShowAssistant();
		
		UIEventListener.Get(upgradeBn).onClick += SendUpgrade;
		// Removed again in OnDestroy, so the socket does not keep calling into a destroyed view.
		FJSocket2.Instance.onAssistantUpgrade += UpgradeSuccess;
		Debug.Log("add event UpgradeSuccess");

		centerOnChild.onHasCenter+=CenterFinish;

	}

	void OnDestroy()
	{
		UIEventListener.Get(leftbn).onClick -= Left;
		UIEventListener.Get(rightbn).onClick -= Right;
		
		UIEventListener.Get(upgradeBn).onClick -= SendUpgrade;
		FJSocket2.Instance.onAssistantUpgrade -= UpgradeSuccess;
		Debug.Log("delete event UpgradeSuccess");

		centerOnChild.onHasCenter-=CenterFinish;
	}

	void OnEnable()
	{
		for(int i=0;i<allAssistant.Length;i++)
		{
			// Owned assistants are drawn white and the others gray, matching slot i to id i+1.
			if(PlayerData.Instance.assistantList.ContainsKey((ushort)(i+1)))
			{
				allAssistant[i].color=Color.white;
			}
			else
			{
				allAssistant[i].color=grayColor;
			}
		}
		
		if(GateData.GetData("1-7").guideFlag == 1)
		{
			if(dialogController == null)
			{
				dialogController=UIController.Instance.dialogController;
			}
			dialogController.onFinish+=DialogFinish;
			
			PlayerData.Instance.dialogNo=48;
			dialogController.Play();
		}
	}
	private void DialogFinish()
	{
		if(GateData.GetData("1-7").guideFlag == 1)
		{
			// Remembers the original parent so ClickCover can put the button back after it is
			// moved under the cover object.
			oldParent=upgradeBn.transform.parent;
			upgradeBn.transform.parent=CoverController.Instance.transform;
			upgradeBn.transform.FindChild("guide").gameObject.SetActive(true);
			UIController.Instance.ParentChange(upgradeBn.transform);
			CoverController.Instance.gameObject.SetActive(true);
			CoverController.Instance.onClickCover+=ClickCover;
		}
	}

	private void ClickCover()
	{
		// The flag check makes this run once: it sets the flag to 2, so later calls from the cover
		// or from SendUpgrade skip it.
		if(GateData.GetData("1-7").guideFlag == 1)
		{
			CoverController.Instance.onClickCover-=ClickCover;
			
			GateData.GetData("1-7").guideFlag=2;
			
			FJSocket2.Instance.SendGateGuideFlag(1,7,2);
			
			upgradeBn.transform.parent=oldParent;
			upgradeBn.transform.FindChild("guide").gameObject.SetActive(false);
			UIController.Instance.ParentChange(upgradeBn.transform);
			CoverController.Instance.gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{
	}

	private void CenterFinish()
	{
		Debug.Log("center obj:"+centerOnChild.centeredObject.name);
		// Child names must be the one-based number, such as "3"; any other name makes int.Parse
		// throw.
		int i=int.Parse(centerOnChild.centeredObject.name);
		index=i - 1;
		ShowAssistant();
	}

	private void SendUpgrade(GameObject go)
	{
		// Pressing the button during the guide ends the guide first and then still tries the
		// upgrade.
		if(GateData.GetData("1-7").guideFlag == 1)
		{
			ClickCover();
		}
		
		if(PlayerData.Instance.assistantList.ContainsKey((ushort)(index+1)))
		{
			ushort level=PlayerData.Instance.assistantList[(ushort)(index+1)];
			
			// Level 5 is the cap, and nothing is sent at it.
			if(level < 5)
			{
				//check the item
				if(PlayerData.Instance.IsEnough(needItem))
				{
					FJSocket2.Instance.SendSetAssistantLevel((ushort)(index+1),needItem);
					// The loading indicator stays up until UpgradeSuccess hides it.
					LittleLoad.Instance.Show();
				}
				else
				{
					UpgradeBar.Instance.success=false;
					UpgradeBar.Instance.tipName="tip31";
					UpgradeBar.Instance.Begin();
				}
			}
			else
			{
				
			}
		}
		else
		{
			TipController.Instance.Show("tip14");
		}
	}

	private void UpgradeSuccess()
	{
		// The socket event is handled through Loom.QueueOnMainThread, so the UI work runs on
		// Unity's main thread.
		Loom.QueueOnMainThread(()=>{
			Debug.Log("UpgradeSuccess");
			LittleLoad.Instance.Hide();
			UpgradeBar.Instance.success=true;
			UpgradeBar.Instance.tipName="tip12";
			UpgradeBar.Instance.Begin();
			ShowAssistant();
		});
	}

	private void Left(GameObject go)
	{
		// Wraps around: left from 0 goes to 7, and right from 7 goes to 0. The panel is only
		// redrawn once CenterFinish fires.
		index--;
		if(index < 0)
		{
			index=names.Length-1;
		}
		
		centerOnChild.CenterOn(allAssistant[index].transform);
	}

	private void Right(GameObject go)
	{
		index++;
		if(index > names.Length-1)
		{
			index=0;
		}

		centerOnChild.CenterOn(allAssistant[index].transform);
	}

	private bool dragPlaneBegin;
	private float dragPlaneDistance;
	public void PlanePress(GameObject go,bool isPressed)
		{
		if(isPressed)
		{
			dragPlaneBegin=true;
			dragPlaneDistance=0;
		}
		else
		{
			dragPlaneBegin=false;
			// The horizontal deltas are summed while pressed. On release, more than 50 steps left
			// and less than -50 steps right; for example, drags of 30 and 25 total 55 and call
			// Left.
			if(dragPlaneDistance > 50)
			{
				Left(null);
			}
			else if(dragPlaneDistance < -50)
			{
				Right(null);
			}
		}
	}
	
	public void PlaneClick()
	{
		if(!PlayerData.Instance.assistantList.ContainsKey((ushort)(index+1)))
		{
			TipController.Instance.Show("tip14");
		}
	}

	public void PlaneDrag(GameObject go,Vector2 delta)
		{
		if(dragPlaneBegin)
		{
			dragPlaneDistance+=delta.x;
		}
	}

	private void ShowAssistant()
	{
		head.spriteName=heads[index];
		assistantName.text=PlayerData.assistantNames[index];
		intro.text=assistantIntroStr[index];

		des.spriteName="des"+(index+1);
		des.MakePixelPerfect();

		beforeSp.spriteName="info"+(index+1);
		beforeSp.MakePixelPerfect();
		afterSp.spriteName="info"+(index+1);
		afterSp.MakePixelPerfect();

		name.spriteName="name"+(index+1);
		name.MakePixelPerfect();

		// An unowned assistant shows level 1 against level 2 with the upgrade button hidden.
		// nextLv stops at 5, so level 5 reads the last entry twice, and the next-level texts are
		// cleared further down.
		ushort level=1;
		int nextLv=2;
		if(PlayerData.Instance.assistantList.ContainsKey((ushort)(index+1)))
		{
			if(PlayerData.Instance.assistantList[(ushort)(index+1)] == 5)
			{
				upgradeBn.SetActive(false);
			}
			else
			{
				upgradeBn.SetActive(true);
			}
			level=PlayerData.Instance.assistantList[(ushort)(index+1)];

			nextLv=level<5?level+1:5;
		}
		else
		{
			upgradeBn.SetActive(false);

			level=1;
			nextLv=2;
		}
		Debug.Log("level:"+level+",nextLv:"+nextLv);
		lv.text=level.ToString();

		if(index == 4)
		{
			line2.SetActive(false);
		}
		else
		{
			line2.SetActive(true);
		}

		switch(index)
		{
		case 0:
			needItem=PlayerData.Instance.assistant1UpgradeItem[level-1];
			
			before1.text=a1info1[level-1];
			after1.text=a1info1[nextLv-1];
			before2.text=a1info2[level-1];
			after2.text=a1info2[nextLv-1];
			break;
		case 1:
			needItem=PlayerData.Instance.assistant2UpgradeItem[level-1];
			before1.text=a2info1[level-1];
			after1.text=a2info1[nextLv-1];
			before2.text=a2info2[level-1];
			after2.text=a2info2[nextLv-1];
			break;
		case 2:
			needItem=PlayerData.Instance.assistant3UpgradeItem[level-1];
			before1.text=a3info1[level-1];
			after1.text=a3info1[nextLv-1];
			before2.text=a3info2[level-1];
			after2.text=a3info2[nextLv-1];
			break;
		case 3:
			needItem=PlayerData.Instance.assistant4UpgradeItem[level-1];
			before1.text=a4info1[level-1];
			after1.text=a4info1[nextLv-1];
			before2.text=a4info2[level-1];
			after2.text=a4info2[nextLv-1];
			break;
		case 4:
			needItem=PlayerData.Instance.assistant5UpgradeItem[level-1];
			before1.text=a5info1[level-1];
			after1.text=a5info1[nextLv-1];
			break;
		case 5:
			needItem=PlayerData.Instance.assistant6UpgradeItem[level-1];
			before1.text=a6info1[level-1];
			after1.text=a6info1[nextLv-1];
			before2.text=a6info2[level-1];
			after2.text=a6info2[nextLv-1];
			break;
		case 6:
			needItem=PlayerData.Instance.assistant7UpgradeItem[level-1];
			before1.text=a7info1[level-1];
			after1.text=a7info1[nextLv-1];
			before2.text=a7info2[level-1];
			after2.text=a7info2[nextLv-1];
			break;
		case 7:
			needItem=PlayerData.Instance.assistant8UpgradeItem[level-1];
			before1.text=a8info1[level-1];
			after1.text=a8info1[nextLv-1];
			before2.text=a8info2[level-1];
			after2.text=a8info2[nextLv-1];
			break;
		}

		// needItem is "id-count". For "7-20", the label shows how many of item 7 are owned,
		// followed by "/20".
		string[] items=needItem.Split('-');
		uint itemId=uint.Parse(items[0]);
		percent.text=PlayerData.Instance.HasItem(itemId).ToString();
		percent2.text="/"+items[1];
		
		// At level 5, the cost and next-level columns are emptied and the bar is full. Otherwise
		// the bar is owned over required; for example, 5 of 20 gives 0.25.
		if(PlayerData.Instance.assistantList.ContainsKey((ushort)(index+1)))
		{
			if(PlayerData.Instance.assistantList[(ushort)(index+1)] == 5)
			{
				upgradeBn.SetActive(false);
				percent.text=string.Empty;
				percent2.text=string.Empty;
				lvBar.SetValue(1f);
				after1.text=string.Empty;
				after2.text=string.Empty;
			}
			else
			{
				upgradeBn.SetActive(true);
				lvBar.SetValue(PlayerData.Instance.HasItem(itemId)/float.Parse(items[1]));
			}
		}
		else
		{
			//not load the assistant
		}
	}

	public void Back()
	{
		UIController.Instance.GotoView(ViewID.ZHANSHU);
	}
}
