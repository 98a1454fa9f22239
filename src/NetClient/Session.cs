using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace NetClient
{
	/// <summary>
	/// The constructor is protected, so instances come only from derived types; instance state
	/// belongs to one connection, while the static members are shared by every Session.
	/// </summary>
	public class Session
	{
        /// <summary>
        /// Compared with the static e_mainSession to decide whether this session may open or close
        /// the waiting window.
        /// </summary>
        public SessionType SessionType { get; protected set; }

        /// <summary>
        /// May be null; every waiting-window call checks it first, and without it OnFrameUpdate
        /// also skips the timeout rebuild of ordinary requests.
        /// </summary>
        protected INetWaitingWin   n_netWaitingWin;
		protected ProtoControler   p_protoControler;
		/// <summary>
		/// Worker thread that runs ProtoControler.Connect; replacing it on a new connect, a
		/// rebuild, a socket error or Destroy only drops the reference.
		/// </summary>
		protected Thread           t_sessionThread;

		/// <summary>
		/// True from SetBuild or SetReBuild until SetBuilt or Destroy; a timeout or a failed
		/// InteralSend also clears it just before judging a rebuild. While true, received messages
		/// go to the internal tables.
		/// </summary>
		protected bool             b_flag_building                    = false;
        /// <summary>
        /// Set only by SetReBuild; together with b_flag_building it keeps the total build limit
        /// active after connecting ends, and it makes the main session show the reconnect notice.
        /// </summary>
        protected bool             b_flag_rebuild                     = false;
		/// <summary>
		/// Gate for the whole session: set by SetBuild and SetReBuild, cleared only by Destroy;
		/// while false, sends are refused, received messages are dropped and OnFrameUpdate only
		/// dispatches.
		/// </summary>
		protected bool             b_flag_isBuilt                     = false;
        /// <summary>
        /// While true OnFrameUpdate skips all timeout and window handling; set when
        /// JudgeAndDoRebuild opens the timeout box, cleared by its confirm button or by Destroy.
        /// </summary>
        protected bool             b_flag_session_build_timeout_alert = false;
        /// <summary>
        /// Unity Time.time when the timeout box was last opened, used to keep it from reopening
        /// within 3 seconds.
        /// </summary>
        protected float            f_last_session_build_timeout_alert_time = 0.0f;

		/// <summary>
		/// Set on the connect thread after ProtoControler.Connect returns and cleared by
		/// OnSocketConnected; while building, it makes OnFrameUpdate apply the connecting notice
		/// and the total build limit.
		/// </summary>
		protected bool             b_connecting = false;

		/// <summary>
		/// Milliseconds a pending request, a connect, or a flagged SDK or login operation may run
		/// before the waiting window opens.
		/// </summary>
		protected int              i_maxWaitTime2notify;
		/// <summary>
		/// Configured response limit in milliseconds, copied into the effective limit at
		/// construction and on every ordinary response.
		/// </summary>
		protected int              i_maxWaitTime2rebuild;
		/// <summary>
		/// Effective response limit that OnFrameUpdate compares against; a rebuild is judged only
		/// once the oldest request has also passed the notify limit.
		/// </summary>
		protected int              i_realMaxWaitTime2rebuild;

		/// <summary>
		/// Recorded by SetBuild and emptied by Destroy.
		/// </summary>
		protected string           s_initBuildIP   = string.Empty;
		protected string           s_initBuildPort = string.Empty;

		/// <summary>
		/// Multicast delegate maintained by RegSessionBuiltEvent and UnRegSessionBuiltEvent.
		/// </summary>
		protected Action           a_SessionBuiltEvent = null;
		/// <summary>
		/// One-shot callback for the current connect attempt: run and cleared on connection,
		/// cleared without running on a socket error.
		/// </summary>
		private Action             a_socketConnectCallBack;

        /// <summary>
        /// Counts rebuild attempts. SetReBuild increments it, SetBuilt, Destroy and the confirm
        /// button zero it, and JudgeAndDoRebuild asks the player once it reaches 2.
        /// </summary>
        protected int              i_rebuild_count = 1;

        protected DateTime         d_startConnectingTime = DateTime.Now;
        /// <summary>
        /// Limit, compared as milliseconds, on the time from SetBuild or SetReBuild before a
        /// rebuild is judged; the constructor always overwrites this initial value.
        /// </summary>
        protected int              i_maxTotalBuildingTime2rebuild = 30;
        protected DateTime         d_startBuildingTime = DateTime.Now;


        /// <summary>
        /// Notification handlers consulted while building, keyed by code and filled by
        /// RegInteralNotifyHandler.
        /// </summary>
        protected Dictionary<InCodes, List<Action<ProtoRecv>>>        d_interal_notifyProtolHandler       = new Dictionary<InCodes, List<Action<ProtoRecv>>>();
		/// <summary>
		/// Build-phase pending requests. InteralSend adds the same sid here, to the two tables
		/// below and to the ordered list, and DoInteralProtoRecv removes it from all four;
		/// SetReBuild and Destroy clear them.
		/// </summary>
		protected Dictionary<uint, Action<ProtoSend, ProtoRecv>>      d_interal_responseProtoHandler      = new Dictionary<uint, Action<ProtoSend, ProtoRecv>>();

        protected Dictionary<uint, ProtoSend>                         d_interal_protoSendWaitingResp      = new Dictionary<uint, ProtoSend>();
        protected Dictionary<uint, DateTime>                          d_interal_protoReadyTime            = new Dictionary<uint, DateTime>();
        /// <summary>
        /// Sids in send order, so element 0 is the oldest request still waiting; OnFrameUpdate
        /// times out against its ready time.
        /// </summary>
        protected List<uint>                                          l_interal_protoSendSid              = new List<uint>();


		/// <summary>
		/// Notification handlers for the built session; an entry that exists but is empty still
		/// blocks the Lua fallback in DoProtoRecv.
		/// </summary>
		protected Dictionary<InCodes, List<Action<ProtoRecv>>>        d_notifyProtolHandler      = new Dictionary<InCodes, List<Action<ProtoRecv>>>();
        /// <summary>
        /// Ordinary pending requests, kept in step with the two tables and list below by Send and
        /// DoProtoRecv; only Destroy clears them.
        /// </summary>
        protected Dictionary<uint, Action<ProtoSend, ProtoRecv>>      d_responseProtoHandler     = new Dictionary<uint, Action<ProtoSend, ProtoRecv>>();

        protected Dictionary<uint, ProtoSend>                         d_protoSendWaitingResp     = new Dictionary<uint, ProtoSend>();
        protected Dictionary<uint, DateTime>                          d_protoReadyTime           = new Dictionary<uint, DateTime>();
        /// <summary>
        /// Same ordering rule as the internal list: index 0 is the oldest outstanding ordinary
        /// request.
        /// </summary>
        protected List<uint>                                          l_protoSendSid             = new List<uint>();

        /// <summary>
        /// Requests that Send could not transmit because the socket was down; their handlers sit in
        /// the parallel queue below at the same position, and Destroy clears both.
        /// </summary>
        protected Queue<ProtoSend>                                    q_proto2send               = new Queue<ProtoSend>();
        protected Queue<Action<ProtoSend, ProtoRecv>>                 q_proto2sendHandler        = new Queue<Action<ProtoSend, ProtoRecv>>();


        /// <summary>
        /// Main session type, shared by all sessions. It selects the reading that Ping and
        /// PingWithUnpack report and limits most waiting-window calls to that session; Destroy
        /// assigns it.
        /// </summary>
        protected static SessionType e_mainSession = SessionType.None;
        /// <summary>
        /// Set by OpenWaitWin; it takes effect in OnFrameUpdate only when no higher-priority case
        /// has returned first.
        /// </summary>
        protected static bool b_openWaitingWin = false;

        /// <summary>
        /// Flag and start time for an SDK operation; OnFrameUpdate shows the SDK notice once the
        /// flag has been on longer than the notify limit.
        /// </summary>
        protected static bool s_SDKSession = false;
        protected static DateTime d_sdkSessionTime = DateTime.Now;
        /// <summary>
        /// Same rule as the SDK pair, for the login manager notice.
        /// </summary>
        protected static bool b_LoginMgrSession = false;
        protected static DateTime d_loginMgrSessionTime = DateTime.Now;

        public static long l_sendTimeDur = -1;
        /// <summary>
        /// Last ping readings; -1 means no reading yet, and the getters report any negative value
        /// as 0.
        /// </summary>
        protected static long l_logicSessionPing = -1;
        protected static long l_fightSessionPing = -1;
        protected static long l_logicSessionPingWithUnpack = -1;
        protected static long l_fightSessionPingWithUnpack = -1;

        /// <summary>
        /// Number of messages received in the current burst; see RecvProtoAdditionSec.
        /// </summary>
        private static int    i_protosDuringSec = 0;
        private static DateTime d_lastRecvProtoDateTime;


        /// <summary>
        /// Static, so the window is shown by whichever session's OnFrameUpdate reaches that check.
        /// </summary>
        public static void OpenWaitWin(bool _openWaitingWin)
        {
            Session.b_openWaitingWin = _openWaitingWin;
        }

        /// <summary>
        /// The time is restamped on every call, so the SDK notice appears only after the flag has
        /// stayed on longer than i_maxWaitTime2notify since the last change.
        /// </summary>
        public static void SetSDKSession(bool _enable)
        {
            Session.s_SDKSession = _enable;
            Session.d_sdkSessionTime = DateTime.Now;
        }

        public static void SetLoginMgrSession(bool _enable)
        {
            Session.b_LoginMgrSession = _enable;
            Session.d_loginMgrSessionTime = DateTime.Now;
        }

        /// <summary>
        /// Reads the field of the main session type. Any other main type, or a reading below zero,
        /// yields 0; for example, main LogicSession with l_logicSessionPing at -1 returns 0.
        /// </summary>
        public static long Ping
        {
            get
            {
                if(e_mainSession == SessionType.LogicSession)
                {
                    return l_logicSessionPing>=0 ? l_logicSessionPing : 0;
                }
                else if(e_mainSession == SessionType.FightSession)
                {
                    return l_fightSessionPing>=0 ? l_fightSessionPing : 0;
                }

                return 0;
            }
        }

        /// <summary>
        /// Fed each matched response's NetWorkInterval, and -1 on Destroy; the base implementation
        /// stores nothing.
        /// </summary>
        public virtual void SetPing(long _ping)
        {
           
        }

        /// <summary>
        /// Same selection and clamping as Ping, over the WithUnpack fields.
        /// </summary>
        public static long PingWithUnpack
        {
            get
            {
                if(e_mainSession == SessionType.LogicSession)
                {
                    return l_logicSessionPingWithUnpack>=0 ? l_logicSessionPingWithUnpack : 0;
                }
                else if(e_mainSession == SessionType.FightSession)
                {
                    return l_fightSessionPingWithUnpack>=0 ? l_fightSessionPingWithUnpack : 0;
                }

                return 0;
            }
        }

        /// <summary>
        /// Fed NetWorkIntervalWithUnpack from each matched response, and -1 on Destroy; the base
        /// implementation stores nothing.
        /// </summary>
        public virtual void SetPingWithUnpack(long _ping)
        {

        }
       
        /// <summary>
        /// Counts messages since the last gap of more than one second, not a fixed-window rate.
        /// </summary>
        public static int ProtosDuringSec
        {
            get
            {
                return Session.i_protosDuringSec;
            }
        }

        /// <summary>
        /// Called once per received message on both paths. A gap over 1000 ms restarts the count
        /// before it increments: messages at 0, 0.6 and 1.4 s give 3, and a next one at 3.0 s gives
        /// 1. The first call always restarts, because the stored time starts at DateTime.MinValue.
        /// </summary>
        public static void RecvProtoAdditionSec()
        {
            var now = DateTime.Now;
            if((now - Session.d_lastRecvProtoDateTime).TotalMilliseconds > 1000)
            {
                Session.i_protosDuringSec = 0;
            }

            Session.i_protosDuringSec++;
            Session.d_lastRecvProtoDateTime = now;
        }

		/// <summary>
		/// Limits are stored in milliseconds, and the effective rebuild limit starts equal to the
		/// configured one. The ProtoControler made here is the only one this class creates; later
		/// code just disconnects and reconnects it.
		/// </summary>
		protected Session(SessionType _sessionType, int _maxWaitTime2notify, int _maxWaitTime2rebuild, int _maxTotalBuildingTime2rebuild, INetWaitingWin _netWaitingWin)
		{
            this.SessionType = _sessionType;

			this.n_netWaitingWin	        = _netWaitingWin;
			this.i_maxWaitTime2notify	    = _maxWaitTime2notify;
			this.i_maxWaitTime2rebuild	    = _maxWaitTime2rebuild;
			this.i_realMaxWaitTime2rebuild	= _maxWaitTime2rebuild;
            this.i_maxTotalBuildingTime2rebuild = _maxTotalBuildingTime2rebuild;

			this.p_protoControler           = new ProtoControler(4096, 100);
		}

		/// <summary>
		/// True from SetBuild or SetReBuild until Destroy, including while the connection is still
		/// being made.
		/// </summary>
		public bool IsBuilt
		{
			get
            {
                return this.b_flag_isBuilt;
            }
		}

        /// <summary>
        /// p_protoControler.DispatchMsg runs first, even for a session that is not built. The
        /// checks after it run in priority order, and the first branch that returns ends the frame:
        /// build-phase timeouts on the oldest internal request, on connecting and on total build
        /// time; then ordinary-request timeouts; then the reconnect, SDK, login and explicit
        /// notices. Only if none of these returned does the main session close the window. Each
        /// timeout clears b_flag_building before JudgeAndDoRebuild.
        /// </summary>
        public virtual void OnFrameUpdate()
		{
            this.p_protoControler.DispatchMsg();

            /// 会话没有创建
            if(!this.b_flag_isBuilt)
            {
                return;
            }

            // 会话很诡异的超时了
            if(b_flag_session_build_timeout_alert) return;

            /// 正在创建会话
            if(this.b_flag_building)
            {
                // Only the oldest pending build request is checked; once it is past the notify
                // limit nothing below runs this frame.
                if(l_interal_protoSendSid.Count > 0)
                {
                    uint testSid;
                    // InteralSend and DoInteralProtoRecv keep the list and the ready-time table in
                    // step; if an entry is missing, the mismatch is logged and this frame's checks
                    // stop.
                    if(!d_interal_protoReadyTime.TryGetValue(testSid = l_interal_protoSendSid[0], out DateTime readyTime))
                    {
                        CatDebugger.LogError($"Session.OnFrameUpdate d_interal_protoReadyTime.Count={d_interal_protoReadyTime.Count} 和 l_interal_protoSendSid.Count={l_interal_protoSendSid.Count} 不匹配 ");
                        return;
                    }

                    var testTimeSpan = DateTime.Now - readyTime;

                    // A rebuild needs both limits exceeded, because the inner check runs only past
                    // the notify limit. Example: with notify 3000 and rebuild 10000, the window
                    // opens at 4 s and the rebuild is judged at 11 s.
                    if(testTimeSpan.TotalMilliseconds > this.i_maxWaitTime2notify)
                    {
                        if(this.n_netWaitingWin != null && Session.e_mainSession == this.SessionType)
                        {
							this.n_netWaitingWin.OpenWaitting(0);
                        }

                        DateTime timeNow = DateTime.Now;

                        TimeSpan testTimeSpan2 = timeNow - readyTime;
                        if(testTimeSpan2.TotalMilliseconds > this.i_realMaxWaitTime2rebuild)
                        {
                            CatDebugger.Log($"会话创建网络通讯超时 SessionType : {this.SessionType}");

                            // Cleared before judging, so ReBuild starts outside the building state
                            // and a later Send, which judges a rebuild only when not building, is
                            // not held back.
                            this.b_flag_building = false;

                            // 是否重建会话
                            this.JudgeAndDoRebuild();
                        }


                        return;
                    }
                }
            
                // 可能是主线专门去建立通讯,这里只处理Session 中连接 总超时处理
                if(this.b_connecting)
                {                
                    if(n_netWaitingWin != null && e_mainSession == this.SessionType)
                    {
                        var connectingTimeSpan = DateTime.Now - d_startConnectingTime;
                        if(connectingTimeSpan.TotalMilliseconds > this.i_maxWaitTime2notify)
                        {
                            n_netWaitingWin.OpenWaitting(1);
                        }
                    }

                    DateTime timeNow = DateTime.Now;

                    TimeSpan testTimeSpan2 = timeNow - d_startBuildingTime;
                    if(testTimeSpan2.TotalMilliseconds > this.i_maxTotalBuildingTime2rebuild)
                    {
                        CatDebugger.Log($"会话创建网络通讯超时（总时间超时） SessionType : {this.SessionType}");

                        this.b_flag_building = false;

                        // 是否重建会话
                        this.JudgeAndDoRebuild();
                    }

                    return; ///指定退出等待 -- 构建中
                }
                // 补变量改前的 后门 - 进入过重连 但发送通讯线断开
                else if(this.b_flag_rebuild)
                {
                    // Applies the same total build limit after connecting has ended but before
                    // SetBuilt; if the limit is not exceeded, control continues to the notices
                    // below.
                    DateTime timeNow = DateTime.Now;
                    var testTimeSpan2 = timeNow - d_startBuildingTime;
                    if(testTimeSpan2.TotalMilliseconds > this.i_maxTotalBuildingTime2rebuild)
                    {
                        CatDebugger.Log($"会话创建网络通讯超时（总时间超时） SessionType : {this.SessionType}");

                        this.b_flag_building = false;

                        // 是否重建会话
                        this.JudgeAndDoRebuild();
                        return;
                    }
                }


            }
            else if(l_protoSendSid.Count > 0)
            {
                uint testSid;
                // Send and DoProtoRecv keep this list and table in step; if an entry is missing,
                // it is logged and the frame ends.
                if(!d_protoReadyTime.TryGetValue(testSid = l_protoSendSid[0], out DateTime readyTime))
                {
                    CatDebugger.LogError($"Session.OnFrameUpdate d_protoReadyTime.Count={d_protoReadyTime.Count} 和 l_protoSendSid.Count={l_protoSendSid.Count} 不匹配 ");
                    return;
                }

                // Without a waiting window, or when this is not the main session, an overdue
                // ordinary request neither opens a notice nor triggers a rebuild.
                if(n_netWaitingWin != null)
                {
                    var testTimeSpan = DateTime.Now - readyTime;

                    if(testTimeSpan.TotalMilliseconds > this.i_maxWaitTime2notify && Session.e_mainSession == SessionType)
                    {
                        n_netWaitingWin.OpenWaitting((int)EWaittingType.PING);
                        {
                            DateTime timeNow = DateTime.Now;
                            TimeSpan testTimeSpan2 = timeNow - readyTime;
                            // Compared against the effective limit, which every ordinary response
                            // resets.
                            if(testTimeSpan2.TotalMilliseconds > this.i_realMaxWaitTime2rebuild)
                            {
                                CatDebugger.Log($"会话网络通讯超时 SessionType : {this.SessionType}");

                                this.b_flag_building = false;

                                // 是否重建会话
                                this.JudgeAndDoRebuild();
                            }
                        }
                        return;
                    }
                }
            }

            // Shown while a rebuild is past connecting and not yet timed out; it takes precedence
            // over the SDK, login and explicit notices.
            if(b_flag_building && b_flag_rebuild)
            {
                if(n_netWaitingWin != null && e_mainSession == SessionType)
                {
                    n_netWaitingWin.OpenWaitting((int)EWaittingType.FIGHT_SESSION_RECONNECT);
                    return;
                }
            }

            // The SDK and login notices are not limited to the main session; any session with a
            // window that reaches here can open them.
            if(n_netWaitingWin != null && Session.s_SDKSession)
            {
                TimeSpan testTimeSpan = DateTime.Now - Session.d_sdkSessionTime;
                if(testTimeSpan.TotalMilliseconds > this.i_maxWaitTime2notify )
                {
                    n_netWaitingWin.OpenWaitting((int)EWaittingType.SDKSESSION);
                    return;
                }
            }

            if(n_netWaitingWin != null && Session.b_LoginMgrSession)
            {
                TimeSpan testTimeSpan = DateTime.Now - Session.d_loginMgrSessionTime;
                if(testTimeSpan.TotalMilliseconds > this.i_maxWaitTime2notify )
                {
                    n_netWaitingWin.OpenWaitting((int)EWaittingType.LOGINMGR);
                    return;
                }
            }

            /// 显示通讯等待窗口
            if(n_netWaitingWin != null && Session.b_openWaitingWin)
            {
                n_netWaitingWin.OpenWaitting((int)EWaittingType.OPENWAITINGWIN);
                return;
            }

            /// 关闭通讯等待窗口
            if(n_netWaitingWin != null && Session.e_mainSession == SessionType)
            {
                n_netWaitingWin.CloseWaitting((int)EWaittingType.CLSODE);
            }
          
        }
			
        /// <summary>
        /// Adds to a multicast delegate: registering the same action twice makes it run twice, and
        /// each unregister removes one occurrence.
        /// </summary>
        public void RegSessionBuiltEvent(Action _event)
        {
            this.a_SessionBuiltEvent += _event;
        }

        public void UnRegSessionBuiltEvent(Action _event)
        {
            this.a_SessionBuiltEvent -= _event;
        }

        public  void RegNotifyHandler(InCodes _code, Action<ProtoRecv> _handler)
		{
            // On a missing code, TryGetValue leaves handlerList null, so a new list is created and
            // stored under that code.
            if(!this.d_notifyProtolHandler.TryGetValue(_code, out List<Action<ProtoRecv>> handlerList))
            {
                if(handlerList == null)
                {
                    handlerList = new List<Action<ProtoRecv>>();
                }
                this.d_notifyProtolHandler.Add(_code, handlerList);
            }

            // A handler already in the list is skipped, so each one appears at most once per code.
            if(!handlerList.Contains(_handler))
            {
                handlerList.Add(_handler);
            }
		}

        /// <summary>
        /// Removes the handler but keeps the code's list even when it becomes empty; that empty
        /// entry then stops DoProtoRecv from passing the code to Lua.
        /// </summary>
        public  void UnregNotifyHandler(InCodes _code, Action<ProtoRecv> _handler)
		{
            if(!this.d_notifyProtolHandler.TryGetValue(_code, out List<Action<ProtoRecv>> handlerList))
            {
                return;
            }

            if(handlerList != null && handlerList.Contains(_handler))
            {
                handlerList.Remove(_handler);
            }
		}

        /// <summary>
        /// Same rules as RegNotifyHandler, on the table consulted while building.
        /// </summary>
        public void RegInteralNotifyHandler(InCodes _code, Action<ProtoRecv> _handler)
        {
            if(!this.d_interal_notifyProtolHandler.TryGetValue(_code, out List<Action<ProtoRecv>> handlerList))
            {
                if(handlerList == null)
                {
                    handlerList = new List<Action<ProtoRecv>>();
                }
                this.d_interal_notifyProtolHandler.Add(_code, handlerList);
            }

            if(!handlerList.Contains(_handler))
            {
                handlerList.Add(_handler);
            }
        }

        /// <summary>
        /// Same rules as UnregNotifyHandler, on the build-phase table.
        /// </summary>
        public void UnregInteralNotifyHandler(InCodes _code, Action<ProtoRecv> _handler)
        {
            List<Action<ProtoRecv>> handlerList;
            if(!this.d_interal_notifyProtolHandler.TryGetValue(_code, out handlerList))
            {
                return;
            }

            if(handlerList != null && handlerList.Contains(_handler))
            {
            handlerList.Remove(_handler);
            }
        }

        /// <summary>
        /// Rebuilds at once while fewer than two attempts are counted. From two on it asks the
        /// player instead, at most once per 3 seconds of Unity time; a call inside that window does
        /// nothing. While the box is up, the alert flag suspends OnFrameUpdate's checks. Cancel
        /// asks the game to log in again.
        /// </summary>
        protected void JudgeAndDoRebuild()
        {
            if(this.i_rebuild_count >= 2)
            {
                if(Time.time - f_last_session_build_timeout_alert_time > 3.0f)
                {
                    // Clears the alert so the frame checks resume, and zeroes the count so the
                    // next timeout rebuilds without asking.
                    System.Action confirm = () => {
                        this.b_flag_session_build_timeout_alert = false;
                        this.i_rebuild_count = 0;
                        this.ReBuild();
                    }; 

                    f_last_session_build_timeout_alert_time = Time.time;
                    this.b_flag_session_build_timeout_alert = true;
                    string content = RefLanguage.GetLanguage("NetWorkTimeOut").Content;
                    string leftButton = RefLanguage.GetLanguage("Cancel").Content;
                    string confirmButton = RefLanguage.GetLanguage("Confirm").Content;
                    GameMessage.NetConfirmCancelBox( content, leftButton, confirmButton, confirm, () => {
                        CatGame.Instance.ReLogin();
                    }, string.Empty);
                }
            }
            else
            {
                this.ReBuild();
            }
        }

        /// <summary>
        /// Empty hook called by JudgeAndDoRebuild; the base class does not reconnect by itself.
        /// </summary>
        protected virtual void ReBuild()
        {
        }

        protected virtual void OnBuilt()
        {

        }

		/// <summary>
		/// Starts a first build: marks the session built and building, stamps the build start for
		/// the total limit and clears the rebuild flag, so incoming messages use the internal
		/// tables until SetBuilt. The rebuild count is left as it is.
		/// </summary>
		protected void SetBuild(string _initBuildIP, string _initBuildPort)
		{
			this.b_flag_isBuilt = true;
            this.b_flag_building = true;

            this.d_startBuildingTime = System.DateTime.Now;

            this.b_flag_rebuild  = false;

			this.s_initBuildIP = _initBuildIP;
			this.s_initBuildPort = _initBuildPort;
		}

		/// <summary>
		/// Starts a rebuild. It differs from SetBuild by setting the rebuild flag, counting the
		/// attempt, disconnecting the controller and emptying the build-phase pending tables so old
		/// sids cannot match. The ordinary pending tables and the send queues are kept.
		/// </summary>
		protected void SetReBuild()
		{
            this.b_flag_isBuilt = true;
            this.b_flag_building = true;

            this.d_startBuildingTime = System.DateTime.Now;

            this.b_flag_rebuild  = true;

            // Starting from the initial count of 1, one SetReBuild reaches 2, so the next timeout
            // shows the confirm box instead of rebuilding silently.
            i_rebuild_count++;

            if(this.t_sessionThread != null && this.t_sessionThread.IsAlive)
            {
                // 连接线程不能中止（Thread.Abort 已不受支持），下面断开连接后它自行结束
            }

			this.t_sessionThread = null;

			this.p_protoControler.Disconnect();

			this.d_interal_responseProtoHandler.Clear();

            this.d_interal_protoSendWaitingResp.Clear();
            this.d_interal_protoReadyTime.Clear();
            this.l_interal_protoSendSid.Clear();
		}

        /// <summary>
        /// Ends building: messages now go to the ordinary tables. The count returns to 0, so two
        /// more SetReBuild calls are needed before JudgeAndDoRebuild asks the player.
        /// </summary>
        protected void SetBuilt()
		{
            this.b_flag_building = false;
            this.b_flag_rebuild = false;

            i_rebuild_count = 0; 
		}

		/// <summary>
		/// Disconnects the current connection, keeps the callback for OnSocketConnected, and starts
		/// a worker thread with the ip and port passed as a string array.
		/// </summary>
		protected void SocketConnect(string _ip, string _port, byte[] _connectDest, bool _protoEncryption, Action _socketConnectCallBack, bool _socketOpNodelay = false)
		{
            CatDebugger.Log($"Session.SocketConnect : SessionType:{this.SessionType} Ip:{_ip} Port:{_port}");

            if(this.t_sessionThread != null && this.t_sessionThread.IsAlive)
            {
                // 连接线程不能中止（Thread.Abort 已不受支持），下面断开连接后它自行结束
            }

            this.t_sessionThread = null;

            this.p_protoControler.Disconnect();
            this.a_socketConnectCallBack = _socketConnectCallBack;

			this.t_sessionThread = new Thread
            (delegate(object host) 
            {
                // Assigned, not added, so the controller reports only to this session and replaces
                // any earlier handlers; the wiring happens before Connect.
                this.p_protoControler.a_SocketConnectedEvent = this.OnSocketConnected;
                this.p_protoControler.a_SocketErrorEvent = this.OnSocketError;
                this.p_protoControler.a_ProtoRecvEvent = this.OnProtoRecv;

                string[] host_port = (string[])host;
			    this.p_protoControler.Connect(host_port[0], int.Parse(host_port[1]), _connectDest, _protoEncryption, _socketOpNodelay);

                // Set only after Connect returns on the worker thread, so the connecting notice is
                // timed from that point.
                this.b_connecting = true;
                this.d_startConnectingTime = DateTime.Now;
            });

			this.t_sessionThread.Start(new string[] {_ip, _port});
		}

		/// <summary>
		/// Ends the connecting phase and runs the stored callback once; clearing it keeps a second
		/// connected event from repeating it.
		/// </summary>
		protected void OnSocketConnected(ProtoControler _protoControler)
		{
            CatDebugger.Log("Session.SocketConnectedEvent");

            this.b_connecting = false;

            if(this.a_socketConnectCallBack != null)
            {
                this.a_socketConnectCallBack();
                this.a_socketConnectCallBack = null;
            }
            else
            {
                CatDebugger.Log("Session.SocketConnectCallBack is null");
            }
		}

		/// <summary>
		/// Drops the thread reference, disconnects, forgets the pending connect callback, then
		/// hands control to the OnSessionErr hook, which is empty here.
		/// </summary>
		protected void OnSocketError(ProtoControler _protoControler, SocketException _e)
		{
            CatDebugger.LogWarning($"Session.OnSocketError : msg {_e.Message} - errorCode {_e.ErrorCode}");

			if(this.t_sessionThread != null && this.t_sessionThread.IsAlive)
			{
				// 连接线程不能中止（Thread.Abort 已不受支持），下面断开连接后它自行结束
			}

			this.t_sessionThread = null;

			this.p_protoControler.Disconnect();
            this.a_socketConnectCallBack = null;

            this.OnSessionErr();
		}

		/// <summary>
		/// Receive entry point. Messages for a session that is not built are logged and dropped;
		/// otherwise b_flag_building picks the path, so a message that arrives during a build is
		/// matched only against requests sent with InteralSend.
		/// </summary>
		protected void OnProtoRecv(ProtoRecv _protoRecv)
		{
            if(!this.b_flag_isBuilt)
            {
                CatDebugger.LogError($"Session.ProtoRecvEvent err : 回话已经关闭 协议号:{_protoRecv.InCode} sid:{_protoRecv.Sid}");
                return;
            }

            if(this.b_flag_building)
            {
                this.DoInteralProtoRecv(_protoRecv);
            }
            else
            {
                this.DoProtoRecv(_protoRecv);
            }
		}

        /// <summary>
        /// Notifications go to every handler registered for the code, in registration order.
        /// Responses are matched by sid: the handler entry is removed first, then the sid is
        /// removed from the list and from the request and ready-time tables. Only if all three held
        /// the sid are the times stamped, the ping hooks fed and the handler run; otherwise it logs
        /// and returns.
        /// </summary>
        private void DoProtoRecv(ProtoRecv _protoRecv)
        {
            Session.RecvProtoAdditionSec();

            mgDebug.NetRecv(_protoRecv.Info());

            MessageType msgType = _protoRecv.MsgType;
            uint        sid     = _protoRecv.Sid;
            InCodes     inCode  = _protoRecv.InCode;

            if(msgType == MessageType.Notify)
            {
                List<Action<ProtoRecv>> list;
                if(d_notifyProtolHandler.TryGetValue(_protoRecv.InCode, out list)) 
                {
                    if(list != null && list.Count > 0)
                    {
                        for(int i = 0; i < list.Count; i++)
                        {
                            Action<ProtoRecv> handler = list[i];
                            if(handler != null)
                            {
                                handler(_protoRecv);
                            }
                        }
                    }
                }
                else
                {
                    // A code with no entry at all goes to Lua when the Lua facade exists, except
                    // the ping notification, which is dropped silently; the log line is written
                    // either way.
                    if(inCode != InCodes.PingNotify)
                    {
                        if(LuaFramework.AppFacade.Instance != null)
                        {
                            CatDebugger.Log($"Session.DoProtoRecv : Lua handle 协议号:{inCode}");
                            LuaFramework.AppFacade.Instance.SendMessageCommand("NetMessage", inCode.ToString(), _protoRecv.GetProtoBodyStream());
                        }

                        CatDebugger.Log($"Session.DoProtoRecv err : 找不到通知处理器 协议号:{inCode}");
                    }
                }
            }
            else if(msgType == MessageType.Response)
            {
                // Any ordinary response restores the effective rebuild limit, even one with no
                // handler.
                this.i_realMaxWaitTime2rebuild = this.i_maxWaitTime2rebuild;

                Action<ProtoSend, ProtoRecv> handler;
                if(d_responseProtoHandler.TryGetValue(sid, out handler))
                {
                    if(!d_responseProtoHandler.Remove(sid))
                        CatDebugger.LogError("移除不掉");

                    ProtoSend sendProto;
                    DateTime readyTime;

                    bool sidNOExist = false;
                    if(l_protoSendSid.Contains(sid))
                    {
                        if(!l_protoSendSid.Remove(sid))
                            CatDebugger.LogError("移除不掉");
                    }
                    else
                    {
                        sidNOExist = true;
                        CatDebugger.LogError($"Session.DoProtoRecv err : 找不到会话编号 协议号:{inCode} sid:{sid}");
                    }

                    if(d_protoSendWaitingResp.TryGetValue(sid, out sendProto))
                    {
                        if(!d_protoSendWaitingResp.Remove(sid))
                            CatDebugger.LogError("移除不掉");
                    }
                    else
                    {
                        sidNOExist = true;
                        CatDebugger.LogError($"Session.DoProtoRecv err : 找不到响应协议对应的发送协议 协议号:{inCode} sid:{sid}");
                    }
                    
                    if(d_protoReadyTime.TryGetValue(sid, out readyTime))
                    {
                        if(!d_protoReadyTime.Remove(sid))
                            CatDebugger.LogError("移除不掉");
                    }
                    else
                    {
                        sidNOExist = true;
                        CatDebugger.LogError($"Session.DoProtoRecv err : 找不到响应协议对应的就绪时间 协议号:{inCode} sid:{sid}");
                    }

                    if(sidNOExist)
                        return;

                    // Stamping both times lets the response compute the intervals that are passed
                    // to the ping hooks next.
                    _protoRecv.RequestTime  = readyTime;
                    _protoRecv.ResponseTime = DateTime.Now;

                    this.SetPing(_protoRecv.NetWorkInterval);
                    this.SetPingWithUnpack(_protoRecv.NetWorkIntervalWithUnpack);

                    handler(sendProto, _protoRecv);

                    // Each handled response is reported to the game guide with the sent request's
                    // code and the received code.
                    Singleton<GameGuideManager>.Instance.GuideListenRespondHandler((int)sendProto.Code,_protoRecv.InCode);
                }
                else if(LuaFramework.AppFacade.Instance != null)
                {
                    CatDebugger.Log($"Session.DoProtoRecv : Lua handle 协议号:{inCode}");
                    LuaFramework.AppFacade.Instance.SendMessageCommand("NetMessage", inCode.ToString(), _protoRecv.GetProtoBodyStream());
                }
                else
                {
                    CatDebugger.Log($"Session.DoProtoRecv log : 找不到响应处理器 协议号:{inCode} sid:{sid} ");
                }
            }
            else
            {
                CatDebugger.LogError($"Session.DoProtoRecv err : 消息类型错误 协议号:{inCode} sid:{sid} msgType:{msgType}");
            }
        }

        /// <summary>
        /// Build-phase counterpart of DoProtoRecv, using the internal tables. Unlike it, responses
        /// do not reset the effective rebuild limit, do not notify the game guide and are never
        /// passed to Lua; a response without a handler is logged as an error.
        /// </summary>
        private void DoInteralProtoRecv(ProtoRecv _protoRecv)
        {
            Session.RecvProtoAdditionSec();

            mgDebug.NetRecv(_protoRecv.Info());

            MessageType msgType = _protoRecv.MsgType;
            uint        sid     = _protoRecv.Sid;
            InCodes     inCode  = _protoRecv.InCode;

            if(msgType == MessageType.Notify)
            {
                List<Action<ProtoRecv>> list;
                if(d_interal_notifyProtolHandler.TryGetValue(_protoRecv.InCode, out list)) 
                {
                    if(list != null && list.Count > 0)
                    {
                        for(int i = 0; i < list.Count; i++)
                        {
                            Action<ProtoRecv> handler = list[i];
                            if(handler != null)
                            {
                                handler(_protoRecv);
                            }
                        }
                    }
                }
                else
                {
                    if(inCode != InCodes.PingNotify)
                    {
                        if(LuaFramework.AppFacade.Instance != null)
                        {
                            CatDebugger.Log($"Session.DoProtoRecv : Lua handle 协议号:{inCode}");
                            LuaFramework.AppFacade.Instance.SendMessageCommand("NetMessage", inCode.ToString(), _protoRecv.GetProtoBodyStream());
                        }

                        CatDebugger.Log($"Session.DoInteralProtoRecv err : 找不到通知处理器 协议号:{inCode}");
                    }
                }
            }
            else if(msgType == MessageType.Response)
            {
                Action<ProtoSend, ProtoRecv> handler;
                if(d_interal_responseProtoHandler.TryGetValue(sid, out handler))
                {
                    d_interal_responseProtoHandler.Remove(sid);

                    ProtoSend sendProto;
                    DateTime readyTime;

                    bool sidNOExist = false;
                    if(l_interal_protoSendSid.Contains(sid))
                        l_interal_protoSendSid.Remove(sid);
                    else
                    {
                        sidNOExist = true;
                        CatDebugger.LogError($"Session.DoInteralProtoRecv err : 找不到会话编号 协议号:{inCode} sid:{sid}");
                    }

                    if(d_interal_protoSendWaitingResp.TryGetValue(sid, out sendProto))
                        d_interal_protoSendWaitingResp.Remove(sid);
                    else
                    {
                        sidNOExist = true;
                        CatDebugger.LogError($"Session.DoInteralProtoRecv err : 找不到响应协议对应的发送协议 协议号:{inCode} sid:{sid}");
                    }
                    
                    if(d_interal_protoReadyTime.TryGetValue(sid, out readyTime))
                        d_interal_protoReadyTime.Remove(sid);
                    else
                    {
                        sidNOExist = true;
                        CatDebugger.LogError($"Session.DoInteralProtoRecv err : 找不到响应协议对应的就绪时间 协议号:{inCode} sid:{sid}");
                    }

                    if(sidNOExist)
                        return;

                    _protoRecv.RequestTime  = readyTime;
                    _protoRecv.ResponseTime = DateTime.Now;

                    this.SetPing(_protoRecv.NetWorkInterval);
                    this.SetPingWithUnpack(_protoRecv.NetWorkIntervalWithUnpack);

                    handler(sendProto, _protoRecv);
                }
                else
                {
                    CatDebugger.LogError($"Session.DoInteralProtoRecv log : 找不到响应处理器 协议号:{inCode} sid:{sid} ");
                }
            }
            else
            {
                CatDebugger.LogError($"Session.DoInteralProtoRecv err : 消息类型错误 协议号:{inCode} sid:{sid} msgType:{msgType}");
            }
        }

        /// <summary>
        /// 外部会话发送协议
        /// </summary>
        public void Send(ProtoSend _protoSend, Action<ProtoSend, ProtoRecv> _handler, bool rebuildSend = false)
        {
            // Only responses with a handler are tracked: their sid goes into the four pending
            // structures, and Dictionary.Add throws if that sid is still pending. A notify message
            // or a null handler is still sent but logged as an error. When disconnected, the
            // request and handler are queued together and, unless a build is under way, a rebuild
            // is judged.
            if(!this.b_flag_isBuilt)
            {
                CatDebugger.LogError($"Session.Send err : 会话已经关闭 协议号:{_protoSend.OutCode}");
                return;
            }

            if(this.p_protoControler.IsConnected)
            {
                if(!_protoSend.IsNotifyMsg && _handler != null)
                {
                    uint addId = _protoSend.Sid;

                    d_responseProtoHandler.Add(addId, _handler);
                    d_protoSendWaitingResp.Add(addId, _protoSend);
                    d_protoReadyTime.Add(addId, System.DateTime.Now);
                    l_protoSendSid.Add(addId);
                }
                else
                {
                    CatDebugger.LogError("发送错误");
                }

                // The packed request is sent whether or not it was tracked.
                this.p_protoControler.Send(_protoSend.Pack() , _protoSend.Dest);

                if(rebuildSend)
                {
                    mgDebug.NetSend("<color=blue>Rebuild Send : </color> " + _protoSend.Info());
                }
                else
                {
                    mgDebug.NetSend(_protoSend.Info());
                }
            }
            else
            {
                CatDebugger.LogError("发送错误连接断开");

                // Both queues gain one entry per failed send, so equal positions pair a request
                // with its handler.
                q_proto2send.Enqueue(_protoSend);
                q_proto2sendHandler.Enqueue(_handler);

                // During a build, the build already in progress is left to finish.
                if(!this.b_flag_building)
                    this.JudgeAndDoRebuild();
            }
        }

        /// <summary>
        /// for luaframework.invoke
        /// asynchronous
        /// </summary>
        public void SendForLua(ProtoSend _protoSend)
        {
            // Sends only while connected. Nothing is tracked, queued or retried, and a
            // disconnected call does nothing and logs nothing.
            if(!this.b_flag_isBuilt)
            {
                CatDebugger.LogError($"Session.Send err : 会话已经关闭 协议号:{_protoSend.OutCode}");
                return;
            }

            if(this.p_protoControler.IsConnected)
            {
                this.p_protoControler.Send(_protoSend.Pack() , _protoSend.Dest);
            }

        }

        /// <summary>
        /// 内建会话发送协议
        /// </summary>
        public void InteralSend(ProtoSend _protoSend, Action<ProtoSend, ProtoRecv> _responseProtoHandler)
        {
            // Build-phase send. Tracking follows the same rule as Send but uses the internal
            // tables, and notify messages are not logged. A disconnected socket clears
            // b_flag_building and judges a rebuild at once without queuing the request.
            if(!this.b_flag_isBuilt)
            {
                CatDebugger.LogError($"Session.InteralSend err : 回话已经关闭 协议号:{_protoSend.OutCode}");
                return;
            }

			if(this.p_protoControler.IsConnected)
			{
                if(!_protoSend.IsNotifyMsg && _responseProtoHandler != null)
                {
                    uint addId = _protoSend.Sid;

                    d_interal_responseProtoHandler.Add(addId, _responseProtoHandler);
                    d_interal_protoSendWaitingResp.Add(addId, _protoSend);
                    d_interal_protoReadyTime.Add(addId, System.DateTime.Now);
                    l_interal_protoSendSid.Add(addId);
                }

	            this.p_protoControler.Send(_protoSend.Pack() , _protoSend.Dest);
                mgDebug.NetSend(_protoSend.Info());
			}
            else
            {
                this.b_flag_building = false;
                JudgeAndDoRebuild();
            }
        }
			
		public virtual void Destroy()
		{
            // Makes LogicSession main if this is the logic session; any other type makes
            // FightSession main.
            Session.e_mainSession = this.SessionType == NetClient.SessionType.LogicSession ? SessionType.LogicSession : SessionType.FightSession;

            // Feeds -1 through the hooks so that an override can mark its reading as empty.
            this.SetPing(-1);
            this.SetPingWithUnpack(-1);

			this.s_initBuildIP    = string.Empty;
			this.s_initBuildPort  = string.Empty;

			// Resets the session to the unbuilt state: endpoint, pending tables and send queues
			// are emptied, the controller is disconnected and every flag and the count are
			// cleared. Registered notification handlers and built-event subscribers are kept.
			this.d_interal_responseProtoHandler.Clear();

            this.d_interal_protoSendWaitingResp.Clear();
            this.d_interal_protoReadyTime.Clear();
            this.l_interal_protoSendSid.Clear();


			this.d_responseProtoHandler.Clear();

            this.d_protoSendWaitingResp.Clear();
            this.d_protoReadyTime.Clear();
            this.l_protoSendSid.Clear();

            this.q_proto2send.Clear();
            this.q_proto2sendHandler.Clear();


			if(this.p_protoControler.IsConnected)
			{
				this.p_protoControler.Disconnect();
			}

			if(this.t_sessionThread != null && this.t_sessionThread.IsAlive)
			{
    			// 连接线程不能中止（Thread.Abort 已不受支持），下面断开连接后它自行结束
			}

			this.t_sessionThread = null;

			this.b_flag_building = false;
            this.b_flag_rebuild  = false;
			this.b_flag_isBuilt  = false;

            // Clearing the alert lets a later build run OnFrameUpdate's checks again even if the
            // timeout box was never confirmed.
            this.b_flag_session_build_timeout_alert = false;
            this.f_last_session_build_timeout_alert_time = 0.0f;

            this.i_rebuild_count = 0;

            this.b_connecting = false;
		}

        /// <summary>
        /// Empty hook run by OnSocketError after the socket has been disconnected.
        /// </summary>
        protected virtual void OnSessionErr()
        {
            
        }
	}
}
