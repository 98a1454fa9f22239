/*
 * Arena data contract, grouped into timers, opponents, own team, team info, rank and bonuses,
 * swipes and battle records. Most groups pair a setter and a getter with Subscribe and Remove
 * methods that take a change delegate. The refresh and button timers are set from a DateTime and
 * read back as a double, computed against a current time the caller supplies. Clearing the
 * cooldown and requesting records report back through Action<bool> callbacks.
 */
using System;
using System.Collections.Generic;
using NetClient;

public interface IAsyncArenaData
{
    void SetRefreshtime(DateTime _nowtime);
    double GetRefreshtime(DateTime _nowtime);
    int GetRefreshCost(int _sec);
    void RequestArenaClearCD(Action<bool> _callBack);

    void SetButtonTime(DateTime _nowtime);
    double GetButtonTime(DateTime _nowtime);

    void BuyChallenge(int _time);

    void SetOpponentList(List<OpponentInfo> opponentList);
    List<OpponentInfo> GetOpponentList();
    void SubscribeOpponentListChange(OnOpponentListChange func);
    void RemoveOpponentListChange(OnOpponentListChange func);
    void RequestOpponentList();                 //重新请求对手列表
    void AgainRequestOpponentList();            //对手列表请求被打断重新请求

    /// <summary>
    /// The setter takes TeamViewHeroData, but GetMyTeamList returns a List&lt;int&gt;, so the two
    /// do not round-trip the same type.
    /// </summary>
    void SetMyTeamList (List<TeamViewHeroData> myTeamList);
    List<int> GetMyTeamList();
    void SubscribeMyTeamListChange(OnMyTeamListChange onMyTeamListChange);
    void RemoveMyTeamListChange(OnMyTeamListChange func);

    /// <summary>
    /// The skill level lookup is keyed by actor id, skill id and fighter side, FRIEND or ENEMY.
    /// </summary>
    int GetPvpSkillLevel(int _actorId,int _skillId,EFighterType _type);
    bool GetHeroLevelSkillUnlock(int _actorId, int _skillId);

    void SetAsyncArenaTeamInfo(AsyncArenaTeamInfo info);
    AsyncArenaTeamInfo GetAsyncArenaTeamInfo();
    void SubscribeAsyncArenaTeamInfoChange(OnAsyncArenaTeamInfoChange func);
    void RemoveAsyncArenaTeamInfoChange(OnAsyncArenaTeamInfoChange func);

    int GetGrade();
    void SetMyRank (int rank);
    int GetMyRank();
    int GetOldRank();
    int GetExtraDiamond();
    int GetOldGrade();

    List<AsyncArenaSwipeBonusData> GetCurAward();
    /// <summary>
    /// Bonus ids and bonus counts are two separate lists, each set and read on its own.
    /// </summary>
    void SetBonusIdList( List<int> idList);
    List<int> GetBonusIdList();
    void SetBonusNumList(List<int> numList);
    List<int> GetBonusNumList();
    void SubscribeMyRankChange(OnMyRankChange func);
    void RemoveMyRankChange(OnMyRankChange func);

    void DoAsyncArenaSwipe( int rank, int swipeTimes );
    void SetAsyncArenaSwipeData(List<SwipeData> swipeDataList);
    List<SwipeData> GetAsyncArenaSwipeDataList();
    void SubscribeAsyncArenaSwipeDataChange( OnAsyncArenaSwipeDataChange func );
    void RemoveAsyncArenaSwipeDataChange(OnAsyncArenaSwipeDataChange func);

    OpponentInfo GetOpponentInfoAtRank(int rank);

    void RequestArenaRecord(Action<bool> _callBack);

    List<ArenaRecordData> GetArenaRecord();
    void SetArenaRecord(List<ArenaRecordData> list);
    void SubscribeArenaRecordChange(OnArenaRecordChange func);
    void RemoveArenaRecordChange(OnArenaRecordChange func);

}
