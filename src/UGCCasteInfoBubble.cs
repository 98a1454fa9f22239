/*
 * Shows a name and castle-level bubble that tracks a scene object seen through the UGC camera,
 * fades as the object nears the edges of the view and forwards clicks to an optional callback.
 * Init must run first to set the target, offset and parent; each LateUpdate then repositions and
 * fades the bubble.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UGCCasteInfoBubble : FollowGameObject, UnityEngine.EventSystems.IPointerClickHandler
{
    public Image imgBg;
    public Image imgIcon;
    public Text txtName;
    public Text txtLv;
    public Image imgLock;
    private GameObject goName;
    private Action clickCallBack;

    private bool allowClick;

    protected override void OnAwake()
    {
        base.OnAwake();
        goName = transform.Find("Go_Name").gameObject;
    }

    /// <summary>
    /// When isLock is true the level text and icon are hidden and the lock image is shown instead.
    /// </summary>
    public void Init(int _castleLv, string _playerName, Transform _target, Vector3 _offset, bool isLock = false)
    {
        followObj = _target;
        offset = _offset;
        txtName.text = _playerName;
        txtLv.text = _castleLv.ToString();
        transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.ugcCastleBubbleContainer.transform);
        transform.localScale = Vector3.one;
        txtLv.gameObject.SetActive(!isLock);
        imgIcon.gameObject.SetActive(!isLock);
        imgLock.gameObject.SetActive(isLock);
    }

    public void SetClickCallBack(Action _callBack)
    {
        clickCallBack = _callBack;
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Clicks do nothing until SetClickCallBack has supplied a callback.
        if (clickCallBack != null)
        {
            clickCallBack();
        }
    }

    protected override void LateUpdate()
    {
        if (followObj == null)
            return;
        transform.position = UI3DWidgetManager.WorldToUgui(followObj.position + offset, CameraManager.UGCCamera);
        // Z is reset so the bubble stays flat on the canvas plane.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        var viewPortPos = CameraManager.UGCCamera.WorldToViewportPoint(followObj.position);
        // The name shows when either viewport coordinate lies within 0.15 to 0.85. Alpha is each
        // axis's closeness to the centre, multiplied, then square-rooted: x 0.75 and y 0.5 give
        // 0.5 × 1 = 0.5, shown as about 0.71.
        if (viewPortPos.x > 0.15f && viewPortPos.x < 0.85f || viewPortPos.y > 0.15f && viewPortPos.y < 0.85f)
        {
            goName.SetActive(true);
            float alpha = 1f - Mathf.Clamp01(Mathf.Abs(viewPortPos.x - 0.5f) / 0.5f);
            alpha *= 1f - Mathf.Clamp01(Mathf.Abs(viewPortPos.y - 0.5f) / 0.5f);
            alpha = Mathf.Sqrt(alpha);
            imgBg.color = imgBg.color.SetAlpha(alpha);
            imgIcon.color = imgIcon.color.SetAlpha(alpha);
            txtName.color = txtName.color.SetAlpha(alpha);
            txtLv.color = txtLv.color.SetAlpha(alpha);
        }
        else
        {
            goName.SetActive(false);
        }
    }
}
