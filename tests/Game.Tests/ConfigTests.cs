using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The language a device chose on an earlier run.
[Collection("World")]
public class ConfigTests
{
    // A device whose player chose French on an earlier run starts in French: the texts it loads
    // hold one for every key of the English files, so no tip is left empty and no formatted one
    // fails. The choice is kept on a device of its own, so no other run reads it.
    [Fact]
    public void AFrenchStartHasATextForEveryKeyOfTheEnglishOne()
    {
        string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
        string device = Path.Combine(Path.GetTempPath(), "FrenchDevice" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", device);
        PlayerPrefs.SetString("currentLanguageType", "FR");
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            Dictionary<string, string> texts = Singleton<RefDataMgr>.Instance.language;
            Assert.Equal("Annuler", texts["Cancel"]);
            string assets = Environment.GetEnvironmentVariable("UNITY_ASSETS_PATH");
            IEnumerable<string> english = new[] { "ExternalResources/refdata/Language/language_EN.txt", "Resources/Game/refdata/language_EN.txt" }
                .SelectMany(_file => File.ReadLines(Path.Combine(assets, _file)).Skip(2)).Select(_line => _line.Split('\t')[0]);
            Assert.Empty(english.Where(_key => !texts.ContainsKey(_key)));
        }
        finally
        {
            GameRun.End();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", persistent);
            Directory.Delete(device, true);
        }
    }
}
