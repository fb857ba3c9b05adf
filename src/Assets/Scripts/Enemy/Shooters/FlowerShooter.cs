/*
 * Fires one bullet per call from a random spot around the shooter and reschedules itself with
 * Invoke every b seconds. The bullet sprite is picked from the power level.
 */
using UnityEngine;
public class FlowerShooter : SimpleShooter {
    private static string[] bulletSprite = new string[]{
        "flowerWingBullet-1",
        "flowerWingBullet-1",
        "flowerWingBullet-1",
        "flowerWingBullet-2",
        "flowerWingBullet-1",
        "flowerWingBullet-3",
        "flowerWingBullet-2",
        "flowerWingBullet-3",
        "flowerWingBullet-2",
        "flowerWingBullet-3"
    };
    private int level;
    int which;

    protected override void InitPara() {
        base.InitPara();
        // Without a GameControl instance the level defaults to 3.
        level = GameControl.instance ? GameControl.instance.powerLevel : 3;
    }

    protected override void Shoot() {
        // The integer Random.Range excludes its upper bound, so which is 1 or 2.
        which = Random.Range(1, 3);
        Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        bullet.position = tran.position + new Vector3(Random.Range(-4.0f, 4.0f), Random.Range(-4.0f, 4.0f));
        bullet.eulerAngles = tran.eulerAngles;
        bullet.localScale = new Vector3(scale, scale, 1);
        SimpleBullet sb = bullet.GetComponent<SimpleBullet>();
        sb.damage = damage;
        sb.speed = speed;
        sb.countHit = countHit;
        sb.hitFXName = hitFXName;
        if (bulletId == 14) {
            sb.sprite.SetSprite("flowerAssistantPB-1");
        } else {
            // The index is level*2 - which. Level 3 picks entry 5 or 4, and levels 1 to 5 keep the
            // index inside the ten-entry table.
            sb.sprite.SetSprite(bulletSprite[level*2 - which]);
        }
        Invoke("Shoot", b);
    }
}
