/*
 * Drives a sweeping laser. The coroutine halts mainPlane, aims, turns the laser on, waits a second
 * and rotates the shooter through c degrees over interval seconds. It then turns the laser off,
 * waits 0.3 + b seconds, calls OnShootFinished and restarts through Shoot.
 */
using UnityEngine;
using System.Collections;

public class LaserShooter : SimpleShooter {
    public GameObject line;
    public GameObject laser;
    SimpleLaser _sLaser;
    /// <summary>
    /// Looks up the SimpleLaser on laser once and reuses it after that.
    /// </summary>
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
        // This overrides the speed set by base.InitPara; the new value feeds AnimateOn and the
        // stop time below.
        speed = aType.s / 60.0f;
        sLaser.damage = damage;
        sLaser.hitId = 6;
        laser.SetActive(false);
        line.SetActive(false);
    }

    IEnumerator ShootCoroutine() {
        mainPlane.StopMoving(0.3f + speed + interval);
        if (o == 0) {
            LookAtPlayer();
        } else {
            tran.eulerAngles = new Vector3(0, 0, 180);
        }
        tran.eulerAngles += new Vector3(0, 0, -a);
        // This is the sweep rate in degrees per second: c = 90 over interval = 3 turns -30 degrees
        // each second, starting from the -a offset above.
        Vector3 angleSpeed = new Vector3(0, 0, -c / interval);

        // k == 0 gives length 10000; otherwise it is 600 per unit, so k = 2 gives 1200.
        sLaser.length = k == 0 ? 10000 : k * 600;
        sLaser.AnimateOn(speed);
        yield return new WaitForSeconds(1f);

        float deltaTime = 0;
        while (deltaTime < interval) {
            deltaTime += Time.deltaTime;
            tran.eulerAngles += Time.deltaTime * angleSpeed;
            yield return null;
        }
        sLaser.AnimateOff();
        yield return new WaitForSeconds(0.3f + b);
        OnShootFinished();

        Shoot();
    }
}
