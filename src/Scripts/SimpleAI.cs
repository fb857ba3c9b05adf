/*
 * Drives a group of pooled enemy planes. Init copies movement settings from moveType when
 * stageData is set, turns the number after the dash in mode into subType, and sets state to 1. The
 * controller tracks its planes in planes. OnPlaneDead drops a plane from that list and despawns
 * this controller from the "Planes" pool once the list is empty, unless AIDead has already run.
 * AIDead stops tweens, despawns every plane that is still spawned and notifies its Enemy. SetState
 * remembers the previous state so that ResetState can restore it.
 */
using UnityEngine;
using System.Collections.Generic;


public class SimpleAI : MonoBehaviour
{
    public List<Transform> planes = new List<Transform>();
    public StageData stageData;
    public MoveType moveType;
    public string p1;
    public string p2;
    public string p3;
    public string position;
    public float speed = 18;
    public string mode = "1-1";
    public bool canDrop = false;

    protected int subType;
    private int _state;

    protected int state { get { return _state; } set { _state = value; } }

    protected Transform tran;

    protected PathologicalGames.SpawnPool pool { get { return PathologicalGames.PoolManager.Pools["Planes"]; } }

    protected float deltaTime;
    protected float coefficient = 1;
    public float valueZ;

    private int lastState;
    protected bool isDead;

    public delegate void AIEvent();
    public event AIEvent onDead;

    void Awake()
    {
        tran = transform;
    }

    protected string GetPlane()
    {
        return "Enemy" + stageData.appearance;
    }

    protected Vector3 StringToPos(string input)
    {
        string[] arr = input.Split(',');
        // Maps normalized "x,y" text to world space. x from 0 to 1 becomes -32 to 32, and y from 0
        // to 1 becomes 58 down to -6, so "0.5,0.25" gives (0, 42, valueZ). Parsing uses the
        // current culture and throws on input with fewer than two parts.
        return new Vector3(-32 + 64 * float.Parse(arr[0]), 58 - 64 * float.Parse(arr[1]), valueZ);
    }
    public virtual void Init()
    {
        isDead = false;
        if (stageData != null)
        {
            speed = moveType.speed;
            p1 = moveType.p1;
            p2 = moveType.p2;
            p3 = moveType.p3;
            mode = moveType.mode;
            position = moveType.position;
            if (stageData.attackType > 20000)
            {
                valueZ = 0;
            }
        }
        // For mode "1-3" subType becomes 3; a mode without a dash throws here.
        subType = int.Parse(mode.Split('-')[1]);
        state = 1;
    }

    public virtual void OnPlaneDead(Transform plane)
    {
        if (planes.Contains(plane))
        {
            iTween.Stop(plane.gameObject);
            planes.Remove(plane);
            // The isDead test stops the controller from despawning itself here once AIDead has
            // run.
            if (planes.Count <= 0 && pool.IsSpawned(tran) && !isDead)
            {
                iTween.Stop(gameObject);
                pool.Despawn(tran);
            }
        }
    }

    public virtual void AIDead()
    {
        isDead = true;
        iTween.Stop(gameObject);
        // Iterates from the end, so the loop stays valid if planes shrinks while it runs.
        for (int i = planes.Count - 1; i >= 0; i--)
        {
            if (pool.IsSpawned(planes[i]))
            {
                pool.Despawn(planes[i]);
                planes[i].GetComponent<Enemy>().OnPlaneDead();
            }
        }
    }

    void OnDespawned()
    {
        iTween.Stop(gameObject);
    }

    void OnAIDead()
    {
        if (onDead != null)
        {
            onDead();
        }
    }

    public virtual void SetState(int state)
    {
        // Only one previous state is kept, so two SetState calls in a row lose the earlier one.
        lastState = this.state;
        this.state = state;
    }

    public virtual void ResetState()
    {
        state = lastState;
    }
}
