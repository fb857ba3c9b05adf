/*
 * Scales a pooled star burst. Init multiplies the circle collider radius and the particle start
 * speed and size by scale. The particles start at the end of the frame after spawning and stop on
 * despawn.
 */
using UnityEngine;
using System.Collections;

public class ReSizeStar : MonoBehaviour
{
    public SimpleStar star;
    public ParticleSystem ps;
    public float normalSpeed;
    public float normalSize;
    public float colliderRadius;
    public float scale;
    IEnumerator OnSpawned()
    {
        yield return new WaitForEndOfFrame();
        ps.Play();
    }

    public void Init()
    {
        (collider2D as CircleCollider2D).radius = colliderRadius * scale;
        ps.startSpeed = normalSpeed * scale;
        ps.startSize = normalSize * scale;
    }

    void OnDespawned()
    {
        ps.Stop();
    }
}
