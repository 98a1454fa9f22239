/*
 * An AI action node that keeps the actor's EnmityList in step with opposing actors inside
 * Act_AlertRange. Actors that have left the range are dropped, and new attackable actors get a
 * distance-based enmity entry. When the current target is missing, dead or invincible, the closest
 * actor in range becomes the target. The node always returns false.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AIAction_UGCMobSearchForenemy : AIActionNode
{
    DungeonStage stage;
    private float sqrAlertRange;
    [SerializeField]
    public float Act_AlertRange = 3.0f;
    List<ActorInfo> actorListwithin = new List<ActorInfo>();

    public AIAction_UGCMobSearchForenemy(string _name, float _alertRange) : base(_name)
    {
        Act_AlertRange = _alertRange;
    }

    public AIAction_UGCMobSearchForenemy(float _alertRange) : this("AIAction_UGCMobSearchForenemy", _alertRange)
    {
    }

    public AIAction_UGCMobSearchForenemy() : this(3.0f)
    {
    }

    protected override bool DoExecuteEnter()
    {
        return true;
    }

    protected override bool DoExecuteActionCompleted()
    {
        return true;
    }

    /// <summary>
    /// Only live, non-invincible actors with a pathfinding component receive new enmity entries.
    /// </summary>
    bool isCanattack(Actor _actor)
    {
        return _actor !=null && !_actor.ActorData.IsDead() && !_actor.IsInvincible() && _actor.PathFindingAI != null;
    }

    protected override bool DoExecuteAction()
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        sqrAlertRange = Act_AlertRange * Act_AlertRange;
        List<ActorInfo> otherList = stage.BattleMgr.GetOtherGroupActorList(this.ActorData.GroupID);
        BaseBattleManager.GetActorListByDistance(otherList, this.ActorData.Position, ref actorListwithin, sqrAlertRange);


        // Keys are copied first because entries are removed from EnmityList while this loop runs.
        var key_list = new List<ActorInfo>(ActorData.EnmityList.Keys);
        // The pruning sits inside a loop over in-range actors, so with nobody in range, stale
        // entries stay in EnmityList.
        for (int i = 0; i < actorListwithin.Count; i++)
        {
            for (int j = 0; j < ActorData.EnmityList.Count; j++)
            {
                if (!actorListwithin.Contains(key_list[j]))
                {
                    ActorData.EnmityList.Remove(key_list[j]);
                }
            }
        }

        //统计范围内actor仇恨，创建一份actorandenmity副本，范围内没有的actor直接清除，有的话就记数
        if (actorListwithin.Count > 0)
        {
            for (int index = 0; index < actorListwithin.Count; index++)
            {
                if(!ActorData.EnmityList.ContainsKey(actorListwithin[index]) && isCanattack(actorListwithin[index].Actor))
                {
                    ActorInfo.RelativelyEnmity tem_RE;
                    tem_RE = new ActorInfo.RelativelyEnmity();
                    // New entries start from CheckDistanceEnmity; existing entries are not touched
                    // and keep their value.
                    tem_RE.Enmity = ActorObj.ActorData.CheckDistanceEnmity(actorListwithin[index]);
                    ActorData.EnmityList.Add(actorListwithin[index], tem_RE);
                }
            }
        }

        // Retargets only when the current target is absent, dead or invincible; a valid target is
        // kept even if others are closer.
        if (ActorObj.TargetActor == null || ActorObj.TargetActor.ActorData.IsDead() || ActorObj.TargetActor.IsInvincible())
        {
            if (actorListwithin.Count > 0)
            {
                ActorInfo closestActor = BaseBattleManager.GetActorByMinDistanceHit(actorListwithin, ActorData.Position, sqrAlertRange);
                ActorObj.TargetActor = closestActor.Actor;
            }
        }

        return false;
    }
}
