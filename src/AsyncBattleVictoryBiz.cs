/*
 * Gathers what the async battle victory result shows. It takes the challenger's team info from the
 * battle hero data and reads the player's team name and captain from the managers. It also holds
 * the prestige, coin and diamond rewards and the rank, grade and rank-up values passed in by the
 * caller.
 */
using UnityEngine;
using UniRx;

public class AsyncBattleVictoryBiz : CatBizBase
{
    public PvpFightInfo enemyAsyncTeamInfo;
    public int prestige;
    public int coin;
    public int diamond;
    public int newrank;
    public int Oldrank;
    public int OldPeriodNumber;
    public int NewPeriodNumber;
    public int RankUp;
    public string PlayerName;
    public int PlayerCaptainID;

    public AsyncBattleVictoryBiz(IAsyncArenaData _iAsyncArenaData, IAsyncBattleHeroData _iAsyncBattleHeroData, int _prestige, int _coin, int _diamond, int _oldrank, int _newrank, int _oldGrade, int _newGrade, int _rankUp)
    {
        enemyAsyncTeamInfo = _iAsyncBattleHeroData.GetChallengerTeaminfo();
        PlayerName = Singleton<CharacterMgr>.Instance.TeamName.Value;
        // The captain comes from the AsyncBattle attacker team, not the defender team configured
        // for the arena.
        BattleTeamBiz XBattleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.AsyncBattle, EDungeonTeamType.Attacker));
        PlayerCaptainID = XBattleTeamBiz.CaptainId;
        prestige = _prestige;
        coin = _coin;
        diamond = _diamond;
        newrank = _newrank;
        Oldrank = _oldrank;
        // Grades are kept under the PeriodNumber names: the old grade in OldPeriodNumber and the
        // new one in NewPeriodNumber.
        OldPeriodNumber = _oldGrade;
        NewPeriodNumber = _newGrade;
        RankUp = _rankUp;
    }
}
