/*
 * Plays a one-shot text notice at a world position on a head-up canvas. It returns itself to the
 * buff or debuff pool of HeadUpNoticeMgr when its animation-end event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadUpNotice : MonoBehaviour {

    public Text txtContent;
    public Animation animation;
    public UIAnimationControl animationCtrl;

    /// <summary>
    /// Records which pool this instance came from, so Recycle can return it to the same pool.
    /// </summary>
    private bool isBuff = true;

    public void StartUp(Actor _actor,string _content,bool _isBuff, Vector3 _pos)
    {
        // Subscribed on every StartUp and unsubscribed in Recycle, so a reused instance keeps a
        // single handler.
        animationCtrl.AnimationEndEvent += OnAnimEnd;
        isBuff = _isBuff;
        transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas3.transform);
        // Converts the world position to UI space, then forces local z to 0 so the notice lies
        // flat on the canvas plane.
        transform.position = UI3DWidgetManager.WorldToUgui(_pos, null);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        ShowAnNotice(_content, _isBuff);
    }

    public void Recycle()
    {
        animationCtrl.AnimationEndEvent -= OnAnimEnd;
        Singleton<HeadUpNoticeMgr>.Instance.Recyle(this, isBuff);
    }

    /// <summary>
    /// Plays "BuffNotice" for buffs and "DotNotice" otherwise. Each clip's end raises the event
    /// that recycles this notice.
    /// </summary>
    private void ShowAnNotice(string _content, bool _isBuff)
    {
        txtContent.text = _content;
        if (_isBuff)
        {
            animation.Play("BuffNotice");
        }
        else
        {
            animation.Play("DotNotice");
        }
    }

    private void OnAnimEnd()
    {
        Recycle();
    }
}
