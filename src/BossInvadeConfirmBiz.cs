using System;

/// <summary>
/// 消息盒子...
/// </summary>
public class BossInvadeConfirmBiz : CatBizBase
{
    // 取消回调...
    Action cancelCallBack;
    // 确认回调...
    Action confirmCallBack;

    /// <summary>
    /// 构造消息盒子...
    /// </summary>
    /// <param name="_confirmCallBack">确认回调...</param>
    /// <param name="_cancelCallBack">取消回调...</param>
    public BossInvadeConfirmBiz(System.Action _confirmCallBack, System.Action _cancelCallBack)
    {
        // Either callback may be null; the matching Excute method then does nothing.
        confirmCallBack = _confirmCallBack;
        cancelCallBack = _cancelCallBack;
    }
    // 回调执行...
    // 确认...
    public void ExcuteConfirm()
    {
        if (confirmCallBack != null)
            confirmCallBack();
    }
    // 取消...
    public void ExcuteCancel()
    {
        if (cancelCallBack != null)
            cancelCallBack();
    }
}
