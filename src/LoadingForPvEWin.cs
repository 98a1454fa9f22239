/*
 * Loading screen for a two-slot PvE session. Slot 0 shows the local player and slot 1 the other
 * player. While open it stops the UI camera and the event system. It listens for window messages
 * carrying local load progress, the other player's info and that player's progress. Closing undoes
 * each of these steps.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class LoadingForPvEWin : UIBaseWindow
{
    private int __progress;
    /// <summary>
    /// Sets the number of teammate slots looked up under Go_Teammate.
    /// </summary>
    private const int TeamMaxList=2;
    List<Go_LoadingTeam> Go_Teammatelist=new List<Go_LoadingTeam>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        for (int i = 0; i < TeamMaxList; i++)
        {
            string path = string.Format("Go_Teammate/Go_Teammate_{0}", i);
            Go_LoadingTeam Go_Team = transform.Find(path).gameObject.GetComponent<Go_LoadingTeam>();
            Go_Teammatelist.Add(Go_Team);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        __progress = 0;
        // The UI camera stays off until OnAfterClose turns it back on.
        CameraManager.ShutUICamera();//不渲染UI相机
        UGUITool.CloseEventSystem();
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);
        WinMsg.RegisterMsg(WinMsgType.LoadingPveInit, InitHeroInfo);
        WinMsg.RegisterMsg(WinMsgType.LoadingTeamProgress, OnLoadingTeamProgress);
        // Handlers are registered before the open notice is sent, so replies to it have a
        // listener.
        WinMsg.SendMsg(WinMsgType.LoadingForPveWinOpen);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        InitSelf();
    }

    protected override void OnPreClose()
    {
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
        WinMsg.UnregisterMsg(WinMsgType.LoadingPveInit, InitHeroInfo);
        WinMsg.UnregisterMsg(WinMsgType.LoadingTeamProgress, OnLoadingTeamProgress);
        // Input is restored before the base close; the camera is restored only after closing
        // finishes.
        UGUITool.OpenEventSystem();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        CameraManager.OpenUICamera();//开启UI相机
        base.OnAfterClose();
    }

    /// <summary>
    /// Last local progress value received, reset to 0 on each open.
    /// </summary>
    public int Progress
    {
        get { return __progress; }
    }

    private void OnLoadResource(params object[] _objs)
    {
        // Expects a boxed int; a value boxed as another type throws on this cast.
        int progress = (int)_objs[0];
        __progress = progress;
        Go_Teammatelist[0].Slidervale(progress);

    }
    private void InitHeroInfo(params object[] _objs)
    {
        NetPlayerInfo HostInfo=(NetPlayerInfo)_objs[0];
        Go_Teammatelist[1].Initinfo(false, HostInfo);
    }
    private void InitSelf()
    {
        Go_Teammatelist[0].Initinfo(true, null);
    }
    private void OnLoadingTeamProgress(params object[] _objs)
    {
        if (_objs != null)
        {
            // Expects a boxed byte, unlike the int used for local progress; a null argument array
            // is ignored.
            int pogress = (byte)_objs[0];
            Go_Teammatelist[1].Slidervale(pogress);
        }
    }
}
