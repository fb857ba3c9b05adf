/*
 * A seven-day login reward panel. Start highlights today's box from PlayerData.loginDay and ticks
 * the earlier days. Each GetRewardN button only sends a claim when N equals loginDay. The server
 * result lists items, each shown by a popup staggered by 0.8 seconds. The panel then fades, shows
 * the help box and destroys itself once the popups have started.
 */
using UnityEngine;
using System.Collections;

public class DayRward : MonoBehaviour {
	public GameObject helpRewardPrefab;
	public UISprite[] daysbg;
	public GameObject[] tFlags;

	void Start () {
		FJSocket2.Instance.onDayRewardResult+=GetSuccess;
		for(int i=0;i<daysbg.Length;i++)
		{
			// loginDay is one-based: day 3 highlights box 2 and ticks boxes 0 and 1.
			if(i == PlayerData.loginDay-1)
			{
				daysbg[i].spriteName="rewardbord2";
			}
			else
			{
				daysbg[i].spriteName="rewardbord";
			}
		}
		for(int i=0;i<tFlags.Length;i++)
		{
			if(i < PlayerData.loginDay-1)
			{
				tFlags[i].SetActive(true);
			}
			else
			{
				tFlags[i].SetActive(false);
			}
		}
	}

	void OnDestroy()
	{
		FJSocket2.Instance.onDayRewardResult-=GetSuccess;
	}

	public void GetReward1()
	{
		if(PlayerData.loginDay == 1)
		{
			FJSocket2.Instance.SendDayReward();
		}
	}

	public void GetReward2()
	{
		if(PlayerData.loginDay == 2)
		{
			FJSocket2.Instance.SendDayReward();
		}
	}

	public void GetReward3()
	{
		if(PlayerData.loginDay == 3)
		{
			FJSocket2.Instance.SendDayReward();
		}
	}

	public void GetReward4()
	{
		if(PlayerData.loginDay == 4)
		{
			FJSocket2.Instance.SendDayReward();
		}
	}

	public void GetReward5()
	{
		if(PlayerData.loginDay == 5)
		{
			FJSocket2.Instance.SendDayReward();
		}
	}

	public void GetReward6()
	{
		if(PlayerData.loginDay == 6)
		{
			FJSocket2.Instance.SendDayReward();
		}
	}

	public void GetReward7()
	{
		if(PlayerData.loginDay == 7)
		{
			FJSocket2.Instance.SendDayReward();
		}
	}

	public void GetSuccess(string items)
	{
		Debug.Log("Get day reward:"+items);
		// The server callback is moved onto the main thread before any Unity calls.
		Loom.QueueOnMainThread(()=>{

			float waitTime=0;
			// Items are comma-separated "id-count" pairs, and empty entries are skipped. "5-2,8-1"
			// starts popups at 0 and 0.8 seconds, leaves waitTime at 1.6 and deletes the panel
			// after 3.1 seconds.
			if(!items.Equals(string.Empty))
			{
				string[] item=items.Split(',');
				for(int i=0;i<item.Length;i++)
				{
					if(!item[i].Equals(string.Empty))
					{
						string[] idAndCount=item[i].Split('-');
						StartCoroutine(ShowItem(int.Parse(idAndCount[0]),int.Parse(idAndCount[1]),waitTime));
						waitTime+=0.8f;
					}
				}
			}

			// The panel is faded rather than deactivated, because deactivating would stop the
			// ShowItem coroutines running on this object.
			this.GetComponent<UIPanel>().alpha=0.01f;
			Invoke("ShowBox",0.4f);
			Invoke("Del",1.5f+waitTime);
		});
	}

	private void ShowBox()
	{
		MenuController.Instance.ShowHelpBox();
	}

	private void Del()
	{
		Destroy(this.gameObject);
	}

	private IEnumerator ShowItem(int id,int count,float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		GameObject obj=Instantiate(this.helpRewardPrefab);
		// Popups go under this panel's parent, so Del destroying this panel leaves them in place.
		obj.transform.parent=this.transform.parent;
		obj.transform.localScale=Vector3.one;
		obj.transform.localPosition=Vector3.zero;

		HelpReward hr=obj.GetComponent<HelpReward>();
		hr.SetData(id,count);
		hr.Play();
	}
}
