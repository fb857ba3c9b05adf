/*
 * Translates the object along a fixed direction at speed once delay seconds have passed. Init
 * turns k degrees into that direction, measured from up: k 0 gives (0, 1) and k 90 gives (-1, 0).
 * A k of -1 disables movement.
 */
using UnityEngine;

public class MoveRing : MonoBehaviour
{
    public float delay;
    public float speed;
    public float k;
    float deltaTime = 0f;
    Transform tran;
    Vector3 dir;
    public void Init()
    {
        deltaTime = 0f;
        tran = transform;
        float radians = k * Mathf.Deg2Rad;
        dir = new Vector3(-Mathf.Sin(radians), Mathf.Cos(radians));
    }

    void Update()
    {
        if (k != -1)
        {
            deltaTime += Time.deltaTime;

            if (deltaTime > delay)
            {
                tran.Translate(dir * Time.deltaTime * speed);
            }
        }
    }
}
