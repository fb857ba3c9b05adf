/*
 * Spawns a series of a Type2Bullet objects, interval seconds apart, each with a target position,
 * then despawns from the "Shooters" pool and clears MissileSpawner's delay when callBack is set.
 * The value of o picks the placement: 0 keeps the current spot, 1 picks a random x at the spawn
 * height, and 2 picks a target and starts the bullet 12 units to its left at the spawn height.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using PathologicalGames;

public class TypeShooter2 : SimpleShooter
{
    public GameObject tips;

    private Transform bullet;
    private SimpleBullet sb;
    private Type2Bullet sm;



    bool ramdomPos;
    float y;

    

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        a = aType.a;
        o = aType.o;
        b = aType.b;
        c = aType.c;
        k = aType.k;

        interval = float.Parse(i, CultureInfo.InvariantCulture);
        speed = aType.s;
        ramdomPos = tran.position == new Vector3(-32, 58);

        y = 32f * Screen.height / Screen.width + 6.4f;
    }

     

    IEnumerator ShootCoroutine()
    {
        Transform player = Player.current.transform;
        // For o = 0 and 1, target stays at the origin.
        Vector3 target = new Vector3();
        for (int i = 0; i < a; i++)
        {
            switch ((int)o)
            {
                case 0:
                    break;
                case 1:
                    //randomget
                    tran.position = new Vector3(Random.Range(-32, 32), y);
                    break;
                case 2:
                    if (ramdomPos)
                    {
                        tran.position = new Vector3(Random.Range(-29, 29), Random.Range(-52, 52));
                    }
                    // Without random placement, the first position becomes the target for every
                    // bullet; with it, each bullet gets a new random target.
                    if (ramdomPos || i == 0)
                        target = tran.position;
                    tran.position = new Vector3(target.x - 12, y);
                    break;
            }
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = tran.position;
            bullet.eulerAngles = tran.eulerAngles;

            sm = bullet.GetComponent<Type2Bullet>();
            sm.o = o;
            sm.c = c;
            sm.k = k;
            sm.targetPos = target;

            sm.collider2D.enabled = b != 0;
            // Hit points scale as disDlv * 150 * b, and a b of 0 also disables the collider.
            sm.hp.maxCHP = GameControl.instance.loader.disDlv * 150 * b;
            sm.hp.FullHP();

            sb = sm.sb;
            sb.damage = damage;
            sb.speed = speed;
            sm.Init();
            yield return new WaitForSeconds(interval);
        }
        if (callBack)
        {
            MissileSpawner.Instance.SetDelay(0);
        }
        PoolManager.Pools["Shooters"].Despawn(tran);
    }
}
