using UnityEngine;

public class AutoShoot : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Starts firing as soon as the object starts; a SimpleShooter must be on the same object.
		GetComponent<SimpleShooter>().StartShoot();
	}
}
