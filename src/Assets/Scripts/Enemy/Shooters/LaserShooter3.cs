/*
 * Runs the same tracking-laser cycle as LaserShooter2, with three differences. It pauses movement
 * through its own ai rather than mainPlane, it uses local angles, and Shoot has no backfire check.
 * InitPara does not call base.InitPara; it resets the stop flag, configures the laser and scales
 * speed to degrees per second.
 */
using UnityEngine;
using System.Collections;

public class LaserShooter3 : SimpleShooter {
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
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara() {
        cached = false;
        sLaser.damage = damage;
        sLaser.hitId = 6;
        laser.SetActive(false);
        line.SetActive(false);
        speed /= 60;
    }


    #region 停止自动移动

    bool cached;
    /// <summary>
    /// Each call cancels any pending resume and schedules a new one, so overlapping stops extend
    /// the pause. cached makes ai.SetState(0) run only once per pause.
    /// </summary>
    void StopMoving(float duration) {
        CancelInvoke("ContinuedMoving");
        if (!cached) {
            ai.SetState(0);
            cached = true;
        }
        Invoke("ContinuedMoving", duration);
    }

    /// <summary>
    /// Restores the ai state and clears cached, so the next StopMoving sets state 0 again.
    /// </summary>
    void ContinuedMoving() {
        ai.ResetState();
        cached = false;
    }

    #endregion


    IEnumerator ShootCoroutine() {
        // Without ai the stop step is skipped, but the laser cycle still runs.
        if (ai) {
            StopMoving(0.3f + a + c);
        }
        if (o == 0) {
            LookAtPlayer();
        } else {
            // Local angles make the downward aim and the -k offset relative to the parent.
            tran.localEulerAngles = new Vector3(0, 0, 180);
        }
        tran.localEulerAngles += new Vector3(0, 0, -k);
        sLaser.length = 10000;
        sLaser.AnimateOn(a);

        float deltaTime = 0;
        while (deltaTime < a) {
            Vector3 targetDir = (Vector2)(Player.current.transform.position - tran.position);
            float step = speed * Mathf.Deg2Rad * Time.deltaTime;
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
