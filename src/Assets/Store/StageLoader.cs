/*
 * Spawns enemy waves for a stage in three ways. In gameMode 0 it loads a fixed StageData list from
 * a JSON text resource, and Update's AddEnemy spawns each entry once Time.timeSinceLevelLoad
 * passes its timeLine. In modes 1 and 2, OnNewDLV starts a level, PrepareDlvBaseData scales the
 * level's Mode1Data row by race, and CreateStageData rolls the next wave's tier, look, movement,
 * attack and loot; AddEnemyMode1 spawns that wave and prepares the following one. While GUIDE is
 * above 0, fixed stage0 files are replayed relative to guideStartTime instead. Awake must run
 * before Start, because it fills the lookup dictionaries and loads the data that Start and
 * OnNewDLV index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using PathologicalGames;

public class StageLoader : MonoBehaviour {

	/// <summary>
	/// Outside DEBUG this is set to "bigGateId-smallGateId"; the part before '-' picks the resource
	/// folder "stage" + part.
	/// </summary>
	public string stage ;
    public bool DEBUG = false;
    public int GUIDE = 0;
    /// <summary>
    /// Overwritten from GateData in mode 0 and from the current Mode1Data row's pw at each
    /// OnNewDLV.
    /// </summary>
    public float epw = 100;
    /// <summary>
    /// Fixed spawn list used in mode 0 and in the guide; entries are consumed in order through
    /// index.
    /// </summary>
    StageData[] datas;
    /// <summary>
    /// The wave being prepared or spawned. In modes 1 and 2, AddEnemyMode1 treats null as "no level
    /// started yet".
    /// </summary>
    StageData currentData;
    int index = 0;
    /// <summary>
    /// nowDlv is 1-based when used as an index (nowDlv - 1) and is clamped to mode1datas.Length.
    /// disDlv is never clamped and drives the difficulty thresholds in RandomStrong. For example,
    /// with 30 rows, after 32 levels nowDlv stays 30 while disDlv reads 32.
    /// </summary>
    public int disDlv = 1;
    public int nowDlv = 1;
    public string testMove = "2005-3";
    public int testAttack;
    /// <summary>
    /// The test* values are read only in Awake when DEBUG is set.
    /// </summary>
    public int testPlayerLevel = 1;
	public int testAppearance = 1;
	public int testCopilotType = 1;
	public int testEquipmentLevel = 1;
	public int testDlv = 1;

	public GameObject assistantPanel;

    /// <summary>
    /// Written by every finishing SpawnAI as spawnAll ? canDrop : false. It becomes true only after
    /// the last fixed entry has spawned and the most recently finished spawn was the last group of
    /// its entry.
    /// </summary>
    public bool stageEnd;
    public bool spawnAll;

	public int race;
	/// <summary>
	/// Tier of the current wave. RandomStrong yields 1–2 for regular waves, 3–4 for stronger ones
	/// and 6–7 for bosses; OnNewDLV resets it to 0 before the first wave.
	/// </summary>
	int strong;
	int elv;
	float timeLine;
	float dlvStartTime;
	float dlvTime;
	/// <summary>
	/// Time at which one extra 4-second pause is added to the wave gap. After it fires, it is
	/// pushed to stopTime + 200 so it cannot fire again in the same level; timeP is handled the
	/// same way.
	/// </summary>
	float timeC = 200;
	float timeP = 200;
	/// <summary>
	/// hpValues and scoreValues are indexed by strong - 1, so tier 1 uses entry 0 and tier 7 uses
	/// entry 6.
	/// </summary>
	float[] hpValues = { 0.05f, 0.05f, 0.8f, 0.8f, 5, 20, 35 };
	float[] scoreValues = { 0.2f, 0.2f, 2, 2, 8, 30, 45 };
	/// <summary>
	/// Indexed by race; it scales only ere and cre, and only for boss waves.
	/// </summary>
	float[] bossReRate = { 1, 0.1f, 0.1f, 0.05f, 0, 0.05f };
	/// <summary>
	/// Rolled per level with a 15% chance; when set, one wave after timeP is replaced by a single
	/// fixed enemy.
	/// </summary>
	bool pFlag;

	Mode1Data[] mode1datas;
	StageData dlvBaseData;

	/// <summary>
	/// Movement pool for tiers 1–2; strong3MoveTypes is the pool for tiers 3–5.
	/// </summary>
	string[] strong1MoveTypes = { "111-1", "113-1", "124-1", "125-1", "126-1", "131-2", "132-2", "145-2", "146-2", 
		"352-2", "353-1", "1001-2", "1002-2", "1003-2", "1004-2", "1005-2", "1006-2", "1011-1", "1012-1", "1013-1", 
		"1014-1", "1021-2", "1022-2", "1023-1", "1024-1", "1035-2", "1036-2", "1051-2", "1052-2", "1102-1", "1103-1", 
		"1201-1", "1201-3" };
	string[] strong3MoveTypes = { "243-1", "264-1", "265-1", "266-1", "271-1", "272-1", "273-1", "2004-1", "2005-1", "2006-1" };
	/// <summary>
	/// Maps a boss appearance (race 0: 7–9, race r: r*10+5..7) to a base attack id; GetAttackType
	/// adds a level step of 1 to 4 to it.
	/// </summary>
	Dictionary<int, int> appearanceDic = new Dictionary<int, int>();

	/// <summary>
	/// Per race, the chance for each level (index nowDlv - 1) that a tier 1–2 enemy gets attackType
	/// 0 instead of a listed attack.
	/// </summary>
	float[] race0notShoot = { 0.6f, 0.7f, 0.7f, 0.7f, 0.6f, 0.6f, 0.5f, 0.5f, 0.5f, 0.5f, 
		0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };
	float[] race1notShoot = { 0.8f, 0.7f, 0.7f, 0.7f, 0.6f, 0.6f, 0.5f, 0.5f, 0.5f, 0.5f, 
		0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };
	float[] race2notShoot = { 0.8f, 0.7f, 0.7f, 0.7f, 0.6f, 0.6f, 0.5f, 0.5f, 0.5f, 0.5f, 
		0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };
	float[] race3notShoot = { 0.8f, 0.7f, 0.7f, 0.7f, 0.6f, 0.6f, 0.5f, 0.5f, 0.5f, 0.5f, 
		0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };
	float[] race4notShoot = { 0.8f, 0.7f, 0.7f, 0.7f, 0.6f, 0.6f, 0.5f, 0.5f, 0.5f, 0.5f, 
		0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };
	float[] race5notShoot = { 0.8f, 0.7f, 0.7f, 0.7f, 0.6f, 0.6f, 0.5f, 0.5f, 0.5f, 0.5f, 
		0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };

	/// <summary>
	/// Per race and per level (index nowDlv - 1), a comma list of attack ids for tier 1–2 enemies;
	/// the raceNAttack2 arrays serve tiers 3–5.
	/// </summary>
	string[] race0Attack1 = { "21", "11,14,101,141,301,313", "11,14,101,141,301,313", "11,14,101,141,301,313", 
		"21,121,305,1413", "21,121,305,1413", "21,121,305,1413", 
		"21,121,305,1413,901", "21,121,305,1413,901", 
		"24,141,202,313,1401,901", "24,141,202,313,1401,901", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501" };

	string[] race1Attack1 = { "1,11,101,301", "11,14,101,141,301,313", "11,14,101,141,301,313", "11,14,101,141,301,313", 
		"21,121,305,1413", "21,121,305,1413", "21,121,305,1413", 
		"21,121,305,1413,901", "21,121,305,1413,901", 
		"24,141,202,313,1401,901", "24,141,202,313,1401,901", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501" };

	string[] race0Attack2 = { "112,711,1513", "2301,2311,1113,701,721,903,1503,1533",
		"2303,2311,1112,1132,701,721,905,1513,1526", 
		"2303,2313,1115,1132,711,722,905,924,1513,1526",
		"2306,2313,1115,1134,711,722,905,924,1513,1526", "2306,2313,1115,1134,711,722,905,924,1529", 
		"2306,2313,1115,1134,731,905,924,941,1529", "2306,2315,1113,1135,731,905,924,941,1529,1535", 
		"2306,2315,1113,1135,722,732,905,924,941,1529,1535", "2306,2315,1113,1137,722,732,905,924,941,1529,1535",
		"2308,2315,1117,1137,722,732,908,924,945,1513,1538", "2308,2315,1117,1137,722,732,908,924,945,1513,1538",
		"2308,2317,1117,1137,722,732,908,924,945,1513,1538", "2308,2317,1117,1137,722,732,908,924,945,1513,1538",
		"2308,2317,1117,1137,722,732,908,924,945,1513,1538", "2308,2317,1117,1137,722,732,908,924,945,1513,1538",
		"2308,2317,1117,1137,722,732,908,924,945,1513,1538", "2308,2317,1117,1137,722,732,908,924,945,1513,1538",
		"2308,2317,1117,1137,722,732,908,924,945,1513,1538", "2308,2317,1117,1137,722,732,908,924,945,1513,1538" };

	string[] race1Attack2 = { "202,231,1424,2012,502,601,903,2102,2611", "202,231,1424,2012,502,601,903,2102,2611", 
		"212,231,2021,512,603,612,643,905,921,2122,2602", "212,231,2021,512,603,612,643,905,921,2122,2602", 
		"512,603,612,643,905,924,2122,2605,2621", "512,603,612,643,905,924,2122,2605,2621", "512,603,612,643,905,924,2122,2605,2621", 
		"512,532,617,625,905,924,2105,2122,2614", "512,532,617,625,905,924,2105,2122,2614", "512,532,617,625,905,924,2105,2122,2614", "512,532,617,625,905,924,2105,2122,2614", 
		"512,532,617,625,652,908,924,945,2125,2614,2624", "512,532,617,625,652,908,924,945,2125,2614,2624", "512,532,617,625,652,908,924,945,2125,2614,2624", 
		"512,532,617,625,652,908,924,945,2125,2614,2624", "512,532,617,625,652,908,924,945,2125,2614,2624", "512,532,617,625,652,908,924,945,2125,2614,2624", 
		"512,532,617,625,652,908,924,945,2125,2614,2624", "512,532,617,625,652,908,924,945,2125,2614,2624", "512,532,617,625,652,908,924,945,2125,2614,2624", "512,532,617,625,652,908,924,945,2125,2614,2624" };

	string[] race2Attack1 = { "1,11,101,301", "11,14,101,141,301,313", "11,14,101,141,301,313", "11,14,101,141,301,313", 
		"21,121,305,1413", "21,121,305,1413", "21,121,305,1413", 
		"21,121,305,1413,1821", "21,121,305,1413,1821", 
		"24,141,202,313,1401,1821", "24,141,202,313,1401,1821", 
		"24,141,202,313,1401,1821,701", "24,141,202,313,1401,1821,701", "24,141,202,313,1401,1821,701", 
		"24,141,202,313,1401,1821,701", "24,141,202,313,1401,1821,701", "24,141,202,313,1401,1821,701", 
		"24,141,202,313,1401,1821,701", "24,141,202,313,1401,1821,701", "24,141,202,313,1401,1821,701", "24,141,202,313,1401,1821,701" };

	string[] race2Attack2 = { "412,701,1301,1804,3003", "412,701,1301,1804,3003", 
		"404,412,702,721,1303,1823,3015", "404,412,702,721,1303,1823,3015", "404,412,702,721,1303,1823,3015", "404,412,702,721,1303,1823,3015", 
		"404,412,702,731,1312,1823,1804,3031,3019", "404,412,702,731,1312,1823,1804,3031,3019", "404,412,702,731,1312,1823,1804,3031,3019", "404,412,702,731,1312,1823,1804,3031,3019", 
		"404,414,722,731,1313,1321,1814,1833,3031,3021", "404,414,722,731,1313,1321,1814,1833,3031,3021", "404,414,722,731,1313,1321,1814,1833,3031,3021", "404,414,722,731,1313,1321,1814,1833,3031,3021", 
		"404,414,722,731,1313,1321,1814,1833,3031,3021", "404,414,722,731,1313,1321,1814,1833,3031,3021", "404,414,722,731,1313,1321,1814,1833,3031,3021", "404,414,722,731,1313,1321,1814,1833,3031,3021", 
		"404,414,722,731,1313,1321,1814,1833,3031,3021", "404,414,722,731,1313,1321,1814,1833,3031,3021" };

	string[] race3Attack1 = { "1,11,101,301", "1,11,101,301", "11,14,101,141,301,313", "11,14,101,141,301,313", "11,14,101,141,301,313", 
		"21,121,305,1413", "21,121,305,1413", "21,121,305,1413", 
		"21,121,305,1413,1503,1603", "21,121,305,1413,1503,1603", 
		"24,141,202,313,1401,1503,1603", "24,141,202,313,1401,1503,1603", 
		"24,141,202,313,1401,1513,1605", "24,141,202,313,1401,1513,1605", "24,141,202,313,1401,1513,1605", 
		"24,141,202,313,1401,1513,1605", "24,141,202,313,1401,1513,1605", "24,141,202,313,1401,1513,1605", 
		"24,141,202,313,1401,1513,1605", "24,141,202,313,1401,1513,1605" };

	string[] race3Attack2 = { "1513,1527,1603,1623,1701,2302,2802", "1513,1527,1603,1623,1701,2302,2802", 
		"1513,1529,1605,1623,1721,2307,2807,2811", "1513,1529,1605,1623,1721,2307,2807,2811", "1513,1529,1605,1623,1721,2307,2807,2811", 
		"1513,1529,1605,1623,1721,2307,2807,2811", "1533,1514,1631,1641,1703,2313,2315,2812,2802", "1533,1514,1631,1641,1703,2313,2315,2812,2802", 
		"1533,1514,1631,1641,1703,2313,2315,2812,2802", "1533,1514,1631,1641,1703,2313,2315,2812,2802", "1535,1514,1632,1642,1701,2302,2317,2807,2812", 
		"1535,1514,1632,1642,1701,2302,2317,2807,2812", "1535,1514,1632,1642,1701,2302,2317,2807,2812", "1535,1514,1632,1642,1701,2302,2317,2807,2812", 
		"1535,1514,1632,1642,1701,2302,2317,2807,2812", "1535,1514,1632,1642,1701,2302,2317,2807,2812", "1535,1514,1632,1642,1701,2302,2317,2807,2812", 
		"1535,1514,1632,1642,1701,2302,2317,2807,2812", "1535,1514,1632,1642,1701,2302,2317,2807,2812", "1535,1514,1632,1642,1701,2302,2317,2807,2812" };

	string[] race4Attack1 = { "1,11,101,301", "11,14,101,141,301,313", "11,14,101,141,301,313", "11,14,101,141,301,313", 
		"21,121,305,1413", "21,121,305,1413", "21,121,305,1413", 
		"21,121,305,1413,901", "21,121,305,1413,901", 
		"24,141,202,313,1401,901", "24,141,202,313,1401,901", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501" };

	string[] race4Attack2 = { "2203,1113,2901,1601,1622", "2203,2211,1113,2901,1601,1622", "2204,2211,1003,1112,1132,2901,1602,1631", 
		"2204,2211,1003,1115,1132,2904,1602,1631", "2204,2211,1003,1115,1134,2904,1611,1641", "2213,2232,1003,1115,1134,2904,1611,1641", 
		"2213,2232,1013,1115,1134,2902,2911,1611,1641", "2213,2232,1013,1113,1135,2902,2911,1603,1611", "2213,2222,1013,1113,1135,2902,2911,1603,1611", "2213,2222,1013,1113,1137,2902,2911,1623,1632", 
		"2213,2222,2234,1023,1117,1137,2914,2921,1623,1632", "2213,2222,2234,1023,1117,1137,2914,2921,1642,1632", "2213,2222,2234,1023,1117,1137,2914,2921,1642,1632", "2213,2222,2234,1023,1117,1137,2914,2921,1642,1632", 
		"2213,2222,2234,1023,1117,1137,2914,2921,1642,1632", "2213,2222,2234,1023,1117,1137,2914,2921,1642,1632", "2213,2222,2234,1023,1117,1137,2914,2921,1642,1632", "2213,2222,2234,1023,1117,1137,2914,2921,1642,1632", 
		"2213,2222,2234,1023,1117,1137,2914,2921,1642,1632", "2213,2222,2234,1023,1117,1137,2914,2921,1642,1632" };

	string[] race5Attack1 = { "1,11,101,301", "11,14,101,141,301,313", "11,14,101,141,301,313", "11,14,101,141,301,313", 
		"21,121,305,1413", "21,121,305,1413", "21,121,305,1413", 
		"21,121,305,1413,901", "21,121,305,1413,901", 
		"24,141,202,313,1401,901", "24,141,202,313,1401,901", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", 
		"24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501", "24,141,202,313,1401,901,501" };

	string[] race5Attack2 = { "803,2401,2701,2503", "804,2401,2404,2702,2503", "804,812,2401,2404,2702,2504,2513", 
		"804,812,2402,2404,2703,2504,2513", "834,813,2402,2404,2703,2505,2514", "834,813,2405,2421,2423,2711,2703,2505,2514", 
		"805,814,2405,2425,2427,2711,2703,2505,2514", "805,814,2407,2421,2423,2712,2506,2515", 
		"814,843,2407,2425,2427,2712,2506,2515", "814,843,2408,2429,2431,2713,2506,2515", 
		"814,853,2408,2433,2435,2713,2506,2516", "814,853,2408,2429,2431,2721,2713,2506,2516", 
		"814,854,2408,2433,2435,2721,2713,2506,2516", "814,854,2408,2429,2431,2721,2713,2506,2516", 
		"814,854,2408,2429,2431,2721,2713,2506,2516", "814,854,2408,2429,2431,2721,2713,2506,2516", 
		"814,854,2408,2429,2431,2721,2713,2506,2516", "814,854,2408,2429,2431,2721,2713,2506,2516", 
		"814,854,2408,2429,2431,2721,2713,2506,2516", "814,854,2408,2429,2431,2721,2713,2506,2516" };

	/// <summary>
	/// Five rows chosen by level in SetCrystal. Each row has three "a-b-c" entries, one per tier
	/// band, parsed as crystal, crystal_utility and crystal_restore.
	/// </summary>
	string[] crystalData = { "1-5-2,2-5-2,5-15-2", "1-7-2,2-7-2,5-21-2", "1-10-2,2-10-2,5-30-2", "1-13-2,2-13-2,5-39-2", "1-15-2,2-15-2,5-45-2" };

	/// <summary>
	/// One special "X" wave built from a random row of rawData; CreateStageData uses it in place of
	/// the random rolls.
	/// </summary>
	class XAtacckData {
		public int mode;
		public int race;
		public float x;
		public int apperance;
		public string moveType;
		public int attackType;

		public XAtacckData(){
		}

		/// <summary>
		/// Row format is "gap#moveType#common-race0-race1-...". The last field is split on '-', so
		/// slot 0 is the attack list shared by all races and slot race+1 holds that race's extras,
		/// which may be empty.
		/// </summary>
		static string[] rawData = { 
			"4#10101-1#23,32,314,321,1115,1126,1135-701,721,732-602,616,644,652,906,521-403,413-2315,2307-1621,1614-2503,2513",
			"3#10102-1#241-1118,1136-2603,2622-1814,3004-1712,1721-2223-824,844",
			"3#10103-1#113,152-2307-602,616-403,413-2823-1641-2713",
			"4#10104-1#323,2032-1538-636,606-711,1834-2714-2925-",
			"4#10105-1#315-1121,1535-2622-403-2304-1623-",
			"4#10106-1#315-1121,1535-606--1722--",
			"4#10107-1#1432---414-1526--2404",
			"4#10108-1#144-2311-2631-414-1526-1623-",
			"6#10109-1#1432-2311-906-721--2911-813",
			"6#10110-1#323----1621--1913",
			"6#10111-1#113,152,1432-1538--1834-1712,1721--"};

		/// <summary>
		/// The first field becomes the delay before the wave after this one, and the appearance is
		/// always 61 + race. For example, the row "3#10103-1#113,152-2307-602,616-..." with race 1
		/// gives attacks "113,152,602,616", and one of them is picked at random.
		/// </summary>
		public static XAtacckData GetInstance(int race){
			XAtacckData data = new XAtacckData ();
			data.mode = UnityEngine.Random.Range (0, rawData.Length);
			data.race = race;
			string[] list = rawData [data.mode].Split ('#');
			data.x = float.Parse (list [0]);
			data.apperance = 61 + race;
			data.moveType = list [1];
			list = list [2].Split ('-');
			// An empty race slot adds nothing. For example, in
			// "323,2032-1538-636,606-711,1834-2714-2925-" the trailing '-' leaves an empty slot 6,
			// so race 5 uses only "323,2032".
			string str = list [0] + (list [race + 1] == string.Empty ? string.Empty : "," + list [race + 1]);
			Debug.Log ("xAttackList = " + str);
			list = str.Split (',');
			data.attackType = int.Parse (list [UnityEngine.Random.Range (0, list.Length)]);
			return data;
		}
	}

	/// <summary>
	/// Waves created in the current level; OnNewDLV resets it to 0 and RandomStrong reads it.
	/// </summary>
	int waveCount;
	/// <summary>
	/// Only incremented, so the 100 rewrite in GetLoot applies to a single loot_2 wave over this
	/// object's lifetime.
	/// </summary>
	int strong3Count;
	/// <summary>
	/// Sorted times in the current level at which X waves replace normal ones; each is removed when
	/// used.
	/// </summary>
	List<float> timeX = new List<float>();
	/// <summary>
	/// Set while the current wave is an X wave. CreateStageData reads it before resetting it, so
	/// the gap before the next wave uses xdata.x.
	/// </summary>
	bool xFlag;
	XAtacckData xdata;

	Dictionary<int, string[]> attackDic = new Dictionary<int, string[]> ();

	Dictionary<int, string[]> attackDic2 = new Dictionary<int, string[]> ();

	Dictionary<int, float[]> notShootDic = new Dictionary<int, float[]> ();

	int[] raceList = { 0, 1, 2, 3, 4, 5 };

	public List<int> dropAssistantList = new List<int>();

	/// <summary>
	/// Looks up the "Planes" pool on every access; SpawnAI pulls "AI" + mode prefabs from it.
	/// </summary>
	private SpawnPool pool { get{ return PoolManager.Pools ["Planes"];} }

	private void Awake () {
        // Both counters start at 0 because OnNewDLV increments before it indexes mode1datas.
        nowDlv = 0;
        disDlv = 0;
		// Clearing these singletons makes the level pick up freshly built player data; DEBUG
		// replaces two of them just below.
		UserLevelData.Instance = null;
		CopilotData.Instance = null;
		Equipment.Instance = null;

		appearanceDic.Add (7, 20030);
		appearanceDic.Add (8, 20020);
		appearanceDic.Add (9, 20040);
		appearanceDic.Add (15, 21030);
		appearanceDic.Add (16, 21020);
		appearanceDic.Add (17, 21040);
		appearanceDic.Add (25, 22030);
		appearanceDic.Add (26, 22020);
		appearanceDic.Add (27, 22040);
		appearanceDic.Add (35, 23030);
		appearanceDic.Add (36, 23020);
		appearanceDic.Add (37, 23040);
		appearanceDic.Add (45, 24030);
		appearanceDic.Add (46, 24020);
		appearanceDic.Add (47, 24040);
		appearanceDic.Add (55, 25030);
		appearanceDic.Add (56, 25020);
		appearanceDic.Add (57, 25040);

		attackDic.Add (0, race0Attack1);
		attackDic.Add (1, race1Attack1);
		attackDic.Add (2, race2Attack1);
		attackDic.Add (3, race3Attack1);
		attackDic.Add (4, race4Attack1);
		attackDic.Add (5, race5Attack1);

		attackDic2.Add (0, race0Attack2);
		attackDic2.Add (1, race1Attack2);
		attackDic2.Add (2, race2Attack2);
		attackDic2.Add (3, race3Attack2);
		attackDic2.Add (4, race4Attack2);
		attackDic2.Add (5, race5Attack2);

		notShootDic.Add (0, race0notShoot);
		notShootDic.Add (1, race1notShoot);
		notShootDic.Add (2, race2notShoot);
		notShootDic.Add (3, race3notShoot);
		notShootDic.Add (4, race4notShoot);
		notShootDic.Add (5, race5notShoot);

        if (DEBUG)
        {
            PlayerData.Instance.playerLevel = 30;    // 調試時必須一開始就初始化 玩家 等級
			PlayerData.Instance.playerLevel = (ushort)testPlayerLevel;
			Equipment.Instance = Equipment.GetEquipment(testEquipmentLevel, testEquipmentLevel, testEquipmentLevel);
			CopilotData.Instance = new CopilotData(testCopilotType, 1);
			// testDlv - 1 because the first OnNewDLV adds one, making testDlv the first level
			// played.
			nowDlv = testDlv - 1;
			// Writing race + 1 here lets the "enemyFlag - 1" step below restore the inspector race
			// in modes 1 and 2.
			PlayerData.Instance.enemyFlag = race + 1;
        }

        // disDlv starts equal to nowDlv; the two only drift apart once nowDlv hits its clamp.
        disDlv = nowDlv;

        // These three calls run once here, and their results are discarded.
        MoveType.GetList("101-1");

        AttackType.GetInstance(0);

        BossAttackType.GetList("21001");

		if (!DEBUG){
			GameControl.instance.gameMode = PlayerData.Instance.battleMode;
			stage = PlayerData.Instance.bigGateId + "-" + PlayerData.Instance.smallGateId;
		}

        // Modes 1 and 2 load the Mode1Data table and take race from enemyFlag. Any other mode
        // loads the fixed JSON list and waits for the boss kill to end the stage.
        switch (GameControl.instance.gameMode)
		{
		case 1:
			mode1datas = Mode1Data.GetDatas (1);         // 無盡關卡設計 說明書
			race = PlayerData.Instance.enemyFlag - 1;
			break;
		case 2:
			dropAssistantList = new List<int> ();
			mode1datas = Mode1Data.GetDatas (2);         // 無盡關卡設計 說明書
			race = PlayerData.Instance.enemyFlag - 1;
			break;
		default:
			GameControl.instance.onKillBoss += new GameControl.GameDataChange (HandleonKillBoss);
			string[] stages = stage.Split('-');
			// GateData is looked up by the full stage id, while the resource path uses the part
			// before '-' as its folder.
			epw = GateData.GetData(stage).epw;
			TextAsset text = Resources.Load("stage" + stages[0] + "/" + stage, typeof(TextAsset)) as TextAsset;
			datas = JsonConvert.DeserializeObject<StageData[]>(text.text);
			break;
        }

    }

    void Start()
    {
        Debug.Log ("firstxl" + PlayerData.Instance.firstYQXLReady);
        // First-time guide in modes 1 and 2: it replays stage0/0-200 and skips the normal start.
        // nowDlv is raised to 1 so that nowDlv - 1 indexes Mode1Data table 3.
        if (PlayerData.Instance.firstYQXLReady == 1 && GameControl.instance.gameMode > 0)
        {
			stage = "0-" + 200;
			TextAsset text = Resources.Load("stage0/" + stage, typeof(TextAsset)) as TextAsset;
			datas = JsonConvert.DeserializeObject<StageData[]>(text.text);
			GUIDE = 1;
			guideStartTime = Time.timeSinceLevelLoad;
			nowDlv++;
			disDlv++;
			mode1datas = Mode1Data.GetDatas (3);
			return;
		}

		switch (GameControl.instance.gameMode) 
		{
		case 1:
			// Item 14 starts at half the best level. OnNewDLV adds one, so a YQTopLevel of 9 gives
			// nowDlv 4 and the first level played is 5. The first level is delayed by 2 seconds.
			if (GameControl.instance.useItem.Contains (14)) {
				nowDlv = PlayerData.Instance.YQTopLevel / 2;
				disDlv = nowDlv;
				Invoke ("OnNewDLV", 2);
			} else {
				OnNewDLV ();
			}
			break;
		case 2:
			if (GameControl.instance.useItem.Contains (14)) {
				nowDlv = PlayerData.Instance.XLTopLevel / 2;
				disDlv = nowDlv;
				Invoke ("OnNewDLV", 2);
			} else {
				OnNewDLV ();
			}
			break;
		case 0:
			// The boss warning is scheduled 2 seconds before the last fixed entry spawns, but only
			// when that entry's attackType is above 20000.
			StageData lastData = datas [datas.Length - 1];
			Debug.Log (lastData.attackType);
			if (lastData.attackType > 20000) {
				Invoke ("ShowBossWarning", lastData.timeLine - Time.timeSinceLevelLoad - 2);
			}
			// stage's boss will show boss warning
			break;
		}
    }

    void ShowBossWarning()
    {
        GameControl.instance.ShowBossWarning();
    }

    void EndGame()
    {
		GameControl.instance.tm.Pause (true);
		GameControl.instance.resultControl.OnShow(0);    // show win texture
    }

    /// <summary>
    /// With items still pending, it waits for onItemClear before ending; otherwise it ends right
    /// away through the same path.
    /// </summary>
    void HandleonKillBoss(int data)
    {
		if (GameControl.instance.itemCount > 0) {     // 有沒有獲得 寶物
			GameControl.instance.onItemClear += HandleonItemClear;
		} else {
			HandleonItemClear (0);
		}
    }

    /// <summary>
    /// The win screen appears 3 seconds after the items are cleared.
    /// </summary>
    void HandleonItemClear(int data)
    {
		Invoke("EndGame", 3);
    }

    /// <summary>
    /// At guide step 3, it shows the closing dialog and records the first-time guide as done
    /// instead of spawning rewards.
    /// </summary>
    public void LoadReward()
    {
        if (GUIDE == 3)
        {
            PlayerData.Instance.dialogNo = 65;
            GameControl.instance.Dialog();
            PlayerData.Instance.firstYQXLReady = 2;
            FJSocket2.Instance.SendSetFirstView(3, 2);
        }
		else
        {
            StartCoroutine(RewardCoroutine());
			return;
		}
    }

    /// <summary>
    /// After 5 seconds, it spawns 8 reward waves 1 second apart. Each wave gets a new StageData
    /// from CreateRewardData, so waves still in flight keep their own data.
    /// </summary>
    IEnumerator RewardCoroutine()
    {
		yield return new WaitForSeconds(5);

		int rewards = 8;
		for (int i = 0; i < rewards; i++)
        {
			CreateRewardData ();
            List<MoveType> list = MoveType.GetList(currentData.moveType);
			float z = GameControl.instance.GetPlaneZ ();
            for (int j = 0; j < list.Count; j++)
            {
                StartCoroutine(SpawnAI(currentData, list[j], j == list.Count - 1, z));
            }
			yield return new WaitForSeconds (1);
        }
    }

	/// <summary>
	/// Guide step 1 starts the meteorite guide and sets specialDlv, which stops AddEnemyMode1. Step
	/// 2 loads stage0/0-201 with race 4 from index 0 and time 0 relative to now.
	/// </summary>
	public void OnDLVEnd(){
		Debug.Log ("end time = " + Time.timeSinceLevelLoad);
		if (GUIDE == 1)
		{
			nowDlv++;
			disDlv++;
			specialDlv = true;
			GameControl.instance.StartMeteoriteGuide();
			GUIDE = 2;
			return;
		}
		else if (GUIDE == 2)
		{
            race = 4;
            PlayerData.Instance.dialogNo = 64;
            GameControl.instance.Dialog();
            stage = "0-" + 201;
            TextAsset text = Resources.Load("stage0/" + stage, typeof(TextAsset)) as TextAsset;
            datas = JsonConvert.DeserializeObject<StageData[]>(text.text);
            guideStartTime = Time.timeSinceLevelLoad;
            index = 0;
            GUIDE = 3;
            return;
		}
		switch (GameControl.instance.gameMode) {
		case 0:
			// normal dlv end
			break;
		case 1:
			// yuanqi dlv end
			OnNewDLV();
			break;
		case 2:
			// xunlian dlv end
			if (specialDlv) {
				dlvCount = 0;
				specialDlv = false;
				Debug.Log ("switch " + specialDlv);
				assistantPanel.SetActive (true);
			} else {
				// dlvCount is raised by OnNewDLV, so this roll happens after every second normal
				// level. It keeps the race 30% of the time, switches to another race and shows the
				// panel 50%, and runs a special level with any race 20%.
				if (dlvCount >= 2) {
					dlvCount = 0;
					float rx = UnityEngine.Random.Range (0f, 1f);
					if (rx < 0.3f) {
						specialDlv = false;
						Debug.Log ("switch same");
					} else if (rx < 0.8f) {
						List<int> list = new List<int> (raceList);
						list.Remove (race);
						race = list[UnityEngine.Random.Range(0, list.Count)];
						specialDlv = false;
						Debug.Log ("switch other");
						assistantPanel.SetActive (true);
					} else {
						specialDlv = true;
						race = raceList [UnityEngine.Random.Range (0, raceList.Length)];
						Debug.Log ("switch special");
					}
				}
			}
			// A special level advances the level counters and adds one of three hazards. It skips
			// OnNewDLV, so no boss or stop time is scheduled for it.
			if (specialDlv) {
				nowDlv++;
				disDlv++;
				nowDlv = nowDlv > mode1datas.Length ? mode1datas.Length : nowDlv;
				int chance = UnityEngine.Random.Range (0, 3);
				switch (chance) {
				case 0:
					gameObject.AddComponent<LaserSpawner> ();
					break;
				case 1:
					GameControl.instance.StartMeteorite ();
					break;
				case 2:
					gameObject.AddComponent<MissileSpawner> ();
					break;
				}
			} else {
				OnNewDLV ();
			}
			break;
		}
    }

	/// <summary>
	/// Resumes the game and hides the panel. The copilot is cleared before the player re-reads its
	/// stats and gauges.
	/// </summary>
	public void SetAssistant(){
		GameControl.instance.tm.Pause (false);
		assistantPanel.SetActive (false);
		CopilotData.Instance = null;
		Player.current.SetData ();                          // 設定 攻防生命 強度
		Player.current.Init ();                             // 設定 血條 集氣槽 燃料 彈藥
	}

	/// <summary>
	/// Levels started since the last race roll in mode 2.
	/// </summary>
	int dlvCount;

	/// <summary>
	/// True during a special level or the meteorite guide; AddEnemyMode1 spawns nothing while it is
	/// set.
	/// </summary>
	bool specialDlv;
	/// <summary>
	/// Time.timeSinceLevelLoad at which regular waves stop for this level; later one-shot times are
	/// pushed past it.
	/// </summary>
	float stopTime;

	public Mode1Data GetMode2Data(){
		// Requires nowDlv of at least 1, which OnNewDLV or the guide start guarantee.
		return mode1datas [nowDlv - 1];
	}

	/// <summary>
	/// Starts a level: it resets the wave counters, advances and clamps nowDlv, and schedules the
	/// boss. It must run before AddEnemyMode1 can spawn, because it creates the first currentData.
	/// </summary>
	void OnNewDLV(){
		waveCount = 0;
		dlvCount++;
		nowDlv++;
		disDlv++;
		nowDlv = nowDlv > mode1datas.Length ? mode1datas.Length : nowDlv;
		strong = 0;
		// In mode -2 the level clock starts at 0, and CreateStageData adds gaps to timeLine
		// instead of using the real time.
		dlvStartTime = GameControl.instance.gameMode == -2 ? 0 : Time.timeSinceLevelLoad;
		if (GameControl.instance.gameMode == 1) {
			// The integer overload of Random.Range excludes the maximum: 80–99 seconds in mode 1
			// and 50–69 otherwise.
			dlvTime = UnityEngine.Random.Range (80, 100);
		} else {
			dlvTime = UnityEngine.Random.Range (50, 70);
		}
		// For example, dlvStartTime 10, dlvTime 60 and a factor of 0.35 put the extra pause at 31.
		timeC = dlvStartTime + dlvTime * UnityEngine.Random.Range (0.33f, 0.4f);
		pFlag = UnityEngine.Random.Range (0f, 1f) < 0.15f;
		if (pFlag) {
			timeP = dlvStartTime + dlvTime * UnityEngine.Random.Range (0.4f, 0.8f);
		}

		float rx = UnityEngine.Random.Range (0f, 1f);
		// One X wave 70% of the time, two 25% and three 5%, each placed between 40% and 80% of the
		// level; sorting lets CreateStageData check only the head.
		int xnum = rx < 0.7f ? 1 : rx < 0.95 ? 2 : 3;

		timeX.Clear ();
		for (int i = 0; i < xnum; i++) {
			timeX.Add (dlvStartTime + dlvTime * UnityEngine.Random.Range (0.4f, 0.8f));
		}
		timeX.Sort ();
		Debug.Log ("dlvTime = " + dlvTime);

		// The boss appears 5 seconds after the level length and the warning 3 seconds after it,
		// both counted from now; regular waves stop at stopTime.
		Invoke ("CreateBoss", dlvTime + 5);         // 關卡 game time
		stopTime = Time.timeSinceLevelLoad + dlvTime;
		Invoke ("ShowBossWarning", dlvTime + 3);          // Boss 警告顯示
		// The base data must be ready before CreateStageData scales it; epw and the player stats
		// follow from the same row.
		PrepareDlvBaseData ();                      // 取得無盡關卡設計 
		CreateStageData (false);
		epw = mode1datas[nowDlv - 1].pw;
		if (Player.current) {
			Player.current.SetData ();             // Player 設定 強度 一般 與 boss
		}
	}

    /// <summary>
    /// Builds a tier 6–7 wave and spawns it at once. Only the last movement group may drop loot.
    /// </summary>
    void CreateBoss()
    {
        Debug.Log("Create Boss");

		CreateStageData (true);

		List<MoveType> list =  MoveType.GetList(currentData.moveType);
		float z = GameControl.instance.GetPlaneZ ();
        for (int j = 0; j < list.Count; j++)
        {
			StartCoroutine (SpawnAI (currentData, list [j], j == list.Count - 1, z));
		}
    }

	/// <summary>
	/// Derives the level's base stats from the current Mode1Data row with race-specific
	/// multipliers. Race 1, for example, gets ehp 1.5×hp, chp 0.1×hp and ere 0.1×hp. A race outside
	/// 0–5 leaves dlvBaseData as it was.
	/// </summary>
	void PrepareDlvBaseData(){
		Debug.Log ("prepare" + race);
		switch (race) {
		case 0:
			dlvBaseData = new StageData ();
			dlvBaseData.atk = mode1datas [nowDlv - 1].atk;
			dlvBaseData.def = 0;
			dlvBaseData.ehp = 0;
			dlvBaseData.chp = mode1datas [nowDlv - 1].hp * 1.2f;
			dlvBaseData.ere = 0;
			dlvBaseData.cre = 0;
			dlvBaseData.crystal = 0;
			dlvBaseData.crystal_restore = 0;
			dlvBaseData.crystal_utility = 0;
			dlvBaseData.score = mode1datas [nowDlv - 1].score;
			break;
		case 1:
			dlvBaseData = new StageData ();
			dlvBaseData.atk = mode1datas [nowDlv - 1].atk;
			dlvBaseData.def = 0;
			dlvBaseData.ehp = mode1datas [nowDlv - 1].hp * 1.5f;
			dlvBaseData.chp = mode1datas [nowDlv - 1].hp * 0.1f;
			dlvBaseData.ere = mode1datas [nowDlv - 1].hp * 0.1f;
			dlvBaseData.cre = 0;
			dlvBaseData.crystal = 0;
			dlvBaseData.crystal_restore = 0;
			dlvBaseData.crystal_utility = 0;
			dlvBaseData.score = mode1datas [nowDlv - 1].score;
			break;
		case 2:
			dlvBaseData = new StageData ();
			dlvBaseData.atk = mode1datas [nowDlv - 1].atk;
			dlvBaseData.def = 0;
			dlvBaseData.ehp = 0;
			dlvBaseData.chp = mode1datas [nowDlv - 1].hp * 1.6f;
			dlvBaseData.ere = 0;
			dlvBaseData.cre = mode1datas [nowDlv - 1].hp * 0.1f;
			dlvBaseData.crystal = 0;
			dlvBaseData.crystal_restore = 0;
			dlvBaseData.crystal_utility = 0;
			dlvBaseData.score = mode1datas [nowDlv - 1].score;
			break;
		case 3:
			dlvBaseData = new StageData ();
			dlvBaseData.atk = mode1datas [nowDlv - 1].atk * 1.2f;
			dlvBaseData.def = 0;
			dlvBaseData.ehp = mode1datas [nowDlv - 1].hp * 0.4f;
			dlvBaseData.chp = mode1datas [nowDlv - 1].hp * 0.5f;
			dlvBaseData.ere = mode1datas [nowDlv - 1].hp * 0.1f;
			dlvBaseData.cre = mode1datas [nowDlv - 1].hp * 0.1f;
			dlvBaseData.crystal = 0;
			dlvBaseData.crystal_restore = 0;
			dlvBaseData.crystal_utility = 0;
			dlvBaseData.score = mode1datas [nowDlv - 1].score;
			break;
		case 4:
			dlvBaseData = new StageData ();
			dlvBaseData.atk = mode1datas [nowDlv - 1].atk * 2.5f;
			dlvBaseData.def = 0;
			dlvBaseData.ehp = 0;
			dlvBaseData.chp = mode1datas [nowDlv - 1].hp * 0.4f;
			dlvBaseData.ere = 0;
			dlvBaseData.cre = 0;
			dlvBaseData.crystal = 0;
			dlvBaseData.crystal_restore = 0;
			dlvBaseData.crystal_utility = 0;
			dlvBaseData.score = mode1datas [nowDlv - 1].score;
			break;
		case 5:
			dlvBaseData = new StageData ();
			dlvBaseData.atk = mode1datas [nowDlv - 1].atk * 1.2f;
			dlvBaseData.def = 0;
			dlvBaseData.ehp = 0;
			dlvBaseData.chp = mode1datas [nowDlv - 1].hp * 0.3f;
			dlvBaseData.ere = 0;
			dlvBaseData.cre = mode1datas [nowDlv - 1].hp * 0.2f;
			dlvBaseData.crystal = 0;
			dlvBaseData.crystal_restore = 0;
			dlvBaseData.crystal_utility = 0;
			dlvBaseData.score = mode1datas [nowDlv - 1].score;
			break;
		}
	}

	/// <summary>
	/// Returns the delay before the next wave as 2 - t1 + t2 + t3, based on the previous wave's
	/// tier because it runs before RandomStrong. The first wave (tier 0) waits 3 seconds. Tiers 1–2
	/// wait 1 or 2 seconds, with the shorter gap more likely as the level goes on. Tiers 3–4 wait
	/// 1–3 seconds. Halfway through, t1 has a 0.55 chance and t2 a 0.65 chance.
	/// </summary>
	float GetTimeLine(){
		float rx = UnityEngine.Random.Range (0f, 1f);
		float t1 = 0;
		float t2 = 0;
		float t3 = 0;
		switch (strong) {
		case 0:
			t1 = 0;
			t2 = 1;
			break;
		case 1:
		case 2:
			t1 = rx < 0.2f + 0.7f * ((timeLine - dlvStartTime) / dlvTime) ? 1 : 0;
			break;
		case 3:
		case 4:
			t1 = rx < 0.2f + 0.7f * ((timeLine - dlvStartTime) / dlvTime) ? 1 : 0;
			rx = UnityEngine.Random.Range (0f, 1f);
			t2 = rx < 0.8f - 0.3f * ((timeLine - dlvStartTime) / dlvTime) ? 1 : 0;
			break;
		}
		// Adds a one-time 4-second pause once the wave time passes timeC.
		if (timeLine > timeC) {
			t3 = 4;
			timeC = stopTime + 200;
		}

		return 2f - t1 + t2 + t3;
	}

	/// <summary>
	/// Race 0 picks look 1–3, 5 or 7–9 by tier. Other races use race*10 + 1, 2 or 5–7; race 2's
	/// boss, for example, gets 25–27, matching appearanceDic keys.
	/// </summary>
	int GetAppearance(){
		if (race == 0) {
			return strong < 3 ? UnityEngine.Random.Range (1, 4) : (strong < 5 ? 5 : UnityEngine.Random.Range (7, 10));
		} else {
			int a = strong < 3 ? 1 : (strong < 5 ? 2 : UnityEngine.Random.Range(5, 8));
			return race * 10 + a;
		}
	}

	string GetMoveType(){
		string[] list = null;
		switch (strong) {
		case 1:
		case 2:
			list = strong1MoveTypes;
			break;
		case 3:
		case 4:
		case 5:
			list = strong3MoveTypes;
			break;
		case 6:
		case 7:
			return "2005-3";
		default:
			return "2005-3";
		}
		return list [UnityEngine.Random.Range(0, list.Length)];
	}

	/// <summary>
	/// Tiers 1–2 may roll no attack. Tiers 3–5 use the second list. Bosses add clamp((nowDlv+1)/2,
	/// 1, 4) to their appearanceDic base, so nowDlv 5 with look 26 gives 22020 + 3 = 22023.
	/// </summary>
	int GetAttackType(){
		string[] list = null;
		switch (strong) {
		case 1:
		case 2:
			float rx = UnityEngine.Random.Range (0f, 1f);
			if (rx < notShootDic [race] [nowDlv - 1]) {
				return 0;
			}
			list = attackDic[race][nowDlv - 1].Split (',');
			return int.Parse(list [UnityEngine.Random.Range (0, list.Length)]);
		case 3:
		case 4:
		case 5:
			list = attackDic2[race][nowDlv - 1].Split (',');
			return int.Parse(list [UnityEngine.Random.Range (0, list.Length)]);
		case 6:
		case 7:
			// Reads currentData.appearance, so the look must be set before the attack type is
			// chosen.
			return appearanceDic[currentData.appearance] + Mathf.Clamp((nowDlv + 1) / 2, 1, 4);
		default:
			return 21000 + Mathf.Clamp((nowDlv + 1) / 2, 1, 4);
		}
	}

	/// <summary>
	/// Waves 1 and 2 are always tier 1–2. Wave 4 flips the band of wave 3. Other waves are weak
	/// with probability max. For example, in mode 1 at disDlv 3, max is 0.75, so 75% of waves are
	/// tier 1–2.
	/// </summary>
	void RandomStrong(bool isBoss){
		if (isBoss) {
			strong = UnityEngine.Random.Range (6, 8);
			return;
		} else {
			switch (waveCount) {
			case 1:
			case 2:
				strong = UnityEngine.Random.Range (1, 3);
				break;
			case 4:
				if (strong > 2) {
					strong = UnityEngine.Random.Range (1, 3);
				} else {
					strong = UnityEngine.Random.Range (3, 5);
				}
				break;
			default:
				float rx = UnityEngine.Random.Range (0f, 1f);
				float max = 1f;
				if (GameControl.instance.gameMode == 1) {
					max = disDlv < 2 ? 0.8f : disDlv < 4 ? 0.75f : disDlv < 5 ? 0.7f : disDlv < 6 ? 0.65f : disDlv < 16 ? 0.6f : 0.5f;
				} else {

					max = disDlv < 2 ? 0.8f : disDlv < 4 ? 0.75f : disDlv < 6 ? 0.7f : disDlv < 8 ? 0.65f : disDlv < 21 ? 0.6f : 0.5f;
				}
				strong = rx < max ? UnityEngine.Random.Range (1, 3) : UnityEngine.Random.Range (3, 5);
				break;
			}
		}
	}

	/// <summary>
	/// Picks loot_1 to loot_4 by tier. Only the first loot_2 wave over this object's lifetime gets
	/// the "1031-1-33" part replaced by "1031-1-100".
	/// </summary>
	string GetLoot(){
		Mode1Data mdata = mode1datas [nowDlv - 1];
		string lootStr = strong < 3 ? mdata.loot_1 : strong < 5 ? mdata.loot_2 : strong < 6 ? mdata.loot_3 : mdata.loot_4;
		if (strong3Count < 1 && lootStr == mdata.loot_2) {
			strong3Count++;
			lootStr = lootStr.Replace ("1031-1-33", "1031-1-100");
		}
		return lootStr;
	}

	/// <summary>
	/// Builds the next wave into a new StageData, so spawns already running keep the previous one.
	/// The order matters: the gap uses the previous wave's tier and X flag, then the p and X checks
	/// run, then the tier roll.
	/// </summary>
	void CreateStageData(bool isBoss)
	{
        waveCount++;

		if (GameControl.instance.gameMode == -2) {
			timeLine = timeLine + (xFlag ? xdata.x : GetTimeLine ());
		} else {
			timeLine = Time.timeSinceLevelLoad + (xFlag ? xdata.x : GetTimeLine ());
		}

		bool pEnemy = false;
		// The p enemy and X waves never replace a boss, and a p wave blocks an X wave in the same
		// call.
		if (pFlag && !isBoss && timeLine > timeP) {
			pEnemy = true;
			timeP = stopTime + 200;
			Debug.Log ("timeP");
		}

		xFlag = false;
		if (!pEnemy && !isBoss && timeX.Count > 0 && timeLine > timeX [0]) {
			xFlag = true;
			xdata = XAtacckData.GetInstance (race);
			timeX.RemoveAt (0);
			Debug.Log ("timeX");
		}

		RandomStrong (isBoss);

		// Forcing tier 1 here sets score, loot and crystal to tier 1 for these fixed waves.
		if (pEnemy || xFlag) {
			strong = 1;
		}

		currentData = new StageData ();
		currentData.timeLine = timeLine;
		currentData.appearance = pEnemy ? 101 : (xFlag ? xdata.apperance : GetAppearance());
		// For example, a base chp of 1000 on tier 3 gives 1000 × 0.8 = 800; a p enemy uses 0.2 and
		// an X wave 0.3.
		float hpGain = pEnemy ? 0.2f : (xFlag ? 0.3f : hpValues [strong - 1]);
		currentData.chp = dlvBaseData.chp * hpGain;
		currentData.ehp = dlvBaseData.ehp * hpGain;
		currentData.ere = dlvBaseData.ere * hpGain * (isBoss ? bossReRate [race] : 1);
		currentData.cre = dlvBaseData.cre * hpGain * (isBoss ? bossReRate [race] : 1);
		currentData.score = (int)(dlvBaseData.score * scoreValues [strong - 1]);
		currentData.atk = dlvBaseData.atk * (isBoss && race == 4 ? 0.8f : 1);
        currentData.def = dlvBaseData.def;
		SetCrystal();
		currentData.moveType = pEnemy ? "1001-1" : (xFlag ? xdata.moveType :  GetMoveType());        // 移動方式設定
		currentData.attackType = pEnemy ? 0 : (xFlag ? xdata.attackType : GetAttackType());
        currentData.dropItem = pEnemy ? mode1datas[nowDlv - 1].loot_p : GetLoot(); // 禮物 
	}

	/// <summary>
	/// A weak fixed reward enemy: 3% of 1.2×hp, 20% of the score, no attack and loot_tp. It reads
	/// Mode1Data directly, not dlvBaseData.
	/// </summary>
	void CreateRewardData()
	{
		string[] list = { "171-1", "172-1" };
		currentData = new StageData();
		currentData.timeLine = timeLine;
		currentData.appearance = 102;
		float hpGain = 0.03f;
		currentData.chp = mode1datas[nowDlv - 1].hp * 1.2f * hpGain;
		currentData.score = (int)(mode1datas[nowDlv - 1].score * 0.2f);
		currentData.atk = mode1datas[nowDlv - 1].atk;
		currentData.moveType = list [UnityEngine.Random.Range(0, list.Length)];        // 移動方式設定
		currentData.attackType = 0;
		currentData.dropItem = mode1datas[nowDlv - 1].loot_tp; // 禮物 
	}

	/// <summary>
	/// Only race 5 gets crystals. The row depends on level and mode, and the entry on tier. For
	/// example, mode 2 at nowDlv 10 gives row 2, and tier 3 takes "2-10-2": crystal 2, utility 10,
	/// restore 2.
	/// </summary>
	void SetCrystal(){
		if (race == 5) {
			int c = 0;
			if (GameControl.instance.gameMode == 1) {
				c = nowDlv < 5 ? 0 : nowDlv < 7 ? 1 : nowDlv < 9 ? 2 : nowDlv < 11 ? 3 : 4;
			} else {
				c = nowDlv < 7 ? 0 : nowDlv < 9 ? 1 : nowDlv < 13 ? 2 : nowDlv < 18 ? 3 : 4;
			}
			string[] strongCrystals = crystalData [c].Split (',');
			c = strong < 3 ? 0 : strong < 5 ? 1 : 2;
			string[] crystalArgs = strongCrystals [c].Split ('-');
			currentData.crystal = int.Parse (crystalArgs [0]);
			currentData.crystal_utility = int.Parse (crystalArgs [1]);
			currentData.crystal_restore = float.Parse (crystalArgs [2]);
		} else {
			currentData.crystal = 0;
			currentData.crystal_restore = 0;
			currentData.crystal_utility = 0;
		}
	}

	#region TMEPLATE

	int timelineIndex;
	float guideStartTime;

    // 引導timeline 使用
	float[] timelines = { 2f, 54f, 81f };

    void Update()
    {
        if (GUIDE > 0)
        {
            if (timelineIndex < timelines.Length && Time.timeSinceLevelLoad > timelines[timelineIndex])
            {
				PlayerData.Instance.dialogNo = 60 + timelineIndex;

                GameControl.instance.Dialog();
                timelineIndex++;
            }

            AddEnemyGuide(guideStartTime);
        }
        else
        {
			switch (GameControl.instance.gameMode) 
			{
			case 0:
				AddEnemy ();
				break;
			case 1:
			case 2:
				AddEnemyMode1();
				break;
			}
        }
    }

    void CreateTest(int attacktype, string moveType)              // 測試 關卡生產
    {
        StageData testData = new StageData();
        testData.appearance = testAppearance;
        testData.attackType = attacktype;
        testData.moveType = moveType;
        testData.chp = 9999;
        testData.ere = 1000;
        testData.cre = 1000;
        testData.ehp = 9999;

		List<MoveType> list = MoveType.GetList(moveType);
		for (int i = 0; i < list.Count; i++)
		{
			StartCoroutine(SpawnAI(testData, list[i], false, 0));
		}
    }

    /// <summary>
    /// Waits the movement group's own delay, then takes the prefab number before '-' in its mode
    /// ("3-1" picks "AI3"). All fields are set before Init.
    /// </summary>
    IEnumerator SpawnAI(StageData data, MoveType moveType, bool canDrop, float z)         // 生產 AI
    {
        yield return new WaitForSeconds(moveType.time);
        int aiMode = int.Parse(moveType.mode.Split('-')[0]);
        Transform aiTran = pool.Spawn(pool.prefabs["AI" + aiMode]);
        SimpleAI ai = aiTran.GetComponent<SimpleAI>();
        ai.stageData = data;
        ai.moveType = moveType;
        ai.canDrop = canDrop;
		ai.valueZ = z;
        ai.Init();
        stageEnd = spawnAll ? canDrop : false;
	}

	#endregion

	#region GUIDE TEMPLATE
	/// <summary>
	/// Same as AddEnemy, but entry times are offset by time, and the end of the list does not set
	/// spawnAll.
	/// </summary>
	public void AddEnemyGuide(float time)               // 引導 器
	{
		if (index >= datas.Length)
		{
			return;
		}

		currentData = datas[index];
		if (Time.timeSinceLevelLoad > datas[index].timeLine + time)
		{
			List<MoveType> list =  MoveType.GetList(currentData.moveType);
			float z = GameControl.instance.GetPlaneZ ();
			for (int i = 0; i < list.Count; i++)
			{
				StartCoroutine(SpawnAI(currentData, list[i], i == list.Count - 1, z));
			}
			index++;
			if (index >= datas.Length)
			{
				Debug.Log("End");
			}
		}
	}

	/// <summary>
	/// Spawns at most one due entry per frame; several overdue entries go out on later frames.
	/// </summary>
	public void AddEnemy()
	{
		if (index >= datas.Length)
		{
			return;
		}

		currentData = datas[index];
		if (Time.timeSinceLevelLoad > datas[index].timeLine)
		{
			List<MoveType> list =  MoveType.GetList(currentData.moveType);
			float z = GameControl.instance.GetPlaneZ ();
			for (int i = 0; i < list.Count; i++)
			{
				StartCoroutine(SpawnAI(currentData, list[i], i == list.Count - 1, z));
			}
			index++;
			if (index >= datas.Length)
			{
				Debug.Log("End");
				spawnAll = true;
			}
		}
	}

	/// <summary>
	/// Skips spawning during the boss wave, during special levels and after stopTime. After each
	/// spawn it prepares the next wave immediately, so currentData always holds the upcoming wave.
	/// </summary>
	public void AddEnemyMode1()
	{
		if (currentData == null) {
			return;
		}

		if (GameControl.instance.bossWave || specialDlv || Time.timeSinceLevelLoad > stopTime) {
			return;
		}
		if (Time.timeSinceLevelLoad > currentData.timeLine)
		{
			List<MoveType> list =  MoveType.GetList(currentData.moveType);
			float z = GameControl.instance.GetPlaneZ ();
			for (int i = 0; i < list.Count; i++)
			{
				StartCoroutine(SpawnAI(currentData, list[i], i == list.Count - 1, z));
			}
			CreateStageData (false);
		}
	}
	#endregion

}
