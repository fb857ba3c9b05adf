/*
 * Empty component whose only effect is requiring a MeshFilter on its object.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
public class BakeMesh:MonoBehaviour
{
}
