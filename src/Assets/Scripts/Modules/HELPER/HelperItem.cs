/*
 * One row in a helper list. SetData copies a RankItemData into its labels, plane sprite, id and
 * cost. Clicking the cost button asks the server to make this player the helper, and during the
 * guide the same click advances the dialog or the guide step.
 */
using UnityEngine;

public class HelperItem : MonoBehaviour
{
		public UILabel name;
		public UILabel info;
		public UILabel costLabel;
		public UISprite plane;
		public GameObject costbn;
		public uint id;
		public uint cost;

		private RankItemData data;

		void Start ()
		{
				UIEventListener.Get (costbn).onClick += SetHelper;
		}

		void OnDestroy ()
		{
				UIEventListener.Get (costbn).onClick -= SetHelper;
		}

		/// <summary>
		/// An open dialog takes the click and nothing is selected. Otherwise the request is sent
		/// only when money covers the cost, and the spinner stays up until SetCurHelper or the
		/// spinner's own timeout hides it.
		/// </summary>
		private void SetHelper (GameObject go)
		{
				if (UIController.Instance.dialogController.gameObject.activeSelf) {
						UIController.Instance.dialogController.Click ();
						return;
				}
				if (CoverController.Instance.gameObject.activeSelf) {
						HelperController.Instance.NextCover ();
				}
				if (PlayerData.Instance.money >= cost) {
						FJSocket2.Instance.SendSetHelper (id, cost);
						PlayerData.Instance.helperName = name.text;
						PlayerData.Instance.helperPower = data.zl;
						LittleLoad.Instance.Show ();
				} else {
						TipController.Instance.ShowBuy1 ();
				}
		}

		public void SetName (string name)
		{
				this.name.text = name;
		}

		public void SetInfo (string info)
		{
				// NGUI color tags show the prefix in green; [-] ends the color before the score.
				this.info.text = "[00ff00]战力[-]" + info;
		}

		public void SetCost (uint cost)
		{
				this.cost = cost;
				Debug.Log ("this.costLabel:" + this.costLabel);
				costLabel.text = cost.ToString ();
		}
		
		public void SetId (uint id)
		{
				this.id = id;
		}

		public void SetPlane (ushort plane)
		{
				// The sprite name is built from the plane number, so plane 3 gives plane-3.
				this.plane.spriteName = "plane-" + plane;
		}

		public void SetData (RankItemData data)
		{
				this.data = data;
				SetId (data.id);
				SetName (data.name);
				SetCost (data.cost);
				SetInfo (data.score.ToString ());
				SetPlane (data.plane);
		}
}
