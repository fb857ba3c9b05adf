using UnityEngine;

/// <summary>
/// Info popup of a stage on the stage map: its level, enemy power, rewards, stars and
/// remaining attempts. Go leads to READY; a locked stage can be force-unlocked on the server.
/// </summary>
public class GateInfo : MonoBehaviour {

	public UILabel title;
	public UILabel lv;
	public UILabel power;
	public UILabel remain;
	public UILabel story;
	public UISprite[] stars;
	public UISprite rewardF;		//first clear reward, "itemId-count,..." (the first is shown)
	public UILabel rewardFCount;
	public UISprite rewardS;		//reward of every clear
	public UILabel rewardSCount;
	public GameObject goBn;
	public GameObject unlockBn;

	private GateData data;
	private GateButton button;

	void OnEnable()
	{
		FJSocket2.Instance.onForceUnlock += OnForceUnlock;
	}

	void OnDisable()
	{
		FJSocket2.Instance.onForceUnlock -= OnForceUnlock;
	}

	public void Show(GateData data, GateButton button)
	{
		this.data = data;
		this.button = button;
		gameObject.SetActive(true);

		title.text = data.num;
		lv.text = data.lv.ToString();
		power.text = ((int)data.epw).ToString();
		remain.text = data.remainCount + "/" + data.aTimes;
		story.text = data.story;
		for(int i = 0; i < stars.Length; i++)
		{
			stars[i].gameObject.SetActive(i < data.starCount);
		}
		SetReward(rewardF, rewardFCount, data.rewardF);
		SetReward(rewardS, rewardSCount, data.rewardS);

		bool locked = data.isLock && !data.forceUnlock;
		goBn.SetActive(!locked);
		unlockBn.SetActive(locked);
	}

	void SetReward(UISprite sprite, UILabel count, string reward)
	{
		sprite.gameObject.SetActive(!string.IsNullOrEmpty(reward));
		if(string.IsNullOrEmpty(reward)) return;
		string[] strs = reward.Split(',')[0].Split('-');
		sprite.spriteName = "item" + strs[0];
		count.text = "x" + strs[1];
	}

	public void Go()
	{
		gameObject.SetActive(false);
		UIController.Instance.GotoView(ViewID.READY);
	}

	public void ForceUnlock()
	{
		FJSocket2.Instance.SendForceUnlock((ushort)PlayerData.Instance.bigGateId, (ushort)PlayerData.Instance.smallGateId);
	}

	void OnForceUnlock(int result)
	{
		Loom.QueueOnMainThread(delegate {
			if(result != 0)
			{
				TipController.Instance.ShowBuy2();
				return;
			}
			data.forceUnlock = true;
			button.SetLock();
			Show(data, button);
		});
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
