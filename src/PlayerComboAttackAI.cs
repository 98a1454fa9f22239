/*
 * Player AI that every 0.2 s picks the nearest enemy within alert range and either moves toward it
 * or attacks it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerComboAttackAI : PlayerAI
{
    protected override void OnInit()
    {
        base.OnInit();
        TrrigerInterval = 0.2f;
    }

    protected override void OnAITrriger(float deltaTime)
    {
        base.OnAITrriger(deltaTime);
        if (ActorData == null || ActorData.IsDead())
            return;

        // The search and the check below compare squared distances, so the range is squared once
        // here.
        float dis = PlayerObj.AlertRange * PlayerObj.AlertRange;
        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> targets = stage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID, false);
        ActorInfo target = BaseBattleManager.GetActorByMinDistance(targets, ActorData.Position, dis);
        if(target == null)
        {
            return;
        }
            
        if(target.GetSqrDistance(ActorData.Position) >= PlayerObj.AlertRange * PlayerObj.AlertRange)
        {
            // Moves until the player is within alert range of the target's transform.
            ActorData.PushAct(ActionCmd.MoveTo(target.Actor.transform, PlayerObj.AlertRange));
        }
        else
        {
            ActorData.PushAct(ActionCmd.Attack(target.Actor));
        }
    }
}
