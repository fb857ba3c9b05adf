/*
 * While a layer-9 collider stays in the trigger, deals the enemy AI's stage attack to its Health
 * at most once per 0.1 seconds.
 */
using UnityEngine;

public class BossBodyHurt : MonoBehaviour
{
	public Enemy enemy;
	
	private Health hp;
	
	private float nextHurt;
	
	void OnTriggerStay2D(Collider2D co)
	{
		if(co.gameObject.layer == 9 && Time.timeSinceLevelLoad > nextHurt)
		{
			hp = co.GetComponent<Health>();
			if(hp && enemy.ai != null)
			{
				Debug.Log("Body hurt " + enemy.ai.stageData.atk);
				hp.GetDamage(enemy.ai.stageData.atk);
			}
			nextHurt = Time.timeSinceLevelLoad + 0.1f;
		}
	}
}
