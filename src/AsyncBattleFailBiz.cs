/*
 * Gathers what the async battle defeat result shows. It takes the challenger's team info from the
 * battle hero data and the caller's gold reward and rank. It reads the player's team name and head
 * icon from CharacterMgr and the current grade from the arena data.
 */
using UnityEngine;
using UniRx;

public class AsyncBattleFailBiz : CatBizBase
{
    public PvpFightInfo enemyAsyncTeamInfo;
    public string MyName;
    public int MyIcon;
    public int prestige;
    public int goldReward;
    public int rank;
    public int mMyStage;
    public AsyncBattleFailBiz(IAsyncArenaData _iAsyncArenaData, IAsyncBattleHeroData _iAsyncBattleHeroData, int _goldReward, int _rank)
    {
        enemyAsyncTeamInfo = _iAsyncBattleHeroData.GetChallengerTeaminfo();
        goldReward = _goldReward;
        rank = _rank;
        MyName = Singleton<CharacterMgr>.Instance.TeamName.Value;
        MyIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
        mMyStage = _iAsyncArenaData.GetGrade();
    }
}
