/*
 * Deals damage to any Health whose collider enters its trigger, and hides its own GameObject
 * duration seconds after each enable.
 */
using UnityEngine;

/// <summary>
///SimpleKnife
/// </summary>
public class SimpleKnife : MonoBehaviour
{
	public float damage;
    public float duration;
    void OnTriggerEnter2D(Collider2D co)
	{
		Debug.Log("knife hit: " + co.name);
        Health hp = co.GetComponent<Health>();
		if (hp)
		{
			hp.GetDamage(damage);
		}
	}

    void OnEnable()
    {
        Invoke("Disappear", duration);
    }

    void Disappear()
    {
        gameObject.SetActive(false);
    }
}
