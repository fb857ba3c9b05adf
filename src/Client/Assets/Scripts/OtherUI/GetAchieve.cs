/*
 * Shows an achievement banner when the socket reports a finished achievement, moving the event
 * onto the main thread through Loom. It can also send the player to the activity page for that
 * achievement.
 */
using UnityEngine;
using System.Collections.Generic;
public class GetAchieve : MonoBehaviour {
	public UISprite icon;
	public UILabel title;
	public static GetAchieve Instance;
	int id;

	public static List<int> hasAchieves=new List<int>();//成就动画集合
	
	public int shouldShowId=-1;
	
	void Awake(){
		Instance=this;
		gameObject.SetActive(false);
		FJSocket2.Instance.onAchieveFinish += AchiveFinish;
	}

	void OnDestroy(){
		Instance=null;
		FJSocket2.Instance.onAchieveFinish -= AchiveFinish;
	}
	
	/// <summary>
	/// While gate 1-8 has guideFlag 1, the id is only stored in shouldShowId and nothing is shown.
	/// Otherwise an id is shown only if hasAchieves holds it, and it is removed there. Ids are
	/// 1-based, so id 3 reads iconNames[2] and achieveTitles[2].
	/// </summary>
	public void Show(int id){
		Debug.Log("---before Show Achieve 1-8:"+GateData.GetData("1-8").guideFlag+",contains:"+hasAchieves.Contains(id));
		if (GateData.GetData("1-8").guideFlag == 1) {
			shouldShowId=id;
			return;
		}
		if(!hasAchieves.Contains(id)){
			return;
		}
		Debug.Log("show achieve "+id);
		hasAchieves.Remove(id);
		this.id=id;
		TipController.Instance.gameObject.SetActive(false);
		icon.spriteName=PlayerData.Instance.iconNames[id-1];
		title.text=AchieveData.achieveTitles[id-1];
		gameObject.SetActive(true);
		if(id == shouldShowId){
			shouldShowId = -1;
		}
	}

	void AchiveFinish(int id){
		Loom.QueueOnMainThread(()=>{
			Show(id);
		});
	}

	public void GoActivity(){
		ActivityController.showPage=2;
		ActivityController.showAchieveIndex=id;
		gameObject.SetActive(false);
		UIController.Instance.GotoView(ViewID.ACTIVITY);
		TipController.Instance.gameObject.SetActive(false);
	}
}
