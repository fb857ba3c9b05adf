/*
 * Lowers def by 10 for each Enemy-tagged collider with Health that enters the trigger.
 */
using UnityEngine;

public class KnifeRed : MonoBehaviour
{
	private Health hp;
	
	void OnTriggerEnter2D(Collider2D co)
	{
		if(co.tag == "Enemy")
		{
			hp = co.GetComponent<Health>();
			if(hp)
			{
				hp.def -= 10f;
			}
		}
	}
}
