/*
 * Counts plays in PlayerPrefs and shows a plane offer on the second play, or on every fifth play
 * when GetPlane picks an index other than 0. Buy stores the chosen plane in PlayerData and loads
 * the Load scene with Menu as its target.
 */
using UnityEngine;

public class BuyPlaneControl : MonoBehaviour {

	public UISprite planeSprite;
	public UISprite buttonSprite;
	public UILabel costLabel;
	private string[] names = {"fy","gy","jy","xy","hy","yy"};
	private int nowCount = 0;
	private int planeIndex;
	
	private bool costGem;
	private string[] prices = {"0-g","4-y","200-g","12-y","1000-g","26-y"};

	void Awake() {
		PlayerData.Instance.toBuyCode = 0;
	}

	public void Init() {
		nowCount = PlayerPrefs.GetInt("PlayCount");
		nowCount ++;
		PlayerPrefs.SetInt("PlayCount",nowCount);
		planeIndex = GetPlane();
		// For example, play 10 with planeIndex 3 shows the offer, while play 10 with planeIndex 0
		// keeps it hidden.
		if(nowCount == 2 || (nowCount % 5 == 0 && planeIndex != 0)){
			planeSprite.spriteName = names[planeIndex];
			gameObject.SetActive(true);
		}
	}

	private int GetPlane(){
		for(int i =0  ; i < PlayerData.Instance.planeNum ; i++){
			if(PlayerData.Instance.GetPlane(i) == 0){
				return i;
			}
		}
		// If no plane returns 0, this falls back to index 0.
		return 0 ;
	}

	public void Buy() {
		PlayerData.Instance.toBuyPlane = planeIndex;
		PlayerData.Instance.toBuyCode = 1;
		gameObject.SetActive(false);
		SceneLoading.TargetScene = "Menu";
		Application.LoadLevel("Load");
	}
}
