/*
 * Opens help or mystical reward boxes, one per GetReward call, and rolls the rewards. It reports
 * them to the server as comma-separated id-count pairs and animates each reward as a popup, with
 * the popups staggered in time. A help box is spent first, and a mystical box only when no help
 * boxes are left. When the last popup of the last box appears, a pending achievement is shown and
 * the controller destroys itself.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class HelpRewardController : MonoBehaviour {

	public GameObject helpRewardPrefab;
	public UILabel count;

	Transform mTran;

	float[] probs={0.15f,0.1f,0.2f,0.1f};//经验，体力，碎片，金币随机几率
	bool isHelpBox;//true==helpbox,false==mysticalbox
	float deltaTime=0.8f;
	int showing;//rewards still to show

	void Start () {
		Debug.Log("HelpRewardController Start");
		count.text="x"+(PlayerData.Instance.helpBoxCount+PlayerData.Instance.mysticalBoxCount);
		mTran = transform;
	}
	public void GetReward(){
		// Because of the probs[0] < 0.3 check, the VIP 4 boost is applied only once per instance.
		if(PlayerData.Instance.playerVipLevel>=4 && probs[0]<0.3f){//提高VIP4以上的概率
			probs[0]=0.3f;
			probs[1]=0.2f;
			probs[2]=0.3f;
			probs[3]=0.2f;
		}
		if(PlayerData.Instance.helpBoxCount>0){
			PlayerData.Instance.helpBoxCount--;
			count.text="x"+(PlayerData.Instance.helpBoxCount+PlayerData.Instance.mysticalBoxCount);
			isHelpBox=true;
			Create();
		}else if(PlayerData.Instance.mysticalBoxCount>0){
			PlayerData.Instance.mysticalBoxCount--;
			count.text="x"+(PlayerData.Instance.helpBoxCount+PlayerData.Instance.mysticalBoxCount);
			isHelpBox=false;
			Create();
		}
	}

	void Create(){
		
		// The item 1 amount uses the coefficient 0.125 or 0.25 with equal odds. At level 10 with
		// 0.125, ec = 12.5 + 1200 + 40 = 1252.5, truncated to 1252.
		float a=UnityEngine.Random.value;
		if(a<0.50){
			a=0.5f/4;
		}else{
			a=1f/4;
		}

		int playerLv=PlayerData.Instance.playerLevel;

	//func(lvl):floor(LEVEL_ALP*lvl^2+LEVEL_BET*lvl+40)
		int ec=(int)(a*playerLv*playerLv+120*playerLv+40);
		StringBuilder sb=new StringBuilder();
		sb.Append("1-"+ec);
		float timeDelta=0;
		StartCoroutine(ShowItem(1, ec, timeDelta));
		// Each optional reward rolls on its own and adds deltaTime, so popups appear 0.8 s apart
		// in the order they were appended.
		if(UnityEngine.Random.value<=probs[0]){
			sb.Append(",51-1");
			timeDelta+=deltaTime;
			StartCoroutine(ShowItem(51, 1, timeDelta));
		}
		if(UnityEngine.Random.value<=probs[1]){
			sb.Append(",2-5");
			timeDelta+=deltaTime;
			StartCoroutine(ShowItem(2, 5, timeDelta));
		}
		if(UnityEngine.Random.value<=probs[2]){
			int gemCount=(int)(0*(0.07f*playerLv*playerLv+10*playerLv));
			int fragment=(int)(0*(0.07f*playerLv*playerLv+10*playerLv));
			sb.Append(",11-"+gemCount+",12-"+fragment);
			timeDelta+=deltaTime;
			StartCoroutine(ShowItem(11, gemCount, timeDelta));
			timeDelta+=deltaTime;
			StartCoroutine(ShowItem(12, fragment, timeDelta));
		}
		if(UnityEngine.Random.value<=probs[3]){
			int tili=(int)(0*(-0.003f*playerLv*playerLv+0.45f*playerLv-1.7));
			sb.Append(",21-"+tili);
			timeDelta+=deltaTime;
			StartCoroutine(ShowItem(21, tili, timeDelta));
		}

		// VIP extras are added only when this opening used the last box. VIP 8 adds item 1 at 55 *
		// level - 50, for example 500 at level 10.
		if(PlayerData.Instance.helpBoxCount+PlayerData.Instance.mysticalBoxCount==0){
			if(PlayerData.Instance.playerVipLevel>=5){
				sb.Append(",202-10");
				timeDelta+=deltaTime;
				StartCoroutine(ShowItem(202, 10, timeDelta));
			}
			if(PlayerData.Instance.playerVipLevel>=8){
				int cp=55*PlayerData.Instance.playerLevel-50;
				sb.Append(",1-"+cp);
				timeDelta+=deltaTime;
				StartCoroutine(ShowItem(1, cp, timeDelta));
			}
			if(PlayerData.Instance.playerVipLevel>=6){
				sb.Append(",251-50");
				timeDelta+=deltaTime;
				StartCoroutine(ShowItem(251, 50, timeDelta));
				FJSocket2.Instance.SendGetVipTili();
			}
		}
		string rewardInfo=sb.ToString();
		if(isHelpBox){
			FJSocket2.Instance.SendGetHelpReward(rewardInfo);
		}else{
			FJSocket2.Instance.SendGetMysticalReward(rewardInfo);
		}

	}

	/// <summary>
	/// showing is incremented before the first yield, and StartCoroutine runs that part at once. So
	/// every popup queued by Create is counted before any of them finishes.
	/// </summary>
	IEnumerator ShowItem(int id,int count,float waitTime){
		showing++;
		yield return new WaitForSeconds(waitTime);
		GameObject hr=Instantiate(helpRewardPrefab);
		hr.transform.parent=MenuController.Instance.transform;
		hr.transform.localScale=Vector3.one;
		hr.transform.localPosition=Vector3.zero;

		HelpReward h=hr.GetComponent<HelpReward>();
		h.SetData(id,count);
		h.Play();
		if(--showing==0 && PlayerData.Instance.helpBoxCount==0 && PlayerData.Instance.mysticalBoxCount==0){
			if(GetAchieve.hasAchieves.Count>0){
				Debug.Log("box after show achieve:"+GetAchieve.hasAchieves[0]);
				GetAchieve.Instance.Show(GetAchieve.hasAchieves[0]);
			}
			gameObject.SetActive(false);
			Destroy(gameObject);
		} 
	}
}
