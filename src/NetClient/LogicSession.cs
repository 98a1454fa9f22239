/*
 * Runs the client's login handshake with the logic server as a single shared Session, driving one
 * chain of request/response callbacks. Build opens the first connection, and AccLogin sends the
 * credentials. The reply's address is used for a second connection, followed by a bind, an
 * optional role creation, enter-world, the player-info load, a shop query and a final request
 * whose response calls OnBuilt. The stage field records how far the chain has got, so a reconnect
 * through ReBuild replays the login but skips first-time UI steps. ReBuild also carries over
 * requests that were still waiting for a reply.
 */
using CatLib;
using CatLib.Debugger.Core;
using LitJson;
using LuaFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NetClient
{
    public class LogicSession : Session
    {
        /// <summary>
        /// Members are compared with &lt; and &gt;= throughout the handshake, so their declared
        /// order is part of the logic; inserting a member changes which branches run.
        /// </summary>
        private enum ELogicSessionBuildStage : int
        {
            /// <summary>
            /// Starting stage; Destroy returns to it, so the next AccLogin is treated as a first
            /// login.
            /// </summary>
            None = 0,
            AccLogin,       // 已经发送过账号登陆协议
            CreateRole,     // 需要创建角色
            CreateRoleOk,   // 已经发送过创建角色协议
            EnterGame,      // 已经发送过进入世界协议
        }

        // 逻辑服与战斗服的目标
        public const byte DefToken = 122;
        public const byte DefFightToken = 102;

        /// <summary>
        /// Created lazily on the first read of Instance and then reused for the life of the
        /// process; nothing here sets it back to null.
        /// </summary>
        private static LogicSession _instance;
        /// <summary>
        /// Only ever moves forward during the handshake; Destroy is the only place that resets it.
        /// </summary>
        private ELogicSessionBuildStage stage = ELogicSessionBuildStage.None;

        /// <summary>
        /// The login fields below are stored by AccLogin so that ReBuild can repeat the same login
        /// after a reconnect.
        /// </summary>
        private UInt32 ui_serverId = 0;
        private LoginType e_loginType = LoginType.None;
        private string s_accountId = string.Empty;
        /// <summary>
        /// Holds the password passed to AccLogin; ReBuild reads LoginMgr's Token instead of this
        /// field.
        /// </summary>
        private string s_token = string.Empty;
        private string s_playerInfo = string.Empty;
        /// <summary>
        /// Login string returned in AccLoginOk and sent back in BindClient on the second
        /// connection.
        /// </summary>
        private string s_loginStr = string.Empty;

        /// <summary>
        /// Callback given to Build; runs once the first socket connection completes.
        /// </summary>
        private Action socketConnectCallBack;

        // 是否Acc登录中
        bool b_accloginDo = false;

        // acc 登录成功回调
        private System.Action<bool> loginSuccessCallBack;

        /// <summary>
        /// Every caller shares the single instance, so the stage and the stored credentials persist
        /// across Build, ReBuild and Destroy.
        /// </summary>
        public static LogicSession Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Reached only on the first access; the private constructor means this is the
                    // only place an instance is made.
                    _instance = new LogicSession();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Private so that instances come only from Instance; the session type and the shared
        /// WaitingLink object are handed to the base Session.
        /// </summary>
        private LogicSession() : base(SessionType.LogicSession, 800, 10000, 20000, Singleton<WaitingLink>.Instance)
        {
        }


        /// <summary>
        /// Opens the first connection to the given address; logging in is a separate AccLogin call.
        /// It refuses to start if a build is in progress or the session is already built, and logs
        /// an error instead.
        /// </summary>
        public void Build(string _initBuildIP, string _initBuildPort, Action _callBack)
        {
            CatDebugger.Log("创建‘逻辑会话’");

            if (b_flag_building)
            {
                CatDebugger.LogError(string.Format("创建‘逻辑会话’错误:会话正在创建中"));
                return;
            }
            if (b_flag_isBuilt)
            {
                CatDebugger.LogError(string.Format("创建‘逻辑会话’错误:重复创建会话"));
                return;
            }

            // Marks the logic session as the main session before connecting.
            e_mainSession = SessionType.LogicSession;

            socketConnectCallBack = _callBack;
            // The connect on the next step reads s_initBuildIP and s_initBuildPort rather than the
            // arguments, which ReBuild uses again later.
            SetBuild(_initBuildIP, _initBuildPort);
            SocketConnect(s_initBuildIP, s_initBuildPort, new byte[1] { (byte)0 }, true, socketConnectCallBack);
        }


        /// <summary>
        /// Reconnects after an error. Requests already sent but still waiting for a reply are put
        /// back ahead of requests that had not yet been sent, and then the login is run again. For
        /// example, with in-flight ids [5, 7] where only 5 has RebuildSend set, and queued [A], the
        /// queue becomes [request 5, A] and request 7 is dropped.
        /// </summary>
        protected override void ReBuild()
        {
            CatDebugger.Log("重建‘逻辑会话’");

            if (b_flag_building)
            {
                CatDebugger.LogError(string.Format("重建‘逻辑会话’错误:会话正在创建中"));
                return;
            }

            // Marks the session as rebuilding; a second ReBuild while building is refused by the
            // check above.
            SetReBuild();

            // Snapshot and clear the not-yet-sent queue so that the in-flight requests can be
            // enqueued in front of it.
            ProtoSend[] protoSends = q_proto2send.ToArray();
            Action<ProtoSend, ProtoRecv>[] handlers = q_proto2sendHandler.ToArray();
            q_proto2send.Clear();
            q_proto2sendHandler.Clear();

            // The two queues are kept as parallel pairs; if their lengths differ, nothing is
            // re-queued and the snapshot is discarded.
            if (protoSends.Length != handlers.Length)
            {
                CatDebugger.LogError("重建‘逻辑会话’错误:待发送协议与处理器数量不匹配");
            }
            else
            {
                // Walks the in-flight ids oldest first and removes each one from all three
                // bookkeeping dictionaries, so no stale reply handler remains for the new
                // connection.
                while (l_protoSendSid.Count > 0)
                {
                    uint sid = l_protoSendSid[0];
                    l_protoSendSid.RemoveAt(0);

                    bool b_flag_err = false;
                    if (d_protoReadyTime.ContainsKey(sid))
                    {
                        d_protoReadyTime.Remove(sid);
                    }
                    else
                    {
                        b_flag_err = true;
                    }

                    ProtoSend reSend = null;
                    if (d_protoSendWaitingResp.TryGetValue(sid, out reSend))
                    {
                        d_protoSendWaitingResp.Remove(sid);
                    }
                    else
                    {
                        b_flag_err = true;
                    }

                    Action<ProtoSend, ProtoRecv> reHandle = null;
                    if (d_responseProtoHandler.TryGetValue(sid, out reHandle))
                    {
                        d_responseProtoHandler.Remove(sid);
                    }
                    else
                    {
                        b_flag_err = true;
                    }

                    // A request is re-queued only when its ready time, its request and its handler
                    // were all found; otherwise it is logged and skipped.
                    if (b_flag_err || (reSend == null) || (reHandle == null))
                    {
                        CatDebugger.LogError(string.Format("重建‘逻辑会话’错误:找不到待响应的发送协议或处理器"));
                        continue;
                    }

                    // Requests that do not opt into resending are dropped, and their handlers will
                    // never be called.
                    if (!reSend.RebuildSend)
                    {
                        continue;
                    }

                    q_proto2send.Enqueue(reSend);
                    q_proto2sendHandler.Enqueue(reHandle);
                }

                // Previously queued requests go after the re-sent ones, keeping their original
                // relative order.
                for (int i = 0; i < protoSends.Length; i++)
                {
                    q_proto2send.Enqueue(protoSends[i]);
                    q_proto2sendHandler.Enqueue(handlers[i]);
                }
            }

            // The queued requests are not sent here; they wait in the queues until OnBuilt runs at
            // the end of the new handshake.
            SocketConnect(s_initBuildIP, s_initBuildPort, new byte[1] { (byte)0 }
                           , true, () =>
                           {
                               // Clears the in-progress flag so that a login lost with the old
                               // connection cannot block this one; because stage is already at
                               // least AccLogin, the call takes the re-login branch.
                               b_accloginDo = false;
                               AccLogin(ui_serverId, s_accountId, Singleton<LoginMgr>.Instance.Token, s_playerInfo
                                   , this.e_loginType);
                           });
        }


        /// <summary>
        /// Final step of the handshake, called from the DuelistClearFightEntrance response. It
        /// marks the session built, flushes the queued requests in pairs and then raises the built
        /// event.
        /// </summary>
        protected override void OnBuilt()
        {
            SetBuilt();

            while (q_proto2send.Count > 0)
            {
                ProtoSend protoSend = q_proto2send.Dequeue();
                Action<ProtoSend, ProtoRecv> handler = q_proto2sendHandler.Dequeue();
                // A pair with a null request or handler is logged and skipped; the rest of the
                // queue is still sent.
                if ((protoSend == null) || (handler == null))
                {
                    CatDebugger.LogError("创建‘逻辑会话’完成发送待发协议错误");
                    continue;
                }

                // The final argument to Send is passed as true for every queued request.
                Send(protoSend, handler, true);
            }

			// Listeners are notified only after every queued request has been handed to Send.
			if (this.a_SessionBuiltEvent != null)
            {
				this.a_SessionBuiltEvent();
            }

            CatDebugger.Log("创建‘逻辑会话’完成");
        }


        /// <summary>
        /// Tears down the base session and then clears all login state, so a later Build and
        /// AccLogin start from the None stage.
        /// </summary>
        public override void Destroy()
        {
            CatDebugger.Log("销毁‘逻辑会话’");

            base.Destroy();

            ui_serverId = 0;
            e_loginType = LoginType.None;
            s_accountId = string.Empty;
            s_token = string.Empty;
            s_playerInfo = string.Empty;
            s_loginStr = string.Empty;
            stage = ELogicSessionBuildStage.None;
            b_accloginDo = false;
        }


        /// <summary>
        /// Clears the building and connecting flags before asking for a rebuild; ReBuild returns
        /// early while b_flag_building is set, so this order matters.
        /// </summary>
        protected override void OnSessionErr()
        {
            CatDebugger.LogWarning("‘逻辑会话’错误");
            b_flag_building = false;
            b_connecting = false;

            JudgeAndDoRebuild();
        }


        /// <summary>
        /// Stores the measured round-trip time in the base field that belongs to the logic session.
        /// </summary>
        public override void SetPing(Int64 _ping)
        {
            l_logicSessionPing = _ping;
        }
        public override void SetPingWithUnpack(Int64 _ping)
        {
            l_logicSessionPingWithUnpack = _ping;
        }

        // 调试用账号登录：没有附加信息，正式登录
        public void AccLogin(UInt32 _serverId, string _accountId, string _password)
        {
            // Sends no extra data and uses the Formal login type.
            AccLogin(_serverId, _accountId, _password, string.Empty, LoginType.Formal);
        }

        // 账号登录 0
        public void AccLogin(UInt32 _serverId, string _accountId, string _password, string _extra, LoginType _loginType, System.Action<bool> _successCallBack = null)
        {
            // The password is masked in the log; the other arguments are logged as given.
            CatDebugger.Log(string.Format("登录账号信息：服务器Id：{0}，账号Id： {1}，密码： {2}， _extra：{3}，logintype： {4}", _serverId, _accountId, "******", _extra, _loginType));
            // Blocks a second login while one is in flight. The flag is cleared by any AccLogin
            // response, by ReBuild and by Destroy.
            if (b_accloginDo)
            {
                CatDebugger.Log("LogicSession.AccLogin 正在执行");
                return;
            }
            // The success callback is replaced on every accepted call, so only the latest caller
            // is notified.
            loginSuccessCallBack = _successCallBack;
            ui_serverId = _serverId;
            s_accountId = _accountId;
            s_token = _password;
            s_playerInfo = _extra;
            e_loginType = _loginType;
            // Stage at or beyond AccLogin means this is a re-login after a reconnect: the rebuild
            // flag is set and no wait window is opened. Otherwise this is the first login: the
            // wait window is shown and the stage advances.
            if (stage >= ELogicSessionBuildStage.AccLogin)
            {
                b_flag_rebuild = true;
                Send_AccLogin(_serverId, _accountId, _password, _extra, OnResp_AccLogin);
            }
            else
            {
                OpenWaitWin(true);

                b_flag_rebuild = false;
                stage = ELogicSessionBuildStage.AccLogin;
                Send_AccLogin(_serverId, _accountId, _password, _extra, OnResp_AccLogin);
            }

            // Set after the request is handed over; it stays set until a response arrives, ReBuild
            // runs or Destroy is called.
            b_accloginDo = true;
        }

        /// <summary>
        /// Clears the in-progress flag first, whatever the result. Both failure codes close the
        /// wait window and hand control to CatGame's ReLogin. Success moves the session to the
        /// address given in the reply, and any other code does nothing further.
        /// </summary>
        private void OnResp_AccLogin(ProtoSend protoSend, ProtoRecv protoRecv)
        {
            b_accloginDo = false;
            switch (protoRecv.InCode)
            {
                case InCodes.OpNg:
                {
                    OpenWaitWin(false);
                    SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
                }
                break;

                case InCodes.OpNg2:
                {
                    OpenWaitWin(false);
                    SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
                }
                break;

                case InCodes.AccLoginOk:
                {
                    AccLoginOk accLoginOk = new AccLoginOk();
                    protoRecv.UnPack(accLoginOk);
                    s_loginStr = accLoginOk._lok._login_str;
                    string ip = accLoginOk._lok._ip;
                    string port = accLoginOk._lok._port.ToString();
                    // Handshake bytes for the second connection, which differ from the single zero
                    // byte used by Build and ReBuild.
                    byte[] btMz = new byte[3] {0x00, 0x6D, 0x7A};
                    SocketConnect(ip, port, btMz, true, () =>
                                  {
                                      // The caller's success callback runs at most once, and only
                                      // before the session has reached EnterGame, so it is not
                                      // repeated on reconnects.
                                      if (stage < ELogicSessionBuildStage.EnterGame)
                                      {
                                          if (loginSuccessCallBack != null)
                                        {
                                              loginSuccessCallBack(true);
                                              loginSuccessCallBack = null;
                                          }
                                      }

                                      // BindClient is sent once the second connection is up,
                                      // whatever the stage.
                                      BindClient();
                                  });
                }
                break;
            }
        }

        // 绑定客户端 1

        private void BindClient()
        {
            // Authenticates on the second connection with the account id and the login string from
            // AccLoginOk.
            Send_BindClient(s_accountId, s_loginStr, OnResp_BindClient);
        }

        /// <summary>
        /// A role list in reply decides the next step. With roles present the flow goes straight to
        /// EnterWorld. With none, it depends on the stage, described below. An OpNg reply is only
        /// logged and the flow stops there.
        /// </summary>
        private void OnResp_BindClient(ProtoSend protoSend, ProtoRecv protoRecv)
        {
            switch (protoRecv.InCode)
            {
                case InCodes.OpNg:
                {
                    CatDebugger.LogError("绑定客户端错误");
                }
                break;

                case InCodes.PlayerRoleList:
                {
                    PlayerRoleList playerRoleList = new PlayerRoleList();
                    protoRecv.UnPack(playerRoleList);


                    if (playerRoleList._roles.Count == 0)
                    {
                        // First time with no roles: the stage moves to CreateRole and the novice
                        // stage is opened; the flow continues only when the UI calls
                        // CreatePlayerRole.
                        if (stage < ELogicSessionBuildStage.CreateRole)
                        {
                            stage = ELogicSessionBuildStage.CreateRole;
                            OpenWaitWin(false);
                            SingletonMonoBehaviour<CatGame>.Instance.EnterNovineStage();
                        }
                        else if (stage < ELogicSessionBuildStage.EnterGame)
                        {
                            b_flag_rebuild = false;
                        }
                        else
                        {
                            // At EnterGame or later, the client enters the world even with an
                            // empty role list.
                            EnterWorld();
                        }
                    }
                    else
                    {
                        EnterWorld();
                    }
                }
                break;
            }
        }


        /// <summary>
        /// Asks the server for a role name for the given sex; the failure replies close the wait
        /// window.
        /// </summary>
        public void AllocPlayerRoleName(byte _sex)
        {
            Send_AllocplayerRoleName(_sex, OnResp_AllocPlayerRoleName);
        }

        private void OnResp_AllocPlayerRoleName(ProtoSend protoSend, ProtoRecv protoRecv)
        {
            switch (protoRecv.InCode)
            {
                case InCodes.AllocPlayerRoleNameOk:
                {
                    AllocPlayerRoleNameOk allocPlayerRoleNameOk = new AllocPlayerRoleNameOk();
                    // The reply is unpacked here, but none of its fields are read in this method.
                    protoRecv.UnPack(allocPlayerRoleNameOk);
                }
                break;

                case InCodes.OutOfResource:
                {
                    OpenWaitWin(false);
                    CatDebugger.LogError("AllocPlayerRoleName Out Of Resource");
                }
                break;

                case InCodes.OpNg:
                {
                    OpenWaitWin(false);
                    CatDebugger.LogError("分配角色名错误");
                }
                break;
            }
        }


        /// <summary>
        /// Goes through the Send_CreatePlayerRole wrapper, which updates the stage before
        /// OnResp_CreatePlayerRole runs.
        /// </summary>
        public void CreatePlayerRole(byte _class, byte _sex, string _name, ushort _hero_id)
        {
            Send_CreatePlayerRole(_class, _sex, _name, _hero_id, OnResp_CreatePlayerRole);
        }

        /// <summary>
        /// On PlayerRoleBriefInfo the wrapper has already set the stage to CreateRoleOk, and the
        /// flow continues to EnterWorld. Error replies close the wait window again, which the
        /// wrapper has also done.
        /// </summary>
        private void OnResp_CreatePlayerRole(ProtoSend protoSend, ProtoRecv protoRecv)
        {
            switch (protoRecv.InCode)
            {
                case InCodes.NameAlreadyExists:
                {
                    OpenWaitWin(false);
                    CatDebugger.LogError("所创建角色名已经存在");
                }
                break;

                case InCodes.OpNg:
                {
                    OpenWaitWin(false);
                    CatDebugger.LogError("创建角色错误");
                }
                break;

                case InCodes.PlayerRoleBriefInfo:
                {
                    PlayerRoleBriefInfo playerRoleBriefInfo = new PlayerRoleBriefInfo();
                    protoRecv.UnPack(playerRoleBriefInfo);
                    EnterWorld();
                }
                break;
            }
        }


        /// <summary>
        /// Public so that the role-creation flow and the bind reply share it. The fixed class value
        /// is sent as is.
        /// </summary>
        public void EnterWorld()
        {
            Send_EnterWorld(11, OnResp_EnterWorld);
        }

        /// <summary>
        /// Only OpOk continues the chain, by requesting the full player info; OpNg closes the wait
        /// window and stops.
        /// </summary>
        private void OnResp_EnterWorld(ProtoSend protoSend, ProtoRecv protoRecv)
        {
            switch (protoRecv.InCode)
            {
                case InCodes.OpNg:
                {
                    OpenWaitWin(false);
                    CatDebugger.LogError("进入游戏错误");
                }
                break;

                case InCodes.OpOk:
                {
                    Send_GetMyPlayerInfo(OnResp_GetMyPlayerInfo);
                }
                break;
            }
        }


        /// <summary>
        /// Loads the player snapshot into the client managers and models, then starts the shop
        /// request that leads to OnBuilt. An OpNg reply closes the wait window and the handshake
        /// goes no further.
        /// </summary>
        private void OnResp_GetMyPlayerInfo(ProtoSend protoSend, ProtoRecv protoRecv)
        {
            switch (protoRecv.InCode)
            {
                case InCodes.OpNg:
                {
                    OpenWaitWin(false);
                    CatDebugger.LogError("获取玩家信息错误");
                }
                break;

                case InCodes.MyPlayerInfo:
                {
                    MyPlayerInfo myPlayerInfo = new MyPlayerInfo();
                    protoRecv.UnPack(myPlayerInfo);


                    //统计 账号id
                    ThirdPlatformConfig.AccountID = Singleton<LoginMgr>.Instance.accountId;

                    //统计 玩家Id
                    ThirdPlatformConfig.PlayerID = myPlayerInfo._player_id;

                    //统计 玩家等级
                    ThirdPlatformConfig.PlayerLevel = myPlayerInfo._level;

                    //统计 服务器Id
                    ServerStateData info = Singleton<LoginMgr>.Instance.selectedServer;
                    // ServerID is set from the selected server before the statistics events below
                    // read it.
                    ThirdPlatformConfig.ServerID = info.id;

                    //统计 服务器名
                    ServerStateData serverInfo = Singleton<LoginMgr>.Instance.selectedServer;
                    ThirdPlatformConfig.ServerName = serverInfo.na;

                    // One-shot flag: the role-creation event is reported once and the flag is then
                    // cleared.
                    if (ThirdPlatformConfig.isCreatePlayerSuccess)
                    {
                        ThirdPlatformConfig.isCreatePlayerSuccess = false;
                        // Statistics events are sent as single strings with fields joined by
                        // ";_;_;" and the event number as the first field.
                        Singleton<ThirdPlatformManager>.Instance.statisticalInterface(10 + ";_;_;" +
                                ThirdPlatformConfig.AccountID + ";_;_;" +//角色创建
                                           ThirdPlatformConfig.ServerID + ";_;_;" +
                                                        ThirdPlatformConfig.ServerName + ";_;_;" +
                                                                         ThirdPlatformConfig.PlayerID + ";_;_;" +
                                                                                      myPlayerInfo._name);
                    }

                    Singleton<ThirdPlatformManager>.Instance.statisticalInterface(11 + ";_;_;" +
                            ThirdPlatformConfig.AccountID + ";_;_;" +
                                       ThirdPlatformConfig.ServerID + ";_;_;" +
                                                    ThirdPlatformConfig.ServerName + ";_;_;" +
                                                                     ThirdPlatformConfig.PlayerID + ";_;_;" +
                                                                                  myPlayerInfo._name + ";_;_;" +
                                                                                               ThirdPlatformConfig.PlayerLevel + ";_;_;" +
                                                                                                            " " + ";_;_;" +
                                                                                                            myPlayerInfo._diamond + ";_;_;" +
                                                                                                                    myPlayerInfo._vip_level);



                    // 战斗服务器地址
                    string _fight_entrance = myPlayerInfo._fight_entrance;
                    // The fight entrance is a comma-separated string. Field 0 is skipped and
                    // fields 1 to 5 give the address, port, token, FightId and IdInFight. Fewer
                    // than six fields makes the indexing throw, and a non-numeric port or id makes
                    // Parse throw.
                    if (!string.IsNullOrEmpty(_fight_entrance))
                    {
                        string[] fight_entrance_args = _fight_entrance.Split(',');
                        Singleton<PlayerMgr>.Instance.FightServerAddr = fight_entrance_args[1];
                        Singleton<PlayerMgr>.Instance.FightServerPort = UInt16.Parse(fight_entrance_args[2]);
                        Singleton<PlayerMgr>.Instance.FightToken = fight_entrance_args[3];
                        Singleton<PlayerMgr>.Instance.FightId = UInt32.Parse(fight_entrance_args[4]);
                        Singleton<PlayerMgr>.Instance.IdInFight = Byte.Parse(fight_entrance_args[5]);
                    }

                    // The hero module is initialised before the server's hero list is loaded into
                    // it.
                    HeroModule.BizHero.Initialize();

                    // 英雄列表
                    HeroModule.BizHero.InitServerHero(myPlayerInfo._hero_set);

                    // 循环功能类型标志
                    ITrialModel model = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
                    model.SetRedPointFlag(myPlayerInfo._trial_flag);

                    // 金币
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue((int)myPlayerInfo._gold, ItemType.Gold);
                    // 钻石
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue((int)myPlayerInfo._diamond, ItemType.Diamond);
                    // 水晶
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue((int)myPlayerInfo._crystal, ItemType.Crystal);
                    // 声望
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue((int)myPlayerInfo._prestige, ItemType.Reputation);
                    // 活力
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue(myPlayerInfo._vigour, ItemType.Vigour);
                    // 体力
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue(myPlayerInfo._energy, ItemType.Energy);
                    // 爬塔币
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue((int)myPlayerInfo._tower_coin, ItemType.TowerCoin);
                    // 魔晶
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue((int)myPlayerInfo._magic_spar, ItemType.MagicSpar);
                    // 云铁
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue((int)myPlayerInfo._cloud_iron, ItemType.CloudIron);
                    // Boss币
                    Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue((int)myPlayerInfo._boss_coin, ItemType.BossCoin);

                    // 其他货币列表
                    for (int i = 0; i < myPlayerInfo._other_currency_set.Count; ++i)
                    {
                        // Extra currencies are mapped to an ItemType through the RefUniformItem
                        // table entry for their id.
                        int currencyId = myPlayerInfo._other_currency_set[i]._id;
                        int currencyValue = (int)myPlayerInfo._other_currency_set[i]._quantity;
                        RefUniformItem currencyRef = RefUniformItem.GetRefdata(currencyId);
                        Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue(currencyValue, currencyRef.ItemType);
                    }

                    //统计 资产
                    Singleton<ThirdPlatformManager>.Instance.statisticalInterface(17 + ";_;_;" +
                              myPlayerInfo._gold + ";_;_;" +
                                  myPlayerInfo._diamond + ";_;_;" +
                                             myPlayerInfo._crystal + ";_;_;" +
                                                     myPlayerInfo._prestige + ";_;_;" +
                                                          myPlayerInfo._vigour + ";_;_;" +
                                                     myPlayerInfo._energy);

                    // 体力和活力自动恢复
                    int energyTimestamp = (int)myPlayerInfo._energy_restore_pass;
                    // The elapsed time arrives in milliseconds; negating it and dividing by 1000
                    // truncates to whole seconds, so 125500 gives a time 125 seconds before now.
                    // The countdown coroutine is started only after both the energy and vigour
                    // times are set.
                    DateTime energyRestoreTime = DateTime.Now.AddSeconds(-energyTimestamp / 1000);
                    Singleton<CurrencyMgr>.Instance.Editor.SetEnergyNextRecoverTime(energyRestoreTime);
                    int vigourTimestamp = (int)myPlayerInfo._vigour_restore_pass;
                    DateTime vigourRestoreTime = DateTime.Now.AddSeconds(-vigourTimestamp / 1000);
                    Singleton<CurrencyMgr>.Instance.Editor.SetVigorNextRecoverTime(vigourRestoreTime);
                    CoDelegator.Coroutine(Singleton<CurrencyMgr>.Instance.Editor.StartRecoverCountDown());
                    // VIP 等级及经验
                    Singleton<CharacterMgr>.Instance.VipLevel.Value = myPlayerInfo._vip_level;
                    Singleton<CharacterMgr>.Instance.VipExp.Value = (int)myPlayerInfo._vip_exp;
                    // The VIP values are copied to the Lua-side CharacterMgr after the C# values
                    // have been set.
                    LuaFramework.Util.CallMethod("CharacterMgr", "SetVipInfo", Singleton<CharacterMgr>.Instance.VipLevel.Value, Singleton<CharacterMgr>.Instance.VipExp.Value);

                    // 团队等级
                    Singleton<CharacterMgr>.Instance.TeamLevel.Value = myPlayerInfo._level;
                    // 团队名称
                    Singleton<CharacterMgr>.Instance.ChangTeamName(myPlayerInfo._name);
                    // 头像ICON
                    Singleton<CharacterMgr>.Instance.ChangeTeamHeadIcon(myPlayerInfo._icon);
                    // pvp最高排名
                    Singleton<CharacterMgr>.Instance.historyhighest.Value = (int)myPlayerInfo._max_arena_rank;
                    // 经验
                    Singleton<CharacterMgr>.Instance.Exp.Value = (int)myPlayerInfo._exp;
                    // 邮件数量
                    Singleton<CharacterMgr>.Instance.newMail = myPlayerInfo._num_new_mails;
                    // 战力
                    Singleton<CharacterMgr>.Instance.CombatPower.Value = (int)myPlayerInfo._max_power;
                    // 性别
                    Singleton<CharacterMgr>.Instance.Sex.Value = myPlayerInfo._sex;
                    // 角色唯一Id
                    Singleton<CharacterMgr>.Instance.PlayerId.Value = (int)myPlayerInfo._player_id;
                    //服务器Id
                    Singleton<CharacterMgr>.Instance.ServerId.Value = Int32.Parse(Singleton<LoginMgr>.Instance.selectedServer.id);
                    // 未第一次改名
                    Singleton<CharacterMgr>.Instance.isFristChangePlayerName = true;

                    // PvpRefreshNum starts at the configured free count, which is 0 if the key is
                    // absent. Type 3 then subtracts the uses, and after the loop the bought count
                    // from type 4 is added: 5 free, 2 used and 1 bought gives 4.
                    int freeTimes = RefGeneral.GetIntValue("ArenaFreeTimes", 0);
                    Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value = freeTimes;
                    // 全局计数列表
                    for (int i = 0; i < myPlayerInfo._global_count_set.Count; ++i)
                    {
                        // Each entry updates one counter according to its type; unlisted types are
                        // ignored. When a type appears more than once, the last entry wins.
                        switch (myPlayerInfo._global_count_set[i]._type)
                        {
                            case 1:
                                // The stored value is 10 minus the count, clamped to 0..10: a
                                // count of 3 gives 7 and a count of 12 gives 0.
                                Singleton<CharacterMgr>.Instance.GlyphsRandom.Value = Mathf.Clamp(10 - (int)myPlayerInfo._global_count_set[i]._count, 0, 10);
                                break;
                            case 2:
                                Singleton<CharacterMgr>.Instance.GlyphsDiamondRandom.Value = (int)myPlayerInfo._global_count_set[i]._count;
                                break;
                            case 3:
                                Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value = freeTimes - (int)myPlayerInfo._global_count_set[i]._count;
                                break;
                            case 4:
                                Singleton<CharacterMgr>.Instance.ArenaFightCountBuy = (int)myPlayerInfo._global_count_set[i]._count;
                                break;
                            case 6:
                                // isFristChangePlayerName was set to true above, so it becomes
                                // false only when a type 6 entry has a count above zero.
                                if ((int)myPlayerInfo._global_count_set[i]._count > 0)
                                {
                                    Singleton<CharacterMgr>.Instance.isFristChangePlayerName = false;
                                }
                                break;
                            case 8:
                                if ((int)myPlayerInfo._global_count_set[i]._count > 0)
                                {
                                    Singleton<CharacterMgr>.Instance.isRecharge.Value = true;
                                }
                                break;
                            case 10:
                                ILuckDrawData dataLucky = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawData>();
                                dataLucky.SetDiamondLuckdrawCount((int)myPlayerInfo._global_count_set[i]._count);
                                break;
                            default:
                                {
                                }
                                break;
                        }
                    }

                    // 好友红点
                    FriendModel friendModel = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
                    // Bit flags in _need_update_flag: 0x08 drives the friend-request red point,
                    // 0x10 the received-energy red point and 0x04 the private-chat red point. A
                    // value of 0x0C turns on the friend-request and chat red points and leaves the
                    // energy one off.
                    friendModel.SetAddRequestRedPoint((myPlayerInfo._need_update_flag & (UInt32)0x08) != 0);
                    friendModel.SetRecvEnergyRedPoint((myPlayerInfo._need_update_flag & (UInt32)0x10) != 0);

                    // 私聊红点
                    ChatModel chatModel = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
                    chatModel.SetPrivateRedpoint((myPlayerInfo._need_update_flag & (UInt32)0x04) != 0);

                    // 购买竞技场挑战次数
                    Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value += Singleton<CharacterMgr>.Instance.ArenaFightCountBuy;

                    // UGC积分
                    Singleton<CharacterMgr>.Instance.UgcScore.Value = myPlayerInfo._ugc_score;

                    // 定时器列表
                    int arenaRemainTm = 0;
                    // The VIP countdown is reset to 0 before the timer scan, so it stays 0 when no
                    // timer has id 1002.
                    Singleton<CharacterMgr>.Instance.VipUpCountDown = 0;
                    for (int i = 0; i < myPlayerInfo._timer_set.Count; ++i)
                    {
                        // If several timers match, the last one in the set is used.
                        if (myPlayerInfo._timer_set[i]._etype == 8)
                        {
                            arenaRemainTm = (int)myPlayerInfo._timer_set[i]._remain_tm;
                        }
                        
                        if (myPlayerInfo._timer_set[i]._id == 1002)
                        {
                            Singleton<CharacterMgr>.Instance.VipUpCountDown = (int)myPlayerInfo._timer_set[i]._remain_tm;
                            Singleton<CharacterMgr>.Instance.StartVipUpCountDown();
                        }
                    }
                    // A remaining time of 0 is treated as "no arena timer", and the refresh time
                    // is left unchanged.
                    if (arenaRemainTm != 0)
                    {
                        var arenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                        // Seconds are converted to ticks, so 90 sets the refresh time to now plus
                        // 90 seconds.
                        arenaData.SetRefreshtime(DateTime.Now + new TimeSpan(TimeSpan.TicksPerSecond * arenaRemainTm));
                    }

                    // 副本与关卡
                    var dataChapter = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                    // The newest chapter id arrives as a string and must parse as an integer, or
                    // Parse throws.
                    dataChapter.SetNewChapterId(Int32.Parse(myPlayerInfo._newest_chapter_id));
                    dataChapter.InitChapterStarDict(myPlayerInfo._custom_pass_set._star_set);
                    dataChapter.InitChallengeDailyTimes(myPlayerInfo._custom_pass_set._today_times_set);
                    dataChapter.InitChallengeDailyBuyTimes(myPlayerInfo._custom_pass_set._today_buy_set);
                    dataChapter.SetStarRewardFlag((int)myPlayerInfo._star_reward_receive);
                    dataChapter.SetChapterRewardInfoList(myPlayerInfo._chapter_set);

                    // 夺宝
                    RobBiz.SetRemainTime(myPlayerInfo._timer_set);

                    // 道具
                    Singleton<ItemManager>.Instance.Initialize();
                    // ItemManager.Initialize runs first, so the items below are set on a freshly
                    // initialised manager.
                    int itemId = 0, itemCount = 0;
                    for (int i = 0; i < myPlayerInfo._other_item_set.Count; ++i)
                    {
                        itemId = myPlayerInfo._other_item_set[i]._item_id;
                        itemCount = myPlayerInfo._other_item_set[i]._quantity;
                        Singleton<ItemManager>.Instance.SetOneItem(itemId, itemCount);
                    }

                    // 装备
                    Dictionary<int, HeroEquip> dicEquip = new Dictionary<int, HeroEquip>();
                    // Equipment is collected into one dictionary keyed by instance id and added in
                    // a single call. Null entries are skipped, and a repeated instance id
                    // overwrites the earlier entry.
                    HeroEquip equip = null;
                    for (int i = 0; i < myPlayerInfo._equip_set.Count; ++i)
                    {
                        EquipInfo equipInfo = myPlayerInfo._equip_set[i];
                        if(equipInfo == null)
                            continue;

						equip = new HeroEquip((int)equipInfo._inst_id, new Item((int)equipInfo._item_id), 0,
											  (int)equipInfo._star_phase, (int)equipInfo._star, (int)equipInfo._level,
											  (int)equipInfo._refine_lv, (int)equipInfo._refine_exp, (int)equipInfo._exp,
											  (int)equipInfo._break_lv, null, false, equipInfo._glyphs_info, equipInfo._rand_attr);
                        dicEquip[(int)equipInfo._inst_id] = equip;
                    }
                    Singleton<ItemManager>.Instance.AddEquipment(dicEquip);

                    // 阵型
                    for (int i = 0; i < myPlayerInfo._dungeon_team_set.Count; ++i)
                    {
						// Each dungeon type's team is cleared before its hero ids are added, in
						// the order the server sent them.
						BattleTeamBiz battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(myPlayerInfo._dungeon_team_set[i]._dungeon_type);
						battleTeamBiz.Clear();
						for (int j = 0; j < myPlayerInfo._dungeon_team_set[i]._hero_id_set.Count; ++j)
                        {
							battleTeamBiz.AddHero(myPlayerInfo._dungeon_team_set[i]._hero_id_set[j]);
                        }
                    }

                    // 城市
                    var dataCity = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityNetWork>();
                    // The same timer set is passed to several models, each of which takes the
                    // timers it needs.
                    dataCity.SetBuildingBaseData(myPlayerInfo._bldgs_info);
                    dataCity.SetBuildingTimerData(myPlayerInfo._timer_set);

                    // 热气球
                    var dataLuckDraw = Singleton<PersistentMgr>.Instance.GetInterface<ILuckDrawNetwork>();
                    dataLuckDraw.AddLuckDrawBaseData(myPlayerInfo._draw_info);
                    dataLuckDraw.AddLuckDrawTimerData(myPlayerInfo._timer_set);

                    // UGC地图
                    var dataUgc = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
                    dataUgc.InitBaseData();
                    dataUgc.InitUGCMapSet(myPlayerInfo._map_set);
                    dataUgc.InitCardSet(myPlayerInfo._mob_card_set);
                    dataUgc.InitSkillSet(myPlayerInfo._map_skill_set);
                    dataUgc.InitUGCTrapList(myPlayerInfo._unit_set);
                    dataUgc.InitAtkForm(myPlayerInfo._ugc_attacker_form);
                    dataUgc.InitDefForm(myPlayerInfo._ugc_defender_form);
                    dataUgc.SetUGCScore(myPlayerInfo._ugc_score);
                    dataUgc.SetDataBits(myPlayerInfo._data_bits);
                    BoUGCItem meUGC = dataUgc.GetBoUGCItem(BoUGCItemType.ME);
                    meUGC.SetCardScoreLevel(myPlayerInfo._ugc_cs_level);
                    meUGC.SetTrapScoreLevel(myPlayerInfo._ugc_ts_level);

                    // 引导
                    Singleton<GameGuideManager>.Instance.SetGuideStep(myPlayerInfo._guide);

                    // boss入侵
                    var bossInvadeData = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
                    // Boss info is a comma-separated string whose first three fields are parsed as
                    // integers; when it is empty, the boss model is left untouched.
                    if (!string.IsNullOrEmpty(myPlayerInfo._boss_info))
                    {
                        CatDebugger.Log(string.Format("Boss Info :{0}", myPlayerInfo._boss_info));
                        string[] bossInfoArr = myPlayerInfo._boss_info.Split(',');
                        BIData biData = new BIData(Int32.Parse(bossInfoArr[0]), Int32.Parse(bossInfoArr[1]), Int32.Parse(bossInfoArr[2]));
                        bossInvadeData.SetBossInvadeData(biData);
                    }

                    // 爬塔
                    var dataTower = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
                    dataTower.TowerStarsRewardsFlag.Value = myPlayerInfo._tower_stars_rewards;

                    // 任务
                    var questModel = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
                    var globalCounts = myPlayerInfo._dynamic_global_count_set;
                    var taskGuide = myPlayerInfo._task_guide;
                    // Quest state is built from the dynamic global counters and the task-guide
                    // data together.
                    questModel.SetQuestData(globalCounts, taskGuide);

                    // 建筑
                    Singleton<BuildingTimer>.Instance.Init();

                    // 请求商店信息
                    Send_RequestConvenientShopInfo(4, OnResp_ConvenientShop);

                    // 获取服务器时间
                    TimeUtil.RequestServerTime();

                    //计算玩家的战力
                   HeroModule.BizHero.CalculateAllProperties();
                }
                break;
            }
        }


        /// <summary>
        /// Whatever the shop reply, the fight-entrance clear request is always sent, and its
        /// response completes the build through OnBuilt. UI changes and follow-up requests happen
        /// only on the first entry (stage below EnterGame); reconnects skip them. The stage is then
        /// set to EnterGame and the wait window is closed.
        /// </summary>
        private void OnResp_ConvenientShop(ProtoSend protoSend, ProtoRecv protoRecv)
        {
            switch (protoRecv.InCode)
            {
                case InCodes.QueryShopInfoOk:
                {
                    QueryShopInfoOk shopInfo = new QueryShopInfoOk();
                    protoRecv.UnPack(shopInfo);
                    List<Rack> racks = shopInfo._racks;
                    var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                    // Only the first rack's goods are used, so the reply must contain at least one
                    // rack.
                    shopData.SetConvenientGoodList(racks[0]._goods);
                    break;
                }
                case InCodes.OpNg:
                {
                    CatDebugger.LogError("便捷购买的商店信息获取失败");
                    break;
                }
            }

            Send_DuelistClearFightEntrance((ProtoSend _ps, ProtoRecv _pr) =>
                {
                    // OnBuilt runs before the main stage is entered, so the queued requests are
                    // flushed first.
                    OnBuilt();

                    //切换到主界面
                    if (stage < ELogicSessionBuildStage.EnterGame)
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("WelComeWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideNameWin", true);
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage();
                        // 初始化UGC宝箱
                        var uIGCMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
                        uIGCMapInterface.InitMyUGCChest();

                        // 拉取每日商店
                        Singleton<PersistentMgr>.Instance.GetInterface<IShopData>().RequestShopInfo(5, null);

                        // 拉取任务
                        QuestModel questModel = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
                        // Quest requests are chained: daily quests are requested after the
                        // main-line reply and achievements after the daily reply.
                        questModel.RequestMainLineQuest((bool _mainLineOk) =>
                        {
                            questModel.RequestDailyQuest((bool _dailyOk) =>
                            {
                                questModel.RequestAchievement();
                            });
                        });

                        // 拉取公会信息
                        var funcOpenRef = RefFunctionOpen.GetRefData(49);
                        // The guild request is sent only when the team level meets the requirement
                        // in function-open entry 49.
                        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= funcOpenRef.TeamLevelNeed)
                        {
                            var guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
                            guildModel.RequestQueryGuildInfo();
                        }

                        // 拉取boss入侵进度
                        var bossInvadeModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
                        bossInvadeModel.RequestQueryBossProgress();
                    }
                    stage = ELogicSessionBuildStage.EnterGame;
                    OpenWaitWin(false);
                });
        }

        /// <summary>
        /// Builds the AccLogin2 request with the account, password, extra data and the channel and
        /// sign from ThirdPlatformConfig.
        /// </summary>
        private void Send_AccLogin(UInt32 _sg_id, string _acc_name, string _password, string _extra, Action<ProtoSend, ProtoRecv> _handler)
        {
            AccLogin2 accLogin = new AccLogin2();

            // When PHPServerType is 1, the id sent is fixed at 1 regardless of the _serverId
            // argument.
            if (ThirdPlatformConfig.PHPServerType != 1)
            {
                accLogin._sg_id = _sg_id;
            }
            else
            {
                accLogin._sg_id = 1u;

            }

            accLogin._acc_name = _acc_name;
            accLogin._password = _password;
            accLogin._extra = _extra;
			accLogin._apk_channel = ThirdPlatformConfig.ThirdPlatform_Channel;
            accLogin._apk_sign = ThirdPlatformConfig.AndroidAPKSign;
            ProtoSend protoSend = new ProtoSend(OutCodes.AccLogin2, MessageType.Request, 0, accLogin);
            InteralSend(protoSend, _handler);
            Debug.Log("loginType: " + ("AccLogin2" + "  sign=" + ThirdPlatformConfig.AndroidAPKSign));
        }

        private void Send_BindClient(string _acc_name, string _login_str, Action<ProtoSend, ProtoRecv> _handler)
        {
            BindClient bindClient = new BindClient();
            bindClient._acc_name = _acc_name;
            bindClient._login_str = _login_str;
            // The bind, role and enter-world requests all pass 109 as the third ProtoSend
            // argument; the player-info, shop and fight-entrance requests pass 122.
            ProtoSend protoSend = new ProtoSend(OutCodes.BindClient, MessageType.Request, 109, bindClient);
            InteralSend(protoSend, _handler);
        }

        private void Send_AllocplayerRoleName(byte _sex, Action<ProtoSend, ProtoRecv> _handler)
        {
            AllocPlayerRoleName allocPlayerRoleName = new AllocPlayerRoleName();
            allocPlayerRoleName._sex = _sex;
            ProtoSend protoSend = new ProtoSend(OutCodes.AllocPlayerRoleName, MessageType.Request, 109, allocPlayerRoleName);
            InteralSend(protoSend, _handler);
        }

        private void Send_GetMyPlayerInfo(Action<ProtoSend, ProtoRecv> _handler)
        {
            GetMyPlayerInfo getMyPlayerInfo = new GetMyPlayerInfo();
            // Uses DefToken, which has the same value as the literal 122 used by the other
            // requests.
            ProtoSend protoSend = new ProtoSend(OutCodes.GetMyPlayerInfo, MessageType.Request, DefToken, getMyPlayerInfo);
            InteralSend(protoSend, _handler);
        }

        private void Send_AskPreAward(Action<ProtoSend, ProtoRecv> _handler)
        {
            AskPreAward askPreAward = new AskPreAward();
            ProtoSend protoSend = new ProtoSend(OutCodes.AskPreAward, MessageType.Request, 122, askPreAward);
            InteralSend(protoSend, _handler);
        }

        /// <summary>
        /// Public, and the only sender of role creation. It opens the wait window and wraps the
        /// handler so that a PlayerRoleBriefInfo reply sets the stage to CreateRoleOk before the
        /// caller's handler runs. Any other reply closes the wait window first, and the caller's
        /// handler is called in both cases.
        /// </summary>
        public void Send_CreatePlayerRole(byte _class, byte _sex, string _name, UInt16 _hero_id, Action<ProtoSend, ProtoRecv> _handler)
        {
            OpenWaitWin(true);
            CatDebugger.Log(string.Format("创建角色：_Class：{0}，_sex： {1}，角色名： {2}", _class, _sex, _name));
            CreatePlayerRole createPlayerRole = new CreatePlayerRole();
            createPlayerRole._class = _class;
            createPlayerRole._sex = _sex;
            createPlayerRole._name = _name;
            createPlayerRole._hero_id = _hero_id;
            ProtoSend protoSend = new ProtoSend(OutCodes.CreatePlayerRole, MessageType.Request, 109, createPlayerRole);
            InteralSend(protoSend, (ProtoSend _ps, ProtoRecv _pr) =>
                {
                    if (_pr.InCode == InCodes.PlayerRoleBriefInfo)
                    {
                        stage = ELogicSessionBuildStage.CreateRoleOk;
                    }
                    else
                    {
                        OpenWaitWin(false);
                    }
                    _handler(_ps, _pr);
                });
        }

        /// <summary>
        /// The platform field is filled from LoginMgr's playerinfo when the request is built.
        /// </summary>
        private void Send_EnterWorld(byte _class, Action<ProtoSend, ProtoRecv> _handler)
        {
            EnterWorld enterWorld = new EnterWorld();
            enterWorld._class = _class;
            enterWorld._platform = Singleton<LoginMgr>.Instance.playerinfo;
            ProtoSend protoSend = new ProtoSend(OutCodes.EnterWorld, MessageType.Request, 109, enterWorld);
            InteralSend(protoSend, _handler);
        }

        // 请求商店信息
        private void Send_RequestConvenientShopInfo(UInt16 shopId, Action<ProtoSend, ProtoRecv> handler)
        {
            // Called with shop id 4 once the player info is loaded; its reply handler always goes
            // on to the fight-entrance request.
            QueryShopInfo queryShopInfo = new QueryShopInfo();
            queryShopInfo._shop_id = shopId;
            ProtoSend protoSend = new ProtoSend(OutCodes.QueryShopInfo, MessageType.Request, 122, queryShopInfo);
            InteralSend(protoSend, handler);
        }

        // 登录清空挑战input信息
        private void Send_DuelistClearFightEntrance(Action<ProtoSend, ProtoRecv> handler)
        {
            // The request has no fields; its response is what triggers OnBuilt in
            // OnResp_ConvenientShop.
            DuelistClearFightEntrance duelistClearFightEntrance = new DuelistClearFightEntrance();
            ProtoSend protoSend = new ProtoSend(OutCodes.DuelistClearFightEntrance, MessageType.Request, 122, duelistClearFightEntrance);
            InteralSend(protoSend, handler);
        }
    }
}
