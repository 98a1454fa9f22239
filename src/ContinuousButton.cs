/*
 * Turns a press-and-hold on a UI element into a repeating action. Pointer down arms a timer and
 * plays a button sound, Update advances the timer every frame, and pointer up, OnDisable or
 * RemoveListener disarms it. Only one callback is held, so AddListener replaces rather than adds.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Repeats a callback while the pointer is held: the first call comes on the first frame after the
/// press, then one per interval until release.
/// </summary>
public class ContinuousButton : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField]
	private bool m_Interactable = true;

	private Action onPressTrigger;

	private float intervalTime = 1f;

	private bool responsive;

	private float timer;

	public bool interactable
	{
		get
		{
			return this.m_Interactable;
		}
		set
		{
			this.m_Interactable = value;
		}
	}

	public ContinuousButton AddListener(Action _callBack)
	{
		this.onPressTrigger = _callBack;
		return this;
	}

	public void RemoveListener()
	{
		this.onPressTrigger = null;
		this.timer = 0f;
		this.responsive = false;
	}

	public ContinuousButton SetInterval(float _interval)
	{
		this.intervalTime = Mathf.Clamp(_interval, 0f, float.MaxValue);
		return this;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (this.interactable)
		{
			// Starting the timer at the full interval makes the very next Update cross the
			// threshold, which produces the immediate first call.
			this.timer = this.intervalTime;
			this.responsive = true;
			FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_generic", Vector3.zero);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Checking responsive as well lets a release still stop the repeating when interactable
		// was turned off during the hold.
		if (this.interactable || this.responsive)
		{
			this.timer = 0f;
			this.responsive = false;
		}
	}

	private void OnDisable()
	{
		this.timer = 0f;
		this.responsive = false;
	}

	private void Update()
	{
		if (this.responsive)
		{
			this.WatchAndTrigger();
		}
	}

	private void WatchAndTrigger()
	{
		this.timer += Time.deltaTime;
		if (this.timer > this.intervalTime)
		{
			this.timer = 0f;
			if (this.onPressTrigger != null)
			{
				this.onPressTrigger();
			}
		}
	}
}
