/*
 * Fires one homing missile at target every b seconds through Invoke. While target is null or
 * destroyed it skips the spawn but still reschedules.
 */
using UnityEngine;

public class MissileShooter : SimpleShooter {
    public Transform target;
    protected override void Shoot() {
        if (target) {
            Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            SimpleMissile sm = bullet.GetComponent<SimpleMissile>();
            sm.target = target;
            sm.bullet.damage = damage;
            sm.bullet.speed = speed;
            sm.bullet.hitFXName = hitFXName;
            bullet.position = tran.position;
            bullet.eulerAngles = tran.eulerAngles;
        }
        Invoke("Shoot", b);
    }
}
