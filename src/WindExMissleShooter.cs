/*
 * Launches one SimpleMissile every sixth of a second from the shooter, aimed at a random whole
 * angle from 105 to 254 degrees and dealing one sixtieth of the player's exDamge. Shoot
 * reschedules itself with Invoke.
 */
using UnityEngine;
using PathologicalGames;
public class WindExMissleShooter : SimpleShooter
{
    private Transform bullet;

    protected override void InitPara()
    {
        b = 1f / 6;
        damage = GameControl.instance.player.exDamge / 60f;
    }

    protected override void Shoot()
    {
        bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        bullet.eulerAngles = new Vector3(0, 0, Random.Range(105, 255));
        bullet.position = tran.position;
        SimpleMissile sm = bullet.GetComponent<SimpleMissile>();
        sm.bullet.damage = damage;
        sm.delayToLock = 0.5f;
        sm.bullet.speed = 9 * 4;
        sm.traceSpeed = 96;
        sm.rotateSpeed = Mathf.PI * 1.5f;
        Invoke("Shoot", b);
    }
}
