/*
 * A helper plane that slides to a random height near the bottom while its shooters fire for its
 * lifetime. Damage is a fraction of base attack, chosen by power level when talent 1 is active.
 */
using UnityEngine;

public class ShadowGreen : ShadowPlane {

	public SimpleShooter[] shooters;
	private Vector3 target;
	
	public float damage = 0.016f;
	private float[] damages = {0.036f, 0.04f, 0.044f};

	protected override void OnSpawned ()
	{
		duration = 6 + PlayerData.Instance.GetUseGenius(3) * 3;		//天赋
		base.OnSpawned();

		target = new Vector3 (tran.position.x,Random.Range (-44,-19));

		int powerLevel = GameControl.instance.powerLevel;
		int cap = PlayerData.Instance.GetUseGenius (1);
		// powerLevel 1 to 3 index the damages table; level 2 with the talent gives 0.04 of base
		// attack.
		damage = cap > 0 ? damages[powerLevel-1] : 0.016f;
		for(int i = 0; i < shooters.Length; i++){
			shooters[i].damage = damage * Player.current.atk_base;
            // Fire interval is 1/(9 + 3 * talent level); level 1 gives 1/12 s.
            shooters[i].b = 1f / (9f + 3f * PlayerData.Instance.GetUseGenius(3));
			shooters[i].StartShoot();
		}
	}

	public void ResetTarget(Vector3 pos,Vector3 targetPos){
		tran.position = pos;
		this.target = targetPos;
	}
	
	void Update () {

		if (tran.position != target) tran.position = Vector2.MoveTowards (tran.position, target, speed*Time.deltaTime);


	}
}
