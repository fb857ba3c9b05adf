/*
 * Runs the gate-selection view for the current big gate: enabling it shows only that gate's tree
 * and star tally, gate clicks open the info panel, and Back sets battleMode to -1 and returns to
 * the XINGQU view.
 */
using UnityEngine;

public class GateController : MonoBehaviour {
	
	public GameObject[] trees;
	public GateInfo gateInfo;
	
	private string currentNum;
	public UILabel stars;
	
	//xingqu对应的星级数
	private int[] allStarRank = new int[]{1,2,3,4,5,6};

	private void Start()
	{
	}

	private void OnDestroy()
	{
	}	
    
	public void Show(int which)
	{
		PlayerData.Instance.battleMode = 0;					
		gameObject.SetActive(true);
	}
	
	public void ShowInfo(GateData data, GateButton gateBn)
	{
		gateInfo.Show(data, gateBn);
		currentNum = data.num;
	}
	
	public int GetStarRank(int xingqu)
	{
		// xingqu is 1-based; with the table above, 3 maps to rank 3, and values outside 1..6
		// throw.
		return allStarRank[xingqu-1];
	}

	public void Back()
	{
		if(gateInfo.gameObject.activeSelf)
			gateInfo.gameObject.SetActive(false);
		
		PlayerData.Instance.battleMode = -1;
		UIController.Instance.GotoView(ViewID.XINGQU);
	}
	
	private void OnEnable()
	{
		for(int i=0;i<trees.Length;++i)
		{
			trees[i].SetActive(false);
		}
		// bigGateId is 1-based, so big gate 2 enables trees[1].
		trees[PlayerData.Instance.bigGateId-1].SetActive(true);
		trees[PlayerData.Instance.bigGateId-1].GetComponent<UIScrollView>().ResetPosition();
		
		Debug.Log("OnEnable now stars:"+PlayerData.Instance.xqStars[PlayerData.Instance.bigGateId-1]);
		stars.text = PlayerData.Instance.xqStars[PlayerData.Instance.bigGateId-1]+"/"+PlayerData.Instance.fullStars[PlayerData.Instance.bigGateId-1];
	}
	
	
	private void OnDisable()
	{

	}
}
