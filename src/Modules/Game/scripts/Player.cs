/*
 * Holds the player plane's combat stats and reacts to pickups, touch input, bombs and death. When
 * the pool spawns the plane, OnSpawned copies the chosen talents into the shared genius array and
 * calls SetData. SetData builds attack, defence and shield values from level, equipment, copilot,
 * items and helper data. OnSpawned then refills health and subscribes to drag, two-finger touch
 * and death events, which OnDespawned removes again. A bomb is collected through EatBomb, then
 * spent by OnTwoFingerTouchDown or OnBombButton, which schedules SpawnBomb one second later; the
 * static current points at the latest spawned plane and is cleared on destroy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class Player : MonoBehaviour {
	public static Player current;
	public int lv = 1; //等级
	public float pw;//战斗力

	public float def;//防御
    public float atk_base;//底攻
	public float cri = 0.02f;//暴击率
	public float CDMG=1.5f;//暴击伤害

	public float rate1021 = 0f;//炸弹强化几率
	public float rate1031 = 0f;//炸弹无限强化几率

	public Health hp;

	public int type;

    public static bool autoShoot = true;
    public static int[] genius = new int[9];

	public string bombName = "BigBomb";//炸弹预设名
    public float bombDamage = 30f;
	public int bombCount = 1;//最大炸弹数
	public int hadBombCount = 0;//拥有炸弹数

	/// <summary>
	/// Outside the scene named Main this always reports power level 3; inside it, the value kept by
	/// GameControl.
	/// </summary>
	public static int level
	{
		get { return Application.loadedLevelName.Equals("Main") ? GameControl.instance.powerLevel : 3; }
	}

	/// <summary>
	/// Grows by 0.2 per plane level, e.g. planeLevel 2 gives 1.4.
	/// </summary>
	public float planeLevelCoe
	{
		get { return 1.0f + planeLevel * 0.2f; }
	}

	/// <summary>
	/// Bomb damage scaled by base attack: with atk_base 10, bombDamage 30 and exLevel 2 the result
	/// is 10 * (30 + 4) = 340. Every read also writes a debug log.
	/// </summary>
	public float exDamge
	{
        get { Debug.Log("base = " + atk_base + "   ,bombDamage = " + bombDamage); return atk_base * (bombDamage + GameControl.instance.exLevel * 2); }
	}

	public float exModeTime = 5f;

	/// <summary>
	/// OnDead reads secondLife and secondLifeFactor; once triggerSecondLife is set, the second life
	/// cannot fire again on this instance.
	/// </summary>
	protected bool secondLife;
	protected float secondLifeFactor;
	private bool triggerSecondLife;

	/// <summary>
	/// Half of width and height bound the drag area, so x stays in [-30, 30] and y in [-45, 45].
	/// </summary>
	private float width = 60;
	private float height = 90;
	protected Transform tran;
	public bool rushing;
	private Transform rush;
	public AnimController animController;

	public int planeLevel;

	#region unity funcs...

	/// <summary>
	/// Invincibility lasts 2 seconds plus 0.25 per combined help level, e.g. levels 3 and 5 give 2
	/// + 8 * 0.25 = 4 seconds; the bomb is placed at the plane's position.
	/// </summary>
	public void CooperationSkill(){
		hp.statusEffects.SetInvincible ((float)(PlayerData.Instance.helpLevel + PlayerData.Instance.helperHelpLevel) * 0.25f + 2f);
		var skill = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["CooperationBomb"]);
		skill.position = this.tran.position;
	}

	/// <summary>
	/// Applies a picked-up item by id: coins, jewels, healing, experience, the cooperation button,
	/// or items forwarded to ResultControl. Ids not listed, and 1011 and 1012, do nothing.
	/// </summary>
	public void EatItem(int itemId)
	{
		ResultControl control = GameControl.instance.resultControl;
		switch (itemId)
		{
		case 1001:
			GameControl.instance.coinCount += 1;
			break;
		case 1002:
			GameControl.instance.coinCount += 5;
			break;
		case 1003:
			GameControl.instance.coinCount += 10;
			break;
		case 1004:
			GameControl.instance.coinCount += 50;
			break;
		case 1006:
			GameControl.instance.jewelCount += 5;
			break;
		case 1007:
			GameControl.instance.jewelCount += 10;
			break;
		case 1011:
		case 1012:
			break;
		case 1021:
			// Heals 15% of the maximum E health through the overridable EatHP.
			EatHP(hp.maxEHP * 0.15f);
			break;
		case 1022:
			EatHP(10f);
			break;
		case 1031:
			GameControl.instance.exp += 50;
			break;
		case 1032:
			// The cooperation button only appears when a helper is set.
			if(PlayerData.Instance.helperId != 0)GameControl.instance.cooperationButton.SetActive (true);
			break;
		case 1041:
			control.EatItem(11,1);
			break;
		case 1042:
			control.EatItem(11,5);
			break;
		case 1043:
			control.EatItem(11,10);
			break;
		case 1051:
			control.EatItem(12,1);
			break;
		case 1052:
			control.EatItem(12,5);
			break;
		case 1053:
			control.EatItem(12,10);
			break;
		case 1101:
		case 1102:
		case 1103:
		case 1104:
		case 1111:
		case 1112:
		case 1113:
		case 1114:
		case 1121:
		case 1131:
			// Forwards with the id shifted by 1080, e.g. 1101 becomes 21 and 1131 becomes 51.
			control.EatItem(itemId-1080);
			break;
		case 1201:
		case 1202:
		case 1203:
		case 1204:
		case 1205:
		case 1206:
		case 1207:
		case 1208:
			// Shifted by 1140, so 1201 to 1208 become 61 to 68.
			control.EatItem(itemId-1140);
			break;
		}
	}

	/// <summary>
	/// While rushing, the rush effect is visible, touch control is off and the plane is invincible,
	/// and HandleonDrag ignores drags. Needs rush, which Awake only creates in the Main scene.
	/// </summary>
	public void SetRushFX(bool enable)
	{
		rushing = enable;
		rush.gameObject.SetActive(enable);
		TouchControl.enable = !enable;
		hp.statusEffects.SetInvincible(enable);
		if (enable)
		{
			MediaPlayer.PlaySound("rush-3");
		}
	}

	/// <summary>
	/// Caches the transform and, in Main only, attaches a pooled rush effect at the plane's origin;
	/// SetRushFX(false) hides it and leaves touch control enabled.
	/// </summary>
	private void Awake()
	{
		tran = transform;
		if (Application.loadedLevelName == "Main")
		{
			rush = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["RushFX"]);
			rush.parent = this.tran;
			rush.localPosition = Vector3.zero;

			SetRushFX(false);
		}
	}

	/// <summary>
	/// Runs on each spawn from the pool. SetData comes before FullHP so health is refilled to the
	/// newly computed maximums, and bomb capacity is reset to 1 every time.
	/// </summary>
	protected virtual void OnSpawned()
	{
		for(int i = 0; i < genius.Length; i++){
			genius[i] = PlayerData.Instance.GetUseGenius(i);
		}
		
		bombCount = 1;
		SetData();
		hp.FullHP();
		hp.onDead += OnDead;
		TouchControl.onDrag += HandleonDrag;
		TouchControl.onTwoFingerTouchStart += this.OnTwoFingerTouchDown;
		Init();
		current = this;
		if(animController)animController.Init();
	}


	/// <summary>
	/// Does nothing outside Main. Otherwise registers this plane with GameControl, sums pw, then
	/// derives stats scaled by a rune coefficient, a cooperation bonus and item bonuses.
	/// </summary>
	public void SetData(){

		if (Application.loadedLevelName != "Main")return;

		List<int> useItem = GameControl.instance.useItem;

		GameControl.instance.player = this;
		hp.hpBar = GameControl.instance.hpbar;

		float pwUp = 1;
		if (useItem.Contains (12))pwUp += 0.12f;

		// The copilot bonus only counts when the copilot type is 8.
		pw = UserLevelData.Instance.pw + (CopilotData.Instance.type == 8 ? CopilotData.Instance.args[0]:0)
			+Equipment.Instance.coreArgs[0]
			+Equipment.Instance.capacityArgs[0]
			+Equipment.Instance.shipArgs[0]
			+NavigatorData.GetPW();
		pw *= pwUp;

		Debug.Log ("pw = " + pw);

		// runeCoe shrinks stats when pw is below the loader's epw: rate 0.95 gives 3 * 0.95 - 2 =
		// 0.85, rate 0.7 gives 0.5, and below 0.6 it is fixed at 0.4. Both formulas give 0.7 at
		// rate 0.9 and 0.4 at rate 0.6, so the curve has no jumps.
		float runeCoe = 1;
		if(pw < GameControl.instance.loader.epw){
			float rate = pw/GameControl.instance.loader.epw;
			if(rate >= 0.9f){
				runeCoe = 3f * rate - 2f;
			}else if(rate >= 0.6f){
				runeCoe = 1f * rate - 0.2f;
			}else{
				runeCoe = 0.4f;
			}
		}
		Debug.Log (runeCoe);

		// In each item pair, if both are held, only the first one checked applies because of the
		// else.
		float atkUp = 1f;
		if (useItem.Contains (1)) atkUp += 0.04f;
		else if (useItem.Contains (2)) atkUp += 0.08f;
		float defUp = 1f;
		if (useItem.Contains (3)) defUp += 0.04f;
		else if (useItem.Contains (4)) defUp += 0.08f;
		float sldUp = 1f;
		if (useItem.Contains (5)) sldUp += 0.15f;
		else if (useItem.Contains (6)) sldUp += 0.2f;
		float hpUp = 1f;
		if (useItem.Contains (7)) hpUp += 0.04f;
		else if (useItem.Contains (8)) hpUp += 0.08f;

		// With a helper, coopUp = 1 + (L*L + L + 1) * 0.005 + clamp(powerRate, 0, 0.2), where L is
		// the averaged help level. Levels 2 and 4 give L 3 and 0.065; average power 1400 at player
		// level 3 gives 1400 / 1300 - 1 ≈ 0.077, so coopUp ≈ 1.142.
		float coopUp = 1f;
		if (PlayerData.Instance.helperId != 0) {
			float coopLevel = (float)(PlayerData.Instance.helpLevel + PlayerData.Instance.helperHelpLevel) * 0.5f;
			float coopPower = (float)(PlayerData.Instance.selfPower + PlayerData.Instance.helperPower) * 0.5f;
			int playerLevel = PlayerData.Instance.playerLevel;
			float powerRate = coopPower / (100 * (playerLevel*playerLevel+playerLevel+1)) - 1;
			coopUp = (coopLevel*coopLevel+coopLevel+1f)*0.005f + Mathf.Clamp (powerRate, 0, 0.2f) + 1;
		}

		atk_base = ((UserLevelData.Instance.atk + Equipment.Instance.coreArgs[1]) * runeCoe * coopUp * atkUp);
		hp.maxEHP = ((UserLevelData.Instance.ehp + (CopilotData.Instance.type == 6 ? CopilotData.Instance.args[0]:0)+ Equipment.Instance.capacityArgs[1])*runeCoe)*hpUp;
		hp.maxCHP = 100 * runeCoe;
		// ERE is args[1] percent of maxEHP for copilot type 6, otherwise 2% of maxEHP, then
		// multiplied by sldUp.
		hp.ERE = (CopilotData.Instance.type == 6 ? hp.maxEHP * CopilotData.Instance.args[1] / 100:hp.maxEHP * 0.02f);
		hp.ERE *= sldUp;
		hp.CRE = 0;
		def = (UserLevelData.Instance.def + Equipment.Instance.shipArgs[1])*defUp;
		hp.def = def;
		hp.crystal_max = 0;
		hp.crystal_utility_max = 0;
		hp.crystal_restore = 0;
		cri = UserLevelData.Instance.cri;
		CDMG = UserLevelData.Instance.CDMG;

	}

	/// <summary>
	/// The handlers are unsubscribed before the Main check, so this happens in every scene; in Main
	/// it also spawns an explosion, calls the revive control and drops all held bombs.
	/// </summary>
	protected virtual void OnDespawned()
	{
		CancelInvoke("InitShooter");
		hp.onDead -= OnDead;
		TouchControl.onDrag -= HandleonDrag;
		TouchControl.onTwoFingerTouchStart -= this.OnTwoFingerTouchDown;
		if(!Application.loadedLevelName.Equals("Main"))return;
		Transform trans = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["Explode2"]);
		trans.position = tran.position;
		GameControl.instance.reviveControl.OnShow(2f);
		GameControl.instance.bombButton.SetActive(false);
		hadBombCount = 0;
	}

	/// <summary>
	/// Spends one held bomb: invincibility lasts 2 + exModeTime (7 s by default) and attacks stop
	/// for 1 + exModeTime. The bomb appears one second later through SpawnBomb; exLevel becomes -1
	/// and powerLevel 3.
	/// </summary>
	protected virtual void OnTwoFingerTouchDown()
	{
		if (hadBombCount > 0)
		{
			hadBombCount--;
			hp.statusEffects.SetInvincible(2 + exModeTime);
			Invoke("SpawnBomb", 1f);
			GameControl.instance.bombButton.SetActive(false);
			GameControl.instance.exLevel = -1;
			GameControl.instance.powerLevel = 3;
			if (animController)animController.Bomb();
			StopAttack(1 + exModeTime);
		}
	}

	public void OnBombButton()
	{
		OnTwoFingerTouchDown();
	}

	/// <summary>
	/// Picks the prefab by type. Types 0 to 2 follow the plane as children, 3 and 6 start at (0,
	/// 20), 4 starts at the origin, and 5 calls OnEx on the PlaneShadow subclass; other types spawn
	/// nothing.
	/// </summary>
	private void SpawnBomb()
	{
        Transform basicBomb;
		switch (type)
		{
		case 0:
				basicBomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["ShieldBomb"]);
                basicBomb.parent = this.tran;
                basicBomb.localPosition = Vector3.zero;
			break;
		case 1:
			basicBomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["WindEx"]);
                basicBomb.parent = this.tran;
                basicBomb.localPosition = Vector3.zero;
			break;
		case 2:
			basicBomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["LightEx"]);
                basicBomb.parent = this.tran;
                basicBomb.localPosition = Vector3.zero;
			break;
		case 3:
			basicBomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["KnifeEx"]);
			basicBomb.position = new Vector3(0, 20);
			break;
		case 4:
			basicBomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["StarEx"]);
			basicBomb.position = Vector3.zero;
			break;
		case 5:
			PlaneShadow plane5 = this as PlaneShadow;
			plane5.OnEx ();
			break;
		case 6:
			basicBomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["GhostEx"]);
			basicBomb.position = new Vector3(0, 20);
			break;
		}
	}

	/// <summary>
	/// The type argument is not used. A bomb is only added while below bombCount, and the bomb
	/// button is shown either way.
	/// </summary>
	public void EatBomb(int type)
	{
		Debug.Log("hadBomb " + hadBombCount + "   ,now " + bombCount);
		if (hadBombCount >= bombCount) return;
		hadBombCount++;
		GameControl.instance.bombButton.SetActive(true);
	}

	/// <summary>
	/// Moves by the drag delta, then clamps into the play area and forces z to -1.
	/// </summary>
	private void HandleonDrag(Vector2 delta)
	{
		if (rushing)return;

		this.tran.position += new Vector3(delta.x, delta.y);
		this.tran.position = new Vector3(Mathf.Clamp(this.tran.position.x, -width / 2, width / 2), Mathf.Clamp(this.tran.position.y, -height / 2, height / 2), -1);
	}

	/// <summary>
	/// A second life refills E health to secondLifeFactor of its maximum. Otherwise item 13 gives
	/// full health and half a second of invincibility and is used up; without it, experience and
	/// power level reset and the plane goes back to the pool.
	/// </summary>
	private void OnDead(Health hp)
	{
		if (secondLife && !triggerSecondLife)
		{
			hp.valueE = hp.maxEHP * secondLifeFactor;
			secondLife = false;
			triggerSecondLife = true;
		}	
		else
		{
			if (GameControl.instance.useItem.Contains (13)) {
				hp.FullHP ();
				hp.statusEffects.SetInvincible (0.5f);
				GameControl.instance.useItem.Remove (13);
				return;
			}
			GameControl.instance.exp = 0;
			GameControl.instance.powerLevel = 1;
			PoolManager.Pools["Planes"].Despawn(transform);
		}
	}

	#endregion

	#region virtual funcs...
	/// <summary>
	/// Subclasses override these hooks; the base StopAttack and ReAttack do nothing.
	/// </summary>
	public virtual void Init()
	{
		if(animController)animController.LevelChange();
	}
	public virtual void StopAttack(float duration)
	{
	}
	public virtual void ReAttack()
	{
	}
	public virtual void EatHP(float value)
	{
		hp.valueE += value;
	}

	private void OnDestroy()
	{
		current = null;
	}
	#endregion
}
