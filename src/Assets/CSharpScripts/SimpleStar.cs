/*
 * A pooled burst that damages any Health entering its trigger, except objects tagged "Player". On
 * spawn its collider stays live for attackTime seconds, and the object returns to the "Bullets"
 * pool after duration seconds.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
///SimpleStar
/// </summary>
public class SimpleStar : MonoBehaviour
{
    public float damage;
    public float duration = 0.1f;
    public float attackTime = 0.1f;
	void OnTriggerEnter2D(Collider2D co)
	{
        if (co.tag == "Player")
            return;

        Health hp = co.GetComponent<Health>();
        if (hp)
        {
            hp.GetDamage(damage);
        }
	}

	void OnSpawned()
	{
		collider2D.enabled = true;
        Invoke("Disappear", duration);
        Invoke("DontAttack", attackTime);
	}

    void DontAttack()
    {
        collider2D.enabled = false;
    }

	void Disappear()
	{
		PoolManager.Pools["Bullets"].Despawn (transform);
	}
}
