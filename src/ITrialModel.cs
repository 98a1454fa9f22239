/*
 * Declares the trial mode contract: each server request takes an Action<bool> callback, and its
 * results are read afterwards through getters such as GetTrialClientList and GetCurTrialdataList.
 * A run goes from RequestTrialBeginFight to SendTrialFightWinInfo or SendTrialFightLoseInfo. The
 * red-point flag is exposed both as a plain bool and as a ReactiveProperty, so views can observe
 * its changes.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;
using UniRx;
/// <summary>
/// 强化副本接口
/// </summary>
public interface ITrialModel
{
    /// <summary>
    /// 请求历练之旅的活动信息，回复 RequestTrialDailyActivity 
    /// </summary>
    void RequestTrialDailyActivity(System.Action<bool> _requestTrialDailyActivityCallBack);

    /// <summary>
    /// 请求试炼难度不同副本的情况
    /// </summary>
    /// <param name="triaType">试炼类型 1:普通 2: 中级 3:高级 </param>
    /// <param name="_requestTrialQueryDifficultyInfoCallBack"></param>
    void RequestTrialQueryDifficultyInfo(byte triaType, System.Action<bool>_requestTrialQueryDifficultyInfoCallBack);

    /// <summary>
    /// 请求进入战斗
    /// </summary>
    void RequestTrialBeginFight(System.Action<bool> _requestTrialBeginFight = null);

    /// <summary>
    /// Reports a won fight with separate kill counts for mobs, elites and bosses, the star-level
    /// flag and each player's battle data, then calls the callback.
    /// </summary>
    void SendTrialFightWinInfo(int _kill_mob, int _kill_elite, int _kill_boss, System.Action<bool> _sendTrialFightWinInfoCallBack,
        bool _isStarLevel, List<PlayerBattleData> _battleData);

    void SendTrialFightLoseInfo(System.Action<bool> _sendTrialFightLoseInfoCallBack, List<PlayerBattleData> _battleData);

    /// <summary>
    /// Requests a sweep of the given trial id, repeated the given number of times, capped at 255 by
    /// the byte type.
    /// </summary>
    void SendTrialQuerySweep(ushort _trialId,byte times, System.Action<bool> _sendTrialQuerySweepCallBack);

    int GetCurTrialId();

    List<TrialClient> GetTrialClientList();
    List<TrialData> GetCurTrialdataList();
    void SetCurTrialId(int _id);
    /// <summary>
    /// 返回是否显示红点的状态量
    /// </summary>
    /// <returns></returns>
    ReactiveProperty<bool> GetRedPointFlagReactiveProperty();
    void SetRedPointFlag(bool _value);
    bool GetRedPointFlag();
    /// <summary>
    /// 获取可以使用的试炼 id
    /// </summary>
    /// <returns></returns>
    int GetCanUseTrialId();
}
