/*
 * Shows and hides the "WaitForNetLinkWin" waiting window through UIWindowController, with hiding
 * put off briefly so quick open/close pairs don't flicker. Init must register CountTimer with
 * GameTimer, or a requested close never runs. The static methods check connectivity with the
 * Windows WinINet state and ICMP pings.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
public class WaitingLink : Singleton<WaitingLink>,INetWaitingWin {

    [DllImport("winInet.dll")]
    private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
    private const int INTERNET_CONNECTION_MODEM = 1;
    private const int INTERNET_CONNECTION_LAN = 2;
    int i_res = -1;
    float netLinkTimer = 0f;//网络超时timer
    bool checkTime = false;//是否检查同步
    /// <summary>
    /// Time and frame of the last show or hide, used only to log how long the window stayed open or
    /// closed.
    /// </summary>
    private float lastOpTime;
    private int lastOpFc;
    public void Init()
    {
        GameTimer.Instance.UpdateCallBack.Add(this.CountTimer);
    }

    void StartNetLinkHint(int _res)
    {
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened("WaitForNetLinkWin"))
        {
            CatDebugger.LogWarning(string.Format("~~~~~~~~~~~~~~~~~OnStartNetLinkHint time {0}, frameTime {1}, dur {2}, durFc {3}, res {4}", Time.time, Time.frameCount, Time.time - lastOpTime, Time.frameCount - lastOpFc, _res));
            lastOpTime = Time.time;
            lastOpFc = Time.frameCount;
           Singleton<UIWindowController>.Instance.OpenWindowSync("WaitForNetLinkWin");
        }
    }

    void EndNetLinkHint(int _i_res)
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("WaitForNetLinkWin"))
        {
            CatDebugger.LogWarning(string.Format("-----------------OnEndNetLinkHint time {0}, frameTime {1}, dur {2}, durFc {3}, res {4}", Time.time, Time.frameCount, Time.time - lastOpTime, Time.frameCount - lastOpFc, _i_res));
            lastOpTime = Time.time;
            lastOpFc = Time.frameCount;
            Singleton<UIWindowController>.Instance.CloseWindow("WaitForNetLinkWin");            
        }
    }

    public void OpenWaitting(int _res)
    {
        // Clearing checkTime cancels a pending delayed close.
        checkTime = false;
        StartNetLinkHint(_res);
    }

    public void CloseWaitting(int _res)
    {           
        // The 0.4 second deadline is set by the first close only; for example, closes at t=10.0
        // and t=10.2 both hide the window at t=10.4.
        if (!checkTime)
        {
            netLinkTimer = Time.realtimeSinceStartup + 0.4f;
        }
        i_res = _res; 
        checkTime = true;
    }

    void CountTimer(float _deltime)
    {
        if (!checkTime)
        {  
            return;
        }

        // checkTime stays true after the hide, so later ticks call EndNetLinkHint again, which
        // does nothing once the window is closed.
        if (Time.realtimeSinceStartup > netLinkTimer)
        {
            EndNetLinkHint(i_res);
        }
    }

    public static void CheckConnectStatus(string[] urls, out int _state)
    {
        int errorCount = 0;
        // State 0 means no local connection, 1 means every ping succeeded or fewer than 90%
        // failed, 2 otherwise. With 10 URLs, 8 failures give 0.8 and state 1; 9 failures give 0.9
        // and state 2. An empty array pings nothing and yields 1.
        if (!LocalConnectionStatus())
        {
            _state = 0;
        }
        else if (MyPing(urls, out errorCount))
        {
            _state = 1;
        }
        else if ((float)errorCount / urls.Length < 0.9f) 
        {
            _state = 1;
        }
        else
	    {
            _state = 2;
	    }

        return;
    }
    //判断本机网络是否已连接网络
    private static bool LocalConnectionStatus()
    {
        bool isconnected = true;
        int Description = 0;
        // Any successful call returns true; the modem and LAN checks only label the connection
        // type.
        if (!InternetGetConnectedState(ref Description, 0))
        {
            isconnected = false;
        }
        else if ((Description & INTERNET_CONNECTION_MODEM) != 0)
	    {
		    isconnected = true;    
            //网络采用调制解调器进行连接
	    }	
        else if ((Description & INTERNET_CONNECTION_LAN) != 0)
	    {
            //网络采用局域网方式进行连接
		    isconnected = true;
	    }
	    return isconnected;
    }
    //判断是否分配IP，是否能与其他主机通信
    public static bool MyPing(string[] urls, out int errorCount)
    {
        bool isconnected = true;
        System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
        errorCount = 0;
        try
        {
            foreach (string url in urls)
            {
                PingReply reply = pingSender.Send(url);
                if (reply.Status != IPStatus.Success)
                {
                    isconnected = false;
                    ++errorCount;
                }
                CatDebugger.Log("Ping " + url + "    " + reply.Status.ToString());
            }
        }
        catch
        {
			// Any exception counts every URL as failed, so CheckConnectStatus reports state 2.
			isconnected = false;
            errorCount = urls.Length;
        }
        return isconnected;
    }
}
