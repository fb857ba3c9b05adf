/*
 * Every frame it looks for a collider on layer 11 or 13 within radius. When one is found it starts
 * the missile shooter once and keeps aiming it at that collider; when none is found it stops the
 * shooter and clears the target.
 */
using UnityEngine;

public class ShooterTrigger : MonoBehaviour {

	private Transform tran;
    public MissileShooter shooter;
    public float radius = 0;
	private Collider2D co;

	private SimpleShooter ss;

    private LayerMask mask = 1 << 11 | 1 << 13;

	/// <summary>
	/// Keeps StartShoot from being called every frame while a target stays in range.
	/// </summary>
	private bool shooting;

	private void Awake(){
		tran = transform;
	}
	
	// Update is called once per frame
	void Update () {
		co = Physics2D.OverlapCircle (tran.position, radius, mask);
		if (co) {
			if(!shooting){
				shooter.StartShoot();
				shooting = true;
			}
            shooter.target = co.transform;
		} else {
			shooter.StopShoot();
			shooting = false;
            shooter.target = null;
		}
	}
}
