/*
 * Routes every game-to-platform call and every platform-to-game result. Init creates a persistent
 * GameObject carrying a ThirdPlatformForAndroid component when the access type is not None. The
 * outgoing methods forward to that component when the config reports a third platform or a third
 * interface. Results come back through ThirdPlatform.onSDKCallBack into the handler methods, which
 * mostly fill the static fields here or static fields of ThirdPlatformConfig. Init must run before
 * any forwarding call, and InitPHPServerType must run before LaunchGame, which sends
 * PHPServerType.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using tsq;
using System.Text.RegularExpressions;

/*
 * 游戏内所有和平台交互的接口调用中心
 */
public class ThirdPlatformManager : Singleton<ThirdPlatformManager>
{
    //thirdplatforminitFinish
    public static bool thirdplatforminitFinish = false;
    //平台sdk初始化返回标志
    public static int sdkInitFinishFlag = -2;
    //平台sdk版本更新完成状态
    public static bool sdkUpdateFinish = false;
    //复制Asset资源完成
    public static bool copyAssetsFileFinish = false;
    //获取平台用户中心列表
    public static string sdkUserConterList = string.Empty;
    //获取游戏中 检测进程返回信息
    public static string sdkCheckProcessContent = string.Empty;
    // 获取平台唯一机器码 DUID
    public static string sdkUDID = String.Empty;
    //是否开启+91签名验证
    public static bool OpenPHPSignLogin = true;
    //商品信息 ios端 
    public static string purchasedItemsInfo1 = "1000:1000:US$0.99;1001:1001:US$4.99;1002:1002:US$9.99;1003:1003:US$19.99;1004:1004:US$49.99;1005:1005:US$99.99";
    /// <summary>
    /// The lists use the same format: entries separated by ';', each "id:goodId:price". SDK
    /// callbacks can overwrite them, and PurchasedItems returns them for types 0, 1 and 2.
    /// </summary>
    public static string purchasedItemsInfo2 = "1098:1098:US$4.99;1099:1099:US$9.99";
    //安卓端
    public static string purchasedItemsInfo3 = "1000:1000:US$0.99;1001:1001:US$4.99;1002:1002:US$9.99;1003:1003:US$19.99;1004:1004:US$49.99;1005:1005:US$99.99;1000:1000:US$0.99;1001:1001:US$4.99;1002:1002:US$9.99;1003:1003:US$19.99;1004:1004:US$49.99;1005:1005:US$99.99;1001:1001:US$4.99;1002:1002:US$9.99";
    /// <summary>
    /// Filled only from Items3 payloads in ThirdPlatform.onSDKCallBack and starts empty, so
    /// GetPurchasedItemData returns null until that callback arrives.
    /// </summary>
    public static Dictionary<int, PurchasedItemData> PurchasedItemsInfoDict = new Dictionary<int, PurchasedItemData>();

    /// <summary>
    /// Stays null before Init and when the access type is None. The forwarding methods below,
    /// except processSDKLogin, rely on their config checks implying that Init created it.
    /// </summary>
    private ThirdPlatformInterface thridPlatform = null;

    public void Init()
    {
        if (ThirdPlatformConfig.Instance.GetThirdPlatformAccessType() == AccessPlatformType.None)
        {
            return;
        }
        thridPlatform = CreatePlatformInstance();
        if (thridPlatform == null)
        {
            CatDebugger.LogWarning("ThirdPlatformMgr.Init this third platform access has no supported.");
        }
    }

    private ThirdPlatformInterface CreatePlatformInstance()
    {
        ThirdPlatformInterface instance = null;
        // Each call creates a new GameObject, which DontDestroyOnLoad keeps across scene loads.
        GameObject clazz = new GameObject();
        clazz.name = "ThirdPlatformAccess";
        UnityEngine.Object.DontDestroyOnLoad(clazz);
        // The result is used only through ThirdPlatformInterface.
        instance = tsq.UGUITool.AddMissingComponent<ThirdPlatformForAndroid>(clazz);
        return instance;
    }

    public void InitPHPServerType()
    {
        // Marker files choose the server type: test.server gives 2, the second file gives 1, and
        // neither gives 0. If both exist, test.server wins.
        if (LocalSave.ExistFile("test.server"))
        {
            ThirdPlatformConfig.PHPServerType = 2;
        }
        else if (LocalSave.ExistFile("mechanist.server"))
        {
            ThirdPlatformConfig.PHPServerType = 1;
        }
        else
        {
            ThirdPlatformConfig.PHPServerType = 0;
        }
    }

    //平台特Luanch独功能
    public void LaunchGame()
    {
        // Cleared here and set again only when onPlatformInfoCallBack accepts a seven-field
        // payload.
        thirdplatforminitFinish = false;
        // Requests are strings of the form "apiType;_;_;args". For example, with PHPServerType 2
        // the first request is the SDKAPI_GET_URL number followed by ";_;_;2". The init request
        // goes last and carries 1 when isShowDebug is set, else 0.
        getSDKConfig(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_GET_URL, ";_;_;",ThirdPlatformConfig.PHPServerType));
        getSDKConfig(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_GET_PLATFORM_INFO));
        getSDKConfig(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_PAY_STORE));
        getSDKConfig(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_UDID));
        getSDKConfig(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_INIT, ";_;_;", ThirdPlatformConfig.isShowDebug == false ? 0 : 1));
    }

    //确认手机存储是否足够
    public void CheckDeviceSize()
    {
        // Sends the local save path as the request argument.
        getSDKConfig(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_SHOW_MEM, ";_;_;", LocalSave.GetLocalPath()));
    }

    public int processSDKVersionUpdate()
    {
        int flag = 0;
        // The condition reduces to IsThirdPlatform() || IsHaveThirdInterface(). The same test
        // guards the forwarding methods below; when it fails, 0 is returned.
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            flag = thridPlatform.processSDKVersionUpdate();
        }
        return flag;
    }

    public void processSDKLogin(string _loginCallBack="")
    {
        // An empty argument is dropped only when no login platform is set. Otherwise the login
        // token is cleared, and the call is forwarded if the SDK component exists.
        if (_loginCallBack == string.Empty && ThirdPlatformConfig.Instance.GetLoginPlatformName() == LoginPlatformType.None)
        {
            return;
        }
        Singleton<LoginMgr>.Instance.ClearLoginToken();

        if (thridPlatform != null)
        {
            thridPlatform.processSDKLogin(_loginCallBack);
        }
    }

    public void processSDKReLogin(int isSwitchAccount)
    {
        // Needs both a login platform and IsThirdPlatform(); unlike the other forwarding methods,
        // a third interface alone is not enough.
        if (ThirdPlatformConfig.Instance.GetLoginPlatformName() != LoginPlatformType.None && ThirdPlatformConfig.Instance.IsThirdPlatform())
        {
            Singleton<LoginMgr>.Instance.ClearLoginToken();
            thridPlatform.processSDKReLogin(isSwitchAccount);
        }
    }

    public void processGameRetureLoginScreen()
    {
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
           (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            thridPlatform.processGameRetureLoginScreen();
        }
    }

    public void processEnterGame(string accountMSG)
    {
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            thridPlatform.processEnterGame(accountMSG);
        }
    }

    public int processGameLogout()
    {
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            return thridPlatform.processGameLogout();
        }
        return 0;
    }

    public int getSDKUserCenterAmount()
    {
        int flag = 0;
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            flag = thridPlatform.getSDKUserCenterAmount();
        }
        return flag;
    }

    public void processSDKUserCenterForIndex(int index)
    {
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            thridPlatform.processSDKUserCenterForIndex(index);
        }
    }

    public int getIsOpenPlatformScreen(string payMSG)
    {
        int flag = 0;
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            flag = thridPlatform.getIsOpenPlatformScreen(payMSG);
        }
        return flag;
    }

    public void processPlatformPay(string payMSG)
    {
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            thridPlatform.processPlatformPay(payMSG);
        }
    }

    public void processExitGame()
    {
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            thridPlatform.processExitGame();
        }
    }
    public void statisticalInterface(string statisticalMSG)
    {
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            thridPlatform.statisticalInterface(statisticalMSG);
        }
    }

    public void getSDKConfig(string content)
    {        
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            thridPlatform.getSDKConfig(content);
        }
    }

    public string getSDKConfigInfo(string content)
    {
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
          return  thridPlatform.getSDKConfigInfo(content);
        }
        return string.Empty;
    }
    public void pushLocalNotification(string content)
    {
        if (ThirdPlatformConfig.Instance.IsThirdPlatform() ||
            (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
        {
            thridPlatform.pushLocalNotification(content);
        }
    }


    //======================================================================
    public void OnSDKInitFinishCallBack(string _callBack)
    {
        // sdkInitFinishFlag starts at -2 until this callback arrives; a non-numeric payload throws
        // here.
        sdkInitFinishFlag = int.Parse(_callBack);
    }

    public void OnSDKVersionUpdateFinishCallBack(string _callBack)
    {
        sdkUpdateFinish = true;
    }

    public void OnSDKLoginCallBack(string _callBack)
    {
        // The payload is JSON mapped by field name onto PhpLoginCallBackData, and its five fields
        // are sent on as AccountLoginCallBack.
        PhpLoginCallBackData phpCallBack = LitJson.JsonMapper.ToObject<PhpLoginCallBackData>(_callBack);
        MsgSender.SendMsg(SendType.AccountLoginCallBack, phpCallBack.state, phpCallBack.msg, phpCallBack.id, phpCallBack.token, phpCallBack.player_info);
    }

    public void OnSDKLogoutAccountCallBack(string _callBack)
    {
        SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
    }

    public void showMessage(string _showMSG)
    {
        string[] msgDatas = Regex.Split(_showMSG, ";_;_;");
        // Expects exactly six fields in this order: title, message, OK label, cancel label, OK
        // index, cancel index. The two indexes must be integers or int.Parse throws.
        if (msgDatas == null || msgDatas.Length != 6)
        {
            CatDebugger.LogError("回调参数解析错误");
            return;
        }
        string title = msgDatas[0];
        string msg = msgDatas[1];
        string okBtnName = msgDatas[2];
        string cancelBtnName = msgDatas[3];
        int okCallBackIndex = int.Parse(msgDatas[4]);
        int cancelCallBackIndex = int.Parse(msgDatas[5]);

        System.Action CancelFunc = null;
        System.Action ConfirmFunc = null;

        // Index 0 uses a shared do-nothing action, and -1 passes null. Any other number is sent
        // back to the SDK as a getSDKConfig request when the button is pressed; for example,
        // okCallBackIndex 5 sends "5".
        if (okCallBackIndex == 0)
        {
            // Created once and then reused by every later message.
            if (cbn == null)
            {
                cbn = delegate() { };
            }
            ConfirmFunc = cbn;
        }
        else if (okCallBackIndex == -1)
        {
            ConfirmFunc = null;
        }
        else
        {
            ConfirmFunc = delegate()
            {
                getSDKConfig(okCallBackIndex.ToString());
            };
        }

        if (cancelCallBackIndex == 0)
        {
            if (cbo == null)
            {
                cbo = delegate() { };
            }
            CancelFunc = cbo;
        }
        else if (cancelCallBackIndex == -1)
        {
            CancelFunc = null;
        }
        else
        {
            CancelFunc = delegate()
            {
                getSDKConfig(cancelCallBackIndex.ToString());
            };
        }

        // The literal title "null" means no title. Every other text is looked up as a RefLanguage
        // key, so the message and both labels must be keys.
        if (title == "null")
        {
            title = string.Empty;
        }
        else
        {
            title = RefLanguage.GetLanguage(title).Content;
        }
        msg = RefLanguage.GetLanguage(msg).Content;
        okBtnName = RefLanguage.GetLanguage(okBtnName).Content;
        cancelBtnName = RefLanguage.GetLanguage(cancelBtnName).Content;
        // Note the argument order: the cancel label comes before the OK label, and the cancel
        // action before the confirm action.
        GameMessage.DownloadConfirmCancelBox(msg, cancelBtnName, okBtnName, CancelFunc, ConfirmFunc, title);
    }
    /// <summary>
    /// Static caches for the do-nothing button actions used by showMessage.
    /// </summary>
    static System.Action cbn;
    static System.Action cbo;
    public void onThirdPlatformPayOrderIDCallBack(string _orderIDCallBack)
    {

    }

    public void OnCheckAppProcessCallBack(string _callBack)
    {

    }

    public void onUserCenterContentList(string _callBack)
    {
        sdkUserConterList = _callBack;
    }

    public void onGetDeviceUDIDCallBack(string _callBack)
    {
        sdkUDID = _callBack;
    }

    public void onOpenPHPSignLoginCallBack(string _callBack)
    {
        if (_callBack == "0")
        {
            OpenPHPSignLogin = false;
        }
        else
        {
            OpenPHPSignLogin = true;
        }
    }

    public struct PhpLoginCallBackData
    {
        public int state;
        public string msg;
        public int id;
        public string token;
        public string player_info;
    }

    public void onSDCardMemorySizeCallBack(string _callBack)
    {
        string[] temp_DatasAry = Regex.Split(_callBack, ";_;_;");
        // The payload is "available;_;_;required". For example, "500;_;_;800" is below the
        // requirement and asks the SDK to show the device-full message; equal sizes show nothing.
        long Availablesize = long.Parse(temp_DatasAry[0]);
        if (Availablesize < long.Parse(temp_DatasAry[1]))
        {
            getSDKConfig(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_SHOW_MSG, ";_;_;", GameMessage.GetLang("ConfirmTitle"), ";_;_;", GameMessage.GetLang("DeviceSizeFull")));
        }
    }

    public void onShowGameLoading(string _callBack)
    {
        // Only the exact payload "1" turns the SDK session on; anything else turns it off.
        if (_callBack == "1")
        {
            NetClient.Session.SetSDKSession(true);
        }
        else
        {
            NetClient.Session.SetSDKSession(false);
        }
    }

    public void onReturnGameLoginSceen()
    {
        SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
    }

    public void onClearToken()
    {
        Singleton<LoginMgr>.Instance.ClearLoginToken();
    }
    //获取SDK配置信息
    public void onPlatformInfoCallBack(string _callBack)
    {
        // Expects seven fields in this order: game id, platform id, carrier, version URL, server
        // type and two adfrom values. Any other count, or a parse failure, leaves
        // thirdplatforminitFinish false.
        string[] sdklports = _callBack.Split(new string[] { ";_;_;" }, StringSplitOptions.None);
        if (sdklports.Length != 7)
        {
            CatDebugger.LogError("获取平台参数 数据结构错误：" + _callBack);
            return;
        }
        ThirdPlatformConfig.ThirdPlatform_GameID = int.Parse(sdklports[0]);
        ThirdPlatformConfig.ThirdPlatform_PlatformID = int.Parse(sdklports[1]);
        ThirdPlatformConfig.ThirdPlatform_Carrier = sdklports[2];
        // The channel comes from the local access type rather than from the payload.
        ThirdPlatformConfig.ThirdPlatform_Channel = Singleton<ThirdPlatformManager>.Instance.GetThirdPlatformName();
        ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = sdklports[3];
        // Overwrites the server type that InitPHPServerType chose.
        ThirdPlatformConfig.PHPServerType = int.Parse(sdklports[4]);
        ThirdPlatformConfig.ThirdPlatform_Adfrom1 = sdklports[5];
        ThirdPlatformConfig.ThirdPlatform_Adfrom2 = sdklports[6];
        thirdplatforminitFinish = true;
    }

    public void onSaveLocalFile(string _callBack)
    {
        // Empty fields are removed before the count check. For example, "a.txt;_;_;data" writes
        // "data" to the local path plus "a.txt", and fields after the second are ignored.
        string[] sdklports = _callBack.Split(new string[] { ";_;_;" }, StringSplitOptions.RemoveEmptyEntries);
        if (sdklports.Length < 2)
        {
            return;
        }
        LocalSave.SaveFile(LocalSave.GetLocalPath() + sdklports[0], System.Text.UTF8Encoding.Default.GetBytes((sdklports[1])));
    }

    public void QuitGame()
    {
        getSDKConfig(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_RE_START));
    }

    public void OpenRechargeScreen()
    {
        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "Recharge");
    }

    public long GetRunMemory()
    {
        string memory = Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_RUNNING_MEMORY));
        // An empty answer, including when no SDK call is made, gives 0; non-numeric text throws
        // from long.Parse.
        if (string.IsNullOrEmpty(memory))
        {
            return 0;
        }
        long totalMemory = long.Parse(memory);
        return totalMemory;
    }

    public string GetCPUInfo()
    {
        string cpuinfo = Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)SDKAPIType.SDKAPI_CPU_INFO));
        return cpuinfo;
    }
    /// 商品列表
    public string PurchasedItems(int type)
    {
        // Types 0, 1 and 2 return the three stored lists; any other value returns an empty string.
        if (type == 0)
        {
            return purchasedItemsInfo1;
        }
        else if (type == 1)
        {
            return purchasedItemsInfo2;
        }
        else if (type == 2)
        {
            return purchasedItemsInfo3;
        }
        return string.Empty;
    }
    /// <summary>
    /// 获取平台名称
    /// </summary>
    public string GetThirdPlatformName()
    {
        // This is the same string that onPlatformInfoCallBack stores as ThirdPlatform_Channel.
        return Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType().ToString();
    }

    public string GetPHPURL()
    {
        return ThirdPlatformConfig.ThirdPlatform_PHPURL;
    }

    public PurchasedItemData GetPurchasedItemData(int _id)
    {
        // Returns null for ids that no Items3 payload has added.
        if (PurchasedItemsInfoDict.ContainsKey(_id))
        {
            return PurchasedItemsInfoDict[_id];
        }
        return null;
    }
}

/// <summary>
/// One parsed store entry; the price stays as text exactly as it appeared in the list, for example
/// "US$4.99".
/// </summary>
public class PurchasedItemData
{
    public string price = string.Empty;
    public string AppGoodId = string.Empty;
}
