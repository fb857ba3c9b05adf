using UnityEngine;

/// <summary>
/// Knife plane: every swing its knife (a SimpleKnife hit box) strikes the enemy its LockTrigger
/// has locked, or the air ahead when nothing is locked.
/// </summary>
public class PlaneKnife : Player {
    private float[] damages = new float[]{0.3f, 0.36f, 0.42f};
    private float[] waitTimes = new float[]{0.5f, 0.45f, 0.4f};

    public SimpleKnife knife;
    public Transform locketTarget;

    private float damage;
    private float waitTime = 0.5f;
    private bool attacking = true;

    protected override void OnSpawned()
    {
        locketTarget = null;
        attacking = true;
        base.OnSpawned();
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        CancelInvoke("Attack");
        CancelInvoke("ReAttack");
        knife.gameObject.SetActive(false);
        locketTarget = null;
    }

    public override void Init() {
        base.Init();

        damage = damages[Player.level - 1] * atk_base;
        waitTime = waitTimes[Player.level - 1];
        CopilotData.SetTypeFactor(waitTime);

        if (attacking) {
            CancelInvoke("Attack");
            InvokeRepeating("Attack", waitTime, waitTime);
        }
    }

    void Attack () {
        if (rushing) {
            return;
        }

        if (!Player.autoShoot) {
            return;
        }

        if (locketTarget != null && !locketTarget.gameObject.activeInHierarchy) {
            locketTarget = null;
        }

        knife.damage = damage;
        knife.transform.position = locketTarget != null ? locketTarget.position : tran.position + new Vector3(0, 20);
        knife.gameObject.SetActive(false);
        knife.gameObject.SetActive(true);
        locketTarget = null;    // lock again before the next swing
    }

    // Player.autoShoot is shared by every plane, so the knife keeps its own switch
    public override void StopAttack (float duration) {
        attacking = false;
        CancelInvoke("Attack");
        CancelInvoke("ReAttack");
        if (duration > 0) {
            Invoke ("ReAttack", duration);
        }
    }

    public override void ReAttack () {
        attacking = true;
        CancelInvoke("Attack");
        InvokeRepeating("Attack", waitTime, waitTime);
    }
}
