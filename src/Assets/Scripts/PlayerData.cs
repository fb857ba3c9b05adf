/*
 * Holds the player's currencies, planes, items, ranks, tutorial progress and battle settings, with
 * one shared instance that the menu, the battle and the socket code all use. The constructor
 * builds the fixed tables: upgrade cost strings, the 65 achievements and 13 packages, the item
 * catalogue and the tutorial dialog lists. Item counts live in hasItems, and the helpers add to
 * them, drop a count once it reaches zero and check cost strings of the form "id-n,id-n". Plane
 * trial and purchase flags and the local battle records go to PlayerPrefs, and a record is built
 * from FJSocket2's tempGameResult after the server takes a battle.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 玩家数据: FJSocket2 把服务器发来的信息写在这里, 菜单与战斗从这里读取.
/// 也被socket线程使用, 所以所有集合都在构造时创建.
/// </summary>
public class PlayerData
{
	/// <summary>
	/// Only the campaign value is named; the battleMode field is a plain int, so the other modes
	/// are compared as numbers.
	/// </summary>
	public enum BattleMode { Main = 0 }	//battleMode: -1无, 0关卡, 1跃迁, 2星烈

	//成就, achieveList[id]; state 0未完成 1可领奖 2已领奖
	public class Achieve {
		public string title;
		public string des;
		public string count;	//奖励 "itemId-num"
		public ushort state;
	}
	//成就包, 5个成就一包; state 1可领奖 2已领奖
	public class AchievePackage {
		public ushort state;
	}

	/// <summary>
	/// Sets the size of guideDialogs, so the constructor's guideDialogs[3] is the last slot.
	/// </summary>
	public const int guideLength = 4;	//新手引导步数: MenuController.DialogFinish ends the tutorial at 4
	public static ushort loginDay;
	public static ushort getDayReward;
	public static int spendMoney;		//跃迁/星烈雇佣助战花费的金币
	public static int difficultLevel;	//星区难度 0普通 1困难
	/// <summary>
	/// Indexed by assistant id - 1; the constructor reads entries 0..7 to name the cards 101..108,
	/// so the array must keep at least eight names.
	/// </summary>
	public static string[] assistantNames = {"雪莉", "克洛娃", "艾丽丝", "娜娜", "波利", "蕾切尔", "龙心", "门赛"};
	public static string[] planePrices = {"400", "8", "12", "18", "26"};	//curPlane-1, 1号机为宝石, 其余为人民币

	//货币与体力
	public int money;
	public int gem;
	public int tili;
	public int tiliMax = 100;
	public int saoDang;
	public ushort canBuyTiliCount;
	public ushort hasBuyTiliCount;
	public ushort tiliReward;
	public uint rmbRecord;

	//玩家信息
	public ushort playerLevel;
	public int playerExp;
	public ushort playerVipLevel;
	public string nickName = string.Empty;
	public string onlyID;
	public string productName;
	public bool networkReachable = true;
	public bool firstLogin;
	public bool hasLogin;

	//战机 (curPlane 从0开始, 服务器的战机id从1开始)
	public int planeNum = 6;
	public int curPlane;
	public ushort lastPlane;
	public int toBuyPlane;
	public int toBuyCode;
	/// <summary>
	/// Indexed by the 0-based curPlane; its six entries and the six rows of planeLevels,
	/// remainGenius and planeGenius must match planeNum, which the constructor uses as its
	/// preGenius row count.
	/// </summary>
	public int[] hasPlane = {1, 0, 0, 0, 0, 0};	//1号机免费
	public ushort[] planeLevels = new ushort[6];
	public int[] remainGenius = new int[6];
	/// <summary>
	/// Nine talents per plane in three tiers of three: columns 0-2, 3-5 and 6-8, as the
	/// constructor's preGenius fill shows.
	/// </summary>
	public ushort[,] planeGenius = new ushort[6, 9];
	public string[,] preGenius = new string[6, 9];	//前置天赋, "-1"为无
	public string[] planeUpgradeItem = {"11-20,12-20", "11-40,12-40,31-1", "11-80,12-80,32-1"};
	public int resetGeniusCount;

	//装备与AI
	public ushort equip1Lv;
	public ushort equip2Lv;
	public ushort equip3Lv;
	/// <summary>
	/// Filled by the constructor, with index i holding the cost for level i + 1.
	/// </summary>
	public string[] equipUpgradeItem = new string[60];
	public ushort aiLevel;
	public string[] aiUpgradeItem = {"31-2", "31-4", "31-6", "32-3", "32-5", "32-8", "33-4", "33-6", "34-3", "34-5", "34-8"};

	//助手
	public ushort assistant;
	public Dictionary<ushort, ushort> assistantList = new Dictionary<ushort, ushort>();	//id -> level
	/// <summary>
	/// Each array comes from AssistantUpgradeItem, e.g. assistant 1 gets "101-2", "101-5",
	/// "101-10", "101-20", "101-0".
	/// </summary>
	public string[] assistant1UpgradeItem = AssistantUpgradeItem(1);
	public string[] assistant2UpgradeItem = AssistantUpgradeItem(2);
	public string[] assistant3UpgradeItem = AssistantUpgradeItem(3);
	public string[] assistant4UpgradeItem = AssistantUpgradeItem(4);
	public string[] assistant5UpgradeItem = AssistantUpgradeItem(5);
	public string[] assistant6UpgradeItem = AssistantUpgradeItem(6);
	public string[] assistant7UpgradeItem = AssistantUpgradeItem(7);
	public string[] assistant8UpgradeItem = AssistantUpgradeItem(8);
	public Dictionary<ushort, ushort> gateAssistantCard = new Dictionary<ushort, ushort>();
	public Dictionary<ushort, ushort> xlAssistantCard = new Dictionary<ushort, ushort>();

	//助战
	public ushort helpLevel;
	public string[] helpUpgradeItem = {"41-5", "41-10", "41-20", "41-35", "41-55", "41-80"};
	public uint helperId;
	public string helperName = string.Empty;
	public uint helperPower;
	public ushort helperPlane = 1;
	public ushort helperHelpLevel;
	public bool helperIsStranger;
	public ushort helpBoxCount;
	public ushort mysticalBoxCount;

	//道具: long key, so both uint ids (SaleItem, ShopController) and int literals (GameControl 201) index it
	public Dictionary<long, int> hasItems = new Dictionary<long, int>();
	public Dictionary<uint, ItemData> allItemData = new Dictionary<uint, ItemData>();
	public List<int> useDaoju = new List<int>();	//本次战斗的道具
	public List<int> usedDj = new List<int>();		//用过的道具种类

	//战斗力与排行
	public uint selfPower;
	public uint tempPower;
	public uint selfPowerRank;
	public uint selfXLRank;
	public uint selfXLScore;
	public uint selfYQScore;
	public ushort YQTopLevel;
	public ushort XLTopLevel;
	public int hasXLCount = 3;
	public ushort usedXLCount;
	public ushort getXLReward;
	public RankItemData myXLRankItemData;
	public Dictionary<uint, RankItemData> allPowerRank = new Dictionary<uint, RankItemData>();
	public Dictionary<uint, RankItemData> allXLRank = new Dictionary<uint, RankItemData>();
	public Dictionary<uint, RankItemData> friendPowerRank = new Dictionary<uint, RankItemData>();
	public Dictionary<uint, RankItemData> friendXLRank = new Dictionary<uint, RankItemData>();
	public Dictionary<uint, RankItemData> strangerPowerRank = new Dictionary<uint, RankItemData>();
	public Dictionary<string, FriendData> friendList = new Dictionary<string, FriendData>();
	public Dictionary<string, FriendData> addFriends = new Dictionary<string, FriendData>();

	//成就与每日任务
	public Dictionary<ushort, Achieve> achieveList = new Dictionary<ushort, Achieve>();
	public Dictionary<ushort, AchievePackage> achievePackageList = new Dictionary<ushort, AchievePackage>();
	public string[] iconNames = new string[65];
	public Dictionary<ushort, ushort> dayTask = new Dictionary<ushort, ushort>();	//任务id 1..6 -> 进度
	public int taskTotalScore;
	public ushort[] getTaskReward = new ushort[4];

	//商店
	public Dictionary<uint, GoodsItemData> shopList = new Dictionary<uint, GoodsItemData>();
	public System.DateTime shopRefreshTime;

	//新手引导, 对话, 首次进入, 功能开关
	public ushort mGuideNo;
	/// <summary>
	/// Sends only when the value changes, and only while FJSocket2 reports a connection; a change
	/// made offline is kept locally but not sent by this setter. The cast to ushort wraps values
	/// outside 0..65535.
	/// </summary>
	public int guideNo {
		get { return mGuideNo; }
		set {
			if (mGuideNo != value) {
				mGuideNo = (ushort)value;
				if (FJSocket2.Instance.isConnection()) {
					FJSocket2.Instance.SendSetGuide(mGuideNo);	//在服务器保存引导进度
				}
			}
		}
	}
	/// <summary>
	/// Every list is created in the constructor, so no slot is ever null even when it stays empty.
	/// </summary>
	public List<int>[] guideDialogs = new List<int>[guideLength];
	public int dialogNo;
	public int gotoView;
	public ushort firstSocial;
	public ushort firstGateReady;
	public ushort firstYQXLReady;
	public ushort firstXiuZheng;
	public ushort firstChenZhang;
	public ushort activityEnable;
	public ushort yueqianEnable;
	public ushort jinjieEnable;
	public ushort shopEnable;

	//战斗与星区
	public int battleMode = -1;
	public int bigGateId = 1;
	public int smallGateId = 1;
	public int enemyFlag = 1;
	public ushort topXq = 1;
	public ushort topXqRank;
	/// <summary>
	/// Hard zones 101..106 land at indices 100..105, so 106 entries is exactly enough;
	/// CalculateAllStars writes every used slot.
	/// </summary>
	public ushort[] xqStars = new ushort[106];	//[bigId-1], 困难星区 bigId 101..106
	public ushort[] fullStars = {60, 81, 108, 111, 111, 120};	//每星区关卡数*3
	public ushort[] xqTopRank = new ushort[6];
	public ushort[] xqHardTopRank = new ushort[6];	//[bigId-101]
	public ushort[] xqTotalRank = {4, 5, 6, 6, 6, 7};	//每星区的星等数

	/// <summary>
	/// PlayerPrefs key of the battle records: records are joined by ';' and their fields by ','.
	/// </summary>
	private const string BattleKey = "battleResults";

	//成就描述|奖励
	private static string[] achieveInfos = {
		"通关关卡1-11|2-20", "拥有3名助手|2-30", "第一次重置天赋|1-5000", "通关第一星区全部关卡|2-50", "三件装备均达到5级|21-10",
		"完成一次跃迁|1-5000", "完成一次星烈|1-5000", "AI等级达到2级|31-2", "任意助手达到2级|1-10000", "三件装备均达到10级|21-20",
		"通关第二星区全部关卡|2-60", "跃迁单局得分达到40000|1-10000", "星烈单局得分达到80000|1-10000", "单日活跃度达到100|2-20", "三件装备均达到15级|21-30",
		"任意战机进阶至满级|11-20", "用过全部4类道具|1-8000", "助战等级达到1级|41-5", "拥有1名好友|1-5000", "三件装备均达到20级|21-40",
		"通关第三星区全部关卡|2-80", "跃迁单局得分达到150000|1-20000", "星烈单局得分达到300000|1-20000", "AI等级达到5级|32-2", "三件装备均达到25级|22-10",
		"助战等级达到2级|41-10", "拥有10名好友|2-50", "2名助手达到3级|1-20000", "2架战机进阶至满级|12-30", "三件装备均达到30级|22-20",
		"通关第四星区全部关卡|2-100", "跃迁单局得分达到300000|1-30000", "星烈单局得分达到800000|1-30000", "单日购买体力5次|1-10000", "三件装备均达到35级|23-10",
		"AI等级达到8级|33-2", "任意助手达到4级|1-30000", "助战等级达到3级|41-15", "3架战机进阶至满级|12-50", "三件装备均达到40级|23-20",
		"通关第五星区全部关卡|2-120", "跃迁单局得分达到600000|1-50000", "星烈单局得分达到1350000|1-50000", "2名助手达到4级|2-60", "三件装备均达到45级|24-10",
		"任意助手达到5级|2-80", "5架战机进阶至满级|12-80", "AI等级达到9级|34-2", "助战等级达到4级|41-20", "三件装备均达到50级|24-20",
		"通关关卡6-13|2-100", "跃迁单局得分达到1000000|2-100", "星烈单局得分达到2000000|2-100", "6架战机进阶至满级|2-200", "三件装备均达到55级|24-30",
		"通关第六星区全部关卡|2-200", "跃迁单局得分达到1400000|2-150", "星烈单局得分达到2500000|2-150", "拥有全部8名助手|2-100", "三件装备均达到60级|2-300",
		"跃迁单局得分达到2000000|2-200", "星烈单局得分达到3500000|2-200", "8名助手均达到5级|2-300", "助战等级达到6级|2-100", "AI等级达到11级|2-200"
	};

	/// <summary>
	/// Static fields start in textual order, so assistantNames and achieveInfos are already set
	/// when this constructor reads them; moving this line above them would hand the constructor
	/// null arrays.
	/// </summary>
	public static PlayerData Instance = new PlayerData();	//静态表都在它之前初始化

	public PlayerData() {
		for (int i = 0; i < planeNum; i++) {
			for (int j = 0; j < 9; j++) {
				// E.g. talent 7 lists "3,4,5": any talent of the middle tier opens it.
				preGenius[i, j] = j < 3 ? "-1" : (j < 6 ? "0,1,2" : "3,4,5");	//每层需要上一层任意一个天赋
			}
		}
		for (int i = 0; i < equipUpgradeItem.Length; i++) {
			int lv = i + 1;
			// Worked costs: level 20 gives "21-100,22-1"; level 45 gives
			// "21-225,22-26,23-11,24-1".
			equipUpgradeItem[i] = "21-" + lv * 5
				+ (lv >= 20 ? ",22-" + (lv - 19) : "")
				+ (lv >= 35 ? ",23-" + (lv - 34) : "")
				+ (lv >= 45 ? ",24-" + (lv - 44) : "");
		}
		// Ids 1..65 match the 65 entries of achieveInfos (13 rows of five) and the 65 slots of
		// iconNames; each entry splits on '|' into description and reward.
		for (ushort id = 1; id <= 65; id++) {
			string[] info = achieveInfos[id - 1].Split('|');
			Achieve a = new Achieve();
			a.title = AchieveData.achieveTitles[id - 1];
			a.des = info[0];
			a.count = info[1];
			achieveList.Add(id, a);
			iconNames[id - 1] = "achieve" + id;
		}
		for (ushort id = 1; id <= 13; id++) {
			achievePackageList.Add(id, new AchievePackage());
		}
		// The six daily tasks start at progress 0 until the server sends theirs.
		for (ushort id = 1; id <= 6; id++) {
			dayTask.Add(id, 0);
		}
		for (int i = 0; i < guideDialogs.Length; i++) {
			guideDialogs[i] = new List<int>();
		}
		// Only the last tutorial step has dialogs; the other lists stay empty.
		guideDialogs[3].AddRange(new int[]{4, 5, 6, 7, 8});	//第一次回到主城的对话: 2头像, 3战术, 4星区 (MenuController.DialogFinish)

		AddItemData(1, "金币", 0, "通用货币, 用于升级和购买.");
		AddItemData(2, "宝石", 0, "珍贵的货币, 可以购买稀有物品.");
		AddItemData(11, "能量晶石", 50, "蕴含高纯度能量的晶石, 用于战机进阶.");
		AddItemData(12, "机体碎片", 50, "从残骸中回收的碎片, 用于战机进阶.");
		AddItemData(21, "合金板", 30, "坚固的合金, 用于装备升级.");
		AddItemData(22, "核心芯片", 100, "用于高级装备升级.");
		AddItemData(23, "电容芯片", 150, "用于高级装备升级.");
		AddItemData(24, "船体芯片", 200, "用于高级装备升级.");
		AddItemData(31, "AI模块I", 200, "用于提升AI等级.");
		AddItemData(32, "AI模块II", 300, "用于提升AI等级.");
		AddItemData(33, "AI模块III", 400, "用于提升AI等级.");
		AddItemData(34, "AI模块IV", 500, "用于提升AI等级.");
		AddItemData(41, "助战勋章", 80, "帮助他人获得的勋章, 用于提升助战等级.");
		AddItemData(51, "战斗记录", 100, "记录着战斗数据的芯片.");
		// Assistant cards get ids 101..108, the same ids AssistantUpgradeItem writes into the
		// upgrade costs.
		for (uint id = 1; id <= 8; id++) {
			AddItemData(100 + id, assistantNames[id - 1] + "卡", 500, "用于提升" + assistantNames[id - 1] + "的等级.");
		}
		// Id 201 is the bomb count that GetFRMCount and SetFRMCount read and write.
		AddItemData(201, "FRM炸弹", 0, "清除全屏子弹并重创敌人.");
		AddItemData(202, "护盾电池", 0, "战斗中为战机补充护盾.");
		AddItemData(251, "体力", 0, "恢复体力.");
	}

	void AddItemData(uint id, string name, int price, string des) {
		allItemData.Add(id, new ItemData(id, name, price, des));
	}

	//助手N升级需要自己的助手卡 (1级到4级; 5级为满级, AssistantController 仍读它的一项, 只作显示)
	static string[] AssistantUpgradeItem(int n) {
		int card = 100 + n;
		// E.g. n = 3 gives "103-2", "103-5", "103-10", "103-20", "103-0".
		return new string[]{card + "-2", card + "-5", card + "-10", card + "-20", card + "-0"};
	}

	/********************************道具********************************/
	public int HasItem(uint id) {
		int count;
		// An item that has never been added, or was used up, counts as 0.
		return hasItems.TryGetValue(id, out count) ? count : 0;
	}

	public void AdjustItem(uint id, int num) {
		// num may be negative; a result at or below zero removes the key, so hasItems never holds
		// a zero or negative count. E.g. 3 held and num -5 removes the item rather than storing
		// -2.
		int count = HasItem(id) + num;
		if (count > 0) {
			hasItems[id] = count;
		} else {
			hasItems.Remove(id);
		}
	}

	//items: "id-n" 或 "id-n,id-n,..."
	public bool IsEnough(string items) {
		// Every listed item must be covered: with 25 of item 11 and 10 of item 12, "11-20,12-20"
		// fails on 12. An entry without a '-' or with a non-number makes the parse throw.
		foreach (string item in items.Split(',')) {
			string[] pair = item.Split('-');
			if (HasItem(uint.Parse(pair[0])) < int.Parse(pair[1])) {
				return false;
			}
		}
		return true;
	}

	public int GetFRMCount() {
		return HasItem(201);
	}

	public void SetFRMCount(int count) {
		// Turns an absolute count into the difference AdjustItem takes; a count of 0 removes the
		// item.
		AdjustItem(201, count - GetFRMCount());
	}

	//按权重随机, 返回下标
	public int Choose(float[] probs) {
		float total = 0;
		foreach (float p in probs) {
			total += p;
		}
		// Weights need not sum to 1: for {1, 3}, r falls in 0..4, below 1 picks 0, otherwise 1 is
		// subtracted and below 3 picks 1. Random.value can reach 1, so r can equal the total and
		// fall through to the last index; an empty array returns -1.
		float r = Random.value * total;
		for (int i = 0; i < probs.Length; i++) {
			if (r < probs[i]) {
				return i;
			}
			r -= probs[i];
		}
		return probs.Length - 1;
	}

	/********************************战机********************************/
	public int GetPlane(int index) {
		// 1 means owned, 0 not; index is the 0-based plane number.
		return hasPlane[index];
	}

	public void SetPlane(int index) {
		hasPlane[index] = 1;
	}

	//试玩与购买资格只保存在本地
	public int GetCanBuyPlane(int index) {
		return PlayerPrefs.GetInt("canBuyPlane" + index, 0);
	}

	public void SetCanBuyPlane(int index) {
		PlayerPrefs.SetInt("canBuyPlane" + index, 1);
	}

	public int GetCanGameCount(int index) {
		return PlayerPrefs.GetInt("canGameCount" + index, 0);
	}

	public void SetCanGameCount(int index, int count) {
		PlayerPrefs.SetInt("canGameCount" + index, count);
	}

	public int GetRemainGenius() {
		// Both talent readers and ResetUseGenius work on the row of the plane chosen now, so
		// curPlane must be set first.
		return remainGenius[curPlane];
	}

	public int GetUseGenius(int index) {
		return planeGenius[curPlane, index];
	}

	public void ResetUseGenius() {
		for (int j = 0; j < 9; j++) {
			planeGenius[curPlane, j] = 0;
		}
	}

	/********************************等级********************************/
	//经验达到的等级
	public int GetLevel() {
		// Counts up while the exp reaches the next row's value, capped at the table length. E.g.
		// rows exp {0, 100, 300} and playerExp 150 give level 2.
		UserLevelData[] levels = UserLevelData.GetAllDatas();
		int level = 1;
		while (level < levels.Length && playerExp >= levels[level].exp) {
			level++;
		}
		return level;
	}

	public void SetLevel(int level) {
		playerLevel = (ushort)level;
		playerExp = UserLevelData.GetData(level).exp;
	}

	//战斗力: 等级, 装备, 助手, 领航AI; 有变化时通知服务器 (142返回后 selfPower = tempPower)
	public void CalculatePower() {
		// A level of 0 means the player's data has not arrived.
		if (playerLevel == 0) return;	//还没有收到玩家信息
		// The three cached instances are cleared before PlayerAttribute is made; only tempPower
		// changes here, and the server is told just when it differs from selfPower.
		UserLevelData.Instance = null;
		Equipment.Instance = null;
		CopilotData.Instance = null;
		tempPower = (uint)new PlayerAttribute().pw;
		if (tempPower != selfPower) {
			FJSocket2.Instance.SendUpdatePower(tempPower);
		}
	}

	//由关卡的星星重新统计每个星区的星星
	public void CalculateAllStars() {
		GateData.GetData("1-1");	//载入关卡表
		int[] zones = {1, 2, 3, 4, 5, 6, 101, 102, 103, 104, 105, 106};
		foreach (int big in zones) {
			int stars = 0;
			// (big - 1) % 100 maps zones 1..6 and 101..106 both to 0..5, so a hard zone uses its
			// normal zone's rank count; e.g. 103 gives index 2, 6 ranks.
			for (int rank = 1; rank <= xqTotalRank[(big - 1) % 100]; rank++) {
				foreach (GateData gd in GateData.GetRankGates(big, rank)) {
					stars += gd.starCount;
				}
			}
			// E.g. zone 103 is stored at index 102.
			xqStars[big - 1] = (ushort)stars;
		}
	}

	/********************************排行********************************/
	public void UpdateMyPowerRankData() {
		UpdateMyPower(allPowerRank);
		UpdateMyPower(friendPowerRank);
	}

	void UpdateMyPower(Dictionary<uint, RankItemData> rank) {
		foreach (RankItemData data in rank.Values) {
			// Matched by nickname, so every entry with the same name gets the player's power.
			if (data.name == nickName) {
				data.score = selfPower;
				data.zl = selfPower;
			}
		}
	}

	public void UpdateMyXLRankData() {
		myXLRankItemData = new RankItemData(0, lastPlane, nickName, selfXLScore, selfXLRank, playerLevel, selfPower, helpLevel);
	}

	/********************************单机战绩********************************/
	//一条战绩: 战机,日期,分数,等级,经验,金币,宝石,层数,星星,大关,小关,星烈排名
	public void SaveBattle() {
		GameResultData r = FJSocket2.Instance.tempGameResult;
		// Without a result from the server nothing is saved.
		if (r == null) return;
		// The date has only month and day, so records of different years look alike.
		string record = curPlane + "," + System.DateTime.Now.ToString("MM-dd") + "," + r.score + "," + r.lv + "," + r.exp
			+ "," + r.money + "," + r.gem + "," + r.ceng + "," + r.stars + "," + r.bigId + "," + r.smallId + "," + selfXLRank;
		string all = PlayerPrefs.GetString(BattleKey, string.Empty);
		PlayerPrefs.SetString(BattleKey, all.Length == 0 ? record : all + ";" + record);
	}

	public List<string> GetBattleResult() {
		string all = PlayerPrefs.GetString(BattleKey, string.Empty);
		// An empty store gives an empty list; splitting the empty string would give one blank
		// record instead.
		return all.Length == 0 ? new List<string>() : new List<string>(all.Split(';'));
	}

	public void ShowToast(string text) {
		// Always logged; shown on screen only while a BillingResult instance exists.
		Debug.Log("toast:" + text);
		if (BillingResult.Instance != null) {
			BillingResult.Instance.ShowToast(text);
		}
	}
}
