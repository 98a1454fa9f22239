/*
 * Declares the tower mode's data contract, where requests take Action<bool> completion callbacks
 * and star-reward and sweep availability are exposed as ReactiveProperty<bool> flags for
 * observers. A fight begins with TowerBeginFight and ends with TowerFightWin or TowerFightLose,
 * both of which hand back the players' battle data.
 */
using System;
using System.Collections.Generic;
using UniRx;

public interface ITowerModel
   {
      void RequestTowerInfo(Action<bool> _callBack);
      int GainDailyReward();

      int GetTomorrowRewardQuality();
      int GetMaxProgressTier();
      int GetResetCount();
      void TowerBeginFight(byte _towerId, Action<bool> _callBack = null);
      void TowerFightWin(byte _stars,Action<bool> _callBack, List<PlayerBattleData> _battleData);
   	  void TowerFightLose(Action<bool> _callBack, List<PlayerBattleData> _battleData);
      void TowerQueryStarRewards(Action<bool> _callBack);
      void TowerQueryGainStarReward(ushort _star,Action<bool> _callBack);
      void TowerRequireReset(Action<bool> _callBack);
      void TowerRequireSweep(Action<bool> _callBack);
      ReactiveProperty<bool> TowerSweepFlag { get; }
      ReactiveProperty<bool> TowerStarsRewardsFlag { get; }
      ushort TotalStars { get; }
      int GetCurrentFightTowerId();
      TowerTierInfo[] GetTowerTierInfos();
      List<TowerResulInfo> GetTowerResulInfoList();
      StarRewardInfo GetRewardInfoByIndex(int _index);

   }
