/*
 * An enemy projectile rotated to 180 - c degrees that shows its tips object for two seconds after
 * Init. When o equals 2 it also slides toward (player x, y) at 6 units per second during those
 * seconds. When its Health dies, k picks the outcome, and the projectile then returns to
 * "Bullets".
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Type1Bullet : MonoBehaviour
{
    public SimpleBullet sb;
    public Health hp;
    public GameObject tips;
    public float o;
    public float c;
    public float k;

    Transform tran;
    Transform fx;
    float y;
    void Awake()
    {
        tran = transform;
        hp.onDead += new Health.HPEvent(HandleonDead);
        // Computed once from the screen aspect: at 1080 by 1920, 32 × 1920 / 1080 + 6.4 gives
        // about 63.3.
        y = 32f * Screen.height / Screen.width + 6.4f;
    }

    public void Init()
    {
        tran.eulerAngles = new Vector3(0, 0, 180 - c);
        StartCoroutine(Trace());
    }

    IEnumerator Trace()
    {
        Transform player = Player.current.transform;
        float deltaTime = 0f;
        tips.SetActive(true);
        while (deltaTime < 2f)
        {
            deltaTime += Time.deltaTime;
            if (o == 2f)
            {
                Vector3 target = new Vector3(player.position.x, y);
                tran.position = Vector2.MoveTowards(tran.position, target, Time.deltaTime * 6f);
            }
            yield return null;
        }
        tips.SetActive(false);
        yield return null;
    }

    void HandleonDead(Health hp)
    {
        // k is truncated. 0 does nothing. 1 spawns StarFX1 and hurts the player within 9.6 units,
        // and 2 spawns StarFX2 with a 16-unit reach, both dealing sb.damage. Other values only
        // despawn.
        switch ((int)k)
        {
            case 0:
                break;
            case 1:
                fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["StarFX1"]);
                fx.position = tran.position;
                if (Vector2.Distance(Player.current.transform.position, tran.position) < 9.6f)
                {
                    Player.current.hp.GetDamage(sb.damage);
                }
                break;
            case 2:
                fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["StarFX2"]);
                fx.position = tran.position;
                if (Vector2.Distance(Player.current.transform.position, tran.position) < 16f)
                {
                    Player.current.hp.GetDamage(sb.damage);
                }
                break;
        }

        PoolManager.Pools["Bullets"].Despawn(tran);
    }
}
