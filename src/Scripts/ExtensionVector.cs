using UnityEngine;

public static class ExtensionVector {

	// the point on the screen plane, z dropped
	public static Vector2 GetVector2(this Vector3 v){
		return new Vector2(v.x, v.y);
	}
}
