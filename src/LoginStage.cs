/*
 * Runs the login scene stage: after loading it pre-creates the server selection window, opens the
 * welcome window, starts the login manager and the title music, and on destroy tears the login
 * manager down.
 */
using System;
using UnityEngine;
using LuaInterface;
using LuaFramework;
using Object=UnityEngine.Object;

public class LoginStage : Stage
{
    public LoginStage()
        : base()
    {
    }

    protected override void DoOnSceneLoadEnd()
    {
        Singleton<UIWindowController>.Instance.PreCreateWins("ServerSelectedWin");
        Singleton<UIWindowController>.Instance.OpenWindow("WelComeWin");
        // Init runs before Begin; OnDestroy pairs it with UnInit.
        Singleton<LoginMgr>.Instance.Init();
        Singleton<LoginMgr>.Instance.Begin();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(RefMusic.GetStringValue("music_title", string.Empty));
    }

    protected override void DoPreLoad(OnProgress onProgress)
    {
        
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ServerShowWin");
        Singleton<LoginMgr>.Instance.UnInit();
        base.OnDestroy();
    }
}
