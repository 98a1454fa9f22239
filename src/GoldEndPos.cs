/*
 * Marks where gold animations end: OnGet plays the "HeartBeat" clip and the gold-collect sound on
 * this object, using the Animation component that Awake caches.
 */
using UnityEngine;

/// <summary>
/// Gold动画最终结束位置
/// </summary>
public class GoldEndPos : SingletonMonoBehaviour<GoldEndPos>
{
    private Animation anim;
    protected override void Awake()
    {
        base.Awake();
        anim = GetComponent<Animation>();
    }

    /// <summary>
    /// 被击中时播放动画
    /// </summary>
    public virtual void OnGet()
    {
        anim.Play("HeartBeat");
        Singleton<SFXPlay>.Instance.Play(gameObject, "E_UI_Gold_Collect", 1f, false, true);
    }

}
