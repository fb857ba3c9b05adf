/*
 * Runs the mode 3 pickup timer. From Start, it spawns a Mode3Item1 from the Items pool at a random
 * point within radius 30 of the origin every 15 to 19 whole seconds. SetCTCBossStae stops this
 * chain while the boss is alive and restarts it when it is not. instance points at the live
 * controller and is cleared on destroy.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class Mode3Controller : MonoBehaviour
{
    public static Mode3Controller instance;

    private SpawnPool itemPool { get { return PoolManager.Pools["Items"]; } }

    public bool CTCBossAlive;
    public List<Transform> mode3Items = new List<Transform>();

    void Start()
    {
        instance = this;
        Invoke("SpawnMode3Item", Random.Range(15, 20));
    }

    void OnDestroy()
    {
        instance = null;
    }

    void SpawnMode3Item()
    {
        Transform trans = itemPool.Spawn(itemPool.prefabs["Mode3Item1"]);
        trans.position = Random.insideUnitCircle * 30;
        Invoke("SpawnMode3Item", Random.Range(15, 20));
    }

    public void SetCTCBossStae(bool alive)
    {
        if (alive)
        {
            CancelInvoke("SpawnMode3Item");
            CTCBossAlive = true;
        }
        else
        {
            Invoke("SpawnMode3Item", Random.Range(15, 20));
            CTCBossAlive = false;
        }
    }
}
