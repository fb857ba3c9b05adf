/*
 * A meteorite whose rock is its sprite transform. Init attaches an optional FX from the "FX" pool,
 * where fxName is a 1-based index into fxNames and 0 means none. It copies speed, damage, a radius
 * picked by the 1-based type and a hitId of 25 + type into its SimpleBullet. The FX goes back to
 * the pool on despawn.
 */
using UnityEngine;
using PathologicalGames;

public class MeteoriteStar : Meteorite
{
    public override void Init()
    {
        rock = sprite.transform;
        rock.localEulerAngles = Vector3.zero;
        if (fxName != 0)
        {
            fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[fxNames[fxName - 1]]);
            fx.parent = transform;
            fx.localPosition = Vector3.zero;
            fx.localEulerAngles = Vector3.zero;
        }

        sb.speed = speed;
        sb.damage = damage;
        sb.radius = radius[type-1];
        sb.hitId = 25 + type;
    }

    protected override void OnDespawned()
    {
        if (fx)
        {
            PoolManager.Pools["FX"].Despawn(fx);
            fx = null;
        }
    }
}
