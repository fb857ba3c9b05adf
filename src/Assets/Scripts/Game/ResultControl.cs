using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result screen of a battle: keeps the loot picked up, sends the battle end to the server,
/// then counts up the score (PlayScore), the player level (LevelAnim), the loot (ShowLoot)
/// and the high-score rewards (RewardControl), and leads back to the menu.
/// It runs while the game is paused, so it only uses real time.
/// </summary>
public class ResultControl : MonoBehaviour {

	public BoxCollider touchPad;		//tap to skip the count-ups
	public GameObject winTitle;
	public GameObject loseTitle;
	public UISprite[] stars;
	public UILabel scoreLabel;
	public UILabel coinLabel;
	public UILabel jewelLabel;
	public LevelAnim levelAnim;
	public ShowLoot showLoot;
	public RewardControl rewardControl;
	public IntensifyController intensify;	//"get stronger" choices after a loss
	public BuyPlaneControl buyPlane;		//plane offer on some plays
	public GameObject exitButton;

	//item id -> count picked up in this battle
	public Dictionary<int, int> loot = new Dictionary<int, int>();

	private bool shown;
	private int score;
	private int starCount;
	private int lv, exp, nowLv, nowExp;
	private int[] exps;

	public void EatItem(int id, int count = 1)
	{
		if(count <= 0) return;
		loot.TrySetValue(id, loot.TryGetValue(id, 0) + count);
	}

	// type 0: win, 1: lose
	public void OnShow(int type)
	{
		// A second call returns here, so the battle end is sent to the server only once per result
		// screen.
		if(shown) return;
		shown = true;

		GameControl gc = GameControl.instance;
		PlayerData pd = PlayerData.Instance;
		gc.tm.Pause(true);

		score = gc.score;
		// Only a won campaign battle (gameMode 0) earns stars; other modes and losses send 0.
		starCount = type == 0 && gc.gameMode == 0 ? GetStars(gc.player) : 0;

		UserLevelData[] levels = UserLevelData.GetAllDatas();
		exps = new int[levels.Length];
		for(int i = 0; i < levels.Length; i++)
		{
			exps[i] = levels[i].exp;
		}
		lv = pd.playerLevel;
		exp = pd.playerExp;
		nowLv = lv;
		// Integer division: a score of 12345 adds 123 exp.
		nowExp = exp + score / 100;
		// exps[n] is the exp needed to leave level n. The level climbs while that is reached, and
		// stops at the last index of the table.
		while(nowLv < exps.Length - 1 && nowExp >= exps[nowLv])
		{
			nowLv++;
		}

		string items = GetItems();
		switch(gc.gameMode)
		{
		case 0:
			FJSocket2.Instance.SendGQBattleEnd((ushort)pd.bigGateId, (ushort)pd.smallGateId, (ushort)starCount, items,
				(uint)nowLv, (uint)nowExp, (uint)gc.coinCount, (uint)gc.jewelCount);
			FJSocket2.Instance.tempGameResult.score = (uint)score;	// the campaign's result carries its score too, for the saved battle
			break;
		case 1:
			FJSocket2.Instance.SendYQBattleEnd((uint)score, items, (uint)nowLv, (uint)nowExp, (ushort)gc.loader.disDlv, (uint)gc.coinCount, (uint)gc.jewelCount);
			break;
		case 2:
			FJSocket2.Instance.SendXLBattleEnd((uint)score, items, (uint)nowLv, (uint)nowExp, (ushort)gc.loader.disDlv, (uint)gc.coinCount, (uint)gc.jewelCount);
			break;
		}

		// the guide battles 1-1 and 1-2 lead the tutorial on
		if(type == 0 && (pd.guideNo == 1 && gc.loader.stage == "1-1" || pd.guideNo == 2 && gc.loader.stage == "1-2"))
		{
			pd.guideNo++;
		}

		gameObject.SetActive(true);
		winTitle.SetActive(type == 0);
		loseTitle.SetActive(type != 0);
		for(int i = 0; i < stars.Length; i++)
		{
			stars[i].gameObject.SetActive(i < starCount);
		}
		coinLabel.text = gc.coinCount.ToString();
		jewelLabel.text = gc.jewelCount.ToString();
		exitButton.SetActive(false);
		touchPad.enabled = true;
		UIEventListener.Get(touchPad.gameObject).onClick += Skip;

		// Each stage starts the next from its onFinished: score, then level, then loot, then
		// ShowReward.
		PlayScore.Play(scoreLabel, 0, score, 100f).onFinished += ShowLevel;
	}

	// stars of a won stage, by the health the plane still has
	private int GetStars(Player player)
	{
		// A won battle with no active plane still gives one star.
		if(player == null || !player.gameObject.activeInHierarchy) return 1;
		float amount = player.hp.amount;
		// With 0.45 health left this gives 2 stars.
		return amount >= 0.6f ? 3 : (amount >= 0.3f ? 2 : 1);
	}

	// "id-count,id-count"
	private string GetItems()
	{
		string items = string.Empty;
		foreach(int id in loot.Keys)
		{
			// Loot of {3:2, 201:1} gives "3-2,201-1". Empty loot gives an empty string.
			items += (items.Length > 0 ? "," : string.Empty) + id + "-" + loot[id];
		}
		return items;
	}

	private void Skip(GameObject go)
	{
		touchPad.enabled = false;
	}

	private void ShowLevel()
	{
		levelAnim.onFinished += ShowItems;
		levelAnim.Show(lv, exp, nowLv, nowExp, exps);
	}

	private void ShowItems()
	{
		showLoot.onFinished += ShowReward;
		showLoot.Show(loot);
	}

	private void ShowReward()
	{
		touchPad.enabled = false;
		rewardControl.OnShow(score);
		// The lose title set in OnShow marks a lost battle here.
		if(loseTitle.activeSelf) intensify.Show();
		buyPlane.Init();
		exitButton.SetActive(true);
	}

	public void OnExit()
	{
		SceneLoading.TargetScene = "Menu";
		Application.LoadLevel("Load");
	}
}
