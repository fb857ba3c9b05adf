/*
 * Shows a paged leaderboard from FJSocket. Enabling requests the first page of RankCount entries,
 * Update polls the socket's receiveRank flag and fills the lines, and the page buttons request
 * other pages; disabling closes the socket. Each line's labels and sprites are looked up once by
 * child name in Init.
 */
using UnityEngine;

public class RankController : MonoBehaviour {

	public UnityEngine.GameObject panel_menu;
	public UnityEngine.GameObject panel_rank;
	public GameObject[] lines;
	public BoxCollider leftBn;
	public BoxCollider rightBn;
	public GameObject first4;
	private UILabel[] ranks;
	private UILabel[] names;
	private UILabel[] scores;
	private UISprite[] heads;
	private UISprite[] rankSprites;
	private ushort curPage = 1;
	/// <summary>
	/// Init can run from Awake or OnEnable, whichever comes first; this flag makes it run only
	/// once.
	/// </summary>
	private bool inited;
	private const int totalPage = 10;
	private const ushort RankCount = 7;
	private ushort gameMode = 1;
	// Use this for initialization
	void Awake () {
		if(!inited)
			Init();
	}
	void OnEnable(){
		if(!inited){
			Init();
		}
		// Without a network, a toast is shown and the page buttons' colliders are disabled, so no
		// requests go out until the next enable.
		if(!PlayerData.Instance.networkReachable){
			Debug.Log("未连接网络，无法显示排行榜!");
			PlayerData.Instance.ShowToast("未连接网络，无法显示排行榜!");
			leftBn.enabled = false;
			rightBn.enabled = false;
			return;
		}
		// Every enable resets the view to mode 1 and page 1.
		gameMode = 1;
		leftBn.enabled = true;
		rightBn.enabled = true;
		FJSocket.Instance.SendRank(1,RankCount,gameMode);
		curPage = 1;
	}
	void OnDisable(){
		FJSocket.Instance.StopAndClose();
	}
	private void Init(){
		inited = true;
		ranks = new UILabel[lines.Length];
		names = new UILabel[lines.Length];
		scores = new UILabel[lines.Length];
		heads = new UISprite[lines.Length];
		rankSprites = new UISprite[lines.Length];
		for(int i=0;i<lines.Length;i++){
			Transform line = lines[i].transform;
			ranks[i] = line.FindChild("No").GetComponent<UILabel>();
			names[i] = line.FindChild("Name").GetComponent<UILabel>();
			scores[i] = line.FindChild("Score").GetComponent<UILabel>();
			heads[i] = line.FindChild("Sprite1").GetComponent<UISprite>();
			rankSprites[i] = line.FindChild("rank").GetComponent<UISprite>();
		}
	}
	void Update () {
		// The flag is cleared before filling, so each response is drawn once.
		if(FJSocket.Instance.receiveRank){
			FJSocket.Instance.receiveRank = false;
			FillLabel();
		}
		if(Input.GetKeyDown(KeyCode.Escape)){
			Back();
		}
	}
	void FillLabel(){
		
		// All lines except the last take the scoreData entries except the final one; lines past
		// the data are blanked and their sprites hidden.
		for(int i=0;i<lines.Length-1;i++){
			if(i < FJSocket.Instance.scoreData.Count-1){
				ranks[i].text = FJSocket.Instance.scoreData[i].no.ToString();
				names[i].text = FJSocket.Instance.scoreData[i].name.ToString();
				scores[i].text = FJSocket.Instance.scoreData[i].score.ToString();
				heads[i].gameObject.SetActive(true);
				rankSprites[i].gameObject.SetActive(true);
					heads[i].spriteName = GeniusDescription.planeNames[FJSocket.Instance.scoreData[i].planeType];
				// Ranks 1 to 3 use a no1 to no3 sprite with the number text cleared; other ranks
				// keep the number and use the "th" sprite.
				if(FJSocket.Instance.scoreData[i].no <= 3){
					rankSprites[i].spriteName = "no"+FJSocket.Instance.scoreData[i].no;
					ranks[i].text = string.Empty;
				}else{
					rankSprites[i].spriteName = "th";
				}
				rankSprites[i].MakePixelPerfect();
			}else{
				ranks[i].text = string.Empty;
				names[i].text = string.Empty;
				scores[i].text = string.Empty;
				heads[i].gameObject.SetActive(false);
				rankSprites[i].gameObject.SetActive(false);
			}
		}
		// The last line always shows the final scoreData entry, under productName.
		names[lines.Length-1].text = PlayerData.Instance.productName;
		ranks[lines.Length-1].text = FJSocket.Instance.scoreData[FJSocket.Instance.scoreData.Count-1].no.ToString();
		scores[lines.Length-1].text = FJSocket.Instance.scoreData[FJSocket.Instance.scoreData.Count-1].score.ToString();
		Debug.Log("index="+FJSocket.Instance.scoreData[FJSocket.Instance.scoreData.Count-1].planeType);
		heads[lines.Length-1].spriteName = GeniusDescription.planeNames[FJSocket.Instance.scoreData[FJSocket.Instance.scoreData.Count-1].planeType];
	
	}
	public void Back(){
		panel_rank.SetActive(false);
		panel_menu.SetActive(true);
	}
	/// <summary>
	/// Press prepage Button
	/// </summary>
	public void PrePage(){
		if(curPage > 1){
			curPage -= 1;
			// The page is lowered first, then start = RankCount*(curPage-1)+1, so going back to
			// page 2 requests entries from 8.
			ushort start = (ushort)(RankCount*(curPage-1)+1);
			FJSocket.Instance.SendRank(start,RankCount,gameMode);
		}
		Debug.Log("curPage="+curPage);
	}
	/// <summary>
	/// Press nextpage Button
	/// </summary>
	public void NextPage(){
		if(curPage < totalPage){
			// The start is computed from the current page before the page is raised. On page 2,
			// the request starts at 15 and curPage becomes 3; page 10 is the limit.
			ushort start = (ushort)(RankCount*curPage+1);
			FJSocket.Instance.SendRank(start,RankCount,gameMode);
			curPage += 1;
		}
		Debug.Log("curPage="+curPage);
	}
}
