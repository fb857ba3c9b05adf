/*
 * An NGUI tweener that animates the x and y of a camera's viewport rect and keeps its width and
 * height. It uses the tk2dCamera settings rect when the object has a tk2dCamera and the plain
 * Camera rect otherwise. UITweener drives OnUpdate, and Begin starts the tween from the current
 * origin.
 */
using UnityEngine;

/// <summary>
/// Tween the camera's rect position.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween CameraRect")]
public class TweenCameraRect : UITweener
{
	public Vector2 from;
	public Vector2 to;
	
	private Rect rect;
	private tk2dCamera mtk2dCamera;
	private Camera camera;
	
	/// <summary>
	/// Looks the component up once and caches it. The value property tests this to choose which
	/// rect to use.
	/// </summary>
	public tk2dCamera cachedtk2dCamera
	{
		get
		{
			if (mtk2dCamera == null) mtk2dCamera = GetComponent<tk2dCamera>();
			return mtk2dCamera;
		}
	}
	
	public Camera cachedCamera
	{
		get
		{
			if (camera == null) camera = GetComponent<Camera>();
			return camera;
		}
	}

	/// <summary>
	/// Tween's current value.
	/// </summary>
	
	public Vector2 value
	{
		get
		{
			if(cachedtk2dCamera)
				return new Vector2(cachedtk2dCamera.CameraSettings.rect.x,cachedtk2dCamera.CameraSettings.rect.y);
			else
				return new Vector2(cachedCamera.rect.x,cachedCamera.rect.y);
		}
		set
		{
			// Rect is a struct, so the whole rect is read, only x and y are replaced, and the rect
			// is written back.
			if(cachedtk2dCamera) {
				rect = cachedtk2dCamera.CameraSettings.rect;
				rect.x = value.x;
				rect.y = value.y;
				cachedtk2dCamera.CameraSettings.rect = rect;
			}else{
				rect = cachedCamera.rect;
				rect.x = value.x;
				rect.y = value.y;
				cachedCamera.rect = rect;
			}
		}
	}
	
	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { 
		// Linear blend: from (0,0) to (0.5,0) at factor 0.4 gives (0.2,0).
		value = from * (1f - factor) + to * factor; 
	}
	
	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	
	static public TweenCameraRect Begin (GameObject go, float duration, Vector3 pos) {
		
		TweenCameraRect comp = UITweener.Begin<TweenCameraRect>(go, duration);

		
		comp.from = comp.value;
		// Only x and y of pos are used; assigning to the Vector2 drops z.
		comp.to = pos;

		
		// A duration of zero or less jumps straight to the end and disables the tweener.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	[ContextMenu("Set 'From' to current value")]
	public override void SetStartToCurrentValue () { from = value;}

	[ContextMenu("Set 'To' to current value")]
	public override void SetEndToCurrentValue () { to = value; }

	[ContextMenu("Assume value of 'From'")]
	void SetCurrentValueToStart () { value = from; }

	[ContextMenu("Assume value of 'To'")]
	void SetCurrentValueToEnd () { value = to; }
}
