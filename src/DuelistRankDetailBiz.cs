/*
 * Asks the duelist rank model for fresh rank info and, only when the request succeeds, runs the
 * caller's callback and then opens the duelist rank window with this object passed in.
 */
using System.Collections.Generic;

public class DuelistRankDetailBiz : CatBizBase, IRankDetailBiz
{
    public IDuelistRankModel Model;
    public List<int> ScoreRanks;

    public DuelistRankDetailBiz()
    {
        Model = Singleton<PersistentMgr>.Instance.GetInterface<IDuelistRankModel>();
    }

    public int ScoreRank { get; private set; }

    protected override void OnAfterReconnected()
    {
    }

    public void ReqRankDetail(System.Action _cb)
    {
        Model.ReqDuelistRankInfo((bool success) =>
        {
            if (success)
            {
                _cb();
                Singleton<UIWindowController>.Instance.OpenWindow(DuelistRankWin.WinName, this);
            }
        });
    }
}
