/*
 * Halves the alpha of every child particle system's start colour while the player's StatusEffects
 * reports invincible, and restores full alpha otherwise, keeping RGB.
 */
using UnityEngine;

public class ChangeParticleAlpha:MonoBehaviour
{
    ParticleSystem[] psGrounp;
    StatusEffects se;
    ParticleSystem ps;

    void OnSpawned()
    {
        // The lookups happen only in the Main level; elsewhere se stays unset and Update does
        // nothing.
        if(Application.loadedLevelName=="Main")
        {
            se = GameControl.instance.player.GetComponentInChildren<StatusEffects>();
            psGrounp = GetComponentsInChildren<ParticleSystem>();
        }
    }

    void Update()
    {
        if (se)
        {
            for (int i = 0; i < psGrounp.Length; i++)
            {
                ps = psGrounp[i];
                ps.startColor = se.invincible ? new Color(ps.startColor.r, ps.startColor.g, ps.startColor.b, 0.5f) : new Color(ps.startColor.r, ps.startColor.g, ps.startColor.b, 1);
            }
        }
    }
}
