/*
 * Shows or hides its GameObject when the past, present or future message arrives, following three
 * inspector flags.
 */
using UnityEngine;

public class TimeShiftStaticObject:TimeShiftBaseObject {

    /// <summary>
    /// 这句话是否在过去显示
    /// </summary>
    public bool Past;
    /// <summary>
    /// 这句话是否在现在显示
    /// </summary>
    public bool Present;
    /// <summary>
    /// 这句话是否在未来显示
    /// </summary>
    public bool Future;

    protected override void Awake()
    {
        base.Awake();
        // Handlers are registered in Awake and removed only in OnDestroy, so an object hidden for
        // one era still receives messages and can reappear in another.
        MsgSender.RegisterMsg(SendType.BackToThePast, OnBackToThePast);
        MsgSender.RegisterMsg(SendType.BackToNow, OnBackToNow);
        MsgSender.RegisterMsg(SendType.GoToTheFuture, OnGoToTheFuture);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgSender.UnregisterMsg(SendType.BackToThePast, OnBackToThePast);
        MsgSender.UnregisterMsg(SendType.BackToNow, OnBackToNow);
        MsgSender.UnregisterMsg(SendType.GoToTheFuture, OnGoToTheFuture);
    }

    private void OnBackToThePast(params object[] _objs)
    {
        // E.g. with Past true and Present false, the object is visible after BackToThePast and
        // hidden after BackToNow.
        this.gameObject.SetActive(Past);
    }

    private void OnBackToNow(params object[] _objs)
    {
        this.gameObject.SetActive(Present);
    }

    private void OnGoToTheFuture(params object[] _objs)
    {
        this.gameObject.SetActive(Future);
    }
}
