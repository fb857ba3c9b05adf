/*
 * An NGUI drag item that returns to its start position on release. When dropped on a container, it
 * is reparented there and reports a slot from 1 to 4, taken from the container's name, to
 * ReadyController.Daoju. Clones made by cloneOnDrag are destroyed on release.
 */
using UnityEngine;

public class CustomDragItem : UIDragDropItem
{
	private Vector3 srcPos;

	void Awake()
	{
		// Captured once, so every release returns to the position the item had at Awake.
		srcPos = this.transform.localPosition;
	}

	/// <summary>
	/// Called when the item is let go.
	/// </summary>

	protected override void OnDragDropRelease (GameObject surface)
	{
		mTrans.localPosition=srcPos;

		// FindChild returns null when there is no child named "Sprite", and then this line throws.
		mTrans.FindChild("Sprite").GetComponent<UISprite>().depth=7;

		Debug.Log("OnDragDropRelease:"+(surface ? surface.name : "null")+","+NGUITools.FindInParents<UIDragDropContainer>(surface));
		if (!cloneOnDrag)
		{
			// Resetting the touch id ends this drag, so the item can be picked up again.
			mTouchID = int.MinValue;

			// Re-enable the collider
			if (mButton != null) mButton.isEnabled = true;
			else if (mCollider != null) mCollider.enabled = true;

			// Is there a droppable container?
			UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

			if (container != null)
			{
				mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
				
				Vector3 pos = mTrans.localPosition;
				pos.z = 0f;
				mTrans.localPosition = pos;
				Debug.Log("container:"+container.name);
				// The digits are tested in order 1 to 4, so a name holding none gives slot 0, and
				// "Slot12" gives 1.
				int slot=0;
				if(container.name.Contains("1"))
				{
					slot=1;
				}
				else if(container.name.Contains("2"))
				{
					slot=2;
				}
				else if(container.name.Contains("3"))
				{
					slot=3;
				}
				else if(container.name.Contains("4"))
				{
					slot=4;
				}
				ReadyController.Instance.Daoju(slot);
			}
			else
			{
				Debug.Log("container--null");
				// No valid container under the mouse -- revert the item's parent
				mTrans.parent = mParent;
			}

			// Records the resulting parent and its grid or table, so repositioning and the next
			// drag use the new location.
			mParent = mTrans.parent;
			mGrid = NGUITools.FindInParents<UIGrid>(mParent);
			mTable = NGUITools.FindInParents<UITable>(mParent);

			if (mDragScrollView != null)
				mDragScrollView.enabled = true;

			// Mark the parent as changed so it gets saved
			
			NGUITools.MarkParentAsChanged(gameObject);
			if (mTable != null)
				mTable.repositionNow = true;
			
			if (mGrid != null)
				mGrid.repositionNow = true;
		}
		else
		{
			NGUITools.Destroy(gameObject);
		}
	}
}
