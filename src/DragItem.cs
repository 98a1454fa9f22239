/*
 * Makes a UI image draggable between DragItemContainer slots. When a drag starts, the item
 * remembers its parent and position, moves to the root Canvas on top of its siblings, and stops
 * blocking raycasts so the drop target can be detected. When the drag ends, it either joins the
 * container under the pointer or goes back to where it was, then raises EndDragEvent.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DragItem : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	public event DragItem.ClickHandler ClickEvent;

	public event DragItem.DragHandler EndDragEvent;

	public bool NeedContainer;

	[NonSerialized]
	public DragItemContainer LastDragItemContainer;

	public Vector2 SizeOnDrag = new Vector2(100f, 100f);

	private Image image;

	private Transform parent;

	private Vector3 localPosition;

    public DragItemContainer Container
    {
        get
        {
            if (base.transform.parent != null)
            {
                return base.transform.parent.GetComponent<DragItemContainer>();
            }
            return null;
        }
    }

    protected virtual void Awake()
	{
		this.image = base.GetComponent<Image>();
		this.image.material = UGUITool.GUIGrayMaterialCopy();
	}

	public void SetIcon(string _key)
	{
		RefIcon.SetSprite(this.image, _key);
	}

	public void SetEnable(bool _enable)
	{
		if (_enable)
		{
			// The material's _Grayscale value greys the icon. Disabling the component stops the
			// EventSystem from sending it drag and click events.
			this.image.material.SetFloat("_Grayscale", 0f);
		}
		else
		{
			this.image.material.SetFloat("_Grayscale", 1f);
		}
		base.enabled = _enable;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		this.parent = base.transform.parent;
		if (this.parent != null)
		{
			this.localPosition = base.transform.localPosition;
		}
		else
		{
			this.localPosition = base.transform.position;
		}
		Canvas uiRoot = UGUITool.FindInParents<Canvas>(base.gameObject);
		if (uiRoot == null)
		{
			return;
		}
		RectTransform rect = (RectTransform)base.transform;
		rect.sizeDelta = this.SizeOnDrag;
		base.transform.SetParent(uiRoot.transform);
		base.transform.SetAsLastSibling();
		// Ignoring raycasts lets pointerEnter at drop time report the object under the dragged
		// item rather than the item itself.
		UGUITool.IgnoreRaycast(base.gameObject);
		UGUITool.SetDraggedPosition(base.gameObject, eventData, false);
		this.LastDragItemContainer = this.parent.GetComponent<DragItemContainer>();
	}

	public void OnDrag(PointerEventData data)
	{
		UGUITool.SetDraggedPosition(base.gameObject, data, false);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		DragItemContainer container = null;
		if (eventData.pointerEnter != null)
		{
			container = eventData.pointerEnter.GetComponent<DragItemContainer>();
			if (container == null)
			{
				// The parent is checked too, so dropping onto a child graphic of a slot still
				// finds the container.
				container = eventData.pointerEnter.transform.parent.GetComponent<DragItemContainer>();
			}
		}
		// With NeedContainer false, the item stays under the Canvas where it was dropped.
		if (this.NeedContainer)
		{
			if (container != null && container.AcceptOther)
			{
				container.AcceptItem(this);
			}
			else
			{
				UGUITool.SetParentEx(this.parent, base.transform, this.localPosition, Quaternion.identity, Vector3.one);
			}
		}
		UGUITool.AcceptRaycast(base.gameObject);
		// EndDragEvent fires for any container found, even one whose AcceptOther is false.
		if (this.EndDragEvent != null && container)
		{
			this.EndDragEvent(container);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (this.ClickEvent != null)
		{
			this.ClickEvent();
		}
	}

	public delegate void ClickHandler();

	public delegate void DragHandler(DragItemContainer _container);
}
