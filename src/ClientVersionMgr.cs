/*
 * Asks the version endpoint whether a newer app build exists and gates startup on the answer
 * through the static sIsUpdateSuccess. RequestClientNewVersion posts the client version,
 * OnGetPackageInfo parses the JSON reply, and CheckClientVersion compares the versions and shows a
 * dialog when they differ. sIsUpdateSuccess becomes true when no update is needed, when the reply
 * is empty or has a non-true status, or when the player postpones an optional update. A forced
 * update leaves it false, and its only button quits the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ClientVersionMgr : Singleton<ClientVersionMgr>
{
    //单例构造
    public ClientVersionMgr(){}

    /// <summary>
    /// Static guard read by Init; RequestClientNewVersion sets it right after calling Init, so the
    /// fields are filled only on the first request.
    /// </summary>
    private static bool sIsInit = false;
    private string mPHPRequestType = string.Empty;
    private string mClientVersion = string.Empty;

    private string mForceUpdateVersion = string.Empty;
    private string mLocalVersion = string.Empty;
    private string mRemoteVersion = string.Empty;

    /// <summary>
    /// Startup gate, reset to false at each request and set true only on the paths that let the
    /// game continue.
    /// </summary>
    public static bool sIsUpdateSuccess = false;

    /// <summary>
    /// 请求客户app的版本更新
    /// </summary>
    public void RequestClientNewVersion(bool isUseDNSURL = true)
    {
        // Init has to run before sIsInit is set, or it would return before filling the fields.
        Init();

        sIsInit = true;
        sIsUpdateSuccess = false;

        Dictionary<string, string> parms = new Dictionary<string, string>();
        parms.Add("type", mPHPRequestType);
		parms.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString() );
		parms.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString( ) );
        parms.Add("channel", ThirdPlatformConfig.ThirdPlatform_Channel);
        parms.Add("clientVersion", mClientVersion);//客户端apk版本 增加V前缀

        // The forced-update version is posted only when non-empty.
        if (mForceUpdateVersion != string.Empty)
        {
            parms.Add("forceUpdateVersion", mForceUpdateVersion);
        }

        CatDebugger.Log("发送当前客户端版本给PHP检查是否有更新");
        // The first request uses the DNS endpoint, and retries from the failure dialog use the IP
        // endpoint.
        if ( isUseDNSURL )
            CoDelegator.Coroutine( Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL, parms, 3, OnGetPackageInfo) );
        else
            CoDelegator.Coroutine( Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP, parms, 3, OnGetPackageInfo) );
    }

    void Init()
    {
        if (sIsInit)
            return;

        mPHPRequestType = "101";
        // e.g. version 2.0.1 becomes V2_0_1, the form that the server's newest version is compared
        // against.
        mClientVersion = "V" + Config.GetConfig().version.ToString().Replace(".", "_");
        mForceUpdateVersion = string.Empty;
    }

    void OnGetPackageInfo(bool isSuccess, string _appInfo)
    {
        CatDebugger.Log(string.Format("接收到PHP客户端检查结果，isSuccess：{0}，_appInfo：{1}", isSuccess.ToString(), _appInfo));

        // A failed post offers quit or retry; retry repeats the request on the IP endpoint, and
        // sIsUpdateSuccess stays false in the meantime.
        if (!isSuccess)
        {
            string message = GameMessage.GetLang("AppUpdateFail");
            string cancel = GameMessage.GetLang("QuitGame");
            string ok = GameMessage.GetLang("Retry");
            GameMessage.DownloadConfirmCancelBox(message, cancel, ok, () => {
                GameMessage.CloseDownloadConfirmCancelBox();
                Singleton<ThirdPlatformManager>.Instance.QuitGame();
            }, () => {
                GameMessage.CloseDownloadConfirmCancelBox();
                this.RequestClientNewVersion(false);
            });
            return;
        }else if (isSuccess && string.IsNullOrEmpty(_appInfo))
        {//服务器没有反回有效的版本 直接进入游戏
            sIsUpdateSuccess = true;
            return;
        }

        bool status = false;
        string newVersion = string.Empty;
        bool foceUpdate = false;
        string appUpdateUrl = string.Empty;

        JsonData data = JsonMapper.ToObject(_appInfo);
        // A status of true (ignoring case) leads to the version check; a missing or other value
        // lets the game continue.
        if (data.Keys.Contains("status") && data["status"] != null)
        {//获取的code
            if (data["status"].ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase))
            {
                status = true;
            }else 
            {
                status = false;
            }
        }

        if ( status ) 
        {
            if (data.Keys.Contains("newestVersion") && data["newestVersion"] != null)
            {//最新版本
                newVersion = data["newestVersion"].ToString();
            }

            // forceUpdate counts only when its text is true ignoring case; when it is absent, the
            // update is optional.
            if (data.Keys.Contains("forceUpdate") && data["forceUpdate"] != null) 
            {//是否生效
                if (data["forceUpdate"].ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase))
                {
                    foceUpdate = true;
                }else 
                {
                    foceUpdate = false;
                }
            }

            if (data.Keys.Contains("updateUrl") && data["updateUrl"] != null)
            {
                appUpdateUrl = data["updateUrl"].ToString();
            }

            this.CheckClientVersion(newVersion, foceUpdate, appUpdateUrl);
        }
        else
        {
            sIsUpdateSuccess = true;
        }
    }

    void CheckClientVersion(string _version, bool _foceUpdate, string _appUrl)
    {
        // Versions are compared as exact strings, e.g. local V1_2_3 against remote V1_2_4 differs
        // and takes the update path; an empty remote version counts as equal.
        mLocalVersion = mClientVersion;
        if (string.IsNullOrEmpty(_version))
        {
            mRemoteVersion = mLocalVersion;
        }
        else
        {
            mRemoteVersion = _version;
        }

        if (mLocalVersion.Equals(mRemoteVersion))
        {
            sIsUpdateSuccess = true;
        }
        else
        {
            // A forced update shows one button, with an empty second label and no callback; it
            // opens the update URL when one is given and then quits.
            if (_foceUpdate)
            {//强制更新
                sIsUpdateSuccess = false;

                if (string.IsNullOrEmpty(_appUrl))
                {
                    string message = GameMessage.GetLang("AppUpdateTip");
                    string ok = GameMessage.GetLang("QuitGame");
                    string cancel = string.Empty;
                    GameMessage.DownloadConfirmCancelBox(message, ok, cancel, () =>
                    {
                        Singleton<ThirdPlatformManager>.Instance.QuitGame();
                    }, null);
                }
                else
                {
                    GameMessage.DownloadConfirmCancelBox(GameMessage.GetLang("AppUpdateTip"), GameMessage.GetLang("UpdateApp"), string.Empty, () =>
                    {
                        Application.OpenURL(_appUrl);
                        Singleton<ThirdPlatformManager>.Instance.QuitGame();
                    },
                    null);
                }
            }
            else
            {
                // An optional update shows quit (or open URL and quit) as the first button, and a
                // later button that sets sIsUpdateSuccess so startup continues.
                sIsUpdateSuccess = false;
                if (string.IsNullOrEmpty(_appUrl))
                {
                    string message = GameMessage.GetLang("AppUpdateTip");
                    string ok = GameMessage.GetLang("QuitGame");
                    string cancel = GameMessage.GetLang("LaterUpdateApp");
                    GameMessage.DownloadConfirmCancelBox(message, ok, cancel, () =>
                    {
                        Singleton<ThirdPlatformManager>.Instance.QuitGame();
                    }, () =>
                    {
                        sIsUpdateSuccess = true;
                    });
                }
                else
                {
                    string message = GameMessage.GetLang("AppUpdateTip2");
                    string ok = GameMessage.GetLang("UpdateApp");
                    string cancel = GameMessage.GetLang("LaterUpdateApp");
                    GameMessage.DownloadConfirmCancelBox(message, ok, cancel, () =>
                    {
                        Application.OpenURL(_appUrl);
                        Singleton<ThirdPlatformManager>.Instance.QuitGame();
                    }, () =>
                    {
                        sIsUpdateSuccess = true;
                    });
                }
            }
        }
    }
}
