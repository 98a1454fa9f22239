/*
 * Holds download tip rows with an ID and text, and a picker that returns one tip at random from
 * the manager's downloadtip table.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 下载提示表
/// </summary>
public class RefDownloadTip : CatConfigDataBase<RefDownloadTip>
{
    public string ID;
    public string Tip;

    /// <summary>
    /// 随机获取下载条目
    /// </summary>
    /// <returns></returns>
    public static RefDownloadTip RandomTips()
    {
        RefDownloadTip refDataTip = null;
        // The tip values are copied into a new list on every call.
        List<RefDownloadTip> tiplist = new List<RefDownloadTip>(Singleton<RefDataMgr>.Instance.downloadtip.Values);
        if (tiplist.Count > 0)
        {
            // Range with int arguments excludes the upper bound, so a count of 3 picks index 0, 1
            // or 2. An empty table skips this and returns null.
            refDataTip = tiplist[UnityEngine.Random.Range(0, tiplist.Count)];
        }
        return refDataTip;
    }
}
