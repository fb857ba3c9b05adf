/*
 * Chases the player at traceSpeed until it is within radius plus 0.5, then circles the player at
 * that radius with linear speed given by speed.
 */
using UnityEngine;

public class RotateItem : MonoBehaviour 
{
	public float speed;
	public float traceSpeed;
	public float radius;
	
	float nowAngle;
	
	Vector2 dis;
	
	public Transform target;

    Transform tran;
    void OnSpawned()
    {
        this.nowAngle = 0;
        tran = transform;
        target = GameControl.instance.player.transform;
        
    }
	
	void Update ()
	{
        if (Vector2.Distance(tran.position, target.position) > radius + 0.5f)
        {
            tran.position = Vector2.MoveTowards(tran.position, target.position, traceSpeed * Time.deltaTime);
            dis = tran.position - target.position;
            if (dis.y != 0 || dis.x != 0)
            {
                // Atan2(x, y) gives the angle from +y, matching the sin/cos placement below, so
                // the orbit begins where the chase ended; the guard keeps the last angle when both
                // offsets are zero.
                nowAngle = UnityEngine.Mathf.Atan2(dis.x, dis.y);
            }
        }
        else
        {
            // Dividing by radius turns linear speed into radians per second: speed 60 at radius 30
            // gives 2 rad/s.
            nowAngle += speed / radius * Time.deltaTime;
            this.tran.position = target.position + radius  * new Vector3(UnityEngine.Mathf.Sin(nowAngle), UnityEngine.Mathf.Cos(nowAngle));
        }

        
	}
}
