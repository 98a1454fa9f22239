/*
 * Base actor for monsters. It adds the path-finding, hit-handling, effect, animator state machine,
 * controlled AI and MobActCtrl components, and turns on path finding for every gameplay type
 * except online. Movement then goes to the path-finding object while UsePathFinding is set, and to
 * the base actor otherwise.
 */
using UnityEngine;

public class Mob : Actor
{
    override protected void AddComponects()
    {
        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);
        attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(transform);
        SFXEventHelperCache = UGUITool.AddMissingComponent<SFXEventHelper>(transform);
        animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
        UGUITool.AddMissingComponent<ControledActorAI>(transform);
        UGUITool.AddMissingComponent<MobActCtrl>(transform);
    }
    override protected void OnInit()
    {
        base.OnInit();
    }
    override protected void OnStart()
    {
        base.OnStart();
        // 用寻路跑的，单机不需要
        if ( Singleton<DungeonMgr>.Instance.CurrentGameplayType!=GameplayType.Online )
            UsePathFinding = true;
    }

    /// <summary>
    /// Always returns false, reporting that no target was chosen, so monsters skip the breakable
    /// and enemy target search that Player adds.
    /// </summary>
    public override bool RefreshTargetActor(float _sqrDist)
    {
        // 怪物不需要优先判断
        return false;
    }
    public override void ProcessMove()
    {
        if (UsePathFinding == true)
        {
            PathFindingAI.ProcessMove();
        }
        else
        {
            base.ProcessMove();
        }
    }

    public override bool IsActorCanMove(Vector3 _dstPos)
    {
        return base.IsActorCanMove(_dstPos);
    }

    void OnDrawGizmos()
    {
    }
}
