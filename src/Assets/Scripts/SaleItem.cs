/*
 * Fills one sale row from PlayerData for an item id: icon, name, held count, price and
 * description. Sale hands that id to ShopController, so SetData must run before Sale.
 */
using UnityEngine;

public class SaleItem : MonoBehaviour {
	
	
	public uint id;

	public UISprite head;
	public UILabel name;
	public UILabel count;
	public UILabel price;
	public UILabel des;
	
	void Start () {}

	public void SetData(uint id){
		this.id = id;

		// The sprite name is the id appended to "item", so item 12 shows sprite "item12". The id
		// must be a key in both allItemData and hasItems.
		head.spriteName = "item" + id;
		Debug.Log("item id:" + id);
		name.text = PlayerData.Instance.allItemData[id].name;
		count.text = "x" + PlayerData.Instance.hasItems[id];
		price.text = PlayerData.Instance.allItemData[id].price.ToString();
		des.text = PlayerData.Instance.allItemData[id].des;
	}

	public void Sale(){
		ShopController.Instance.ShowSaleCount (id);
	}
}
