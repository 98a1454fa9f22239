/*
 * Shared base for the processors behind the attacked-deal animator states. An AttackedDealState
 * forwards its enter, per-frame action, exit and hurt-presentation calls here, and subclasses
 * override those hooks. A landing hit fills in the per-hit displacement data: knock speeds, their
 * time-based speed curves and the fly direction. The per-frame movers here consume that data:
 * curve-scaled knock-fly and knock-back steps, and a dragged free-fall for deaths that drop off
 * the ground. It also lends a detached CharacterController placeholder, which must be spawned
 * before it is returned.
 */
using UnityEngine;

// Hurt/KnockBack/KnockFly/KnockDown/..AttackedDealState's ProcessorBase class
public class AttackedDealProcessorBase
{
    private Actor actorCache = null;
    /// <summary>
    /// Peak knock-fly speed, scaled each frame by knockFlySpeedCurve; below 0.0001 ProcessKnockFly
    /// does nothing, and DoExit zeroes it.
    /// </summary>
    protected float knockFlyVelocity = 0f;
    
    protected float knockJuggleFlyVelocity = 0f;
    protected float knockBackVelocity = 0f;
    
    /// <summary>
    /// Each curve maps a time or progress fraction to a speed factor through Step; a processor
    /// assigns data from the actor and calls Start when a hit lands.
    /// </summary>
    protected exTimebasedCurve knockBackSpeedCurve = new exTimebasedCurve();
    protected exTimebasedCurve knockFlySpeedCurve = new exTimebasedCurve();
    protected exTimebasedCurve knockDownSpeedCurve = new exTimebasedCurve();

    protected Vector3 konckFlyDir = Vector3.zero;
    Vector3 lastKnockDeadDropSpeed = Vector3.zero;
    
    /// <summary>
    /// True when the parent state machine reports AtkDealState as active, which lets a hit tell a
    /// fresh entry apart from a re-hit during the same state.
    /// </summary>
    protected bool IsActiveState { get { return AtkDealState.parent.IsActiveState(AtkDealState, true); } }
    
    /// <summary>
    /// Copied into the owning AttackedDealState on Enter; DoEnter resets it to true and processors
    /// that leave the ground set it false afterward.
    /// </summary>
    bool syncGroundHeight = true;
    public bool SyncGroundHeight
    {
        get
        {
            return syncGroundHeight;
        }
        protected set
        {
            syncGroundHeight = value;
        }
    }

	public ActorAttackedDeal ActorAttackedDeal { get; set; }

    public Actor ActorCache
    {
        get
        {
            return actorCache;
        }

        set
        {
            actorCache = value;
        }
    }

    public AttackedDealState AtkDealState { get; set; }
    
    public virtual void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        SyncGroundHeight = true;
    }

    public virtual void DoAction(AnimatorState _state)
    {

    }

    public virtual void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        knockFlyVelocity = 0;
        knockJuggleFlyVelocity = 0;
        knockBackVelocity = 0;
    }

    public virtual void DoHurtPresentation(AttackInfo _attackInfo)
    {

    }

    protected bool IsGround()
    {
        return actorCache.IsGround();
    }

    /// <summary>
    /// Moves the actor one frame along konckFlyDir at knockFlyVelocity times the curve factor at
    /// the clip's normalized time, stopping once the clip ends or when no speed or curve is set;
    /// speed 10, factor 0.5 and a 0.02 s frame move it 0.1 units.
    /// </summary>
    protected void ProcessKnockFly()
    {
        if(knockFlyVelocity < 0.0001f)
        {
            return;
        }
        if(ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime >= 1.0f)
        {
            return;
        }
        if (knockFlySpeedCurve.data == null)
        {
            return;
        }
        float curNormalizedTime = Mathf.Clamp01(ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime); //区间[0, 1]
        float speedFactor = knockFlySpeedCurve.Step(curNormalizedTime);
        float vel = knockFlyVelocity * speedFactor;
        float deltaMoveDistanceForFrame = vel * Time.deltaTime;
        Vector3 des = ActorCache.Position + konckFlyDir.normalized * deltaMoveDistanceForFrame;

        //经过包裹，如果在击飞状态判到actor死亡，这里的判定和服务器会不一致，会导致回溯的问题
        if (!ActorCache.ActorData.IsDead())
        {
            ActorCache.MoveToDest(des, false);
        }
        else
        {
            actorCache.transform.position = des;
        }
    }

    /// <summary>
    /// Speed comes from KnockDeadFlySpeed without dividing by mass, and the direction runs
    /// horizontally from the caster, or from hitPos when there is no caster, toward this actor,
    /// which then faces back at it.
    /// </summary>
    protected void DeadFly(AttackInfo _attackInfo)
    {
        knockFlyVelocity = _attackInfo.hitData.KnockDeadFlySpeed;
        Vector3 attackPos = ActorCache.Position;
        Vector3 attackerPos = _attackInfo.casterActor != null ? _attackInfo.casterActor.Position : _attackInfo.hitPos;
        konckFlyDir = new Vector3(attackPos.x - attackerPos.x, 0, attackPos.z - attackerPos.z).normalized;
        ActorCache.FaceDirectionImmediately(-konckFlyDir);

        // The predicted end point is position plus direction times speed times KonckDeadFlyTime;
        // inside the stage's free-fall area the actor switches to free-fall with its carried
        // velocity zeroed so it is seeded again, otherwise the curve-driven knock-fly is set up.
        Vector3 EndPos = ActorCache.Position + konckFlyDir * knockFlyVelocity * ActorCache.KonckDeadFlyTime;
        DungeonStage ds = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (ds.FreeFallInfo!=null && ds.FreeFallInfo.IsInFreeFallArea(EndPos))
        {
            lastKnockDeadDropSpeed = Vector3.zero;
            ActorCache.EnableFreeFallFromGround(true);
        }
        else
        {
            ActorCache.DisableFreeFallFromGround();
            if (ActorCache.KnockFlySpeedCurve != null)
            {
                knockFlySpeedCurve.data = ActorCache.KnockFlySpeedCurve;
                knockFlySpeedCurve.Start(true, 1f);
            }
        }
    }

    /// <summary>
    /// Boss actors never move here; grounded deaths reuse ProcessKnockFly, while free-falling ones
    /// integrate a velocity under a downward pull and per-axis quadratic drag.
    /// </summary>
    protected void ProcessKnockDeadFly()
    {
        if (ActorCache.ActorType == EActorType.Boss)
        {
            return;
        }
        if (!ActorCache.IsFreeFallFromGround)
        {
            ProcessKnockFly();
            return;
        }

        // Seeded once from the fly direction times speed plus KonckDeadFlyBaseSpeed, all scaled by
        // KonckFlyStrength.
        if (lastKnockDeadDropSpeed == Vector3.zero)
        {
            lastKnockDeadDropSpeed = konckFlyDir * knockFlyVelocity + ActorCache.KonckDeadFlyBaseSpeed;
            lastKnockDeadDropSpeed = lastKnockDeadDropSpeed * ActorCache.KonckFlyStrength;
        }
        float dT = Time.deltaTime;
        // MassFator_f is stored scaled by 10000, so 10000 gives mass 1 and 20000 halves the drag.
        float heroMass = (float)ActorCache.ActorData.Refdata.MassFator_f / 10000;
        Vector3 k = lastKnockDeadDropSpeed - new Vector3(0, ActorCache.KnockDeadDropStrength, 0) * dT;
        // Signed squares keep each drag term opposite its component: for k.x of -3 the term is -9,
        // and subtracting it times factor over mass times dT moves k.x toward zero.
        float k2x = k.x * k.x * (k.x > 0 ? +1 : -1); float k2y = k.y * k.y * (k.y > 0 ? +1 : -1); float k2z = k.z * k.z * (k.z > 0 ? +1 : -1);
        k = k - new Vector3(k2x, k2y, k2z) * ActorCache.KnockDeadDropFactor / heroMass * dT;
        ActorCache.Position += k * dT;
        if (ActorCache.Position.y < -50)
        {
            ActorCache.DisableFreeFallFromGround();
            lastKnockDeadDropSpeed = Vector3.zero;
        }
        lastKnockDeadDropSpeed = k;
    }

    /// <summary>
    /// Moves the actor one frame along _knockBackDir, scaled by the curve at _duration /
    /// _knockBackDuration; nothing happens while idle, with no speed or duration, on a NaN factor,
    /// or when IsActorCanMove rejects the destination.
    /// </summary>
    protected void ProcessKnockBack(float _duration, float _knockBackDuration, Vector3 _knockBackDir)
    {
        // 如果在击退过程中角色被打断进入待机状态,之前挂在角色身上的速度应当清除,否则可能会导致指挥官无法进行任何复杂操作(如角色转向).目前采用在击退表现重置的时候清除速度的方法.此外,角色死亡状态也无法更改方向、进行操作. 09.7
        if (actorCache.IsIdle)
        {
            return;
        }
        if (knockBackVelocity < 0.0001f || _knockBackDuration < 0.0001f)
        {
            return;
        }
        float speedFactor = 1.0f;
        speedFactor = knockBackSpeedCurve.Step(_duration / _knockBackDuration);
        if (float.IsNaN(speedFactor))
        {
            CatDebugger.LogError("击退速度系数未定义！");
            return;
        }
        // Clamping keeps the factor in [0, 1], so a step never exceeds knockBackVelocity.
        speedFactor = Mathf.Clamp01(speedFactor);
        float vel = knockBackVelocity * speedFactor;
        if (vel < 0.0001f || float.IsNaN(vel))
        {
            return;
        }
        Vector3 mov = _knockBackDir.normalized * vel * Time.deltaTime;
        Vector3 des = ActorCache.Position + mov;
        if(!ActorCache.IsActorCanMove(des))
        {
            return;
        }
        mov.y = 0;
        // The CharacterController moves the actor only offline, for a living actor with an enabled
        // controller; otherwise the position is written directly.
        if (ActorCache.Controller != null
            && actorCache.Controller.enabled
            && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online
            && !ActorCache.ActorData.IsDead()
            )
        {
            ActorCache.Controller.Move(mov);
        }
        else
        {
            ActorCache.Position = des;
        }
    }

    /// <summary>
    /// Creates the placeholder on first use and stores it on AttackedDeal.placeholderGO so later
    /// calls reuse it; every call detaches it from its parent.
    /// </summary>
    protected CharacterController SpawnPlaceHolder()
    {
        CharacterController placeholder = null;
        GameObject goPlacehold = null;
        if (ActorCache.AttackedDeal.placeholderGO == null)
        {
            goPlacehold = new GameObject();
            ActorCache.AttackedDeal.placeholderGO = goPlacehold;
            goPlacehold.name = actorCache.name + "_Placeholder";
            goPlacehold.layer = actorCache.ActorLayer;
            placeholder = UGUITool.AddMissingComponent<CharacterController>(goPlacehold);
            // Height 2 with center (0, 1, 0) puts the capsule's base at the object's origin, so
            // placing it at ground height stands it on the ground.
            placeholder.height = 2;
            placeholder.radius = ActorCache.GetRadius();
            placeholder.center = new Vector3(0, 1, 0);
        }
        else
        {
            goPlacehold = ActorCache.AttackedDeal.placeholderGO;
            placeholder = goPlacehold.GetComponent<CharacterController>();
        }
        placeholder.transform.SetParent(null);

        return placeholder;
    }

    /// <summary>
    /// placeholderGO must already exist, so SpawnPlaceHolder has to have run first.
    /// </summary>
    protected void ReturnPlaceHolder()
    {
        ActorCache.AttackedDeal.placeholderGO.transform.SetParent(ActorCache.transform);
        ActorCache.AttackedDeal.placeholderGO.SetActive(false);
    }
}
