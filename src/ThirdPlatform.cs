/*
 * A component that implements ThirdPlatformInterface with virtual do-nothing defaults, which a
 * platform-specific component can override. ThirdPlatformManager calls these members only after
 * its own config checks pass. Messages flow the other way through onSDKCallBack: it splits each
 * message into an integer type and a payload. It then either hands the payload to a
 * ThirdPlatformManager handler or stores it directly in static fields of ThirdPlatformManager and
 * ThirdPlatformConfig. Parsed purchase data builds up in the shared PurchasedItemsInfoDict across
 * calls.
 */
using UnityEngine;

public class ThirdPlatform : MonoBehaviour,ThirdPlatformInterface 
{
    /// <summary>
    /// The default reports 0, the same value the manager returns when it skips the call, so callers
    /// cannot tell the two apart.
    /// </summary>
    public virtual int processSDKVersionUpdate()
    {
        return 0;
    }

    public virtual void processSDKLogin(string _loginCallBack)
    {

    }

    public virtual void processSDKReLogin(int isSwitchAccount)
    {

    }
    
    public virtual void processGameRetureLoginScreen()
    {

    }

    public virtual void processEnterGame(string accountMSG)
    {

    }

    /// <summary>
    /// Returns 0, matching the manager's result when no SDK call is made.
    /// </summary>
    public virtual int processGameLogout()
    {
        return 0;
    }

    public virtual int getSDKUserCenterAmount()
    {
        return 0;
    }

    public virtual void processSDKUserCenterForIndex(int index)
    {

    }

    /// <summary>
    /// 0 is also what the manager returns when its platform check fails.
    /// </summary>
    public virtual int getIsOpenPlatformScreen(string payMSG)
    {
        return 0;
    }

    public virtual void processPlatformPay(string payMSG)
    {

    }
    
    public virtual void processExitGame()
    {

    }
    public virtual void statisticalInterface(string statisticalMSG)
    {

    }

    public virtual void getSDKConfig(string content)
    {

    }
    /// <summary>
    /// An empty result makes ThirdPlatformManager.GetRunMemory return 0 and GetCPUInfo return an
    /// empty string.
    /// </summary>
    public virtual string getSDKConfigInfo(string content)
    {
        return string.Empty;
    }
    public virtual void pushLocalNotification(string content)
    {

    }

    /// <summary>
    /// Entry point for messages from the native SDK, in the form "type;_;_;payload". The first
    /// field must parse as an int or int.Parse throws, as it does for the empty first field of an
    /// empty or separator-only message.
    /// </summary>
    public void onSDKCallBack(string _callBack)
    {
        //处理平台回调信息
        string[] temp_CallBack = _callBack.Split(new string[] { ";_;_;" }, System.StringSplitOptions.None);

        // Any integer casts to the enum without error; a number with no matching case falls to
        // default and is ignored.
        SDKCallBackType callBackType = (SDKCallBackType)int.Parse(temp_CallBack[0]);
        string callBackContent = string.Empty;
        // Rejoins the remaining fields with the same separator, so handlers receive the payload
        // unchanged, e.g. "3;_;_;a;_;_;b" gives "a;_;_;b". Empty fields are kept.
        for (int i = 1; i < temp_CallBack.Length; i++)
        {
            if (i > 1)
            {
                callBackContent += ";_;_;";
            }
            callBackContent += temp_CallBack[i];
        }

        // Every callback is logged at error level, not only failures.
        CatDebugger.LogError("callBackType========" + callBackType);
        switch (callBackType)
        {
            // The manager int.Parses this payload, so a non-numeric init result throws from here.
            case SDKCallBackType.SDKCALLBACK_INIT_FINISH:
                {
                    ThirdPlatformManager.Instance.OnSDKInitFinishCallBack(callBackContent);
                } 
                break;
            case SDKCallBackType.SDKCALLBACK_VERSION_UPDATE_FINISH:
                {
                    ThirdPlatformManager.Instance.OnSDKVersionUpdateFinishCallBack(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_LOGIN:
                {
                    ThirdPlatformManager.Instance.OnSDKLoginCallBack(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_LOGOUT:
                {
                    ThirdPlatformManager.Instance.OnSDKLogoutAccountCallBack(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_SHOW_GAME_MSG:
                {
                    ThirdPlatformManager.Instance.showMessage(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_PAY_ORDERID:
                {
                    ThirdPlatformManager.Instance.onThirdPlatformPayOrderIDCallBack(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_USERCENTER_LIST:
                {
                    ThirdPlatformManager.Instance.onUserCenterContentList(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_CHECK_PROCESS:
                {
                    ThirdPlatformManager.Instance.OnCheckAppProcessCallBack(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_GET_UDID:
                {
                    ThirdPlatformManager.Instance.onGetDeviceUDIDCallBack(callBackContent);
                }
                break;
            // These two types are accepted and dropped without calling any handler.
            case SDKCallBackType.SDKCALLBACK_YAYA:
                {
                }
                break;
            case SDKCallBackType.SDKCALLBACK_OPEN_PHP_SIGN_LOGIN:
                {
                }
                break;
            case SDKCallBackType.SDKCALLBACK_SDCARD_MEMORY_SIZE:
                {
                    ThirdPlatformManager.Instance.onSDCardMemorySizeCallBack(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_SHOW_GAME_LOADING:
                {
                    ThirdPlatformManager.Instance.onShowGameLoading(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_RETURN_GAME:
                {
                    ThirdPlatformManager.Instance.onReturnGameLoginSceen();
                }
                break;
            case SDKCallBackType.SDKCALLBACK_GAME_CLEAR_TOKEN:
                {
                    ThirdPlatformManager.Instance.onClearToken();
                }
                break;
            case SDKCallBackType.SDKCALLBACK_PLATFORM_INFO:
                {
                    ThirdPlatformManager.Instance.onPlatformInfoCallBack(callBackContent);
                }
                break;
            case SDKCallBackType.SDKCALLBACK_SAVE_LOCAL_FILE:
                {
                    ThirdPlatformManager.Instance.onSaveLocalFile(callBackContent);
                }
                break;
            // Items1 and Items2 only replace the stored text lists; of the three, only Items3 is
            // parsed into PurchasedItemsInfoDict.
            case SDKCallBackType.SDKCALLBACK_Purchased_Items1:
                {
                    ThirdPlatformManager.purchasedItemsInfo1 = callBackContent;
                }
                break;
            case SDKCallBackType.SDKCALLBACK_Purchased_Items2:
                {
                    ThirdPlatformManager.purchasedItemsInfo2 = callBackContent;
                }
                break;
            case SDKCallBackType.SDKCALLBACK_Purchased_Items3:
                {
                    CatDebugger.LogError("callBackContent========" + callBackContent);
                    ThirdPlatformManager.purchasedItemsInfo3 = callBackContent;

                    // Each ';'-separated entry must split into exactly three ':' fields,
                    // id:goodId:price. For example, "1001:1001:US$4.99" gives key 1001, AppGoodId
                    // "1001" and price "US$4.99". A trailing ';' yields an empty entry, which is
                    // logged and skipped.
                    string[] dict = ThirdPlatformManager.purchasedItemsInfo3.Split(';');
                    foreach (string str in dict)
                    {
                        string[] strdatas = str.Split(':');
                        if (strdatas.Length != 3)
                        {

                            CatDebugger.LogError("SDK商品数据有误");
                            continue;
                        }

                        PurchasedItemData itemData = new PurchasedItemData();
                        itemData.AppGoodId = strdatas[1];
                        itemData.price = strdatas[2];
                        int itemID = 0;
                        // A non-numeric id leaves itemID at 0; after the log, the entry is still
                        // stored under key 0.
                        int.TryParse(strdatas[0], out itemID);
                        if (itemID == 0)
                        {
                            CatDebugger.LogError("商品id == 0");
                        }
                        // Nothing here clears the dictionary, so the first data stored for an id
                        // wins. Later entries with the same id, including those from a repeated
                        // callback, are only logged.
                        if (!ThirdPlatformManager.PurchasedItemsInfoDict.ContainsKey(itemID))
                        {
                            ThirdPlatformManager.PurchasedItemsInfoDict.Add(itemID, itemData);
                        }
                        else
                        {
                            CatDebugger.LogError("商品ID {0} 重复!", itemID);
                        }
                    }
                }
                break;
            case SDKCallBackType.SDKCALLBACK_Assits_Copy_Finish:
                {
                    // Only the exact payload "1" counts as success; the flag is then also recorded
                    // with LocalSave under copyAssetFinished.
                    if (callBackContent.Equals("1"))
                    {
                        ThirdPlatformManager.copyAssetsFileFinish = true;
                        LocalSave.SetBool("copyAssetFinished", true);
                        Debug.Log("---------------------------------->> SDK 返回复制Asset资源完毕 .");
                    }
                    else
                    {
                        Debug.Log("---------------------------------->> SDK 返回复制Asset资源失败 .");
                    }
                }
                break;
            case SDKCallBackType.SDKCALLBACK_GET_Android_DEVICETYPE:
                {
                    // The device name goes to an instance property of the config singleton, while
                    // the sign below goes to a static field.
                    ThirdPlatformConfig.Instance.AndroidDeviceName = callBackContent;
                }
                break;
            case SDKCallBackType.SDKCALLBACK_GET_AndroidSign:
                {
                    ThirdPlatformConfig.AndroidAPKSign = callBackContent;
                }
                break;
            default:
                break;
        }
    }
}
