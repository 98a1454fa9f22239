/*
 * Requests challenger data, exposes the challenger's team, rank and fight data, sets rank, id and
 * grade together, and opens the window.
 */
using System.Collections.Generic;

public interface IAsyncBattleHeroData
{
    void RequestChallengerInformation();
    PvpFightInfo GetChallengerTeaminfo();
    int GetGetChallengerRank();
    void SetChallengerRank(int _curchallengeRank, int _curchallengeID,int _curchallengeGrade);
    void OpenAsyncBattleWin();
    List<ArenaHeroFightData> GetPVPFightDataList();
}
