/*
 * Same static forwarding as MsgSender, but keyed by WinMsgType. As a separate manager type it
 * keeps its own listener table, apart from the SendType and OnTimeMsgType listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


/// <summary>
/// UI消息处理
/// </summary>
public class WinMsg : BaseMsgManager<WinMsgType, WinMsg> {

    /// <summary>
    /// 发送消息
    /// </summary>
    public static void SendMsg(WinMsgType _type, params System.Object[] _objs) {
        Instance.BaseSendMsg(_type, _objs);
    }

    /// <summary>
    /// 注册消息
    /// </summary>
    public static void RegisterMsg(WinMsgType _type, BroadcastCallBack _callback) {
        Instance.BaseRegisterMsg(_type, _callback);
    }

    /// <summary>
    /// 取消注册
    /// </summary>
    public static void UnregisterMsg(WinMsgType _type, BroadcastCallBack _callback) {
        Instance.BaseUnregisterMsg(_type, _callback);
    }
}
