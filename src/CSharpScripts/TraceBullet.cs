/*
 * After spawning, waits one frame and then delayTrace seconds, plays a sound, sets its bullet's
 * speed and turns to face tracePos. The one-frame wait means delayTrace is read after fields set
 * right after Spawn.
 */
using UnityEngine;
using System.Collections;

public class TraceBullet : MonoBehaviour
{
    public SimpleBullet bullet;
    public PointShooter shooter;

    public float delayTrace;
    public Vector3 tracePos;
    public float speed;
    
    public int groupId;
    
    IEnumerator OnSpawned()
    {
        yield return null;
        Invoke("Trace", delayTrace);
    }

    void Trace()
    {
        MediaPlayer.PlayLongSound("指向");
        bullet.speed = speed;
        transform.up = (Vector2)(tracePos - transform.position);
    }
}
