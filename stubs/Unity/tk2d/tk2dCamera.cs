// Stand-in for 2D Toolkit's camera: its target resolution, zoom and viewport rect; nothing is drawn.
using UnityEngine;

public class tk2dCameraSettings
{
	public Rect rect = new Rect(0, 0, 1, 1);
}

public class tk2dCamera : MonoBehaviour
{
	public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();
	public float ZoomFactor = 1;

	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }
}
