/*
 * Same static forwarding as MsgSender, but keyed by OnTimeMsgType. As a separate manager type it
 * has its own listener table, so its messages never reach SendType listeners.
 */
using UnityEngine;
using System;


/// <summary>
/// UI消息处理
/// </summary>
public class OnTimeMsg : BaseMsgManager<OnTimeMsgType, OnTimeMsg> {

    /// <summary>
    /// 发送消息
    /// </summary>
    public static void SendMsg(OnTimeMsgType _type, params System.Object[] _objs) {
        Instance.BaseSendMsg(_type, _objs);
    }

    /// <summary>
    /// 注册消息
    /// </summary>
    public static void RegisterMsg(OnTimeMsgType _type, BroadcastCallBack _callback) {
        Instance.BaseRegisterMsg(_type, _callback);
    }

    /// <summary>
    /// 取消注册
    /// </summary>
    public static void UnregisterMsg(OnTimeMsgType _type, BroadcastCallBack _callback) {
        Instance.BaseUnregisterMsg(_type, _callback);
    }
}
