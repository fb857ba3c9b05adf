/*
 * Displays one shop entry built from a GoodsItemData record and sends a buy request for it.
 * SetInfo copies the record into fields, labels and sprites ("item"+id, "money"+priceType). The
 * buy handler then checks the cached price against the player's money or gems before calling the
 * socket.
 */
using UnityEngine;
public class GoodsItemData{
	public uint id;
	public ushort count;
	public ushort priceType;
	public uint price;
	public ushort hasBuyed;

	public GoodsItemData(uint id,ushort count,ushort priceType,uint price,ushort hasBuyed){
		this.id=id;
		this.count=count;
		this.priceType=priceType;
		this.price=price;
		this.hasBuyed=hasBuyed;
	}
}
public class GoodsItem : MonoBehaviour {


	public UILabel countLabel;
	public UILabel priceLabel;
	public UISprite priceSprite;
	public UISprite head;
	public UISprite buyBn;
	int priceType;
	int hasBuyed;
	uint price;
	ushort count;
	uint id;
	Color buyedColor=new Color(0.22f, 0.22f, 0.22f);

	GoodsItemData data;
	void Awake(){
	}

	/// <summary>
	/// Click listeners are attached in Start and removed in OnDestroy. Removal is guarded by null
	/// checks on the object, its listener and the delegate.
	/// </summary>
	void Start(){
		UIEventListener.Get(buyBn.gameObject).onClick+=SendBuy;
		UIEventListener.Get(head.gameObject).onClick+=ShowInfo;
	}

	void OnDestroy(){
		if(buyBn.gameObject!=null&&
			UIEventListener.Get(buyBn.gameObject)!=null&&
			UIEventListener.Get(buyBn.gameObject).onClick!=null){
			UIEventListener.Get(buyBn.gameObject).onClick-=SendBuy;
		}

		if(head.gameObject!=null&&
			UIEventListener.Get(head.gameObject)!=null&&
			UIEventListener.Get(head.gameObject).onClick!=null){
			UIEventListener.Get(head.gameObject).onClick-=ShowInfo;
		}

	}

	public void SetInfo(GoodsItemData data){
		this.data = data;
		head.spriteName="item"+data.id;
		id=data.id;
		Debug.Log("shop item id:"+data.id);
		countLabel.text="x"+data.count;
		count=data.count;
		priceSprite.spriteName="money"+data.priceType;
		priceType=data.priceType;
		price=data.price;
		Debug.Log("priceType:"+data.priceType+",price:"+data.price);
		priceLabel.text=data.price.ToString();
		hasBuyed=data.hasBuyed;
		// A nonzero hasBuyed greys the buy button with buyedColor.
		buyBn.color=hasBuyed==0?Color.white:buyedColor;
	}

	public void ShowInfo(GameObject go){
		Debug.Log ("ShowInfo--");
		UIController.Instance.ShowItem (id);
	}

	/// <summary>
	/// Price type 1 is checked against money and type 2 against gems; any other type does nothing.
	/// On success the item is marked bought on the client right after the request is sent, so later
	/// clicks are ignored. A shortfall opens the matching buy tip.
	/// </summary>
	void SendBuy(GameObject go){
		if(hasBuyed==0){
			if(priceType==1){
				if(PlayerData.Instance.money>=price){
					FJSocket2.Instance.SendBuyGoods(id,count);
					buyBn.color=buyedColor;
					hasBuyed=1;
				}else{
					TipController.Instance.ShowBuy1();
				}
			}else if(priceType==2){
				if(PlayerData.Instance.gem>=price){
					FJSocket2.Instance.SendBuyGoods(id,count);
					buyBn.color=buyedColor;
					hasBuyed=1;
				}else{
					TipController.Instance.ShowBuy2();
				}
			}
		}
	}
}
