/*
 * Drives a pooled enemy that carries laser shooters through a timed sequence and then returns
 * itself and its shooters to the pools. Init spawns the shooters from the Shooters pool as
 * children, places the body and sets the first state. Update then advances a state number each
 * frame, using deltaTime as a clock that Init resets and that keeps counting across states.
 * Subtypes 3 to 5 fly down from above to a random point, hover while turning, and leave downward.
 * Subtypes 6 and 7 stay at a fixed corner, wait, turn and hold, and each path ends in AIDead.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hexagram : MonoBehaviour
{
	public AILaser ai;
	
	/// <summary>
	/// Current phase: 1 descend, 2 hover, 3 exit, 4 extra hover for subtype 5, and 5 to 7 the wait,
	/// turn and hold of subtypes 6 and 7.
	/// </summary>
	int state;
	Transform tran;
	/// <summary>
	/// Seconds since Init, not since the current state began, so every threshold in Update (6.5,
	/// 8.5, 3, 5, 6) is a total counted from Init.
	/// </summary>
	float deltaTime;
	float speed;
	
	PathologicalGames.SpawnPool shooterPool
	{
		get { return PathologicalGames.PoolManager.Pools["Shooters"]; }
	}
	
	Vector3 targetPosition;
	Vector3 angleSpeed;
	public float rotateAngle;
	
	/// <summary>
	/// For subtypes 6 and 7 this picks the entry in startPos, startAngles and ai.rotateAngles, so
	/// it must be 0 to 3.
	/// </summary>
	public int index;
	public int subType;
	
	/// <summary>
	/// Spawn corners for subtypes 6 and 7, paired by index with the starting rotations in
	/// startAngles.
	/// </summary>
	Vector3[] startPos = new Vector3[]{ new Vector3(-25,52), new Vector3(25,52), new Vector3(-25,-52), new Vector3(25,-52)};
	Vector3[] startAngles = new Vector3[]{ new Vector3(0,0,105), new Vector3(0,0,-105), new Vector3(0,0,75), new Vector3(0,0,-75)};
	
	void Awake()
	{
		tran = transform;
	}
	
	public void Init()
	{
		state = 1;
		switch (subType) 
		{
			case 3:
			{
				// Random.Range with integers excludes the upper bound, so the hover point has
				// whole-number coordinates from -21 to 20 and from -42 to 41.
				targetPosition = new Vector3(Random.Range(-21,21), Random.Range(-42, 42));
				int count = 6;
				speed = 84f;
				angleSpeed = new Vector3(0,0,-30);
				for (int i = 0; i < count; ++i ) 
				{
					// Six shooters spaced 60 degrees apart make a full ring around the body.
					float k = 60 * i;
					var shooter = shooterPool.Spawn(shooterPool.prefabs["LaserShooter3"]);
					shooter.parent = tran;
					shooter.localPosition = Vector3.zero;
					shooter.localEulerAngles = new Vector3(0,0,k);
					
					children.Add(shooter);
					
					LaserShooter3 sShooter = shooter.GetComponent<LaserShooter3>();
					SetShooter( sShooter, k );
				}
					
				// Starts straight above the hover point at y 61.2; at speed 84 a hover point at y
				// 0 is reached in about 0.73 s.
				tran.position = new Vector3(targetPosition.x,61.2f);
				tran.eulerAngles = new Vector3(0,0,Random.Range(0,60));
				
				break;
			}
			case 4:
			{
				angleSpeed = new Vector3(0,0,30);
				targetPosition = new Vector3(Random.Range(-21,21),Random.Range(-42, 42));
				int count = 3;
				speed = 84f;
					
				for (int i = 0; i < count; ++i ) 
				{
					// Three shooters at 0, 120 and 240 degrees.
					float k = 120 * i;
					var shooter = shooterPool.Spawn(shooterPool.prefabs["LaserShooter3"]);
					shooter.parent = tran;
					shooter.localPosition = Vector3.zero;
					shooter.localEulerAngles = new Vector3(0,0,k);
					
					children.Add(shooter);
					
					LaserShooter3 sShooter = shooter.GetComponent<LaserShooter3>();
					SetShooter( sShooter, k );
				}
					
				tran.position = new Vector3(targetPosition.x,61.2f);
				tran.eulerAngles = new Vector3(0,0,Random.Range(0,60));
				break; 
			}
			case 5:
			{
				angleSpeed = new Vector3(0,0,30);
				targetPosition = new Vector3(Random.Range(-18,18),Random.Range(-21, 21));
				int count = 6;
				speed = 84f;
				for (int i = 0; i < count; ++i ) 
				{
					float k = 60 * i;
					var shooter = shooterPool.Spawn(shooterPool.prefabs["LaserShooter3"]);
					shooter.parent = tran;
					shooter.localPosition = Vector3.zero;
					shooter.localEulerAngles = new Vector3(0,0,k);
					
					children.Add(shooter);
					
					LaserShooter3 sShooter = shooter.GetComponent<LaserShooter3>();
					// Even-numbered shooters start firing after 2 s and odd ones after 4.5 s, so
					// alternate rays appear in two waves.
					SetShooter( sShooter, k, i%2==0?2f:4.5f );
				}
					
				tran.position = new Vector3(targetPosition.x,61.2f);
				tran.eulerAngles = new Vector3(0,0,Random.Range(0,60));
				break; 
			}
			case 6: case 7:
			{
				var shooter = shooterPool.Spawn(shooterPool.prefabs["LaserShooter3"]);
				shooter.parent = tran;
				shooter.localPosition = Vector3.zero;
				shooter.localEulerAngles = Vector3.zero;
					
				children.Add(shooter);
				LaserShooter3 sShooter = shooter.GetComponent<LaserShooter3>();
				SetShooter( sShooter, 0 );
				
				// Corner subtypes skip the descent, and state 5 starts their fixed timeline in
				// Update.
				tran.position = startPos[index];
				tran.eulerAngles = startAngles[index];
				state = 5;
				// Halved because state 6 turns for two seconds (from 3 s to 5 s), so the total
				// turn equals ai.rotateAngles[index].
				angleSpeed = ai.rotateAngles[index]*0.5f;
				Debug.Log(angleSpeed);
				break;
			}
		}
		deltaTime = 0;
	}
	
	public List<Transform> children;
	
	void SetShooter(LaserShooter3 sShooter, float k)
	{
		SetShooter(sShooter,k,2f);
	}
	
	/// <summary>
	/// Gives each shooter the same base settings and twice the mode-2 attack as damage, adjusts
	/// them per subtype, then starts it after delay seconds.
	/// </summary>
	void SetShooter(LaserShooter3 sShooter, float k, float delay)
	{
		sShooter.o = 1f;
		sShooter.a = 1f;
		sShooter.b = 999;
		sShooter.c = 3;
		sShooter.k = k;
		sShooter.damage = GameControl.instance.loader.GetMode2Data().atk*2;
		switch (subType) 
		{
			case 2:
				sShooter.k += Random.Range(0,-90);
				break;
			case 4: case 5:
				sShooter.a = 1.5f;
				sShooter.c = 2;
				break;
			case 6:
				sShooter.a = 0.5f;
				break;
		}
		
		sShooter.interval = 0;
		sShooter.speed = 0;
		sShooter.StartShoot(delay);
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (state) 
		{
			case 1:
			{
				// Unity compares Vector3 values approximately, and MoveTowards lands exactly on
				// the target once within one step, so this branch ends when the point is reached.
				if (tran.position != targetPosition)
				{
					// The Vector2 result drops z; targets are built with z 0, so the comparison
					// above can still match.
					tran.position = Vector2.MoveTowards(tran.position,targetPosition, speed*Time.deltaTime);
				}
				else
				{
					state = 2;
				}
				tran.eulerAngles += angleSpeed*Time.deltaTime;
				deltaTime += Time.deltaTime;
				break;
			}
			case 2:
			{
				deltaTime += Time.deltaTime;
				// Counted from Init, so the hover lasts 6.5 s minus the time the descent took.
				if (deltaTime > 6.5f) 
				{
					if (subType == 5)
					{
						// Subtype 5 keeps hovering in state 4 until 8.5 s; the return skips this
						// frame's rotation.
						state = 4;
						return;
					}
					state = 3;
					// The exit point is straight below at y -60, and reaching it despawns the
					// enemy.
					targetPosition = new Vector3(targetPosition.x,-60f);
				}
				tran.eulerAngles += angleSpeed*Time.deltaTime;
				break;
			}
			case 3:
			{
				if (tran.position != targetPosition)
				{
					tran.position = Vector2.MoveTowards(tran.position,targetPosition, speed*Time.deltaTime);
				}
				else
				{
					AIDead();
				}
				tran.eulerAngles += angleSpeed*Time.deltaTime;
				break;
			}
			
			case 4:
			{
				deltaTime += Time.deltaTime;
				if (deltaTime > 8.5f) 
				{
					state = 3;
					targetPosition = new Vector3(targetPosition.x,-60f);
				}
				tran.eulerAngles += angleSpeed*Time.deltaTime;
				break;
			}
			case 5:
			{
				deltaTime += Time.deltaTime;
				// Timeline of states 5 to 7: hold still until 3 s, turn until 5 s, hold until 6 s,
				// then despawn.
				if (deltaTime > 3f)
				{
					state = 6;
				}
				break;
			}
			case 6:
			{
				deltaTime += Time.deltaTime;
				tran.eulerAngles += angleSpeed*Time.deltaTime;
				if (deltaTime > 5f)
				{
					state = 7;
				}
				break;
			}
			case 7:
			{
				deltaTime += Time.deltaTime;
				if (deltaTime > 6f) 
				{
					AIDead();
				}
				break;
			}
		}
	}
	/// <summary>
	/// Despawns the shooters in reverse order and empties the list before despawning the body, so a
	/// reused instance starts Init with no leftover children.
	/// </summary>
	public void AIDead()
	{
		for (int i = children.Count-1; i >= 0; --i) 
		{
			shooterPool.Despawn( children[i] );
		}
		children.Clear();
		shooterPool.Despawn( tran );
	}
}
