/*
 * Keeps a list of callbacks for each message key and calls them in registration order when a
 * message with that key is sent. Register adds a callback once and Unregister removes it. Send
 * passes the same argument array to every listener, and it logs and swallows any exception so
 * later listeners still run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
///  消息基类
/// </summary>
public class BaseMsgManager<T, K> : Singleton<K> where K : class, new() {

    /// <summary>
	/// 存储一个事件中所有监听函数的容器
	/// </summary>
	private Dictionary<T, List<BroadcastCallBack>> broadcastTable = new Dictionary<T, List<BroadcastCallBack>>();

    /// <summary>
    /// 注册消息
    /// </summary>
    /// <param name="_type">广播类型</param>
    /// <param name="_callback">监听回调</param>
    public void BaseRegisterMsg(T _type, BroadcastCallBack _callback) {
        List<BroadcastCallBack> invokerList;
        if (!broadcastTable.TryGetValue(_type, out invokerList)) {
            invokerList = new List<BroadcastCallBack>();
            broadcastTable[_type] = invokerList;
        }

        // Registering the same delegate twice is ignored, so it fires only once per send.
        if (!invokerList.Contains(_callback)) {
            invokerList.Add(_callback);
        }
    }

    /// <summary>
    /// 取消注册
    /// </summary>
    /// <param name="_type">UI父类型</param>
    /// <param name="_callback">监听回调</param>
    public void BaseUnregisterMsg(T _type, BroadcastCallBack _callback) {
        List<BroadcastCallBack> invokerList;
        if (!broadcastTable.TryGetValue( _type, out invokerList)) {
            return ;
        }

        if (invokerList.Contains(_callback)) {
            invokerList.Remove(_callback);
        }
    }
    /// <summary>
    /// 广播消息 
    /// 更加规范的消息广播函数 发送的类型在传进来之前就要定义好
    /// <param name="_type">广播类型</param>
    /// <param name="_objs">变长参数声明</param>
    /// </summary>
    public void BaseSendMsg(T _type, params System.Object[] _objs) {
        if (broadcastTable.ContainsKey(_type)) {
            List<BroadcastCallBack> listeners = broadcastTable[_type];
            for (int i = 0; i < listeners.Count; i++) {
                BroadcastCallBack callback = listeners[i];
                try { callback(_objs); }
                catch (Exception e) {
                    CatDebugger.LogError(string.Format("处理广播消息:{0} 在函数:{1}报错 错误信息:{2}", _type.ToString(), callback.Method.Name, e.Message));
                    CatDebugger.LogException(e);
                }
                // The callback is found again because it may have unregistered listeners while it
                // ran. With [A,B,C], if B removes itself, IndexOf gives -1 and i becomes 0, so C
                // at index 1 runs next. If B removes A, i becomes 0 and C still runs next.
                int index = listeners.IndexOf(callback);
                i = index >= 0 ? index : i - 1;
            }
        }
    }
}
