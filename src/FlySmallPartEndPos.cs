/*
 * Singleton UI end point that plays its HeartBeat animation each time OnGet is called.
 */
using UnityEngine;

public class FlySmallPartEndPos : SingletonMonoBehaviour<FlySmallPartEndPos>
{
    private new Animation animation;

    protected override void Awake()
    {
        base.Awake();
        animation = GetComponent<Animation>();
    }

    public virtual void OnGet()
    {
        animation.Play("HeartBeat");
    }
}
