/*
 * Keeps a UI effect on the 2D UI plane above a followed world object, updating each frame after
 * movement.
 */
using UnityEngine;

/// <summary>
/// 技能起始特效控制。
/// </summary>
public class SkillBeginEffectCtrl : FollowGameObject {

    private float ScalOff = 0f;
    private Vector3 localOffset;
    public void Init(Transform _followObj, Vector3 _offset, Vector3 _localOffset,float _scalOff = 0)
    {
        followObj = _followObj;
        offset = _offset;
        localOffset = _localOffset;
        ScalOff = _scalOff;
    }

    protected override void LateUpdate()
    {
        if (followObj != null && CameraManager.MainCamera != null)
        {
            this.transform.position = UI3DWidgetManager.WorldToUgui(followObj.transform.position,null);
            // Lifts the projected point by localOffset.y times ScalOff, e.g. 2 × 0.5 = 1 unit;
            // with the default ScalOff of 0 there is no lift. Z is taken from the UIRootTwoD
            // plane.
            this.transform.position = new Vector3(transform.position.x, transform.position.y + localOffset.y * ScalOff, SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.position.z);
        }
    }
}
