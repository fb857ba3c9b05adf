/*
 * Holds the GeniusPoint nodes of a talent tree in an inspector-assigned array.
 */
using UnityEngine;

public class GeniusTree : MonoBehaviour {

	public GeniusPoint[] allGenius;

}
