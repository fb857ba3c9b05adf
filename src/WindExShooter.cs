/*
 * Fires a bullet every 0.04 seconds at a random whole angle from -30 to 29 degrees, each dealing
 * one 250th of the player's exDamge; Shoot reschedules itself with Invoke.
 */
using PathologicalGames;
using UnityEngine;

public class WindExShooter : SimpleShooter {

    private Transform bullet;

    protected override void InitPara()
    {
        b = 0.04f;
        damage = GameControl.instance.player.exDamge / 250f;
    }

    protected override void Shoot() {
        bullet = bulletPool.Spawn( bulletPool.prefabs[bulletName]);
        bullet.eulerAngles = new Vector3(0, 0, Random.Range(-30, 30));
        bullet.position = tran.position;
        SimpleBullet sb = bullet.GetComponent<SimpleBullet>();
        sb.speed = 33 * 4;
        sb.damage = damage;
        sb.hitId = 18;

        Invoke("Shoot", b);
    }

}
