using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 展示中的英雄模型：左右拖动时绕 Y 轴旋转模型。
/// </summary>
public class ActorExhibitCtrl : MonoBehaviour, IEventSystemHandler, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        // 每像素转一度，向右拖向负方向转
        transform.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
    }
}
