/*
 * The hero actor steered by player input. It adds the components a hero needs and refuses
 * path-finding moves into another actor while standing still. It picks attack targets by
 * preferring breakables within reach and inside PriorTargetAngle, and otherwise the enemy chosen
 * by GetShooterAtkTarget. On input movement it repeats that choice along the input direction, then
 * copies its position into the path-finding object. It also sets the combo input window on attack
 * and hit, stops weapon trails when it leaves attacking, and restarts combo states when an attack
 * lands during a transition into run.
 */
using UnityEngine;

public class Player : Actor
{
    private TrailEventController trailEventController;
    /// <summary>
    /// Half-width in degrees of the cone in front of the hero where a breakable is preferred.
    /// Angles are compared as absolute values, so 60 covers 120 degrees in all.
    /// </summary>
    public float PriorTargetAngle = 60;
    public static int WalkState = BaseActionObj.RunState + 10;
    override protected void OnStart()
    {
        base.OnStart();
        // May stay null, which AnimationStateChange checks before stopping a trail.
        trailEventController = GetComponent<TrailEventController>();
    }

    override protected void AddComponects()
    {
        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);
        attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(transform);
        SFXEventHelperCache = UGUITool.AddMissingComponent<SFXEventHelper>(transform);
        animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
        UGUITool.AddMissingComponent<ControledActorAI>(transform);
        UGUITool.AddMissingComponent<PlayerActionCtrl>(transform);
        UGUITool.AddMissingComponent<ComboTrail>(transform);
    }
    override protected void OnInit()
    {
        base.OnInit();
        ActorType = EActorType.Player;
    }

    override protected void OnUpdate()
    {
        base.OnUpdate();
    }

    override protected void AnimationStateChange(int _layer, AnimatorStateInfo _oldStateInfo, AnimatorStateInfo _newStateInfo)
    {
        //离开攻击状态关闭特效
        if (!IsAttacking && trailEventController != null && trailEventController.IsTrailActive())
        {
            trailEventController.Stop();
        }
        base.AnimationStateChange(_layer, _oldStateInfo, _newStateInfo);
    }

    /// <summary>
    /// With path finding on, a move whose end point collides with another actor within 0.5 is
    /// refused only while the base layer is in RunStop_1 or RunIdle. In every other case the base
    /// move goes ahead.
    /// </summary>
    override protected bool DoMove(Vector3 _motion, bool _force = false)
    {
        //把角色闯到到更前面的距离也算上，为了防止英雄的碰撞盒过大，而无法前进(15-10-10 主要用于就距离怪物很近的不能打到的情况 phase26 01有处演示比如：1-2第二阶段，队长贴着怪物后面)。 
        if (UsePathFinding && PathFindingAI != null)
        {
            Vector3 nextPosTest = Position + _motion;
            Actor _blockAI = PathFindingAI.CollideWithOther(nextPosTest, 0.5f);
            if ( _blockAI != null )
            {
                AnimatorStateInfo stateInfo = AnimatorStateInfo_BaseLayer;
                if (stateInfo.IsName("RunStop_1") || AnimatorStateInfo_BaseLayer.IsName("RunIdle"))
                {
                    // 不动 因为角色和敌人的pathfindingAI相交了
                    return false;
                }
            }
        }
        return base.DoMove(_motion, _force);
    }

    public override bool IsActorCanMove(Vector3 _dstPos)
    {
        bool isActorCanMove = true;
        isActorCanMove = base.IsActorCanMove(_dstPos);

        return isActorCanMove;
    }

    override public void OnHit(HitData _hitData)
    {
        base.OnHit(_hitData);

        // 动作检查开关设置成动作后开始KeyUp检测
        comboInput = ComboInputState.HitPost;
    }

    override public void OnAttackAction(int _skillId)
    {
        StopFaceDirection();
        base.OnAttackAction(_skillId);

        // 动作检查开关设置成动作前开始KeyDown检测
        comboInput = ComboInputState.HitBefore;
    }

    /// <summary>
    /// A target found by the base check wins first. Otherwise breakables are scanned in list order.
    /// The first one within AlertRanges[0]*0.0001 plus the hero's radius, and less than
    /// PriorTargetAngle off the facing direction, is chosen and clears TargetActor. For example,
    /// AlertRanges[0] of 30000 with a radius of 0.5 gives a reach of 3.5. Failing that, the enemy
    /// from GetShooterAtkTarget over 360 degrees is set, possibly null. True is returned in every
    /// case.
    /// </summary>
    public override bool RefreshTargetActor(float _sqrDist)
    {
        if (base.RefreshTargetActor(_sqrDist))
        {
            return true;
        }

        DungeonStage dunStage = (Singleton<StageMgr>.Instance.Stage as DungeonStage);
        TargetBreakable = null;
        for (int i = 0; i < dunStage.breakableList.Count; i++)
        {
            
            Transform breakTransform = dunStage.breakableList[i].transform;
            float _tempDist = Vector3.Distance(breakTransform.position, Position);
            if (_tempDist > ActorData.Refdata.AlertRanges[0] * 0.0001f + GetRadius())
            {
                continue;
            }
            float angle = VectorUtil.GetVectorAngleXZ(Direction, (breakTransform.position - Position));
            angle = Mathf.Abs(angle);
            if (angle < PriorTargetAngle)
            {
                TargetActor = null;
                TargetBreakable = dunStage.breakableList[i];
                return true;
            }
        }
        if (TargetBreakable == null)
        {
            System.Collections.Generic.List<ActorInfo> _otherActorList = dunStage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID);
            TargetActor = BaseBattleManager.GetShooterAtkTarget(_otherActorList, Position, Direction, AlertRanges, 360f);
        }
        return true;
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

    /// <summary>
    /// Outside guild dungeons, it may refuse input while an attack is unfinished and the actor
    /// cannot move. On a leader change it turns off this actor's path finding, and it picks targets
    /// as RefreshTargetActor does, but measures the breakable angle against the input direction.
    /// </summary>
    public override void ProcessInputMove(Vector3 _direction, float _speedFactor)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Guild)
        {
            if (IsAttackComplete == false && CheckCanMove() == false)
            {
                return;
            }

            if (Singleton<PlayerMgr>.Instance.IsChangeLeader)
            {
                //toggle Leader
                ActorData.Actor.UsePathFinding = false;
                Singleton<PlayerMgr>.Instance.IsChangeLeader = false;
            }

            DungeonStage dunStage = (Singleton<StageMgr>.Instance.Stage as DungeonStage);
            //处理自动吸附拉预判

            System.Collections.Generic.List<ActorInfo> _otherActorList = dunStage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID);
            // The enemy candidate is found first but applied last. A found enemy therefore
            // replaces TargetActor even after a breakable cleared it, leaving both targets set.
            Actor tempTargetActor = BaseBattleManager.GetShooterAtkTarget(_otherActorList, Position, Direction, AlertRanges, 360f);

            TargetBreakable = null;
            for (int i = 0; i < dunStage.breakableList.Count; i++)
            {
                Transform breakTransform = dunStage.breakableList[i].transform;
                float _tempDist = Vector3.Distance(breakTransform.position, Position);
                if (_tempDist > ActorData.Refdata.AlertRanges[0] * 0.0001f + GetRadius())
                {
                    continue;
                }
                float angle = VectorUtil.GetVectorAngleXZ(_direction, (breakTransform.position - Position));
                angle = Mathf.Abs(angle);
                if (angle < PriorTargetAngle)
                {
                    TargetActor = null;
                    TargetBreakable = dunStage.breakableList[i];
                    break;
                }
            }

            if (tempTargetActor != null)
            {
                TargetActor = tempTargetActor;
            }
        }
        //预判吸附处理
        DestDir = _direction;
        base.ProcessInputMove(_direction, _speedFactor);

        // Copies the new x and z into the path-finding object so that it stays in step with the
        // input-driven move.
        if (PathFindingAI != null)
        {
            PathFindingAI._pos._x = Position.x;
            PathFindingAI._pos._z = Position.z;
        }
    }
    public override void OnReborn()
    {
        base.OnReborn();
    }

    /// <summary>
    /// When an attack is issued while comboing and layer 0 is mid-transition from any state to run,
    /// the combo state for action 1002, 1003 or 1004 is played from its start, replacing that
    /// transition. Other action ids keep the base result unchanged.
    /// </summary>
    public override bool Attack(int _skillId)
    {
        bool isAtk = base.Attack(_skillId);
        int actionId = GetSkillActionId(_skillId);
        if (IsComboing && animator.IsInTransition(0))
        {
            
            if (animator.GetAnimatorTransitionInfo(0).nameHash == baseLayer_AnyStateToRun_Hash)
            {
                switch (actionId)
                {
                    case 1002:
                        animator.Play(Combo_1002_Hash, 0, 0f);
                        break;
                    case 1003:
                        animator.Play(Combo_1003_Hash, 0, 0f);
                        break;
                    case 1004:
                        animator.Play(Combo_1004_Hash, 0, 0f);
                        break;
                }
            }
        }
        return isAtk;
    }

    void OnDrawGizmos()
    {
    }
}
