/*
 * A star shot whose fx child slides from local (-50, 75) to the origin at 320 units per second. It
 * then spawns the HITName burst from "Bullets" here, gives it damage (0 when noDamage) and scale,
 * and despawns 0.2 seconds later. Update disables itself after the burst, so only one burst spawns
 * per spawn; OnSpawned re-enables it. Init scales and starts the particles.
 */
using UnityEngine;
using PathologicalGames;

public class StarBullet : MonoBehaviour
{
    public Transform fx;
    public ParticleSystem ps;
    public float normalSpeed;
    public float normalSize;
    public string HITName;
    public float damage;
    public float scale;
    public bool noDamage;

    float speed = 320;

    void OnSpawned()
    {
        enabled = true;
        fx.localPosition = new Vector3(-50f, 75f);
    }

    public void Init()
    {
        ps.startSpeed = normalSpeed * scale;
        ps.startSize = normalSize * scale;
        ps.Play();
    }

    void OnDespawned()
    {
        noDamage = false;
        ps.Stop();
    }

    void Update()
    {
        if (fx.localPosition != Vector3.zero)
        {
            // The start point is about 90 units from the origin, so at 320 per second the slide
            // takes about 0.28 seconds; MoveTowards lands exactly on zero.
            fx.localPosition = Vector2.MoveTowards(fx.localPosition, Vector2.zero, speed * Time.deltaTime);
        }
        else
        {
            Transform hit = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs[HITName]);
            hit.position = transform.position;

            ReSizeStar hitStar = hit.GetComponent<ReSizeStar>();
            hitStar.star.damage = noDamage ? 0f : damage;
            hitStar.scale = scale;
            hitStar.Init();
            Invoke("Disappear", 0.2f);
            enabled = false;
        }
    }

    void Disappear()
    {
        CancelInvoke("Disappear");
        PoolManager.Pools["Bullets"].Despawn(transform);
    }
}
