/*
 * Plays the normal or critical animation for a floating damage number. When OnAnimationFinish is
 * called, it notifies the parent HeadUpNum and resets its own local position to zero.
 */
using UnityEngine;

public class UIBloodAnimation : MonoBehaviour {
    private Animation animation;
    private HeadUpNum headUpBlood; 

    private void Awake() {
        animation = GetComponent<Animation>();
        // GetComponentInParent also checks this object, so the HeadUpNum may sit on it or on any
        // ancestor.
        headUpBlood = GetComponentInParent<HeadUpNum>();
    }


    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="_isCrit">是否暴击</param>
    public void PlayAnimation(bool _isCrit) {
        if (_isCrit) {
            animation.Play("CritAnim");
        }
        else {
            animation.Play("NormalAnim");
        }
    }

    public void OnAnimationFinish()
    {
        headUpBlood.OnFinish();
        transform.localPosition = Vector3.zero;//重置位置
    }
}
