/*
 * Displays a speech line above an actor and returns itself to the HeadUpDialogueMgr pool after
 * duration seconds. Init sets the text and the follow target and then calls Show. Show starts the
 * recycle countdown coroutine, or recycles at once if the owner is already dead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HeadUpDialogue : FollowGameObject
{
    public Text Txt_Dialog;

    private Actor owner;
    private bool isShowing = false;
    /// <summary>
    /// Countdown length in seconds for the coroutines. It is decremented by Time.deltaTime, so it
    /// runs on scaled game time.
    /// </summary>
    private float duration = 1.0f;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Returns the widget to the pool when its GameObject is destroyed.
        Recycle();
    }

    public void Init(Actor _actor, Vector3 _offSet, string _content)
    {
        owner = _actor;
        Txt_Dialog.text = _content;
        followObj = _actor.MountPoint;
        offset = _offSet;
        gameObject.name = StringUtil.StringBuild("HeadUpDialogue_", _actor.name);
        Show();
    }

    public void Recycle() { HeadUpDialogueMgr.Recycle(this); }

    private void Show()
    {
        // A dead owner gets no bubble: the widget goes straight back to the pool without being
        // activated.
        if (owner != null && owner.ActorData != null && owner.ActorData.IsDead())
        {
            Recycle();
            return;
        }
        gameObject.SetActive(true);
        isShowing = true;
        // Stopping by name before restarting resets the countdown, so a reused widget gets a full
        // duration instead of inheriting a running timer.
        StopCoroutine("CO_WaitForRecycle");
        StartCoroutine("CO_WaitForRecycle");
    }

    private void Hide()
    {
        if (!isShowing)
        {
            return;
        }

        gameObject.SetActive(false);
        isShowing = false;
    }

    private IEnumerator CO_WaitForHide()
    {
        float timer = duration;

        while (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        Hide();
    }

    private IEnumerator CO_WaitForRecycle()
    {
        float timer = duration;

        while (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        Recycle();
    }
}
