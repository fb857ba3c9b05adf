using UnityEngine;

/// <summary>
/// Scrolling background of the battle: the tiles slide down and wrap round,
/// carrying objCount of the decoration objs (the lunar surface's rocks) with them.
/// </summary>
public class MoveBackGround : MonoBehaviour {

	public Transform[] tiles = new Transform[0];	//background tiles laid end to end, bottom first
	public float tileHeight = 128f;
	public float baseSpeed = 40f;			//world units a second at speed 1

	public GameObject[] objs = new GameObject[0];	//decorations, shown by Reset
	public int objCount;

	private float speed = 0.25f;

	public void SetSpeed(float f)
	{
		speed = f;
	}

	// world speed of the ground, so mines can drift with it
	public float GetSpeed()
	{
		return baseSpeed * speed;
	}

	// lay the tiles again and scatter objCount decorations above the screen
	public void Reset()
	{
		for(int i = 0; i < tiles.Length; i++)
		{
			tiles[i].localPosition = new Vector3(0, i * tileHeight);
		}
		for(int i = 0; i < objCount && i < objs.Length; i++)
		{
			objs[i].SetActive(true);
			objs[i].transform.localPosition = new Vector3(Random.Range(-25f, 25f), 60f + i * tileHeight / 2);
		}
	}

	void Update()
	{
		Vector3 move = new Vector3(0, -GetSpeed() * Time.deltaTime);
		for(int i = 0; i < tiles.Length; i++)
		{
			tiles[i].localPosition += move;
			if(tiles[i].localPosition.y <= -tileHeight)
			{
				tiles[i].localPosition += new Vector3(0, tiles.Length * tileHeight);
			}
		}
		for(int i = 0; i < objs.Length; i++)
		{
			if(!objs[i].activeSelf) continue;
			Transform t = objs[i].transform;
			t.localPosition += move;
			if(t.localPosition.y < -tileHeight / 2)
			{
				t.localPosition = new Vector3(Random.Range(-25f, 25f), t.localPosition.y + tileHeight * 1.5f);
			}
		}
	}
}
