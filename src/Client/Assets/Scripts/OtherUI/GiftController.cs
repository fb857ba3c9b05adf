/*
 * Sets up and handles a recommended gift-pack dialog keyed by an integer type. SetGiftType stores
 * the type and fills in price, reward counts and sprites, and ClickOk later reads that stored type
 * to apply the purchase. Type 0 grants its rewards without cost. Types 6 to 10 are plane packs
 * checked and paid for with gems on the client. Types 11 to 14 go through BillingResult. Types 1
 * to 5 change nothing.
 */
using UnityEngine;
/// <summary>
/// 推荐礼包界面
/// </summary>
public class GiftController : MonoBehaviour {

	public int giftCount;
	public UISprite contentSprite;
	public UISprite content2Sprite;
	public GameObject cancelBn;


	public UISprite goldSprite;
	public UISprite gemSprite;
	public UISprite frmSprite;
	public UISprite planeSprite;
	public UILabel goldLabel;
	public UILabel gemLabel;
	public UILabel frmLabel;
	public UILabel planeLabel;
	
	int giftType;
	public UISprite okBn;
	public UILabel priceLabel;

	private string[] contentString={
		"舰长~联邦送来了一份包裹：",
		"（可恶，居然要我做推销妹…）舰长，联邦最近推出了一个降价出售的大礼包哦~你快帮我买了它好吗？"
	};
	public GameObject yuanLabel;
	public UISprite yuan;

	/// <summary>
	/// Shared elements are reset to visible before the switch, so moving from one type to another
	/// does not leave, for example, the cancel button hidden by type 0. Each case then changes only
	/// what differs from these defaults.
	/// </summary>
	public void SetGiftType(int type){
		Debug.Log("giftType="+type);
		giftType=type;
		cancelBn.SetActive(true);
		priceLabel.gameObject.SetActive(true);
		goldSprite.gameObject.SetActive(true);

		if(yuanLabel!=null){
			yuanLabel.SetActive(true);
		}
		yuan.gameObject.SetActive(false);
		switch(giftType){
			// Type 0 has no cancel button or price, shows the yuan sprite in place of the yuan
			// label, and lists 20000 gold, 50 gems and 2 on the frm label.
			case 0:
				
				cancelBn.SetActive(false);
			yuan.gameObject.SetActive(true);yuanLabel.SetActive(false);
				priceLabel.gameObject.SetActive(false);
				contentSprite.gameObject.SetActive(true);
				content2Sprite.gameObject.SetActive(false);
				goldLabel.text="20000";
				gemLabel.text="50";
				frmLabel.text="2个";
				content2Sprite.MakePixelPerfect();
				contentSprite.MakePixelPerfect();
				break;case 1:case 2:case 3:case 4:case 5:
				break;
			// Plane packs subtract 5 from the type to index planeNames, so type 6 shows
			// planeNames[1] and type 10 shows planeNames[5]. The same name is used as the sprite
			// name and as the label text.
			case 6:
				priceLabel.text="600";
				planeSprite.spriteName=GeniusDescription.planeNames[type-5];
				planeLabel.text=GeniusDescription.planeNames[type-5];
				goldLabel.text="200000";
				gemLabel.text="330";
				frmLabel.text="2个";
				break;
			case 7:
				priceLabel.text="600";
				planeSprite.spriteName=GeniusDescription.planeNames[type-5];
				planeLabel.text=GeniusDescription.planeNames[type-5];
				goldLabel.text="200000";
				gemLabel.text="330";
				frmLabel.text="2个";
				break;
			case 8:
				priceLabel.text="1200";
				planeSprite.spriteName=GeniusDescription.planeNames[type-5];
				planeLabel.text=GeniusDescription.planeNames[type-5];
				goldLabel.text="200000";
				gemLabel.text="330";
				frmLabel.text="2个";
				break;
			case 9:
				priceLabel.text="1200";
				planeSprite.spriteName=GeniusDescription.planeNames[type-5];
				planeLabel.text=GeniusDescription.planeNames[type-5];
				goldLabel.text="200000";
				gemLabel.text="330";
				frmLabel.text="2个";
				break;
			case 10:
				priceLabel.text="1500";
				planeSprite.spriteName=GeniusDescription.planeNames[type-5];
				planeLabel.text=GeniusDescription.planeNames[type-5];
				goldLabel.text="200000";
				gemLabel.text="330";
				frmLabel.text="2个";
				break;
			// Types 11 to 13 switch to the second content sprite, then reset both sprites to
			// pixel-perfect size after the switch.
			case 11:
				contentSprite.gameObject.SetActive(false);
				content2Sprite.gameObject.SetActive(true);
				priceLabel.text="10";
				goldLabel.text="200000";
				gemLabel.text="500";
				frmLabel.text="1个";
				content2Sprite.MakePixelPerfect();
				contentSprite.MakePixelPerfect();
				break;
			case 12:
				contentSprite.gameObject.SetActive(false);
				content2Sprite.gameObject.SetActive(true);
				priceLabel.text="15";
				goldLabel.text="300000";
				gemLabel.text="800";
				frmLabel.text="2个";
				content2Sprite.MakePixelPerfect();
				contentSprite.MakePixelPerfect();
				break;
			case 13:
				contentSprite.gameObject.SetActive(false);
				content2Sprite.gameObject.SetActive(true);
				priceLabel.text="20";
				goldLabel.text="500000";
				gemLabel.text="1000";
				frmLabel.text="4个";
				content2Sprite.MakePixelPerfect();
				contentSprite.MakePixelPerfect();
				break;
			// Type 14 follows types 11 to 13 but also hides the gold sprite.
			case 14:
				goldSprite.gameObject.SetActive(false);
				contentSprite.gameObject.SetActive(false);
				content2Sprite.gameObject.SetActive(true);
				priceLabel.text="1";
				goldLabel.text="500000";
				gemLabel.text="10";
				frmLabel.text="1个";
				content2Sprite.MakePixelPerfect();
				contentSprite.MakePixelPerfect();
				 break;
		}
	}

	/// <summary>
	/// Applies the purchase for the type last passed to SetGiftType, then hides the dialog in every
	/// case, even when a gem check fails.
	/// </summary>
	public void ClickOk(){
		switch(giftType){
			case 0:
				PlayerData.Instance.money+=20000;
				PlayerData.Instance.gem+=50;
				PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+2);
				break;case 1:case 2:case 3:case 4:case 5:
				break;
			case 6:
				// The gem price is checked and deducted before the rewards are added, so the net
				// gem change is 330 minus the price. With 700 gems, type 6 leaves 700 - 600 + 330
				// = 430. With fewer than 600 gems nothing changes. Types 7 to 10 follow the same
				// pattern for planes 2 to 5 at 600, 1200, 1200 and 1500.
				if(PlayerData.Instance.gem>=600)
				{
					PlayerData.Instance.gem-=600;
					PlayerData.Instance.SetPlane(1);
					PlayerData.Instance.money+=200000;
					PlayerData.Instance.gem+=330;
					PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+2);
				}
				break;
			case 7:
				if(PlayerData.Instance.gem>=600)
				{
					PlayerData.Instance.gem-=600;
					PlayerData.Instance.SetPlane(2);
					PlayerData.Instance.money+=200000;
					PlayerData.Instance.gem+=330;
					PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+2);
				}
				break;
			case 8:
				if(PlayerData.Instance.gem>=1200)
				{
					PlayerData.Instance.gem-=1200;
					PlayerData.Instance.SetPlane(3);
					PlayerData.Instance.money+=200000;
					PlayerData.Instance.gem+=330;
					PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+2);
				}
				break;
			case 9:
				if(PlayerData.Instance.gem>=1200)
				{
					PlayerData.Instance.gem-=1200;
					PlayerData.Instance.SetPlane(4);
					PlayerData.Instance.money+=200000;
					PlayerData.Instance.gem+=330;
					PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+2);
				}
				break;
			case 10:
				if(PlayerData.Instance.gem>=1500)
				{
					PlayerData.Instance.gem-=1500;
					PlayerData.Instance.SetPlane(5);
					PlayerData.Instance.money+=200000;
					PlayerData.Instance.gem+=330;
					PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+2);
				}
				break;
			// These packs only set the BillingResult pay code and send the order. No rewards are
			// granted here.
			case 11:
				BillingResult.Instance.payCode="YOUR_PAY_CODE_04";
				BillingResult.Instance.SendReOrder();
				break;
			case 12:
				BillingResult.Instance.payCode="YOUR_PAY_CODE_05";
				BillingResult.Instance.SendReOrder();
				break;
			case 13:
				BillingResult.Instance.payCode="YOUR_PAY_CODE_06";
				BillingResult.Instance.SendReOrder();
				break;
			case 14:
				BillingResult.Instance.payCode="YOUR_PAY_CODE_07";
				BillingResult.Instance.SendReOrder();
				break;
		}
		gameObject.SetActive(false);
	}
}
