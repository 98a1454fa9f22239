/*
 * Unity's event system delivers the drag and pointer-up events. Every release, whether after a
 * drag or a plain tap, restarts the "Show" state on the first Animator on this object or its
 * children; with none, nothing plays.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 展示中的角色：水平拖动时绕Y轴旋转，松开时播放展示动画
/// </summary>
public class ActorExhibitCtrl : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        // 向右拖动10像素，角色转-10度
        transform.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Animator animator = GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.Play("Show");
        }
    }
}
