/*
 * Fetches the remote asset version table, which decides which asset bundles get extracted or
 * downloaded. RequestAssetVersion posts client details to the version endpoint. OnGetAssetInfo
 * parses the JSON reply and hands the resource version, the inline table text and the CDN list to
 * DownloadAssetVersion. That method either parses the inline table or downloads the assetversion
 * file, trying each CDN in turn. Results land in the static sRemoteAssetVersionTxtDic, and
 * sIsDownloadOK or sIsProcessOK tell waiting code the exchange has ended. Once the table is loaded
 * RefAssetVersionMgr.WaitInit is started; on failure a dialog offers quit or retry, and retries go
 * to the IP endpoint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AssetVersionMgr : Singleton<AssetVersionMgr>
{
    //单例构造
    public AssetVersionMgr() {}

    /// <summary>
    /// Makes Init fill the request fields only once per instance, so later requests reuse the same
    /// values.
    /// </summary>
    private bool mIsInit = false;
    private string mPHPRequestType = string.Empty;
    private string mClientVersion = string.Empty;
    private string mClientSystem = string.Empty;
    private string mForceUpdateResVersion = string.Empty;

    /// <summary>
    /// When non-empty, the downloaded file is named assetversion_&lt;version&gt;.txt instead of
    /// assetversion.txt.
    /// </summary>
    public string mAssetVersionTxtVersion = string.Empty;   //远程资源版本
    /// <summary>
    /// Base CDN addresses, taken from DebugAsset.Asset_Url split on "||", and filled only while the
    /// list is empty, so a later Asset_Url is not reread once entries exist.
    /// </summary>
    public List<string> mAssetsDownloadCDNURLList = new List<string>();
    //当前CDN URL List Index
    public static int mCurrentCDNURLIndex = 0;
    /// <summary>
    /// Set once the index has run past the last list entry, which ends the retry loop in
    /// DownloadAssetVersion.
    /// </summary>
    private bool mIsUsedAllCDNURL = false;

    //是否发送网络请求到Php中心并返回数据并分析完成
    public static bool sIsDownloadOK = false;
    /// <summary>
    /// Set true when the server reply has a status other than true, marking the exchange finished
    /// with no table.
    /// </summary>
    public static bool sIsProcessOK = false;

    public static string sAssetVersionTxt = string.Empty;
    /// <summary>
    /// Parsed version table; only SetRemoteAssetVersionInfo clears and refills it, otherwise it is
    /// kept across calls.
    /// </summary>
    public static Dictionary<string, RefAssetVersion> sRemoteAssetVersionTxtDic = new Dictionary<string, RefAssetVersion>();

    public void RequestAssetVersion(bool isUseDNSURL = true)
    {
        //use local asset
        if (DebugAsset.Load_LocalAsset) return;

        // In local-asset mode the method has already returned without touching either flag; here a
        // server check runs only when checking is enabled and download mode is on, and every other
        // case goes to ClosePHPAssetVersion.
        if ( !DebugAsset.Close_CheckAssetVersion && DebugAsset.Use_DownloadAsset )
        {
            Init();

            // Both flags are cleared before posting, so waiting code sees this exchange rather
            // than an earlier result.
            sIsDownloadOK = false;
            sIsProcessOK = false;

            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("type", mPHPRequestType);
            parms.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString() );
            parms.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
            parms.Add("channel", ThirdPlatformConfig.ThirdPlatform_Channel);
            parms.Add("clientVersion", mClientVersion);//客户端apk版本 增加V前缀
            parms.Add("clientPlatform", mClientSystem );//客户端的操作系统：android、iPhone、WP

            parms.Add("forceResVersion", mForceUpdateResVersion);//强制更新资源版本
            // The first request goes to the DNS endpoint, and every retry from the failure dialogs
            // passes false and uses the IP endpoint; each post gets 3 attempts per transport and
            // ends in OnGetAssetInfo.
            if ( isUseDNSURL )
                CoDelegator.Coroutine( Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL, parms, 3, OnGetAssetInfo) );
            else
                CoDelegator.Coroutine( Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP, parms, 3, OnGetAssetInfo) );
        }
        else
        {//直接关闭
            CoDelegator.Coroutine( Singleton<AssetVersionMgr>.Instance.ClosePHPAssetVersion() );
        }
    }

    private void Init()
    {
        if ( mIsInit ) return;
        mIsInit = true;

        mPHPRequestType = "201";
        // The config version with dots turned into underscores and a V prefix, e.g. 1.2.3 becomes
        // V1_2_3.
        mClientVersion = "V" + Config.GetConfig().version.ToString().Replace( ".", "_" );
        mForceUpdateResVersion = string.Empty;

        // The client system is always reported as android.
        mClientSystem = "android";
    }

    void OnGetAssetInfo(bool isSuccess, string _assetInfo ){
        CatDebugger.Log(string.Format("接收PHP检查资源版本结果：isSuccess：{0} _assetInfo：{1}", isSuccess.ToString(), _assetInfo ));

        // A failed post and a successful post with an empty body get the same dialog: the first
        // button quits the game, and the second closes the box and repeats the request on the IP
        // endpoint.
        if (!isSuccess)
        {
            string message = GameMessage.GetLang("AssetVersionRequestFail");
            string cancel = GameMessage.GetLang("QuitGame");
            string ok = GameMessage.GetLang("Retry");
            GameMessage.DownloadConfirmCancelBox(message, cancel, ok, () => {
                GameMessage.CloseDownloadConfirmCancelBox();
                Singleton<ThirdPlatformManager>.Instance.QuitGame();
            }, () => {
                GameMessage.CloseDownloadConfirmCancelBox();
                this.RequestAssetVersion(false);
            });
            return;
        }
        else if (isSuccess && string.IsNullOrEmpty(_assetInfo))
        {//服务器没有反回有效的跳转地址 读取老数据
            string message = GameMessage.GetLang("AssetVersionRequestFail");
            string cancel = GameMessage.GetLang("QuitGame");
            string ok = GameMessage.GetLang("Retry");
            GameMessage.DownloadConfirmCancelBox(message, cancel, ok, () =>
            {
                GameMessage.CloseDownloadConfirmCancelBox();
                Singleton<ThirdPlatformManager>.Instance.QuitGame();
            }, () =>
            {
                GameMessage.CloseDownloadConfirmCancelBox();
                this.RequestAssetVersion(false);
            });
            return;
        }

        //解析OK的字段
        bool status = false;
        string resVersion = string.Empty;
        string versionTxt = string.Empty;
        string cdnUrl = string.Empty;
        string rawUrl = string.Empty;

        // A status that is missing, null or anything but true (ignoring case) leaves status false
        // and ends in the protocol-error branch.
        JsonData data = JsonMapper.ToObject(_assetInfo);
        if (data.Keys.Contains("status") && data["status"] != null)
        {//获取的code
            if (data["status"].ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase))
            {
                status = true;
            }
            else
            {
                status = false;
            }
        }

        if (status)
        {
            // Each field stays empty when its key is absent or null.
            if (data.Keys.Contains("resVersion") && data["resVersion"] != null)
            {
                resVersion = data["resVersion"].ToString();
            }
            if (data.Keys.Contains("versionTxt") && data["versionTxt"] != null)
            {
                versionTxt = data["versionTxt"].ToString();
            }
            if (data.Keys.Contains("cdnUrl") && data["cdnUrl"] != null)
            {
                cdnUrl = data["cdnUrl"].ToString();
            }
            if (data.Keys.Contains("rawUrl") && data["rawUrl"] != null)
            {
                rawUrl = data["rawUrl"].ToString();
            }
            string context_resversion = resVersion == null ? string.Empty : resVersion.ToString();
            // The resource version goes to UncompressWin before the table is fetched, even when it
            // is empty.
            UncompressWin.SetResourceVersion(context_resversion);

            string context_versiontxt = versionTxt == null ? string.Empty : versionTxt.ToString();

            string context_cdnurl = cdnUrl == null ? string.Empty : cdnUrl.ToString();
            // A raw address longer than five characters is appended after "||" as a further CDN
            // entry, e.g. cdnUrl "A" and rawUrl "BBBBBB" give "A||BBBBBB", which
            // GetRemoteAssetsDownloadCDNURL later splits into two bases.
            if (!string.IsNullOrEmpty(rawUrl) && rawUrl.Length > 5)
            {
                context_cdnurl = context_cdnurl + "||" + rawUrl;
            }
            CatDebugger.Log(string.Format("assetVersion:{0}  asset url:{1}", context_resversion, context_cdnurl));
            // DownloadAssetVersion waits for its download attempts before it returns, so
            // sIsDownloadOK already holds the outcome here; when it is false, that method's own
            // dialog handles the retry.
            this.DownloadAssetVersion(context_resversion, context_versiontxt, context_cdnurl);
            if (sIsDownloadOK)
            {
                //版本信息下载成功则开始匹配版本 
                CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
            }
        }
        else
        {//协议错误
            // sIsDownloadOK stays false on this path, so only sIsProcessOK signals the end.
            sIsProcessOK = true;
            return;
        }
    }

    /// <summary>
    /// Downloads the AssetVersion from webserver
    /// </summary>
    /// <returns>The assetversion.txt.</returns>
    /// <param name="_versionNum">Version number.</param>
    void DownloadAssetVersion(string _versionNum, string _versionTxt, string _assetUrl)
    {
        // Each call restarts the CDN rotation at the first entry.
        mAssetVersionTxtVersion = _versionNum;
        mCurrentCDNURLIndex = 0;
        mIsUsedAllCDNURL = false;
        // Asset_Url is replaced only by a non-empty value, so an empty argument keeps the previous
        // source of bases.
        if (!string.IsNullOrEmpty(_assetUrl))
            DebugAsset.Asset_Url = _assetUrl;

        // Inline table text from the server is parsed directly, and if it yields rows no file is
        // downloaded.
        if (_versionTxt != null && _versionTxt.Length > 0)
        {
            //这需要发送 data进行数据显示
            SetRemoteAssetVersionInfo(_versionTxt);
        }

        // The download is skipped whenever the static dictionary already has entries, including
        // entries kept from an earlier call.
        if (sRemoteAssetVersionTxtDic.Count <= 0)
        {
            // The URL is base plus platform folder plus file name, e.g. version 7 gives
            // .../<platform>/assetversion_7.txt.
            string downloadURL = GetRemoteAssetsDownloadCDNURL() + "assetversion.txt";
            if (!string.IsNullOrEmpty(mAssetVersionTxtVersion))
                downloadURL = GetRemoteAssetsDownloadCDNURL() + "assetversion_" + mAssetVersionTxtVersion + ".txt";
            HttpDownLoadAssetVersion(downloadURL);
            // Each pass moves to the next CDN and then downloads. With two bases, index 0 fails
            // and index 1 fails; the index then wraps to 0 and sets the exhausted flag, but that
            // pass still tries index 0 again, three attempts in all. With no bases, the fixed
            // default is tried twice.
            while (!mIsUsedAllCDNURL && !sIsDownloadOK)
            {
                Debug.LogError("downloadURL:" + downloadURL + " 资源下载失败，正在尝试下一个CDN地址");
                SetNextCDNURLIndex();
                downloadURL = GetRemoteAssetsDownloadCDNURL() + "assetversion.txt";
                if (!string.IsNullOrEmpty(mAssetVersionTxtVersion))
                    downloadURL = GetRemoteAssetsDownloadCDNURL() + "assetversion_" + mAssetVersionTxtVersion + ".txt";
                HttpDownLoadAssetVersion(downloadURL);
            }

            // When every CDN has failed, the first button quits. The second repeats the server
            // request on the IP endpoint if checking is enabled, and otherwise restarts the plain
            // download through ReDownloadAssetVersion.
            if (!sIsDownloadOK)
            {
                string message = GameMessage.GetLang("AssetVersionRequestFail");
                string cancel = GameMessage.GetLang("QuitGame");
                string ok = GameMessage.GetLang("Retry");
                GameMessage.DownloadConfirmCancelBox(message, cancel, ok, () =>
                {
                Singleton<ThirdPlatformManager>.Instance.QuitGame();
            }, () =>
                {
                    if (!DebugAsset.Close_CheckAssetVersion && DebugAsset.Use_DownloadAsset)
                    {
                    GameMessage.CloseDownloadConfirmCancelBox();
                        this.RequestAssetVersion(false);
                    }
                    else
                    {
                    GameMessage.CloseDownloadConfirmCancelBox();
                    SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(this.ReDownloadAssetVersion());
                    }
                });
            }
        }
    }

    IEnumerator ReDownloadAssetVersion()
    {
        // Waits one frame, then downloads the unversioned file from the fixed default base.
        yield return null;
        DownloadAssetVersion(string.Empty, string.Empty, "http://cdn.example/assetbundle");
    }

    void SetRemoteAssetVersionInfo(string _assetversionInfo)
    {
        // The raw text is kept in sAssetVersionTxt even when parsing yields no rows.
        sAssetVersionTxt = _assetversionInfo;
        sRemoteAssetVersionTxtDic.Clear();
        // Parses the text as a RefAssetVersion table into the cleared dictionary; sIsDownloadOK
        // becomes true here only when rows exist and is never reset to false.
        Dictionary<string, Dictionary<string, string>> fields = D2TableMgr.LoadTableByText("RefAssetVersion",
            _assetversionInfo, 2, 3);
        RefDataMgr.LoadByTable<string, RefAssetVersion>(sRemoteAssetVersionTxtDic, fields);
        if (sRemoteAssetVersionTxtDic.Count > 0)
            sIsDownloadOK = true;
    }

    //使用HTTP方式下载 AssetVersion
    void HttpDownLoadAssetVersion(string _downloadURL)
    {
        bool isSuccess = false;
        CatDebugger.Log("使用Http下载 assetversion.txt 开始 _downloadURL:" + _downloadURL);
        // Saves the file as assetversion.txt under the local save path, and the callback only
        // flips isSuccess.
        Singleton<DownloadAssetBundle>.Instance.DownloadAllFile(_downloadURL,
            LocalSave.GetLocalPath() + "assetversion.txt", (_result) =>
            {
                if (EResult.Success == _result)
                {
                    CatDebugger.Log("使用Http下载 assetversion.txt Use_DownloadAsset 下载版本文件成功");
                    isSuccess = true;
                }
                else
                {
                    CatDebugger.LogError("使用Http下载 assetversion.txt Use_DownloadAsset 下载版本文件失败");
                }
            }, false);

		// The Join must return before isSuccess is read, because the download callback is what
		// sets it.
		DownloadAssetBundle.th1.Join ();

        if (isSuccess)
        {
            // The saved file is read back and parsed; an empty file logs an error and leaves
            // sIsDownloadOK unchanged, so the caller moves on to the next CDN.
            string assetVersionTxt = LocalSave.readFile(LocalSave.GetLocalPath() + "assetversion.txt");
            if (!string.IsNullOrEmpty(assetVersionTxt))
            {
                SetRemoteAssetVersionInfo(assetVersionTxt);
                CatDebugger.Log(TimeUtil.GetNowTimeString() + " InitRemoteVersionInfo End");
            }
            else
            {
                CatDebugger.LogError("使用Http下载assetversion.txt 成功，但是加载失败！");
            }
        }
        else
        {
            CatDebugger.LogError("使用Http下载assetversion.txt 失败！");
        }
    }

    /// <summary>
    /// Gets asset the remote URL.
    /// </summary>
    /// <returns>The remote UR.</returns>
    public string GetRemoteAssetsDownloadCDNURL()
    {
        string removeteAssetURL;
        // Builds the base list lazily on first use.
        if (mAssetsDownloadCDNURLList.Count == 0 && !string.IsNullOrEmpty(DebugAsset.Asset_Url))
        {
            mAssetsDownloadCDNURLList.Clear();
            mAssetsDownloadCDNURLList.AddRange(DebugAsset.Asset_Url.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries));
        }

        // An index past the end falls back to the first entry, and an empty list falls back to the
        // fixed default base.
        if (mCurrentCDNURLIndex < mAssetsDownloadCDNURLList.Count)
        {
            removeteAssetURL = mAssetsDownloadCDNURLList[mCurrentCDNURLIndex];
        }
        else if (mAssetsDownloadCDNURLList.Count > 0)
        {
            removeteAssetURL = mAssetsDownloadCDNURLList[0];
        }
        else
        {
            removeteAssetURL = "http://cdn.example/assetbundle";
        }

        // Ensures a single slash before the platform folder, e.g. base "cdnA" becomes
        // "cdnA/<platform>/".
        if (!removeteAssetURL.EndsWith("/")) removeteAssetURL += "/";
        removeteAssetURL = removeteAssetURL + Unity.GetPlatFormName() + "/";
        return removeteAssetURL;
    }

    /// <summary>
    /// Sets the index of the next asset cdnurl.
    /// </summary>
    private void SetNextCDNURLIndex()
    {
        // Advances the shared index; passing the end wraps it to 0 and marks the list as used up.
        mCurrentCDNURLIndex++;
        if (mCurrentCDNURLIndex < mAssetsDownloadCDNURLList.Count)
        {
            mIsUsedAllCDNURL = false;
        }
        else
        {
            mIsUsedAllCDNURL = true;
            mCurrentCDNURLIndex = 0;
        }
    }

    public IEnumerator ClosePHPAssetVersion(bool _forRemote = false)
    {
        // Download mode or _forRemote fetches the unversioned file from the fixed base; otherwise
        // no table is needed and the flag is set at once.
        if ( DebugAsset.Use_DownloadAsset || _forRemote )
        {
            //不 使用CDN 使用 HTTP 直接下载
            CatDebugger.Log("关闭php，则下载assetVersion.txt地址写死：http://cdn.example/assetbundle");
            DownloadAssetVersion(string.Empty, string.Empty, "http://cdn.example/assetbundle");
        }
        else
        {
            sIsDownloadOK = true;
        }

        // If the download failed, this yields each frame until a retry from the dialog sets
        // sIsDownloadOK, then starts RefAssetVersionMgr.WaitInit.
        while (!sIsDownloadOK)
        {
            yield return null;
        }

        CatDebugger.Log("分析需要解压 和 需要下载的资源列表");
        CoDelegator.Coroutine(Singleton<RefAssetVersionMgr>.Instance.WaitInit());
    }
}
