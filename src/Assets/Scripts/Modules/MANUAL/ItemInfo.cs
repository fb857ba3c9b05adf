/*
 * Item detail panel. Show looks up the id in PlayerData.allItemData, fills the name and
 * description, and picks sprite item plus id (id 7 gives item7).
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour
{
		public UILabel name;
		public UILabel des;
		public UISprite icon;

		void Awake ()
		{
		}

		public void Show (uint id)
		{
				gameObject.SetActive (false);
				name.text = PlayerData.Instance.allItemData [id].name;
				name.MakePixelPerfect ();
				des.text = PlayerData.Instance.allItemData [id].des;
				des.MakePixelPerfect ();
				icon.spriteName = "item" + id;
				gameObject.SetActive (true);
		}

		private void Hide ()
		{
				gameObject.SetActive (false);
		}
}
