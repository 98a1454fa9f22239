/*
 * Shares the score and rank ReactiveProperty getters with IDuelistModel, and adds a rank list
 * requested by callback plus a lookup from score to rank.
 */
using System.Collections.Generic;

using NetClient;

using UniRx;

public interface IDuelistRankModel
{
    int GetScoreRank();

    ReactiveProperty<int> GetRpHighestDuelistScore();
    ReactiveProperty<int> GetRpDuelistScore();
    ReactiveProperty<int> GetRpDuelistRank();

    List<DuelistRankInfo> GetDuelistRankInfos();
    void ReqDuelistRankInfo(System.Action<bool> _cb);

    int GetScoreRankByScore(int _score);
}
