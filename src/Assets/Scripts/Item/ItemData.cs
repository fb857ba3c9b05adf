/*
 * Plain data holder for an item's id, name, price and description.
 */
using UnityEngine;

public class ItemData {

	public uint id;
	public string name;
	public int price;
	public string des;
	
	public ItemData(uint id, string name,int price,string des){
		this.id = id;
		this.name = name;
		this.price = price;
		this.des = des;
	}
}
