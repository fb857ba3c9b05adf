/*
 * Drives the helper-selection screen. When enabled, it requests friend and stranger power rankings
 * over the socket and fills two NGUI grids with HelperItem rows as the replies arrive. It also
 * keeps the chosen helper's details in PlayerData. Socket handlers hand their UI work to
 * Loom.QueueOnMainThread before touching objects. On a first visit, the stranger list starts a
 * guide that lifts tabs and buttons onto the cover layer, plays a dialog, points at a row's cost
 * button and ends in GoGame. GoGame checks money against the helper's cost and sends the battle
 * start request, whose reply loads the next scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperController : MonoBehaviour
{
		public GameObject tab1;
		public GameObject tab2;
		/// <summary>
		/// Original parent of tab1, saved while the guide lifts the tabs onto the cover and used
		/// later to put both tabs back.
		/// </summary>
		private Transform tabParent;

		public UIScrollView friendScrollView;
		public UIScrollView strangerScrollView;
		public UIGrid friendGrid;
		public UIGrid strangerGrid;

		public GameObject itemPrefab;

		/// <summary>
		/// Panel showing the selected helper; it is hidden whenever no helper is set.
		/// </summary>
		public HelperItem curHelper;
		/// <summary>
		/// Rank entry of the selected helper; null means no helper, and GoGame then charges a cost
		/// of 0.
		/// </summary>
		private RankItemData curHelperData;

		/// <summary>
		/// Set in Start and cleared in OnDestroy; HelperItem calls NextCover through it during the
		/// guide.
		/// </summary>
		public static  HelperController Instance;

		public GameObject tip1;
		/// <summary>
		/// The start-game button, lifted onto the cover in the last guide step and returned to this
		/// object in GoGame.
		/// </summary>
		public Transform goTrans;
		private DialogController dialogController;
		/// <summary>
		/// First stranger row this controller created; the guide highlights its cost button.
		/// </summary>
		private HelperItem topStangerHelper;

		void Awake ()
		{
				// Subscribed once per object here rather than in OnEnable; OnDestroy removes it
				// together with the other socket handlers.
				FJSocket2.Instance.onFriendPowerRank += RefreshFriendHelpers;
		}

		void Start ()
		{
				UIEventListener.Get (tab1).onClick += ClickTab1;
				UIEventListener.Get (tab2).onClick += ClickTab2;
				// The friend tab starts as the selected one, so only the stranger tab is dimmed.
				tab2.GetComponent<UISprite> ().color = Color.gray;

				Instance = this;
				FJSocket2.Instance.onYQBattleBegin += YQBegin;
				FJSocket2.Instance.onXLBattleBegin += XLBegin;
		}

		void OnDestroy ()
		{
				UIEventListener.Get (tab1).onClick -= ClickTab1;
				UIEventListener.Get (tab2).onClick -= ClickTab2;
				FJSocket2.Instance.onFriendPowerRank -= RefreshFriendHelpers;
				FJSocket2.Instance.onStrangerPowerRank -= RefreshStrangerHelpers;
				FJSocket2.Instance.onSetHelper -= SetCurHelper;
				FJSocket2.Instance.onYQBattleBegin -= YQBegin;
				FJSocket2.Instance.onXLBattleBegin -= XLBegin;

				Instance = null;
		}

		void OnEnable ()
		{
				// Each time the screen opens, fresh friend and stranger rankings are requested.
				// The null checks add the stranger and set-helper handlers only when no handler is
				// attached, so re-enabling does not stack them.
				FJSocket2.Instance.SendFriendPower (10);
				if (FJSocket2.Instance.onStrangerPowerRank == null) {
						FJSocket2.Instance.onStrangerPowerRank += RefreshStrangerHelpers;
				}
				FJSocket2.Instance.SendStrangerPower ();
				if (FJSocket2.Instance.onSetHelper == null) {
						FJSocket2.Instance.onSetHelper += SetCurHelper;
				}
				curHelper.gameObject.SetActive (false);
				// A helper left over from before is cleared by asking the server for helper 0. The
				// reply reaches SetCurHelper, which also hides the spinner that SetNullHelper
				// shows.
				if (PlayerData.Instance.helperId != 0) {
						SetNullHelper ();
				}
		}

		void OnDisable ()
		{
		
		}

		private void YQBegin (int result)
		{
				// The reply is handled on the main thread. OK loads the Load scene with Main as
				// its target, MoneyLack shows a tip, and any other code does nothing.
				Loom.QueueOnMainThread (() => {
						if (result == (int)ErrorBattleBeginCode.OK) {
								SceneLoading.TargetScene = "Main";
								Application.LoadLevel ("Load");
						} else if (result == (int)ErrorBattleBeginCode.MoneyLack) {
								TipController.Instance.Show ("tip7");
						}
				});
		}

		private void XLBegin (int result)
		{
				// Same outcome as YQBegin, but the result is checked first, so nothing is queued
				// for other codes.
				if (result == (int)ErrorBattleBeginCode.OK) {
						Loom.QueueOnMainThread (() => {
								SceneLoading.TargetScene = "Main";
								Application.LoadLevel ("Load");
						});
				} else if (result == (int)ErrorBattleBeginCode.MoneyLack) {
						Loom.QueueOnMainThread (() => {
								TipController.Instance.Show ("tip7");
						});
				}
		}

		/// <summary>
		/// Reply handler for set-helper. The visible tab decides which ranking the helper is looked
		/// up in, and helperIsStranger records that choice. The entry's help level, name, power and
		/// plane are copied into PlayerData. With helperId 0, those fields reset to empty values
		/// and plane 1. In both cases the loading spinner is hidden.
		/// </summary>
		public void SetCurHelper ()
		{
				Loom.QueueOnMainThread (() => {
						Debug.Log ("set cur helper");
						if (PlayerData.Instance.helperId != 0) {
								curHelper.gameObject.SetActive (true);
								if (strangerScrollView.gameObject.activeSelf) {
										// FindRankById returns the entry's rank, which is then
										// used as the dictionary key, so this relies on each
										// ranking being keyed by rank.
										curHelperData = PlayerData.Instance.strangerPowerRank [FindRankById (PlayerData.Instance.strangerPowerRank, PlayerData.Instance.helperId)];
										curHelper.SetData (curHelperData);
										PlayerData.Instance.helperIsStranger = true;
								} else {
										curHelperData = PlayerData.Instance.friendPowerRank [FindRankById (PlayerData.Instance.friendPowerRank, PlayerData.Instance.helperId)];
										curHelper.SetData (curHelperData);
										PlayerData.Instance.helperIsStranger = false;
								}
								PlayerData.Instance.helperHelpLevel = curHelperData.helpLv;
								PlayerData.Instance.helperName = curHelperData.name;
								PlayerData.Instance.helperPower = curHelperData.zl;
								PlayerData.Instance.helperPlane = curHelperData.plane;
						} else {
								curHelperData = null;
								PlayerData.Instance.helperHelpLevel = 0;
								PlayerData.Instance.helperName = "";
								PlayerData.Instance.helperPower = 0;
								PlayerData.Instance.helperPlane = 1;
								curHelper.gameObject.SetActive (false);
								curHelper.SetName ("");
								curHelper.SetInfo ("");
								curHelper.SetCost (0);
								curHelper.SetPlane (1);
						}
						LittleLoad.Instance.Hide ();
				});
		}

		public void SetNullHelper ()
		{
				if (PlayerData.Instance.helperId != 0) {
						FJSocket2.Instance.SendSetHelper (0, 0);
						LittleLoad.Instance.Show ();
				}
		}

		/// <summary>
		/// Linear search by player id; returns the matching entry's rank, or 0 when no entry
		/// matches.
		/// </summary>
		private uint FindRankById (Dictionary<uint, RankItemData> dic, uint id)
		{
				foreach (uint item in dic.Keys) {
						if (dic [item].id == id) {
								return dic [item].rank;
						}
				}
				return 0;
		}

		private void RefreshFriendHelpers ()
		{
				Loom.QueueOnMainThread (() => {
						Debug.Log ("RefreshFriendHelpers()");
						AddFriendItem ();
				});
		}
	
		private void RefreshStrangerHelpers ()
		{
				Loom.QueueOnMainThread (() => {
						AddStrangerItem ();
				});
		}

		/// <summary>
		/// Rows are named by position with a two-digit suffix: index 3 gives item03 and index 12
		/// gives item12. A row already carrying that name is refilled instead of recreated. Order
		/// follows the dictionary's key order.
		/// </summary>
		private void AddFriendItem ()
		{
				Debug.Log (PlayerData.Instance.friendPowerRank.Count + " AddFriendItem() PlayerData.Instance.helperId:" + PlayerData.Instance.helperId);
				int i = 0;
				string objName;
				foreach (uint item in PlayerData.Instance.friendPowerRank.Keys) {
						if (i < 10) {
								objName = "item0" + i;
						} else {
								objName = "item" + i;
						}
						Transform trans = friendGrid.transform.FindChild (objName);
						Debug.Log ("friend zl rank:" + item + ",objName:" + objName);
						if (trans == null) {
								//create obj
								GameObject obj = Instantiate (itemPrefab);
								obj.name = objName;
								obj.transform.parent = friendGrid.transform;
								obj.transform.localPosition = Vector3.zero;
								obj.transform.localScale = Vector3.one;
								// A new row must point its drag script at this scroll view so that
								// dragging a row scrolls the list.
								obj.GetComponent<UIDragScrollView> ().scrollView = friendScrollView;
								HelperItem helperItem = obj.GetComponent<HelperItem> ();
								helperItem.SetData (PlayerData.Instance.friendPowerRank [item]);
						} else {
								HelperItem helperItem = trans.GetComponent<HelperItem> ();
								helperItem.SetData (PlayerData.Instance.friendPowerRank [item]);
						}
						i++;
				}
				friendGrid.Reposition ();
				// With fewer than 10 rows, the list is snapped back to its start position.
				if (PlayerData.Instance.friendPowerRank.Count < 10) {
						friendScrollView.ResetPosition ();
				}
		}

		private void AddStrangerItem ()
		{
				int i = 0;
				foreach (uint item in PlayerData.Instance.strangerPowerRank.Keys) {
						// Stranger rows are numbered from 1, so the first entry looks for item01.
						Transform trans = strangerGrid.transform.FindChild ("item0" + (i + 1));
						if (trans == null) {
								//create obj
								GameObject obj = Instantiate (itemPrefab);
								obj.name = "item0" + (i + 1);
								obj.transform.parent = strangerGrid.transform;
								obj.transform.localPosition = Vector3.zero;
								obj.transform.localScale = Vector3.one;
								obj.GetComponent<UIDragScrollView> ().scrollView = strangerScrollView;
								HelperItem helperItem = obj.GetComponent<HelperItem> ();
								helperItem.SetData (PlayerData.Instance.strangerPowerRank [item]);
								// Only the first row created here becomes the guide's target;
								// refilled rows never replace it.
								if (topStangerHelper == null) {
										topStangerHelper = helperItem;
								}
						} else {
								HelperItem helperItem = trans.GetComponent<HelperItem> ();
								helperItem.SetData (PlayerData.Instance.strangerPowerRank [item]);
						}
						// While no helper data is known, the entry matching the saved helperId is
						// adopted, and the selection is re-sent with that entry's cost.
						if (curHelperData == null) {
								if (PlayerData.Instance.helperId == PlayerData.Instance.strangerPowerRank [item].id) {
										Debug.Log ("set cur helper data stranger");
										curHelperData = PlayerData.Instance.strangerPowerRank [item];
										FJSocket2.Instance.SendSetHelper (PlayerData.Instance.helperId, PlayerData.Instance.strangerPowerRank [item].cost);
								}
						}
						i++;
				}
				strangerGrid.Reposition ();
				strangerScrollView.ResetPosition ();
				// Guide
				if (PlayerData.Instance.firstYQXLReady == 0) {
						ClickTab2 (null);
						tab1.GetComponent<UISprite> ().color = Color.white;
						CoverController.Instance.gameObject.SetActive (true);
						// Only tab1's parent is saved; ClickCover returns tab2 to the same parent,
						// so both tabs are expected to share one.
						tabParent = tab1.transform.parent;
						tab1.transform.parent = CoverController.Instance.transform;
						UIController.Instance.ParentChange (tab1.transform);
						tab1.transform.FindChild ("guide").gameObject.SetActive (true);
						tab2.transform.parent = CoverController.Instance.transform;
						UIController.Instance.ParentChange (tab2.transform);
						tab2.transform.FindChild ("guide").gameObject.SetActive (true);

						tip1.transform.parent = CoverController.Instance.transform;
						UIController.Instance.ParentChange (tip1.transform);
						tip1.SetActive (true);
						CoverController.Instance.onClickCover += ClickCover;
				}
		}

		/// <summary>
		/// Acts only while tip1 is shown, and it hides tip1 and unsubscribes itself, so it runs
		/// once per guide. It restores the tabs and tip1, plays dialog 54, and moves the top
		/// stranger's cost button onto the dialog with its guide marker shown.
		/// </summary>
		private void ClickCover ()
		{
				if (tip1.activeSelf) {
						CoverController.Instance.gameObject.SetActive (false);
						tab1.transform.parent = tabParent;
						UIController.Instance.ParentChange (tab1.transform);
						tab1.transform.FindChild ("guide").gameObject.SetActive (false);
						tab2.transform.parent = tabParent;
						UIController.Instance.ParentChange (tab2.transform);
						tab2.transform.FindChild ("guide").gameObject.SetActive (false);

						tip1.transform.parent = transform;
						UIController.Instance.ParentChange (tip1.transform);
						tip1.SetActive (false);
						CoverController.Instance.onClickCover -= ClickCover;
						// The dialog controller is fetched from UIController on first use and
						// kept.
						if (dialogController == null) {
								dialogController = UIController.Instance.dialogController;
						}
						// DialogFinish removes this handler after it runs once.
						dialogController.onFinish += DialogFinish;
						PlayerData.Instance.dialogNo = 54;
						dialogController.Play ();

						// Relies on topStangerHelper having been set when AddStrangerItem created
						// the stranger rows.
						topStangerHelper.costbn.transform.parent = dialogController.transform;
						topStangerHelper.costbn.transform.FindChild ("guide").gameObject.SetActive (true);
						UIController.Instance.ParentChange (topStangerHelper.costbn.transform);
				}
		}

		/// <summary>
		/// Called from HelperItem.SetHelper while the cover is active. It returns the cost button
		/// to its row and lifts the go button onto the cover as the next guide step.
		/// </summary>
		public void NextCover ()
		{
				topStangerHelper.costbn.transform.parent = topStangerHelper.transform;
				topStangerHelper.costbn.transform.FindChild ("guide").gameObject.SetActive (false);
				UIController.Instance.ParentChange (topStangerHelper.costbn.transform);
				goTrans.parent = CoverController.Instance.transform;
				goTrans.FindChild ("guide").gameObject.SetActive (true);
				UIController.Instance.ParentChange (goTrans);
		}
	
		/// <summary>
		/// After the dialog, the cost button is placed on the cover and the cover is shown again,
		/// so the player must press that button next.
		/// </summary>
		private void DialogFinish ()
		{
				topStangerHelper.costbn.transform.parent = CoverController.Instance.transform;
				UIController.Instance.ParentChange (topStangerHelper.costbn.transform);
				CoverController.Instance.gameObject.SetActive (true);
				dialogController.onFinish -= DialogFinish;
		}

		/// <summary>
		/// The tabs toggle which scroll view is active; SetCurHelper reads that state to choose the
		/// friend or stranger ranking.
		/// </summary>
		private void ClickTab1 (GameObject go)
		{
				friendScrollView.gameObject.SetActive (true);
				strangerScrollView.gameObject.SetActive (false);
				tab1.GetComponent<UISprite> ().color = Color.white;
				tab2.GetComponent<UISprite> ().color = Color.gray;
		}

		private void ClickTab2 (GameObject go)
		{
				friendScrollView.gameObject.SetActive (false);
				strangerScrollView.gameObject.SetActive (true);
				tab2.GetComponent<UISprite> ().color = Color.white;
				tab1.GetComponent<UISprite> ().color = Color.gray;
		}

		public void Back ()
		{
				UIController.Instance.GotoView (ViewID.READY);
		}

		public void GoGame ()
		{
				Debug.Log ("curHelperData:" + curHelperData + "," + CoverController.Instance.gameObject.activeSelf);
				// An active cover here means the guide's final step: the go button is returned,
				// and the guide is marked done both locally and on the server.
				if (CoverController.Instance.gameObject.activeSelf) {
						goTrans.parent = transform;
						goTrans.FindChild ("guide").gameObject.SetActive (false);
						UIController.Instance.ParentChange (goTrans);
						Debug.Log ("GoGame guide");
						CoverController.Instance.gameObject.SetActive (false);
						PlayerData.Instance.firstYQXLReady = 1;
						FJSocket2.Instance.SendSetFirstView ((int)FirstViewId.FirstHelp, 1);
				}
				// With no helper selected, the cost stays 0, and spendMoney records that amount.
				uint curHelperCost = 0;
				if (curHelperData != null) {
						curHelperCost = curHelperData.cost;
				}
				PlayerData.spendMoney = (int)curHelperCost;
				if (PlayerData.Instance.money >= curHelperCost) {
						// battleMode picks the request, and the plane is sent as curPlane + 1, so
						// curPlane 0 is sent as 1. Any other mode sends nothing.
						if (PlayerData.Instance.battleMode == 1) {
								FJSocket2.Instance.SendYQBattleBegin ((uint)PlayerData.spendMoney, 0, (ushort)(PlayerData.Instance.curPlane + 1));
						} else if (PlayerData.Instance.battleMode == 2) {
								FJSocket2.Instance.SendXLBattleBegin ((uint)PlayerData.spendMoney, 0, (ushort)(PlayerData.Instance.curPlane + 1));
						}
				} else {
						TipController.Instance.Show ("tip5");
				}
		}
}
