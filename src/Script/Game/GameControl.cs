/*
 * Runs one battle scene as a singleton. It holds the run's score, coins, jewels, experience and
 * power level, pushes changes to UI labels, and raises events to listeners. Start spawns the
 * chosen plane from the Planes pool, applies the rush item and starts guide dialogs. Pauses go
 * through tm.Pause and are undone by the dialog, tips or panel handlers. Enemy removals flow
 * through RemoveObj, which can lead to OnKillBoss, then SwitchBG, and finally loader.OnDLVEnd
 * through delayed Invoke calls; meteorite waves and the limited bomb item are also driven from
 * here.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 遊戲主要控制元件
/// </summary>
public class GameControl : MonoBehaviour {
	
	//自身
	public static GameControl instance;
	
	//勝敗判斷
	public bool winTheGame;
	
	//遊戲模式
	public int gameMode;
	
	//遊戲模式常數
	public static class GameMode {
		/// <summary>
		/// Compared against gameMode in RemoveObj, where this mode leaves an emptied enemy list
		/// without ending the wave; gameMode 4 returns early there, and values 1 and 2 select loot
		/// tables in RushEnd.
		/// </summary>
		public const int Survive = 3;
	}
	
	//遊戲資訊資料
	private int _coinCount;
	private int _jewelCount;
	private int _powerLevel = 1;
	public int destroyPlaneCount;
	public int lastHitId;
	
	private int _hitCount;
	private int _destroyBatteryCount;
	
	/// <summary>
	/// Live enemies. RemoveObj shrinks this list and GetTargetEnermy picks from it, so an empty
	/// list means there is no target.
	/// </summary>
	public List<GameObject> enemyList;
	
	//基本操作元件
	public Player player;
	public HPBar hpbar;
	public UISlider expSlider;
	public UILabel scoreLabel;
	public SpriteNumber lvLabel;
	
	//介面顯示資料
	private int _itemCount;
	private int _score;
	private int _exp;
    public int[] enemyHits = new int[15];

    /// <summary>
    /// Experience needed per level, indexed by powerLevel + exLevel; with powerLevel 1..3 and
    /// exLevel -1..3 the index runs from 0 to 6.
    /// </summary>
    int[] LVExps = new int[] { 50, 50, 50, 100, 100, 100, 100, 100 };

	//其他控制元件
	public CoolDownManager cdManager;
	public TimeManager tm;
	public ReviveControl reviveControl;
	public ResultControl resultControl;
	public MoveBackGround mbg;

	//工具
	public delegate void GameDataChange(int data);
	public event GameDataChange onHitCountChange;
	public event GameDataChange onDestoryBattery;
	public event GameDataChange onDestoryPlane;
	public event GameDataChange onPlayerChange;
	public event GameDataChange onKillBoss;
	public event GameDataChange onItemClear;
	
	//基本資料
	
	string[] playerNames = new string[6] { "Player_Wind", "Player_Light", "Player_Knife", "Player_Star", "Player_Shadow", "Player_Ghost" };
	
	/// <summary>
	/// Spawn point for each new or revived player plane.
	/// </summary>
	Vector3 cachedPos = new Vector3 (0, -40, -1);
	
	private SpawnPool playerPool;
	protected float planeZ;
	/// <summary>
	/// 角色的順序索引
	/// </summary>
	private int index;

	public bool bossWave;
	private int meteoriteWave;
	
	
	public ShakeCamera sCamera;
	
	public GameObject meteoriteWarning;
	public GameObject bossWarning;
	
	public BillingResult br { get { return BillingResult.Instance; } }
	
	/// <summary>
	/// Read straight from the stage loader's current difficulty level; there is no setter.
	/// </summary>
	public int damageLevel
    {
        get
        {
            return loader.nowDlv;
        }

    }

	/// <summary>
	/// Also writes the lv label, so every assignment updates the display, including the temporary
	/// step to 4 inside the exp setter.
	/// </summary>
	public int powerLevel {
		get{return _powerLevel;}
		set{
			lvLabel.text = "lv"+value;
			_powerLevel = value;}
	}
	
	public int coinCount {
		get{ return _coinCount;}
		set{ _coinCount = value; }
	}
	
	public int jewelCount {
		get{ return _jewelCount;}
		set{ _jewelCount = value; }
	}

	/// <summary>
	/// Each assignment raises onHitCountChange with the new value, even when the value is
	/// unchanged.
	/// </summary>
	public int hitCount {
		get{ return _hitCount;}
		set{ _hitCount = value;
			if(onHitCountChange != null){
				onHitCountChange(value);
			}
		}
	}
	
	public int destroyBatteryCount {
		get{ return _destroyBatteryCount;}
		set{ _destroyBatteryCount = value;
			OnDestroyBattery(_destroyBatteryCount);
		}
	}
	
	/// <summary>
	/// onItemClear fires on every assignment that leaves the count at zero or below, not only when
	/// the count first reaches zero.
	/// </summary>
	public int itemCount {
		get{ return _itemCount;}
		set{
			_itemCount = value;
			if(_itemCount <= 0 && onItemClear != null){
				onItemClear(0);
			}
		}
	}
	
	public int score {
		get{return _score;}
		set{_score = value;
			scoreLabel.text = _score.ToString();
		}
	}
	
	/// <summary>
	/// Applies at most one level-up per assignment: the cost comes from LVExps and any surplus
	/// carries over. Example at powerLevel 1, exLevel -1: setting exp to 60 meets the cost
	/// LVExps[0] = 50, leaves 10, raises powerLevel to 2, and the slider shows 10 / LVExps[1] =
	/// 0.2.
	/// </summary>
	public int exp
    {
        get { return _exp; }
        set
        {
            _exp = value;

			//当EXP累积超过当前LV所需的EXP时
			if (_exp >= LVExps[powerLevel + exLevel])
            {
                _exp -= LVExps[powerLevel + exLevel];
				//升级
				powerLevel ++;
                
                // Power caps at 3. Any further level-up becomes an ex level that resets exp, shows
                // an ex label and grants a bomb through EatBomb. The first ex level moves exLevel
                // from -1 to 0, so the next cost is LVExps[3] = 100.
                if (powerLevel > 3)
                {
                   
                    powerLevel = 3;
                    _exp = 0;
                    exLevel++;
                    lvLabel.text = "ex" + exLevel;
                    player.EatBomb(0);

                    //Tips Control
                    if (triggerExTips)
                    {
                        // Runs only when guide 1 set triggerExTips. It pauses and highlights the
                        // bomb widget until OnTwoFingerTouch, or OnBombButton, resumes; the flag
                        // is cleared so the tip shows once.
                        tm.Pause(true);
                        TouchControl.onTwoFingerTouchStart += OnTwoFingerTouch;
                        tipsController.frontWidget = bombWidget;
                        tipsController.ShowHighLight(3);
                        triggerExTips = false;

                    }
                }
               
                SpawnLVUPFX();
                LevelChange();
            }
            // At the ex cap exp is held at zero, so the slider stays empty.
            if (exLevel >= 3)
            {
                exLevel = 3;
                _exp = 0;
            }
            expSlider.value = (float)_exp / (float)LVExps[powerLevel + exLevel];
        }
    }

	/// <summary>
	/// -1 means no ex level yet; together with powerLevel it offsets the LVExps index.
	/// </summary>
	public int exLevel = -1;

	/// <summary>
	/// Mirrors the stored count of item 201 and keeps its label in sync.
	/// </summary>
	int frmBombCount
    {
        get { return _frmBombCount; }
        set { _frmBombCount = value;
        frmBombCountLabel.text = value.ToString();
        }
    }
	int _frmBombCount = 0;

    public DialogController dialogController;
    public TipsControl tipsController;
    public UIWidget frmWidget;
    public UILabel frmBombCountLabel;

    public GameObject buyFrmPanel;

     public GameObject bombButton;

    public GameObject cooperationButton;

    public UIWidget reviveButton;
    public UIWidget bombWidget;
    public GameObject pauseButton;
	
	public StageLoader loader;


    public List<int> useItem;
	
	/// <summary>
	/// Per-battle limit on bomb uses, checked in FRMBomb; Awake raises it to 8 for VIP levels above
	/// 7.
	/// </summary>
	int maxFrmCount = 5;

    public UILabel maxFrmLabel;

    private bool triggerExTips;

    /// <summary>
    /// Sets the singleton and copies the equipped items so this battle can check them. It also
    /// applies VIP thresholds to the copilot daily drop count and the bomb limit.
    /// </summary>
    void Awake()
    {
			
		instance = this;
        Player.autoShoot = true;
		useItem = new List<int> (PlayerData.Instance.useDaoju);
        if (PlayerData.Instance.playerVipLevel > 4)
        {
            CopilotData.dropCountPerDay = 3;
        }
        if (PlayerData.Instance.playerVipLevel > 7)
        {
            maxFrmCount = 8;
        }
		
		maxFrmLabel.text = maxFrmCount.ToString ();

	}

	void OnApplicationQuit() {
		FJSocket2.Instance.Closed ();
	}
    
    /// <summary>
    /// Clears the static reference so later code does not reach a destroyed object through it.
    /// </summary>
    void OnDestroy()
	{
		instance = null;
        
    }

    void PlayBGM()
    {
        MediaPlayer.PlayBGM("打飞机战斗3-2");
    }
	// Use this for initialization
	void Start () {
		
		// Setting score and powerLevel through their properties also initialises the score and
		// level labels.
		score = 0;
		powerLevel = 1;

        MediaPlayer.Instance.musicPlayer.loop = false;
        // The music is not looped; instead PlayBGM is called again every 45 seconds.
        InvokeRepeating("PlayBGM", 0, 45);
         dialogController.onFinish += OnDialogFinished;     
        

         // Item 201 falls back to 0 when the player owns none.
         frmBombCount = PlayerData.Instance.hasItems.TryGetValue(201, 0);
		playerPool = PathologicalGames.PoolManager.Pools ["Planes"];
		index = PlayerData.Instance.curPlane;
		// Spawns the current plane and advances index to the next one.
		SwitchPlayer ();

		// Item 14 starts the battle in a rush: a fast background and the rush effect for 4
		// seconds, then RushEnd grants the rewards for the skipped distance.
		if (useItem.Contains(14)) {
			mbg.SetSpeed(2.8f);
			player.SetRushFX(true);
			player.transform.position = Vector3.zero;
			
			Invoke("RushEnd",4f);
		}

        Debug.Log(PlayerData.Instance.guideNo);

        // Guide steps run only on their matching stage; a stage mismatch breaks out of the switch
        // with no dialog. Guide 1 also raises def to 1000, which is subtracted from each hit in
        // the player damage path, and hides the pause button.
        switch (PlayerData.Instance.guideNo)
        {
            case 1:
                if (loader.stage != "1-1") break;
                    player.hp.def = 1000f;
					pauseButton.SetActive(false);
                    PlayerData.Instance.dialogNo = 0;
                    Dialog();
                    triggerExTips = true;
                    break;

            case 2:
                if (loader.stage != "1-2") break;
                    PlayerData.Instance.dialogNo = 2;
                    Dialog();
                    break;
        }
        
	}

    /// <summary>
    /// Called from the cooperation button. During guide 1 it also closes the tip that highlighted
    /// the button and resumes time.
    /// </summary>
    public void OnCooperationSkill()
    {
        if (loader.GUIDE == 1)
        {
            tipsController.Hide();
            tm.Pause(false);
        }
        cooperationButton.SetActive(false);
        player.CooperationSkill();
    }
	
	int timelineIndex = 0;

    /// <summary>
    /// Seconds since level load at which guide 2 plays dialogs 30 through 38 on stage 1-2.
    /// </summary>
    float[] timelines = new float[]{ 42, 52,59,65,
		71,77,83,89, 99 };


    void Update()
    {
        if (PlayerData.Instance.guideNo == 2 && loader.stage == "1-2")
        {
            // At most one dialog plays per frame, and each threshold fires once because
            // timelineIndex advances past it.
            if(timelineIndex < timelines.Length && Time.timeSinceLevelLoad > timelines[timelineIndex])
            {
                PlayerData.Instance.dialogNo = 30 + timelineIndex;
                Dialog();
                timelineIndex++;
            }
        }
    }
    /// <summary>
    /// Plays the guide dialog for the boss kill on the matching stage; guide 2 also sends an
    /// assistant purchase with arguments 1 and 0. It then raises onKillBoss.
    /// </summary>
    private void OnKillBoss(int num)
    {
        switch (PlayerData.Instance.guideNo)
        {
            case 1:
                if (loader.stage != "1-1") break;
                    PlayerData.Instance.dialogNo = 1;
                    Dialog();
                    break;

            case 2:
                if (loader.stage != "1-2") break;
                    PlayerData.Instance.dialogNo = 3;
                    Dialog();
					FJSocket2.Instance.SendBuyAssistant(1, 0);
                    break;
        }
        
        
        if (onKillBoss != null)
        {
            onKillBoss(num);
        }
    }

	private void OnDestroyBattery(int num)
	{
		if(onDestoryBattery != null){
			onDestoryBattery(num);
		}
	}
	
	private void OnDestroyPlane(int num)
	{
		// Counts every removal made through RemoveObj; num is the number of enemies still left.
		destroyPlaneCount++;
		if(onDestoryPlane != null){
			onDestoryPlane(num);
		}
	}
	
	public void LevelChange()
    {
        player.GetComponent<Player>().Init();
    }

	/// <summary>
	/// The enemy is removed before the event fires, so listeners see the new count. When the list
	/// empties outside modes 3 and 4, a boss wave or a finished stage counts as a win: the
	/// background speeds up, OnKillBoss runs at once and SwitchBG follows 2 seconds later.
	/// </summary>
	public void RemoveObj (GameObject go)
    {
		enemyList.Remove(go);
		lastPlane = go;

		OnDestroyPlane(enemyList.Count);
	
		if(enemyList.Count == 0)
        {
			switch(gameMode){
			
				case GameMode.Survive:
					break;

				case 4:
					return;
			
				default:
					if(bossWave)
                    {
						mbg.SetSpeed(1.8f);
		                Invoke("SwitchBG", 2f);
						OnKillBoss(0);
						winTheGame = true;
                        bossWave = false;
					}
                    else if(loader.stageEnd)
                    {
						mbg.SetSpeed(1.8f);
						Invoke("SwitchBG",2f);
						OnKillBoss(0);
						winTheGame = true;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Replaces the run score with the stage's stored score, then pauses and shows the result
	/// panel.
	/// </summary>
	public void WinGame(){

		score = GateData.GetData(loader.stage).score;
	
		instance.tm.Pause(true);  
		instance.resultControl.OnShow(0);        
	}
	
	public void StageClear(){
		mbg.SetSpeed (1f);
		Invoke("SwitchBG",1.5f);
	}
	
	/// <summary>
	/// Ends the rush begun in Start. Rewards apply only when the skipped distance level is at least
	/// 2, and loot tables are looked up with disDlv - 1.
	/// </summary>
	private void RushEnd()
    {
		player.SetRushFX(false);

		mbg.SetSpeed(0.25f);
		LevelChange();

		// This local hides the itemCount property, so these assignments do not raise onItemClear.
		int itemCount = 0;
        if (loader.disDlv < 2) return;
		switch(gameMode){
	        	
		case 1:

			Mode1Loot loot = Mode1Loot.GetInstance(loader.disDlv - 1);

			// Score varies by ±10%, while gold and the bulk items vary by ±20%; each result is
			// truncated to an int.
			score += (int)(loot.score * Random.Range(0.9f,1.1f));
			coinCount += (int)(loot.gold * Random.Range(0.8f,1.2f));

			itemCount = (int)(loot.item11 * Random.Range(0.8f,1.2f));
			resultControl.EatItem(11,itemCount);

			itemCount = (int)(loot.item12 * Random.Range(0.8f,1.2f));
			resultControl.EatItem(12,itemCount);

			itemCount = (int)(loot.item41 * Random.Range(0.8f,1.2f));
			resultControl.EatItem(41,itemCount);

			itemCount = (int)(loot.item21 * Random.Range(0.8f,1.2f));
			resultControl.EatItem(21,itemCount);

			// A fractional loot value becomes a count plus a chance: 2.3 gives 2, plus one more
			// with probability 0.3.
			itemCount = (int)loot.item31;
			itemCount += Random.Range(0,1f) < loot.item31-itemCount?1:0;
            resultControl.EatItem(31, itemCount);

			itemCount = (int)loot.item32;
			itemCount += Random.Range(0,1f) < loot.item32-itemCount?1:0;
            resultControl.EatItem(32, itemCount);

			itemCount = (int)loot.item33;
			itemCount += Random.Range(0,1f) < loot.item33-itemCount?1:0;
            resultControl.EatItem(33, itemCount);

			itemCount = (int)loot.item34;
			itemCount += Random.Range(0,1f) < loot.item34-itemCount?1:0;
            resultControl.EatItem(34, itemCount);

			itemCount = (int)loot.item51;
			itemCount += Random.Range(0,1f) < loot.item51-itemCount?1:0;
            resultControl.EatItem(51, itemCount);

			break;

		case 2:

			Mode2Loot loot2 = Mode2Loot.GetInstance(loader.disDlv - 1);

			score += (int)(loot2.score * Random.Range(0.9f,1.1f));
			coinCount += (int)(loot2.gold * Random.Range(0.8f,1.2f));
			
			itemCount = (int)(loot2.item41 * Random.Range(0.8f,1.2f));
			resultControl.EatItem(41,itemCount);

			itemCount = (int)(loot2.item21 * Random.Range(0.8f,1.2f));
			resultControl.EatItem(21,itemCount);

			itemCount = (int)loot2.item22;
			itemCount += Random.Range(0,1f) < loot2.item22-itemCount?1:0;
            resultControl.EatItem(22, itemCount);

			itemCount = (int)loot2.item23;
			itemCount += Random.Range(0,1f) < loot2.item23-itemCount?1:0;
            resultControl.EatItem(23, itemCount);

			itemCount = (int)loot2.item24;
			itemCount += Random.Range(0,1f) < loot2.item24-itemCount?1:0;
            resultControl.EatItem(24, itemCount);

			itemCount = (int)loot2.item51;
			itemCount += Random.Range(0,1f) < loot2.item51-itemCount?1:0;
            resultControl.EatItem(51, itemCount);

            // disDlv 2 gives no assistants; 3 to 8 gives 1 or 2, because the int Random.Range
            // excludes 3; 9 and above gives 2.
            int assistantCount = loader.disDlv / 3;
            if (assistantCount < 1)
            {
                assistantCount = 0;
            }
            else if (assistantCount < 3)
            {
                assistantCount = Random.Range(1, 3);
            }
            else
            {
                assistantCount = 2;
            }
            // The list is copied so each pick can be removed, which stops the same assistant
            // dropping twice. Nothing more is added once the list is empty.
            List<int> dropList = new List<int>(CopilotData.GetDropList());

            for(int i = 0; i < assistantCount; ++i)
            {
                if (dropList.Count > 0)
                {
                    int assistant = dropList[Random.Range(0, dropList.Count)];
                    
                    resultControl.EatItem(assistant);
                    dropList.Remove(assistant);
                    loader.dropAssistantList.Add(assistant);
                }
            }

            // disDlv 2 to 5 gives 5 jewels; 6 and above gives 10.
            int jewelAmount = loader.disDlv / 2;
            if (jewelAmount < 1)
            {
                jewelAmount = 0;
            }
            else if (jewelAmount < 3)
            {
                jewelAmount = 5;
            }
            else
            {
                jewelAmount = 10;
            }

            jewelCount += jewelAmount;

        		break;
		}
 
	}

	/// <summary>
	/// Loads rewards for gameMode 1 and above, speeds up the background and switches to a random
	/// scene 0 to 3 over 15 seconds. After 16 seconds it invokes the parameterless OnKillBoss,
	/// which closes the difficulty level in the loader.
	/// </summary>
	private void SwitchBG(){
        if (gameMode >= 1)
        {
            loader.LoadReward();
        }

        mbg.SetSpeed(2.8f);
		mbg.GetComponent<ScenesManager>().SetScenes(Random.Range(0,4),15f);
		Invoke("OnKillBoss",16f);
	}
    
    /// <summary>
    /// Target of the delayed Invoke in SwitchBG. It is separate from the overload that takes an int
    /// and raises the event.
    /// </summary>
    private void OnKillBoss()
    {
        bossWave = false;
        loader.OnDLVEnd();
    }
	#region Meteorite
	
	public void ShowWarning()
    {		
		meteoriteWarning.SetActive (true);
		Invoke ("HideWarning", 3f);
	}
	public void ShowBossWarning()
	{
		bossWarning.SetActive(true);
		// HideWarning turns off both warnings, so this also hides a meteorite warning that is
		// still showing.
		Invoke ("HideWarning", 2f); 
	}
	
	private void HideWarning()
	{
		meteoriteWarning.SetActive (false);
		bossWarning.SetActive(false);
	}
	
	// 升级静效
	private void SpawnLVUPFX()
	{
		Transform fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["LVUPFX"]);
		fx.parent = player.transform;
		fx.localPosition = Vector3.zero;
		MediaPlayer.PlaySound("powerup");
	}
	
	// 随机获取一个敌机
	public Transform GetTargetEnermy()
	{
		// The int Random.Range excludes its upper bound, so every valid enemy index can be picked.
		return enemyList.Count>0?enemyList[Random.Range(0, enemyList.Count)].transform:null;
	}
	
	// 切换Player
	public void SwitchPlayer()
	{
		// The spawned plane is stored as current before index advances, so repeated calls cycle
		// through the six planes in playerNames order and wrap back to the first.
		PlayerData.Instance.curPlane = index;
		Transform player = playerPool.Spawn(playerPool.prefabs[playerNames[index]]);
		player.position = cachedPos;
		if(onPlayerChange != null)
		{
			onPlayerChange(index);
		}
		index = (index + 1) % playerNames.Length;
	}
	
	// 使用复活石
	public void Revive()
	{
		// Restores power level 3 with no ex level and empty exp, making the next cost LVExps[2] =
		// 50. It then respawns the current plane and gives the player 3 seconds of invincibility.
		powerLevel = 3;
        exLevel = -1;
		exp = 0;
		Transform revived = playerPool.Spawn(playerPool.prefabs[playerNames[PlayerData.Instance.curPlane]]);
		revived.position = cachedPos;
		player.GetComponent<Player>().hp.statusEffects.SetInvincible(3f);   
	}
	
	// 影子1
	private void SpawnShadowForItem2()
	{
		SpawnShadowPlane("ShadowGreen2");
	}
	
	// 影子2
	private void SpawnShadowForItem3()
	{
		SpawnShadowPlane("ShadowBlue2");
	}
	
	/// <summary>
	/// Looks up the prefab by name in the Planes pool and spawns it without setting a position.
	/// </summary>
	private void SpawnShadowPlane(string name)
	{
		playerPool.Spawn(playerPool.prefabs[name]);
	}
	
	/// <summary>
	/// Shows the warning and starts the first wave 3 seconds later; MeteoriteFinished schedules
	/// each later wave.
	/// </summary>
	public void StartMeteorite()
	{
		ShowWarning ();
        Invoke("SpawnMeteorite", 3f);
	}
	
    bool metroriteGuide;

    public void StartMeteoriteGuide()
    {
        // Guide variant: it uses the fixed wave order in metroriteGuideStages and plays dialog 63
        // along with the warning.
        metroriteGuide = true;
        ShowWarning();
        PlayerData.Instance.dialogNo = 63;
        Dialog();
        Invoke("SpawnMeteorite", 3f);
    }
    public GameObject lastPlane;

    int[] metroriteGuideStages = new int[] { 0, 4, 5 };

	// 生成流星
	private void SpawnMeteorite()
	{
        // meteoriteWave counts the waves already spawned. After the third, the closing meteorite
        // follows 2 seconds later instead of another wave.
        if (meteoriteWave >= 3)
        {
            Invoke("SpawnMeteoriteEnd", 2f);
        }
        else
        {
            // Guide waves follow the order 0, 4, 5; otherwise a wave from 0 to 5 is picked at
            // random.
            int wave = metroriteGuide ? metroriteGuideStages[meteoriteWave] : Random.Range(0, 6);
            MeteoriteSpawner.MeteoriteSpawnArgs[] argsArr = MeteoriteSpawner.argsList[wave];
            for (int i = 0; i < argsArr.Length; i++)
            {
                Transform spawner = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["MeteoriteSpawner"]);
                // Spawners in one wave are set 5 units apart in z.
                spawner.position = new Vector3(0, 0, i * 5);
                MeteoriteSpawner ms = spawner.GetComponent<MeteoriteSpawner>();
                ms.StartSpawn(argsArr[i]);
                ms.waveIndex = wave + 1;
                // Only the first spawner of each wave is flagged notify.
                if (i == 0)
                {
                    ms.notify = true;
                }
                else
                {
                    ms.notify = false;
                }

            }
            meteoriteWave ++;
        }
	}
	
	/// <summary>
	/// Spawns one large meteorite from the Bullets pool near the top, rotated 180 degrees, with
	/// fixed speed, hp and damage.
	/// </summary>
	private void SpawnMeteoriteEnd()
	{
		Transform spawner = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["MeteoriteEnd"]);
		spawner.position = new Vector3(0, 60);
		spawner.eulerAngles = new Vector3(0, 0, 180);
		Meteorite m = spawner.GetComponent<Meteorite>();
		m.type = 5;
		m.angleSpeed = Random.Range(0, 10);
		m.fxName = 0;
		m.speed = 18f;
		m.hp = 500f;
		m.damage = 10f;
		m.Init();
	}
	
	// 一轮流星结束
	public void MeteoriteFinished()
	{
		Invoke("SpawnMeteorite", 0.5f);
	}
	
	// 流星群结束
	public void OnMeteoriteEnd()
	{
		// Resets the wave counter so the next shower starts at wave 0, then moves on to the next
		// scene through SwitchBG.
		meteoriteWave = 0;
		mbg.SetSpeed(1f);
		Invoke("SwitchBG", 1.5f);
	}
	
	public float GetPlaneZ()
    {
		// Across calls this alternates between 10 and 0, starting at 10 when planeZ is 0.
		planeZ += 10;
		if (planeZ > 10)
			planeZ = 0;
		return planeZ;
		
	}
	#endregion
	
    public void Dialog()
    {
		// Every dialog pauses the game; OnDialogFinished decides whether to resume.
		dialogController.Play();
		tm.Pause(true);
    }	
    void OnDialogFinished()
    {

        // Dialogs 0 and 61 hand the pause to a tip whose click handler resumes, 64 opens the
        // assistant panel, and 65 shows the result panel; all four stay paused. Any other dialog
        // resumes at once.
        switch (PlayerData.Instance.dialogNo)
        {
            case 0:
                //setup tips
                tipsController.Show(1);
                tipsController.onClick += HandleonPress;
                break;

            case 61:
                tipsController.frontWidget = cooperationButton.GetComponent<UIWidget>();
                tipsController.onClick += HandleonPress2;
                tipsController.ShowHighLight(string.Empty);
                Debug.Log("dialog 61");
                break;
            case 64:
                loader.assistantPanel.SetActive(true);
                break;
            case 65:
                GameControl.instance.resultControl.OnShow(0);
                break;

            default:
                {
                    tm.Pause(false);
                }
                break;

        }
    }

    private void HandleonPress()
    {
        // First tip of guide 1: a click switches to tip 2 and rewires the handler, so the next
        // click resumes.
        tipsController.Hide();
        tipsController.Show(2);
        tipsController.onClick -= HandleonPress;
        tipsController.onClick += HandleonPress2;
    }

    private void HandleonPress2()
    {
        Debug.Log("click tips");
        tipsController.onClick -= HandleonPress2;
        tm.Pause(false);
        tipsController.Hide();
    }

    private void OnTwoFingerTouch()
    {
        // Unsubscribes first so the ex-level tip is closed only once.
        TouchControl.onTwoFingerTouchStart -= OnTwoFingerTouch;
        tm.Pause(false); 
        tipsController.Hide();
    }

	public void FRMBomb()
	{
        // useFrmCount limits uses per battle. At the limit a notice is shown and the game stays
        // paused until HideMaxFRMPanel.
        if (useFrmCount >= maxFrmCount)
        {
            maxFrmTips.SetActive(true);
            tm.Pause(true);
        }
        else if (frmBombCount > 0)
        {
            // Reports the use to the server and updates the local stock of item 201, then spawns
            // the bomb and gives 2 seconds of invincibility.
            FJSocket2.Instance.SendSaleItem(201,1);
            frmBombCount--;
            useFrmCount++; 
            PlayerData.Instance.hasItems.TrySetValue(201, frmBombCount);

            PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["FRMBomb"]);
            player.hp.statusEffects.SetInvincible(2f);
        }
        else
        {
            // Out of stock: the game pauses and offers a purchase; HideFRMPanel resumes it.
            tm.Pause(true);
            buyFrmPanel.SetActive(true);
        }
	}
    public GameObject maxFrmTips;
    public void HideMaxFRMPanel()
    {
        maxFrmTips.SetActive(false);
        tm.Pause(false);
    }

    private void ShowBombTips()
    {
        tm.Pause(true);
        OnDialogFinished();
    }
    private int useFrmCount;
    public void HideFRMPanel()
    {
        buyFrmPanel.SetActive(false);
        tm.Pause(false);
    }

	public void BuyFRM()
	{
        // The pay code is set on BillingResult before the order request is sent.
        br.payCode = "012";
        br.SendReOrder();
	}

	public void BuyFRMSuccess()
	{
		// Adds 4 bombs and saves the new stock of item 201, then closes the panel and resumes.
		FJSocket2.Instance.SendBuyGoods(201,4);
        frmBombCount += 4;
        PlayerData.Instance.hasItems.TrySetValue(201, frmBombCount);
		HideFRMPanel ();
	}

	/// <summary>
	/// Returns 0 for a missing key instead of throwing.
	/// </summary>
	private int GetDicValue(Dictionary <uint, int> dic, uint key)
    {
		if (dic.ContainsKey (key)) {
			return dic[key];
		}
		return 0;
	}

	public void OnBombButton()
	{
		player.GetComponent<Player> ().OnBombButton ();

        // During guide 1, pressing the bomb button also closes the ex-level bomb tip and resumes.
        if (PlayerData.Instance.guideNo == 1)
        {
            OnTwoFingerTouch();
        }
	}

    int eatExpCount;
    int eatHpCount;
    int eatCoinCount;
}
