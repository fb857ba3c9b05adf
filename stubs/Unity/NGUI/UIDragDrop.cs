// Stand-in for NGUI's drag and drop (UIDragDropItem, UIDragDropContainer): an item follows the drag and is dropped on the container under it.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public bool cloneOnDrag;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIButton mButton;
	protected UIDragScrollView mDragScrollView;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected int mTouchID = int.MinValue;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	// The messages a touch sends while dragging this item.
	protected virtual void OnDragStart()
	{
		mTouchID = 0;
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (mTouchID != int.MinValue) mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	// Dropped on the container whose widget lies under the item, else back on the list it came from.
	protected virtual void OnDragEnd()
	{
		if (mTouchID == int.MinValue) return;
		GameObject surface = mParent != null ? mParent.gameObject : null;
		foreach (UIDragDropContainer c in Object.FindObjectsOfType<UIDragDropContainer>())
		{
			UIWidget w = c.GetComponent<UIWidget>();
			if (w == null || !c.gameObject.activeInHierarchy) continue;
			Vector3 p = c.transform.InverseTransformPoint(mTrans.position);
			if (Mathf.Abs(p.x) <= w.width * 0.5f && Mathf.Abs(p.y) <= w.height * 0.5f) { surface = c.gameObject; break; }
		}
		OnDragDropRelease(surface);
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mTouchID = int.MinValue;
		if (mButton != null) mButton.isEnabled = true;
		else if (mCollider != null) mCollider.enabled = true;
		if (mDragScrollView != null) mDragScrollView.enabled = true;
		UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		mTrans.parent = container == null ? mParent : (container.reparentTarget != null ? container.reparentTarget : container.transform);
		if (mGrid != null) mGrid.repositionNow = true;
		if (mTable != null) mTable.repositionNow = true;
	}
}

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget { get; set; }
}
