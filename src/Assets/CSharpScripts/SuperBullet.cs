/*
 * A bullet that sets its damage from the current player's base attack, according to the hit layer,
 * before the normal hit handling.
 */
using UnityEngine;

public class SuperBullet : SimpleBullet
{
	protected override void OnHit(Collider2D hit)
	{
        // Layer 10 takes atk_base and layer 11 takes 90 times that; other layers keep the current
        // damage.
        switch (hit.gameObject.layer)
		{
                case 10:
                damage = Player.current.atk_base;
			    break;
            case 11:
                damage = Player.current.atk_base * 90;
			    break;
		}
		base.OnHit(hit);
	}
}
