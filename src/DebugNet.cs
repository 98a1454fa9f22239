/*
 * A network debug panel with a control column on the right and two display columns to its left.
 * The control column persists the Warning_Recv and Warning_Send switches in LocalSave and takes an
 * address, port and account name for a quick login. It can also tear down both sessions and pick a
 * server environment by creating or deleting marker files under LocalSave's path. The second
 * column shows ThirdPlatformConfig fields, the client version and DebugAsset's resource address,
 * and the third shows which jump URL applies. Each column resets its own x, y, width and height
 * before drawing.
 */
using UnityEngine;

using NetClient;

public class DebugNet : MonoBehaviour
{
    public static bool isOpen = false;

    /// <summary>
    /// Editable defaults for the quick login. The port stays a string and is passed to
    /// LogicSession.Build unchanged.
    /// </summary>
    string tempIp = "10.0.0.43";
    string tempPo = "9001";
    string tempAccName = string.Empty;

    #region 成员属性
    /// <summary>
    /// 是否显示指定协议接收警告
    /// </summary>
    public static bool Warning_Recv
    {
        get
        {
            return LocalSave.GetBool("Warning_Recv");
        }
        set
        {
            LocalSave.SetBool("Warning_Recv", value);
        }
    }

    /// <summary>
    /// 是否显示指定协议发送警告
    /// </summary>
    public static bool Warning_Send
    {
        get
        {
            return LocalSave.GetBool("Warning_Send");
        }
        set
        {
            LocalSave.SetBool("Warning_Send", value);
        }
    }

    #endregion

    #region ui
    public void OnGUI()
    {

        if (!isOpen)
            return;

        Show_Open();

    }

    private void Show_Open()
    {
        int defaultX = Screen.width - 150;
        int defaultY = 10;
        int defaultWidth = 100;
        // Row height scales with screen height against 640: 40 on a 640-pixel screen, 60 on 960.
        int defaultHeight = 40 * Screen.height / 640;
        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "Close"))
        {
            isOpen = false;
        }


        defaultY += defaultHeight;
        // The double advance leaves an empty row between the Close button and the first toggle.
        defaultY += defaultHeight;

        Warning_Recv = GUI.Toggle(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), Warning_Recv, "Warning_Recv");
        defaultY += defaultHeight;

        Warning_Send = GUI.Toggle(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), Warning_Send, "Warning_Send");
        defaultY += defaultHeight;

        tempIp = GUI.TextField(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), tempIp);
        defaultY += defaultHeight;

        tempPo = GUI.TextField(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), tempPo);
        defaultY += defaultHeight;

        tempAccName = GUI.TextField(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), tempAccName);
        defaultY += defaultHeight;

        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "QuickLogin"))
        {
            // Both sessions are torn down before a new LogicSession is built, so the quick login
            // always starts from a new Build call.
            FightSession.Instance.Destroy();
            LogicSession.Instance.Destroy();

            // A new ServerStateData with id "1" becomes LoginMgr's selected server before
            // connecting; its other fields keep their defaults.
            ServerStateData _info = new ServerStateData();
            _info.id = "1";
            Singleton<LoginMgr>.Instance.selectedServer = _info;

            // Account login runs inside the callback passed to Build, not right after it. The
            // callback reads tempAccName when it runs, so it uses the field's value at that moment
            // rather than when the button was pressed.
            LogicSession.Instance.Build(tempIp, tempPo, () =>
            {
                LogicSession.Instance.AccLogin(1, tempAccName, "123");
            });
        }
        defaultY += defaultHeight;

        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "DissConnect"))
        {
            FightSession.Instance.Destroy();
            LogicSession.Instance.Destroy();
        }
        defaultY += defaultHeight;

        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "设置为内网环境"))
        {
            // The environment is chosen by which marker file exists under LocalSave's path. This
            // button removes test.server and writes the other marker as a single byte. The
            // external choice removes both files, and the test choice keeps only test.server.
            LocalSave.DeleteFile(LocalSave.GetLocalPath() + "test.server");
            LocalSave.SaveFile(LocalSave.GetLocalPath() + "mivito.server", new byte[1]{1});
        }
        defaultY += defaultHeight;
        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "设置为外网环境"))
        {
            LocalSave.DeleteFile(LocalSave.GetLocalPath() + "test.server");
            LocalSave.DeleteFile(LocalSave.GetLocalPath() + "mivito.server");
        }
        defaultY += defaultHeight;
        if (GUI.Button(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), "设置为测试服环境"))
        {
            LocalSave.DeleteFile(LocalSave.GetLocalPath() + "mivito.server");
            LocalSave.SaveFile(LocalSave.GetLocalPath() + "test.server", new byte[1] { 1 });
        }

        defaultY += defaultHeight;
        // The toggle shows the inverse of OpenPHPSignLogin. Checking it sets OpenPHPSignLogin to
        // false, and unchecking sets it back to true.
        ThirdPlatformManager.OpenPHPSignLogin = !GUI.Toggle(new Rect(defaultX, defaultY, defaultWidth, defaultHeight), !ThirdPlatformManager.OpenPHPSignLogin, "跳过PHP登录验证");

        // The second column starts 300 pixels left of the control column and uses 150-pixel
        // widths. Labels sit 45 pixels left of defaultX and values 40 pixels right of it.
        defaultX = Screen.width - 150 - 300;
        defaultY = 5;
        defaultWidth = 150;
        defaultHeight = 40 * Screen.height / 640;

        defaultY += defaultHeight;
        // PHPServerType is shown as a raw number, followed by a legend mapping 0, 1 and 2 to the
        // external, internal and test environments.
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth + 200, defaultHeight), "游戏运行环境：" + ThirdPlatformConfig.PHPServerType + " [0:外网 1:内网 2:测试服]");

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "用户ID:");
        // Values are drawn in TextFields so they can be selected and copied. The returned text is
        // discarded, so typing here never changes the config.
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.AccountID.ToString());

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "角色ID:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.PlayerID.ToString());

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "角色名:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.PlayerName);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "角色等级:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.PlayerLevel.ToString());

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "服务器ID:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.ServerID);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "服务器名字:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.ServerName);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "服务器IP:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.ServerIP);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "服务器端口:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.ServerPoint);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "游戏ID:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.ThirdPlatform_GameID.ToString());

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "平台ID:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "运营商名字:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.ThirdPlatform_Carrier);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "渠道名字:");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.ThirdPlatform_Channel);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "PHP请求地址");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "客户端版本号");
        // The version comes from Config.GetConfig() each time the panel is drawn, so it follows
        // the current config object.
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), Config.GetConfig().version);

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "资源下载地址");
        GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), DebugAsset.Asset_Url);

        // The third column starts 700 pixels from the right edge, with the same widths and offsets
        // as the second, and holds only the jump URL row.
        defaultX = Screen.width - 100 - 600;
        defaultY = 5;
        defaultWidth = 150;
        defaultHeight = 40 * Screen.height / 640;

        defaultY += defaultHeight;
        GUI.Label(new Rect(defaultX - 45, defaultY, defaultWidth, defaultHeight), "跳转地址");
        // With isShowDebug set, DebugAsset's test jump URL is shown when Use_TestJumpURL is true
        // and the test URL is not null or empty. Otherwise the configured PHP_Jump_URL is shown,
        // which is also the only value when isShowDebug is off.
        if (ThirdPlatformConfig.isShowDebug)
        {
            string url = Config.GetConfig().PHP_Jump_URL;
            if (DebugAsset.Use_TestJumpURL == true)
            {
                url = DebugAsset.JumpTest_Url;
                if (string.IsNullOrEmpty(url))
                {
                    url = Config.GetConfig().PHP_Jump_URL;
                }
            }
            GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), url);
        }
        else
        {
            GUI.TextField(new Rect(defaultX + 40, defaultY, defaultWidth, defaultHeight), Config.GetConfig().PHP_Jump_URL);
        }
    }
    #endregion
}
