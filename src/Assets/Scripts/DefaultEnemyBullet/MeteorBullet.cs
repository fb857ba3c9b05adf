/*
 * Pooled projectile that, once it has travelled distance units at its bullet's speed, turns to
 * angle and splits into four EnemyBullets on a diagonal line, then despawns. The new bullets carry
 * its speed, damage and hitId 31.
 */
using UnityEngine;
using PathologicalGames;

public class MeteorBullet : MonoBehaviour
{
	public float distance = 24f;

	public SimpleBullet sb;
	public Vector3 angle;

	private SimpleBullet sBullet;
	private Transform bullet;

	private Transform tran;

	private float nowDistance;
	
	private SpawnPool bulletPool
	{
		get
		{
			return PoolManager.Pools["Bullets"];
		}
	}
	
	void Start()
	{
		tran = transform;
	}
	
	void OnSpawned()
	{
		nowDistance = 0;
		sb.hitId = 31;
	}
	
	void Update () 
	{
		nowDistance += Time.deltaTime * sb.speed;
		if(nowDistance > distance)
		{
			tran.eulerAngles = angle;
			for(int i = 0; i < 4; ++i)
			{
				bullet = bulletPool.Spawn(bulletPool.prefabs["EnemyBullet"]);
				// Parenting first puts the offsets in the rotated frame: i = 0 to 3 gives -4.5,
				// -1.5, 1.5 and 4.5 along the diagonal chosen by the sign of angle.z.
				bullet.parent = tran;
				if(angle.z < 0)
				{
					bullet.localPosition = new Vector3(-1f, -1f) * (i * 3 - 4.5f);
				}
				else
				{
					bullet.localPosition = new Vector3(-1f, 1f) * (i * 3 - 4.5f);
				}
				bullet.localEulerAngles = Vector3.zero;
				sBullet = bullet.GetComponent<SimpleBullet>();
				sBullet.speed = sb.speed;
				sBullet.damage = sb.damage;
				bullet.parent = bulletPool.transform;
				sBullet.hitId = 31;
			}
			bulletPool.Despawn(tran);
		}
	}
}
