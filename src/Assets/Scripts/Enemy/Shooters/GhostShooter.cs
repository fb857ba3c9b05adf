/*
 * Fires single bullets on an Invoke loop every b seconds, turning the shooter by a random angle
 * for each shot and restoring it afterwards. When the genius value read in InitPara is above zero,
 * each shot draws chance. That roll can switch the shot to superBullet or fire it with zero
 * rotation.
 */
using UnityEngine;
public class GhostShooter : SimpleShooter {
    string normalBullet;
    public string superBullet;
    float chance;
    int genius;
    Vector3 cachedAngles;

    private string[] bulletNames = new string[] {
        "GhostBullet1",
        "GhostBullet2",
        "GhostBullet3"
    };
    protected override void InitPara() {
        base.InitPara();
        genius = PlayerData.Instance.GetUseGenius(2);
        int level = GameControl.instance ? GameControl.instance.powerLevel : 3;
        // Levels 1 to 3 select one of the three names; without GameControl the level defaults to
        // 3.
        normalBullet = bulletNames[level-1];
        bulletName = normalBullet;
        cachedAngles = tran.eulerAngles;
    }

    protected override void Shoot() {
        if (genius > 0) {
            chance = Random.Range(0f, 1f);
            // About one shot in twenty uses superBullet.
            bulletName = chance < 0.05f ? superBullet : normalBullet;
        }
        tran.eulerAngles = cachedAngles + new Vector3(0, 0, Random.Range(-10, 10));
        Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        bullet.position = tran.position;
        // When genius is 0, chance stays 0 and the test 0 < 0 fails, so bullets keep the swung
        // heading. Genius 3 gives a 2.1% chance of zero rotation.
        bullet.eulerAngles = (chance < genius * 0.007f) ? Vector3.zero : tran.eulerAngles;
        bullet.localScale = new Vector3(scale, scale, 1);
        SimpleBullet sb = bullet.GetComponent<SimpleBullet>();
        sb.damage = damage;
        sb.speed = speed;
        sb.countHit = countHit;
        sb.hitFXName = hitFXName;
        Invoke("Shoot", b);
        tran.eulerAngles = cachedAngles;
    }
}
