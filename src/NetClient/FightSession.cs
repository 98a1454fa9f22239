/*
 * Manages the connection to the fight server through a single, lazily created instance built on
 * Session. Build stores the player id, fight id and token, and makes the fight session the main
 * session. It then opens a socket and hands FSBindClient to SocketConnect. The bind reply can
 * report failure or a finished fight. It can also deliver loading data to OnBindClientOk and then
 * complete the build in OnBuilt, which sends the queued protocols. OnFrameUpdate runs every frame:
 * it dispatches received messages, watches the first unanswered request, shows the waiting window
 * and raises NetworkAlert on a timeout. The b_networkAlert flag stops repeated alerts while a
 * dialog is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetClient
{
    /// <summary>
    /// ‘战斗会话’类
    /// 
    /// </summary>
    public class FightSession : Session
    {
        /// <summary>
        /// Backing field for Instance. It is created on first access and Destroy does not clear it,
        /// so the same object is reused for every later Build.
        /// </summary>
        private static FightSession _instance;
        /// <summary>
        /// Bind credentials stored by Build and read by FSBindClient. Destroy resets them to zero
        /// or empty.
        /// </summary>
        private byte b_fsPlayerId;
        private uint i_fsFightId;
        private string s_fsToken;
        /// <summary>
        /// True while a network dialog is open. OnFrameUpdate and OnSessionErr return early while
        /// it is set, and every dialog button clears it again.
        /// </summary>
        private bool b_networkAlert;

        public System.Action OnBindClientOpNg = null;
        public System.Action<FSFightFinished> OnBindClientFSFightFinishedEvent = null;
        /// <summary>
        /// Receives the map id, the remaining milliseconds, the loading-sync flag, the reconnect
        /// flag and two player lists. Only one list is filled: the first for a normal bind reply,
        /// the second for a duelist bind reply. The other is passed as null.
        /// </summary>
        public System.Action<ushort, uint, bool, bool, List<FSPlayerInfoForLoading>, List<FSDuelistPlayerInfoForLoading>> OnBindClientOk = null;

        /// <summary>
        /// The constructor is private, so callers must go through Instance.
        /// </summary>
        private FightSession()
            : base(SessionType.FightSession, 2000, 10000, 30000, Singleton<WaitingLink>.Instance)
        {
            b_networkAlert = false;
        }

        public static FightSession Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FightSession();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Called once per frame. Only the first entry of the pending-request list is timed, so one
        /// slow request holds the timeout checks for all the requests behind it.
        /// </summary>
        public override void OnFrameUpdate()
        {
            // Dispatch runs before any early return, so received messages are handled even before
            // the build completes or while an alert is showing.
            p_protoControler.DispatchMsg();

            // No timeout handling or window logic runs until the session is built. The building
            // branch below therefore only runs when both the built and building flags are set.
            if (!b_flag_isBuilt)
            {
                return;
            }

            if (b_networkAlert)
            {
                return;
            }

            #region 通知连接服duang
            //connecting building
            if (b_flag_building)
            {
                // While building, the internal send list and its ready-time map are watched, not
                // the normal ones.
                if (l_interal_protoSendSid.Count > 0)
                {
                    uint wait_for_response_protoSendSid = l_interal_protoSendSid[0];
                    DateTime send_time_start;
                    // A missing ready time means the list and the map disagree. The mismatch is
                    // logged and the rest of the frame is skipped, including the window close at
                    // the end.
                    if (d_interal_protoReadyTime.TryGetValue(wait_for_response_protoSendSid, out send_time_start))
                    {
                        TimeSpan send_ts = DateTime.Now - send_time_start;
                        // There are two thresholds. With a notify limit of 2000 ms and a rebuild
                        // limit of 10000 ms, a request waiting 3000 ms only shows the waiting
                        // window, while one waiting 12000 ms also raises a timeout alert.
                        if (send_ts.TotalMilliseconds > i_maxWaitTime2notify)
                        {
                            if (n_netWaitingWin != null && e_mainSession == SessionType)
                                n_netWaitingWin.OpenWaitting(7);
                            send_ts = DateTime.Now - send_time_start;
                            if (send_ts.TotalMilliseconds > i_realMaxWaitTime2rebuild)
                            {
                                NetworkAlert(false);
                            }
                            // Returning here skips the close call at the bottom, so the waiting
                            // window stays open while the request is overdue.
                            return;
                        }
                    }
                    else
                    {
                        CatDebugger.LogError(string.Format(
                            "Session.OnFrameUpdate d_interal_protoReadyTime.Count={0} 和 l_interal_protoSendSid.Count={1} 不匹配 ",
                            d_interal_protoReadyTime.Count,
                            l_interal_protoSendSid.Count));
                        return;
                    }
                }
                // While connecting, the window is shown every frame. The whole build is limited by
                // i_maxTotalBuildingTime2rebuild, measured from d_startBuildingTime.
                if (b_connecting)
                {
                    n_netWaitingWin.OpenWaitting(8);

                    TimeSpan start_building_ts = DateTime.Now - d_startBuildingTime;
                    if (start_building_ts.TotalMilliseconds > i_maxTotalBuildingTime2rebuild)
                    {
                        NetworkAlert(false);
                    }
                    return;
                }
            }//e if (b_flag_building)
            else
            {
                // Once built, the normal send list is timed the same way. Here the check only
                // applies when a waiting window exists and this is the main session; otherwise
                // control falls through to the close at the bottom.
                if (l_protoSendSid.Count > 0)
                {
                    uint wait_for_response_protoSendSid = l_protoSendSid[0];
                    DateTime send_time_start;
                    if (d_protoReadyTime.TryGetValue(wait_for_response_protoSendSid, out send_time_start))
                    {
                        if (null != n_netWaitingWin)
                        {
                            TimeSpan send_ts = DateTime.Now - send_time_start;
                            if (send_ts.TotalMilliseconds > i_maxWaitTime2notify && e_mainSession == SessionType)
                            {
                                n_netWaitingWin.OpenWaitting(9);
                                if((DateTime.Now - send_time_start).TotalMilliseconds > i_realMaxWaitTime2rebuild)
                                {
                                    NetworkAlert(false);
                                }
                                return;
                            }
                        }
                    }
                    else
                    {
                        CatDebugger.LogError(string.Format(
                            "Session.OnFrameUpdate d_protoReadyTime.Count={0} 和 l_protoSendSid.Count={1} 不匹配 ",
                            d_protoReadyTime.Count,
                            l_protoSendSid.Count));
                        return;
                    }
                }
            }
            #endregion//e 通知连接服duang         

            // Reached when nothing is overdue. The window is kept open while building and closed
            // otherwise, and only the main session touches it.
            if (b_flag_building && null != n_netWaitingWin && e_mainSession == SessionType)
            {
                n_netWaitingWin.OpenWaitting(10);
            }
            else
            {
                if (null != n_netWaitingWin && e_mainSession == SessionType)
                    n_netWaitingWin.CloseWaitting(11);
            }

        }

        /// <summary>
        /// 提示网络异常并进行相应清除并进行重连 _netErr:是否是网络错误
        /// </summary>
        public void NetworkAlert(bool _netErr)
        {
            // The flag is set first so that later frames and session errors do not stack more
            // dialogs while this one is open.
            b_networkAlert = true;
            // The alert time is captured so that a retry can extend the rebuild limit by the time
            // the player spent on the dialog.
            DateTime alertTime = DateTime.Now;

            if (null != n_netWaitingWin && e_mainSession == SessionType)
            {
                n_netWaitingWin.CloseWaitting(12);
            }

            // A network error shows a single Confirm button, and confirming always leaves the
            // fight. A timeout instead offers both a retry and a leave choice.
            if (_netErr)
            {
                GameMessage.NetConfirmCancelBox(
                    RefLanguage.GetLanguage("NetWorkErr").Content, null, RefLanguage.GetLanguage("Confirm").Content,
                       null,
                       () =>
                       {
                           b_networkAlert = false;

                           //清空
                           Singleton<NetBattleMgr>.Instance.Clear();

                           // If the last stage was a dungeon, or a stage is still loading, the
                           // player is taken out of the fight stage. Otherwise the team-edit
                           // window is reopened.
                           var lastStage = Singleton<StageMgr>.Instance.GetLastStage();
                           if (lastStage == GameStage.Dungeon || Singleton<StageMgr>.Instance.IsLoading)
                           {
                               // When the current stage is not a DungeonStage, the game enters the
                               // main stage and opens MainWin before calling the continuation _cb.
                               var curStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
                               //从战斗关卡退出
                               if (curStage == null)
                               {
                                   //并进行主arena切换
                                   SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(true, (_cb) =>
                                   {
                                       //加载召唤主界面
                                       Singleton<UIWindowController>.Instance.OpenWindow("MainWin");

                                       _cb();
                                   });
                               }
                               else
                               {
                                   //对于比武的特殊处理
                                   if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Duelist)
                                   {
                                       // For a duelist stage, QuitStage is called with -1, then
                                       // the duelist main window opens, and ResourceWin and
                                       // MainWin are closed before the continuation runs.
                                       curStage.QuitStage(-1, _cb =>
                                       {
                                           DuelistMainBiz.OpenDuelistMainWin(() =>
                                           {
                                               Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
                                               Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);

                                               _cb();
                                           });
                                       });
                                   }
                                   else
                                   {
                                       // Other dungeon types leave by sending a QuitStage message
                                       // instead of quitting locally.
                                       MsgSender.SendMsg(SendType.QuitStage); 
                                   }
                               }
                           }
                           else
                           {
                               //组队战斗界面
                               TeamEditType teamEditType = TeamEditType.Duelist;
                               // teamEditType starts as Duelist, so every dungeon type except
                               // BossInvade ends up with the Duelist edit type.
                               switch (Singleton<DungeonMgr>.Instance.EDungeonType)
                               {
                                   case EDungeonType.Duelist:
                                       teamEditType = TeamEditType.Duelist;
                                       break;
                                   case EDungeonType.BossInvade:
                                       teamEditType = TeamEditType.BossInvade;
                                       break;
                               }
                               TeamEditBiz uiData = new TeamEditBiz(true, Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker, teamEditType);
                               // WindowNames is cleared before TeamEditWin is opened with the new
                               // data.
                               TeamEditWin.WindowNames.Clear();
                               Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", uiData);
                           }
                       }, string.Empty);
                return;
            }

            // Timeout dialog. The first callback, passed next to the Cancel label, retries. The
            // second, for Confirm, leaves the fight in the same way as the network-error path.
            GameMessage.NetConfirmCancelBox(
                    RefLanguage.GetLanguage("NetWorkTimeOut").Content, RefLanguage.GetLanguage("Cancel").Content, RefLanguage.GetLanguage("Confirm").Content,
                       () =>
                       {
                           b_networkAlert = false;

                           //重连
                           if (null != n_netWaitingWin && e_mainSession == SessionType)
                           {
                               // The retry raises the rebuild limit so the frame check does not
                               // fire again at once. For example, a limit of 10000, 4000 ms spent
                               // on the dialog and i_maxWaitTime2rebuild of 10000 give a new limit
                               // of 24000. The limit keeps growing with each retry because it is
                               // not reset here.
                               int msPassedTime = (int)(DateTime.Now - alertTime).TotalMilliseconds;
                               i_realMaxWaitTime2rebuild += msPassedTime;
                               i_realMaxWaitTime2rebuild += i_maxWaitTime2rebuild;
                               n_netWaitingWin.OpenWaitting(13);
                           }
                       },
                       () =>
                       {
                           // This path is the same as the confirm handler of the network-error
                           // dialog.
                           b_networkAlert = false;

                           //清除
                           //清空
                           Singleton<NetBattleMgr>.Instance.Clear();

                           var lastStage = Singleton<StageMgr>.Instance.GetLastStage();
                           if (lastStage == GameStage.Dungeon || Singleton<StageMgr>.Instance.IsLoading)
                           {
                               var curStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
                               //从战斗关卡退出
                               if (curStage == null)
                               {
                                   //并进行主arena切换
                                   SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(true, (_cb) =>
                                   {
                                       //加载召唤主界面
                                       Singleton<UIWindowController>.Instance.OpenWindow("MainWin");

                                       _cb();
                                   });
                               }
                               else
                               {
                                   //对于比武的特殊处理
                                   if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Duelist)
                                   {
                                       curStage.QuitStage(-1, _cb =>
                                       {
                                           DuelistMainBiz.OpenDuelistMainWin(() =>
                                           {
                                               Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
                                               Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);

                                               _cb();
                                           });
                                       });
                                   }
                                   else
                                   {
                                       MsgSender.SendMsg(SendType.QuitStage);
                                   }
                               }
                           }
                           else
                           {
                               //组队战斗界面
                               TeamEditType teamEditType = TeamEditType.Duelist;
                               switch (Singleton<DungeonMgr>.Instance.EDungeonType)
                               {
                                   case EDungeonType.Duelist:
                                       teamEditType = TeamEditType.Duelist;
                                       break;
                                   case EDungeonType.BossInvade:
                                       teamEditType = TeamEditType.BossInvade;
                                       break;
                               }
                               TeamEditBiz uiData = new TeamEditBiz(true, Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker, teamEditType);
                               TeamEditWin.WindowNames.Clear();
                               Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", uiData);
                           }
                       }, string.Empty);
        }

        /// <summary>
        /// Refuses to start while a build is in progress or after one has completed. The parameters
        /// are stored before connecting because FSBindClient reads them once the socket is up.
        /// </summary>
        public void Build(byte _fsPlayerId, string _initBuildIP, string _initBuildPort, uint _fsFightId, string _fsToken)
        {
            CatDebugger.Log("创建‘战斗会话’");

            if (b_flag_building)
            {
                CatDebugger.LogError(string.Format("创建‘战斗会话’错误:会话正在创建中"));
                return;
            }

            if (b_flag_isBuilt)
            {
                CatDebugger.LogError(string.Format("创建‘战斗会话’错误:重复创建会话"));
                return;
            }

            b_fsPlayerId = _fsPlayerId;
            i_fsFightId = _fsFightId;
            s_fsToken = _fsToken;
            // Making the fight session the static main session enables the waiting-window logic in
            // this class, which always checks e_mainSession against SessionType.
            Session.e_mainSession = SessionType.FightSession;

            SetBuild(_initBuildIP, _initBuildPort);
            // FSBindClient is handed to SocketConnect, so the bind request is sent through this
            // connection.
            SocketConnect(s_initBuildIP, s_initBuildPort, new byte[] { 102 }, false, FSBindClient, true);
        }

        /// <summary>
        /// Called only from the two bind-OK replies. SetBuilt runs before sending so the queued
        /// protocols go out as a built session.
        /// </summary>
        protected override void OnBuilt()
        {
            CatDebugger.Log("创建‘战斗会话’完成");
            SetBuilt();

            // The protocol queue and the handler queue are dequeued in lockstep, so they must
            // always stay the same length. A null in either one is logged and that pair is
            // dropped.
            while (q_proto2send.Count > 0)
            {
                ProtoSend proto2send = q_proto2send.Dequeue();
                Action<ProtoSend, ProtoRecv> proto2sendHandler = q_proto2sendHandler.Dequeue();
                if (proto2send == null || proto2sendHandler == null)
                {
                    CatDebugger.LogError("创建“‘战斗会话’”完成发送待发协议错误");
                }
                else
                {
                    Send(proto2send, proto2sendHandler, false);
                }
            }

            // The built event fires only after every queued protocol has been sent.
            if (a_SessionBuiltEvent != null)
            {
                a_SessionBuiltEvent();
            }
        }

        /// <summary>
        /// The base class is cleaned up first, then the credentials and every callback, including
        /// a_SessionBuiltEvent, are cleared. Subscribers must register again before the next Build.
        /// </summary>
        public override void Destroy()
        {
            CatDebugger.Log("销毁‘战斗会话’");
            base.Destroy();

            b_fsPlayerId = 0;
            i_fsFightId = 0;
            s_fsToken = string.Empty;
            OnBindClientOk = null;
            OnBindClientOpNg = null;
            OnBindClientFSFightFinishedEvent = null;
            a_SessionBuiltEvent = null;
        }

        /// <summary>
        /// Errors are ignored while an alert is open or before the first build completes. After
        /// that, any session error shows the network-error dialog.
        /// </summary>
        protected override void OnSessionErr()
        {
            CatDebugger.LogWarning("‘战斗会话’错误");

            if (b_networkAlert)
            {
                return;
            }

            if (!b_flag_isBuilt)
            {
                return;
            }

            NetworkAlert(true);
        }

        /// <summary>
        /// The value is stored in a static field on Session, so it is shared by every reader, not
        /// kept per instance.
        /// </summary>
        public override void SetPing(long _ping)
        {
            Session.l_fightSessionPing = _ping;
        }
        public override void SetPingWithUnpack(long _ping)
        {
            Session.l_fightSessionPingWithUnpack = _ping;
        }

        /// <summary>
        /// //FightServer,byte,18,FSBindClient2
        /// </summary>
        private void FSBindClient()
        {
            // Sends the credentials stored by Build, and routes the reply to OnResp_FSBindClient.
            Send_FSBindClient(i_fsFightId, s_fsToken, b_fsPlayerId, OnResp_FSBindClient);
        }

        /// <summary>
        /// Reply codes not listed here are ignored. OpNg and FSFightFinished do not call OnBuilt,
        /// so the session stays unbuilt after them.
        /// </summary>
        private void OnResp_FSBindClient(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                //OpNg, FSM, 31
                case InCodes.OpNg:
                    // A failure is logged only when a handler is attached. Without one it passes
                    // silently.
                    if (OnBindClientOpNg != null)
                    {
                        CatDebugger.LogError("FightSession OnBindClientOpNg");
                        OnBindClientOpNg();
                    }
                    break;

                //FSFightFinished, byte, 16
                case InCodes.FSFightFinished:
                    FSFightFinished p = new FSFightFinished();
                    _protoRecv.UnPack<FSFightFinished>(p);
                    if (OnBindClientFSFightFinishedEvent != null)
                    {
                        OnBindClientFSFightFinishedEvent(p);
                    }
                    break;

                //FSBindClient2Ok, byte, 17
                case InCodes.FSBindClient2Ok:
                    FSBindClient2Ok bindClientOk = new FSBindClient2Ok();
                    _protoRecv.UnPack<FSBindClient2Ok>(bindClientOk);
                    if (bindClientOk != null)
                    {
                        OnBindClientOk(bindClientOk._map_id, bindClientOk._ms_left, bindClientOk._loading_sync, bindClientOk._enable_reconnect, bindClientOk._player_hero_infos, null);
                    }
                    // The loading data reaches OnBindClientOk before OnBuilt sends the queued
                    // protocols and fires the built event.
                    OnBuilt();
                    break;

                case InCodes.FSDuelistBindClient2Ok:
                    FSDuelistBindClient2Ok duelistBindClientOk = new FSDuelistBindClient2Ok();
                    _protoRecv.UnPack<FSDuelistBindClient2Ok>(duelistBindClientOk);
                    if (duelistBindClientOk != null)
                    {
                        // The duelist reply fills the second player list and leaves the first one
                        // null.
                        OnBindClientOk(duelistBindClientOk._map_id, duelistBindClientOk._ms_left, duelistBindClientOk._loading_sync, duelistBindClientOk._enable_reconnect, null, duelistBindClientOk._player_hero_infos);
                    }
                    OnBuilt();
                    break;
            }
        }

        /// <summary>
        /// Wraps the ids and token in an FSBindClient2 request that uses
        /// LogicSession.DefFightToken. It goes out through InteralSend, while the protocols flushed
        /// by OnBuilt go through Send.
        /// </summary>
        private void Send_FSBindClient(uint _fightId, string _token, byte _playerId, System.Action<ProtoSend, ProtoRecv> _handler)
        {
            FSBindClient2 body = new FSBindClient2();
            body._fight_id = _fightId;
            body._token = _token;
            body._player_id = _playerId;
            ProtoSend protoSend = new ProtoSend(OutCodes.FSBindClient2, MessageType.Request, LogicSession.DefFightToken, body, true);
            InteralSend(protoSend, _handler);
        }
    }//e class FightSession

}//e NetClient
