/*
 * Fires a formation a times, with the pattern picked by c (1 or 2). All bullets of a formation
 * spawn at once in a row across the muzzle. Each bullet's start delay grows with its line index,
 * so the row unfolds into the shape as earlier lines fly ahead. The pause between formations lasts
 * until the last line launches, plus interval.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
public class ShapeShooter : SimpleShooter
{
    Transform bullet;
    SimpleBullet sb;
    /// <summary>
    /// One bullet of a shape. x is its sideways offset from the muzzle, and line is its row, which
    /// sets its launch delay.
    /// </summary>
    class ShapeData {
        public float x;
        public int line;

        public ShapeData(float x, int line) {
            this.x = x;
            this.line = line;
        }
    }

    ShapeData[] shape1 = new ShapeData[] {
        new ShapeData(0f, 0),
        new ShapeData(-1.7f, 1), new ShapeData(1.7f, 1),
        new ShapeData(-3.4f, 2), new ShapeData(3.4f, 2),
        new ShapeData(-5.1f, 3), new ShapeData(5.1f, 3),
        new ShapeData(-3.4f, 4), new ShapeData(3.4f, 4),
        new ShapeData(-1.7f, 5), new ShapeData(1.7f, 5),
        new ShapeData(0f, 6),
    };

    ShapeData[] shape2 = new ShapeData[] {
        new ShapeData(0f, 0),
        new ShapeData(-1.2f, 1), new ShapeData(1.2f, 1),
        new ShapeData(-2.4f, 2), new ShapeData(2.4f, 2),
        new ShapeData(-3.6f, 3), new ShapeData(3.6f, 3),
    };

    /// <summary>
    /// Slope angle per shape in radians, indexed by c - 1: 45° for shape1 and 30° for shape2.
    /// </summary>
    float[] angles = new float[] {45 * Mathf.Deg2Rad, 30 * Mathf.Deg2Rad };

    List<ShapeData[]> shapes = new List<ShapeData[]>();

    protected override void Shoot()
    {
        if(mainPlane.backfire > 0)
        {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        base.InitPara();
        shapes.Clear();
        shapes.Add(shape1);
        shapes.Add(shape2);
    }

    IEnumerator ShootCoroutine()
    {
        ShapeData[] nowShape = shapes[(int)c - 1];
        float baseDelayTime = Mathf.Abs(nowShape[1].x) / Mathf.Tan(angles[(int)c - 1]) / speed;

        // Time until the last line launches, plus interval. Shape1's last line is 6, so the pause
        // is 6 × base + interval.
        float shapeDelayTime = baseDelayTime * nowShape[nowShape.Length - 1].line + interval;
        for (int i = 0; i < a; i++)
        {
            for (int j = 0; j < nowShape.Length; j++)
            {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                shootPoint.position = shootPoint.position.GetVector2();
                bullet.parent = shootPoint;
                // Each line gets a lower z, 0.1 per line, which gives each row its own depth.
                bullet.localPosition = new Vector3(nowShape[j].x, 0, -nowShape[j].line * 0.1f);
                bullet.eulerAngles = tran.eulerAngles;
                bullet.parent = bulletPool.transform;

                sb = bullet.GetComponent<SimpleBullet>();
                sb.speed = speed;
                sb.damage = damage;
                sb.hitId = 12;
                sb.delay = baseDelayTime * nowShape[j].line;
            }
            yield return new WaitForSeconds(shapeDelayTime);
        }

        OnShootFinished();

        yield return new WaitForSeconds(b);
        Shoot();
    }
}
