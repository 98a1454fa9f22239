/*
 * A UI label that follows a world-map building. Init sets the target, offset and name and
 * reparents the label, and each LateUpdate projects the target's position into UI space.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 世界地图上玩法建筑的名字标签，跟随建筑并显示红点
/// </summary>
public class ChapterBuildingNameCtrl : FollowGameObject
{
    public Text txtName;
    public Image imgRedPoint;

    Vector3 prevPosition = Vector3.zero;

    public void Init(string _name, Transform _target, Vector3 _offset)
    {
        followObj = _target;
        offset = _offset;
        txtName.text = _name;
        // 放在章节气泡的容器下，不继承容器的缩放
        transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.chapterBubbleContainer.transform);
        transform.localScale = Vector3.one;
    }

    public void SetRedPoint(bool _active)
    {
        imgRedPoint.gameObject.SetActiveEx(_active);
    }

    protected override void LateUpdate()
    {
        if (followObj == null)
            return;

        // Projects the target position plus offset through the main world camera into UGUI
        // coordinates.
        Vector3 pos = UI3DWidgetManager.WorldToUgui(followObj.position + offset, CameraManager.MainWorldCamera);
        // The label moves only when the projected point changes, and local z is then zeroed so the
        // label stays on the canvas plane.
        if (prevPosition != pos)
        {
            prevPosition = transform.position = pos;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        }
    }
}
