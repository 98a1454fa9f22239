/*
 * A Unity Button that shows a skill cooldown with a radial fill mask, a grey overlay and a
 * countdown text, all found by child name in Awake. Init binds EventTriggerListener handlers
 * according to responseType. A click runs onClickFunc, and if it returns true StartCoolDown
 * launches CO_CountDown. That coroutine drives the fill and the text each frame, rescales the
 * remaining time when the main hero's CoolDown property changes, and re-enables the button at the
 * end. In TOUCHUP mode a press timer in Update raises a long-press callback, and
 * SetOuterRingFillAmount animates the same mask separately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CooldownButton : Button
{
	public enum ResponseType
	{
		TOUCHDOWN,
		TOUCHUP
	}

	private Image imgIcon;

	private Image imgMask;

	private Image imgGreyMask;

	private Text txtCDTime;

	public bool isReverseCDProcess;

	private float timeCD;

	private RectTransform imgRectTransform;

	private RectTransform txtRectTransform;

	public bool isShowCDTime = true;

	public bool isShowGreyMask = true;

	public bool isShowCDProcess = true;

	public bool isButtonAutoEnable = true;

	public bool isStartCoolDownOnClick = true;

	public bool isRestartInCoolDown = true;

	public CooldownButton.ResponseType responseType;

	private Func<bool> onClickFunc;

	private Action onCoolDownComplete;

	private Action onLongPressedEvent;

	private Action onPointUpEvent;

	private int actorMobaSkillID;

	private bool isPressed;

	private float pressedTime;

	private bool isLongPressed;

	public bool inMobaSkill;

	public bool IsInCoolDown
	{
		get;
		set;
	}

	[HideInInspector]
	public string[] iconsId;

	protected override void Awake()
	{
		this.imgIcon = UGUITool.GetChildControl<Image>(base.gameObject, "Img_Icon");
		this.imgMask = UGUITool.GetChildControl<Image>(base.gameObject, "Img_Mask");
		this.imgGreyMask = UGUITool.GetChildControl<Image>(base.gameObject, "Img_GreyMask");
		this.txtCDTime = UGUITool.GetChildControl<Text>(base.gameObject, "Txt_CD");
		this.imgRectTransform = this.imgMask.GetComponent<RectTransform>();
		this.txtRectTransform = this.txtCDTime.GetComponent<RectTransform>();
	}

	protected override void OnEnable()
	{
		// Filled type makes fillAmount drive the sweep. The fill method is only set when the image
		// was not already Filled, so a filled mask configured in the editor keeps its own method.
		if (this.imgMask.type != Image.Type.Filled)
		{
			this.imgMask.type = Image.Type.Filled;
			this.imgMask.fillMethod = Image.FillMethod.Radial360;
		}
		this.imgMask.fillAmount = ((!this.isReverseCDProcess) ? 0f : 1f);
		// Enabling always starts from a clean, non-cooling state, which pairs with OnDisable
		// stopping any countdown partway through.
		base.interactable = true;
		this.IsInCoolDown = false;
		this.imgGreyMask.gameObject.SetActive(false);
		this.txtCDTime.gameObject.SetActive(false);
	}

	protected override void OnDisable()
	{
		base.StopAllCoroutines();
	}

	public void Init(string _iconId, float _cdTime, int _actorMobaSkillID)
	{
		this.actorMobaSkillID = _actorMobaSkillID;
		// TOUCHDOWN fires the click on pointer down. TOUCHUP fires it on click and also tracks
		// down, up and exit for long-press detection.
		if (this.responseType == CooldownButton.ResponseType.TOUCHDOWN)
		{
			EventTriggerListener.Set(base.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.OnButtonClick);
		}
		else if (this.responseType == CooldownButton.ResponseType.TOUCHUP)
		{
			EventTriggerListener.Set(base.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.OnDown);
			EventTriggerListener.Set(base.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnButtonClick);
			EventTriggerListener.Set(base.gameObject).onExit = new EventTriggerListener.VoidDelegate(this.OnExit);
			EventTriggerListener.Set(base.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.OnUp);
		}
		// A non-positive _cdTime leaves the previously set cooldown length unchanged.
		if (_cdTime > 0f)
		{
			this.SetCooldownTime(_cdTime);
		}
		if (!string.IsNullOrEmpty(_iconId))
		{
			RefIcon.SetSprite(this.imgIcon, _iconId);
		}
	}

	public void Init(string _iconId, float _cdTime)
	{
		if (this.responseType == CooldownButton.ResponseType.TOUCHDOWN)
		{
			EventTriggerListener.Set(base.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.OnButtonClick);
		}
		else if (this.responseType == CooldownButton.ResponseType.TOUCHUP)
		{
			EventTriggerListener.Set(base.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.OnDown);
			EventTriggerListener.Set(base.gameObject).onClick = new EventTriggerListener.VoidDelegate(this.OnButtonClick);
			EventTriggerListener.Set(base.gameObject).onExit = new EventTriggerListener.VoidDelegate(this.OnExit);
			EventTriggerListener.Set(base.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.OnUp);
		}
		if (_cdTime > 0f)
		{
			this.SetCooldownTime(_cdTime);
		}
		if (!string.IsNullOrEmpty(_iconId))
		{
			RefIcon.SetSprite(this.imgIcon, _iconId);
		}
	}

	public void SetButtonEnable(bool value)
	{
		// Only takes effect when isButtonAutoEnable is false; otherwise the countdown owns
		// interactable and the grey mask.
		if (!this.isButtonAutoEnable)
		{
			this.imgGreyMask.gameObject.SetActive(!value);
			base.interactable = value;
		}
	}

	public void SetOnClickEvent(Func<bool> call)
	{
		this.onClickFunc = call;
	}

	public void RemoveClickEvent()
	{
		this.onClickFunc = null;
	}

	public void SetOnCoolDownEvent(Action call)
	{
		this.onCoolDownComplete = call;
	}

	public void SetLongPressedEvent(Action _call)
	{
		this.onLongPressedEvent = _call;
	}

	public void SetPressedUpEvent(Action _call)
	{
		this.onPointUpEvent = _call;
	}

	public void StartCoolDown()
	{
		// With isRestartInCoolDown false, a call during a cooldown is ignored. Otherwise the
		// running countdown is stopped and restarted at full length.
		if (this.IsInCoolDown && !this.isRestartInCoolDown)
		{
			return;
		}
		if (this.iconsId.Length != 0)
		{
		    this.SetIcon(this.iconsId[0]);
		}
		// Stopping by name before starting keeps at most one CO_CountDown running. The array
		// carries the total and the remaining time, here both equal to the full cooldown.
		base.StopCoroutine("CO_CountDown");
		this.IsInCoolDown = true;
        base.StartCoroutine("CO_CountDown", new float[] { this.timeCD, this.timeCD });

	}

	/// <summary>
	/// Resumes a partial cooldown: for example, total 10 and remaining 4 start the fill at 0.4 (0.6
	/// when reversed). It returns early on an inactive object because Unity cannot start coroutines
	/// there.
	/// </summary>
	public void StartCoolDown(float _totalCdTime, float _cdTime)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (this.IsInCoolDown && !this.isRestartInCoolDown)
		{
			return;
		}
		base.StopCoroutine("CO_CountDown");
		this.IsInCoolDown = true;
        base.StartCoroutine("CO_CountDown", new float[] { _totalCdTime, _cdTime });
	}

    public void StopCoolDown()
    {
        this.StopCoroutine("CO_CountDown");
        this.txtCDTime.gameObject.SetActive(false);
        this.imgGreyMask.gameObject.SetActive(false);
        this.imgMask.fillAmount = 0f;
        if (this.isButtonAutoEnable)
        {
            base.interactable = true;
        }
        this.IsInCoolDown = false;
    }

    public void SetIcon(string key)
	{
		RefIcon.SetSprite(this.imgIcon, key);
	}

	public void SetOuterRingFillAmount(float _fillAmount)
	{
		if (!base.enabled || !base.gameObject.activeInHierarchy)
		{
			return;
		}
		_fillAmount = Mathf.Clamp01(_fillAmount);
		if (!this.imgMask.IsActive())
		{
			this.imgMask.gameObject.SetActive(true);
		}
		base.StopCoroutine("CO_DoOuterRingChange");
		base.StartCoroutine("CO_DoOuterRingChange", _fillAmount);
	}

	private void Update()
	{
		if (!this.isLongPressed && this.isPressed)
		{
			this.pressedTime += Time.deltaTime;
			// After 0.5 seconds of continuous hold the long-press callback fires once, and
			// isLongPressed blocks repeats until OnUp clears it. Only OnDown sets isPressed, so
			// this only runs with the TOUCHUP bindings.
			if (this.pressedTime > 0.5f)
			{
				this.isLongPressed = true;
				if (this.onLongPressedEvent != null)
				{
					this.onLongPressedEvent();
				}
			}
		}
	}

	private void OnUp(GameObject _go = null)
	{
		// Here the release callback runs only after a long press; a short press reaches it through
		// OnButtonClick instead.
		if (this.isLongPressed && this.onPointUpEvent != null)
		{
			this.onPointUpEvent();
		}
		this.isLongPressed = false;
		this.isPressed = false;
	}

	private void OnDown(GameObject _go = null)
	{
		this.isPressed = true;
		this.pressedTime = 0f;
	}

	private void OnExit(GameObject _go = null)
	{
		// Leaving the button stops the hold timer, but isLongPressed stays set, so the next OnUp
		// still reports the end of the long press.
		if (!this.isPressed)
		{
			return;
		}
		this.isPressed = false;
	}

	private void SetCooldownTime(float _cdTime)
	{
		this.timeCD = _cdTime;
	}

	private IEnumerator CO_CountDown(float[] param)
	{
		float _totalTimeCD = param[0];
		float _timeCD = param[1];
		if (this.isButtonAutoEnable)
		{
			base.interactable = false;
		}
		if (this.isShowCDTime)
		{
			this.txtCDTime.gameObject.SetActive(true);
		}
		if (this.isShowGreyMask)
		{
			this.imgGreyMask.gameObject.SetActive(true);
		}
		if (this.isShowCDProcess)
		{
			this.imgMask.gameObject.SetActive(true);
		}
		this.imgMask.fillAmount = ((!this.isReverseCDProcess) ? 0f : 1f);
		float leftTime = _timeCD;
		// The hero and the list of moba skill ids are captured once, so skills added during the
		// countdown are not adjusted below.
		Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
		int curCoolDown = hero.ActorData.Properties.CoolDown;
		List<int> moboSkillIds = new List<int>(hero.ActorData.SkillMgr.mobaSkillDict.Keys);
		while (leftTime > 0f)
		{
			leftTime -= Time.deltaTime;
			if (leftTime < 0f)
			{
				leftTime = 0f;
			}
			if (curCoolDown != hero.ActorData.Properties.CoolDown)
			{
				float oldCDTime = _timeCD - leftTime;
				// When the hero's CoolDown value changes, both the length and the remaining time
				// are scaled by (1 - new/10000) / (1 - old/10000). With old 0, new 2000, _timeCD
				// 10 and leftTime 5, they become 8 and 4. The skills' last-use times are then
				// shifted by oldCDTime + leftTime - _timeCD, here 5 + 4 - 8 = 1.
				_timeCD = _timeCD / (1f - ((float)curCoolDown / 10000f)) * (1f - ((float)hero.ActorData.Properties.CoolDown / 10000f));
				leftTime = leftTime / (1f - ((float)curCoolDown / 10000f)) * (1f - ((float)hero.ActorData.Properties.CoolDown / 10000f));
				curCoolDown = hero.ActorData.Properties.CoolDown;
				for (int i = 0; i < moboSkillIds.Count; i++)
				{
					ActorMobaSkillInfo acsi = hero.ActorData.SkillMgr.GetMobaSkillInfo(moboSkillIds[i]);
					acsi.ReSetLastUseTime(oldCDTime + leftTime - _timeCD);
				}
				ActorSkillInfo speicalskill = hero.ActorData.SkillMgr.GetSpecialSkillInfo();
				speicalskill.ReSetLastUseTime(oldCDTime + leftTime - _timeCD);
			}
			this.imgMask.fillAmount = leftTime / _totalTimeCD;
			if (this.isReverseCDProcess)
			{
				this.imgMask.fillAmount = 1f - this.imgMask.fillAmount;
			}
			// Under ten seconds the text shows one decimal (4.26 gives "4.3"); at ten or more it
			// truncates to whole seconds (12.9 gives "12").
			if (leftTime < 10f)
			{
				this.txtCDTime.text = string.Format("{0:F1}", leftTime);
			}
			else
			{
				this.txtCDTime.text = ((int)leftTime).ToString();
			}
			yield return null;
		}
		this.imgGreyMask.gameObject.SetActive(false);
		this.txtCDTime.gameObject.SetActive(false);
		this.imgMask.gameObject.SetActive(true);
		// interactable is restored here even when isButtonAutoEnable is false, and the mask is
		// left active.
		base.interactable = true;
		this.IsInCoolDown = false;
		// A cooldown of zero length ends without raising the completion callback.
		if (this.onCoolDownComplete != null && _timeCD > 0f)
		{
			this.onCoolDownComplete();
		}
		yield break;
	}

	private IEnumerator CO_DoOuterRingChange(float _fillAmout)
	{
		// Speed is proportional to the distance, so every transition takes about 0.2 seconds; for
		// example, from 0.2 to 0.8 the speed is 3 per second. The final assignment removes any
		// overshoot from the last frame.
		float speed = Mathf.Abs(this.imgMask.fillAmount - _fillAmout) * 5f;
		if (this.imgMask.fillAmount - _fillAmout > 1E-05f)
		{
			while (this.imgMask.fillAmount > _fillAmout)
			{
				this.imgMask.fillAmount -= speed * Time.deltaTime;
				yield return null;
			}
			this.imgMask.fillAmount = _fillAmout;
		}
		else
		{
			while (this.imgMask.fillAmount < _fillAmout)
			{
				this.imgMask.fillAmount += speed * Time.deltaTime;
				yield return null;
			}
			this.imgMask.fillAmount = _fillAmout;
		}
		yield break;
	}

	private void OnButtonClick(GameObject go = null)
	{
		if (!base.interactable)
		{
			return;
		}
		// Without an onClickFunc no cooldown starts. Only a true result starts one, and only when
		// isStartCoolDownOnClick is set. After that, the release callback runs on every accepted
		// click.
		if (this.onClickFunc != null && this.onClickFunc() && this.isStartCoolDownOnClick)
		{
			this.StartCoolDown();
		}
		if (this.onPointUpEvent != null)
		{
			this.onPointUpEvent();
		}
		this.isLongPressed = false;
	}
}
