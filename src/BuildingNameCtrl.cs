/*
 * Shows a building's name label that tracks its world target on screen and fades with camera
 * distance and angle. Init sets the target, offset and fade rate and reparents the label under the
 * 2D building-name container. LateUpdate recomputes position and visibility only when the
 * projected position changes. OnPointerClick runs the callback set by SetClickCallBack, if there
 * is one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class BuildingNameCtrl : FollowGameObject,IPointerClickHandler
{
    public GameObject NameGo;
    public Image imgBg;
    public Text txtName;
    public Image imgRedPoint;
	//在UI组件里配置透明度
	public float bgAlpha;
	public float txtAlpha;
    private float fadeRate = 1.0f;
    private float pixelOffset;

    Vector3 prevPosition = Vector3.zero;

    private Action clickCallBack;

    protected override void OnAwake()
    {
        base.OnAwake();
    }
    public void Init(string _name, Transform _target, Vector3 _offset, float _fadeRate)
    {
        followObj = _target;
        offset = _offset;
        pixelOffset = RefGeneral.GetFloatValue("BuildingTipSuspendedOffset", 0.0f);
        txtName.text = _name;
        fadeRate = _fadeRate;
        transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform);
        transform.localScale = Vector3.one;
    }

    public void SetClickCallBack(Action _clickCallBack)
    {
        clickCallBack = _clickCallBack;
    }

    public void SetRedPointActive(bool _active)
    {
        imgRedPoint.gameObject.SetActiveEx(_active);
    }

    protected override void LateUpdate()
    {
        if (followObj == null)
            return;

        Vector3 pos = UI3DWidgetManager.WorldToUgui(followObj.position + offset, CameraManager.MainCityCamera);
		// Nothing is recomputed while the projected position stays the same, so alpha is only
		// refreshed when the label moves.
		if (prevPosition != pos)
        {
            prevPosition = transform.position = pos;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
            var dist = Vector3.Distance(followObj.position, CameraManager.MainCityCamera.transform.position);
            var cos = Vector3.Dot(CameraManager.MainCityCamera.transform.forward, Vector3.Normalize(followObj.position - CameraManager.MainCityCamera.transform.position));

            // The label is shown only when clip is true, that is when the view-direction cosine is
            // below BuildingNameClipCos or the camera is closer than BuildingNameClipPlane.
            bool clip = cos < Singleton<GeneralDefine>.Instance.BuildingNameClipCos || dist < Singleton<GeneralDefine>.Instance.BuildingNameClipPlane;
            if (!clip)
            {
                NameGo.SetActive(false);
            }
            else
            {
                NameGo.SetActive(true);

                var alphaRate = Singleton<GeneralDefine>.Instance.BuildingNameClipPlane - Singleton<GeneralDefine>.Instance.BuildingNameAlphaPlane;
                // distAlpha falls linearly from 1 at BuildingNameAlphaPlane to 0 at
                // BuildingNameClipPlane. For example, with an alpha plane of 20, a clip plane of
                // 40 and dist 30, it is 1 - 10/20 = 0.5.
                var distAlpha = Mathf.Clamp01(1.0f - (dist - Singleton<GeneralDefine>.Instance.BuildingNameAlphaPlane) / alphaRate);
                // The square root softens the distance fade. With distAlpha 0.5, cos 0.9 and
                // fadeRate 1, the alpha is 0.9 × 0.71 ≈ 0.64, clamped to 0..1.
                var finalAlpha = Mathf.Clamp01(cos * Mathf.Sqrt(distAlpha) / fadeRate);
				//使用在UI组件里配置的透明度
				imgBg.color = imgBg.color.SetAlpha(bgAlpha * finalAlpha);
				txtName.color = txtName.color.SetAlpha(txtAlpha * finalAlpha);
				// The red point fades with bgAlpha, the same as the background.
				imgRedPoint.color = imgRedPoint.color.SetAlpha(bgAlpha * finalAlpha);
            }
        }
    }

    //Button点击时调用。
    public void OnPointerClick(PointerEventData eventData)
    {
        if (clickCallBack != null)
        {
            clickCallBack();
        }
    }
}
