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
    /// <param name="okBtnFunc">确认回调...</param>
    /// <param name="cancelBtnFunc">取消回调...</param>
    public BossInvadeConfirmBiz(System.Action okBtnFunc, System.Action cancelBtnFunc)
    {
        // Either callback may be null; the matching Excute method then does nothing.
        confirmCallBack = okBtnFunc;
        cancelCallBack = cancelBtnFunc;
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
