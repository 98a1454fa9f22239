/*
 * Body states for an actor's state machine, each an AnimatorState that reacts to Enter, per-frame
 * Action and Exit and, through the handler interfaces, to move, skill and animation-event input
 * routed to the current state. NormalState handles ordinary movement, attacks and skills and is
 * the base of MoveState. ShowState runs the entrance and can slide a monster to its post-spawn
 * point. TornadoState and TurretState let a skill keep chasing or turning while it plays, locally
 * in standalone play and through NetHero otherwise. TeamSkillState and UnRealState hide the life
 * bar while active and rebuild it on exit. All of them act on actorCache.
 */
using System;
using System.Collections.Generic;
using fsm;
using UnityEngine;

//普通状态
public class NormalState : AnimatorState, ICatGameInputHandler, ICatMoveHandler, ICatAITracking, INormalAttackHandler,
    ISkillHandler, IRageSkillHandler, ITeamSkillHandler, ISpecialSkillHandler, ISkillInputHandler, IAnimationEventHandler, ISwitchCaptain
{
    public NormalState(EActorBodyState _bodyState, Actor _actor, State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);

        // Ground height is synced to the visual layer only outside dash-type states.
        SyncGroundHeight = true;    //非冲刺等状态需要将角色地面高度同步到表现层
    }

    /// <summary>
    /// Runs each frame while in this state: outside an animator transition on layer 0, animation
    /// speed goes to 1 when idle and to MovementSpeedBounus when moving; in any other case it keeps
    /// its last value.
    /// </summary>
    protected override void Action(State _state)
    {    
       // The animator speed is left alone during transitions so blends are not disturbed.
       if(actorCache.IsIdle && !actorCache.Animator.IsInTransition(0))
       {
            actorCache.AnimatorSpeed = 1.0f;
       }
       else if (actorCache.IsMoving && !actorCache.Animator.IsInTransition(0))
       {
            // E.g. a MovementSpeedBounus of 1.2 plays the move animation 20% faster.
            actorCache.AnimatorSpeed = actorCache.MovementSpeedBounus;
       }
    }

    /// <summary>
    /// Nothing is undone on exit, so an animator speed set by Action carries into the next state
    /// until that state sets its own.
    /// </summary>
    protected override void Exit(State _exit, State _enter)
    {   
    }
    public void OnMoveInput(Vector3 _dir, float _speedFactor)
    {
        if (actorCache != null)
        {
            // A tangled actor can only turn, not move.
            if (!actorCache.UnderControlMgr.HasUnderControl(UnderControl.Tangled))
            {
                // _speedFactor only reaches the move call; turning while tangled ignores it.
                actorCache.ProcessInputMove(_dir, _speedFactor);
            }
            else
            {
                actorCache.FaceDirection(_dir);
            }
        }
    }

    public void OnStopMoveInput()
    {
        if (actorCache != null)
        {
            actorCache.StopMove();
        }
    }

    public void Run(Vector3 _dest)
    {
        // A zero destination means run with no set destination.
        if (_dest != Vector3.zero)
        {
            actorCache.Run(_dest);
        }
        else
        {
            actorCache.Run();
        }
    }

    public bool OnNormalAttackInput()
    {
        // The result is the actor's own answer on whether the attack started.
        return actorCache.DoCommonAttack();
    }

    public bool OnSkillInput(int _index)
    {
        // _index is 1-based; 0 would read index -1.
        int skillID = actorCache.ActorData.Refdata.mobaSkillIds[_index - 1];
        // Input 1 casts mobaSkillIds[0]. The cast goes through the shared MobaSkillManager, and
        // its result is returned unchanged.
        return Singleton<MobaSkillManager>.Instance.CastMobaSkill(skillID);
    }

    public bool OnRageSkillInput(int _index)
    {
        ///控制免疫/眩晕/禁锢  无法施放大招
        if (!actorCache.UnderControlMgr.CanCastSkill)
        {
            return false;
        }

        return actorCache.DoRageSkill(_index);
    }

    public bool OnTeamSkillInput()
    {
        // The input is always reported as handled, whatever CastTeamSkill does.
        NewTeamSkillMgr.Instance.CastTeamSkill();
        return true;
    }

    public bool OnSpecialSkillInput()
    {
        return actorCache.DoCastSpecialSkill();
    }

    public bool TrackingTargetActor(Actor _TargetActor, float _distance)
    {
        return actorCache.TrackingTargetActor(_TargetActor, _distance);
    }

    public bool TrackingTargetPosition(Vector3 _Dest)
    {
        return actorCache.TrackingTargetPosition(_Dest);
    }

    public void OnSkillStart(float _skillId)
    {

    }

    public void OnSkillEvent(HitData _data)
    {
        // Only summon events matter to this state; other hit data is ignored here.
        if(_data.isSummon)
        {
            if(Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            {
                // Summons are created locally only outside online play, and never by summons or
                // spirits, which keeps summons from chaining.
                if(!actorCache.IsSummonActor && !actorCache.isSpirit)
                {
                    // SkillPhaseId / 100 uses integer division, so 1203 gives 12.
                    actorCache.CreateSummon(actorCache.Position, _data.SummonPoses, _data.SummonId, _data.SummonCoefficient, _data.SummonLifeTime, _data.SkillPhaseId / 100);
                }
            }
        }
    }

    public void OnSkillEnd()
    {    
    }

    public void StartRecordingPlay()
    {
    }
    public void EndRecordingPlay()
    {
    }
}

/// <summary>
/// Movement body state that keeps NormalState's input handling but sets the animator speed to
/// MovementSpeedBounus once on Enter instead of every frame. It puts the speed back to 1 on Exit,
/// so the next state starts at normal speed.
/// </summary>
public class MoveState : NormalState
{


    public MoveState(EActorBodyState _bodyState, Actor _actor, State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    { }

    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);
        actorCache.AnimatorSpeed = actorCache.MovementSpeedBounus;
    }

    /// <summary>
    /// Overrides NormalState.Action with nothing, so the per-frame idle and moving speed updates do
    /// not run here and the speed set on Enter holds.
    /// </summary>
    protected override void Action(State _state)
    {
    }

    protected override void Exit(State _exit, State _enter)
    {
        actorCache.AnimatorSpeed = 1.0f;
    }
}

//出场状态
public class ShowState : AnimatorState, ICatGameInputHandler, IAnimationEventHandler
{
    private float playCountTime; //出场位移时长
    /// <summary>
    /// Seconds elapsed in the entrance slide; reset on Enter only for Special shows.
    /// </summary>
    private float curTime = 0f;
    /// <summary>
    /// Spawn data taken from UserData; if a later Enter finds ActorData null, the value from the
    /// earlier Enter is kept.
    /// </summary>
    private UnitData unitData;
    private bool __showComplete = false;

    /// <summary>
    /// Where the slide starts, captured on Enter.
    /// </summary>
    private Vector3 formPos = Vector3.zero;
    public ShowState(EActorBodyState _bodyState, Actor _actor, State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    { }

    /// <summary>
    /// Starts false on each Enter and turns true only when OnSkillEnd runs, so an entrance whose
    /// animation never raises that event stays incomplete.
    /// </summary>
    public bool ShowComplete
    {
        get { return __showComplete; }
    }
    protected override void Enter(State _exit, State _enter)
    {
        __showComplete = false;
        //设置角色出场状态
        actorCache.SetActorState(EActorBodyState.Show, true);

        if (actorCache.ActorData != null)
        {
            // (UnitData) is a hard cast, so UserData of another type throws here.
            this.unitData = (UnitData)actorCache.ActorData.UserData;
        }
        //怪物出场并且位置跳转的情况处理
        if (unitData != null && unitData.ShowType == MonsterShowType.Special)
        {
            playCountTime = actorCache.ActorData.Refdata.ShowAnimationMoveTime;
            curTime = 0;
            formPos = actorCache.transform.position;
            actorCache.transform.LookAt(unitData.PositionAfterBorn);
            // X and Z rotation are cleared after LookAt so the actor stays upright when the target
            // point is at another height.
            actorCache.transform.localEulerAngles = actorCache.transform.localEulerAngles.SetX(0);
            actorCache.transform.localEulerAngles = actorCache.transform.localEulerAngles.SetZ(0);
        }
        // AI stays off for the whole entrance. Exit turns it back on only for actors other than
        // the main hero that have no Cage, and never in AsyncBattle or UGC mode.
        actorCache.EnableAIControl(false);
        actorCache.ShowModel(true);

        actorCache.IsProtecting = false;
    }

    protected override void Action(State _state)
    {

        if (unitData != null && unitData.ShowType == MonsterShowType.Special)
        {
            // The <= test lets one more step run after curTime reaches playCountTime, and because
            // Lerp clamps, that step lands exactly on PositionAfterBorn. E.g. with playCountTime
            // 0.5 and 0.2 s frames, t goes 0.4, 0.8, then 1.2 clamped to 1, and the slide stops.
            if (curTime <= playCountTime)
            {
                curTime += Time.deltaTime;
                // The clamp-free Lerp is safe here because Vector3.Lerp clamps t to 0..1; a zero
                // playCountTime divides by zero.
                actorCache.Position = Vector3.Lerp(formPos, unitData.PositionAfterBorn, curTime / playCountTime);
            }
        }
    }

    protected override void Exit(State _exit, State _enter)
    {
        //出场需求 出场之后再加载 小怪血条
        if (!Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsInBossShow)
        {
            actorCache.InitLifeBar(false);
        }
        //假戏真做不判断下面这些问题
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            return;

        //如果不是主角
        if (actorCache.InstId != Singleton<PlayerMgr>.Instance.GetMainHero().InstId &&actorCache.GetComponent<Cage>()==null)
            actorCache.EnableAIControl(true);
    }

    void MoveTo(float _deltaTimie)
    {
        curTime += Time.deltaTime;
        if (curTime > playCountTime)
        {
            GameTimer.Instance.UpdateCallBack.Del(MoveTo);
            return;
        }

    }

    public void OnSkillStart(float _skillId)
    {

    }

    public void OnSkillEvent(HitData _data)
    {

    }

    /// <summary>
    /// The animation's skill end marks the show complete.
    /// </summary>
    public void OnSkillEnd()
    {
        __showComplete = true;
    }
    public void StartRecordingPlay()
    {
    }
    public void EndRecordingPlay()
    {
    }
}

//超必杀
public class TeamSkillState : AnimatorState
{
    public TeamSkillState(EActorBodyState _bodyState, Actor _actor, State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    { }

    /// <summary>
    /// The life bar is hidden for the whole team skill and rebuilt on Exit with InitLifeBar(false),
    /// the same call ShowState makes after an entrance.
    /// </summary>
    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);
        actorCache.HideLifeBar();
    }

    protected override void Action(State _state)
    {
        base.Action(_state);
    }
    protected override void Exit(State _exit, State _enter)
    {
        base.Exit(_exit, _enter);
        actorCache.InitLifeBar(false);
    }
}

//龙卷风（魔法师普攻）
public class TornadoState : AnimatorState, ICatGameInputHandler,ICatMoveHandler,IAnimationEventHandler
{
    /// <summary>
    /// Set only between the StartRecordingPlay and EndRecordingPlay animation events and cleared on
    /// Enter; it gates both player move input and AI chasing.
    /// </summary>
    bool isSupportMove;
    bool isAiEnable;
    /// <summary>
    /// Chase target, seeded from the actor's target on Enter and swapped for the nearest enemy when
    /// it dies.
    /// </summary>
    Actor m_CurrentTarget;
    /// <summary>
    /// Skill data looked up on Enter from the current skill; it is not set in online play, where
    /// Action returns before using it.
    /// </summary>
    RefSkill m_RefSkill;

    public TornadoState(EActorBodyState _bodyState, Actor _actor, State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {

    }
    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);

        // Online play skips everything here and keeps the target, AI flag and skill data from any
        // earlier Enter. Action and Exit also return early, so AI is neither turned off nor
        // restored.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return;
        }

        CatDebugger.Log("进入龙卷风状态");

        m_RefSkill = RefSkill.GetRefData(actorCache.GetCurrentSkillId());

        // AI state is saved so Exit restores it instead of forcing it on.
        isAiEnable = actorCache.AI.enabled;
        actorCache.EnableAIControl(false);

        isSupportMove = false;
        m_CurrentTarget = actorCache.TargetActor;
    }

    protected override void Action(State _state)
    {
        base.Action(_state);

        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return;
        }

        // Auto-chase only runs for actors that had AI on when entering the state.
        if (isAiEnable && isSupportMove)
        {
            // A dead or missing target is replaced by the nearest enemy within skill range.
            if (m_CurrentTarget == null || m_CurrentTarget.ActorData == null || m_CurrentTarget.ActorData.IsDead())
            {
                // A Distance_f of 50000 gives a search range of 5 units.
                float minDis = m_RefSkill.Distance_f * 0.0001f;                
                BaseBattleManager mgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;
                List<ActorInfo> list = mgr.GetOtherGroupActorList(actorCache.ActorData.GroupID, false);
             
                //找距离最近的
                ActorInfo info = BaseBattleManager.GetActorByMinDistance(list, actorCache.Position, minDis);

                if (info != null)
                {
                    m_CurrentTarget = info.Actor;
                }
            }
            
            if(m_CurrentTarget != null && m_CurrentTarget.ActorData != null && !m_CurrentTarget.ActorData.IsDead())
            {
                // SkillMoveSpeed_f is scaled by 10000, the same scale as Distance_f.
                float skillMoveSpeed = m_RefSkill.SkillMoveSpeed_f * 0.0001f;
                Vector3 dir = m_CurrentTarget.Position - actorCache.Position;
                // Moves SkillMoveSpeed_f * 0.0001 units per second toward the target; e.g. 30000
                // at a 0.02 s frame is 0.06 units.
                Vector3 movePos = actorCache.Position + dir.normalized * skillMoveSpeed * Time.deltaTime;

                actorCache.MoveToDest(movePos, false);
            }            
        }        
    }

    protected override void Exit(State _exit, State _enter)
    {
        base.Exit(_exit, _enter);

        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return;
        }

        actorCache.EnableAIControl(isAiEnable);
    }


    //普攻追踪技能通用方法
    public void OnMoveInput(Vector3 _dir, float _speedFactor)
    {
        if (!isSupportMove)
        {
            return;
        }

        // Skill data is looked up per input rather than read from m_RefSkill, because this handler
        // also runs in online play, where Enter never sets m_RefSkill.
        RefSkill curSkill = RefSkill.GetRefData(actorCache.GetCurrentSkillId());
        // Run speed is used when the skill has no data.
        float skillMoveSpeed = actorCache.RunSpeed;
        if(curSkill!=null)
        {
            skillMoveSpeed = curSkill.SkillMoveSpeed_f / 10000;
        }
          

        // Standalone play moves locally; other modes send the move to NetHero.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            Vector3 movePos = actorCache.Position + _dir.normalized * skillMoveSpeed * Time.deltaTime;
            
            actorCache.MoveToDest(movePos, false);
        }
        else
        {
            NetHero nethero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)actorCache.InstId);
            if (nethero != null)
            {
                nethero.SetSkillMove(_dir, skillMoveSpeed);
            }
        }
    }

    /// <summary>
    /// Unlike OnMoveInput, this ignores isSupportMove and the gameplay type, and tells this actor's
    /// NetHero to stop whenever one exists. Standalone movement needs no stop, since each
    /// OnMoveInput moves only one frame's distance.
    /// </summary>
    public void OnStopMoveInput()
    {
        NetHero nethero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)actorCache.InstId);
        if (nethero != null)
        {
            nethero.StopSkillMove();
        }
    }

    public void Run(Vector3 _dest)
    {
        //追踪中不响应目的地流程
    }



    #region IAnimationEventHandler
    public void OnSkillStart(float _skillId)
    { }
    public void OnSkillEvent(HitData _data)
    { }
    public void OnSkillEnd()
    {}
    public void StartRecordingPlay()
    {
        //专用技能开始施放
        isSupportMove = true;
    }
    public void EndRecordingPlay()
    {
        isSupportMove = false;
    }
    #endregion
}

//炮台状态，（炮手专用开炮技能）
public class TurretState : AnimatorState, ICatGameInputHandler, ICatMoveHandler, ISwitchCaptain
{
    /// <summary>
    /// Set at the end of Enter after the initial facing and cleared on Exit; both AI turning and
    /// player turning do nothing while it is false.
    /// </summary>
    bool isSupportRotate = false;

    public TurretState(EActorBodyState _bodyState, Actor _actor, State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    { }

    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);

        //进入技能后角色保持朝向施放时的目标
        if(actorCache.TargetActor != null && !actorCache.TargetActor.ActorData.IsDead())
        {
            Vector3 toTargetDir = actorCache.TargetActor.Position - actorCache.Position;
            actorCache.FaceDirectionImmediately(toTargetDir);
        }
        
        //可以旋转了
        isSupportRotate = true;
    }

    protected override void Action(State _state)
    {
        base.Action(_state);

        // AI turning runs only in standalone play with AI on; manual turning is in OnMoveInput.
        // E.g. a SkillRotSpeed_f of 5000 gives 5 here but 0.5 there.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone && actorCache.AI.enabled && isSupportRotate)
        {
            if (actorCache.TargetActor != null)
            {
                if (!actorCache.TargetActor.ActorData.IsDead())
                {
                    RefSkill skillData = RefSkill.GetRefData(actorCache.GetCurrentSkillId());
                    // This divides by 1000 while OnMoveInput divides the same field by 10000, so
                    // AI turning is ten times faster than manual turning.
                    float rotateSpeed = skillData.SkillRotSpeed_f / 1000;
                    Vector3 towardDir = actorCache.TargetActor.Position - actorCache.Position;

                    actorCache.FaceDirectionWithSpeed(towardDir, rotateSpeed);
                }
            }
        }
    }

    protected override void Exit(State _enter, State _exit)
    {
        base.Exit(_enter, _exit);

        isSupportRotate = false;
        // The facing rotation is stopped so it does not continue into later states.
        actorCache.StopFactDirectionWithSpeed();
    }

    public void OnMoveInput(Vector3 _dir, float _speedFactor)
    {
        //转动方向 - 玩家控制
        if (!isSupportRotate)
        {
            return;
        }

        RefSkill skillData = RefSkill.GetRefData(actorCache.GetCurrentSkillId());

        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            float rotateSpeed = skillData.SkillRotSpeed_f / 10000f;
            actorCache.FaceDirectionWithSpeed(_dir, rotateSpeed);
        }
        else
        {
            NetHero nethero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)actorCache.InstId);
            if(nethero != null)
            {
                nethero.DoSkillRotateTo(_dir);
            }
        }
    }

    public void OnStopMoveInput()
    {
        if (!isSupportRotate)
        {
            return;
        }

        // Only online play tells NetHero to stop turning; local facing is stopped by Exit through
        // StopFactDirectionWithSpeed.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            NetHero nethero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)actorCache.InstId);
            if (nethero != null)
            {
                nethero.StopSkillRotate();
            }
        }
    }

    public void Run(Vector3 _dest)
    {
        //旋转中不响应目的地流程
    }
}

/// <summary>
/// Body state that, like TeamSkillState, hides the life bar while active and rebuilds it with
/// InitLifeBar(false) when left; animation handling is the base state's.
/// </summary>
public class UnRealState : AnimatorState
{
    public UnRealState(EActorBodyState _bodyState, Actor _actor, State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    { }

    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);
        actorCache.HideLifeBar();
    }

    protected override void Action(State _state)
    {
        base.Action(_state);
    }
    protected override void Exit(State _exit, State _enter)
    {
        base.Exit(_exit, _enter);
        actorCache.InitLifeBar(false);
    }
}
