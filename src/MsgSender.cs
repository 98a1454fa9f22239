/*
 * Static entry point for messages keyed by SendType. Each method forwards to the shared Instance
 * of this BaseMsgManager, so callbacks registered here receive every SendMsg of the same type, in
 * registration order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


/// <summary>
/// UI消息处理
/// </summary>
public class MsgSender : BaseMsgManager<SendType, MsgSender> {

    /// <summary>
    /// 发送消息
    /// </summary>
    public static void SendMsg(SendType _type, params System.Object[] _objs) {
        Instance.BaseSendMsg(_type, _objs);
    }

    /// <summary>
    /// 注册消息
    /// </summary>
    public static void RegisterMsg(SendType _type, BroadcastCallBack _callback) {
        Instance.BaseRegisterMsg(_type, _callback);
    }

    /// <summary>
    /// 取消注册
    /// </summary>
    public static void UnregisterMsg(SendType _type, BroadcastCallBack _callback) {
        Instance.BaseUnregisterMsg(_type, _callback);
    }
}
