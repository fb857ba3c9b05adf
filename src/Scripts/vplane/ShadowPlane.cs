/*
 * Base class for helper planes from the Planes pool. On spawn a plane appears at a random x below
 * the screen and goes back to the pool after duration. On despawn it cancels that timer and, if
 * the main plane still lists it, removes it and lowers the count for its type.
 */
using UnityEngine;
using PathologicalGames;

public class ShadowPlane : MonoBehaviour
{
	public PlaneShadow mainPlane;
	public int tpye;

    public float speed = 20;
    public float duration = 6f;

	protected Transform tran;

    protected SpawnPool pool
    {
        get { return PoolManager.Pools["Planes"]; }
    }

    private void Awake()
    {
        tran = transform;
    }

    protected virtual void OnSpawned()
    {
        tran.position = new Vector3(Random.Range(-30, 30), -60, 0);
        Invoke("Disappear", duration);
    }

    private void Disappear()
    {
        pool.Despawn(tran);
    }

    protected virtual void OnDespawned()
    {
        CancelInvoke("Disappear");
		if (mainPlane && mainPlane.shadowList.Contains (tran)) {
			mainPlane.shadowList.Remove (tran);
			// tpye is 1-based, so type 1 uses shadowCounts[0].
			mainPlane.shadowCounts [tpye-1] --;
		}
    }

}
