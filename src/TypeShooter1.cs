/*
 * Drops a series of a Type1Bullet hazards, one every interval seconds, then despawns from the
 * "Shooters" pool and clears MissileSpawner's delay when callBack is set. The value of o decides
 * each x position: free gaps found by GetX, the player's x, or a random band. GetX keeps each
 * chosen x in listX for 2.5 seconds so that later drops keep clear of recent ones. DelayRemove
 * forgets those positions oldest first, and despawning cancels removals that are still pending.
 * InitPara reads its values from aType without calling the base version.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using PathologicalGames;

public class TypeShooter1 : SimpleShooter
{
    public GameObject tips;

    private Transform bullet;
    private SimpleBullet sb;
    private Type1Bullet sm;



    bool ramdomPos;
    List<float> listX;
    List<float[]> edgeList;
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

        // The invariant culture makes "0.5" parse the same under any locale.
        interval = float.Parse(i, CultureInfo.InvariantCulture);
        speed = aType.s;
        // Random gap placement applies only when the shooter sits exactly at (-32, 58).
        ramdomPos = tran.position == new Vector3(-32, 58);

        // Spawn height is 32 times the height-to-width ratio of the screen plus 6.4; a 1080x1920
        // screen gives about 63.3.
        y = 32f * Screen.height / Screen.width + 6.4f;
        listX = new List<float>();
    }

    float GetX()
    {
        edgeList = new List<float[]>();
        for (int i = 0; i < listX.Count; i++)
        {
            // Each recent x blocks 4.8 units on both sides.
            edgeList.Add(new float[] {listX[i] - 3*1.6f, listX[i] + 3*1.6f});
        }
        // Fixed bands at both sides keep results inside -31 to 31.
        edgeList.Add(new float[] { -36, -31 });
        edgeList.Add(new float[] { 31, 36 });
        edgeList.Sort((left, right) => left[0].CompareTo(right[0]));
        // After sorting, overlapping bands merge, and scanning backward keeps RemoveAt from
        // disturbing indices not yet visited; for example, [-5,4.6] and [0,9.6] become [-5,9.6].
        for (int i = edgeList.Count - 1; i > 0; i--)
        {
            if (edgeList[i][0] <= edgeList[i - 1][1])
            {
                edgeList[i - 1][1] = edgeList[i][1];
                edgeList.RemoveAt(i);
            }
        }

        List<float[]> waysList = new List<float[]>();
        float total = 0;
        // The stretches between consecutive merged bands are the free gaps, and total is their
        // combined length.
        for (int i = 0; i < edgeList.Count - 1; i++)
        {
            float start = edgeList[i][1];
            float end = edgeList[i+1][0];
            waysList.Add(new float[] { start, end });
            total += end - start;
        }

        // Walking one uniform draw over total through the gaps picks a spot uniformly in free
        // space; with gaps of 10 and 20, a draw of 15 lands 5 units into the second gap.
        float rondomRes = Random.Range(0, total);
        for (int i = 0; i < waysList.Count; i++)
        {
            float len = waysList[i][1] - waysList[i][0];
            if (rondomRes > len)
            {
                rondomRes -= len;
            }
            else
            {
                float result = rondomRes + waysList[i][0];
                listX.Add(result);
                Invoke("DelayRemove", 2.5f);
                Debug.Log("GetPos" + listX.Count + " = " + result);
                return result;
            }
        }
        // This is reached when no gap holds the draw, for example when the bands cover everything;
        // it returns 0 and records nothing.
        Debug.Log("GetPos failed");
        return 0;
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        CancelInvoke("DelayRemove");
    }

    void DelayRemove()
    {
        if (listX.Count > 0)
        {
            listX.RemoveAt(0);
        }
    }

    IEnumerator ShootCoroutine()
    {
        Transform player = Player.current.transform;
        for (int i = 0; i < a; i++)
        {
            // o = 0 uses GetX only when ramdomPos is set, 1 and 2 follow the player's x, and 3
            // picks from a random band; any other value keeps the current position.
            switch ((int)o)
            {
                case 0:
                    if (ramdomPos)
                    {
                        tran.position = new Vector3(GetX(), y);
                    }
                    break;
                case 1:
                    tran.position = new Vector3(player.position.x, y);                        
                    break;
                case 2:
                    tran.position = new Vector3(player.position.x, y);
                    break;
                case 3:
                    // The int overload makes min a whole number from -32 to 21, and max can reach
                    // at most 31.6.
                    float min = Random.Range(-32, 22);
                    float max = min + 16 * 0.6f + Random.Range(0, 22 - min);
                    tran.position = new Vector3(Random.Range(min, max), y);
                    break;
            }
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = tran.position;
            bullet.eulerAngles = tran.eulerAngles;

            sm = bullet.GetComponent<Type1Bullet>();
            sm.o = o;
            sm.c = c;
            sm.k = k;
            // When b is 0 the collider is disabled; hit points are disDlv * 150 * b, so disDlv 2
            // and b 3 give 900.
            sm.collider2D.enabled = b != 0;

            sm.hp.maxCHP = GameControl.instance.loader.disDlv * 150 * b;
            sm.hp.FullHP();

            sb = sm.sb;
            sb.damage = damage;
            sb.speed = speed;
            sb.delay = 2;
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
