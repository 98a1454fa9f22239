/*
 * Opens the power ranking in two steps. Execute only sends the power rank query, and its callback
 * builds a GeneralRankBiz from the player's returned rank and score, then opens GeneralRankWin.
 */
using BuildingShow;

public class RankSubject : IBuildingHandle, IRank
{
    public RankSubject()
    {

    }

    public void Execute(BuildingBase _building)
    {
        IGeneralRank generalRank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
        generalRank.QueryPowerrank(QueryPowerrankCallBack);
    
    }

    private void QueryPowerrankCallBack(bool _isOk)
    {
        // Opens only when the query succeeded and the window is not already open, so repeated
        // queries do not open it twice.
        if (_isOk && Singleton<UIWindowController>.Instance.IsWindowOpened("GeneralRankWin") == false)
        {
            IGeneralRank generalRank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
            IAsyncArenaData asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            GeneralRankBiz biz = new GeneralRankBiz(generalRank, asyncArenaData, generalRank.GetmyRank(), generalRank.GetmyScore(), GeneralRankType.PowerRank);
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", biz);
        }
    }
}
