using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class CoreTests
{
    // A fresh load of the game's and the engine's assemblies stands for the next run of the game.
    sealed class NextRun : AssemblyLoadContext
    {
        public NextRun() : base(true) { }

        protected override Assembly Load(AssemblyName _name)
        {
            if (_name.Name != "Game" && _name.Name != "UnityEngine")
            {
                return null;
            }
            return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, _name.Name + ".dll"));
        }
    }

    // The account name the login form fills in comes from LocalSave, written in an earlier run.
    [Fact]
    public void LocalSaveKeepsAValueForTheNextRun()
    {
        string account = "player" + Environment.TickCount;
        LocalSave.SetString("AccountName", account);
        LocalSave.SetBool("CopyRightReadMark", true);

        NextRun next = new NextRun();
        Type localSave = next.LoadFromAssemblyName(new AssemblyName("Game")).GetType("LocalSave");
        Assert.Equal(account, localSave.GetMethod("GetString").Invoke(null, new object[] { "AccountName" }));
        Assert.Equal(true, localSave.GetMethod("GetBool").Invoke(null, new object[] { "CopyRightReadMark" }));
        Assert.Equal(string.Empty, localSave.GetMethod("GetString").Invoke(null, new object[] { "NeverSaved" + account }));
        next.Unload();
    }

    // Windows bind their controls by path, shown or hidden; a missing path gives none.
    [Fact]
    public void GetChildControlFindsControlsByPathUnderHiddenObjectsToo()
    {
        GameObject win = new GameObject("Win_Test");
        GameObject main = new GameObject("Go_Main");
        main.transform.SetParent(win.transform);
        Button login = new GameObject("Btn_Login").AddComponent<Button>();
        login.transform.SetParent(main.transform);
        GameObject hidden = new GameObject("Go_Hidden");
        hidden.transform.SetParent(win.transform);
        new GameObject("Txt_Tip").AddComponent<Text>().transform.SetParent(hidden.transform);
        hidden.SetActive(false);

        Assert.Same(login, UGUITool.GetChildControl<Button>(win, "Go_Main/Btn_Login"));
        Assert.Null(UGUITool.GetChildControl<Button>(win, "Go_Main/Btn_Missing"));
        Assert.NotNull(UGUITool.GetChildControl<Text>(win, "Go_Hidden/Txt_Tip"));
        win.SetActive(false);
        Assert.Same(login, win.GetChildControl<Button>("Go_Main/Btn_Login"));
        UnityEngine.Object.Destroy(win);
    }
}
