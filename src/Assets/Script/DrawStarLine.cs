/*
 * Draws one thin 3D line per child of allstars, from the child's local position vertically to y =
 * 0 at the same x and z, on the 3D layer, through the Camera component found on camera.
 */
using UnityEngine;

public class DrawStarLine : MonoBehaviour
{
    public Transform allstars;
    public Transform camera;
	// Use this for initialization
	void Start ()
    {
        points = new Vector3[allstars.childCount*2];
        starLine = new VectorLine("starLine", points, null, 1.0f);
        for (int i = 0; i < allstars.childCount; i++)
        {
            Vector3 v3 = allstars.GetChild(i).transform.localPosition;
            points[i * 2] = v3;
            points[i * 2 + 1] = new Vector3(v3.x, 0, v3.z);
        }
        starLine.layer = LayerMask.NameToLayer("3D");
        starLine.Draw3DAuto();
        VectorLine.SetCamera3D(camera.GetComponent<Camera>());
	}

    private Vector3[] points;

    private VectorLine starLine;
}
