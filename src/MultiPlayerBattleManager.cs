/*
 * Specializes the battle manager for networked play. The full actor list comes from NetBattleMgr
 * instead of the local registry. Captain switching repeats the leader handover and audio bus
 * changes, then stops.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗管理类
/// </summary>
public class MultiPlayerBattleManager : BaseBattleManager
{
    #region 管理
    
    public override void GetAllActorList(List<ActorInfo> allActorInfo)
    {
        // Clears the caller's list first so NetBattleMgr fills an empty list.
        if (null != allActorInfo) allActorInfo.Clear();
        Singleton <NetBattleMgr>.Instance.GetAllActorList(allActorInfo);
    }
    #endregion

    // 选择队长
    public override void SetCaptainActor(Actor _actor)
    {
        TeamMateInfo chooseHero = null;
        // A linear search maps the Actor back to its TeamMateInfo; an actor missing from
        // AllHeroList leaves chooseHero null and the method returns.
        for (int i = 0; i < Singleton<PlayerMgr>.Instance.PlayerInfo. AllHeroList.Count; i++)
        {
            if (Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList [i].ActorObj == _actor)
            {
                chooseHero = Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList [i];
                break;
            }
        }

        if (chooseHero == null)
        {
            return;
        }
        Player mainPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainPlayer != null)
        {
            // Choosing the current leader again does nothing. Unlike
            // BaseBattleManager.SetCaptainActor, no switch event, AI control swap or path tracking
            // follows.
            if (mainPlayer.Equals(chooseHero.ActorObj) == false)
            {
                //切换角色
                Singleton<SFXPlay>.Instance.Play(_actor.gameObject, "E_ChangeLeader_1");
                Singleton<PlayerMgr>.Instance.OldLeaderPos = mainPlayer.Position;
                Singleton<PlayerMgr>.Instance.OldLeader = mainPlayer;
                Singleton<PlayerMgr>.Instance.NowLeaderPos = chooseHero.ActorObj.Position;
                Singleton<PlayerMgr>.Instance.PlayerInfo.SetLeaderHero(chooseHero.InstID);
                Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().InputCtr.MainPlayer = chooseHero.ActorObj;
                
                // The outgoing hero's bus goes back to 1.0 and the new leader's bus goes up to
                // 1.3; the second bus is looked up only if the first was found.
                FMOD.Studio.Bus busMain = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/sfx/actor_hero/{0}", mainPlayer.ActorData.Refdata.Id));
                if (null != busMain)
                {
                    busMain.setFaderLevel(1.0f);
                    busMain = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/sfx/actor_hero/{0}", chooseHero.Refdata.Id));
                    if (null != busMain)
                        busMain.setFaderLevel(1.3f);
                }
            }
        }
    }
}
