/*
 * Simulates a network session by answering a sent request with a prepared response after a fixed
 * delay. Send records the handler under the request code and queues the request and response. It
 * then schedules DoWork on the UniRx main-thread scheduler. DoWork takes the next code, invokes
 * its handler with the queued pair and removes it. Only one pending request per code is allowed.
 */
using System;
using System.Collections.Generic;
using NetClient;

public class LogicSessionFaker
{
    #region 常量/字段

    private volatile Dictionary<uint, Action<ProtoSend, ProtoRecv>> __handlerDic = new Dictionary<uint, Action<ProtoSend, ProtoRecv>>();
    
    /// <summary>
    /// The work, request and response queues are filled together in Send and drained together in
    /// DoWork, so their entries stay in matching order.
    /// </summary>
    private Queue<uint> __workQueue = new Queue<uint>();

    private Queue<ProtoSend> __requestQueue = new Queue<ProtoSend>();
    private Queue<ProtoRecv> __responseQueue = new Queue<ProtoRecv>();

    private static LogicSessionFaker _instance;

    private TimeSpan __timeSpan;
    /// <summary>
    /// Delay in milliseconds, converted once to a TimeSpan in the constructor; changing it later
    /// has no effect on scheduling.
    /// </summary>
    private float _delay = 500f;

    #endregion 常量/字段

    #region 构造/析构

    public LogicSessionFaker()
    {
        this.__timeSpan = TimeSpan.FromMilliseconds(_delay);
    }

    #endregion

    #region 属性/事件

    public static LogicSessionFaker Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LogicSessionFaker();
            }

            return _instance;
        }
    }

    #endregion 属性/事件 

    #region 方法

    void DoWork()
    {
        var code = this.__workQueue.Dequeue();
        if (this.__handlerDic.ContainsKey(code))
        {
            var handle = __handlerDic[code];
            try
            {
                var request = this.__requestQueue.Dequeue();
                var reponse = this.__responseQueue.Dequeue();
                if (handle != null)
                {
                    handle(request, reponse);
                }
            }
            finally
            {
                // Removal sits in finally so the code is freed for another Send even if the
                // handler throws.
                this.__handlerDic.Remove(code);
            }
        }
    }

    public void Send(ProtoSend _protoSend, ProtoRecv _protoRecv, Action<ProtoSend, ProtoRecv> _handler)
    {
        // A second Send with the same code while one is pending is rejected with an error log, and
        // its handler never runs.
        if (!__handlerDic.ContainsKey(_protoSend.Code))
        {
            __handlerDic.Add(_protoSend.Code, _handler);
            __workQueue.Enqueue(_protoSend.Code);
            this.__requestQueue.Enqueue(_protoSend);
            this.__responseQueue.Enqueue(_protoRecv);
            UniRx.Scheduler.MainThread.Schedule(this.__timeSpan, DoWork);
        }
        else
        {
            CatDebugger.LogError("已包含一个待处理handler");
        }
    }
    #endregion 方法
}
