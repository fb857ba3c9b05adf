/*
 * Lays a mines (Type3Bullet), one per frame, then despawns from the "Shooters" pool; when callBack
 * is set it delays MissileSpawner by lastY / 12 after random placement. With o = 1, RondomMine
 * places each spot at or above the previous one and sorts the mines into mineGroups. A spot near
 * an existing group joins that group only if it lines up horizontally with every member; otherwise
 * a new spot is drawn. Remove takes a mine out of its groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class TypeShooter3 : SimpleShooter
{
    public GameObject tips;

    private Transform bullet;
    private SimpleBullet sb;
    private Type3Bullet sm;
    

    List<List<Transform>> mineGroups = new List<List<Transform>>();
    float lastY = 58;
    int groupIndex = -1;

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        a = aType.a;
        o = aType.o;
        // b is scaled by 64 here, so an aType.b of 0.25 gives 16 units for every spacing check
        // below.
        b = aType.b * 64;
        c = aType.c;
        k = aType.k;

        speed = aType.s;
        mineGroups = new List<List<Transform>>();
        lastY = 58;
    }

    void RondomMine()
    {
        float newX = Random.Range(-32, 32);
        float newY = lastY;
        // c sets the upward step above lastY: up to 2b + 9.6, 1.5b or b; any other value gives no
        // step.
        switch ((int)c)
        {
            case 1:
                newY = Random.Range(0, 2 * b + 9.6f) + lastY;
                break;
            case 2:
                newY = Random.Range(0, 1.5f * b) + lastY;
                break;
            case 3:
                newY = Random.Range(0, b) + lastY;
                break;
        }
        Vector3 newPos = new Vector3(newX, newY);

        List<List<Transform>> overlap = new List<List<Transform>>();

        for (int i = 0; i < mineGroups.Count; i++)
        {
            float avY = 0;
            for (int j = 0; j < mineGroups[i].Count; j++)
            {
                avY += mineGroups[i][j].position.y;
            }
            avY /= (float)mineGroups[i].Count;
            // A group counts as nearby when newY is below its average height plus b + 9.6; a group
            // emptied by Remove averages 0/0, which is NaN, so the test fails and the group is
            // skipped.
            if (newY < avY + b + 16*0.6f)
            {
                overlap.Add(mineGroups[i]);
            }
        }

        

        // This is an index into overlap, not into mineGroups; it is mapped back when the spot is
        // accepted.
        groupIndex = GetOverlap(newPos, overlap);
        
        if (groupIndex == -1)
        {
            lastY = newY;
            tran.position = newPos;
        }
        else if (CanOverlap(newPos, overlap[groupIndex]))
        {
            lastY = newY;
            tran.position = newPos;
            // Converts the overlap index into the matching mineGroups index, which is used when
            // the mine is added.
            groupIndex = mineGroups.IndexOf(overlap[groupIndex]);
        }
        else
        {
            // A rejected spot triggers another random draw through recursion, with lastY
            // unchanged.
            RondomMine();
        }
    }

    int GetOverlap(Vector3 pos, List<List<Transform>> groups)
    {
        for (int i = 0; i < groups.Count; i++)
        {
            for (int j = 0; j < groups[i].Count; j++)
            {
                float distance = Vector2.Distance(groups[i][j].position, pos);
                // Returns the first group that has any member closer than 2b in the xy plane.
                if (distance < 2 * b)
                {//overlap
                    return i;
                }
            }
        }
        return -1;
    }

    bool CanOverlap(Vector3 pos, List<Transform> group)
    {
        for (int i = 0; i < group.Count; i++)
        {
            float dx = Mathf.Abs(group[i].position.x - pos.x);
            // A spot may join only if every member of the group is within b horizontally.
            if (dx > b)
            {
                return false;
            }
        }
        return true;
    }

    public void Remove(Transform mine)
    {
        for (int i = mineGroups.Count - 1; i >= 0; i--)
        {
            if (mineGroups[i].Contains(mine))
            {
                mineGroups[i].Remove(mine);
            }
        }
    }


    IEnumerator ShootCoroutine()
    {
        for (int i = 0; i < a; i++)
        {
            switch ((int)o)
            {
                case 0:
                    break;
                case 1:
                    //randomget
                    RondomMine();
                    break;
            }
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = tran.position;
            bullet.eulerAngles = tran.eulerAngles;
            // Only random placement records groups, and groupIndex from RondomMine chooses between
            // a new group and an existing one.
            if (o == 1)
            {
                if (groupIndex == -1)
                {
                    List<Transform> group = new List<Transform>();
                    group.Add(bullet);
                    mineGroups.Add(group);
                }
                else
                {
                    mineGroups[groupIndex].Add(bullet);
                }
            }
            
            sm = bullet.GetComponent<Type3Bullet>();
            sm.b = b;
            sm.i = this.i;
            sm.k = k;
            sm.s = speed;

            sb = sm.sb;
            sb.damage = damage;
            // The mine's bullet speed comes from mbg's GetSpeed, while s carries aType's speed.
            sb.speed = GameControl.instance.mbg.GetSpeed();
            sm.Init();
            // Waits one frame between mines instead of an interval.
            yield return new WaitForEndOfFrame();
        }
        if (callBack)
        {
            // The delay grows with the height of the last mine: lastY 118 gives about 9.8, and
            // placement that is not random gives 0.
            float delay = lastY / 12f;
            if (o != 1)
            {
                delay = 0;
            }
            MissileSpawner.Instance.SetDelay(delay);
        }
        PoolManager.Pools["Shooters"].Despawn(tran);
    }

}
