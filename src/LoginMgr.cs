using System;
using System.Collections.Generic;
using System.Text;
using CatLib;
using CatLib.Delegate;
using LitJson;
using LuaFramework;

using UnityEngine;

/// <summary>
/// Shared through Singleton&lt;LoginMgr&gt;, so every window that calls Begin, the affirm methods,
/// SetSelectedServer or StartLogin acts on the same phase, lists and credentials.
/// </summary>
public class LoginMgr : Singleton<LoginMgr>
{
    #region 字段

    // 本地键名
    const string LocalKey_LastServerId = "RecentLoginServer";
    /// <summary>
    /// LocalKey_LastServerId above stores up to two server ids joined by commas, newest first (see
    /// SaveLastLogin). This key stores the last successful LoginType as an int, which Init reads
    /// back only when the login platform id is 0.
    /// </summary>
    const string LocalKey_HistoryLoginType = "HistoryLoginType";              

    // 选择服务器的回调
    public delegate void LoginHandler();
    public event LoginHandler GetServerListEvent;
    /// <summary>
    /// Raised only by SetSelectedServer when an id matches; assigning selectedServer directly does
    /// not raise it.
    /// </summary>
    public event LoginHandler SetSelectedServerEvent;

    // 阶段回调
    System.Action loginCallBack_UI;
    System.Action<bool> loginCallBack;
    /// <summary>
    /// Armed by GetServerList when the list is not cached, and run at the end of a successful
    /// OnGetServerList. Begin clears it so a continuation from an earlier run is not replayed.
    /// </summary>
    System.Action getServerListCallBack;
    /// <summary>
    /// Runs once after a successful refresh and is then cleared; retries started from the error
    /// boxes replace it with null.
    /// </summary>
    System.Action refreshServerListCallBack;

    // tokn 登陆
    private string token = string.Empty;
    /// <summary>
    /// Filled by OnGetToken and blanked by ClearLoginToken. On SDK platforms, StartLogin and
    /// FormalLogin treat either one empty, or accountId 0, as not logged in and ask the SDK for a
    /// relogin.
    /// </summary>
    public string playerinfo = string.Empty;

    // 标示
    bool inited = false;    
    /// <summary>
    /// True once a list response has been parsed. GetServerList then skips the request, and
    /// UpdateCallBack stops retrying.
    /// </summary>
    bool gotServerList = false;
    bool firstLogin = true;

    // 登陆流程枚举
    public enum LoginPhase
    {
        /// <summary>
        /// Members are declared in flow order and the guards compare with &lt;; for example,
        /// GetServerInfo refuses while phase &lt; ServerInfo. Inserting or reordering members
        /// changes which calls are allowed at each point.
        /// </summary>
        None ,              // 初始状态
        CopyRight ,         // 确认版权状态
        Announcement ,      // 弹出公告状态
        ServerList ,        // 获取服务器列表
        Token ,             // 获取Token
        ServerInfo ,        // 获取服务器信息
        Build ,             // 建立连接
        AccLogin ,          // 账户登陆
        End 
    }

    // 登陆状态
    LoginPhase phase = LoginPhase.None;

    // 上次登陆的登陆方式
    LoginType mHistoryLoginType;

    // 服务器列表信息
    ServerStateData[] allServerArray;
    ServerAddressData[] recommendServerArray;
    ServerAddressData[] recentServerArray;
    string mRecentRoleServer;

    /// <summary>
    /// Chosen from allServerArray by SetSelectedServer. Its id and na feed the server info request,
    /// Build and the account login, and StartLogin checks its lo.
    /// </summary>
    ServerStateData mSelectedServer;

    // 所选服务器信息
    ServerAddressData serverAddress;

    // 当前登陆方式
    LoginType mLoginType;
      
    // 帐号相关
    string mAccountName = string.Empty;    
    string mPassword = string.Empty;              

    /// <summary>
    /// Each failed or empty server list response flips this. The next list or server info request
    /// then goes to the other endpoint: ThirdPlatform_VersionRequestPHPIP when true, the PHP URL
    /// when false.
    /// </summary>
    bool getServerListByIp = false;   // 标记是否 已经通过 IP访问
    /// <summary>
    /// Seconds accumulated by UpdateCallBack since the last automatic retry.
    /// </summary>
    float requestServerListTimer;
    bool startRequestServerList;
    /// <summary>
    /// True from the moment a list request is sent until its callback runs, so UpdateCallBack does
    /// not stack a second request on one already in flight.
    /// </summary>
    bool serverListRequesting;

    #endregion

    #region 属性

    public string Token
    {
        get { return token; }
    }

    public LoginType historyLoginType
    {
        get { return mHistoryLoginType; }
    }

    /// <summary>
    /// Holds the announcement body with its first and last characters removed, as set by
    /// OnGetAnnouncement.
    /// </summary>
    public string announcementJson { get; private set; }  
  
    // 获取服务器列表
    public List<ServerStateData> allServerList
    {
        // Builds a new list on each call, so callers can change it without touching
        // allServerArray.
        get { return new List<ServerStateData>(allServerArray); }
    }
    public List<ServerAddressData> recommendServerList
    {
        get
        {
            // A null array gives an empty list, either before any list is parsed or when the
            // response lacked the field.
            if (recommendServerArray == null)
                return new List<ServerAddressData>();
            return new List<ServerAddressData>(recommendServerArray);
        }
    }
    public List<ServerAddressData> recentServerList
    {
        get
        {
            if (recentServerArray == null)
                return new List<ServerAddressData>();
            return new List<ServerAddressData>(recentServerArray);
        }
    }

    public string recentRoleServer
    {
        get { return mRecentRoleServer; }
    }

    // 获得玩家所选服务器
    public ServerStateData selectedServer
    {
        get 
        { 
            // ServerStateData is a struct (ParseServerListJson sets fields on an unassigned
            // local), so this returns a copy. Changing the returned value does not change the
            // selection.
            ServerStateData temp = new ServerStateData();
            temp = mSelectedServer;
            return temp;
        }
        // Setting directly skips the id lookup against allServerArray and does not raise
        // SetSelectedServerEvent.
        set { this.mSelectedServer = value; }
    }

    #region 	信息属性

    bool copyRightReadMark
    {
        get { return LocalSave.GetBool("CopyRightReadMark"); }
        set { LocalSave.SetBool("CopyRightReadMark", value); }
    }

    public string accountName
    {
        get { return LocalSave.GetString("AccountName"); }
        set
        {
            // Compares with the stored name before overwriting it. A changed name therefore starts
            // a new server list request with automatic retries switched on. The request carries
            // accountId, which this setter leaves unchanged.
            if (!accountName.Equals(value))
            {
                startRequestServerList = true;
                NetClient.Session.SetLoginMgrSession(true);
                Send_RequireSeverList(this.accountId);
            }

            LocalSave.SetString("AccountName", value);
        }
    }

    public string passWord
    {
        get { return LocalSave.GetString("AccountPassWord"); }
        set { LocalSave.SetString("AccountPassWord", value); }
    }

    string touristAccName
    {
        get { return LocalSave.GetString("TouristAccName"); }
        set { LocalSave.SetString("TouristAccName", value); }
    }

    /// <summary>
    /// Zero means no id. OnGetToken stores the id from the SDK response, and ClearLoginToken resets
    /// it to zero.
    /// </summary>
    public int accountId
    {
        get { return LocalSave.GetInt("AccountId"); }
        set { LocalSave.SetInt("AccountId", value); }
    }

    public LoginType loginType
    {
        get { return mLoginType; }
        set { mLoginType = value; }
    }

    #endregion

    #endregion

    #region 初始化

    public void Init()
    {
        // 获得是否需要 展示 版权和公告
        if (!copyRightReadMark && RefFunctionOpen.GetRefData(52).IsOpen == true)
            phase = LoginPhase.CopyRight;
        else
        {
            phase = LoginPhase.Announcement;            

        }

        // Platform id 0 selects the branches that log in with the stored account name, password or
        // tourist name. Any other id relies on the SDK-provided id and token; on those platforms
        // the history type is always Formal.
        int thirpPlatNameID = (int)Singleton<ThirdPlatformConfig>.Instance.GetLoginPlatformName();
        if (thirpPlatNameID == 0)
        {
            mHistoryLoginType = (LoginType)LocalSave.GetInt(LocalKey_HistoryLoginType);
        }
        else
        {
            mHistoryLoginType = LoginType.Formal;
        }

        // 初始化 接收消息回调
        MsgSender.RegisterMsg(SendType.AccountLoginCallBack, OnGetToken);

        // 添加定时
        GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack);

        // OnGetToken and UpdateCallBack were registered above; UnInit removes both, so Init and
        // UnInit are meant to be called in pairs.
        inited = true;
    }

    public void UnInit()
    {
        MsgSender.UnregisterMsg(SendType.AccountLoginCallBack, OnGetToken);

        // The timer callback is removed only while GameBase is valid; the message handler is
        // removed in either case.
        if (SingletonMonoBehaviour<GameBase>.IsValid() == true)
        {
            GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
        }

        // 状态完结
        inited = false;
    }

    #endregion

    #region 流程

    // 版本确认和获取公告
    public void Begin()
    {
        getServerListCallBack = null;

        Send_RequireSeverList(this.accountId);

        // Only the starting phases are handled; on any later phase Begin does nothing but re-send
        // the list request.
        switch (phase)
        {
            case LoginPhase.CopyRight:
                Singleton<UIWindowController>.Instance.OpenWindow("CopyRightWin");
                break;
            case LoginPhase.Announcement:
                GetAnnouncement();
                break;
            case LoginPhase.ServerList:
                GetServerList(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 确认版本
    /// </summary>
    public void ProcessAffirmCopyRight()
    {
        // 改变状态为获取公告
        this.phase = LoginPhase.Announcement;
        copyRightReadMark = true;

        GetAnnouncement();
    }

    /// <summary>
    /// 获得公告信息
    /// </summary>
    void GetAnnouncement()
    {
        if (inited == false)
        {
            CatDebugger.Log("LoginMgr 尚未初始化！");
            return;
        }

        if (phase < LoginPhase.Announcement)
        {
            CatDebugger.Log(string.Format("登录流程当前进行到：<color=yellow>{0}</color>", phase));
            return;
        }

        Send_RequestAnnouncement();
    }

    /// <summary>
    /// 获得公告回调
    /// </summary>
    void OnGetAnnouncement(bool _success, string _announcementJson)
    {
        // 获得公告失败 不显示登陆界面
        if (_success == false)
        {
            // A failed request is treated as no announcement, and the flow moves straight on to
            // the server list.
            ProcessAffirmAnnouncement();
            return;
        }

        // 获得公告成功 根据lua返回值判断
        announcementJson = _announcementJson.Substring(1, _announcementJson.Length - 2);
        // The first and last characters of the reply are stripped. A remaining string shorter than
        // 10 characters counts as no announcement, and the flow continues.
        if (announcementJson.Length < 10)
        {
            CatDebugger.Log("不符合规定格式的的公告字符串，处理为跳过公告！");
            ProcessAffirmAnnouncement();
            return;
        }


        // beginTime and endTime are parsed with DateTime.Parse and compared with the client clock,
        // so whether the announcement is shown depends on the device time.
        AnnouncementJson tempAnnouncementJson = LitJson.JsonMapper.ToObject<AnnouncementJson>(announcementJson);
        DateTime start_time = DateTime.Parse(tempAnnouncementJson.beginTime);
        DateTime end_time = DateTime.Parse(tempAnnouncementJson.endTime);


        // Before the window opens or after it closes, the announcement is skipped and the flow
        // continues to the server list.
        if (start_time > TimeUtil.GetCurrentTimeByClient())
        {
            CatDebugger.Log("公告时间还未到！");
            ProcessAffirmAnnouncement();
            return;
        }
        if (end_time < TimeUtil.GetCurrentTimeByClient())
        {
            CatDebugger.Log("公告已过期！");
            ProcessAffirmAnnouncement();
            return;
        }

        JsonData announcementData = new JsonData();
        // A missing or empty noticeList takes the else branch and continues to the server list.
        if (tempAnnouncementJson.noticeList != null && tempAnnouncementJson.noticeList.Count > 0)
        {
            try
            {
                RefLanguageType tempRefLanguageData = RefLanguageType.GetRefData(LanguageSelectedWin.currentLanguageType);
                // Picks the notice whose key matches the current language's phpId, otherwise the
                // entry at index 0. A JsonException here is logged and leaves announcementData as
                // the fresh JsonData created above.
                if (tempAnnouncementJson.noticeList.Keys.Contains(tempRefLanguageData.phpId))
                {
                    announcementData = tempAnnouncementJson.noticeList[tempRefLanguageData.phpId]["content"];
                }
                else
                {
                    announcementData = tempAnnouncementJson.noticeList[0]["content"];
                }


            }
            catch (JsonException ex)
            {
                CatDebugger.LogException(ex);
            }

            try
            {
                List<AnnouncementConent> noticeList = new List<AnnouncementConent>();
                string tempType = string.Empty;
                string tempContent = string.Empty;
                // Each content entry supplies a type and content pair for AnnouncementBiz. On this
                // path phase stays Announcement until ProcessAffirmAnnouncement is called.
                for (int i = 0; i < announcementData.Count; i++)
                {
                    tempType = announcementData[i]["type"].ToString();
                    tempContent = announcementData[i]["content"].ToString();
                    noticeList.Add(new AnnouncementConent(tempType, tempContent));
                }

                AnnouncementBiz announBiz = new AnnouncementBiz(noticeList);
                Singleton<UIWindowController>.Instance.OpenWindow("AnnouncementWin", announBiz);
            }
            catch (JsonException ex)
            {
                CatDebugger.LogException(ex);
            }
        }
        else
        {
            ProcessAffirmAnnouncement();
        }
    }

    /// <summary>
    /// 确认公告
    /// </summary>
    public void ProcessAffirmAnnouncement()
    {
        // Moves to ServerList before calling GetServerList, because its guard rejects earlier
        // phases.
        phase = LoginPhase.ServerList;
        GetServerList(true);
    }

    // 打开 SDK 登陆窗口
    public void OpenSDKLoginWin()
    {
        // Sends a statistics report to the platform manager before either branch runs.
        Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(3));
        // 打开注销界面
        if (ThirdPlatformConfig.isFristLogin == true)
        {
            // On the first call the flag is cleared and a plain SDK login runs; every later call
            // takes the relogin branch below.
            ThirdPlatformConfig.isFristLogin = false;
            Singleton<ThirdPlatformManager>.Instance.processSDKLogin(string.Empty);
        }
        else
        {
            // 负责新的账号登陆的时候，第一次进入服务器大厅，调回SDK认证
            ThirdPlatformConfig.isFristLogin = false;
            // Later calls mark the next main city entry as a first one, tell the SDK the game
            // returned to the login screen, and ask for a user relogin.
            ThirdPlatformConfig.isFristEnterMainCity = true;
            Singleton<ThirdPlatformManager>.Instance.processGameRetureLoginScreen();

            // 打开注销界面
            Singleton<ThirdPlatformManager>.Instance.processSDKReLogin((int)SdkLoginType.User_Login);
            Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(4));
        }
    }

    /// <summary>
    /// 获得服务器列表
    /// </summary>
    /// <param name="_showTip"></param>
    public void GetServerList(bool _showTip)
    {
        if (inited == false)
        {
            CatDebugger.Log("LoginMgr 尚未初始化！");
            return;
        }

        if (phase < LoginPhase.ServerList)
        {
            CatDebugger.Log(string.Format("登录流程当前进行到：<color=yellow>{0}</color>", phase));
            return;
        }

        // With a cached list the request is skipped: phase goes to Token, and the server window
        // opens only while the login scene is active.
        if( this.gotServerList == true )
        {
            // 切换状态            
            this.phase = LoginPhase.Token;

            // 进入登陆逻辑
            Singleton<UIWindowController>.Instance.CloseWindow("WaitForServerListWin", true);
            if (Singleton<StageMgr>.Instance.GameScene == GameStage.Login)
            {
                Singleton<UIWindowController>.Instance.CloseWindow("NetConfirmCancelWin", true);
                Singleton<UIWindowController>.Instance.OpenWindow("ServerShowWin");
            }
        }
        else
        {
            // The same steps are stored for OnGetServerList to run once the list arrives.
            getServerListCallBack = () =>
            {
                // 切换状态            
                this.phase = LoginPhase.Token;

                // 进入登陆逻辑
                Singleton<UIWindowController>.Instance.CloseWindow("WaitForServerListWin", true);
                if (Singleton<StageMgr>.Instance.GameScene == GameStage.Login)
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("NetConfirmCancelWin", true);
                    Singleton<UIWindowController>.Instance.OpenWindow("ServerShowWin");
                }
            };

            // Arms UpdateCallBack, which retries every 3 seconds until a list is received.
            this.startRequestServerList = true;
            NetClient.Session.SetLoginMgrSession(true);
            Send_RequireSeverList(this.accountId);
            // _showTip is false for the automatic retries, so only explicit calls open the waiting
            // window.
            if (_showTip)
            {
                Singleton<UIWindowController>.Instance.OpenWindow("WaitForServerListWin");
            }            
        }
    }
     

    /// <summary>
    /// 接收返回服务器信息指令
    /// </summary>
    /// <param name="_isSuccess"></param>
    /// <param name="_serverListJson"></param>
    void OnGetServerList(bool _isSuccess, string _serverListJson)
    {
        // Clearing serverListRequesting lets UpdateCallBack retry again. The waiting window and
        // the login session flag set by the request are reset whatever the outcome.
        this.serverListRequesting = false;
        Singleton<UIWindowController>.Instance.CloseWindow("WaitForServerListWin", true);
        NetClient.Session.SetLoginMgrSession(false);
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10002);

        // Maps the outcome to a case: a failure gives 3, success with an empty body gives 2, and
        // anything else gives 1, after which the list is parsed.
        int reTry = !_isSuccess ? 3 : string.IsNullOrEmpty(_serverListJson) ? 2 : 1;

        // On failure the player can quit or retry with GetServerList(true). The endpoint is
        // flipped so that retry, and any automatic one, uses the other address.
        if (reTry == 3)
        {
            GameMessage.NetConfirmCancelBox(GameMessage.GetLang("LinkHasBreakTip"), GameMessage.GetLang("QuitGame"), GameMessage.GetLang("ConnectAgain"),
                               () => // 退出游戏           
                               {
                                   Application.Quit();
                               },
                               () =>  // 确认重试
                               {
                                   GetServerList(true);
                               });
            
            LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10002);
            this.getServerListByIp = !this.getServerListByIp;
            return;
        }

        // An empty body offers only a retry action; cancelling leaves UpdateCallBack retrying if
        // startRequestServerList is set.
        if (reTry == 2)
        {
            GameMessage.NetConfirmCancelBox(GameMessage.GetLang("GetServerListAgainTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                                           null,
                                           () =>
                                           {
                                               GetServerList(true);
                                           });
            
            LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10002);
            this.getServerListByIp = !this.getServerListByIp;
            return;
        }

        //＝＝＝＝＝以下为成功处理逻辑＝＝＝＝＝＝//
        ParseServerListJson(_serverListJson);

        // Picks the default selection. It is the first saved recent id when the response had
        // recent servers, else the first recommended server, else the first server in the full
        // list. For example, saved "12,7" with recent servers present selects "12", and
        // SetSelectedServer keeps the old selection if "12" is not in the list.
        string tempLastLoginServerID = LocalSave.GetString(LocalKey_LastServerId);

        if (this.recentServerArray != null && recentServerArray.Length > 0 &&
            !string.IsNullOrEmpty(tempLastLoginServerID))
        {
            SetSelectedServer(tempLastLoginServerID.Split(',')[0]);
        }
        else if (this.recommendServerArray != null && recommendServerArray.Length > 0)
        {
            SetSelectedServer(recommendServerArray[0].id);
        }
        else
            SetSelectedServer(allServerArray[0].id);

        // Marking the list as received stops UpdateCallBack's retries. The continuation armed by
        // GetServerList then opens the server window.
        this.gotServerList = true;
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10003);
        if (this.getServerListCallBack != null)
        {
            this.getServerListCallBack();
        }
    }

    /// <summary>
    /// 刷新服务器列表
    /// </summary>
    public void RefreshServerList(System.Action _callBack)
    {
        if (inited == false)
        {
            CatDebugger.Log("LoginMgr 尚未初始化！");
            return;
        }

        if (phase < LoginPhase.ServerList)
        {
            CatDebugger.Log(string.Format("登录流程当前进行到：<color=yellow>{0}</color>", phase));
            return;
        }

        // Clearing gotServerList lets UpdateCallBack retry through GetServerList if this request
        // fails. Those retries report to OnGetServerList, not to the refresh callback.
        this.gotServerList = false;
        this.startRequestServerList = true;
        this.refreshServerListCallBack = _callBack;
        NetClient.Session.SetLoginMgrSession(true);

        // Uses the overload that takes a callback, so OnGetServerList and its default selection do
        // not run on a refresh.
        Send_RequireSeverList(this.accountId, OnRefreshServerListCallBack);
    }

    void OnRefreshServerListCallBack(bool _success, string _serverListJson)
    {
        this.serverListRequesting = false;
        Singleton<UIWindowController>.Instance.CloseWindow("WaitForServerListWin", true);
        NetClient.Session.SetLoginMgrSession(false);

        // Same outcome mapping as OnGetServerList. Retries call RefreshServerList(null), which
        // overwrites the stored callback, so the original caller is not called back after a retry.
        int reTry = !_success ? 3 : string.IsNullOrEmpty(_serverListJson) ? 2 : 1;

        if (reTry == 3)
        {
            GameMessage.NetConfirmCancelBox(GameMessage.GetLang("LinkHasBreakTip"), GameMessage.GetLang("QuitGame"), GameMessage.GetLang("ConnectAgain"),
                               () => // 退出游戏           
                               {
                                   Application.Quit();
                               },
                               () =>  // 确认重试
                               {
                                   RefreshServerList(null);
                               });
            this.getServerListByIp = !this.getServerListByIp;
            return;
        }

        if (reTry == 2)
        {
            GameMessage.NetConfirmCancelBox(GameMessage.GetLang("GetServerListAgainTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                                           null,
                                           () =>
                                           {
                                               RefreshServerList(null);
                                           });
            this.getServerListByIp = !this.getServerListByIp;
            return;
        }

        //＝＝＝＝＝以下为成功处理逻辑＝＝＝＝＝＝//
        ParseServerListJson(_serverListJson);

        // Unlike OnGetServerList, the current selection is kept and the callback runs before
        // gotServerList is set.
        if (this.refreshServerListCallBack != null)
        {
            this.refreshServerListCallBack();
            this.refreshServerListCallBack = null;
        }

        this.gotServerList = true;
    }

    private void ParseServerListJson(string _serverListJson)
    {
        // JsonMapper fills the three JsonData fields by name. Each array below is replaced only
        // when its field is present and is an array, so an absent field keeps the previously
        // parsed data.
        ServerJson smNetData = LitJson.JsonMapper.ToObject<ServerJson>(_serverListJson);

        if (smNetData.recommendIDList != null && smNetData.recommendIDList.IsArray)
        {
            // The array is sized before the loop, so if a JsonException stops it, the remaining
            // slots keep default struct values.
            recommendServerArray = new ServerAddressData[smNetData.recommendIDList.Count];
            ServerAddressData tempServerAddressData;
            try
            {
                for (int i = 0; i < smNetData.recommendIDList.Count; i++)
                {
                    // The struct local is reused on every pass, and each store into the array
                    // takes a copy of it.
                    tempServerAddressData.id = smNetData.recommendIDList[i]["id"].ToString();
                    tempServerAddressData.ip = smNetData.recommendIDList[i]["ip"].ToString();
                    tempServerAddressData.po = smNetData.recommendIDList[i]["po"].ToString();

                    this.recommendServerArray[i] = tempServerAddressData;
                }
            }
            catch (JsonException ex)
            {
                CatDebugger.LogException(ex);
            }
        }
      
        if (smNetData.recentIDList != null && smNetData.recentIDList.IsArray)
        {
            recentServerArray = new ServerAddressData[smNetData.recentIDList.Count];
            ServerAddressData tempServerAddressData;
            try
            {
                for (int i = 0; i < smNetData.recentIDList.Count; i++)
                {
                    tempServerAddressData.id = smNetData.recentIDList[i]["id"].ToString();
                    tempServerAddressData.ip = smNetData.recentIDList[i]["ip"].ToString();
                    tempServerAddressData.po = smNetData.recentIDList[i]["po"].ToString();

                    this.recentServerArray[i] = tempServerAddressData;
                }
            }
            catch (JsonException ex)
            {
                CatDebugger.LogException(ex);
            }
        }

        

        if (smNetData.serverList != null && smNetData.serverList.IsArray)
        {
            allServerArray = new ServerStateData[smNetData.serverList.Count];
            try
            {
                ServerStateData tempServerStateData;
                for (int i = 0; i < smNetData.serverList.Count; i++)
                {
                    tempServerStateData.id = smNetData.serverList[i]["id"].ToString();
                    // so and lo are cast to int from JsonData; lo is the value StartLogin checks
                    // before logging in.
                    tempServerStateData.so = ((int)smNetData.serverList[i]["so"]);
                    tempServerStateData.na = smNetData.serverList[i]["na"].ToString();
                    tempServerStateData.lo = ((int)smNetData.serverList[i]["lo"]);

                    this.allServerArray[i] = tempServerStateData;
                }
            }
            catch (JsonException ex)
            {
                // A failure here also shows a tip to the player besides the log entry.
                GameMessage.TipsMessage("Server list is null!");
                CatDebugger.LogException(ex);
            }
        }
    }

    /// <summary>
    /// 请求登陆
    /// </summary>
    /// <param name="_loginType"></param>
    /// <param name="_callBack"></param>
    public void StartLogin(LoginType _loginType, System.Action _callBack)
    {
		// Server state gate: lo 0 or 4 shows one message and lo 1 another, both ending the call;
		// any other value proceeds.
		if (this.selectedServer.lo == 0 || this.selectedServer.lo == 4) 
		{
			GameMessage.TipsMessage(GameMessage.GetLang ("serverbug"));
			return;
		}
		if (this.selectedServer.lo == 1) 
		{
			GameMessage.TipsMessage(GameMessage.GetLang ("serverservice"));
			return;
		}
        // Stored for OnAccountLogin, which runs it only when the server accepts the login.
        loginCallBack_UI = _callBack;
        mLoginType = _loginType;

		int loginpaltId = (int)Singleton<ThirdPlatformConfig>.Instance.GetLoginPlatformName();

        // 第三方SDK登陆平台
		if (loginpaltId == 0) 
		{
            // A tourist name is generated once and persisted through touristAccName. It is "IMEI"
            // plus the device id when PHP signing is on, otherwise "IMEI" plus 8 random
            // characters.
            if (_loginType == LoginType.Tourist && string.IsNullOrEmpty(touristAccName))
            {
                //如果是游客登录
                if (ThirdPlatformManager.OpenPHPSignLogin == true)
                {
                    touristAccName = "IMEI" + UGUITool.GetUniqueDeviceID();
                }
                else
                {
                    touristAccName = "IMEI" + CatMathUtil.RandomString(8);
                }
            }

			this.phase = LoginPhase.Token;
            // With PHP signing the token comes back through OnGetToken. Otherwise the token step
            // is skipped and the server address is requested directly.
            if (ThirdPlatformManager.OpenPHPSignLogin == true)
            {
                GetToken();
            }
            else
            {
                SkipGetToken();
            }

		}
        else
        {
            // Without a stored id, token and player info, the SDK is asked to log in again and the
            // flow stops here. With all three present, they are reused and the flow jumps to the
            // server address.
            if (accountId == 0 || this.token == null || this.token == string.Empty || this.playerinfo == null || this.playerinfo == string.Empty)
            {
                Singleton<ThirdPlatformManager>.Instance.processSDKReLogin((int)SdkLoginType.User_Login);
            }
            else
            {
                this.phase = LoginPhase.ServerInfo;
                GetServerInfo();
            }           
        }
	}

    // 测试专用，拍平台登录，挂在UI按钮上
	public void ThirdPlatformDebugEnterGame()
	{
		// Starts like an unsigned tourist login but with LoginType.Test, skips the server state
		// gate, and on success closes the welcome and server windows and opens loading.
		loginCallBack_UI =OnThirdPlatformDebugLoginCallBack;
		mLoginType = LoginType.Test;
        if (string.IsNullOrEmpty(touristAccName))
        {
            if (ThirdPlatformManager.OpenPHPSignLogin == true)
            {
                touristAccName = "IMEI" + UGUITool.GetUniqueDeviceID();
            }
            else
            {
                touristAccName = "IMEI" + CatMathUtil.RandomString(8);
            }
               
        }
        this.phase = LoginPhase.Token;
		SkipGetToken();
	}

	void OnThirdPlatformDebugLoginCallBack()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("WelComeWin", true);
		Singleton<UIWindowController>.Instance.CloseWindow("ServerShowWin", true);
		LoadingWin.OpenLoadingWindow();
	}

    /// <summary>
    /// 请求服务器信息
    /// </summary>
    void GetServerInfo()
    {
        // Reached from StartLogin, SkipGetToken, OnGetToken and the retry box; phase must already
        // be ServerInfo or later.
        if (phase < LoginPhase.ServerInfo)
        {
            CatDebugger.Log(string.Format("登录流程当前进行到：<color=yellow>{0}</color>,请获取服务器列表后再尝试！", phase));
            return;
        }
        NetClient.Session.SetLoginMgrSession(true);
        // The selected server's id is posted, and the reply goes to OnGetServerInfo.
        Send_RequireSeverInfo(mSelectedServer.id);
    }

    /// <summary>
    /// 得到返回的服务器列表
    /// </summary>
    /// <param name="_isSuccess"></param>
    /// <param name="_ServerPathDataJson"></param>
    void OnGetServerInfo(bool _isSuccess, string _ServerPathDataJson)
    {
        // The session flag is reset before either branch runs.
        NetClient.Session.SetLoginMgrSession(false);

        if (_isSuccess == false)
        {
            // The retry calls GetServerInfo again with phase unchanged, so it repeats only the
            // address request.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("LinkHasBreakTip"), GameMessage.GetLang("QuitGame"), GameMessage.GetLang("ConnectAgain"),
                               () =>// 退出游戏             
                               {
                                   Application.Quit();
                               },
                               () =>// 重试游戏            
                               {
                                   // 重试 依旧从获取验证信息开始                   
                                   GetServerInfo();
                               }, string.Empty, false);

            LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10008);
            return;
        }

        // Parsed into serverAddress, whose id, ip and po feed Build.
        serverAddress = LitJson.JsonMapper.ToObject<ServerAddressData>(_ServerPathDataJson);

        // Set before Build; OnBuilt sets it again once the connection is up.
        phase = LoginPhase.AccLogin;

        LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10009);

        Build();
    }

    /// <summary>
    /// 向PHP获得token
    /// </summary>
    void GetToken()
    {
        if (phase < LoginPhase.Token)
        {
            CatDebugger.Log(string.Format("登录流程当前进行到：<color=yellow>{0}</color>,请获取服务器信息后再尝试！", phase));
            return;
        }

        // Formal sends a leading 1 with the account name and password, and Tourist sends a leading
        // 2 with the tourist name, with fields joined by ";_;_;". Any other LoginType sends
        // nothing, leaving the flow at Token.
        switch (mLoginType)
        {
            case LoginType.Formal:
                Singleton<ThirdPlatformManager>.Instance.processSDKLogin(string.Format("{0};_;_;{1};_;_;{2}", 1, accountName, passWord));
                break;
            case LoginType.Tourist:
                Singleton<ThirdPlatformManager>.Instance.processSDKLogin(string.Format("{0};_;_;{1}", 2, touristAccName));
                break;
            default:
                break;
        }
    }

    // 跳过获取Token
    void SkipGetToken()
    {
        // Also used by the debug entry, which never requests a token.
        phase = LoginPhase.ServerInfo;        
        GetServerInfo();
    }

    public void ClearLoginToken()
    {
        // Clears what StartLogin and FormalLogin need on SDK platforms, so the next login there
        // goes through an SDK relogin.
        this.accountId = 0;
        this.token = string.Empty;
        this.playerinfo = string.Empty;
    }

    /// <summary>
    ///  回调
    /// </summary>
    /// <param name="_objs"></param>
    void OnGetToken(params object[] _objs)
    {
        NetClient.Session.SetLoginMgrSession(false);

        // Payload positions: 0 is the status, 2 the account id, 3 the token and 4 the player info.
        // They are stored before the status is checked, so a failing response still overwrites the
        // saved id and token.
        int status = (int)_objs[0];

        this.accountId = (int)_objs[2];
        this.token = (string)_objs[3];
        this.playerinfo = (string)_objs[4];

		int loginpaltId = (int)Singleton<ThirdPlatformConfig>.Instance.GetLoginPlatformName();

        //新手指引-获取账号
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10004);
        

        // 第三方SDK登陆平台
        if (loginpaltId == 0)
        {
            // Status 1000 on platform 0 requests the server address at once.
            if (status == 1000)
            {
                phase = LoginPhase.ServerInfo;
                GetServerInfo();
                //新手指引-帐号登陆成功，获取服务器
                LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10006);
            }
            else
            {
                //新手指引-登陆后台账号保存异常
                LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10005);
            }
        }            
        else
        {
            // Status 1000 on SDK platforms only reports a statistic; the flow resumes when
            // StartLogin finds the stored token.
            if (status == 1000)
            {
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(5, ";_;_;", accountId));
                
                //新手指引-帐号登陆成功，获取服务器
                LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10006);
            }
            else
            {
                // Any other status on an SDK platform shows an SDK message and asks for a relogin.
                // On platform 0 only a step report is sent, and the flow stays at Token.
                Singleton<ThirdPlatformManager>.Instance.showMessage("null;_;_;SDKLanguage001;_;_;Confirm;_;_;Confirm;_;_;0;_;_;-1");
                Singleton<ThirdPlatformManager>.Instance.processSDKReLogin((int)SdkLoginType.User_Login);

                //新手指引-登陆后台账号保存异常
                LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10005);
            }            
        }

    }

    /// <summary>
    /// 建立连接
    /// </summary>
    void Build()
    {

        // Publishes the address, account and server name to ThirdPlatformConfig before connecting.
        ThirdPlatformConfig.ServerIP = serverAddress.ip;
        ThirdPlatformConfig.ServerPoint = serverAddress.po;
        ThirdPlatformConfig.AccountID = accountId;

        ThirdPlatformConfig.ServerID = serverAddress.id;
        ThirdPlatformConfig.ServerName = selectedServer.na;

        // The existing logic session is destroyed first so Build opens a fresh connection; OnBuilt
        // continues once it is connected.
        NetClient.LogicSession.Instance.Destroy();
        NetClient.LogicSession.Instance.Build(serverAddress.ip, serverAddress.po, OnBuilt);

        // 统计信息
        Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(6, ";_;_;", accountId, ";_;_;", serverAddress.id, ";_;_;", selectedServer.na));
    }

    void OnBuilt()
    {
        phase = LoginPhase.AccLogin;
        AccountLogin();
    }

    /// <summary>
    /// 账户登陆
    /// </summary>
    void AccountLogin()
    {
        if( inited == false)
        {
            CatDebugger.Log("LoginMgr 尚未初始化！");
            return;
        }

        if (phase < LoginPhase.AccLogin)
        {
            CatDebugger.Log(string.Format("登录流程当前进行到：<color=yellow>{0}</color>,请获取PHP Token后再尝试！", phase));
            return;
        }

        //新手指引-开始用账号登陆
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10010);

        // Each branch sends the account login with OnAccountLogin as callback; a type not listed
        // sends nothing.
        switch (mLoginType)
        {
            case LoginType.Formal:
                FormalLogin();
                break;
            case LoginType.Tourist:
                TouristLogin();
                break;
            case LoginType.Test:
                TestLogin();
				return;
        }
    }

    void OnAccountLogin(bool _isOk)
    {
        // The login type and server are saved only on success, so a failed login leaves the
        // previous history in place. A failure only sends a step report, and phase stays AccLogin.
        if (_isOk == true)
        {
            //新手指引2-服务器端登陆成功
            LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10012);

            // 保存 上次登录的方式
            LocalSave.SetInt(LocalKey_HistoryLoginType, (int)mLoginType);

            // 保存此次登陆最新服务器
            SaveLastLogin(selectedServer.id);

            // 改变状态
            phase = LoginPhase.End;

            // 回调原
            if (loginCallBack_UI != null)
            {
                loginCallBack_UI();
            }
        }
        else
        {
            //新手指引2-失败
            LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10011);
        }
    }

    #endregion

    #region 功能
    
    /// <summary>
    /// 处理服务器选择点击信息
    /// </summary>
    /// <param name="_id"></param>
    public void SetSelectedServer(string _id)
    {
        // Does nothing until a list has been parsed, and nothing when the id is not found, leaving
        // the previous selection.
        if (allServerArray == null)
            return;

        for (int i = 0; i < allServerArray.Length; i++)
        {
            if (_id.Equals(allServerArray[i].id))
            {
                this.mSelectedServer = allServerArray[i];

                if (this.SetSelectedServerEvent != null)
                {
                    this.SetSelectedServerEvent();
                }
                break;
            }
        }
    }

    /// <summary>
    /// 是否已经获得服务器信息
    /// </summary>
    /// <returns></returns>
    public bool IsAlreadyGetServerInfo()
    {
        // True from Token onwards, that is, once the server list step has finished.
        return phase > LoginPhase.ServerList;
    }

    #endregion

    #region 登陆

    // 正常账号登陆
    void FormalLogin()
    {
		int loginpaltId = (int)Singleton<ThirdPlatformConfig>.Instance.GetLoginPlatformName();
		// 第三方SDK登陆平台
		if (loginpaltId == 0) 
		{
            // On platform 0 the name and password must be set even when the signed branch below
            // sends the id and token instead.
            if (string.IsNullOrEmpty(accountName) || string.IsNullOrEmpty(passWord))
            {
                CatDebugger.LogWarning("账户名或密码不能为空！");
                return;
            }
			if (ThirdPlatformManager.OpenPHPSignLogin == true)
            {
				// The signed branch sends the id, token and player info from OnGetToken; the other
				// branch sends the name and password directly. In both, the server id string is
				// parsed as uint.
				NetClient.LogicSession.Instance.AccLogin(uint.Parse(selectedServer.id), accountId.ToString(), this.token, this.playerinfo, LoginType.Formal, OnAccountLogin);
            }
            else
            {
				NetClient.LogicSession.Instance.AccLogin(uint.Parse(selectedServer.id), accountName, passWord, string.Empty, LoginType.Formal, OnAccountLogin);
            }
        }
		else
		{
			// The same credential check as StartLogin; on failure an SDK message and a relogin
			// replace the login.
			if(accountId == 0 || this.token == null || this.token == string.Empty || this.playerinfo == null  ||this.playerinfo == string.Empty)
			{
                Singleton<ThirdPlatformManager>.Instance.showMessage("null;_;_;SDKLanguage001;_;_;Confirm;_;_;Confirm;_;_;0;_;_;-1");
                Singleton<ThirdPlatformManager>.Instance.processSDKReLogin((int)SdkLoginType.User_Login);
			}
			else
			{
				NetClient.LogicSession.Instance.AccLogin(uint.Parse(selectedServer.id), accountId.ToString(), this.token, this.playerinfo, LoginType.Formal, OnAccountLogin);
			}
		}
    }



    /// <summary>
    /// 游客登陆
    /// </summary>
    void TouristLogin()
    {
		int loginpaltId = (int)Singleton<ThirdPlatformConfig>.Instance.GetLoginPlatformName();
        // 第三方SDK登陆平台
		if (loginpaltId == 0)
		{
			// A signed tourist login sends the token like a formal one; unsigned, it sends the
			// persisted tourist name.
			if (ThirdPlatformManager.OpenPHPSignLogin == true)
            {
				NetClient.LogicSession.Instance.AccLogin(uint.Parse(selectedServer.id), accountId.ToString(), this.token, this.playerinfo, LoginType.Tourist, OnAccountLogin);
            }
            else
            {
				NetClient.LogicSession.Instance.AccLogin(uint.Parse(selectedServer.id), touristAccName, "aaaaa", string.Empty, LoginType.Tourist, OnAccountLogin);
            }
        }
    }

    /// <summary>
    /// 游客登陆
    /// </summary>
    void TestLogin()
    {
        // Sends LoginType.Tourist with the tourist name, so the server sees an unsigned tourist
        // login; only the saved history type differs.
        NetClient.LogicSession.Instance.AccLogin(uint.Parse(selectedServer.id), touristAccName, "aaaaa", string.Empty, LoginType.Tourist, OnAccountLogin);
    }

    #endregion

    #region 定时

    /// <summary>
    /// 定时刷新
    /// </summary>
    /// <param name="_deltaTime"></param>
    void UpdateCallBack(float _deltaTime)
    {
        // Runs every frame from GameTimer, and retries only while a request has been started, no
        // list has arrived and none is in flight. For example, after a failed reply clears
        // serverListRequesting, about 3 seconds later GetServerList(false) re-sends without the
        // waiting window.
        if (this.startRequestServerList && !this.gotServerList && !this.serverListRequesting)
        {
            requestServerListTimer += Time.deltaTime;

            if (requestServerListTimer > 3f)
            {
                requestServerListTimer = 0f;
                GetServerList(false);
            }
        }
    }

    #endregion

    #region 其他

    // 记录上次登陆
    void SaveLastLogin(string _serverId)
    {
        if (string.IsNullOrEmpty(_serverId))
            return;
        // Keeps at most two ids, newest first. For example, stored "5,3": saving 3 removes and
        // reinserts it, giving "3,5"; saving 7 then gives "7,3,5", trimmed to "7,3".
        List<string> lastLoginIdList = new List<string>(LocalSave.GetString(LocalKey_LastServerId).Split(','));

        lastLoginIdList.Remove(_serverId);
        lastLoginIdList.Insert(0, _serverId);

        if (lastLoginIdList.Count > 2)
            lastLoginIdList.RemoveAt(lastLoginIdList.Count - 1);

        LocalSave.SetString(LocalKey_LastServerId, string.Join(",", lastLoginIdList.ToArray()));
    }

    //获取公告信息
    void Send_RequestAnnouncement()
    {
        // Always posted to the PHP URL, never the IP fallback, and the reply goes to
        // OnGetAnnouncement.
        Dictionary<string, string> queryString = new Dictionary<string, string>();
        queryString.Add("type", "501");
        queryString.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        queryString.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
        CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL, queryString,
            3, OnGetAnnouncement));
    }

    /// <summary>
    /// 从PHP获得服务器列表
    /// </summary>
    /// <param name="_uid"></param>
    void Send_RequireSeverList(int _uid)
    {
        //新手指引-开始获取服务器列表
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10001);
        // Marked in flight before sending; OnGetServerList clears it when the reply arrives.
        this.serverListRequesting = true;

        Dictionary<string, string> queryString = new Dictionary<string, string>();
        queryString.Add("type", "301");
        queryString.Add("uid", _uid.ToString());
        queryString.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        queryString.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
		queryString.Add("recentIDList", LocalSave.GetString(LocalKey_LastServerId));
        // The endpoint follows getServerListByIp, which each failed reply flips.
        if (this.getServerListByIp)
        {
            CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP, queryString,
                    10, OnGetServerList));
        }
        else
        {
            CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL, queryString,
                   10, OnGetServerList));
        }
    }

    /// <summary>
    /// The same request without the step report, delivering the reply to _callBack;
    /// RefreshServerList uses it.
    /// </summary>
    void Send_RequireSeverList(int _uid, System.Action<bool, string> _callBack)
    {
        this.serverListRequesting = true;
        Dictionary<string, string> queryString = new Dictionary<string, string>();
        queryString.Add("type", "301");
        queryString.Add("uid", _uid.ToString());
        queryString.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        queryString.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
		queryString.Add("recentIDList", LocalSave.GetString(LocalKey_LastServerId));

        if (this.getServerListByIp)
        {
            CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP, queryString,
                    10, _callBack));
        }
        else
        {
            CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL, queryString,
                   10, _callBack));
        }
    }

    /// <summary>
    /// 向PHP获得服务器信息
    /// </summary>
    /// <param name="_serverId"></param>
    void Send_RequireSeverInfo(string _serverId)
    {
        //新手指引-开始获取服务器IP端口
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(LuaFramework.UtilGame.GetPHPURL() + "/Guide/index", 10007);

        Dictionary<string, string> queryString = new Dictionary<string, string>();
        queryString.Add("type", "302");
        queryString.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        queryString.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
        queryString.Add("serverID", _serverId);

        // Server info uses the same endpoint choice as the list, so a flipped endpoint applies
        // here too.
        if (this.getServerListByIp)
        {
            CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP, queryString,
                    10, OnGetServerInfo));
        }
        else
        {
            CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL, queryString,
                   10, OnGetServerInfo));
        }
    }



    #endregion

    // struct
    struct ServerJson
    {
        /// <summary>
        /// Field names must match the JSON keys for JsonMapper. JsonData keeps each list raw so
        /// ParseServerListJson can test IsArray before reading.
        /// </summary>
        public JsonData recommendIDList;
        public JsonData recentIDList;
        public JsonData serverList;
    }

}
