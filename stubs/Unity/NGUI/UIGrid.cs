// Stand-in for NGUI's layout parts (UIGrid, UITable): they place their active children in rows and columns.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	protected List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	// Horizontal: left to right, a new line below every maxPerLine items; Vertical: top to bottom, a new column to the right.
	public virtual void Reposition()
	{
		// Children are placed in hierarchy order; NGUI's grid can sort them first.
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int col = arrangement == Arrangement.Horizontal ? along : line;
			int row = arrangement == Arrangement.Horizontal ? line : along;
			float z = list[i].localPosition.z;
			list[i].localPosition = new Vector3(col * cellWidth, -row * cellHeight, z);
		}
	}
}

// Places active children in rows of `columns` (0: one row), each cell as big as the child's widget plus padding.
public class UITable : UIGrid
{
	public int columns;
	public Vector2 padding;

	public override void Reposition()
	{
		List<Transform> list = GetChildList();
		float x = 0f, y = 0f, rowHeight = 0f;
		for (int i = 0; i < list.Count; i++)
		{
			if (columns > 0 && i > 0 && i % columns == 0) { x = 0f; y -= rowHeight; rowHeight = 0f; }
			UIWidget w = list[i].GetComponent<UIWidget>();
			float width = (w != null ? w.width : 0f) + padding.x * 2f;
			float height = (w != null ? w.height : 0f) + padding.y * 2f;
			list[i].localPosition = new Vector3(x + padding.x, y - padding.y, list[i].localPosition.z);
			x += width;
			rowHeight = Mathf.Max(rowHeight, height);
		}
	}
}
