/*
 * Shows one reward popup with the item sprite, name and count, plays its three tweens together,
 * and destroys itself on Finish.
 */
using UnityEngine;
public class HelpReward : MonoBehaviour {

	public UIPanel mPanel;
	public TweenPosition twP;
	public TweenScale twS;
	public TweenAlpha twA;

	public UISprite sp;
	public UILabel count;

	public static int beginDepth = 8;

	public void SetData(int id,int count){
		sp.spriteName="item"+id;
		this.count.text=PlayerData.Instance.allItemData[(uint)id].name+" x"+count;
	}

	/// <summary>
	/// The static counter starts at 8, so popups created later draw above earlier ones.
	/// </summary>
	void Start () {
		mPanel.depth=beginDepth;
		beginDepth++;
	}

	public void Play(){
		twP.Play();
		twS.Play();
		twA.Play();
	}

	public void Finish(){
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

}
