/*
 * Fires a laser that tracks the player. The coroutine halts mainPlane for 0.3 + a + c seconds,
 * aims and offsets the heading by k. It then turns the shooter toward the player for a seconds and
 * holds still for c seconds. Finally it switches the laser off and, after 0.3 + b seconds, calls
 * OnShootFinished and Shoot to repeat.
 */
using UnityEngine;
using System.Collections;

public class LaserShooter2 : SimpleShooter {
    public GameObject line;
    public GameObject laser;
    SimpleLaser _sLaser;
    SimpleLaser sLaser {
        get {
            if (_sLaser == null) {
                _sLaser = laser.GetComponent<SimpleLaser>();
            }
            return _sLaser;
        }
    }
    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara() {
        base.InitPara();
        sLaser.damage = damage;
        sLaser.hitId = 6;
        laser.SetActive(false);
        line.SetActive(false);
        // The division comes after base.InitPara, so speed becomes the turn rate in degrees per
        // second used below; 600 becomes 10.
        speed /= 60;
    }

    IEnumerator ShootCoroutine() {
        mainPlane.StopMoving(0.3f + a + c);
        if (o == 0) {
            LookAtPlayer();
        } else {
            tran.eulerAngles = new Vector3(0, 0, 180);
        }
        tran.eulerAngles += new Vector3(0, 0, -k);
        sLaser.length = 10000;
        sLaser.AnimateOn(a);

        float deltaTime = 0;
        while (deltaTime < a) {
            // The Vector2 cast drops z so the turn stays in the plane.
            Vector3 targetDir = (Vector2)(Player.current.transform.position - tran.position);
            // Degrees per second times frame time, converted to radians because RotateTowards
            // limits the turn in radians.
            float step = speed * Mathf.Deg2Rad * Time.deltaTime;
            // A magnitude delta of zero keeps up at its current length.
            Vector3 newDir = Vector3.RotateTowards (tran.up, targetDir, step, 0f);
            tran.up = newDir;
            deltaTime += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(c);
        sLaser.AnimateOff();
        yield return new WaitForSeconds(0.3f + b);
        OnShootFinished();

        Shoot();
    }
}
