/*
 * Shoots only when the enemy is despawned, since Shoot is empty. OnDespawned aims at the player or
 * straight down, then uses the whole part of a to release either a ring of bullets or a single
 * poison mine. Values of a other than 1, 2 or 3 spawn nothing.
 */
using UnityEngine;

public class DeathShooter : SimpleShooter {
    Transform bullet;
    SimpleBullet sb;
    SimpleMine sm;
    int num;
    protected override void InitPara () {
        base.InitPara ();
        
    }
    protected override void Shoot () {
    }

    protected override void OnDespawned() {
        base.OnDespawned();
        if (o == 0) {
            LookAtPlayer();
        } else {
            tran.up = Vector3.down;
        }
        // The ring holds six bullets per unit of a, so a = 2 gives 12 bullets spaced 30 degrees
        // apart around the current heading.
        num = (int)a * 6;
        switch ((int)a) {
            case 1:
                for (int j = 0; j < num; j++) {
                    bullet = bulletPool.Spawn (bulletPool.prefabs [bulletName]);
                    bullet.position = (Vector2)shootPoint.position;
                    bullet.eulerAngles = tran.eulerAngles +  new Vector3(0, 0, 360.0f / num * j);
                    sb = bullet.GetComponent<SimpleBullet> ();
                    sb.speed = speed;
                    sb.damage = damage;
                    sb.hitId = 8;
                }
            break;
            case 2:
                for (int j = 0; j < num; j++) {
                    bullet = bulletPool.Spawn (bulletPool.prefabs [bulletName]);
                    bullet.position = (Vector2)shootPoint.position;
                    bullet.eulerAngles = tran.eulerAngles +  new Vector3(0, 0, 360.0f / num * j);
                    sb = bullet.GetComponent<SimpleBullet> ();
                    sb.speed = speed;
                    sb.damage = damage;
                    sb.hitId = 8;
                }
                break;
            case 3:
                // Case 3 uses the fixed "Poison" prefab rather than bulletName, and orients it by
                // the shoot point.
                bullet = bulletPool.Spawn (bulletPool.prefabs ["Poison"]);
                bullet.position = (Vector2)shootPoint.position;
                bullet.eulerAngles = shootPoint.eulerAngles;
                sm = bullet.GetComponent<SimpleMine> ();
                // Mine damage grows with the square of damage: damage 2 gives 2 * 3 = 6.
                sm.damage = damage * (1 + damage);
                sm.duration = 3;
                // Init runs after damage and duration are set, so it sees these values.
                sm.Init();
            break;
        }
    }
}
