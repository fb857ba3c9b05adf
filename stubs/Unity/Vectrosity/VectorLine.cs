// Stand-in for Vectrosity's lines and points: keeps the points, colour, width and state; nothing is drawn.
// (The scripts name these classes without `using Vectrosity;`, so they live in the global namespace.)
using UnityEngine;

public class VectorLine
{
	static Camera camera3D;

	public string name;
	public Vector2[] points2;
	public Vector3[] points3;
	public Material material;
	public float width;
	public Color color = Color.white;
	public bool active = true;
	public int layer;

	public VectorLine(string name, Vector2[] points, Material material, float width) { this.name = name; points2 = points; this.material = material; this.width = width; }

	public VectorLine(string name, Vector3[] points, Material material, float width) { this.name = name; points3 = points; this.material = material; this.width = width; }

	public static void SetCamera3D(Camera camera) { camera3D = camera; }

	public void Resize(Vector2[] points) { points2 = points; }

	public void SetColor(Color color) { this.color = color; }

	public void Draw() { }

	public void Draw3DAuto() { }
}

public class VectorPoints : VectorLine
{
	public VectorPoints(string name, Vector2[] points, Material material, float width) : base(name, points, material, width) { }
}
