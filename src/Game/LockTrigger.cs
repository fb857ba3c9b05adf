/*
 * Locks the main plane onto the first suitable object that stays in this trigger. While
 * locketTarget is empty, each stay callback offers the touching object, and objects named
 * Collider1 to Collider3 or on layer 9 or lower are rejected.
 */
using UnityEngine;
using PathologicalGames;

public class LockTrigger : MonoBehaviour
{
    public PlaneKnife mainPlane;

    void OnTriggerStay2D(Collider2D co)
    {
        if (mainPlane.locketTarget == null)
        {
            mainPlane.locketTarget = GetTarget(co.gameObject);
        }
    }

    Transform GetTarget(GameObject go)
    {
        if (go.name == "Collider1") { return null; }
        if (go.name == "Collider2") { return null; }
        if (go.name == "Collider3") { return null; }
        if (go.layer > 9)
        {
            return go.transform;
        }
        else
        {
            return null;
        }
    }
}
