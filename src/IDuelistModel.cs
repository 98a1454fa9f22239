/*
 * Joins the fight queue, queries and requests info through Action<bool> callbacks, and exposes
 * score, rank, title and star as ReactiveProperty values.
 */
using System;

using UniRx;

public interface IDuelistModel
{
    void JoinFightQueue();

    void QueryInChallengeDur(Action<bool> _cb);

    int GetScoreRank();

    ReactiveProperty<int> GetRpHighestDuelistScore();
    ReactiveProperty<int> GetRpDuelistScore();
    ReactiveProperty<int> GetRpDuelistRank();
    ReactiveProperty<string> GetRpDuelistTitleName();
    ReactiveProperty<string> GetRpDuelistTitleIcon();
    ReactiveProperty<int> GetRpDuelistStar();
    void ReqDuelistInfo(Action<bool> _cb);
}
