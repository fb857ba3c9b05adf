using UnityEngine;

/// <summary>
/// Board of an achievement package: achievements id*5-4 .. id*5 of package id.
/// Shows how many are done and, once all five are, the button of the package reward.
/// </summary>
public class AchieveBord : MonoBehaviour {

	public UILabel progress;
	public GameObject rewardBn;
	public UISprite box;

	// package id 1..13, by its place among the activity's boards
	public ushort id {
		get { return (ushort)(System.Array.IndexOf(ActivityController.Instance.achieveBords, this) + 1); }
	}

	public void Init()
	{
		int done = 0;
		for(int i = 1; i <= 5; i++)
		{
			if(PlayerData.Instance.achieveList[(ushort)(id * 5 - 5 + i)].state != 0) done++;
		}
		ushort state = PlayerData.Instance.achievePackageList[id].state;
		progress.text = done + "/5";
		rewardBn.SetActive(state == 1);
		box.spriteName = state == 2 ? "boxopen" : "box";
	}

	public void GetReward()
	{
		if(PlayerData.Instance.achievePackageList[id].state != 1) return;
		FJSocket2.Instance.SendGetAchievePackageReward(id);
		PlayerData.Instance.achievePackageList[id].state = 2;
		Init();
	}
}
