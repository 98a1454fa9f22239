/*
 * Marks a UI object as a drop slot: AcceptItem reparents a dragged item under it and raises
 * AcceptItemEvent with that item as the only argument. The GetDragItem overloads search its
 * children.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class DragItemContainer : MonoBehaviour
{
	public event DragItemContainer.AcceptItemHandler AcceptItemEvent;

	public bool AcceptOther = true;

	public void AcceptItem(DragItem _dragItem)
	{
		UGUITool.SetParentEx(base.transform, _dragItem.transform);
		if (this.AcceptItemEvent != null)
		{
			this.AcceptItemEvent(new object[]
			{
				_dragItem
			});
		}
	}

	public DragItem GetDragItem()
	{
		return base.transform.GetComponentInChildren<DragItem>();
	}

	public DragItem GetDragItem(int _childIndex)
	{
		DragItem[] dragItems = base.transform.GetComponentsInChildren<DragItem>();
		// An index past the end returns null.
		if (_childIndex < dragItems.Length)
		{
			return dragItems[_childIndex];
		}
		return null;
	}

	public delegate void AcceptItemHandler(params object[] _obj);
}
