/*
 * Throws a boomerangs at one shared target point, then loops like the other shooters: BackFire
 * while the main plane asks for it, otherwise a coroutine fires, waits b and calls Shoot again.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class BoomerangShooter : SimpleShooter {

    private Transform bullet;
    private Boomerang br;
	private Vector3 targetPoint;

    protected override void Shoot()
    {
        if (mainPlane.backfire > 0)
        {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

	protected override void InitPara(){
		base.InitPara();
	}

	IEnumerator ShootCoroutine(){
		if (o == 0) {
			LookAtPlayer ();
		} else {
			// Any o other than 0 aims downward, turned by k degrees.
			tran.eulerAngles = new Vector3(0,0,180+k);
		}

		shootPoint.position = (Vector2)shootPoint.position;	
		// Every boomerang in a burst gets the same target, c * 60 units ahead of the flattened
		// shoot point; c = 2 gives 120.
		targetPoint = shootPoint.position + shootPoint.up * c * 60;

		for (int i = 0; i < a;i++ )
        {
			bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
			bullet.position = (Vector2)shootPoint.position;
			bullet.eulerAngles = shootPoint.eulerAngles;
			br = bullet.GetComponent<Boomerang>();
			br.damage = damage;
			br.speed = speed;
			br.targetPoint = targetPoint;
			// Init runs after damage, speed and target are set.
			br.Init();
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
