/*
 * Tracks two layers of health for a plane. EHP takes damage first and regenerates while recover is
 * set; CHP takes the overflow, regenerates on its own, and triggers onDead when it reaches zero.
 * Before either is touched, crystals act as shields, and pooled crystal objects orbiting the plane
 * mirror their count. Objects on layer 10 count as enemies, and their damage goes through a path
 * that applies copilot bonuses, the player's plane level coefficient and critical hits. FullHP
 * starts a life, and OnDespawned resets state when the pool recycles the object.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class Health : MonoBehaviour {

    public StatusEffects statusEffects;

	/// <summary>
	/// Set in Awake when the object is on layer 10; it selects the enemy damage path.
	/// </summary>
	bool isEnemy;

	public bool mode3Invincible;
	public Transform mode3Target;
	public float maxEHP;
	public float EHP;
    public float maxCHP; 
	public float CHP;
	public float def;
	public float miss;

	public int crystal;
	public int crystal_max;
    public int crystal_utility_max;
	public int crystal_utility;
	public float crystal_restore;

	public float ERE;
	public float CRE;

    /// <summary>
    /// Multiplier on the damage that reaches EHP; 1 means full damage.
    /// </summary>
    public float shield = 1;

	public delegate void HPEvent (Health hp);
	public event HPEvent onDead;
	public event HPEvent onHurt;


	public string poolName = "Planes";

	private SpawnPool poolItem { get {return PoolManager.Pools["Items"];}}
	
	public List<Transform> crystalList = new List<Transform>();

	public HPBar hpBar;


	/// <summary>
	/// valueE and valueC route every change through SetHPbar, so the bar stays in sync.
	/// </summary>
	public float valueE {
		get {return EHP;}
		set {EHP = value; SetHPbar();}
	}

	public float valueC {
		get {return CHP;}
		set {CHP = value; SetHPbar();}
	}

	/// <summary>
	/// Fraction of combined health left: EHP 30 of 50 and CHP 20 of 50 gives 0.5.
	/// </summary>
	public float amount { get {return (EHP+CHP)/(maxEHP+maxCHP);}}

	void Awake () {
		isEnemy = gameObject.layer == 10;
	}
	
	/// <summary>
	/// Pool recycle callback. It releases the mode-3 marker and resets defence and crystal
	/// regeneration; setting crystal to 0 despawns every crystal object.
	/// </summary>
	void OnDespawned()
	{
		if(mode3Target)
		{
			PoolManager.Pools["Items"].Despawn(mode3Target);
			mode3Target = null;
		}
		mode3Invincible = false;
		def = 0;
		CancelInvoke("RestoreCrystal");
		crystal = 0;
		ApplyCrytalList();
	}

	/// <summary>
	/// FullHP repeats this every crystal_restore seconds, adding one crystal up to crystal_max.
	/// </summary>
	void RestoreCrystal()
	{
		crystal ++;
		if(crystal > crystal_max)
		{	crystal = crystal_max;}
		ApplyCrytalList();
	}

	void Update () {
		// EHP regenerates only while recover is set, but CHP regenerates whenever it is below max;
		// both are clamped to their max.
		if(valueE < maxEHP && recover) {
			valueE += ERE * Time.deltaTime;
			valueE = valueE>maxEHP?maxEHP:valueE;
		}
		if(valueC < maxCHP) {
			valueC += CRE * Time.deltaTime;
			valueC = valueC>maxCHP?maxCHP:valueC;
		}
	}

	void SetHPbar () {
		if(hpBar){
			hpBar.UpdateHPBar(valueE, maxEHP, valueC,maxCHP);
		}
	}

	/// <summary>
	/// Starts a life with full EHP and CHP and all crystals, giving the top crystal
	/// crystal_utility_max - 1 extra hits. Crystal regeneration restarts if crystal_restore is
	/// non-zero, and EHP regeneration is enabled only when ERE is positive.
	/// </summary>
	public void FullHP () {   
		CancelInvoke("RestoreCrystal");
		valueE = maxEHP;
		valueC = maxCHP;
		crystal = crystal_max;
        crystal_utility = crystal_utility_max - 1;
		if(crystal_restore != 0)
		{	InvokeRepeating("RestoreCrystal", crystal_restore, crystal_restore);}

        Invoke("ApplyCrytalList",0f);

		if (ERE > 0) {
			recover = true;
		}
		else  {
			recover = false;
		}
	}

	/// <summary>
	/// Runs only in the Main scene and not on layer 11. It adds pooled crystals until the list
	/// reaches crystal, placing each on a circle at angle i*2π/crystal + 0.1. It then despawns the
	/// oldest first while the list is longer than crystal.
	/// </summary>
	void ApplyCrytalList(){
		if (gameObject.layer != 11 && Application.loadedLevelName == "Main") {
			for(int i = crystalList.Count; i < crystal; ++i)
			{
				Transform item = poolItem.Spawn(poolItem.prefabs["Crystal"]);
				float angle = i*2*Mathf.PI/crystal+0.1f;
                RotateItem rItem = item.GetComponent<RotateItem>();
                rItem.target = transform;
				item.parent = transform;
				item.localPosition = new Vector3(Mathf.Sin(angle),Mathf.Cos(angle), -1)*(rItem.radius+1);
				crystalList.Add(item);
			}
			
			for(int i = crystalList.Count; i > crystal; --i)
			{
				poolItem.Despawn(crystalList[0]);
				crystalList.RemoveAt(0); 
			}
		}
	}

	public void GetCure (float val) {
		valueE = Mathf.Clamp(valueE + val, 0, maxEHP);
	}

	public void GetCureC (float val) {
		valueC = Mathf.Clamp(valueC + val, 0, maxCHP);
	}

	/// <summary>
	/// Returns the crit multiplier when a roll falls under the crit rate, otherwise 1.
	/// </summary>
	float GetCDMG() {
		float cri,cdmg;
		if (CopilotData.Instance.type == 7)
        {
			// args[0]: 双机暴击率
			cri = CopilotData.Instance.args[0] / 100f;
			// args[1]: 双机暴伤率
			cdmg = CopilotData.Instance.args[1] / 100f;
		}
        else
        {
			cri = Player.current.cri;
			cdmg = Player.current.CDMG;
		}
		return Random.Range (0f, 1f) < cri ? cdmg:1;
	}

	bool recover;

	private void Recover () {
		recover = true;
	}

	public void GetDamage (float damage) {

		if (Application.loadedLevelName=="Menu") {
			return;
		}

		// Enemies take the copilot-aware path; the checks below apply to everything else.
		if(isEnemy)
		{
            GetDamageWithCopilot(damage);
			return;
		}
        	
		if(statusEffects && statusEffects.invincible) {
			return;
		}

		if(mode3Invincible) {
			return;
		}

		if(Random.Range(0f,1f) < miss){
			Debug.Log("miss!");
			return;
		}

		// Crystals absorb hits before health. The top crystal takes crystal_utility extra hits,
		// then the next hit removes it and refills utility. With crystal_utility_max 3 and a full
		// pair of crystals, six hits are absorbed.
		if(crystal_utility > 0)
		{
			crystal_utility --;
			return;
		}
		
		if(crystal > 0)
		{
			crystal --;
			crystal_utility = crystal == 0? 0:crystal_utility_max-1;
			ApplyCrytalList();
			return;
		}
		// Defence is subtracted and the result clamped to 0..damage before the shield applies:
		// damage 30, def 10 and shield 1 remove 20.
		valueE -= Mathf.Clamp( damage - def, 0f,damage)*shield;

		//EHP 归0后扣CHP
		if (valueE < 0) {
			// Overflow carries into CHP: an EHP of 5 hit for 12 leaves EHP 0 and CHP 7 lower, and
			// stops EHP regeneration for 4 seconds.
			valueC += valueE;
			valueE = 0;
			recover = false;
			Invoke("Recover", 4f);
		}

		// Only objects with status effects get the 0.5 s invincibility after a hit and the camera
		// shake.
		if (statusEffects) {
			statusEffects.SetInvincible (0.5f);
			GameControl.instance.sCamera.Shake();
		}

		if (onHurt != null) {
			onHurt (this);
		}

		//CHP 归0死亡
		if (valueC <= 0) {
			valueC = 0;
			OnDead ();
		}
	}

	private void GetDamageWithCopilot (float damage) {
		if (Application.loadedLevelName=="Menu") {
			return;
		}

		if(statusEffects && statusEffects.invincible) {
			return;
		}

		if(mode3Invincible) {
			return;
		}

		if(Random.Range(0f,1f) < miss) {
			Debug.Log("miss!");
			return;
		}

		// Copilot type 5 removes a batch of crystal hits at once, where left = (crystal - 1) *
		// crystal_utility_max + crystal_utility. Example: 2 crystals, utility 2 and max 3 give 5;
		// removing 2 leaves 3, which is stored back as crystal 2, utility 0.
		if (CopilotData.Instance.type == 5 && crystal != 0) {
			int left = (crystal - 1) * crystal_utility_max + crystal_utility;
			left -= GetCrystalAmount(CopilotData.Instance.args[0]);
			if (left <= 0) {
				crystal = 0;
				crystal_utility = 0;
			}else{
				crystal = left / crystal_utility_max + 1;
				crystal_utility = left % crystal_utility_max;
			}
			ApplyCrytalList();
			return;
		}

		if(crystal_utility > 0) {
			crystal_utility --;
			return;
		}
		
		if(crystal > 0) {
			crystal --;
			crystal_utility = crystal == 0? 0:crystal_utility_max-1;
			ApplyCrytalList();
			return;
		}

		// Copilot type 1 boosts damage while EHP remains, and type 2 only once EHP is empty:
		// damage 10 with args 20 and 5 becomes 17.
		switch (CopilotData.Instance.type)
        {
			case 1:
				if(valueE>0) {
					damage = damage + damage * CopilotData.Instance.args[0]/100f + CopilotData.Instance.args[1];
				}
				break;
			case 2:
				if(valueE == 0) {
					damage = damage + damage * CopilotData.Instance.args[0]/100f + CopilotData.Instance.args[1];
				}
				break;
		}

		// Scaled by the player's plane level coefficient, reduced by defence and clamped to
		// 0..2×damage, then multiplied by the crit factor and shield. For example, 10 × 1.5 − 3 =
		// 12, and a crit of 2 makes it remove 24.
		valueE -= Mathf.Clamp(damage * Player.current.planeLevelCoe - def, 0f, damage * 2) * GetCDMG()*shield;

		//EHP 归0后扣CHP
		if (valueE < 0) {
			valueC += valueE;
			valueE = 0;
			recover = false;
			Invoke("Recover", 4f);
		}

		if (statusEffects) {
			statusEffects.SetInvincible (0.5f);
			GameControl.instance.sCamera.Shake();
		}

		if (onHurt != null) {
			onHurt (this);
		}

		//CHP 归0死亡
		if (valueC <= 0) {
			valueC = 0;
			OnDead ();
		}
	}

	/// <summary>
	/// Converts the copilot value into crystal hits using a factor for the current plane, rounded
	/// up: 10 on plane 4 gives 5.
	/// </summary>
	int GetCrystalAmount(float data) {
		switch (PlayerData.Instance.curPlane) {
			case 1:
				return Mathf.CeilToInt(data*0.1f);
			case 2:
				return Mathf.CeilToInt(data*0.1f);
			case 3:
				return Mathf.CeilToInt(data*0.25f);
			case 4:
				return Mathf.CeilToInt(data*0.5f);
			case 5:
				return Mathf.CeilToInt(data*0.1f);
			case 6:
				return Mathf.CeilToInt(data*0.143f);
			default:
				return Mathf.CeilToInt(data*0.1f);
		}
	}
	
	
	void OnDead () {
		if (onDead != null) {
			onDead (this);
		}
	}
}
