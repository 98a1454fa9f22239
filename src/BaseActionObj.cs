/*
 * Drives a character's movement, facing and animation state through a Unity Animator and a
 * CharacterController. Callers request actions by writing an integer into the animator's
 * base-layer action parameter through Stand, Run and Play. OnAnimatorMove watches the base layer,
 * raises end and begin callbacks when the state name changes and, in states tagged Move, moves the
 * character toward DestPos or along DestDir. Each move is checked against the path finder's
 * polygons before it is applied. Each frame, OnUpdate eases speed down after a stop and turns the
 * body toward DestDir, while LateUpdate re-reads the ground height by raycast; many of these
 * operations are also forwarded to the actor's body splits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class BaseActionObj : BaseGameObject, ICoroutineDisposable
{
    public struct RotationSkill
    {
        public Vector3 direction;
        public float speed;
        public DateTime lastRotTime;
    }
    public const string AnimationStateTag_Move = "Move";
    public const int BaseLayerIndex = 0;
    /// <summary>
    /// Base-layer state seen on the previous OnAnimatorMove; comparing its name hash with the
    /// current one is how state changes are detected.
    /// </summary>
    protected AnimatorStateInfo lastStateInfo;
    public Action<int> OnAnimationState;
    protected float groundHeight;
    /// <summary>
    /// True only when the last ground raycast hit something; after a miss, groundHeight keeps its
    /// previous value.
    /// </summary>
    private bool groundHeightValidate;
    protected Animator animator;
    protected Actor actor;
    protected BaseActionController actionController;
    protected float moveSpeed;
    [NonSerialized]
    public bool DeadGroundHeight;
    [NonSerialized]
    public bool IsOnSky;
    [NonSerialized]
    public bool IsFreeFallFromGround;
    /// <summary>
    /// Position recorded at the last ground snap; the raycast is skipped while the transform still
    /// sits exactly there.
    /// </summary>
    private Vector3 lastPosition;
    /// <summary>
    /// Target speed that partial input eases toward; StopMove resets it to 0.
    /// </summary>
    private float expectMoveSpeed;
    /// <summary>
    /// Set by StopMove while the character is moving; UpdateSpeedCut then eases speed down and
    /// clears it.
    /// </summary>
    protected bool speedCut;
    /// <summary>
    /// True while UpdateRotate still has to turn the body toward DestDir.
    /// </summary>
    private bool actorRotating;
    /// <summary>
    /// Turn rate that UpdateRotate multiplies by frame time to get its lerp factor; a value of 0 is
    /// treated as 15 there.
    /// </summary>
    private float rotateSpeed;
    private Vector3 __current_velocity;
    public ActionCallBack<int, AnimatorStateInfo, AnimatorStateInfo> OnAnimationStateChange = new ActionCallBack<int, AnimatorStateInfo, AnimatorStateInfo>();
    public ActionCallBack<int, AnimatorStateInfo> OnAnimationTransitionBegin = new ActionCallBack<int, AnimatorStateInfo>();
    public ActionCallBack<int, AnimatorStateInfo> OnAnimationBegin = new ActionCallBack<int, AnimatorStateInfo>();
    public ActionCallBack<int, AnimatorStateInfo> OnAnimationEnd = new ActionCallBack<int, AnimatorStateInfo>();
    private Vector3 destDir = Vector3.zero;
    protected float runSpeed = 7f;
    protected float walkSpeed = 2.8f;
    protected float flySpeed = 30f;
    protected float chargeDuration = 0.2f;
    [NonSerialized]
    public int currentAction = -1;
    [NonSerialized]
    public float MoveMinSpeed = 0.1f;
    [NonSerialized]
    public float WalkMaxSpeedFactor = 0.4f;
    [NonSerialized]
    public float ImmediatelyToRunSpeedFactor = 0.9f;
    [NonSerialized]
    public float MoveAcceleratedVelocity = 30f;
    /// <summary>
    /// Index of the path-finder node whose polygon last contained a tested point, or -1 when none
    /// did; InPolygon tests this node before running a full lookup.
    /// </summary>
    private int lastPolygonIndex = -1;
    protected List<ActionCmd> presetActionCmdList = new List<ActionCmd>();
    public static int IdleState = 0;
    public static int RunState = IdleState + 1;
    private static string idleStateName = "Idle_0";
    private static string run2StopStateName = "RunStop_1";
    private static string run1State = "Run_1";
    private static string runState = "Run";
    private static string batteryStateName = "Base Layer.RageSkill.Skill_1_M";
    /// <summary>
    /// Integer animator parameter that carries the requested base-layer action; IdleState (0) and
    /// RunState (1) are its first values.
    /// </summary>
    protected static int nextActionParamterHash_BaseLayer = Animator.StringToHash("BaseLayerAction");
    public static int idleStateHash = Animator.StringToHash("Base Layer.Idle_0");
    public static int showStateHash = Animator.StringToHash("Base Layer.Show_5");
    protected static int baseLayer_IdleToRun_Hash = Animator.StringToHash("Base Layer.Idle_0 -> Base Layer.Run_1");
    protected static int baseLayer_RunToIdle_Hash = Animator.StringToHash("Base Layer.Run_1 -> Base Layer.Idle_0");
    protected static int baseLayer_AnyStateToRun_Hash = Animator.StringToHash("AnyState -> Move.Run");
    protected static int Combo_1002_Hash = Animator.StringToHash("Combo.Combo_1002");
    protected static int Combo_1003_Hash = Animator.StringToHash("Combo.Combo_1003");
    protected static int Combo_1004_Hash = Animator.StringToHash("Combo.Combo_1004");
    private static string norlizeSpeedName = "NormalizeSpeed";
    private static string knockJuggleTag = "KnockJuggle";
    private static string knockFlyTag = "knockFly";
    private static string BlackHoleTag = "BlackHole";
    private static string moveTag = "Move";
    public string Idle_StateName
    {
        get
        {
            return idleStateName;
        }
    }
    public string Run2Stop_StateName
    {
        get
        {
            return run2StopStateName;
        }
    }
    public string Run_StateName
    {
        get
        {
            // Mob characters use the Run_1 state and every other type uses Run.
            return (!(this is Mob)) ? runState : run1State;
        }
    }
    public string Battery_StateName
    {
        get
        {
            return batteryStateName;
        }
    }
    public bool IsTrrigerAnimationEnd
    {
        get;
        set;
    }
    public float GroundHeight
    {
        get
        {
            return groundHeight;
        }
    }
    public bool GroundHeightValidate
    {
        get
        {
            return groundHeightValidate;
        }
    }
    public Animator Animator
    {
        get
        {
            return animator;
        }
    }
    public AnimatorStateInfo AnimatorStateInfo_BaseLayer
    {
        get
        {
            return animator.GetCurrentAnimatorStateInfo(0);
        }
    }
    public AnimatorTransitionInfo AnimatorTransitionInfo_BaseLayer
    {
        get
        {
            return animator.GetAnimatorTransitionInfo(0);
        }
    }
    /// <summary>
    /// Returns the last requested action, which can differ from the state actually playing until
    /// the animator has transitioned.
    /// </summary>
    public int NextBaseLayerAction
    {
        get
        {
            return animator.GetInteger(nextActionParamterHash_BaseLayer);
        }
        set
        {
            animator.SetInteger(nextActionParamterHash_BaseLayer, value);
        }
    }
    public float GetActionNormalizeTime(int _actionId)
    {
        // Returns 0 unless the id is the one currently requested; the time then comes from the
        // current base-layer state, which during a transition can still be the previous state.
        if (NextBaseLayerAction == _actionId)
        {
            return AnimatorStateInfo_BaseLayer.normalizedTime;
        }
        return 0f;
    }
    public float GetActionLengthTime(int _actionId)
    {
        if (NextBaseLayerAction == _actionId)
        {
            return AnimatorStateInfo_BaseLayer.length;
        }
        return 0f;
    }
    public float GetCurActionNormalizeTime()
    {
        return GetActionNormalizeTime(NextBaseLayerAction);
    }
    public BaseActionController ActionController
    {
        get
        {
            return actionController;
        }
    }
    public float NormalizeSpeed
    {
        get
        {
            return Animator.GetFloat(norlizeSpeedName);
        }
        set
        {
            Animator.SetFloat(norlizeSpeedName, value);
        }
    }
    public Vector3 DestDir
    {
        get
        {
            return destDir;
        }
        set
        {
            // Stored normalized; if the character already faces exactly this way, no rotation
            // is needed.
            Vector3 normalized = value.normalized;
            destDir = normalized;
            if (base.transform.forward == normalized)
            {
                actorRotating = false;
                return;
            }
            actorRotating = true;
        }
    }
    public Vector3 DestPos
    {
        get;
        set;
    }
    public bool IsSetDesternation
    {
        get;
        set;
    }
    /// <summary>
    /// In online play the speed is pinned to RunSpeed in both directions: reads return it and
    /// writes are replaced by it, so moveSpeed only really changes offline.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                return RunSpeed;
            }
            return moveSpeed;
        }
        set
        {
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                value = RunSpeed;
            }
            moveSpeed = value;
        }
    }
    public float RunSpeed
    {
        get
        {
            return runSpeed;
        }
    }
    public float WalkSpeed
    {
        get
        {
            return walkSpeed;
        }
    }
    public float FlySpeed
    {
        get
        {
            return flySpeed;
        }
    }
    public float ChargeDuration
    {
        get
        {
            return chargeDuration;
        }
    }
    /// <summary>
    /// Subclasses return true to have RefreshGroundHeight snap the transform onto the ground.
    /// </summary>
    protected virtual bool SyncGroundHeight
    {
        get
        {
            return false;
        }
    }
    public bool IsKnockJuggle
    {
        get
        {
            return AnimatorStateInfo_BaseLayer.IsTag(knockJuggleTag);
        }
    }
    public bool IsKnockFly
    {
        get
        {
            return AnimatorStateInfo_BaseLayer.IsTag(knockFlyTag);
        }
    }
    public bool IsBlackHole
    {
        get
        {
            return AnimatorStateInfo_BaseLayer.IsTag(BlackHoleTag);
        }
    }
    public virtual bool IsGround()
    {
        return true;
    }
    public void RefreshGroundHeight()
    {
        // The ray starts 50 units above the character and reaches 120 units down, so it finds
        // ground from 50 above to 70 below; for example, at y 3 it covers y 53 down to y -67.
        if (lastPosition != base.transform.position)
        {
            Ray ray = new Ray(base.transform.position + new Vector3(0f, 50f, 0f), Vector3.down);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, 120f, Layer.GroundMask))
            {
                groundHeight = hitInfo.point.y;
                groundHeightValidate = true;
            }
            else
            {
                groundHeightValidate = false;
            }
        }
        // Snapping needs the subclass opt-in, DeadGroundHeight to be false and a valid hit.
        // lastPosition is only updated in the snap branch, so when snapping is off the ray is cast
        // on every call.
        if (!SyncGroundHeight)
        {
            return;
        }
        if (DeadGroundHeight)
        {
            return;
        }
        if (groundHeightValidate)
        {
            // Only y changes; x and z are kept.
            lastPosition = base.transform.position;
            float y = groundHeight;
            base.transform.position = new Vector3(base.transform.position.x, y, base.transform.position.z);
        }
    }
    protected virtual void InitAnimatorConroller()
    {
    }
    protected override void OnInit()
    {
        base.OnInit();
        // Components are fetched before InitAnimatorConroller so that overrides can use the
        // animator. A missing action controller is only logged, and later calls check it for null.
        animator = base.GetComponent<Animator>();
        myController = base.GetComponent<CharacterController>();
        actor = base.GetComponent<Actor>();
        actionController = base.GetComponent<BaseActionController>();
        if (actionController == null)
        {
            CatDebugger.LogError("Actor has not Action Controller Component!!");
        }
        InitAnimatorConroller();
        IsDestoryed = false;
        if (actor != null && actor.ActorData != null)
        {
            // The turn rate comes from the actor's reference data when it is present; otherwise it
            // stays 0 and UpdateRotate falls back to 15.
            rotateSpeed = actor.ActorData.Refdata.RotateSpeed_f;
        }
    }
    protected override void OnStart()
    {
        base.OnStart();
        // The facing target starts as world forward and the destination as the current position,
        // so no movement target is pending; OnEnable is then called to take a first ground
        // reading.
        DestDir = Vector3.forward;
        DestPos = base.transform.position;
        OnEnable();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        RefreshGroundHeight();
    }
    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Speed easing runs before rotation each frame, and each step does nothing unless its flag
        // is set.
        UpdateSpeedCut();
        UpdateRotate();
    }
    protected override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
    }
    protected override void LateUpdate()
    {
        base.LateUpdate();
        // Ground tracking stops once the actor's data is missing or reports death.
        if (actor == null || actor.ActorData == null || actor.ActorData.IsDead())
        {
            return;
        }
        RefreshGroundHeight();
    }
    protected virtual void AnimationStateChange(int _layer, AnimatorStateInfo _oldStateInfo, AnimatorStateInfo _newStateInfo)
    {
        if (OnAnimationStateChange.Count > 0)
        {
            OnAnimationStateChange.Call(_layer, _oldStateInfo, _newStateInfo);
        }
    }
    [Obsolete]
    protected virtual void AnimationTransitionBegin(int _layer, AnimatorStateInfo _stateInfo)
    {
        if (OnAnimationTransitionBegin.Count > 0)
        {
            OnAnimationTransitionBegin.Call(_layer, _stateInfo);
        }
    }
    protected virtual void AnimationBegin(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        // Clears the end flag and records the action requested at the moment the state was
        // entered, which AnimationEnd compares against later.
        IsTrrigerAnimationEnd = false;
        currentAction = NextBaseLayerAction;
        if (OnAnimationBegin.Count > 0)
        {
            OnAnimationBegin.Call(_layer, _enterStateInfo);
        }
        if (actor != null && actor.Splits != null)
        {
            for (int i = 0; i < actor.Splits.Count; i++)
            {
                BodySplitController splitController = actor.Splits[i].SplitController;
                if (splitController != null)
                {
                    splitController.AnimationBegin(0, _enterStateInfo);
                }
            }
        }
    }
    protected virtual void AnimationEnd(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        IsTrrigerAnimationEnd = true;
        // When the new state is idle and no other action has been requested since the previous
        // state began, the parameter is set back to IdleState. For example, a Play with action 7
        // that returns to idle leaves 7 in the parameter until this resets it to 0.
        if (_enterStateInfo.nameHash == idleStateHash && NextBaseLayerAction == currentAction)
        {
            NextBaseLayerAction = IdleState;
        }
        if (OnAnimationEnd.Count > 0)
        {
            OnAnimationEnd.Call(_layer, _exitStateInfo);
        }
    }
    protected virtual void OnAnimatorMove()
    {
        if (animator != null)
        {
            AnimatorStateInfo animatorStateInfo_BaseLayer = AnimatorStateInfo_BaseLayer;
            if (OnAnimationState != null)
            {
                // Raised on each call with the current state's tag hash, before the transition
                // check.
                OnAnimationState(animatorStateInfo_BaseLayer.tagHash);
            }
            // During a transition the destination state is used, so the end and begin callbacks
            // fire when the transition starts rather than when it finishes.
            if (animator.IsInTransition(0))
            {
                animatorStateInfo_BaseLayer = animator.GetNextAnimatorStateInfo(0);
            }
            if (lastStateInfo.nameHash != animatorStateInfo_BaseLayer.nameHash)
            {
                // End runs before Begin because AnimationEnd compares against currentAction as
                // recorded for the old state, and AnimationBegin then overwrites it.
                AnimationEnd(0, animatorStateInfo_BaseLayer, lastStateInfo);
                AnimationBegin(0, animatorStateInfo_BaseLayer, lastStateInfo);
                if (actor != null && actor.Splits != null)
                {
                    for (int i = 0; i < actor.Splits.Count; i++)
                    {
                        BodySplitController splitController = actor.Splits[i].SplitController;
                        if (splitController != null)
                        {
                            splitController.OnAnimationEnd(0, lastStateInfo);
                        }
                    }
                }
            }
            if (AnimatorStateInfo_BaseLayer.IsTag(moveTag) && !animator.IsInTransition(0))
            {
                // Moves only in a Move-tagged state with no transition running, so blending into
                // or out of running does not move the character.
                ProcessMove();
            }
            // Stored after processing so the next call compares against this frame's state, which
            // is the incoming state if one was blending in.
            lastStateInfo = animatorStateInfo_BaseLayer;
        }
    }
    public virtual void ProcessMove()
    {
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            // Online play skips local motion here.
            return;
        }
        // Below MoveMinSpeed (0.1 by default) nothing moves; when a destination is set, it takes
        // priority over the plain direction.
        if (MoveSpeed >= MoveMinSpeed)
        {
            if (IsSetDesternation)
            {
                ProcessMove(DestPos, MoveSpeed);
            }
            else
            {
                ProcessMoveDir(DestDir, MoveSpeed);
            }
        }
    }
    public virtual bool IsActorCanMove(Vector3 _dstPos)
    {
        return InPolygon(_dstPos);
    }
    public bool InPolygon(Vector3 _pos)
    {
        bool inLastPolygon = false;
        if (Singleton<PF.PathFinder>.Instance != null)
        {
            PF.Vector p = new PF.Vector(_pos.x, _pos.z);
            // The cached polygon is tested first; only if the point has left it does a full lookup
            // run, and that lookup may return -1.
            if (lastPolygonIndex != -1)
            {
                inLastPolygon = Singleton<PF.PathFinder>.Instance._nodes[lastPolygonIndex]._polygon.IncludePoint(p);
            }
            if (!inLastPolygon)
            {
                lastPolygonIndex = PF.MovingObject.GetPointInPolygonIndex(_pos);
            }
        }
        else
        {
            // Without a path finder every position counts as outside, so DoMove refuses all
            // motion.
            lastPolygonIndex = -1;
        }
        return lastPolygonIndex != -1;
    }
    protected virtual bool DoMove(Vector3 _motion, bool _force = false)
    {
        Vector3 endPos = base.transform.position + _motion;
        if (!IsActorCanMove(endPos))
        {
            return false;
        }
        // Forced and online moves set the position directly; otherwise the CharacterController
        // moves the character so collisions apply. Either way the target is checked first, and
        // false means nothing moved.
        if (_force || Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            Position = endPos;
        }
        else
        {
            myController.Move(_motion);
        }
        return true;
    }
    public bool ProcessMoveDir(Vector3 _dstDir, float _speed)
    {
        // DestDir is stored normalized, so the step is speed times frame time; for example, 7
        // units per second at 0.02 s moves 0.14 units.
        Vector3 _motion = _dstDir * _speed * Time.deltaTime;
        return DoMove(_motion, false);
    }
    public bool ProcessMove(Vector3 _dstPos, float _speed)
    {
        // The step length is speed times frame time whatever the distance. A destination equal to
        // the current position normalizes to zero and gives no motion.
        Vector3 _motion = (_dstPos - base.transform.position).normalized * _speed * Time.deltaTime;
        return DoMove(_motion, false);
    }
    public bool MoveToDest(Vector3 _dstPos, bool _force)
    {
        Vector3 _motion = _dstPos - base.transform.position;
        // The whole remaining horizontal offset is applied in a single step, and height is left
        // alone.
        _motion.y = 0f;
        return DoMove(_motion, _force);
    }
    public virtual void ProcessInputMove(Vector3 _direction, float _speedFactor)
    {
        speedCut = false;
        // Offline, while the controller moves slower than walkSpeed, the input factor is capped at
        // WalkMaxSpeedFactor so movement starts from a walk.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online && myController != null && myController.velocity.sqrMagnitude < walkSpeed * walkSpeed)
        {
            _speedFactor = WalkMaxSpeedFactor;
        }
        // Partial input eases NormalizeSpeed and MoveSpeed toward their targets using the factor
        // deltaTime times 30; full input jumps straight to run speed. For example, factor 0.4 from
        // rest at 0.02 s gives a target of 7 × 0.4 = 2.8; MoveSpeed lerps from 0 to 1.68 with t
        // 0.6, and the floor below then raises it to 2.8.
        if (_speedFactor < 0.999f)
        {
            NormalizeSpeed = Mathf.Lerp(NormalizeSpeed, _speedFactor, Time.deltaTime * MoveAcceleratedVelocity);
            expectMoveSpeed = RunSpeed * _speedFactor;
            MoveSpeed = Mathf.Lerp(MoveSpeed, expectMoveSpeed, Time.deltaTime * MoveAcceleratedVelocity);
        }
        else
        {
            NormalizeSpeed = 1f;
            MoveSpeed = (expectMoveSpeed = RunSpeed);
        }
        if (MoveSpeed < WalkSpeed)
        {
            MoveSpeed = WalkSpeed;
        }
        // Run clears IsSetDesternation, so input-driven movement follows DestDir rather than a
        // destination.
        Run();
        if (actor != null && actor.Splits != null)
        {
            for (int i = 0; i < actor.Splits.Count; i++)
            {
                BodySplitController splitController = actor.Splits[i].SplitController;
                if (splitController != null)
                {
                    splitController.OnMoveInput(_direction, _speedFactor);
                }
            }
        }
    }
    public void StopMove()
    {
        actor.PathFindingAI.Stop();
        // speedCut is only armed when the character leaves a Move-tagged state, which lets
        // UpdateSpeedCut ease NormalizeSpeed down.
        if (IsMoving)
        {
            speedCut = true;
        }
        Stand();
        expectMoveSpeed = 0f;
        if (actor != null && actor.Splits != null)
        {
            for (int i = 0; i < actor.Splits.Count; i++)
            {
                BodySplitController splitController = actor.Splits[i].SplitController;
                if (splitController != null)
                {
                    splitController.OnStopMoveInput();
                }
            }
        }
    }
    public IEnumerator ReturnToFire()
    {
        yield return new WaitForSeconds(0.5f);
        // Meant to run as a coroutine: after half a second the main hero's speed is restored to
        // its run speed and auto-fight fire resumes.
        Singleton<PlayerMgr>.Instance.GetMainHero().MoveSpeed = Singleton<PlayerMgr>.Instance.GetMainHero().runSpeed;
        Singleton<AutoFightMgr>.Instance.Openfire();
    }
    private void UpdateSpeedCut()
    {
        if (!speedCut)
        {
            return;
        }
        float normalizeSpeed = NormalizeSpeed;
        // Above ImmediatelyToRunSpeedFactor (0.9), or at or below WalkMaxSpeedFactor (0.4), the
        // cut ends at once; only between the two are both speeds eased. For example, 0.8 with t
        // 0.6 drops to 0.32, which ends the cut on the next frame.
        if (normalizeSpeed > ImmediatelyToRunSpeedFactor)
        {
            speedCut = false;
        }
        else if (normalizeSpeed > WalkMaxSpeedFactor)
        {
            NormalizeSpeed = (normalizeSpeed = Mathf.Lerp(normalizeSpeed, 0f, Time.deltaTime * MoveAcceleratedVelocity));
            MoveSpeed = Mathf.Lerp(MoveSpeed, WalkSpeed, Time.deltaTime * MoveAcceleratedVelocity);
        }
        else
        {
            speedCut = false;
        }
    }
    private void UpdateRotate()
    {
        if (!actorRotating)
        {
            return;
        }
        Vector3 destDir = DestDir;
        // Within 0.01 rad the flag is cleared, but this frame still applies one last lerp.
        if (Mathf.Acos(Vector3.Dot(destDir, base.transform.forward)) < 0.01f)
        {
            actorRotating = false;
        }
        // Only yaw is targeted; a purely vertical DestDir flattens to zero and is skipped, since
        // LookRotation needs a nonzero vector.
        destDir.y = 0f;
        if (destDir == Vector3.zero)
        {
            return;
        }
        Quaternion to = Quaternion.LookRotation(destDir);
        rotateSpeed = ((rotateSpeed == 0f) ? 15f : rotateSpeed);
        // The lerp factor is frame time times the rate, so turning slows as it nears the target.
        base.transform.rotation = Quaternion.Lerp(base.transform.rotation, to, Time.deltaTime * rotateSpeed);
    }
    public virtual void ResetMoveState()
    {
        IsSetDesternation = false;
        DestPos = base.transform.position;
        // Setting DestDir to the current forward leaves actorRotating false, so this also cancels
        // any turn in progress.
        DestDir = base.transform.forward;
    }
    public virtual bool PushAct(ActionCmd _cmd)
    {
        // Returns false when there is no action controller or when it rejects the command.
        return !(actionController == null) && actionController.PushCommand(_cmd);
    }
    public void RefreshAct()
    {
        if (actionController != null)
        {
            actionController.Update();
        }
    }
    public void AddPresetActionCmd(ActionCmd _cmd)
    {
        presetActionCmdList.Add(_cmd);
    }
    public List<ActionCmd> GetPresetActionCmdList()
    {
        return presetActionCmdList;
    }
    public void ClearPresetActionCmdList()
    {
        presetActionCmdList.Clear();
    }
    public virtual bool Stand()
    {
        // The destination is dropped before idle is requested.
        ResetMoveState();
        NextBaseLayerAction = IdleState;
        return true;
    }
    public virtual bool Run()
    {
        IsSetDesternation = false;
        NextBaseLayerAction = RunState;
        return true;
    }
    public virtual bool Run(Vector3 _dstPos, float _speed = 0f)
    {
        IsSetDesternation = true;
        DestPos = _dstPos;
        // A speed of 0 or less keeps the current MoveSpeed; in online play the setter pins it to
        // RunSpeed anyway.
        MoveSpeed = ((!(_speed > 0f)) ? MoveSpeed : _speed);
        NextBaseLayerAction = RunState;
        return true;
    }
    public virtual bool Play(string animatorStateName, int baseLayerAction = 0)
    {
        NextBaseLayerAction = baseLayerAction;
        // The parameter is written before the state is started at time 0 on layer 0, so
        // AnimationBegin records this action for the played state.
        Animator.Play(animatorStateName, 0, 0f);
        return true;
    }
    public bool IsMoving
    {
        get
        {
            return AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Move);
        }
    }
    public bool IsIdle
    {
        get
        {
            return AnimatorStateInfo_BaseLayer.IsTag("Idle");
        }
    }
    public virtual void FaceDirectionImmediately(Vector3 direction)
    {
        // Any pending gradual turn is cancelled first. A vertical-only direction then leaves
        // rotation unchanged, though the splits still receive the flattened vector.
        StopFaceDirection();
        direction.y = 0f;
        if (direction != Vector3.zero)
        {
            DestDir = direction.normalized;
            base.transform.rotation = Quaternion.LookRotation(DestDir);
        }
        if (actor != null && actor.Splits != null)
        {
            for (int i = 0; i < actor.Splits.Count; i++)
            {
                BodySplitController splitController = actor.Splits[i].SplitController;
                if (splitController != null)
                {
                    splitController.FaceDirectionImmediately(direction);
                }
            }
        }
    }
    public virtual void FaceDirectionImmediately(float rot)
    {
        StopFaceDirection();
        base.transform.rotation = Quaternion.Euler(0f, rot, 0f);
    }
    public void MoveTo(Vector3 _pos)
    {
        // Started by name, so a new call stops a previous glide first.
        StopCoroutine("DoMoveTo");
        StartCoroutine("DoMoveTo", _pos);
    }
    private IEnumerator DoMoveTo(Vector3 _pos)
    {
        do
        {
            Position = Vector3.SmoothDamp(Position, _pos, ref __current_velocity, 1f);
            yield return null;
        }
        while (Vector3.SqrMagnitude(Position - _pos) >= 0.01f);
    }
    public virtual void FaceDirection(Vector3 direction)
    {
        if (direction == Vector3.zero)
        {
            return;
        }
        DestDir = direction;
        if (actor != null && actor.ActorData != null)
        {
            // Resets the turn rate to the reference value, overriding any rate set by
            // FaceDirectionWithSpeed.
            rotateSpeed = actor.ActorData.Refdata.RotateSpeed_f;
        }
        if (actor != null && actor.Splits != null)
        {
            for (int i = 0; i < actor.Splits.Count; i++)
            {
                BodySplitController splitController = actor.Splits[i].SplitController;
                if (splitController != null)
                {
                    splitController.FaceDirection(direction);
                }
            }
        }
    }
    public void FaceDirectionWithSpeed(Vector3 _direction, float _speed)
    {
        // A zero direction or zero speed leaves the current facing target untouched.
        if (_direction == Vector3.zero || _speed == 0f)
        {
            return;
        }
        DestDir = _direction;
        rotateSpeed = _speed;
    }
    public void StopFaceDirection()
    {
        actorRotating = false;
        DestDir = Direction;
    }
    public void StopFactDirectionWithSpeed()
    {
        actorRotating = false;
        DestDir = Direction;
    }
    public bool IsRotationEnd()
    {
        // Counts as done within 0.25 rad, about 14 degrees, which is looser than UpdateRotate's
        // 0.01.
        return DestDir == base.transform.forward || Mathf.Acos(Vector3.Dot(DestDir, base.transform.forward)) < 0.25f;
    }
    public bool IsArrivePosition(Vector3 _dstPos, float _distance = 0.25f)
    {
        Vector3 offset = _dstPos - base.transform.position;
        offset.y = 0f;
        // Compares squared horizontal distance; for example, the default 0.25 means within 0.0625
        // squared.
        return !(offset.sqrMagnitude > _distance * _distance);
    }
    public bool IsArrivePosition(float _distance = 0.25f)
    {
        return IsArrivePosition(DestPos, _distance);
    }
    public override void DestroyObject()
    {
        base.DestroyObject();
    }
    private void OnBecameInvisible()
    {
    }
    private void OnBecameVisible()
    {
    }
    public void CoroutineDispose(string methodName)
    {
    }
    public void CoroutineDispose(Coroutine coroutine)
    {
    }
    public void AllCoroutineDispose()
    {
    }
    /// <summary>
    /// These interface members forward to MonoBehaviour's own coroutine methods.
    /// </summary>
    Coroutine ICoroutineDisposable.StartCoroutine(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }
    Coroutine ICoroutineDisposable.StartCoroutine(string methodName)
    {
        return StartCoroutine(methodName);
    }
    Coroutine ICoroutineDisposable.StartCoroutine(string methodName, object value)
    {
        return StartCoroutine(methodName, value);
    }
    Coroutine ICoroutineDisposable.StartCoroutine_Auto(IEnumerator routine)
    {
        return StartCoroutine_Auto(routine);
    }
    void ICoroutineDisposable.StopAllCoroutines()
    {
        base.StopAllCoroutines();
    }
    void ICoroutineDisposable.StopCoroutine(Coroutine routine)
    {
        base.StopCoroutine(routine);
    }
    void ICoroutineDisposable.StopCoroutine(IEnumerator routine)
    {
        base.StopCoroutine(routine);
    }
    void ICoroutineDisposable.StopCoroutine(string methodName)
    {
        base.StopCoroutine(methodName);
    }
}
