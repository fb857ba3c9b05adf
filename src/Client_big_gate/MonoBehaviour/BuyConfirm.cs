/*
 * Fills the purchase dialog for PlayerData.curPlane: name sprite, price, and an optional numeral
 * label and tip sprite. It then shows the dialog; the Yes button invokes onBuyYes.
 */
using UnityEngine;

public class BuyConfirm : MonoBehaviour {
	public UISprite goods;
	public UILabel price;
	public UILabel xq;
	public UISprite text;

	public delegate void BuyYes();
	public BuyYes onBuyYes;

	private string[] xqs=new string[]{"一","二","三","四","五"};

	public void Show (string price) {
		this.price.text=price;
		this.price.MakePixelPerfect();

		this.goods.spriteName="planeName"+PlayerData.Instance.curPlane;

		if(xq != null)
		{
			// curPlane is one-based here: 1 reads the first of five entries, so only values 1 to 5
			// fit the table.
			xq.text=xqs[PlayerData.Instance.curPlane-1];
			xq.MakePixelPerfect();
		}

		if(text != null)
		{
			// Plane 1 gets its own tip sprite, and every other plane shares "tip10".
			if(PlayerData.Instance.curPlane == 1)
			{
				text.spriteName="tip10_1";
			}
			else
			{
				text.spriteName="tip10";
			}
			text.MakePixelPerfect();
		}

		this.goods.MakePixelPerfect();

		this.gameObject.SetActive(true);
	}

	public void ClickYes()
	{
		if(onBuyYes != null)
		{
			onBuyYes();
		}
	}
}
