/*
 * Runs the ranked screen from data pushed over FJSocket2. When enabled, it asks the server for the
 * player's own rank and for friend ranks. The replies arrive as socket events, and each handler
 * queues its UI work through Loom.QueueOnMainThread. The full rank list is paged in blocks of 20,
 * either on demand or as the scroll view is dragged past its end. The claim button rolls a reward
 * by rank bracket, shows each item with a staggered animation and sends the granted list to the
 * server. A first-time guide moves two markers onto the cover panel until the cover is clicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class YueQianController : MonoBehaviour
{
	public GameObject ItemPrefab;
	public GameObject scrollPanel;
	public UIGrid grid;
	public UILabel myRank;
	public UILabel myRank2;
	public UILabel remainCount;
	public XLFriendItem[] f4;

	public UISprite getXLRewardBn;
	public GameObject rewardBox;
	public UISprite boxSp;

	public GameObject helpRewardPrefab;

	DialogController dialogController;
	private Transform panel_cover;
	public Transform yueqianGuide;
	public Transform xinglieGuide;
	public Transform oldParent;
	public GameObject panel_rank;

	/// <summary>
	/// While true, the next AddItem resets the scroll view and reveals the rows one by one;
	/// HideRank sets it back so that reopening animates again.
	/// </summary>
	bool firstShowRank = true;
	public float delayTime = 0.1f;

	/// <summary>
	/// Static, so the flag outlives this component; HideGuide clears it once the guide has been
	/// dismissed.
	/// </summary>
	public static bool showYueqianGuide = false;

	/// <summary>
	/// Set by ShowRewardBox (1 to 7) and read by SendGetXLReward to pick the reward table; it stays
	/// 0 until a box has been shown.
	/// </summary>
	int boxType;

	void Awake ()
	{
		// Subscribes to the dialog's finish event only while the guide sequence is unfinished or
		// gate 1-6 still has guide flag 1; otherwise dialogController stays null.
		if (PlayerData.Instance.guideNo < PlayerData.guideLength || GateData.GetData ("1-6").guideFlag == 1) {
			if (dialogController == null) {
				dialogController = UIController.Instance.dialogController;
			}
			dialogController.onFinish += DialogFinish;
		}
		panel_cover = UIController.Instance.panel_cover;
	}

	void Start ()
	{
        scrollPanel.GetComponent<UIScrollView> ().onDragFinished += ScrollBottom;
		FJSocket2.Instance.onRecharge += UpdateXLCount;
	}

	void ScrollBottom ()
	{
		SpringPanel sp = scrollPanel.GetComponent<UIScrollView> ().GetComponent<SpringPanel> ();
		// A spring target above 100 means the list was pulled past its end. The next page starts
		// after the rows already loaded, so with 20 loaded it requests rank 21 onward.
		if (sp != null && sp.enabled == true && sp.target.y > 100) {
			Debug.Log ("xl rank ScrollBottom" + sp.target.y);
			FJSocket2.Instance.SendXLRank ((uint)(PlayerData.Instance.allXLRank.Count + 1), 20);
		}
	}

	void OnDestroy ()
	{
		UnityEngine.Debug.Log ("YueQianController destroy");
		FJSocket2.Instance.onXLRank -= RefreshRank;
		FJSocket2.Instance.onSelfXLRank -= ShowMyRank;
		FJSocket2.Instance.onFriendXLRank -= ShowF4;
        FJSocket2.Instance.onRecharge -= UpdateXLCount;
		if (dialogController != null) {
			dialogController.onFinish -= DialogFinish;
		}
	}

	void DialogFinish ()
	{
		if (showYueqianGuide) {
			panel_cover.gameObject.SetActive (true);
			// The guide markers are reparented under the cover panel so they show above it.
			// UIController.ParentChange is called after each move.
			yueqianGuide.parent = panel_cover;
			yueqianGuide.FindChild ("guide").gameObject.SetActive (true);
			ParentChange(yueqianGuide);
			xinglieGuide.parent = panel_cover;
			xinglieGuide.FindChild ("guide").gameObject.SetActive (true);
			ParentChange(xinglieGuide);
			CoverController.Instance.onClickCover += HideGuide;
		}
	}

	public void HideGuide ()
	{
		// HideGuide is also called from both battle buttons, so this check turns it into a no-op
		// once the guide is gone.
		if (showYueqianGuide) {
			panel_cover.gameObject.SetActive (false);
			yueqianGuide.parent = oldParent;
			yueqianGuide.FindChild ("guide").gameObject.SetActive (false);
			ParentChange(yueqianGuide);
			xinglieGuide.parent = oldParent;
			xinglieGuide.FindChild ("guide").gameObject.SetActive (false);
			ParentChange(xinglieGuide);
			CoverController.Instance.onClickCover -= HideGuide;
			showYueqianGuide = false;
			// Marks the gate 1-6 guide as done (flag 2), both locally and on the server.
			GateData.GetData ("1-6").guideFlag = 2;
			FJSocket2.Instance.SendGateGuideFlag (1, 6, 2);
		}
	}

	void ParentChange (Transform obj)
	{
		UIController.Instance.ParentChange(obj);
	}

	void OnEnable ()
	{
		// Each handler is added only when the event has no subscribers, so repeated enabling does
		// not stack duplicate handlers. OnDestroy removes them.
		if (FJSocket2.Instance.onXLRank == null) {
			FJSocket2.Instance.onXLRank += RefreshRank;
		}
		if (FJSocket2.Instance.onSelfXLRank == null) {
			FJSocket2.Instance.onSelfXLRank += ShowMyRank;
		}
		FJSocket2.Instance.SendMyXL ();
		if (FJSocket2.Instance.onFriendXLRank == null) {
			FJSocket2.Instance.onFriendXLRank += ShowF4;
		}
		FJSocket2.Instance.SendFriendXL (10);
		// Dialog 15 is the one whose finish triggers DialogFinish and shows the guide markers.
		if (showYueqianGuide) {
			PlayerData.Instance.dialogNo = 15;
			dialogController.Play ();
		}
		// Remaining attempts are the owned count minus the used count; UpdateXLCount recomputes
		// this after a recharge event.
		remainCount.text = (PlayerData.Instance.hasXLCount - PlayerData.Instance.usedXLCount).ToString ();
	}

	void OnDisable ()
	{
	}

    void UpdateXLCount(ushort vip)
	{
        Loom.QueueOnMainThread(() =>
        {
			remainCount.text = (PlayerData.Instance.hasXLCount - PlayerData.Instance.usedXLCount).ToString();
		});
	}

	public void ShowRewardBox ()
	{
		// A rank of 0 or below means there is no reward, so the box stays hidden and boxType keeps
		// its previous value.
		if (PlayerData.Instance.selfXLRank > 0) {
			rewardBox.SetActive (true);
		} else {
			return;
		}
		// Maps rank to a box: 1, 2 and 3 each get their own box, 4 to 10 get type 4, 11 to 100
		// type 5, 101 to 1000 type 6, and 1001 or more type 7. For example, rank 57 gives type 5
		// and sprite item304.
		if (PlayerData.Instance.selfXLRank == 1) {
			boxSp.spriteName = "item301";
			boxType = 1;
		} else if (PlayerData.Instance.selfXLRank == 2) {
			boxSp.spriteName = "item302";
			boxType = 2;
		} else if (PlayerData.Instance.selfXLRank == 3) {
			boxSp.spriteName = "yinhebox";
			boxType = 3;
		} else if (PlayerData.Instance.selfXLRank >= 4 && PlayerData.Instance.selfXLRank <= 10) {
			boxSp.spriteName = "item303";
			boxType = 4;
		} else if (PlayerData.Instance.selfXLRank >= 11 && PlayerData.Instance.selfXLRank <= 100) {
			boxSp.spriteName = "item304";
			boxType = 5;
		} else if (PlayerData.Instance.selfXLRank >= 101 && PlayerData.Instance.selfXLRank <= 1000) {
			boxSp.spriteName = "item305";
			boxType = 6;
		} else if (PlayerData.Instance.selfXLRank >= 1001) {
			boxSp.spriteName = "item306";
			boxType = 7;
		}
	}
    
	public void SendGetXLReward ()
	{
		// The claim is allowed only while the reward flag is nonzero. It is zeroed below, so a
		// second click only logs.
		if (PlayerData.Instance.getXLReward != 0) {
			// Collects granted items as comma-separated id-count pairs. The first item shows at
			// once and each further granted item is delayed 0.8 seconds more. For example, type 1
			// with a first roll of 0.3 gives 2-100,51-2,41-5,31-1 at 0, 0.8, 1.6 and 2.4 seconds;
			// a roll above 0.5 drops 51-2 and shifts the rest earlier.
			StringBuilder sb = new StringBuilder ();
			if (boxType == 1) {
				sb.Append ("2-100");
				float waitTime = 0f;
				StartCoroutine (ShowItem (2, 100, waitTime));
				float rate = UnityEngine.Random.value;
				// Random.value lies in 0 to 1, so this grant happens with probability about 0.5.
				// Each later roll in these branches is independent.
				if (rate <= 0.5f) {
					waitTime += 0.8f;
					sb.Append (",51-2");
					StartCoroutine (ShowItem (51, 2, waitTime));
				}
				waitTime += 0.8f;
				sb.Append (",41-5");
				StartCoroutine (ShowItem (41, 5, waitTime));
				waitTime += 0.8f;
				sb.Append (",31-1");
				StartCoroutine (ShowItem (31, 1, waitTime));
			} else if (boxType == 2) {
				sb.Append ("2-80");
				float waitTime = 0f;
				StartCoroutine (ShowItem (2, 80, waitTime));
				float rate = UnityEngine.Random.value;
				if (rate <= 0.4f) {
					waitTime += 0.8f;
					sb.Append (",51-2");
					StartCoroutine (ShowItem (51, 2, waitTime));
				}
				waitTime += 0.8f;
				sb.Append (",41-3");
				StartCoroutine (ShowItem (41, 3, waitTime));
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.8f) {
					waitTime += 0.8f;
					sb.Append (",34-1");
					StartCoroutine (ShowItem (34, 1, waitTime));
				}
			} else if (boxType == 3) {
				sb.Append ("2-50");
				float waitTime = 0f;
				StartCoroutine (ShowItem (2, 50, waitTime));
				float rate = UnityEngine.Random.value;
				if (rate <= 0.8f) {
					waitTime += 0.8f;
					sb.Append (",51-1");
					StartCoroutine (ShowItem (51, 1, waitTime));
				}
				waitTime += 0.8f;
				sb.Append (",41-2");
				StartCoroutine (ShowItem (41, 2, waitTime));
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.6f) {
					waitTime += 0.8f;
					sb.Append (",34-1");
					StartCoroutine (ShowItem (34, 1, waitTime));
				}
			} else if (boxType == 4) {
				sb.Append ("2-30");
				float waitTime = 0f;
				StartCoroutine (ShowItem (2, 30, waitTime));
				waitTime += 0.8f;
				sb.Append (",11-100");
				StartCoroutine (ShowItem (11, 100, waitTime));
				waitTime += 0.8f;
				sb.Append (",12-30");
				StartCoroutine (ShowItem (12, 30, waitTime));
			} else if (boxType == 5) {
				sb.Append ("2-20");
				float waitTime = 0f;
				StartCoroutine (ShowItem (2, 20, waitTime));
				waitTime += 0.8f;
				sb.Append (",11-100");
				StartCoroutine (ShowItem (11, 100, waitTime));
				waitTime += 0.8f;
				sb.Append (",12-30");
				StartCoroutine (ShowItem (12, 30, waitTime));
			} else if (boxType == 6) {
				sb.Append ("1-5000");
				float waitTime = 0f;
				StartCoroutine (ShowItem (1, 5000, waitTime));

				float rate = UnityEngine.Random.value;
				if (rate <= 0.3f) {
					waitTime += 0.8f;
					sb.Append (",11-40");
					StartCoroutine (ShowItem (11, 40, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.3f) {
					waitTime += 0.8f;
					sb.Append (",12-10");
					StartCoroutine (ShowItem (12, 10, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.1f) {
					waitTime += 0.8f;
					sb.Append (",31-5");
					StartCoroutine (ShowItem (31, 5, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.1f) {
					waitTime += 0.8f;
					sb.Append (",32-5");
					StartCoroutine (ShowItem (32, 5, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.1f) {
					waitTime += 0.8f;
					sb.Append (",33-5");
					StartCoroutine (ShowItem (33, 5, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.2f) {
					waitTime += 0.8f;
					sb.Append (",41-1");
					StartCoroutine (ShowItem (41, 1, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.2f) {
					waitTime += 0.8f;
					sb.Append (",51-1");
					StartCoroutine (ShowItem (51, 1, waitTime));
				}
			} else if (boxType == 7) {
				sb.Append ("1-5000");
				float waitTime = 0f;
				StartCoroutine (ShowItem (1, 5000, waitTime));

				float rate = UnityEngine.Random.value;
				if (rate <= 0.3f) {
					waitTime += 0.8f;
					sb.Append (",11-20");
					StartCoroutine (ShowItem (11, 20, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.3f) {
					waitTime += 0.8f;
					sb.Append (",12-5");
					StartCoroutine (ShowItem (12, 5, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.1f) {
					waitTime += 0.8f;
					sb.Append (",31-1");
					StartCoroutine (ShowItem (31, 1, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.1f) {
					waitTime += 0.8f;
					sb.Append (",32-1");
					StartCoroutine (ShowItem (32, 1, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.1f) {
					waitTime += 0.8f;
					sb.Append (",33-1");
					StartCoroutine (ShowItem (33, 1, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.2f) {
					waitTime += 0.8f;
					sb.Append (",41-1");
					StartCoroutine (ShowItem (41, 1, waitTime));
				}
				
				rate = UnityEngine.Random.value;
				if (rate <= 0.2f) {
					waitTime += 0.8f;
					sb.Append (",51-1");
					StartCoroutine (ShowItem (51, 1, waitTime));
				}
			}

			// Only the items actually rolled are reported. If boxType is 0, no branch matches and
			// an empty string is sent.
			FJSocket2.Instance.SendGetXlReward (sb.ToString ());
			
			// Disabling the collider as well as greying the sprite keeps the button from taking
			// further clicks until ShowMyRank enables it again.
			PlayerData.Instance.getXLReward = 0;
			getXLRewardBn.color = Color.gray;
			getXLRewardBn.GetComponent<BoxCollider>().enabled = false;
			rewardBox.SetActive (false);
		} else {
			UnityEngine.Debug.Log (" bn PlayerData.Instance.getXLReward:0");
		}
	}

	/// <summary>
	/// Spawns one reward popup under this object after the given delay; the popups for one claim
	/// all start at the same time and are staggered only by waitTime.
	/// </summary>
	IEnumerator ShowItem (int id, int count, float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		GameObject obj = Instantiate (helpRewardPrefab);
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		HelpReward hr = obj.GetComponent<HelpReward> ();
		hr.SetData (id, count);
		hr.Play ();
	}

	/// <summary>
	/// Used by AddItem to reveal an existing rank row after a delay.
	/// </summary>
	IEnumerator ShowItem (GameObject obj, float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		obj.SetActive (true);
	}

	/// <summary>
	/// Swaps every position with a random index anywhere in the array, shuffling the friend ids in
	/// place.
	/// </summary>
	void Shuffle (uint[] cards)
	{
		for (int i = 0; i < cards.Length; i++) {
			uint temp = cards [i];
			int randomIndex = UnityEngine.Random.Range (0, cards.Length);
			cards [i] = cards [randomIndex];
			cards [randomIndex] = temp;
		}
	}

	/// <summary>
	/// Walks ids from last to first and takes each one with probability remaining/i, filling chosen
	/// from the back. Once remaining equals i the rate is 1, so exactly count ids are picked when
	/// ids has at least count entries. For example, with 3 to pick from 5, the first rate is 0.6.
	/// </summary>
	uint[] ChooseSet (int count, uint[] ids)
	{
		uint[] chosen = new uint[count];
		int remaining = count;
		for (int i=ids.Length; i>0; i--) {
			float rate = (float)remaining / i;
			if (UnityEngine.Random.value <= rate) {
				remaining -= 1;
				chosen [remaining] = ids [i - 1];
				if (remaining == 0)
					break;
			}
		}
		return chosen;
	}

	List<KeyValuePair<uint, RankItemData>> DictionarySortByZl (Dictionary<uint,RankItemData> dic)
	{
		// Orders entries by zl, highest first. An empty dictionary gives null rather than an empty
		// list.
		if (dic.Count > 0) {
			List<KeyValuePair<uint,RankItemData>> listData = new List<KeyValuePair<uint, RankItemData>> (dic);
			listData.Sort ((s1, s2) => {
				return s2.Value.zl.CompareTo (s1.Value.zl);
			});
			return listData;
		} else {
			return null;
		}
	}
    
	List<KeyValuePair<uint, RankItemData>> DictionarySortByRank (Dictionary<uint,RankItemData> dic)
	{
		// Orders entries by ascending key, the rank. An empty dictionary gives an empty list, so
		// AddItem simply adds no rows.
		if (dic.Count > 0) {
			List<KeyValuePair<uint,RankItemData>> listData = new List<KeyValuePair<uint, RankItemData>> (dic);
			listData.Sort ((s1, s2) => {
				return s1.Key.CompareTo (s2.Key);
			});
			return listData;
		} else {
			return new List<KeyValuePair<uint, RankItemData>> ();
		}
	}

	void ShowF4 ()
	{
		Loom.QueueOnMainThread (() => {
			int index = 0;
			// Copies the friend ranks, which are the dictionary keys, into an array so they can be
			// shuffled and sampled.
			uint[] friendRanks = new uint[PlayerData.Instance.friendXLRank.Count];
			foreach (uint item in PlayerData.Instance.friendXLRank.Keys) {
				friendRanks [index] = item;
				index++;
			}
			Shuffle (friendRanks);
			uint[] showRanks = null;
			// Three or fewer friends are all shown; otherwise 3 are drawn at random.
			if (friendRanks.Length <= 3) {
				showRanks = friendRanks;
			} else {
				showRanks = ChooseSet (3, friendRanks);
			}
			UnityEngine.Debug.Log ("PlayerData.Instance.lastPlane:" + PlayerData.Instance.lastPlane);
			RankItemData self = PlayerData.Instance.myXLRankItemData;
			Dictionary<uint,RankItemData> shown = new Dictionary<uint, RankItemData> ();
			for (int i = 0; i < showRanks.Length; i++) {
				shown.Add (showRanks [i], PlayerData.Instance.friendXLRank [showRanks [i]]);
			}
			// The player's own entry is added under its rank key, so the sort is never empty and
			// at most four entries are shown.
			shown.Add (self.rank, self);
			List<KeyValuePair<uint, RankItemData>> sorted = DictionarySortByZl (shown);
			// Slots are filled in descending zl order. Slots beyond the number of entries are
			// hidden, and destroyed slots are skipped.
			for (int i = 0; i < f4.Length; i++) {
				if (f4 [i].gameObject == null)
					continue;
				if (i < sorted.Count) {
					f4 [i].SetData (sorted [i].Value);
					f4 [i].gameObject.SetActive (true);
				} else {
					f4 [i].gameObject.SetActive (false);
				}
			}
		});
	}

	void ShowMyRank ()
	{
		Loom.QueueOnMainThread (() => {
			myRank.text = PlayerData.Instance.selfXLRank.ToString ();
			myRank2.text = PlayerData.Instance.selfXLRank.ToString ();
			// The claim button is active only when the player has a nonzero rank and the server
			// reports an unclaimed reward.
			if (PlayerData.Instance.selfXLRank != 0) {
				UnityEngine.Debug.Log (PlayerData.Instance.selfXLRank + ",get xl reward:" + PlayerData.Instance.getXLReward);
				if (PlayerData.Instance.getXLReward != 0) {
					getXLRewardBn.color = Color.white;
					getXLRewardBn.GetComponent<BoxCollider> ().enabled = true;
				} else {
					getXLRewardBn.color = Color.gray;
					getXLRewardBn.GetComponent<BoxCollider> ().enabled = false;
				}
			} else {
				UnityEngine.Debug.Log ("self xl rank 0");
				getXLRewardBn.color = Color.gray;
				getXLRewardBn.GetComponent<BoxCollider> ().enabled = false;
			}
		});
	}

	void RefreshRank ()
	{
		Loom.QueueOnMainThread (() => {
			AddItem ();
		});
	}

	public void Back ()
	{
		UIController.Instance.GotoView (ViewID.MENU);
	}

	public void GoReady1 ()
	{
		HideGuide ();

		PlayerData.Instance.battleMode = 1;
		Ready ();
	}

	public void GoReady2 ()
	{
		HideGuide ();
		// Mode 2 needs a remaining attempt. With none left, a tip is shown and the view does not
		// change.
		if (PlayerData.Instance.usedXLCount >= PlayerData.Instance.hasXLCount) {
			TipController.Instance.Show ("tip38");
		} else {
			PlayerData.Instance.battleMode = 2;
			Ready ();
		}
	}

	void Ready ()
	{
		UIController.Instance.GotoView (ViewID.READY);
	}

	public void ShowRank ()
	{
		panel_rank.SetActive (true);
		LittleLoad.Instance.Show ();
		// Fewer than 20 cached rows means the first page is fetched. Its reply reaches AddItem
		// through RefreshRank, which also hides the loading indicator.
		if (PlayerData.Instance.allXLRank.Count < 20) {
			FJSocket2.Instance.SendXLRank (1, 20);
		} else {
			AddItem ();
		}
	}

	public void HideRank ()
	{
		firstShowRank = true;
		panel_rank.SetActive (false);
	}

	public void AddItem ()
	{
		List<KeyValuePair<uint,RankItemData>> sorted = DictionarySortByRank (PlayerData.Instance.allXLRank);
		for (int i = 0; i < sorted.Count; i++) {
			string itemName;
			// Row names are padded to two digits so existing rows can be found and reused, for
			// example item03 for index 3 and item12 for index 12.
			if (i < 10) {
				itemName = "item0" + i;
			} else {
				itemName = "item" + i;
			}
			// Reusing an existing row just refreshes its data, so new pages only add rows beyond
			// those already present.
			Transform item = grid.transform.FindChild (itemName);
			if (item == null) {
				GameObject newItem = Instantiate (ItemPrefab);
				newItem.name = itemName;
				newItem.transform.parent = grid.transform;
				newItem.transform.localPosition = Vector3.zero;
				newItem.transform.localScale = Vector3.one;
				newItem.GetComponent<UIDragScrollView> ().scrollView = scrollPanel.GetComponent<UIScrollView>();
				RankItem ri = newItem.GetComponent<RankItem> ();
				ri.SetData (PlayerData.Instance.allXLRank [sorted [i].Key]);
			} else {
				RankItem ri = item.GetComponent<RankItem> ();
				ri.SetData (PlayerData.Instance.allXLRank [sorted [i].Key]);
			}
		}
		grid.Reposition ();
		if (firstShowRank) {
			firstShowRank = false;
			//The animation didn’t show less picture part, need to add scroll views and panel node back to its original position。
			scrollPanel.GetComponent<UIScrollView> ().ResetPosition ();
			// All rows are hidden and then revealed in order: the first after 0.2 seconds and each
			// later one delayTime after the previous, for example 0.2, 0.3 and 0.4 seconds with
			// the default 0.1.
			for (int i = 0; i < grid.transform.childCount; i++) {
				grid.transform.GetChild (i).gameObject.SetActive (false);
			}
			float waitTime = 0.2f;
			for (int i = 0; i < grid.transform.childCount; i++) {
				StartCoroutine (ShowItem (grid.transform.GetChild (i).gameObject, waitTime));
				waitTime += delayTime;
			}
		}
		// Hides the loading indicator shown by ShowRank, whether this run came directly or through
		// a server reply.
		LittleLoad.Instance.Hide ();
	}
}
