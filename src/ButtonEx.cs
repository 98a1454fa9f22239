/*
 * Extends Button with press-and-hold events polled each frame: onPressStart when a press begins,
 * onPress repeated while held, and onPressEnd on release or disable.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonEx : Button
{
	protected ButtonEx()
	{
		onPress = new ButtonClickedEvent();
		onPressStart = new ButtonClickedEvent();
		onPressEnd = new ButtonClickedEvent();
	}
	public ButtonClickedEvent onPress{get;set;}
	public ButtonClickedEvent onPressStart{get;set;}
	public ButtonClickedEvent onPressEnd{get;set;}
	
	/// <summary>
	/// Seconds a press must last before the first onPress fires.
	/// </summary>
	private float timeStartOnPressEvent = 0.2f;
	private float intervalOnPressEvent;

	float lastOnPressEventTime = float.MinValue;
	float lastOnPressingTime = float.MinValue;

	private Image icon;

    bool firstPress;
	protected override void Awake()
	{
		base.Awake();
        icon = GetComponent<Image>();
		// Repeat interval comes from a general setting, falling back to 0.35 seconds.
		intervalOnPressEvent = RefGeneral.GetFloatValue("LongPressComboAttackTime", 0.35f);

	}
	
	/// <summary>
	/// firstPress is true while the button is not held; flipping it on press and back on release
	/// makes start and end fire once each per press.
	/// </summary>
	protected void Update()
	{
		bool pressed = this.IsPressed();
		if(pressed)
		{
			if(firstPress)
			{
				firstPress = false;
				lastOnPressEventTime = Time.time;
                onPressStart.Invoke();
			}
			else
			{
				this.OnPressEvent();
			}
		}
		else
		{
			if(!firstPress)
			{
				firstPress = true;
				lastOnPressEventTime = -1;
				lastOnPressingTime = -1;
				onPressEnd.Invoke();
			}
		}
	}
    public void SetIcon(string _key)
    {
        RefIcon.SetSprite(icon, _key);
    }
	protected override void OnEnable()
	{
		base.OnEnable();
		firstPress = true;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		// A press that is interrupted by disabling still raises onPressEnd.
		if(!firstPress)
		{
			firstPress = true;
			lastOnPressEventTime = -1;
			lastOnPressingTime = -1;
			onPressEnd.Invoke();
		}
	}
	
	void OnPressEvent()
	{
		var nowtime = Time.time;
		// With the defaults, a press starting at 10.0 fires onPress just after 10.2, then again
		// only after more than 0.35 seconds have passed since the last firing.
		if(nowtime - lastOnPressEventTime > timeStartOnPressEvent && nowtime - lastOnPressingTime  > intervalOnPressEvent)
		{
			onPress.Invoke();
			lastOnPressingTime = nowtime;
		}
	}
}
