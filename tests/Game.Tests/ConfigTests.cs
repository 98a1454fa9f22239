using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class ConfigTests
{
    // The loaders read the shipped files of Assets/ExternalResources when the local-asset switch is on.
    static void WithLocalAssets(Action _action)
    {
        bool local = DebugAsset.Load_LocalAsset;
        DebugAsset.Load_LocalAsset = true;
        try
        {
            _action();
        }
        finally
        {
            DebugAsset.Load_LocalAsset = local;
        }
    }

    [Fact]
    public void StartLoadsTheTextTablesTheLanguageAndTheDatabaseWithoutErrors()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            WithLocalAssets(() =>
            {
                Singleton<RefDataMgr>.Instance.InitLoadingBasic();
                GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
                GameRun.RunToEnd(Singleton<RefDataMgr>.Instance.Init());
                Singleton<RefDataMgr>.Instance.InitLanguage(true, true);
            });
            Assert.Equal("1;3;4", RefGeneral.GetStringValue("HeroList"));
            Assert.Equal("Getting the server list...", RefLanguage.GetLanguage("WaitForServerList").Content);
            Assert.Equal("Aria", RefLanguage.GetLanguage(RefActor.GetRefData(1).Name).Content);
            Assert.Equal("LoadingTip_1", RefLoadingLanguage.GetRefDataByActorId(1).LanguageKeys);
            Assert.Equal(ItemType.ExpBook, RefUniformItem.GetRefdata(1001).ItemType);
            // UnitData reads its own row by column position.
            UnitData unit = UnitData.GetRefData(10001);
            Assert.Equal(new List<int> { 1001 }, unit.DropIDs);
            Assert.Equal(EFighterType.Defencer, unit.FighterType);
            Assert.Equal(new Vector3(0, 180, 0), unit.EulerAngles);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Error:", log.ToString());
        Assert.DoesNotContain("Exception:", log.ToString());
    }

    // A player who switched to French starts the next run with the French tables alone: they hold
    // a text for every key the English ones do, so no tip is left empty and no formatted one fails.
    // The choice is kept on a device of its own, so no other run reads it.
    [Fact]
    public void AFrenchStartHasATextForEveryKeyOfTheEnglishOne()
    {
        string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
        string device = Path.Combine(Path.GetTempPath(), "FrenchDevice" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", device);
        Dictionary<string, string> texts = Singleton<RefDataMgr>.Instance.language;
        try
        {
            WithLocalAssets(() =>
            {
                texts.Clear();
                Singleton<RefDataMgr>.Instance.InitLanguage(true, true);
                List<string> english = new List<string>(texts.Keys);
                LanguageSelectedWin.currentLanguageType = "FR";
                texts.Clear();
                Singleton<RefDataMgr>.Instance.InitLanguage(true, true);
                Assert.Equal("Annuler", texts["Cancel"]);
                Assert.Empty(english.FindAll(_key => !texts.ContainsKey(_key)));
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", persistent);
            Directory.Delete(device, true);
            texts.Clear();
        }
    }

    [Fact]
    public void ATextLineBecomesARowKeyedByItsFirstField()
    {
        string text = "id\tname\tfiles\nId\taudioName\tfilePath\n7\tclick\tui/a;ui/b\n7\tclick2\t\n\n8\t  hit  \tx\n";
        Dictionary<int, RefAudio> table = new Dictionary<int, RefAudio>();
        BaseRefDataMgr<RefDataMgr>.LoadByTable(table, D2TableMgr.LoadTableByText("audio", text, 2, 3));

        Assert.Equal(new[] { 7, 8 }, table.Keys);
        Assert.Equal("click2", table[7].audioName);
        Assert.Empty(table[7].filePath);
        Assert.Equal("hit", table[8].audioName);
        Assert.Equal(new List<string> { "x" }, table[8].filePath);
    }

    [Fact]
    public void AKeyLookupFindsTheRowAndAMissResetsTheKey()
    {
        WithLocalAssets(() => GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init()));
        RefUniformItem item = new RefUniformItem();
        Singleton<CatConfigDataMgr>.Instance.Query(ref item, 1001);
        Assert.Equal("Item_1001_Name", item.Name);
        Assert.Equal(1001, item.Key);

        RefUniformItem missing = new RefUniformItem();
        Singleton<CatConfigDataMgr>.Instance.Query(ref missing, 4242);
        Assert.Equal(-1, missing.Key);
    }
}
