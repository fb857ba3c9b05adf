/*
 * Drops single bullets at random points inside rect with random speeds. It reschedules itself
 * through Invoke every b seconds, and b is 1/num, so num bullets fall per second.
 */
using UnityEngine;
using PathologicalGames;

public class BombShooter : SimpleShooter {

    private Transform bullet;
    public int num;
    public Rect rect;
    public float maxSpeed = 120;
    public float minSpeed = 60;
    public bool randomBullet;

	protected override void InitPara(){
		b = 1f/num;
	}
	
    protected override void Shoot()
    {
        bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        bullet.position = new Vector3(Random.Range(rect.xMin, rect.xMax), Random.Range(rect.yMin, rect.yMax));
        bullet.eulerAngles = tran.eulerAngles;
        SimpleBullet sb = bullet.GetComponent<SimpleBullet>();
        sb.damage = this.damage;
        sb.speed = Random.Range(minSpeed, maxSpeed);
        // The integer Random.Range excludes its upper bound, so random hit ids run from 22 to 25.
        sb.hitId = randomBullet ? Random.Range(22,26) : bulletId;

        Invoke("Shoot", b);
    }
}
