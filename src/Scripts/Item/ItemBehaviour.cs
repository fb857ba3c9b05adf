/*
 * Moves a dropped item in three phases: a fast random launch that bounces off the edges of rect, a
 * slow drift that also bounces, and a homing phase once the player is within 48 units. Pickup
 * scripts read state and ignore the item while it is Born.
 */
using UnityEngine;

public class ItemBehaviour : MonoBehaviour 
{
	public enum State
	{
		Born,
		Move,
		Trace,
	}
	
	public float speed;
	public Rect rect;
	public State state;
	
	Transform tran;
	Transform target;
	
	float angle;
	float deltaBornTime;
	Vector3 movement;
	float radius = 48f;
	public float traceSpeed = 108f;
	public float moveSpeed = 4f;
	
	int flipX = 1, flipY = 1;
	
	void Start()
	{
		GameControl.instance.onPlayerChange += OnPlayerChange;
	}
	
	void OnPlayerChange(int data)
	{
		target = GameControl.instance.player.transform;
	}
	
	void OnSpawned()
	{
		state = State.Born;
		
		tran = transform;
		target = GameControl.instance.player.transform;
		
		// Random.Range with integers excludes the maximum, so speed is either 48 or 54.
		speed = Random.Range(8,10)*6;
		// Three of seven outcomes (0 to 2) launch upward within 45 degrees of straight up; the
		// rest launch between 120 and 239 degrees, pointing downward.
		bool upward = Random.Range(0,7) < 3;
		angle = upward ? Random.Range(-45,45) : Random.Range(120,240);
		angle = UnityEngine.Mathf.Deg2Rad*angle;
		// Sin for x and cos for y measure the angle clockwise from +y, so 0 is straight up and 180
		// straight down.
		movement = new Vector3( UnityEngine.Mathf.Sin(angle), UnityEngine.Mathf.Cos(angle) )*speed;
		
		
		deltaBornTime = 0;
	}
	
	void Update()
	{
		switch ( state ) 
		{
			case State.Born:
			{
				deltaBornTime += Time.deltaTime;
				// The comparisons are strict, so a position exactly on the edge of rect counts as
				// outside and triggers the bounce.
				if (tran.position.x > rect.xMin && tran.position.x < rect.xMax
				 && tran.position.y > rect.yMin && tran.position.y < rect.yMax)
				{
					tran.position += movement*Time.deltaTime;
				}
				else
				{
					// Only the component that crossed a border is turned back inward, keeping the
					// speed; it is re-applied on every frame spent outside, so the item cannot
					// flip back out.
					float tx = movement.x;
					float ty = movement.y;
					if (tran.position.x < rect.xMin)
					{
						tx = UnityEngine.Mathf.Abs(movement.x);
					}
					else if (tran.position.x > rect.xMax)
					{
						tx = -UnityEngine.Mathf.Abs(movement.x);
					}
					if (tran.position.y < rect.yMin)
					{
						ty = UnityEngine.Mathf.Abs(movement.y);
					}
					else if (tran.position.y > rect.yMax)
					{
						ty = -UnityEngine.Mathf.Abs(movement.y);
					}
					movement = new Vector3(tx,ty);
					tran.position += movement*Time.deltaTime;
				}
				if (deltaBornTime > 0.5f)
				{
					state = State.Move;
					// Rescales the velocity to length moveSpeed: at speed 54 and moveSpeed 4 the
					// vector is multiplied by 4/54.
					movement *= moveSpeed/speed;
				}
				break;
			}
			case State.Move:
			{
				if (Vector2.Distance(tran.position,target.position) < radius)
				{
					// Trace is never left, so the item homes in at traceSpeed until a pickup
					// script despawns it.
					state = State.Trace;
				}
				else
				{
					if (tran.position.x > rect.xMin && tran.position.x < rect.xMax
					 && tran.position.y > rect.yMin && tran.position.y < rect.yMax)
					{
						tran.position += movement*Time.deltaTime;
					}
					else
					{
						float tx = movement.x;
						float ty = movement.y;
						if (tran.position.x < rect.xMin)
						{
							tx = UnityEngine.Mathf.Abs(movement.x);
						}
						else if (tran.position.x > rect.xMax)
						{
							tx = -UnityEngine.Mathf.Abs(movement.x);
						}
						if (tran.position.y < rect.yMin)
						{
							ty = UnityEngine.Mathf.Abs(movement.y);
						}
						else if (tran.position.y > rect.yMax)
						{
							ty = -UnityEngine.Mathf.Abs(movement.y);
						}
						movement = new Vector3(tx,ty);
						tran.position += movement*Time.deltaTime;
					}
				}
					
				break;
			}
			case State.Trace:
			{
				tran.position = Vector2.MoveTowards(tran.position,target.position, Time.deltaTime*traceSpeed);
				break;
			}
		}
	}
}
