/*
 * Turns pointer down and pointer up into click, long-press and press-end callbacks. While the
 * pointer is held, FixedUpdate advances a timer; once the timer passes 0.3 seconds, onPress fires
 * once, and the release then fires onPressEnd instead of onClick. A horizontal move of more than 5
 * pixels marks a drag, which cancels the click and ends any active press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 扩展按钮事件
/// </summary>
public class UIEventListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private const float M_EFFECTIVE_PRESS_TIME = 0.3f;

    public OnVoidDelegate onClick;
	public OnPressDelegate onPress;
	public OnVoidDelegate onPressEnd;

    private bool mIsPointerDown;
    private bool mHasPressed;
    private float mTimer;
    private float mStartPosX;
    private bool mIsDrag;
    private PointerEventData mEventData;

    public void OnPointerDown(PointerEventData eventData)
	{
        mTimer = 0;
        mIsPointerDown = true;
        mStartPosX = Input.mousePosition.x;
        mIsDrag = false;
        mEventData = eventData;
	}

    public void OnPointerUp(PointerEventData eventData)
    {
        // The down state is saved before it is cleared, so a release with no matching press on
        // this object fires nothing.
        bool wasPointerPress = mIsPointerDown;
        mIsPointerDown = false;
        mTimer = 0;
        if (mHasPressed)
        {
            mHasPressed = false;
            if (onPressEnd != null)
            {
                onPressEnd();
            }
            return;
        }
        // 引导中无论按压时间多长只要抬起就触发Click
        if (Singleton<GameGuideManager>.Instance.InGuiding)
        {
            // During a guide the drag flag is ignored, so even a dragged press still clicks.
            if (wasPointerPress)
            {
                if (onClick != null)
                {
                    onClick();
                }
                return;
            }
        }
        if (wasPointerPress && !mIsDrag)
        {
            if (onClick != null)
            {
                onClick();
            }
            return;
        }
    }

    void HandlerPressAndClick()
    {
        if(!mIsPointerDown)
        {
            return;
        }
        float posx = Input.mousePosition.x;
        
        // Only X is compared with the start, so a purely vertical move of any length never counts
        // as a drag.
        if (Mathf.Abs(posx - mStartPosX) > 5)
        {
            mIsDrag = true;
            mTimer = 0;
        }
        if(mIsDrag)
        {
            if (mHasPressed && onPressEnd != null)
            {
                onPressEnd();
                mHasPressed = false;
            }
            return;
        }
        if (mHasPressed)
        {
            return;
        }

        // The timer is tested before it grows, so onPress fires on the step after it exceeds 0.3
        // and does not fire again until a new press.
        if (mTimer > M_EFFECTIVE_PRESS_TIME)
        {
            mHasPressed = true;
            if (onPress != null)
            {
                onPress(mEventData);
            }
        }
        else
        {
            mTimer += Time.deltaTime;
        }

    }

    private void FixedUpdate()
    {
        HandlerPressAndClick();
    }
}
