/*
 * Drives one battle character as a Unity component built on ActionObj. It holds the character's
 * ActorInfo, and assigning ActorData runs OnInitActorData, which builds the two-way maps between
 * action ids and skill ids, subscribes to the speed properties and adds the skills' body states to
 * the animator state machine. Input and AI code ask for handler interfaces such as GetMoveHandler
 * and GetSkillHandler. Each is returned only when the current state-machine state implements it
 * and the stage, team-skill, born-protection and under-control checks pass. Attacks go to
 * NetBattleMgr when the game is online, and otherwise to the local action controller, with any
 * splits repeating them. OnBorn subscribes to Hp so that a value at or below zero starts the
 * DoDeadProcess coroutine, which plays the death animation, swaps in the dead material, dissolves
 * and sinks the body, and then resets it to idle; OnReborn re-enables what OnDead switched off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetClient;
using UniRx;
using UnityEngine;

/// <summary>
/// 角色控制类（玩家，怪物）
/// </summary>
[ExecuteInEditMode]
public class Actor : ActionObj, ICoroutineDisposable
{
    /// <summary> 防止pvp中途重打包改哥们武器个数 </summary>
    private const int WeaponNum = 3;

    #region 语法糖

    /// <summary>
    /// 每帧的 model 的 render（一个 renderer 对应一个 model 的）
    /// </summary>
    /// <value>The actor renders.</value>
    [NonSerialized]
    public SkinnedMeshRenderer[] ActorRenders;
    [NonSerialized]
    public MeshRenderer[] UGCBuildingRenderers;

    /// <summary>
    /// Filled from the inspector; when it is left empty, OnInit searches the children for a
    /// transform named "MountPoint" and logs a warning both before and after the search if it is
    /// still missing.
    /// </summary>
    public Transform MountPoint;

    [NonSerialized]
    public SFXEventHelper SFXEventHelperCache;
    [NonSerialized]
    public ComboTrail ComboTrailCache;
    [NonSerialized]
    public bool donotNeedEffect = false;
    #endregion
    /// <summary>
    /// SwitchMat swaps this renderer's material, DoDeadProcess animates the dissolve property on
    /// it, and the super-armor code tints its first material through the BaTi property.
    /// </summary>
    public Renderer BodyRender;
    /// <summary>
    /// For player actors Changeweapon replaces this reference with the renderer of whichever weapon
    /// child is selected, so it can point at a different child after every weapon switch.
    /// </summary>
    public Renderer WeaponRender;
    /// <summary>
    /// 怪物角色数据（服务端填写）
    /// </summary>
    private ActorInfo actorData;

    /// <summary>
    /// 角色类型
    /// </summary>
    public EActorType ActorType { get; set; }

    /// <summary>
    /// 角色数据，设置后初始化角色
    /// </summary>
    public ActorInfo ActorData
    {
        get
        {
            return actorData;
        }
        set
        {
            actorData = value;
            // A null assignment is stored without any initialisation, and TrapActor instances
            // never run OnInitActorData, so their skill maps and speed subscriptions stay empty.
            // Every non-null assignment runs it again: the id maps are cleared first, but new
            // property subscriptions are appended to subscribe each time.
            if (actorData == null || this is TrapActor)
            {
                return;
            }
            OnInitActorData();
        }
    }

    /// <summary>
    /// 角色受击时的行为信息
    /// </summary>
    private AttackedAnimInfo attackedAnimInfo;
    /// <summary>
    /// 警戒范围的平方（自己的引用值，不作为实际数值，取警戒半径的平方是为了提高计算性能）
    /// </summary>
    protected float sqrAlertRange;

    /// <summary>
    /// 点击连击状态
    /// </summary>
    protected ComboInputState comboInput;

    public bool AllowTurnInAttaking = true;

    public bool showSkillEffect = true;

    /// <summary>
    /// 攻击目标
    /// </summary>
    private Actor targetActor;

    [NonSerialized]
    public bool CastingTeamSkill = false; // 是否在释放组队技能

    /// <summary> 当前攻击目标在delivery边界设置的攻击目标 </summary>
    private BreakableAttackedDeal __target_breakable;

    /// <summary>
    /// 角色当前作战AI模式
    /// </summary>
    private PatternType __pattern_type;

    /// <summary>
    /// 怪物头顶的箭头标记组件
    /// </summary>
    [NonSerialized]
    public GuideArrow GuideArrow;

    /// <summary>
    /// 警戒半径（默认为0，AI的判断只能比较警戒半径的平方，提高效率）
    /// </summary>
    [NonSerialized]
    public float AlertRange;

    /// <summary>
    /// 新警戒范围
    /// </summary>
    [NonSerialized]
    public List<int> AlertRanges;

    /// <summary>
    /// 是否使用寻路（与寻路取优劣关系，只有在怪物攻击范围之内或者玩家进入怪物警戒范围之内使用寻路）
    /// </summary>
    [NonSerialized]
    public bool UsePathFinding;

    /// <summary>
    /// 是不是作为展厅模型
    /// </summary>
    [NonSerialized]
    public bool exhibition = false;

    /// <summary>
    /// 施法速度加成倍数
    ///  用来倍增角色施放技能的速度
    /// </summary>
    private float __skillSpeed = 1.0f;

    /// <summary>
    /// 角色移动速度加成倍数
    /// </summary>
    private float __movementSpeedBounus = 0.0f;

    /// <summary>
    /// 攻击速度加成倍数
    /// </summary>
    private float __atkSpeedBounus = 0.0f;

    /// <summary>
    /// 受击处理组件
    /// </summary>
    protected ActorAttackedDeal attackedDeal;

    /// <summary>
    /// 动画状态机
    /// </summary>
    protected AnimatorFSM animatorFSM;

    /// <summary>
    /// 被控制状态管理
    /// </summary>
    private UnderControlManager underControlMgr;

    /// <summary>
    /// 分身控制器（自身是分身时有值）
    /// </summary>
    [NonSerialized]
    public BodySplitController SplitController;

    /// <summary>
    /// 分身颜色
    /// </summary>
    public Color splitColor;

    /// <summary>
    /// Attack sets this when a skill carries a split type; while it is true, Attack no longer
    /// creates splits for this actor.
    /// </summary>
    [NonSerialized]
    public bool isUnderSplit;

    /// <summary>
    /// 霸体破碎特效
    /// </summary>
    private GameObject batiBreakSfx;

    /// <summary>
    /// The Hp subscription made in OnBorn. DeadProcess and PVPDispose dispose it, so later Hp
    /// updates at or below zero do not start a second death sequence.
    /// </summary>
    private IDisposable deadSubscribe;
    /// <summary>
    /// The BodyChage subscription made in OnBorn for non-UGC-building actors; it is disposed on
    /// death together with the Hp subscription.
    /// </summary>
    private IDisposable changeBodySubscribe;

    /// <summary>
    /// 忽略碰撞前的layer
    /// </summary>
    private int backupLayer;

    /// <summary>
    /// 出生保护中
    /// </summary>
    private bool __born_protecting;

    /// <summary>
    /// ORed into IsInvincible next to born protection, but only when the state machine has a
    /// current state.
    /// </summary>
    [NonSerialized]
    public bool IsProtecting;

    /// <summary>
    /// 寻路组件
    /// </summary>
    protected PF.MovingObject pathFindingAI;

    private List<bool> showStep;

    /// <summary>
    /// Holds the property subscriptions created in OnInitActorData.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();

    /// <summary>
    /// 死亡时禁用的组件，复活时恢复
    /// </summary>
    private List<Behaviour> disableObjList = new List<Behaviour>();

    /// <summary>
    /// OnBorn resets this to true so that ChangeBody ignores the first BodyChage value delivered
    /// after subscribing and reacts only to later changes.
    /// </summary>
    private bool isFirstTimeChangeBody = true;

    /// <summary>
    /// 发送消息的参数缓存
    /// </summary>
    private object[] objParams = new object[2];

    public System.Action<uint, byte, List<FSSkillHitTarget>> OnSkillHit;
    public System.Action<uint, uint, byte, byte, float, float, List<FSBulletHitTarget>> OnBulletHit;
    public System.Action<uint, byte, byte, float, float, float> OnBulletSummon;
    public System.Action<uint, uint, byte, byte, float, List<FSTrapHitTarget>> OnTrapHit;
    public System.Action<uint, uint, byte, byte, float, float, float, List<FSTrapHitTarget>> OnCasterTrapHit;
    public System.Action<uint, byte, float, float, float, System.Action<float, float, float>> OnCreateBulletGroundTrap;

    /// <summary>
    /// 怪物角色行为状态
    /// </summary>
    private EActorBodyState actorState;
    public EActorBodyState ActorState
    {
        get { return actorState; }
        // The setter is protected; outside callers go through SetActorState, which applies the
        // priority rule unless forced.
        protected set
        {
            actorState = value;
            // States from 0 up to Vertigo keep the AI running. Any state from Vertigo on, or
            // negative, disables AI and path-finding and pushes a Stop command.
            if (actorState >= 0 && actorState < EActorBodyState.Vertigo)
            {
                EnableSelf(true);
            }
            else
            {
                EnableSelf(false);
                // PushAct lets a Stop command through even when IsNormal is false, so the stop
                // still reaches the controller during hit reactions, as long as the actor is not
                // dead.
                PushAct(ActionCmd.Stop());
            }
        }
    }

    /// <summary>
    /// 当前指令. Add at 2015-08-21
    /// </summary>
    public UniRx.ReactiveProperty<ActionCmd> LastCmd { get; private set; }

    /// <summary>
    /// Without _force the new state is applied only when IsCanSetNewState accepts it. For example,
    /// going from Vertigo back to Normal is rejected unless forced, which is why DoDeadProcess
    /// forces Normal at the end.
    /// </summary>
    public void SetActorState(EActorBodyState _newActorState, bool _force = false)
    {
        if (_force)
        {
            ActorState = _newActorState;
        }
        else if (IsCanSetNewState(_newActorState))
        {
            ActorState = _newActorState;
        }
    }

    /// <summary>
    /// 在当前ActorState下能否check新的状态
    /// </summary>
    /// <returns>The can set new state.</returns>
    /// <param name="_newActorState">New actor state.</param>
    public bool IsCanSetNewState(EActorBodyState _newActorState)
    {
        // Death is refused while a team skill is being cast; DoDeadProcess waits frame by frame
        // for the cast to end before it asks again.
        if (EActorBodyState.Dead == _newActorState && NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            return false;
        }
        /** 这个是在处理受击是如何replace播放状态的。 */
        if (null != attackedDeal && attackedDeal.WaitForHitPresent)
        {

            // While a hit reaction is pending, the new state is compared with the queued
            // NextAtkDealState rather than the current one, so only a stronger reaction can
            // replace the queued one.
            return _newActorState > attackedDeal.NextAtkDealState;
        }
        // Priority follows the enum order: only a strictly larger value wins, so a request for the
        // current state is rejected.
        return _newActorState > actorState;
    }

    /// <summary>
    /// 角色皮肤厚度
    /// </summary>
    private float skinWidth = 0.08f;
    /// <summary>
    /// Defaults to 0.08; OnInitActorData replaces it with Refdata.SkinWidth / 10000 when that value
    /// is non-zero, for example 800 becomes 0.08.
    /// </summary>
    public float SkinWidth { get { return skinWidth; } }

    /// <summary>
    /// 角色的质量
    /// </summary>
    private float actorMass = 1.0f;
    /// <summary>
    /// Defaults to 1; OnInitActorData uses Refdata.MassFator_f / 10000 when that is non-zero, for
    /// example 15000 becomes 1.5.
    /// </summary>
    public float ActorMass { get { return actorMass; } }
    protected override void OnEnable()
    {
        base.OnEnable();

        //2015/12/29  针对性能 需求，现在是第一次进怪根据需求 显示模型
        if (!(Singleton<StageMgr>.Instance.Stage is MultiDungeonStage) && !exhibition)
        {
            //team上阵怪，服务端生成，刚开始没有Profile（显示npc也没有Profile），因为如果需要隐藏显示npc
            if (ActorType == EActorType.Mob || ActorType == EActorType.Elite)
            {
                if (ActorData != null && ActorData.Parent == null)
                {
                    // The model stays hidden until some caller invokes ShowModel(true). Actors
                    // whose ActorData has a Parent, and actors in UGC or Novice dungeons, are left
                    // visible.
                    if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice)

                        ShowModel(false);
                }
            }
        }

        // 展厅模型。经过静态化处理，不在此模式之上的东西不应该响应update
        if (exhibition)
        {
            // Exhibition mode switches off hit handling, effect events, the animator state machine
            // and the controller, so all four components must already be assigned before this
            // actor is enabled.
            attackedDeal.enabled = false;
            SFXEventHelperCache.enabled = false;
            animatorFSM.enabled = false;
            myController.enabled = false;
        }
    }

    /// <summary>
    /// Filled by OnInitActorData, with base-layer action ids as keys. Normal attacks take 1001,
    /// 1002 and so on, the offsetting skill takes RollAction (4), the team skill takes 3001, and
    /// moba and rage skills take their RefSkill.BaseLayerAction.
    /// </summary>
    protected Dictionary<int, int> actionToSkillIdDict = new Dictionary<int, int>();
    /// <summary>
    /// The reverse map. A moba skill id is added only if it is not already present, so the first
    /// action id recorded for that skill wins.
    /// </summary>
    protected Dictionary<int, int> skillToActionIdDict = new Dictionary<int, int>();

    #region override

    /// <summary>
    /// Records the action id, restarts the named state on layer 0 from time 0 and then clears any
    /// queued hit reaction. A call through Play therefore overrides a pending attacked state, and
    /// the method returns true whether or not the state was found.
    /// </summary>
    public override bool Play(string animatorStateName, int baseLayerAction = 0)
    {
        NextBaseLayerAction = baseLayerAction;
        try
        {
            Animator.Play(animatorStateName, 0, 0.0f);
        }
        catch (System.Exception)
        {
            CatDebugger.LogWarning(string.Format("{0} 的状态机里找不到名称为 {1} 的状态", name, animatorStateName));
        }
        attackedDeal.NextAtkDealState = EActorBodyState.None;
        attackedDeal.WaitForHitPresent = false;
        return true;
    }

    /// <summary>
    /// 死亡
    /// </summary>
    /// <returns></returns>
    public override bool Dead()
    {
        // Uses action id 0, so NextBaseLayerAction becomes 0 while dying.
        return Play("Dead_3");
    }

    /// <summary>
    /// 判断当前角色的动作是否允许执行新的动作
    /// </summary>
    /// <value><c>true</c> if is normal; otherwise, <c>false</c>.</value>
    public bool IsNormal
    {
        get
        {
            // Needs actorData to be set, because it is dereferenced without a check.
            return IsAnimatorNormal && !actorData.IsDead();
        }
    }

    /// <summary>
    /// 判断动画机是否正常
    /// </summary>
    /// <value>是否正常</value>
    public bool IsAnimatorNormal
    {
        get
        {
            // False when the state machine has no current state, when that state is an
            // AttackedDealState, or when a hit reaction is still queued on AttackedDeal.
            AnimatorState currentState = GetCurrentAnimatorState();
            if (currentState == null)
            {
                return false;
            }
            else
            {
                var wait_ = !(currentState is AttackedDealState);
                return wait_ && (AttackedDeal.NextAtkDealState == EActorBodyState.None);
            }
        }
    }

    /// <summary>
    /// 判断角色是否再地面上
    /// </summary>
    /// <returns>【true】在地面上 【false】 不在地面上</returns>
    public override bool IsGround()
    {
        bool flag = false;
        // The 0.01 margin counts anything at or just above the ground as grounded. For example,
        // with GroundHeight 5, y = 5.005 gives 4.995 and counts as grounded, while y = 5.02 gives
        // 5.01 and does not.
        var compare = CatMathUtil.CompareTo(Position.y - 0.01f, GroundHeight);
        if (compare <= 0)
            return true;
        return flag;
    }

    #endregion

    /// <summary>
    /// 受击处理组件
    /// </summary>
    public ActorAttackedDeal AttackedDeal
    {
        get
        {
            return attackedDeal;
        }
    }

    /// <summary>
    /// 被控制状态管理
    /// </summary>
    public UnderControlManager UnderControlMgr
    {
        get
        {
            // Created lazily here, but OnInit also creates one. CheckCanMove, GetSkillHandler and
            // IsActorCanMove read the field directly, so they rely on OnInit having run or on this
            // getter having been called first.
            if (underControlMgr == null)
            {
                underControlMgr = new UnderControlManager(this);
            }
            return underControlMgr;
        }
        private set
        {
            underControlMgr = value;
        }
    }

    /// <summary>
    /// 是否死亡
    /// </summary>
    public bool IsDead
    {
        get
        {
            // Reads actorData without a null check.
            return actorData.IsDead();
        }
    }

    /// <summary>
    /// These tags are matched against the base layer by IsAttacking, AnimationBegin and the casting
    /// properties; a state with one of them counts as an attack.
    /// </summary>
    public static string AnimationStateTag_AttackCombo = "Attack_Combo";
    public static string AnimationStateTag_Skill = "Skill";
    public static string AnimationStateTag_TeamSkill = "TeamSkill";
    public static string AnimationStateTag_Invincible = "Invincible";
    public static string AnimationStateTag_Roll = "Roll";

    /// <summary>
    /// 角色动作的命划分
    /// </summary>
    #region ActorAction ID

    public static int ActorAttackIdBase = 1000;

    /// <summary>
    /// GetSkillIdFromSkillIndex adds a skill index to this base, for example index 3 becomes action
    /// 2003.
    /// </summary>
    public static int ActorSkillIdBase = 2000;

    /// <summary>
    /// Shares the value 1000 with the attack base; normal attacks start at 1001, so their ids do
    /// not collide with it. Run treats any queued action of 1000 or more as an attack.
    /// </summary>
    public static int ActorAssaultState = ActorAttackIdBase + 0;

    /// <summary>
    /// OnInitActorData maps the team skill to this base plus one, 3001.
    /// </summary>
    public static int ActorTeamSkillBase = 3000;

    public static int ActorRageSkillBase = 4000;

    /// <summary>
    /// The offsetting skill is always mapped to this action id, and Run refuses while it is queued.
    /// </summary>
    public static int RollAction = 4;

    public static int ShowAction = 5;

    public static int VictoryAction = 6;

    public static int VertigoAction = 5000;

    #endregion

    #region Attacked Action ID

    /// <summary>
    /// Hit reactions use 20 to 24, from StandUp up to AttackedBack.
    /// </summary>
    public static int AttackedBaseAction = 20;

    public static int StandUpAction = AttackedBaseAction + 0;

    public static int AttackedDownAction = AttackedBaseAction + 1;

    public static int AttackedFlyAction = AttackedBaseAction + 2;

    public static int AttackedJuggleAction = AttackedBaseAction + 3;

    public static int AttackedBackAction = AttackedBaseAction + 4;

    /// <summary>
    /// Sub-steps of a reaction are derived as parent id * 10 + step: 23 * 10 + 1 = 231 for the
    /// juggle down and 23 * 10 + 2 = 232 for landing.
    /// </summary>
    public static int AttackedJuggleDownAction = (AttackedJuggleAction * 10) + 1;

    public static int AttackedJuggleGroundAction = (AttackedJuggleAction * 10) + 2;

    #endregion

    #region Lie Action ID
    public static int LieAction = 30;
    /// <summary>
    /// Same scheme as the juggle steps: 30 * 10 + 1 = 301 and 30 * 10 + 2 = 302.
    /// </summary>
    public static int LieHurtAction_1 = (LieAction * 10) + 1;
    public static int LieHurtAction_2 = (LieAction * 10) + 2;
    #endregion

    #region BlackHole Action ID

    public static int BlackHoleAction = 40;

    #endregion

    /// <summary>
    /// 状态名称
    /// </summary>
    #region Animation State Name

    /// <summary>
    /// 受击倒下id
    /// </summary>
    public static string StandUp20StateName = "StandUp_20";

    /// <summary>
    /// The instance properties return the static names so that callers holding an Actor can read
    /// them; subclasses cannot change them, because the properties are not virtual.
    /// </summary>
    public string StandUp_StateName
    {
        get { return StandUp20StateName; }
    }

    public static string AttackedDownStateName = "AttackedDown_21";

    public string AttackedDown_StateName
    {
        get { return AttackedDownStateName; }
    }

    public static string AttackedFly22StateName = "AttackedFly_22";

    public string AttackedFly_StateName
    {
        get { return AttackedFly22StateName; }
    }

    public static string AttackedBack24StateName = "AttackedBack_24";

    public string AttackedBack_StateName
    {
        get { return AttackedBack24StateName; }
    }

    /// <summary>
    /// 倒地
    /// </summary>
    public static string Lie30StateName = "Lie_30";

    public string Lie_StateName
    {
        get { return Lie30StateName; }
    }

    /// <summary>
    /// 倒地受击
    /// </summary>
    public static string LieHurt1StateName = "LieHurt_1";
    public string LieHurt1_StateName
    {
        get { return LieHurt1StateName; }
    }
    /// <summary>
    /// 倒地翻滚
    /// </summary>
    public static string LieHurt2StateName = "LieHurt_2";

    public string LieHurt2_StateName
    {
        get { return LieHurt2StateName; }
    }

    /// <summary>
    /// 黑洞
    /// </summary>
    public static string BlackHole40StateName = "BlackHole_40";

    public string BlackHole_StateName
    {
        get { return BlackHole40StateName; }
    }

    /// <summary>
    /// 眩晕
    /// </summary>
    public static string VertigoStateName = "Vertigo";

    #endregion

    #region Animation State Tag

    /// <summary>
    /// Compared with AnimatorStateInfo.IsTag on the base layer, for example in LieHurt and
    /// DoDeadProcess.
    /// </summary>
    public static string ShowTag = "Show";

    public static string HurtTag = "Hurt";

    public static string KnockBackTag = "knockBack";

    public static string KnockDownTag = "knockDown";

    public static string DeadTag = "Dead";

    public static string KnockFlyTag = "knockFly";

    public static string KnockJuggleTag = "KnockJuggle";

    public static string Lie2StandTag = "Lie2Stand";

    public static string LieTag = "Lie";

    public static string BlackHoleTag = "BlackHole";

    public static string IdleTag = "Idle";

    public static string CombinedTag = "Combined";

    public static string MoveTag = "Move";

    #endregion

    #region spark

    /// <summary>
    /// Effect asset names used by DoRecoverSuperArmor: the break effect, then the buff break and
    /// buff recovery effects.
    /// </summary>
    private static string MOB_BATI_BREAK = "E_UI_PlayerBaiTiBreak_1";
    private static string BUFF_BATI_BREAK = "E_Buff_BaTiBreak_1";
    private static string BUFF_BATI_RECOVERY = "E_Buff_BaTiRecovery_1";

    #endregion

    /// <summary>
    /// 展厅模型文件资源路径
    /// </summary>
    #region Asset_Name
    public static int __dissolvePropertyId = 0;
    /// <summary>
    /// Shader property ids resolved once in OnInit and shared by every actor; 0 means not resolved
    /// yet.
    /// </summary>
    public static int baTiPropertyId = 0;
    /// <summary>
    /// Material names are built as Race_{model}_{suffix}, for example model 101 with the InGame
    /// type gives "Race_101_Game", and the weapon gives "Race_101_wep_Game_2".
    /// </summary>
    protected static string __suffix_ui = "GUI";
    protected static string __suffix_ice = "Ice";
    protected static string __suffix_game = "Game";
    protected static string __suffix_map = "Map";
    protected static string __suffix_dead = "Dead";
    protected static string __actorMat = "Race_{0}_{1}";
    protected static string __actorWepMat = "Race_{0}_wep_{1}";

    /// <summary>
    /// UGC materials put a colour index after the suffix, for example AtkColor 3 gives "Game_3" and
    /// the body material "Race_101_Game_3". The dead UGC types use this game form as well.
    /// </summary>
    protected static string __ugc_suffix_game = "Game_{0}";
    protected static string __ugc_suffix_dead = "Dead_{0}";

    #endregion

    #region Attacked Anime  受击动作相关

    public AttackedAnimInfo AttackedAnimInfo
    {
        get
        {
            // Loaded from the model id on first access and then cached, so later ModelId changes
            // do not reload it; actorData must already be set.
            if (attackedAnimInfo == null)
            {
                AttackAnimClipInfo attackAnimInfo = Singleton<LocalAssetMgr>.Instance.Load_AttackedAnimClipInfo(actorData.Refdata.ModelId);

                attackedAnimInfo = attackAnimInfo.AttAnimInfo;
            }

            return attackedAnimInfo;
        }
    }

    #endregion

    #region AI

    public float SqrAlertRange
    {
        get
        {
            // Set in OnInitActorData as AlertRange squared, for example AlertRange_f 50000 gives 5
            // and then 25, so callers can compare it with squared distances.
            return sqrAlertRange;
        }
    }

    #endregion

    #region Find Enemy
    public ComboInputState ComboInputState
    {
        get
        {
            return comboInput;
        }
    }

    /// <summary>
    /// 上一次的攻击目标（为了切换目标寻路用的）
    /// </summary>
    public Actor LastTargetActor { get; set; }

    /// <summary>
    /// 当前攻击目标
    /// </summary>
    public Actor TargetActor
    {
        get
        {
            return targetActor;
        }
        set
        {
            // The previous target is always recorded, even when the same actor is assigned again
            // or the value is null.
            LastTargetActor = targetActor;
            targetActor = value;
        }
    }

    /// <summary> 战士特殊能力，强制/邀请 目标targetActor攻击breakableAttackedDeal，
    /// 一旦targetActor死亡或者目标切换，TargetBreakable设为null  </summary>
    public BreakableAttackedDeal TargetBreakable
    {
        get { return __target_breakable; }
        set { __target_breakable = value; }
    }

    /// <summary>
    /// 目标被选中可观测的Actor对象，采用回调通知界面生命条的显示，仅仅用于显示
    /// </summary>
    public Actor TargetActorObserverable { get; private set; }

    /// <summary>
    /// 与现在目标的距离
    /// </summary>
    public float TargetDistance
    {
        get
        {
            // NaN when there is no target; every ordered comparison with NaN is false, so range
            // checks such as distance < range fail.
            if (TargetActor != null)
            {
                return ActorData.GetDistance(TargetActor.GetFeetPosition());
            }

            return float.NaN;
        }
    }

    /// <summary>
    /// 怪物作战模式
    /// </summary>
    public PatternType PatternType
    {
        get
        {
            return __pattern_type;
        }
        set
        {
            __pattern_type = value;
        }
    }

    #endregion
    /// <summary>
    /// 血条资源
    /// </summary>
    #region Blood
    public LifeBar LifeBar { get; protected set; }

    /// <summary>
    /// 根据关卡不同类型buff图标展示不同
    /// </summary>
    public HeadUpBuffGroupCtrl HeadUpBuffGroup { get; protected set; }
    #endregion

    #region Combat Attributes
    /// <summary>
    /// 移动速度加成百分比
    /// </summary>
    public float MovementSpeedBounus
    {
        get
        {
            // OnInitActorData stores 1 + raw / 10000 here, a factor rather than a percentage: a
            // raw 2000 gives 1.2.
            return __movementSpeedBounus;
        }
    }

    /// <summary>
    /// 攻击角色的几个属性
    /// </summary>
    #region Human_hit
    /// <summary>
    /// 攻击速度加成百分比
    /// </summary>
    public float AtkSpeedBounus
    {
        get
        {
            // Stored as 1 + raw / 10000, for example 2500 gives 1.25. OnAttackAction uses it as
            // the animator speed for non-mob skills that match no other category.
            return __atkSpeedBounus;
        }
    }
    #endregion

    /// <summary>
    /// 技能速度（倍数，服务器发来的那个值乘以施法加成比例）
    /// </summary>
    public float SkillSpeed
    {
        get
        {
            // OnAttackAction resets this to 1 at the start of every attack and changes it only for
            // non-mob skills that match no other category.
            return __skillSpeed;
        }
    }
    #endregion

    /// <summary>
    /// 怪物以前的逻辑 以现在的世界坐标为坐标原点  考虑是否需要怪物时空系统坐标概念
    /// 的话 则 将原点放到 12m内怪物所在的位置 吧
    /// </summary>
    /// <returns>怪物的逻辑坐标</returns>
    public UnityEngine.Vector3 GetFeetPosition()
    {
        Vector3 feetPos = Position;
        // Only y changes: it is snapped to GroundHeight when that height is valid, and x and z
        // stay as the current position.
        if (GroundHeightValidate)
        {
            feetPos.y = GroundHeight;
        }
        return feetPos;
    }

    /// <summary>
    /// 角色半径
    /// </summary>
    public float ActorRadius
    {
        get
        {
            return GetRadius();
        }
    }

    /// <summary>
    /// 寻路组件（NavObstacle）
    /// </summary>
    /// <value>寻路组件</value>
    public PF.MovingObject PathFindingAI
    {
        get
        {
            return pathFindingAI;
        }
    }

    /// <summary>
    /// 能否穿过物体.
    /// </summary>
    /// <returns><c>true</c> 可以 <c>false</c> 不可以.</returns>
    /// <param name="_dstPos">目的点.</param>
    public bool IsCanThrough(UnityEngine.Vector3 _dstPos)
    {
        // Always true; the destination is not examined.
        return true;
    }

    /// <summary>
    /// AI 的开启与暂停
    /// </summary>
    private void EnableSelf(bool _enable)
    {
        if (AI != null)
        {
            // Toggles the AI's AiEnbled flag, not the component itself; EnableAIControl is the one
            // that enables or disables the component.
            AI.AiEnbled = _enable;
        }

        // Path finding is stopped only when disabling and only if UsePathFinding is on.
        if (!_enable && UsePathFinding && pathFindingAI != null)
        {
            pathFindingAI.Stop();
        }
    }

    /// <summary>
    /// AI开关
    /// </summary>
    /// <param name="_enable">If set to <c>true</c> _enable.</param>
    public void EnableAIControl(bool _enable = true)
    {
        // Dead actors are left as they are; OnDead still switches the AI component off through
        // disableObjList.
        if (actorData != null && actorData.IsDead())
        {
            return;
        }

        if (this.AI != null)
        {
            this.AI.enabled = _enable;
            // UsePathFinding follows the AI switch only when an ActorAI component exists.
            this.UsePathFinding = _enable;
        }

        // Stop is issued only to a path-finding component that has left the UnInit state.
        if (!_enable && this.pathFindingAI != null && pathFindingAI.MovingState != PF.MovingState.UnInit)
        {
            this.pathFindingAI.Stop();
        }

        if (_enable)
        {
            // Re-enabling the AI resets NormalizeSpeed to 1.
            NormalizeSpeed = 1f;
        }
    }

    /// <summary>
    /// 角色在地表崩解，不受重力影响
    /// </summary>
    /// <param name="checkIsPlayer">If set to <c>true</c> check is player.</param>
    public void EnableFreeFallFromGround(bool checkIsPlayer = true)
    {
        // 玩家角色也会走failEffect,这里加一个安全判断
        if (checkIsPlayer && ActorType == EActorType.Player)
        {
            return;
        }

        // With this flag set, DoDeadProcess skips the dissolve and sinking loops, and the disabled
        // collider lets the body fall through the ground.
        IsFreeFallFromGround = true;

        if (this.collider != null)
        {
            this.collider.enabled = false;
        }
    }

    /// <summary>
    /// 角色回到地表，受重力影响
    /// </summary>
    public void DisableFreeFallFromGround()
    {
        IsFreeFallFromGround = false;

        if (this.collider != null)
        {
            this.collider.enabled = true;
        }
    }

    /// <summary>
    /// 获取当前脚底下的材质
    /// </summary>
    /// <returns></returns>
    public GroundMaterial GetCurrentGroundMaterial()
    {
        // Only a DungeonStage carries a material graph; every other stage, and a stage without a
        // graph, reports Default.
        if (Singleton<StageMgr>.Instance.Stage is DungeonStage)
        {
            PF.MaterialGraph materialGraph = (Singleton<StageMgr>.Instance.Stage as DungeonStage).MaterialGraph;
            if (materialGraph != null)
            {
                return materialGraph.GetMaterialTag(this.Position);
            }
        }

        return GroundMaterial.Default;
    }

    /// <summary>
    /// 关卡在缩放或者位移的时候需要更新技能特效
    /// </summary>
    /// <param name="_force"></param>
    public void SyncSKillEffect(bool _force)
    {
        if (SFXEventHelperCache != null)
        {
            SFXEventHelperCache.SyncSkillEffectPostion(_force);
        }
    }

    /// <summary>
    /// 【展厅】模型是否显示
    /// </summary>
    /// <param name="_show"></param>
    public void ShowModel(bool _show, bool _protected = false)
    {
        // Strips the "(Clone)" suffix Unity adds to instantiated objects, so "Actor_101(Clone)"
        // looks up the child "Actor_101". _protected is not read.
        string name_ = base.name.IndexOf("(Clone)") != -1 ? base.name.Substring(0, base.name.IndexOf("(Clone)")) : base.name;
        if (__race_model == null)
        {
            // The child is searched for only until a first search succeeds; after that the cached
            // transform is reused even if the object is renamed.
            __race_model = base.transform.Find(name_);
        }

        // SetActive is called only when the visibility actually changes.
        if (__race_model != null && __race_model.gameObject.activeSelf != _show)
        {
            __race_model.gameObject.SetActive(_show);
        }
    }

    /// <summary>
    /// 【展厅】 模型武器资源数组，
    /// 
    /// 怪物模型（1123） 是一个怪 有五把武器（展厅模型文件里的每个武器的sharemMaterial不同）
    /// 其他英雄是ok的（展厅模型文件里的每个武器的sharemMaterial 相同）
    /// 所以现在暂时 只做 一个情况 
    /// </summary>
    private GameObject[] weaponArr = new GameObject[WeaponNum];

    /// <summary>
    /// 【展厅】储存当前model 的race 模型
    /// </summary>
    private Transform __race_model = null;

    /// <summary>
    /// 换武器
    /// </summary>
    /// <param name="_refdata"></param>
    public void Changeweapon(RefActor _refdata, int _weapon)
    {
        // The weapon children are looked up once, on the first call, using the ModelId passed
        // then; later calls reuse them. Each child "Race_{ModelId}_Weapon_1" to "_3" must exist,
        // since .gameObject is read from every Find result.
        if (weaponArr[0] == null)
        {
            for (int i = 0; i < WeaponNum; i++)
            {
                weaponArr[i] = base.transform.Find(StringUtil.StringBuild("Race_", _refdata.ModelId, "_Weapon_", i + 1)).gameObject;
            }
        }
        //把重复的武器隐藏
        for (int i = 0; i < WeaponNum; i++)
        {
            if (weaponArr[i] != null)
            {
                // Only the chosen weapon stays active; for example _weapon 1 shows
                // "Race_x_Weapon_2" and hides the other two.
                weaponArr[i].SetActive(_weapon == i);
            }
        }

        // The old weapon material is handed back to MaterialFactory before the new one is
        // assigned.
        if (WeaponRender.material)
        {
            Singleton<MaterialFactory>.Instance.Release(WeaponRender.material);
        }
        //加载不同材质
        if (weaponArr[_weapon] != null)
        {
            // From here on WeaponRender refers to the selected weapon's renderer, so later
            // material swaps and the dissolve affect that weapon.
            WeaponRender = weaponArr[_weapon].renderer;

            // Always uses the GUI suffix and an index one above _weapon, for example model 101
            // with _weapon 0 loads "Race_101_wep_GUI_1".
            Material weaponShare = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(StringUtil.StringBuild("Race_", _refdata.ModelId, "_wep_", __suffix_ui, "_", _weapon + 1));
            if (weaponShare != null)
            {
                WeaponRender.material = weaponShare;
            }
        }
    }

    /// <summary>
    /// 初始化展厅模型
    /// </summary>
    /// <param name="_refdata">模型参数</param>
    /// <param name="_mat">Mat材质</param>
    public void Exhibition(bool _exhibition, RefActor _refdata, ActorMatType _mat = ActorMatType.InGame)
    {
        // Also read by OnEnable and IsAttackComplete, so it must be set before the actor is
        // enabled to take effect there.
        this.exhibition = _exhibition;

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        string asset_name;
        if (_exhibition)
        {
            // Exhibition mode uses its own controller, turns the AI off, forces the model visible
            // and switches to GUI materials.
            asset_name = "Exhibition_" + _refdata.ModelId + "_Animator_Controller";
            this.EnableAIControl(false);

            animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController(asset_name);

            ShowModel(true);

            SwitchMatByType(ActorMatType.GUI, _refdata);
        }
        else
        {
            asset_name = "Actor_" + _refdata.ModelId + "_Animator_Controller";

            //UGC关卡中,如果不是怪物模型也用ugc的状态机
            if (_refdata.ActorType == EActorType.UGCBuild || (_refdata.ModelId >= 860 && _refdata.ModelId <= 865))
            {
                // The UGC controller is loaded even when a controller is already assigned.
                animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_UGCAnimatorController(asset_name);
            }
            else if (animator.runtimeAnimatorController == null)
            {
                // The battle controller is loaded only when none is assigned, so a controller set
                // earlier is kept.
                animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(asset_name);
            }

            // SwitchMatByType does nothing when the requested type equals the one recorded last.
            SwitchMatByType(_mat, _refdata);
        }

    }

    #region 语法糖

    private bool netHeroJudgeInput
    {
        get
        {
            // True outside multi-player dungeons and when no NetHero exists for this InstId;
            // otherwise it is that NetHero's JudgeInput value.
            bool ret = true;
            if (Singleton<StageMgr>.Instance.Stage is MultiDungeonStage)
            {
                NetHero _netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)this.InstId);
                if (_netHero != null)
                {
                    return _netHero.JudgeInput;
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// 【语法糖】 能否接受控制输入
    /// 即 是否是当前状态下能够控制角色的行为。主要用在是否进入某种状态。
    /// 
    /// 比方说普通的攻击动作，或者翻滚动作 在奥义技能释放的过程中是取消不掉的。
    /// </summary>
    /// <returns></returns>
    protected bool CheckCanMove()
    {
        // Every check must pass. Calling the UnderControlMgr property before reading the
        // underControlMgr field ensures the manager exists by the time the field is dereferenced.
        return
            Singleton<StageMgr>.Instance.Stage != null
            && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value
            && !__born_protecting
            && netHeroJudgeInput
            && !NewTeamSkillMgr.Instance.TeamSkillCasting
            && IsNormal
            && !IsNextToAttack
            && UnderControlMgr.CanAcceptMoveInput
            && underControlMgr.CanMove;
    }


    /// <summary>
    /// 【语法糖】 能否移动
    /// 
    /// 现在判定这个要加上 被控制状态下的addtion  通过buff 来判断，若被控制 取消快速操作
    /// 
    /// 朝向的控制逻辑在
    /// TouchRotationHelper 这个类里。 但是行为还是在 Actor 里处理的。
    /// </summary>
    /// <returns></returns>
    public ICatMoveHandler GetMoveHandler()
    {
        AnimatorState c_animatorState = GetCurrentAnimatorState();
        // A state that does not implement ICatMoveHandler makes the cast return null, so callers
        // get null in that case as well.
        if (c_animatorState != null && CheckCanMove())
        {
            return c_animatorState as ICatMoveHandler;
        }
        return null;
    }

    /// <summary>
    /// 【语法糖】 是否能使用技能
    /// 
    /// 现在判定这个要加上 被控制状态下的addtion  通过buff 来判断，若被控制 取消快速操作
    /// </summary>
    /// <returns>The skill handler.</returns>
    public ISkillInputHandler GetSkillHandler(int _skill_id = 0)
    {
        AnimatorState c_animatorState = GetCurrentAnimatorState();

        bool skillIdUnlock = true;

        // Skill unlock checks are skipped in Novice dungeons, in unit tests and on NewHero stages;
        // everywhere else a current dungeon stage must exist.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice && !CatGame.IsUnitTest() &&
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().StageData.dungeonType != EDungeonType.NewHero)
        {
            // Skill id 0 and any id listed in normalAttack always count as unlocked.
            if (_skill_id != 0 &&
                !ActorData.Refdata.normalAttack.Contains(_skill_id) /*普通攻击永远合格*/)
            {
                // Attacking players are checked against BizHero, and attackers of other kinds stay
                // unlocked; defending players in AsyncBattle are checked against the async arena
                // data.
                if (actorData.FighterType == EFighterType.Attacker)
                {
                    if (actorData.ActorType == EActorType.Player)
                    {
                        skillIdUnlock = HeroModule.BizHero.IsSkillUnlock(ActorData.Refdata.Id, _skill_id);
                    }
                }
                else if (actorData.ActorType == EActorType.Player &&
                         Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
                {
                    IAsyncArenaData asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                    skillIdUnlock = asyncArenaData.GetHeroLevelSkillUnlock(ActorData.Refdata.Id, _skill_id);
                }
            }
        }

        // Unlike CheckCanMove this does not consult IsNextToAttack or CanMove; it requires
        // CanCastSkill, and it reads the underControlMgr field directly, which needs OnInit to
        // have run.
        if (Singleton<StageMgr>.Instance.Stage != null && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value
            && !__born_protecting
            && netHeroJudgeInput
            && !NewTeamSkillMgr.Instance.TeamSkillCasting
            && c_animatorState != null
            && c_animatorState is ISkillInputHandler
            && IsNormal
            && underControlMgr.CanCastSkill)
        {
            if (skillIdUnlock)
            {
                return c_animatorState as ISkillInputHandler;
            }
        }

        return null;
    }

    /// <summary>
    /// 动画时间状态 控制特效播放使用
    /// </summary>
    /// <returns></returns>
    public IAnimationEventHandler GetAnimationEventHandler()
    {
        // No gating is applied, so animation events keep reaching the current state during show
        // time and team skills.
        AnimatorState c_animatorState = GetCurrentAnimatorState();
        if (c_animatorState != null
            && c_animatorState is IAnimationEventHandler)
        {
            return c_animatorState as IAnimationEventHandler;
        }
        return null;
    }

    /// <summary>
    /// 【语法糖】 能否切换队长
    /// 
    /// 不能让玩家有切换队长的语音操作 （换角）只能AI 触发
    /// </summary>
    /// <returns></returns>
    public ISwitchCaptain GetSwitchHandler()
    {
        AnimatorState c_animatorState = GetCurrentAnimatorState();
        // Born protection and IsNormal are not checked here, unlike the move and skill handlers.
        if (Singleton<StageMgr>.Instance.Stage != null && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value
            && !NewTeamSkillMgr.Instance.TeamSkillCasting
            && c_animatorState != null
            && c_animatorState is ISwitchCaptain
            && underControlMgr.CanSwitchCaptain)
        {
            return c_animatorState as ISwitchCaptain;
        }
        return null;
    }
    #endregion

    /// <summary>
    /// 动作树追踪
    /// </summary>
    /// <returns></returns>
    public ICatAITracking GetTrackingHandler()
    {
        AnimatorState c_animatorState = GetCurrentAnimatorState();
        // Same gate as movement except that born protection, NetHero input judging and
        // IsNextToAttack are not checked.
        if (Singleton<StageMgr>.Instance.Stage != null && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value
            && !NewTeamSkillMgr.Instance.TeamSkillCasting
            && c_animatorState != null
            && c_animatorState is ICatAITracking
            && IsNormal
            && underControlMgr.CanMove)
        {
            return c_animatorState as ICatAITracking;
        }
        return null;
    }

    /// <summary>
    /// 获取当前动画状态机
    /// </summary>
    /// <returns> 返回当前角色 所处的动画状态机状态 </returns>
    public AnimatorState GetCurrentAnimatorState()
    {
        if (this.animatorFSM == null)
        {
            return null;
        }
        List<fsm.State> currentStates = animatorFSM.stateMachine.CurrentStates;
        // More than one current state only triggers a warning; the first one is used.
        if (currentStates.Count > 1)
        {
            CatDebugger.LogWarning("状态机当前状态数大于 1");
        }
        if (currentStates.Count == 0)
        {
            return null;
        }
        // A first state that is not an AnimatorState yields null through the as cast.
        return currentStates[0] as AnimatorState;
    }

    /// <summary>
    /// 是否被控制，决定着受击者接不接受
    /// hitEffect 的机制
    /// </summary>
    /// <returns><c>true</c>, if accept hit effect was ised, <c>false</c> otherwise.</returns>
    public bool IsAcceptHitEffect()
    {
        // Reads the field directly, so OnInit must have created the manager.
        return underControlMgr.IsAcceptHitEffect;
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void PauseAnimatorFSM()
    {
        if (this.animatorFSM != null)
        {
            animatorFSM.stateMachine.Pause();
        }
    }

    /// <summary>
    /// 继续
    /// </summary>
    public void ResumeAnimatorFSM()
    {
        if (this.animatorFSM != null)
        {
            animatorFSM.stateMachine.Resume();
        }
    }

    /// <summary>
    ///  清除减益状态
    /// </summary>
    public void ClearNegative()
    {
        // Stand runs first, which also stops any running path finding, before the control states
        // and debuffs are cleared.
        Stand();

        // 清除角色可能存在的异常状态
        underControlMgr.DellAllUnderControl();
        // 减益效果
        List<int> keyList = new List<int>(actorData.BuffMgr.BuffDict.Keys);
        // The keys are copied into a list first, so DelBuff can change BuffDict while the loop
        // walks it.
        List<BuffEffect> _list;
        BuffEffect _be;
        for (int j = 0; j < keyList.Count; j++)
        {
            _list = actorData.BuffMgr.BuffDict[keyList[j]];
            // Walking each list from its end keeps the remaining indices valid if DelBuff removes
            // the entry from that list.
            for (int i = _list.Count - 1; i >= 0; i--)
            {
                _be = _list[i];
                // A buff counts as negative when either value is below zero: Val -10 with ValPer 0
                // is removed, Val 5 with ValPer -20 is removed, and Val 5 with ValPer 0 stays.
                if (_be.Refdata.Val < 0 || _be.Refdata.ValPer < 0)
                {
                    actorData.BuffMgr.DelBuff(_be);
                }
            }
        }
        // Every damage-over-time effect is cleared, whether or not it counts as negative.
        actorData.DotMgr.Clear();
    }

    #region 以下代码只是一些动画切换的方式

    #region animatorcontroller override

    /// <summary>
    /// 缓存最初的animator.runtimeAnimatorController
    /// </summary>
    private RuntimeAnimatorController __cacheRuntimeAnimatorController = null;

    /// <summary>
    /// 替换动画片段，再次调用时还原最初的状态机
    /// </summary>
    /// <param name="_replaced_clip_names">要替换的动画 Name.</param>
    /// <param name="_new_clip_names">替换的动画名称</param>
    public void ChangeAnimationClip(string[] _replaced_clip_names, string[] _new_clip_names)
    {
        // Works as a toggle: when an original controller is cached, the call restores it and
        // ignores both arguments.
        if (__cacheRuntimeAnimatorController != null)
        {
            Animator.runtimeAnimatorController = __cacheRuntimeAnimatorController;
            __cacheRuntimeAnimatorController = null;
            IsAttackComplete = true;
            return;
        }

        //对动画机状态修改
        __cacheRuntimeAnimatorController = this.Animator.runtimeAnimatorController;

        string oldClip, newClip;

        AnimatorOverrideController newController = new AnimatorOverrideController();
        newController.runtimeAnimatorController = __cacheRuntimeAnimatorController;

        // Names are paired by index, so _new_clip_names needs at least as many entries as
        // _replaced_clip_names. Clips are loaded for this actor's model id.
        for (int i = 0; i < _replaced_clip_names.Length; i++)
        {
            oldClip = _replaced_clip_names[i];
            newClip = _new_clip_names[i];

            AnimationClip clip = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(this.ActorData.Refdata.ModelId, newClip);
            newController[oldClip] = clip; //替换动画并起名
        }

        Animator.runtimeAnimatorController = newController;

        // Both branches mark the attack complete, so an attack that was running when the clips
        // change is treated as finished.
        IsAttackComplete = true;
    }

    /// <summary>
    /// Unlike the instance version, it caches nothing: it wraps whatever controller is assigned,
    /// which may already be an override, and offers no restore.
    /// </summary>
    public static void ChangeAnimationClip(Animator toChangeAnimator, int modelId, string[] _replaced_clip_names, string[] _new_clip_names)
    {
        string oldClip, newClip;
        AnimatorOverrideController newController = new AnimatorOverrideController();
        newController.runtimeAnimatorController = toChangeAnimator.runtimeAnimatorController;

        for (int i = 0; i < _replaced_clip_names.Length; i++)
        {
            oldClip = _replaced_clip_names[i];
            newClip = _new_clip_names[i];

            AnimationClip clip = Singleton<LocalAssetMgr>.Instance.Load_AnimationClip(modelId, newClip);
            newController[oldClip] = clip; //替换动画并起名
        }

        toChangeAnimator.runtimeAnimatorController = newController;
    }

    #endregion

    #endregion

    #region 材质相关

    /// <summary> 二期更换材质算法变动，重构角色视口材质逻辑 </summary>
    protected virtual void SwitchMat(string _part1, string _part2, bool _needInstantiate, RefActor _refData = null)
    {
        Material share;
        string asset_name;

        var tmpStage = Singleton<StageMgr>.Instance.Stage;
        // Mobs and elites on NewUGCDungeonStage use the plain names without the colour variant and
        // return before the player weapon logic.
        if (tmpStage is NewUGCDungeonStage && ActorData != null)
        {
            if (ActorData.ActorType == EActorType.Mob || ActorData.ActorType == EActorType.Elite)
            {
                if (BodyRender != null)
                {
                    if (BodyRender.material)
                    {
                        Singleton<MaterialFactory>.Instance.Release(BodyRender.material);
                    }
                    asset_name = string.Format(__actorMat, _part1, _part2);
                    share = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(asset_name);
                    if (share != null)
                    {
                        // The loaded shared material only decides whether anything is assigned;
                        // with _needInstantiate set, the renderer instead gets MaterialFactory.Get
                        // for the same name.
                        BodyRender.material = !_needInstantiate ? share : Singleton<MaterialFactory>.Instance.Get(asset_name);
                    }
                }

                if (WeaponRender != null)
                {
                    if (WeaponRender.material)
                    {
                        Singleton<MaterialFactory>.Instance.Release(WeaponRender.material);
                    }
                    // The weapon name puts "_2" after the suffix, for example
                    // "Race_101_wep_Game_2".
                    asset_name = StringUtil.StringBuild("Race_", _part1, "_wep_", _part2, "_2");
                    share = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(asset_name);
                    if (share != null)
                    {
                        WeaponRender.material = !_needInstantiate ? share : Singleton<MaterialFactory>.Instance.Get(asset_name);
                    }
                }
                return;
            }
        }

        if (BodyRender != null)
        {
            if (BodyRender.material)
            {
                Singleton<MaterialFactory>.Instance.Release(BodyRender.material);

            }
            asset_name = string.Format(__actorMat, _part1, _part2);    // 灰度材质
            string plainName = asset_name;
            // A RefActorColor entry with non-zero actorId and color selects a coloured variant;
            // when that material cannot be loaded, the plain name is loaded instead.
            if (_refData != null && _refData.Id != 0)
            {
                RefActorColor refActorColor = RefActorColor.GetRefData(_refData.Id);
                if (refActorColor != null && refActorColor.actorId != 0 && refActorColor.color != 0)
                {
                    // For example "Race_101_Game" with color 2 becomes "Race_101_Game_2".
                    asset_name = StringUtil.StringBuild(asset_name, "_", refActorColor.color.ToString());
                }
            }
            share = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(asset_name);
            if (share != null)
            {
                BodyRender.material = !_needInstantiate ? share : Singleton<MaterialFactory>.Instance.Get(asset_name);
            }
            else
            {
                share = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(plainName);
                if (share != null)
                {
                    BodyRender.material = !_needInstantiate ? share : Singleton<MaterialFactory>.Instance.Get(plainName);
                }
            }
        }

        if (WeaponRender != null)
        {
            // _refData is read without a null check whenever a WeaponRender exists. Players take
            // their weapon from BizHero through Changeweapon, which always uses GUI materials and
            // ignores _part2.
            if (_refData.ActorType == EActorType.Player)
            {
                Changeweapon(_refData, HeroModule.BizHero.GetUniqueWeapon(_refData.Id));
            }
            else
            {
                if (WeaponRender.material)
                {
                    Singleton<MaterialFactory>.Instance.Release(WeaponRender.material);
                }
                asset_name = StringUtil.StringBuild("Race_", _part1, "_wep_", _part2, "_2"); // 战斗武器统一为灰度材质
                share = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(asset_name);
                if (share != null)
                {
                    WeaponRender.material = !_needInstantiate ? share : Singleton<MaterialFactory>.Instance.Get(asset_name);
                }
            }
        }
    }

    /// <summary>
    /// Holds the last type passed to either SwitchMatByType overload; a request for the same type
    /// returns without reloading.
    /// </summary>
    private ActorMatType __currentMat;

    public ActorMatType CurrentMatType { get { return __currentMat; } protected set { __currentMat = value; } }
    /// <summary>
    /// Unlike the RefActor overload, the UGC colours come from the current actorData's model rather
    /// than _modelId, and the RefActor passed on is RefActor.GetRefData(_modelId).
    /// </summary>
    public void SwitchMatByType(ActorMatType _matType, int _modelId)
    {
        if (__currentMat == _matType)
        {
            return;
        }

        RefUgcColor ugcColor;
        bool needInstantiate = false;
        string suffix1 = _modelId.ToString();
        string suffix2 = string.Empty;
        RefActor refActor1;
        // InGame, UGC and Dead types ask for instanced materials; GUI, Ice and Map use shared
        // ones; Npc leaves the suffix empty and uses a shared material.
        switch (_matType)
        {
            case ActorMatType.InGame:
                suffix2 = __suffix_game;
                needInstantiate = true;
                break;
            case ActorMatType.GUI:
                suffix2 = __suffix_ui;
                break;
            case ActorMatType.Ice:
                suffix2 = __suffix_ice;
                break;
            case ActorMatType.UGCAttack:
                ugcColor = RefUgcColor.GetRefData(actorData.Refdata.ModelId);
                suffix2 = string.Format(__ugc_suffix_game, ugcColor.AtkColor);
                needInstantiate = true;
                break;
            case ActorMatType.UGCDefend:
                ugcColor = RefUgcColor.GetRefData(actorData.Refdata.ModelId);
                suffix2 = string.Format(__ugc_suffix_game, ugcColor.DefColor);
                needInstantiate = true;
                break;
            case ActorMatType.Map:
                suffix2 = __suffix_map;
                break;
            case ActorMatType.UGCAttackDead:
                ugcColor = RefUgcColor.GetRefData(actorData.Refdata.ModelId);
                suffix2 = string.Format(__ugc_suffix_game, ugcColor.AtkColor);
                needInstantiate = true;
                break;
            case ActorMatType.UGCDefendDead:
                ugcColor = RefUgcColor.GetRefData(actorData.Refdata.ModelId);
                suffix2 = string.Format(__ugc_suffix_game, ugcColor.DefColor);
                needInstantiate = true;
                break;
            case ActorMatType.Dead:
                suffix2 = __suffix_dead;
                needInstantiate = true;
                break;
            case ActorMatType.Npc:
                
                break;
        }

        // The type is recorded before SwitchMat runs, so even if nothing loads, a repeated request
        // for the same type is skipped.
        __currentMat = _matType;
        refActor1 = RefActor.GetRefData(_modelId);
        SwitchMat(suffix1, suffix2, needInstantiate, refActor1);
    }

    /// <summary>
    /// 切换角色材质,切换共享材质 _actor
    /// </summary>
    /// <param name="_matType">材质类型</param>
    /// <param name="_refActor">角色配置</param>
    public virtual void SwitchMatByType(ActorMatType _matType, RefActor _refActor)
    {
        if (__currentMat == _matType)
        {
            return;
        }

        RefUgcColor ugcColor;

        bool needInstantiate = false;
        string suffix1 = _refActor.ModelId.ToString();
        string suffix2 = string.Empty;
        switch (_matType)
        {
            case ActorMatType.InGame:
                suffix2 = __suffix_game;
                needInstantiate = true;
                break;
            case ActorMatType.GUI:
                suffix2 = __suffix_ui;
                break;
            case ActorMatType.Ice:
                suffix2 = __suffix_ice;
                break;
            case ActorMatType.UGCAttack:
                ugcColor = RefUgcColor.GetRefData(_refActor.ModelId);
                suffix2 = string.Format(__ugc_suffix_game, ugcColor.AtkColor);
                needInstantiate = true;
                break;
            case ActorMatType.UGCDefend:
                ugcColor = RefUgcColor.GetRefData(_refActor.ModelId);
                suffix2 = string.Format(__ugc_suffix_game, ugcColor.DefColor);
                needInstantiate = true;
                break;
            case ActorMatType.Map:
                suffix2 = __suffix_map;
                break;
            case ActorMatType.UGCAttackDead:
                ugcColor = RefUgcColor.GetRefData(_refActor.ModelId);
                suffix2 = string.Format(__ugc_suffix_game, ugcColor.AtkColor);
                needInstantiate = true;
                break;
            case ActorMatType.UGCDefendDead:
                ugcColor = RefUgcColor.GetRefData(_refActor.ModelId);
                suffix2 = string.Format(__ugc_suffix_game, ugcColor.DefColor);
                needInstantiate = true;
                break;
            case ActorMatType.Dead:
                suffix2 = __suffix_dead;
                needInstantiate = true;
                break;
            case ActorMatType.Npc:
                
                break;
        }
        // Recorded before the swap, as in the int overload.
        __currentMat = _matType;
        SwitchMat(suffix1, suffix2, needInstantiate, _refActor);
    }


    #endregion

    #region 技能操作
    /// <summary>
    /// 动画执行速度(提供动画机操作权，否则AnimatorSpeed无法设置)
    /// </summary>
    public float AnimatorSpeed
    {
        get
        {
            // Reads 0 when there is no Animator, and a value set then is dropped.
            if (this.Animator != null)
            {
                return this.Animator.speed;
            }

            return 0f;
        }

        set
        {
            if (this.Animator != null)
            {
                Animator.speed = value;
            }
        }
    }

    /// <summary>
    /// 能否执行攻击指令
    /// </summary>
    /// <returns></returns>
    public bool CheckComboAttack()
    {
        // Normal attacks need only IsNormal; they have no cooldown check here.
        if (!IsNormal)
        {
            return false;
        }

        return true;
    }

    public bool CheckSpecialSkill()
    {
        if (!IsNormal)
        {
            return false;
        }

        // The offsetting skill must exist in SkillMgr and be off cooldown at Time.time; a missing
        // entry counts as locked.
        ActorSkillInfo skillInfo = ActorData.SkillMgr.GetSkillInfo(ActorData.Refdata.OffsettingSkillId);
        //没有解锁
        if (skillInfo == null || !skillInfo.CheckSkillCanUse(Time.time))
        {
            return false;
        }

        return true;
    }

    public bool CheckMobaSkill(ActorMobaSkillInfo _info)
    {
        if (!IsNormal)
        {
            return false;
        }

        if (_info == null || !_info.CheckMobaSkillCanUse(Time.time))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 执行普通攻击
    /// </summary>
    /// <returns></returns>
    public bool DoCommonAttack()
    {
        if (!CheckComboAttack())
        {
            return false;
        }

        // Online play sends only the cast request with skill 0; splits repeat the attack only on
        // the offline path.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            Singleton<NetBattleMgr>.Instance.CastAttack((ushort)InstId, 0);
        }
        else
        {
            // Without a target, the attack aims one unit ahead of the actor along its facing.
            if (TargetActor != null)
            {
                (actionController as ActorActionCtrl).CMD_Attack(ActionCmd.Attack(TargetActor, 0));
            }
            else
            {
                (actionController as ActorActionCtrl).CMD_Attack(ActionCmd.Attack(Position + Direction, 0));
            }
            //分身也进行一次攻击
            for (int i = 0; i < Splits.Count; i++)
            {
                BodySplitController splitAi = Splits[i].SplitController;
                if (splitAi != null)
                {
                    splitAi.DoCommonAttack();
                }
            }

        }

        return true;
    }

    /// <summary>
    /// 执行特殊技能
    /// </summary>
    /// <returns></returns>
    public bool DoCastSpecialSkill()
    {
        if (!CheckSpecialSkill())
        {
            return false;
        }

        // _direction keeps the facing from before the joystick override, flattened to y = 0; that
        // vector is what the network cast or the roll command receives.
        UnityEngine.Vector3 _direction = Direction;

        if (PlayerInputListener.Instance.IsTouched && PlayerInputListener.Instance.JoystickDir != Vector3.zero)
        {
            //特殊技能朝向先按照摇杆方向滚动
            Direction = PlayerInputListener.Instance.JoystickDir;
        }

        _direction.y = 0;
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            // A NetHero for this InstId must exist in online play.
            NetHero _netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)InstId);

            _netHero.CastSpecialSkill(_direction);
        }
        else
        {
            (actionController as ActorActionCtrl).Stop();
            (actionController as ActorActionCtrl).CMD_Roll(ActionCmd.Roll(_direction, 0f));
        }

        return true;
    }
    #region moba 技能 释放
    public bool DoCastMobaSkill(int _index)
    {
        // An index past the end of mobaSkillIds returns false; otherwise MobaSkillManager decides
        // whether the cast happens.
        if (_index >= ActorData.Refdata.mobaSkillIds.Count)
        {
            return false;
        }

        int c_skillId = ActorData.Refdata.mobaSkillIds[_index];

        if (Singleton<MobaSkillManager>.Instance.CastMobaSkill(c_skillId))
            return true;
        else
        {
            return false;
        }
    }

    #endregion

    private bool CheckRageSkill(ActorSkillInfo _skillInfo)
    {
        if (!IsNormal)
        {
            return false;
        }

        if (_skillInfo == null || !_skillInfo.CheckSkillCanUse(Time.time))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 执行怒气技
    /// </summary>
    /// <param name="_index">释放怒气技的索引</param>
    /// <returns> 是否执行释放 </returns>
    public bool DoRageSkill(int _index)
    {
        // The Pattern 1 lookup always runs, so RageSkill_1_Ids must have an entry at _index even
        // when Pattern 2 replaces the choice.
        int _skillId = actorData.Refdata.RageSkill_1_Ids[_index];
        ActorSkillInfo skillInfo = actorData.SkillMgr.GetRageSkill_1_Info(_skillId);
        if (__pattern_type == PatternType.Pattern2)
        {
            _skillId = actorData.Refdata.RageSkill_2_Ids[_index];
            skillInfo = actorData.SkillMgr.GetRageSkill_2_Info(_skillId);
        }

        if (CheckRageSkill(skillInfo))
        {
            // Only the offline branch returns true; the online branch stops local actions, sends
            // the cast and reaches the final return false.
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                (actionController as ActorActionCtrl).Stop();
                Singleton<NetBattleMgr>.Instance.CastAttack((ushort)this.InstId, (ushort)skillInfo.SkillId);
            }
            else
            {
                (actionController as ActorActionCtrl).Stop();
                if (TargetActor != null)
                {
                    (actionController as ActorActionCtrl).CMD_Attack(ActionCmd.Attack(TargetActor, skillInfo.SkillId));
                }
                else
                {
                    (actionController as ActorActionCtrl).CMD_Attack(ActionCmd.Attack(Position + Direction, skillInfo.SkillId));
                }
                //分身也进行一次技能释放
                for (int i = 0; i < Splits.Count; i++)
                {
                    BodySplitController splitAi = Splits[i].SplitController;
                    if (splitAi != null)
                    {
                        // Splits receive the chosen skill id, not the index.
                        splitAi.DoRageSkill(skillInfo.SkillId);
                    }
                }

                return true;
            }
        }

        return false;
    }

    private bool CheckTeamSkill(ActorSkillInfo _skillInfo)
    {
        if (!IsNormal)
        {
            return false;
        }

        if (_skillInfo == null || !_skillInfo.CheckSkillCanUse(Time.time))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 执行组队技
    /// </summary>
    /// <returns></returns>
    public bool DoTeamSkill()
    {
        int _skillId = actorData.Refdata.TeamSkillId;
        ActorSkillInfo skillInfo = actorData.SkillMgr.GetSkillInfo(_skillId);
        if (CheckTeamSkill(skillInfo))
        {
            (actionController as ActorActionCtrl).Stop();
            // Attack turns the skill id into its action id and may create splits; the state is
            // then played directly, without waiting for a transition.
            this.Attack(_skillId);
            animator.Play(skillInfo.Refdata.AnimatorStateName, 0, 0f);
            /********* 组队技不能再这个阶段CD *********/
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 刷新攻击目标
    /// </summary>
    /// <param name="_sqrDist">距离的平方</param>
    /// <returns>自身已死亡时返回true</returns>
    public virtual bool RefreshTargetActor(float _sqrDist)
    {
        // The base version only clears the target of a dead or uninitialised actor and returns
        // true so that overrides can stop early.
        if (ActorData == null || ActorData.IsDead())
        {
            TargetActor = null;
            return true;
        }
        return false;
    }
    #endregion

    #region 外部使用得到的一些属性

    /// <summary>
    /// 寻路
    /// </summary>
    /// <param name="_TargetActor"></param>
    /// <param name="_distance"></param>
    /// <returns></returns>
    public bool TrackingTargetActor(Actor _TargetActor, float _distance)
    {
        if (pathFindingAI == null)
        {
            CatDebugger.LogError("pathFindingAI == null");
            return false;
        }

        // The path is set even when Run then refuses, for example while attacking or rolling, in
        // which case the method returns false.
        bool bGo = PathFindingAI.GoToTarget(_TargetActor.PathFindingAI, _distance);
        return bGo && Run();
    }

    /// <summary>
    /// 寻路移动到目标位置(传送的时候用，所以寻路出问题了直接瞬移)
    /// </summary>
    /// <param name="_Dest">目标位置</param>
    /// <returns></returns>
    public bool TrackingTargetPosition(UnityEngine.Vector3 _Dest)
    {
        // Only x and z reach the path finder; there is no null check on PathFindingAI here.
        bool bGo = PathFindingAI.GoToPosition(new PF.Vector(_Dest.x, _Dest.z));
        return bGo && Run();
    }

    /// <summary> 在动作树里，会取消 addition 的 hitEffect bout 效果,所以进bt 前要判断 是否允许播放AttacekddeaLl里判断播放余地的代码有 ，此处未写 </summary>
    /// <returns></returns>
    public virtual bool Hurt()
    {
        // These reaction methods set the action id and restart their state on layer 0; unlike Play
        // they leave the queued hit reaction on AttackedDeal untouched.
        NextBaseLayerAction = ActionObj.HurtState;
        Animator.Play(baseLayer_HurtHash, 0, 0f);
        return true;
    }

    /// <summary>
    /// 受击飞行
    /// </summary>
    /// <returns></returns>
    public virtual bool AttackedFly()
    {
        NextBaseLayerAction = AttackedFlyAction;
        Animator.Play(AttackedFly22StateName, 0, 0f);
        return true;
    }

    /// <summary>
    /// 击飞翻转
    /// </summary>
    /// <returns></returns>
    public virtual bool AttackedJuggle()
    {
        NextBaseLayerAction = AttackedJuggleAction;
        Animator.Play("KnockJuggle_1", 0, 0f);
        return true;
    }

    /// <summary>
    /// 重新开始下落（）下落过程中会会继续空中浮空时间计时器
    /// </summary>
    /// <returns></returns>
    public virtual bool AttackedRestartJuggleDown()
    {
        // Plays the same state and action id as AttackedJuggleDown.
        NextBaseLayerAction = AttackedJuggleDownAction;
        Animator.Play("KnockJuggle_2", 0, 0f);
        return true;
    }

    /// <summary>
    /// 击飞后下落状态
    /// </summary>
    /// <returns></returns>
    public virtual bool AttackedJuggleDown()
    {
        NextBaseLayerAction = AttackedJuggleDownAction;
        Animator.Play("KnockJuggle_2", 0, 0f);
        return true;
    }

    /// <summary>
    /// 落地状态
    /// </summary>
    /// <returns></returns>
    public virtual bool AttackedJuggleGround()
    {
        NextBaseLayerAction = AttackedJuggleGroundAction;
        Animator.Play("KnockJuggle_3", 0, 0f);
        return true;
    }

    /// <summary>
    /// 受击倒下
    /// </summary>
    /// <returns></returns>
    public virtual bool AttackedDown()
    {
        NextBaseLayerAction = AttackedDownAction;
        Animator.Play(AttackedDown_StateName, 0, 0f);
        return true;
    }

    public virtual bool BlackHole()
    {
        NextBaseLayerAction = BlackHoleAction;
        Animator.Play(BlackHole_StateName, 0, 0f);
        return true;
    }

    public virtual bool StandUp()
    {
        // StandUp, Roll, Show and Assault only record the action id and do not play a state
        // themselves.
        NextBaseLayerAction = StandUpAction;
        return true;
    }

    /// <summary>
    /// 翻滚
    /// </summary>
    /// <returns></returns>
    public virtual bool Roll()
    {
        NextBaseLayerAction = RollAction;
        return true;
    }

    /// <summary>
    /// 开场
    /// </summary>
    /// <returns></returns>
    public virtual bool Show()
    {
        NextBaseLayerAction = ShowAction;
        return true;
    }

    public virtual bool Vertigo()
    {
        // Goes through Play, so it also clears any queued hit reaction.
        return Play(VertigoStateName);
    }

    /// <summary>
    /// 胜利
    /// </summary>
    /// <returns></returns>
    public virtual bool Victory()
    {
        // Turns to face the camera and plays the state without changing NextBaseLayerAction.
        FaceDirectionImmediately(OrbitFollowCameraCtrl.Instance.cam.transform.position - this.Position);
        Animator.Play("Victory_6", 0, 0f);
        return true;
    }

    /// <summary>
    /// 倒地
    /// </summary>
    /// <returns></returns>
    public virtual bool Lie(bool _now = true)
    {
        // With _now false only the action id is recorded and no state is played.
        NextBaseLayerAction = LieAction;
        if (_now)
            Animator.Play(this.Lie_StateName, 0, 0f);
        return true;
    }

    /// <summary>
    /// 倒地受击
    /// </summary>
    /// <returns></returns>
    public virtual bool LieHurt()
    {
        // Already in a LieHurt state it plays LieHurt_2; lying plays LieHurt_1; knocked down or
        // flying plays LieHurt_1 but returns false; any other state does nothing and returns
        // false.
        if (AnimatorStateInfo_BaseLayer.IsName(LieHurt1_StateName) || AnimatorStateInfo_BaseLayer.IsName(LieHurt2_StateName))
        {
            LieHurt_2();
        }
        else if (AnimatorStateInfo_BaseLayer.IsTag(LieTag))
        {
            LieHurt_1();
        }
        else if (AnimatorStateInfo_BaseLayer.IsTag(KnockDownTag) || AnimatorStateInfo_BaseLayer.IsTag(KnockFlyTag))
        {
            LieHurt_1();
            return false;
        }
        else
        {
            return false;
        }

        return true;
    }

    public virtual bool LieHurt_1(bool _now = true)
    {
        NextBaseLayerAction = LieHurtAction_1;
        if (_now)
            Animator.Play(this.LieHurt1_StateName, 0, 0f);
        return true;
    }

    public virtual bool LieHurt_2(bool _now = true)
    {
        NextBaseLayerAction = LieHurtAction_2;
        if (_now)
            Animator.Play(this.LieHurt2_StateName, 0, 0f);
        return true;
    }

    /// <summary>
    /// 后仰 跳到状态机 这个状态的  归一化 normalTime 时间 开始播放
    /// </summary>
    /// <param name="_normalTime"></param>
    /// <returns></returns>
    public virtual bool knockBack(float _normalTime = -1f)
    {
        // A negative time restarts the state; otherwise it plays from that normalised point, for
        // example 0.5 starts halfway through.
        NextBaseLayerAction = AttackedBackAction;
        if (_normalTime < 0)
        {
            Animator.Play(AttackedBack_StateName, 0, 0f);
        }
        else
        {
            Animator.Play(this.AttackedBack_StateName, 0, _normalTime);
        }
        return true;
    }

    /// <summary>
    /// 冲锋 
    /// </summary>
    /// <returns></returns>
    public virtual bool Assault()
    {
        NextBaseLayerAction = ActorAssaultState;
        return true;
    }

    #endregion

    #region 特殊动作相关

    /// <summary>
    /// Set by OnNextTeamComboTrigger and cleared again at the start of each OnAttackAction.
    /// </summary>
    private bool __nextTeamComboTrigger;

    public bool NextTeamComboTrigger { get { return __nextTeamComboTrigger; } }

    /// <summary>
    /// 组队技连击动作期间的期待 中期待键位的输入 获取到 则认为可以进下一个动作
    /// </summary>
    public void OnNextTeamComboTrigger()
    {
        __nextTeamComboTrigger = true;
    }

    #endregion

    #region 获取技能状态
    public virtual int GetCurrentSkillId()
    {
        // Returns 0 when there is no SFXEventHelper, so the skill lookups that follow find
        // nothing.
        if (this.SFXEventHelperCache != null)
        {
            return this.SFXEventHelperCache.CurrentSkillId;
        }

        return 0;
    }

    public virtual int GetLastSkillId()
    {
        if (this.SFXEventHelperCache != null)
        {
            return this.SFXEventHelperCache.LastSkillId;
        }

        return 0;
    }

    /// <summary>
    /// 停止当前的技能(强行打断)
    /// </summary>
    public void StopCurrentSkill()
    {
        int skillId = GetCurrentSkillId();

        if (skillId != 0)
        {
            // Only the skill's named effect is stopped; the animation itself keeps playing.
            var skillInfo = ActorData.SkillMgr.GetSkillInfo(skillId);
            if (skillInfo != null)
            {
                if (!string.IsNullOrEmpty(skillInfo.skillEffectName))
                {
                    Singleton<SFXPlay>.Instance.Stop(gameObject, skillInfo.skillEffectName);
                }
            }

            // The message goes out only when actor.ActorType is not Mob. objParams is a shared
            // buffer that every message from this actor reuses, so receivers see its contents
            // replaced by the next send.
            if (actor.ActorType != EActorType.Mob)
            {
                //技能被终止了 可能被红拉，眩晕 等，虽然播放了 但是并没有成功释放
                objParams[0] = GetCurrentSkillId();
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorSkillInterruptted, objParams);
            }
        }
    }

    /// <summary>
    /// 根据技能id获取动作id
    /// </summary>
    public int GetSkillActionId(int _skillId)
    {
        // Unknown skills map to action 0.
        if (skillToActionIdDict.ContainsKey(_skillId))
        {
            return skillToActionIdDict[_skillId];
        }
        return 0;
    }

    /// <summary>
    /// 根据动作id获取技能id
    /// </summary>
    public int GetActionSkillId(int _actionId)
    {
        if (actionToSkillIdDict.ContainsKey(_actionId))
        {
            return actionToSkillIdDict[_actionId];
        }
        return 0;
    }

    /// <summary>
    /// 根据技能序号获取技能id
    /// </summary>
    public virtual int GetSkillIdFromSkillIndex(int _skillIndex)
    {
        // Indexes 9001 and 9002 are looked up directly, and the indexer throws when they are
        // absent. Other indexes are offset by 2000, so index 3 becomes action 2003, and an
        // unmapped action gives skill 0.
        if (_skillIndex == 9002 || _skillIndex == 9001)
        {
            return actionToSkillIdDict[_skillIndex];
        }
        return GetActionSkillId(ActorSkillIdBase + _skillIndex);
    }

    /// <summary>
    /// 技能动作的归一化时间
    /// </summary>
    public float GetSkillNormalizeTime(int _skillId)
    {
        // An unknown skill turns into action 0 before the time is read.
        int actionId = GetSkillActionId(_skillId);
        return GetActionNormalizeTime(actionId);
    }
    #endregion

    #region 血条与飘字

    /// <summary>
    /// 初始化血条
    /// </summary>
    /// <param name="_isAlwaysShowLifeBar">是否一直显示血条</param>
    /// <param name="_name">任务目标显示的名字</param>
    public void InitLifeBar(bool _isAlwaysShowLifeBar = false, string _name = "")
    {
        // 分身不显示血条
        if (name.IndexOf("split") != -1)
        {
            // Splits are skipped, because CreateSplit names them with "_split_".
            return;
        }

        // An existing bar is kept; HideLifeBar must run first to change its style.
        if (this.LifeBar != null)
        {
            return;
        }

        switch (actorData.ActorType)
        {
            case EActorType.Player:
                // Players on PlayerLayer get a TaskTarget bar with _name when it must always show,
                // and otherwise an OwnHero bar; players on any other layer get EnemyHero.
                if (actorlayer == Layer.PlayerLayer)
                {
                    if (_isAlwaysShowLifeBar)
                    {
                        this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.TaskTarget, _isAlwaysShowLifeBar, _name);
                    }
                    else
                    {
                        this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.OwnHero, _isAlwaysShowLifeBar, string.Empty);
                    }
                }
                else
                {
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.EnemyHero, _isAlwaysShowLifeBar, string.Empty);
                }
                break;
            case EActorType.Mob:
            case EActorType.Elite:
                // UserData must be a UnitData when it is set. Outside UGC mode, the always-show
                // flag is ignored for mobs and elites.
                if (ActorData.UserData != null && (ActorData.UserData as UnitData).IsShowSuperArmorBar)
                {
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.MobWithSuperArmor, false, string.Empty);
                }
                else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                {
                    LifeBarStyle ugcStyle = actorData.FighterType == EFighterType.Attacker ? LifeBarStyle.UGCAttack : LifeBarStyle.UGCDefence;
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, ugcStyle, _isAlwaysShowLifeBar, string.Empty);
                }
                else if (actorData.FighterType == EFighterType.Attacker)
                {
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.AttackMob, false, string.Empty);
                }
                else
                {
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.Mob, false, string.Empty);
                }
                break;
            case EActorType.Boss:
                if (ActorData.UserData != null && (ActorData.UserData as UnitData).IsShowSuperArmorBar)
                {
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.MobWithSuperArmor, false, string.Empty);
                }
                else
                {
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.Mob, _isAlwaysShowLifeBar, string.Empty);
                }
                break;
            case EActorType.DefendTower:
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                {
                    LifeBarStyle ugcStyle = actorData.FighterType == EFighterType.Attacker ? LifeBarStyle.UGCAttack : LifeBarStyle.UGCDefence;
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, ugcStyle, _isAlwaysShowLifeBar, string.Empty);
                }
                else
                {
                    LifeBarStyle towerStyle = actorData.FighterType == EFighterType.Attacker ? LifeBarStyle.AttackMob : LifeBarStyle.Mob;
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, towerStyle, _isAlwaysShowLifeBar, string.Empty);
                }
                break;
            case EActorType.UGCBuild:
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
                {
                    LifeBarStyle ugcStyle = actorData.FighterType == EFighterType.Attacker ? LifeBarStyle.UGCAttack : LifeBarStyle.UGCDefence;
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, ugcStyle, _isAlwaysShowLifeBar, string.Empty);
                }
                else
                {
                    this.LifeBar = LifeBarMgr.RequireActorPropertyBar(this, LifeBarStyle.Mob, _isAlwaysShowLifeBar, string.Empty);
                }
                break;
        }

        if (this.LifeBar != null)
        {
            // The bar starts at Hp / MaxHp in floating point, for example 750 / 1000 gives 0.75. A
            // MaxHp of 0 gives infinity or NaN rather than an exception.
            this.LifeBar.mpbBloodBar.Init((float)actorData.Properties.Get(ActorPropertyType.Hp).Value / (float)actorData.Properties.Get(ActorPropertyType.MaxHp).Value);
        }
    }

    /// <summary>
    /// 隐藏并回收血条
    /// </summary>
    public void HideLifeBar()
    {
        if (this.LifeBar != null)
        {
            // The reference is cleared after recycling so that InitLifeBar can request a new bar.
            this.LifeBar.Recycle();
            this.LifeBar = null;
        }
    }

    /// <summary>
    /// 显示伤害数字
    /// </summary>
    public void ShowDamageNum(int _value, EAttackResult eAttackResult, int _buffId)
    {
        // Checked in order: a critical hit wins over a resist, and a resist over a buff-amplified
        // hit (any _buffId above zero); everything else is plain damage.
        if (eAttackResult == EAttackResult.Critical)
        {
            HeadUpNumMgr.ShowCritDamageNum(this, _value);
        }
        else if (eAttackResult == EAttackResult.Resist)
        {
            HeadUpNumMgr.ShowResistDamageNum(this, _value);
        }
        else if (_buffId > 0)
        {
            HeadUpNumMgr.ShowAmplifyDamageNum(this, _value, _buffId);
        }
        else
        {
            HeadUpNumMgr.ShowDamageNum(this, _value);
        }
    }

    /// <summary>
    /// 显示治疗数字
    /// </summary>
    public void ShowHealNum(int _hp)
    {
        HeadUpNumMgr.ShowHealNum(this, _hp);
    }

    /// <summary>
    /// 显示属性变化
    /// </summary>
    public void ChangeProp(ActorPropertyType _type, int _value)
    {
        HeadUpNumMgr.PropChange(this, _type, _value);
    }

    #endregion

    #region Dead Process

    /// <summary>
    /// 死亡调整
    /// </summary>
    /// <param name="_hp">剩余血量</param>
    private void DeadProcess(int _hp)
    {
        // Runs from the Hp subscription; disposing it first makes sure only the first Hp value at
        // or below zero starts the sequence. _hp is not read.
        if (deadSubscribe != null)
            deadSubscribe.Dispose();

        DungeonStage dungeon = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // FightNum is decremented only while it is above zero, so it never drops below zero here.
        if (dungeon != null && dungeon.FightNum != null && dungeon.FightNum.Value > 0)
        {
            dungeon.FightNum.Value--;
        }
        if (changeBodySubscribe != null)
            changeBodySubscribe.Dispose();

        // The controller is switched off before the coroutine starts, so the body no longer
        // collides or moves while dying.
        if (this.Controller != null)
        {
            this.Controller.enabled = false;
        }

        StartCoroutine(DoDeadProcess());
    }

    /// <summary>
    /// PVP 特殊处理
    /// </summary>
    public void PVPDispose()
    {
        // Drops both subscriptions without running any death handling.
        if (deadSubscribe != null)
        {
            deadSubscribe.Dispose();
        }

        if (changeBodySubscribe != null)
        {
            changeBodySubscribe.Dispose();
        }
    }

    /// <summary>
    /// 死亡处理(死亡动作，死亡后消失前)
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator DoDeadProcess()
    {
        //已经进入团队技的过程中了，要等团队技能结束
        while (NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            yield return null;
        }

        // UGC buildings and refused transitions skip the death animation, but the rest of the
        // sequence still runs.
        if (IsCanSetNewState(EActorBodyState.Dead) && ActorType != EActorType.UGCBuild)
        {
            Dead();
            attackedDeal.NextAtkDealState = EActorBodyState.Dead;
        }
        if (actorData == null)
        {
            CatDebugger.Log(name + "的ActorInfo在死亡的时候已经为空");
        }
        else
        {
            actorData.OnDead();
        }
        OnDead();
        // deadAnimDuration is in milliseconds, for example 1500 waits 1.5 seconds.
        yield return new WaitForSeconds(actorData.Refdata.deadAnimDuration / 1000f);
        // The extra wait happens only when the legacy animation property is non-null, and it lasts
        // while the base layer keeps the Dead tag below 95 percent of the state.
        if (animation != null)
        {
            while (this.AnimatorStateInfo_BaseLayer.IsTag(Actor.DeadTag) && AnimatorStateInfo_BaseLayer.normalizedTime < 0.95f)
            {
                yield return null;
            }
        }

        // UGC mobs, except model id 116, get dead materials coloured by fighter type; all other
        // actors get the plain Dead material.
        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() is NewUGCDungeonStage
            && actorData.Refdata.ActorType == EActorType.Mob && actorData.Refdata.ModelId != 116)
        {
            SwitchMatByType(actorData.FighterType == EFighterType.Attacker
                ? ActorMatType.UGCAttackDead
                : ActorMatType.UGCDefendDead, actorData.Refdata);
        }
        else
        {
            SwitchMatByType(ActorMatType.Dead, actorData.Refdata);
        }
        //死亡取消追踪目标
        if (OrbitFollowCameraCtrl.Instance.traceTarget == this.transform)
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = null;
        }
        // The start height is taken before sinking begins and is the reference for the second
        // sinking loop.
        float startY = GroundHeight;
        DeadGroundHeight = true;
        // 死亡动作的回调
        if (OnDeadProcessEnd != null)
        {
            OnDeadProcessEnd();
        }

        if(OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Call();
        }

        // The dissolve runs from 3 down to 0 at 1.5 per second, so it takes 2 seconds; OnReborn
        // sets the value back to 3.
        float dissolve = 3f;


        // The fall speed is two radii per second, for example radius 0.5 sinks at 1 unit per
        // second.
        float fallSpeed = ActorRadius * 2f; //元人每秒下落2个身长的高度
        if (!IsFreeFallFromGround)               //没解散
        {
            while (dissolve > 0)  //溶解效果
            {
                dissolve -= Time.deltaTime * 1.5f;
                if (BodyRender != null)
                {
                    BodyRender.material.SetFloat(__dissolvePropertyId, dissolve);
                }
                if (WeaponRender != null)
                {
                    WeaponRender.material.SetFloat(__dissolvePropertyId, dissolve);
                }

                // Sinking starts when the dissolve drops below 1.5, after about 1 second, so the
                // body has already sunk about one fall speed when the dissolve ends.
                if (dissolve < 1.5f)
                {
                    float heigh = Position.y - Time.deltaTime * fallSpeed;
                    Position = new Vector3(Position.x, heigh, Position.z);
                }

                yield return null;
            }

            // Sinking continues until the body is a full fall speed below startY. With radius 0.5
            // that is 1 unit below the start, which the first loop has nearly reached, so this
            // loop usually ends within a few frames.
            while (CatMathUtil.CompareTo(Position.y, startY - fallSpeed) >= 0) //延迟下沉 添加身高距离
            {
                float heigh = Position.y - Time.deltaTime * fallSpeed;
                Position = new Vector3(Position.x, heigh, Position.z);
                yield return null;
            }
        }

        DeadGroundHeight = false;
        if (OnDeadProcessEndCallBack != null)
        {
            OnDeadProcessEndCallBack.Clear();
        }

        // The actor is reset to idle with the Normal state forced and no queued reaction, so a
        // later OnBorn starts from a clean state.
        NextBaseLayerAction = BaseActionObj.IdleState;
        animator.Play(Idle_StateName);
        SetActorState(EActorBodyState.Normal, true);
        attackedDeal.NextAtkDealState = EActorBodyState.None;
        if (animatorFSM != null)
        {
            animatorFSM.Clear();
        }

        if (Animator != null)
        {
            // OnReborn switches the Animator back on.
            this.Animator.enabled = false;
        }
    }

    /// <summary>
    /// 不经过正常流程，直接改状态
    /// </summary>
    public void KillSelf()
    {
        if (actorData != null)
        {
            // Death is not driven here directly. If DeadPropertiesHp drops Hp to zero or below,
            // the subscription made in OnBorn starts DeadProcess.
            actorData.DeadPropertiesHp();
        }
    }
    #endregion

    #region Born Process

    public virtual void OnBorn()
    {
        // OnReborn runs first to re-enable what OnDead switched off; the AI then stays off until a
        // caller enables it.
        OnReborn();

        this.EnableAIControl(false);
        this.DisableFreeFallFromGround();

        // Where passes every Hp value at or below zero, and DeadProcess disposes the subscription
        // on the first one.
        deadSubscribe = actorData.Properties.Hp.Where((a) => a <= 0).Subscribe(DeadProcess);

        if (ActorType == EActorType.UGCBuild)
        {
            return;
        }
        isFirstTimeChangeBody = true;
        changeBodySubscribe = actorData.Properties.BodyChage.Subscribe((x) =>
        {
            //预留，身体比例改变  客户端根据实际情况处理
            ChangeBody(x);
        });
    }

    /// <summary>
    /// 改变本体的大小
    /// </summary>
    /// <param name="_vale"></param>
    private void ChangeBody(int _vale)
    {
        if (isFirstTimeChangeBody)
        {
            isFirstTimeChangeBody = false;
            return;
        }

        //临时方案
        if (_vale == 0)
        {
            float scale = actorData.Refdata.ActorScale;
            // A value of 0 tweens back to the configured ActorScale over 2 seconds.
            iTween.ScaleTo(gameObject, new Vector3(scale, scale, scale), 2f);
            return;
        }

        // Other values add _vale * 0.0001 to each axis of the current scale over 2 seconds, for
        // example 5000 adds 0.5, so repeated values keep adding up.
        Vector3 newScale = new Vector3(_vale, _vale, _vale) * 0.0001f;
        iTween.ScaleAdd(gameObject, newScale, 2f);
    }

    public virtual void OnReborn()
    {
        // Re-enables the AI, effect helper and path-finding components that OnDead recorded; null
        // entries are skipped.
        foreach (var obj in disableObjList)
        {
            if (obj != null)
            {
                obj.enabled = true;
            }
        }
        this.animator.enabled = true;

        //复活时更换颜色
        if (Singleton<StageMgr>.Instance.Stage is NewUGCDungeonStage && ActorData.ActorType != EActorType.UGCBuild
            && ActorData.ActorType != EActorType.Mob && ActorData.ActorType != EActorType.Elite)
        {
            SwitchMatByType(ActorMatType.InGame, ActorData.Refdata);
        }

        if (BodyRender != null)
        {
            // Dissolve 3 is the value DoDeadProcess starts from, and BaTi 0 removes the
            // super-armor tint.
            BodyRender.material.SetFloat(__dissolvePropertyId, 3f);
            BodyRender.material.SetFloat(baTiPropertyId, 0f);
        }
        if (WeaponRender != null)
        {
            WeaponRender.material.SetFloat(__dissolvePropertyId, 3f);
        }
        if (this.Controller != null)
        {
            this.Controller.enabled = true;
        }

        disableObjList.Clear();

        // Any hit reaction still queued from before death is dropped.
        if (attackedDeal != null && attackedDeal.NextAtkDealState != EActorBodyState.None)
        {
            attackedDeal.NextAtkDealState = EActorBodyState.None;
        }

    }


    public virtual void OnDead()
    {
        this.EnableAIControl(false);

        if (SFXEventHelperCache != null)
        {
            SFXEventHelperCache.Clear();
        }
        // The list is cleared only in OnReborn, so a second OnDead adds the components again;
        // disabling them twice has no further effect.
        disableObjList.Add(AI);
        disableObjList.Add(SFXEventHelperCache);
        disableObjList.Add(pathFindingAI);
        foreach (var obj in disableObjList)
        {
            if (obj != null)
            {
                obj.enabled = false;
            }
        }

        TargetActor = null;

        HideLifeBar();
        // Moving to the ignore-collision layer does not update backupLayer, so
        // IgnoreUnitCollisions(false) later restores whatever layer it saved last.
        gameObject.layer = Layer.IngoreCollisionLayer;

        if (GuideArrow != null)
        {
            GuideArrowMgr.Recycle(GuideArrow);
        }

        // Only effects listed on a NeedHideEffect component are hidden; other child effects stay
        // active.
        var effectRoot = this.GetComponent<NeedHideEffect>();
        if (effectRoot != null && effectRoot.effectList.Count > 0)
        {
            for (int i = 0; i < effectRoot.effectList.Count; i++)
            {
                if (effectRoot.effectList[i] != null)
                {
                    effectRoot.effectList[i].SetActive(false);
                }
            }
        }
        if (this.ActionController != null)
        {
            this.ActionController.IsStarted = false;
        }
        // The placeholder is moved back under this actor and hidden.
        if (AttackedDeal != null && AttackedDeal.placeholderGO != null)
        {
            AttackedDeal.placeholderGO.transform.SetParent(this.transform);
            AttackedDeal.placeholderGO.SetActive(false);
        }
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public override void DestroyObject()
    {
        HideLifeBar();
        base.DestroyObject();
    }

    /// <summary>
    /// 忽略与单位间的碰撞
    /// </summary>
    /// <param name="_ignore"></param>
    public void IgnoreUnitCollisions(bool _ignore)
    {
        if (_ignore)
        {
            // A second ignore request while already on the ignore layer keeps the first saved
            // layer.
            if (gameObject.layer == Layer.IngoreCollisionLayer)
            {
                return;
            }
            backupLayer = gameObject.layer;
            gameObject.layer = Layer.IngoreCollisionLayer;
        }
        else
        {
            // A saved layer of 0 counts as nothing saved, so in that case the object stays on its
            // current layer.
            if (backupLayer != 0)
            {
                gameObject.layer = backupLayer;
            }
        }
    }

    /// <summary>
    /// 总动画的开始
    /// </summary>
    /// <param name="_layer"></param>
    /// <param name="_enterStateInfo"></param>
    /// <param name="_exitStateInfo"></param>
    protected override void AnimationBegin(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        bool isAttacking = _enterStateInfo.IsTag(AnimationStateTag_Skill) ||
            _enterStateInfo.IsTag(AnimationStateTag_AttackCombo) ||
            _enterStateInfo.IsTag(AnimationStateTag_TeamSkill) ||
            _enterStateInfo.IsTag(AnimationStateTag_Roll);
        // Entering any state without an attack tag while the attack flag is still open counts as
        // an interruption, reported with the last skill id.
        if (!isAttacking && !IsAttackComplete)
        {
            int skillId = GetLastSkillId();
            //技能被终止了 可能被红拉，眩晕 等，虽然播放了 但是并没有成功释放
            objParams[0] = skillId;
            objParams[1] = this;
            MsgSender.SendMsg(SendType.ActorSkillInterruptted, objParams);
            IsAttackComplete = true;
        }
        base.AnimationBegin(_layer, _enterStateInfo, _exitStateInfo);
    }

    /// <summary>
    /// 总动画的结束
    /// </summary>
    /// <param name="_layer"></param>
    /// <param name="_enterStateInfo"></param>
    /// <param name="_exitStateInfo"></param>
    protected override void AnimationEnd(int _layer, AnimatorStateInfo _enterStateInfo, AnimatorStateInfo _exitStateInfo)
    {
        // The base handler always receives layer 0, whatever layer triggered the event.
        base.AnimationEnd(0, _enterStateInfo, _exitStateInfo);
    }

    /// <summary>
    /// 能否再目的点行走
    /// </summary>
    /// <param name="_dstPos">The dst position.</param>
    public override bool IsActorCanMove(UnityEngine.Vector3 _dstPos)
    {
        // Reads the field directly, so OnInit must have created the manager.
        if (!underControlMgr.CanMove)
        {
            return false;
        }
        return base.IsActorCanMove(_dstPos);
    }
    public bool PositionInDoor(UnityEngine.Vector3 _pos)
    {
        Vector3 pathPos = Position;
        float dis = Vector2.Distance(new Vector2(pathPos.x, Position.z), new Vector2(_pos.x, _pos.z));
        // The path is sampled once per diameter, for example a distance of 5 and radius 0.5 gives
        // (int)(5 / 1) + 1 = 6 samples, at 0, 1 and so on up to 5 units out.
        int pathCount = (int)(dis / (GetRadius() * 2f)) + 1;
        Vector3 dir = (_pos - Position).normalized;

        for (int i = 0; i < pathCount; i++)
        {
            // A sample that lies outside every path-finding polygon counts as blocked at once.
            var path = Position + i * dir * GetRadius() * 2f;
            //路径超出区域
            if (PF.MovingObject.GetPointInPolygonIndex(path) == -1)
            {
                return true;
            }
            //非安全区域
            Collider[] collArr = Physics.OverlapSphere(path, GetRadius(), Layer.DefaultMask);
            for (int j = 0; j < collArr.Length; j++)
            {
                if (collArr[j].name.IndexOf("Door") != -1)
                {
                    // A collider whose name contains "Door" must have a Door component on its
                    // parent.
                    var door = collArr[j].transform.parent.GetComponent<Door>();
                    if (door.State == DoorState.Closed)
                    {
                        return true;
                    }
                }
            }

            //发生碰撞
            int layer = ActorData.FighterType == EFighterType.Attacker ? Layer.MobLayerMask : Layer.PlayerLayerMask;
            // The enemy check walks back from the destination by the same steps, and only a living
            // actor of another fighter type blocks.
            Collider[] colArr = Physics.OverlapSphere(_pos - i * dir * GetRadius() * 2f, GetRadius(), layer);
            for (int j = 0; j < colArr.Length; j++)
            {
                var hitActor = colArr[j].GetComponent<Actor>();
                if (hitActor != null && actorData.FighterType != hitActor.actorData.FighterType && hitActor.IsDead == false)
                {
                    return true;
                }
            }

        }
        return false;
    }

    ///<summary>
    ///移动
    ///</summary>
    protected override bool DoMove(UnityEngine.Vector3 _motion, bool _force = false)
    {
        return base.DoMove(_motion, _force);
    }

    protected override void OnAnimatorMove()
    {
        base.OnAnimatorMove();

        if (IsIdle)
        {
            return;
        }
        // Root motion is applied only when the Animator has root motion and applies it, and only
        // for a living actor.
        if (animator.hasRootMotion && animator.applyRootMotion && ActorData != null)
        {
            if (ActorData.IsDead())
            {
                return;
            }
            if ((GeneralDefine.actorEnvironment != CatGame.Environment.DEVELOP))
            {
                // Root motion moves the actor only in the Normal and TeamSkill states, and only
                // outside the DEVELOP environment.
                if (ActorState == EActorBodyState.Normal || ActorState == EActorBodyState.TeamSkill)
                {
                    Vector3 rootPos = animator.rootPosition;
                    if (rootPos != Position)
                    {
                        // While attacking, a step that would collide with another group drops the
                        // whole frame's motion, unless the actor ignores unit collisions.
                        if (IsAttacking && gameObject.layer != Layer.IngoreCollisionLayer)
                        {
                            Vector3 tempPos = Position + animator.deltaPosition;
                            if (pathFindingAI.CollideWithOtherGroup(tempPos, 0f) != null)
                            {
                                return;
                            }
                        }

                        // Mobs and elites always apply the motion; other actors in multi-player
                        // dungeons skip the two run-stop states and the one transition hash.
                        if (ActorType == EActorType.Mob || ActorType == EActorType.Elite)
                        {
                            DoMove(animator.deltaPosition);
                        }
                        else
                        {
                            if (Singleton<StageMgr>.Instance.Stage is MultiDungeonStage)
                            {
                                if (AnimatorStateInfo_BaseLayer.IsName("RunStop_1")
                                    || AnimatorStateInfo_BaseLayer.IsName("RunIdle"))
                                {
                                    return;
                                }
                                else if (AnimatorTransitionInfo_BaseLayer.nameHash == 1895795889)
                                {// 自己的这个矫正会导致当转trasition期间会出现位移顿挫
                                    return;
                                }
                            }
                            DoMove(animator.deltaPosition);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 角色被击中
    /// </summary>
    /// <param name="_hitData"></param>
    public virtual void OnHit(HitData _hitData)
    {
    }
    #endregion

    #region 召唤
    public long CurrentSkillInstId
    {
        get
        {
            return __currentSkillInstId;
        }
    }
    private long __currentSkillInstId;

    [NonSerialized]
    public bool IsSummonActor = false;

    public void CreateSummon(Vector3 _basePosition, List<Vector3> _summon_pos, int _summonId, float _coefficient, int _life_time, int _skill_id)
    {
        RefSkill refSkill = RefSkill.GetRefData(_skill_id);

        for (int i = 0; i < _summon_pos.Count; i++)
        {
            Vector3 pos = _basePosition + _summon_pos[i];

            // Each spawn point is moved to the nearest valid position from the caster before the
            // summon is created.
            pos = PF.MovingObject.GetNearestPosition(this.Position, pos, GetRadius(), false);

            // Summon Info
            ActorSummonInfo summonInfo = ActorData.SummonMgr.CreateSummonInfo(_summonId, pos, _coefficient);
            // The life time is in milliseconds and the division is on integers, so 2500 gives a
            // duration of 2 and the remainder is dropped.
            summonInfo.duration = _life_time / 1000;
            ActorData.SummonMgr.AddSummonInfo(summonInfo);

            // refSkill must exist; the disappear effect is set only when a summon effect is
            // configured.
            if (!string.IsNullOrEmpty(refSkill.SummonEffect))
            {
                summonInfo.DisappearEffect = refSkill.SummonDisappearEffect;
                // Summon Effect
                Singleton<SFXPlay>.Instance.PlayInPos(pos, refSkill.SummonEffect, this.transform.localScale.x);
            }
            // 播放动画
            summonInfo.ActorData.Actor.WaitForShowModel();

            // For Refdata.Id 116, the summon's animator jumps to the caster's current normalised
            // time in the skill's state.
            if (ActorData.Refdata.Id == 116) //手动同步【源鸟】的时间
            {
                summonInfo.ActorData.Actor.Animator.Play(Animator.StringToHash(refSkill.AnimatorStateName), 0,
                    Animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
            }

            summonInfo.ActorData.Actor.Direction = Direction;

            //召唤物追随号令
            summonInfo.ActorData.Parent = ActorData;

        }
    }

    public void WaitForShowModel()
    {
        // The model is hidden at once and shown again one frame later by the named coroutine.
        ShowModel(false);
        this.StartCoroutine("_WaitForShowModel");
    }

    private IEnumerator _WaitForShowModel()
    {
        yield return null;
        ShowModel(true);
    }

    public void ScaleParticles(float _size)
    {
        // Includes inactive children; the values are multiplied, so calling this twice applies the
        // size twice.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startSpeed *= _size;
            particles[i].startSize *= _size;
        }
    }

    /// <summary>
    /// 角色攻击动作执行总状态
    /// </summary>
    /// <value><c>true</c> if is attack complete; otherwise, <c>false</c>.</value>
    public bool IsAttackComplete
    {
        get
        {
            // Exhibition actors always report complete, and the setter ignores them.
            if (exhibition)
            {
                return true;
            }

            // Backed by the Animator bool parameter, so state-machine transitions can read and
            // change the same flag.
            return animator.GetBool(attackCompleteParamterHash);
        }
        set
        {
            if (exhibition)
            {
                return;
            }

            Animator.SetBool(attackCompleteParamterHash, value);
        }
    }
    public virtual void OnAttackComplete(int _skillId)
    {
        IsAttackComplete = true;
        // Send Message

        if (ActorData != null)
        {
            int skillId = _skillId;
            // A skill id of 0 falls back to the current skill.
            if (skillId == 0)
            {
                skillId = GetCurrentSkillId();
            }

            // Non-mobs send one completion message for the first category that matches:
            // offsetting, moba, team (players only), then rage 1. Rage 2 skills send none.
            if (actor.ActorType != EActorType.Mob)
            {
                if (actorData.Refdata.OffsettingSkillId == skillId)
                {
                    objParams[0] = skillId;
                    objParams[1] = this;
                    MsgSender.SendMsg(SendType.ActorCastOffsettingSkillComplete, objParams);
                }
                else if (actorData.SkillMgr.mobaSkillInfoDict.ContainsKey(skillId))
                {
                    objParams[0] = skillId;
                    objParams[1] = this;
                    MsgSender.SendMsg(SendType.ActorCastSkillComplete, objParams);
                }
                else if (actorData.Refdata.TeamSkillId == skillId)
                {
                    if (actor.ActorType == EActorType.Player)
                    {
                        objParams[0] = skillId;
                        objParams[1] = this;
                        MsgSender.SendMsg(SendType.ActorCaskTeamSkillComplete, objParams);
                    }
                }
                else if (ActorData.Refdata.RageSkill_1_Ids.Contains(skillId))
                {
                    objParams[0] = skillId;
                    objParams[1] = this;
                    MsgSender.SendMsg(SendType.ActorCaskRageSkillComplete, objParams);
                }
            }
        }

        if (this.TargetActor != null)
        {
            // A target that died during the attack is dropped.
            if (this.TargetActor.ActorData != null && this.TargetActor.ActorData.IsDead())
            {
                this.TargetActor = null;
            }
        }
    }

    public virtual void OnAttackAction(int _skillId)
    {
        __skillSpeed = 1f;
        // The flag is opened before the actorData check, so it is set even when the method returns
        // early.
        IsAttackComplete = false;
        if (actorData == null)
        {
            return;
        }
        __nextTeamComboTrigger = false;
        var currentSkillInfo = actorData.SkillMgr.GetSkillInfo(_skillId);
        if (currentSkillInfo == null)
        {
            CatDebugger.LogWarning("技能数据为空 " + actorData.Actor.name + ", skill id : " + _skillId);
        }
        else if (currentSkillInfo.GetSkillCDTime() != 0)
        {
            // A cooldown starts only for skills whose cooldown time is non-zero.
            currentSkillInfo.SetSkillCDTime(Time.time);
        }

        if (actor.ActorType != EActorType.Mob)
        {
            if (actorData.Refdata.OffsettingSkillId == _skillId)
            {
                objParams[0] = _skillId;
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorCastSpecialSkill, objParams);
            }
            else if (actorData.SkillMgr.mobaSkillInfoDict.ContainsKey(_skillId))
            {
                objParams[0] = _skillId;
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorCastSkill, objParams);
            }
            else if (actorData.Refdata.TeamSkillId == _skillId)
            {
                if (actor.ActorType == EActorType.Player)
                {
                    objParams[0] = _skillId;
                    objParams[1] = this;
                    MsgSender.SendMsg(SendType.ActorCastTeamSkill, objParams);
                }
            }
            else if (ActorData.Refdata.RageSkill_1_Ids.Contains(_skillId))
            {
                objParams[0] = _skillId;
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorCastRageSkill, objParams);
                // Both rage branches subtract the skill's AngerRequirement from Rage as the skill
                // starts.
                actorData.Rage.Value -= currentSkillInfo.Refdata.AngerRequirement;
            }
            else if (ActorData.Refdata.RageSkill_2_Ids.Contains(_skillId))
            {
                objParams[0] = _skillId;
                objParams[1] = this;
                MsgSender.SendMsg(SendType.ActorCastRageSkill, objParams);
                actorData.Rage.Value -= currentSkillInfo.Refdata.AngerRequirement;
            }
            else
            {
                // Skills that match no category, such as normal attacks, play at the attack-speed
                // factor, for example 1.25 for a raw 2500; mobs always play at 1.
                __skillSpeed = __atkSpeedBounus;
            }

        }

        AnimatorSpeed = __skillSpeed;

        if (currentSkillInfo != null)
        {
            if (!isSpirit)
            {
                // Caster buffs, damage-over-time effects, shields and summons are applied here
                // only in standalone play and only for actors that are not spirits.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {// 单机模式特殊处理
                    for (int i = 0; i < currentSkillInfo.Refdata.CasterBuff.Count; i++)
                    {
                        actorData.BuffMgr.AddBuff(currentSkillInfo.Refdata.CasterBuff[i], null);
                    }
                    for (int i = 0; i < currentSkillInfo.Refdata.CasterDot.Count; i++)
                    {
                        actorData.DotMgr.Add(currentSkillInfo.Refdata.CasterDot[i], actorData);
                    }
                    for (int i = 0; i < currentSkillInfo.Refdata.CasterShields.Count; i++)
                    {
                        actorData.ShieldMgr.Add(currentSkillInfo.Refdata.CasterShields[i], actorData);
                    }

                    int SummonCount = currentSkillInfo.Refdata.SummonPoses.Count;
                    if (SummonCount > 0)
                    {
                        List<Vector3> ret = new List<Vector3>();
                        // SummonPoses holds flat x, y, z triples, for example [1,0,2,-1,0,2] gives
                        // (1,0,2) and (-1,0,2); its count must be a multiple of 3.
                        for (int i = 0; i < SummonCount; i += 3)
                        {
                            Vector3 pos = new Vector3(currentSkillInfo.Refdata.SummonPoses[i], currentSkillInfo.Refdata.SummonPoses[i + 1], currentSkillInfo.Refdata.SummonPoses[i + 2]);
                            ret.Add(pos);
                        }
                        CreateSummon(Position, ret, currentSkillInfo.Refdata.SummonId,
                            currentSkillInfo.Refdata.SummonCoefficient, currentSkillInfo.Refdata.SummonLifeTime, currentSkillInfo.Refdata.Id);
                    }
                }
            }
        }
    }

    public bool IsNextToAttack
    {
        get
        {
            int skillId = GetCurrentSkillId();

            // True when the queued action is a mapped skill action other than the current skill's
            // one, for example current action 1001 with 1002 queued; CheckCanMove then refuses
            // movement.
            return GetSkillActionId(skillId) != NextBaseLayerAction && actionToSkillIdDict.ContainsKey(NextBaseLayerAction);
        }
    }

    public bool IsAttacking
    {
        get
        {
            // Rolls count as attacking here, just as in AnimationBegin.
            return AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Skill) ||
                AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_AttackCombo) ||
                AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_TeamSkill) ||
                AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Roll);
        }
    }

    public virtual bool IsComboing
    {
        get
        {
            return AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_AttackCombo);
        }
    }

    /// <summary>
    /// 是否正在释放技能，用于控制火焰粒子显示，是否正在释放技能
    /// </summary>
    public virtual bool IsCastSkill
    {
        get
        {
            return AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_Skill) || AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_TeamSkill);
        }
    }

    /// <summary>
    /// 火焰(InvincibleFlame),是否释放嘉雯的组队技
    /// </summary>
    public virtual bool IsCastTeamSkill
    {
        get
        {
            return AnimatorStateInfo_BaseLayer.IsTag(AnimationStateTag_TeamSkill);
        }
    }

    protected override bool SyncGroundHeight
    {
        get
        {
            AnimatorState curAs1 = GetCurrentAnimatorState();
            // With no current state, ground height is always synced.
            return curAs1 == null || curAs1.SyncGroundHeight;
        }
    }

    public override bool Stand()
    {
        if (IsDead)
        {
            CatDebugger.Log(string.Format("{0} 死亡被 stand ", actorData.Refdata.Id));
        }
        // Only a path that is actually moving is stopped.
        if (UsePathFinding && null != this.pathFindingAI && this.pathFindingAI.MovingState == PF.MovingState.Move)
        {
            this.pathFindingAI.Stop();
        }
        return base.Stand();
    }

    /// <summary>
    /// 奔跑（动作树使用）
    /// </summary>
    /// <returns></returns>
    public override bool Run()
    {
        //执行指令时，主控角色正在攻击中（不是完成状态）
        if (NextBaseLayerAction >= ActorAttackIdBase && !IsAttackComplete)
        {
            // Any queued action of 1000 or more whose attack is still open blocks running.
            return false;
        }

        if (NextBaseLayerAction == RollAction || !IsNormal)
        {
            return false;
        }

        // The actor turns toward DestDir before the base run starts.
        this.FaceDirection(DestDir);

        return base.Run();
    }

    /// <summary>
    /// 攻击动作
    /// </summary>
    /// <param name="_skillId">技能id</param>
    /// <returns></returns>
    public override bool Attack(int _skillId)
    {
        // Only an original actor that is not already split creates splits; splits themselves have
        // a SplitController and skip this.
        if(!isUnderSplit)
        {
            if (SplitController == null)
            {//这里判断是为了啊离子能够让分身不在攻击的时候切换到spirit并且重置分身
                RefSkill refSkill = RefSkill.GetRefData(_skillId);
                if (refSkill.SplitType != SplitType.None)
                {
                    isUnderSplit = true;
                }
                switch (refSkill.SplitType)
                {
                    case SplitType.Follow:
                        {
                            // Delay and duration are configured in milliseconds, for example 500
                            // becomes 0.5 seconds. The AI split type creates nothing here.
                            CreateSplit(refSkill.SplitNum, refSkill.SplitDelay_f / 1000f, refSkill.SplitDuration_f / 1000f);
                            break;
                        }
                    case SplitType.AI:
                        {
                            break;
                        }
                }
            }
        }
        
        // An unmapped skill id is passed on as action 0.
        return base.Attack(this.GetSkillActionId(_skillId));
    }

    /// <summary>
    /// 压入指令，分身同步执行
    /// </summary>
    public override bool PushAct(ActionCmd _cmd)
    {
        if (actorData == null || actorData.IsDead())
        {
            return false;
        }

        // While not normal, only Stop commands pass.
        if (!IsNormal && _cmd.commandType != ActionType.Stop)
        {
            return false;
        }

        // LastCmd is updated before the splits and the base receive the command.
        LastCmd.Value = _cmd;
        for (int i = 0; i < Splits.Count; i++)
        {
            BodySplitController splitAi = Splits[i].SplitController;
            if (splitAi != null)
            {
                splitAi.PushAct(_cmd);
            }
        }
        return base.PushAct(_cmd);
    }

    /// <summary>
    /// 是否无敌
    /// </summary>
    public bool IsInvincible()
    {
        AnimatorState currentState = GetCurrentAnimatorState();
        if (currentState == null)
        {
            return false;
        }

        // When there is no current state the method has already returned false, so born protection
        // and IsProtecting are not consulted.
        bool invincible = __born_protecting
            || currentState is UnRealState
            || currentState is TeamSkillState
            || (currentState is ShowState && !(currentState as ShowState).ShowComplete)
            || IsProtecting;
        return invincible;
    }
    #region spirit
    /// <summary>
    /// 是否水晶分身(来自阿离的分身)
    /// </summary>
    [NonSerialized]
    public bool isSpirit;

    /// <summary>
    /// 水晶分身属于第几个水晶（用来计算前一个水晶是再往后一点点，和水晶的位置相关）
    /// </summary>
    [NonSerialized]
    public byte spiritIndex;


    #endregion

    #region 阿离加血
    /// <summary>
    /// Filled by CreateSplit. DoCommonAttack, DoRageSkill and PushAct repeat their actions on every
    /// entry that has a SplitController.
    /// </summary>
    [NonSerialized]
    public List<Actor> Splits = new List<Actor>();

    /// <summary>
    /// 创建分身
    /// </summary>
    /// <param name="_num">分身数量</param>
    /// <param name="_delay">延迟（秒）</param>
    /// <param name="_duration">持续时间（秒）</param>
    private void CreateSplit(int _num, float _delay, float _duration)
    {
        for (int i = 0; i < _num; i++)
        {
            long instId = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().GenerateActorInstId();
            ActorInfo splitInfo = ActorInfo.CreateActor(instId, ActorData.Refdata.Id, true, false, 1f, ActorMatType.InGame);
            splitInfo.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
            // Splits get half the caster's physical and magical attack, truncated, so 1234 gives
            // 617 and 1235 also gives 617.
            splitInfo.Properties.Set(ActorPropertyType.PhysAtk, (int)(actorData.Properties.Get(ActorPropertyType.PhysAtk).Value * 0.5f), 0, 0);
            splitInfo.Properties.Set(ActorPropertyType.MagicAtk, (int)(actorData.Properties.Get(ActorPropertyType.MagicAtk).Value * 0.5f), 0, 0);
            splitInfo.FighterType = ActorData.FighterType;
            splitInfo.GroupID = ActorData.GroupID;
            splitInfo.Owner = actorData;

            Actor split = splitInfo.Actor;
            // Group 2 splits take the mob layer against players and group 1 the player layer
            // against mobs, but only outside online play.
            if (splitInfo.GroupID == 2)
            {
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    split.InitActorLayer(Layer.MobLayer, Layer.PlayerLayer);
                }
            }
            else if (splitInfo.GroupID == 1 && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            {
                split.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);
            }

            split.Position = Position;
            split.isSpirit = true;
            split.spiritIndex = (byte)i;
            split.transform.rotation = transform.rotation;
            split.gameObject.SetActive(true);
            split.EnableAIControl(false);
            split.ShowModel(true);
            split.name = ActorData.Actor.name + "_split_" + i;
            split.HideLifeBar();

            // 分身使用半透明材质
            for (int j = 0; j < split.ActorRenders.Length; j++)
            {
                if (split.ActorRenders[j] == null)
                {
                    continue;
                }
                // Renderer.materials returns this renderer's own material instances, so the shader
                // and tint change only the split.
                Material[] materials = split.ActorRenders[j].materials;
                for (int k = 0; k < materials.Length; k++)
                {
                    materials[k].shader = Shader.Find("Mivito FX/Character/ Spirit (贵)");
                    materials[k].SetColor("_TintColor", splitColor);
                    materials[k].SetColor("_TintColor2", splitColor);
                }
            }

            Splits.Add(split);
            // The controller is added only if missing, and it is given index i + 1, starting at 1.
            split.SplitController = UGUITool.AddMissingComponent<BodySplitController>(split);
            split.SplitController.Init(this, i + 1, _delay, _duration);
        }
    }

    #region 元人死亡击飞
    /// <summary>
    /// 击飞滞空时间，根据击飞力度调整滞空时间
    /// </summary>
    [NonSerialized]
    public float KonckDeadFlyTime = 0.38f;

    /// <summary>
    /// 击飞力度，根据敌人的攻击力计算得到
    /// </summary>
    [NonSerialized]
    public float KonckFlyStrength = 1f;

    /// <summary>
    /// 击飞下落速度，根据击飞力度和滞空时间得来
    /// </summary>
    [NonSerialized]
    public Vector3 KonckDeadFlyBaseSpeed = new Vector3(0, 1, 0);

    [NonSerialized]
    public float KnockDeadDropStrength = 40;
    [NonSerialized]
    public float KnockDeadDropFactor = 1;
    #endregion
    #endregion

    #endregion

    #region 回复身体

    /// <summary>
    /// Set by RecoverSuperArmor; OnUpdate refills armor once the empty-recovery interval has passed
    /// and then clears it.
    /// </summary>
    [NonSerialized]
    private bool RecoverSuperArmorFlag = false;

    private float StartRecoverSuperArmorTime;

    /// <summary>
    /// While set, OnUpdate refills armor step by step following SuperArmorRecoverRhythm.
    /// </summary>
    [NonSerialized]
    public bool RecoverSuperArmorStepFlag = false;

    private float __recoverSuperArmorStepDelay = 0f;

    private float __recoverSuperArmorStepInteval = 0f;

    private int __recoverSuperArmorStepRhythmIndex = 0;

    /// <summary>
    /// 模拟回复霸体
    /// </summary>
    public void RecoverSuperArmorStep()
    {
        // A step recovery that is already running is not restarted; dead actors are ignored.
        if (!RecoverSuperArmorStepFlag && !actorData.IsDead())
        {
            __recoverSuperArmorStepDelay = 0f;
            __recoverSuperArmorStepInteval = 0f;
            __recoverSuperArmorStepRhythmIndex = 0;
            RecoverSuperArmorStepFlag = true;
        }
    }
    public void StopRecoverSuperArmorStep()
    {
        RecoverSuperArmorStepFlag = false;
    }

    /// <summary>
    /// 回复霸体
    /// </summary>
    public void RecoverSuperArmor()
    {
        // Starts the full-refill timer that OnUpdate checks and the visual coroutine; a second
        // call is ignored while the flag is set.
        if (!RecoverSuperArmorFlag && !actorData.IsDead())
        {
            RecoverSuperArmorFlag = true;
            StartRecoverSuperArmorTime = Time.time;
            StartCoroutine("DoRecoverSuperArmor");
        }
    }

    private IEnumerator DoRecoverSuperArmor()
    {
        Material _ShardObj = null;
        if (BodyRender != null)
        {
            // Only the body's first material receives the BaTi tint.
            _ShardObj = BodyRender.materials[0];  //第一个material
        }
        if (_ShardObj != null)
            _ShardObj.SetFloat(baTiPropertyId, 4f);

        // The effects are placed and scaled at half the actor's height.
        var batiScale = GetHeight() * 0.5f;

        if (ActorType == EActorType.Player)
        {
            //break生效一秒后再使用循环霸体buff特效，确保1秒内break特效会影响到模型颜色的表现
            batiBreakSfx = Singleton<SFXPlay>.Instance.Play(gameObject, MOB_BATI_BREAK, new UnityEngine.Vector3(0, batiScale, 0), batiScale, true, false);
        }
        else
        {
            batiBreakSfx = Singleton<SFXPlay>.Instance.Play(gameObject, MOB_BATI_BREAK, new UnityEngine.Vector3(0, batiScale, 0), batiScale, true, false);
        }

        batiBreakSfx.transform.rotation = CameraManager.MainCamera.transform.rotation;
        RecoverSuperArmorFlag = true;

        // The break effect plays for one second before the looping buff effect starts.
        yield return new WaitForSeconds(1f);
        var _objbuff = Singleton<SFXPlay>.Instance.PlayBuffEffect(gameObject, BUFF_BATI_BREAK, new UnityEngine.Vector3(0, 0, 0), batiScale, true, false);
        // SuperArmorRecoverDelay is used as seconds here, as in the step recovery in OnUpdate.
        yield return new WaitForSeconds(actorData.Refdata.SuperArmorRecoverDelay);

        Singleton<SFXPlay>.Instance.StopSfx(_objbuff);
        if (_ShardObj != null)
            _ShardObj.SetFloat(baTiPropertyId, 0f);

        Singleton<SFXPlay>.Instance.PlayBuffEffect(gameObject, BUFF_BATI_RECOVERY, new UnityEngine.Vector3(0, 0, 0), batiScale, true, false);
    }

    /// <summary>
    /// 恢复角色颜色
    /// </summary>
    public void RecoverColour()
    {
        if (BodyRender != null)
        {
            Material _ShardObj = BodyRender.materials[0];
            if (_ShardObj != null)
                _ShardObj.SetFloat(baTiPropertyId, 0f);
        }
        if (batiBreakSfx != null)
        {
            batiBreakSfx.SetActive(false);
        }

        // Every buff is cleared, not only the super-armor ones.
        actorData.BuffMgr.Clear();
    }
    #endregion

    /// <summary>
    /// 按归一化时间切换动作速度曲线（动作树使用）
    /// </summary>
    public exTimebasedCurveInfo KnockBackSpeedCurve
    {
        get
        {
            // Outside a DungeonStage these curves are null.
            DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (stage != null)
            {
                return stage.KnockBackSpeedCurve;
            }

            return null;
        }
    }

    /// <summary>
    /// 按归一化时间切换动作速度曲线（动作树使用）
    /// </summary>
    public exTimebasedCurveInfo KnockFlySpeedCurve
    {
        get
        {
            DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (stage != null)
            {
                return stage.KnockFlySpeedCurve;
            }

            return null;
        }
    }

    /// <summary>
    /// 按归一化时间切换动作速度曲线（动作树使用）
    /// </summary>
    public exTimebasedCurveInfo KnockDownSpeedCurve
    {
        get
        {
            DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (stage != null)
            {
                return stage.KnockDownSpeedCurve;
            }

            return null;
        }
    }

    /// <summary>
    /// 角色自己的layer
    /// </summary>
    protected int actorlayer;
    public int ActorLayer
    {
        get
        {
            return actorlayer;
        }
    }

    /// <summary>
    /// 角色自己的layer的mask
    /// </summary>
    public int ActorLayerMask
    {
        get
        {
            // A single-bit mask, for example layer 9 gives 512.
            return 1 << actorlayer;
        }
    }

    protected int enemyLayer;

    public int EnemyLayer
    {
        get
        {
            return enemyLayer;
        }
    }

    /// <summary>
    /// 对立层+可摧毁物体层
    /// </summary>
    public int EnemyLayerMask
    {
        // Combines the enemy layer's bit with the bit 1 << Layer.BreakableLayerMask.
        get
        {
            // (增加可以摧毁的角色) 
            return (1 << enemyLayer | 1 << Layer.BreakableLayerMask);
        }
    }

    public void InitActorLayer(int _selfLayer, int _enemyLayer)
    {
        // The layer is stored before any ActorLayerMask or EnemyLayerMask is read.
        Layer.SetMaskLayer(this.gameObject, _selfLayer);
        actorlayer = _selfLayer;
        enemyLayer = _enemyLayer;

        // A CombinedActor passes the same layers on to its assembled actor.
        if (this is CombinedActor)
        {
            Layer.SetMaskLayer((this as CombinedActor).AssembleActor.gameObject, _selfLayer);
            (this as CombinedActor).AssembleActor.actorlayer = _selfLayer;
            (this as CombinedActor).AssembleActor.enemyLayer = _enemyLayer;
        }
    }

    /// <summary>
    /// AI
    /// </summary>
    #region AI

    /// <summary>
    /// 专门处理ai的节点口 外部调用不要调用这个节点 直接调用内部的方法就可以
    /// </summary>
    private ActorAI ai;

    public ActorAI AI
    {
        get
        {
            // The component is fetched again when the cached reference is null or Unity reports
            // the object destroyed.
            if (!(ai && ai.gameObject))
            {
                ai = GetComponent<ActorAI>();
            }
            return ai;
        }
    }

    #endregion

    /// <summary>
    /// 每帧帧更新  既轮回（并非 mono 的帧更新时间）每帧调用
    /// </summary>
    /// <value>The on frame update.</value>
    public System.Action OnFrameUpdate;

    protected override void OnInit()
    {
        base.OnInit();

        // The ids are static, so the first actor to initialise resolves them for all actors.
        if (Actor.__dissolvePropertyId == 0)
        {
            Actor.__dissolvePropertyId = Shader.PropertyToID("_Dissolve");
        }

        if (Actor.baTiPropertyId == 0)
        {
            Actor.baTiPropertyId = Shader.PropertyToID("_BaTi");
        }

        if (MountPoint == null)
        {
            CatDebugger.LogWarning(string.Format("{0} MountPoint = null!", name));
            MountPoint = CommonUtility.FindChildTransform(this.transform, "MountPoint");

            if (MountPoint == null)
            {
                CatDebugger.LogWarning(string.Format("{0} MountPoint = null!", name));
            }
        }
        // Renderers are captured once here; skinned renderers added later are not included in
        // ActorRenders.
        ActorRenders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        ComboTrailCache = GetComponent<ComboTrail>();

        //全局动作管理器
        this.underControlMgr = new UnderControlManager(this);

        // PushAct writes to LastCmd, so it needs OnInit to have run first.
        LastCmd = new UniRx.ReactiveProperty<ActionCmd>();

        HeadLookController _heardLookCtrl = gameObject.GetComponent<HeadLookController>();
        if(_heardLookCtrl != null)
        {
            _heardLookCtrl.enabled = false;
        }
    }

    /// <summary>
    /// 角色位置初始坐标（每帧记录一次）
    /// </summary>
    private UnityEngine.Vector3 _prev_pos;

    /// <summary>
    /// 角色方向初始坐标（每帧记录一次）
    /// </summary>
    private UnityEngine.Vector3 _prev_dir;

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (OnFrameUpdate != null)
        {
            OnFrameUpdate();
        }

        underControlMgr.Process();

        // For example, with an interval of 5 started at time 10, the first frame after time 15
        // refills armor to the maximum.
        if (RecoverSuperArmorFlag && Time.time - StartRecoverSuperArmorTime > actorData.Refdata.SuperArmorEmptyRecoveryInterval)
        {
            actorData.Properties.SuperArmor.Value = actorData.Properties.MaxSuperArmor.Value;
            MsgSender.SendMsg(SendType.ActorSuperArmorRegain, new object[] { actorData });
            RecoverSuperArmorFlag = false;
        }

        if (RecoverSuperArmorStepFlag)
        {
            __recoverSuperArmorStepDelay += Time.deltaTime;

            // No step is taken until the accumulated time exceeds SuperArmorRecoverDelay in
            // seconds.
            if (__recoverSuperArmorStepDelay > actorData.Refdata.SuperArmorRecoverDelay)
            {
                __recoverSuperArmorStepInteval += Time.deltaTime;
                // The step interval is in milliseconds, for example 500 adds one step every 0.5
                // seconds.
                if (__recoverSuperArmorStepInteval > actorData.Refdata.SuperArmorRecoveryInterval / 1000f)
                {
                    __recoverSuperArmorStepInteval = 0;
                    List<int> recoverRhythm = actorData.Refdata.SuperArmorRecoverRhythm;
                    // Each step adds a percentage of the maximum. With max 1000 and rhythm
                    // [20,30,50], the first step adds 200.
                    var ratio = recoverRhythm[__recoverSuperArmorStepRhythmIndex] / 100f;
                    actorData.Properties.SuperArmor.Value += (int)(ratio * actorData.Properties.MaxSuperArmor.Value);
                    MsgSender.SendMsg(SendType.ActorSuperArmorRegain, new object[] { actorData });

                    // When the armor reaches the maximum, it is clamped and stepping stops; the
                    // return also skips the path-finding sync for this frame.
                    if (actorData.Properties.SuperArmor.Value >= actorData.Properties.MaxSuperArmor.Value)
                    {
                        actorData.Properties.SuperArmor.Value = actorData.Properties.MaxSuperArmor.Value;
                        RecoverSuperArmorStepFlag = false;
                        return;
                    }

                    ++__recoverSuperArmorStepRhythmIndex;
                    // Reaching the last index fills the armor outright. With [20,30,50], after
                    // +200 and +300 the index reaches 2 and the armor jumps to full, so the last
                    // entry is never added.
                    if (__recoverSuperArmorStepRhythmIndex == recoverRhythm.Count - 1)
                    {
                        actorData.Properties.SuperArmor.Value = actorData.Properties.MaxSuperArmor.Value;
                        MsgSender.SendMsg(SendType.ActorSuperArmorRegain, new object[] { actorData });
                        RecoverSuperArmorStepFlag = false;
                    }
                }
            }
        }

        if (null != PathFindingAI)
        {
            // Only x and z are mirrored into the path finder each frame.
            PathFindingAI._pos._x = this.Position.x;
            PathFindingAI._pos._z = this.Position.z;
        }
    }

    private void OnMoveSpeedChange(float _MovementSpeedBounus)
    {
        // The result is truncated before scaling, for example RunSpeed_f 50000 with a bonus of
        // 2000 gives 50000 * 1.2 = 60000, then 6.0.
        runSpeed = (int)(actorData.Refdata.RunSpeed_f * (1 + _MovementSpeedBounus / 10000f)) / 10000f;
        MoveSpeed = runSpeed;
    }

    protected virtual void OnInitActorData()
    {
        subscribe.Add(actorData.Properties.Get(ActorPropertyType.MovementSpeedBounus).Subscribe((x) =>
        {
            OnMoveSpeedChange(x);
        }));
        // Configured values are fixed-point with a 10000 scale, for example FlySpeed_f 80000 gives
        // 8.
        flySpeed = actorData.Refdata.FlySpeed_f / 10000f;
        chargeDuration = actorData.Refdata.ChargeDuration_f / 10000F;
        AlertRange = actorData.Refdata.AlertRange_f / 10000f;
        // The list is built only once, on the first initialisation.
        if (AlertRanges == null)
        {
            AlertRanges = new List<int>(actorData.Refdata.AlertRanges.Count);
            for (int i = 0; i < actorData.Refdata.AlertRanges.Count; i++)
            {
                // Integer division drops the fraction before squaring in place, so 55000 becomes 5
                // and then 25.
                AlertRanges.Add(actorData.Refdata.AlertRanges[i] / 10000);
                AlertRanges[i] = AlertRanges[i] * AlertRanges[i];
            }
        }
        sqrAlertRange = AlertRange * AlertRange;

        // Both maps are rebuilt from scratch; Dictionary.Add throws on a repeated key, so two
        // skills with the same action id would stop initialisation.
        actionToSkillIdDict.Clear();
        skillToActionIdDict.Clear();
        if (actorData.Refdata.normalAttack != null)
        {
            for (int i = 0; i < actorData.Refdata.normalAttack.Count; i++)
            {
                // For example normalAttack [101,102,103] maps action 1001 to 101, 1002 to 102 and
                // 1003 to 103.
                actionToSkillIdDict.Add(Actor.ActorAttackIdBase + i + 1, actorData.Refdata.normalAttack[i]);
                skillToActionIdDict.Add(actorData.Refdata.normalAttack[i], Actor.ActorAttackIdBase + i + 1);
            }
        }
        int actionId;
        for (int i = 0; i < actorData.Refdata.mobaSkillIds.Count; i++)
        {
            RefMobaSkill ref_m = RefMobaSkill.GetMobaSkill(actorData.Refdata.mobaSkillIds[i]);
            if (ref_m != null)
            {
                for (int j = 0; j < ref_m.mobaSkill.Count; j++)
                {
                    // A moba skill takes its action id from its RefSkill entry.
                    actionId = RefSkill.GetRefData(ref_m.mobaSkill[j]).BaseLayerAction;
                    actionToSkillIdDict.Add(actionId, ref_m.mobaSkill[j]);
                    if (!skillToActionIdDict.ContainsKey(ref_m.mobaSkill[j]))
                    {
                        skillToActionIdDict.Add(ref_m.mobaSkill[j], actionId);
                    }
                }
            }
        }
        // Added unconditionally, even when OffsettingSkillId is 0.
        actionToSkillIdDict.Add(RollAction, actorData.Refdata.OffsettingSkillId);
        skillToActionIdDict.Add(actorData.Refdata.OffsettingSkillId, RollAction);
        if (actorData.Refdata.TeamSkillId != 0)
        {
            actionToSkillIdDict.Add(Actor.ActorTeamSkillBase + 1, actorData.Refdata.TeamSkillId);
            skillToActionIdDict.Add(actorData.Refdata.TeamSkillId, Actor.ActorTeamSkillBase + 1);
        }
        for (int i = 0; i < actorData.Refdata.RageSkill_1_Ids.Count; i++)
        {
            actionId = RefSkill.GetRefData(actorData.Refdata.RageSkill_1_Ids[i]).BaseLayerAction;
            actionToSkillIdDict.Add(actionId, actorData.Refdata.RageSkill_1_Ids[i]);
            skillToActionIdDict.Add(actorData.Refdata.RageSkill_1_Ids[i], actionId);
        }
        for (int i = 0; i < actorData.Refdata.RageSkill_2_Ids.Count; i++)
        {
            actionId = RefSkill.GetRefData(actorData.Refdata.RageSkill_2_Ids[i]).BaseLayerAction;
            actionToSkillIdDict.Add(actionId, actorData.Refdata.RageSkill_2_Ids[i]);
            skillToActionIdDict.Add(actorData.Refdata.RageSkill_2_Ids[i], actionId);
        }
        if(actorData != null && actorData.Refdata.SkinWidth != 0)
        {
            skinWidth = actorData.Refdata.SkinWidth / 10000f;
        }
        if (actorData != null && actorData.Refdata.MassFator_f != 0)
        {
            actorMass = actorData.Refdata.MassFator_f / 10000f;
        }
        // Skills with a BodyState need animatorFSM to be assigned, because AddSkillBodyState uses
        // it without a check.
        AddSkillBodyState(ActorData.SkillMgr.mobaSkillInfoDict);
        AddSkillBodyState(ActorData.SkillMgr.normalAttackInfoDict);
        AddSkillBodyState(ActorData.SkillMgr.offSettingSkillInfoDict);
        AddSkillBodyState(ActorData.SkillMgr.teamSkillInfoDict);
        AddSkillBodyState(ActorData.SkillMgr.finalSkillInfoDict);
        AddSkillBodyState(ActorData.SkillMgr.rage1SkillInfoDict);
        AddSkillBodyState(ActorData.SkillMgr.rage2SkillInfoDict);

        if (animatorFSM != null)
        {
            // The state machine is started only after all skill states have been added.
            animatorFSM.StartFSM();
        }

        if (actorData != null)
        {
            // A second subscription on the same property: the first one recomputes the run speed,
            // while this one keeps the factor read by MovementSpeedBounus.
            subscribe.Add(actorData.Properties.Get(ActorPropertyType.MovementSpeedBounus).Subscribe((x) =>
            {
                __movementSpeedBounus = 1 + x / 10000f;
            }));
            subscribe.Add(actorData.Properties.Get(ActorPropertyType.AtkSpeedBounus).Subscribe((x) =>
            {
                __atkSpeedBounus = 1 + x / 10000f;
            }));
        }
    }

    private bool ToSkillState(string _animatorStateName)
    {
        // True only while the base layer is in the named state and the attack is still open.
        if (AnimatorStateInfo_BaseLayer.IsName(_animatorStateName) && !IsAttackComplete)
        {
            return true;
        }

        return false;
    }

    private void AddSkillBodyState(Dictionary<int, ActorSkillInfo> _dict)
    {
        var lit = _dict.Keys.GetEnumerator();
        while (lit.MoveNext())
        {
            // skillInfo is declared inside the loop body, so each predicate captures its own
            // skill.
            var skillInfo = _dict[lit.Current];

            // Each skill with a body state adds its own state, so two Tornado skills add two
            // states.
            if (skillInfo.Refdata.BodyState == EActorBodyState.None)
            {
                continue;
            }
            switch (skillInfo.Refdata.BodyState)
            {
                case EActorBodyState.Tornado:
                    {
                        TornadoState bodyState = new TornadoState(EActorBodyState.Tornado, this, animatorFSM.stateMachine,
                            () =>
                            {
                                // Tornado, Turret, Unreal and TeamSkill states are active while
                                // the skill's animator state plays and the attack is open.
                                return AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName) && !IsAttackComplete;
                            }
                            );
                        animatorFSM.AddState(bodyState);
                    }
                    break;
                case EActorBodyState.Turret:
                    {
                        TurretState bodyState = new TurretState(EActorBodyState.Turret, this, animatorFSM.stateMachine,
                                () =>
                                {
                                    return AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName) && !IsAttackComplete;
                                }
                            );

                        animatorFSM.AddState(bodyState);
                    }
                    break;
                case EActorBodyState.Unreal:
                    {
                        UnRealState bodyState = new UnRealState(EActorBodyState.Unreal, this, animatorFSM.stateMachine,
                                () =>
                                {
                                    return AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName) && !IsAttackComplete;
                                }
                            );

                        animatorFSM.AddState(bodyState);
                    }
                    break;
                case EActorBodyState.TeamSkill:
                    {
                        TeamSkillState bodyState = new TeamSkillState(EActorBodyState.TeamSkill, this, animatorFSM.stateMachine,
                                () =>
                                {
                                    return AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName) && !IsAttackComplete;
                                }
                            );

                        animatorFSM.AddState(bodyState);
                    }
                    break;
                case EActorBodyState.Movement:
                    {
                        // Movement states also count a transition into the skill's state, and
                        // online play uses the networked variant.
                        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                        {
                            NetSkillMovementState bodyState = new NetSkillMovementState(EActorBodyState.Movement, this, animatorFSM.stateMachine,
                                    () =>
                                    {
                                        return (AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName)
                                            || (Animator.IsInTransition(0) && Animator.GetNextAnimatorStateInfo(0).IsName(skillInfo.Refdata.AnimatorStateName)))
                                            && !IsAttackComplete;
                                    }
                                );

                            animatorFSM.AddState(bodyState);
                        }
                        else
                        {
                            SkillMovementState bodyState = new SkillMovementState(EActorBodyState.Movement, this, animatorFSM.stateMachine,
                                    () =>
                                    {
                                        return (AnimatorStateInfo_BaseLayer.IsName(skillInfo.Refdata.AnimatorStateName)
                                            || (Animator.IsInTransition(0) && Animator.GetNextAnimatorStateInfo(0).IsName(skillInfo.Refdata.AnimatorStateName)))
                                            && !IsAttackComplete;
                                    }
                                );

                            animatorFSM.AddState(bodyState);
                        }
                    }
                    break;
                case EActorBodyState.Combined:
                    // Combined states are selected by tag instead of by a skill state name.
                    CombinedState combinedState = new CombinedState(EActorBodyState.Combined, this, animatorFSM.stateMachine,
                                () =>
                                {
                                    return AnimatorStateInfo_BaseLayer.IsTag(CombinedTag) || AnimatorStateInfo_BaseLayer.IsTag("Chg2Combined");
                                }
                        );
                    animatorFSM.AddState(combinedState);
                    break;
            }
        }
    }

    public virtual void PreloadResource()
    {
        // Summons skip all preloading.
        if (IsSummonActor)
        {
            return;
        }
        if (attackedDeal == null)
        {
            attackedDeal = GetComponent<ActorAttackedDeal>();
        }

        var iter_ = skillToActionIdDict.GetEnumerator();
        while (iter_.MoveNext())
        {
            var skillId = iter_.Current.Key;
            // Hit events are preloaded for every mapped skill except the offsetting one.
            if (skillId != actorData.Refdata.OffsettingSkillId)
            {
                Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(skillId);
            }
        }

        // Footprint effects are preloaded only for the Sandy material, and only when FootType is
        // not Default.
        if (actorData.Refdata.FootType != GroundMaterial.Default)
        {
            RefFootPrint footPrint = RefFootPrint.GetHeroFootPrint(actorData.Refdata.ModelId, GroundMaterial.Sandy);

            if (footPrint != null)
            {
                if (!string.IsNullOrEmpty(footPrint.FootPrintEffectLeft))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffect(footPrint.FootPrintEffectLeft);
                }

                if (!string.IsNullOrEmpty(footPrint.FootPrintEffectRight))
                {
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffect(footPrint.FootPrintEffectRight);
                }
            }
        }
    }

    /// <summary>
    /// 停止自身及特效的所有协程
    /// </summary>
    public void StopAllCo()
    {
        // Also stops the coroutines on the effect helper, which runs separately from this
        // component.
        StopAllCoroutines();
        if (SFXEventHelperCache != null)
        {
            SFXEventHelperCache.StopAllCoroutines();
        }
    }

    #region IactorActionEvent
    private void OnDestroy()
    {
        // Cleanup on destroy returns the arrow, drops all control states and clears the actor
        // data.
        if (this.GuideArrow != null)
            GuideArrowMgr.Recycle(this.GuideArrow);
        if (underControlMgr != null)
        {
            underControlMgr.DellAllUnderControl();
        }
        if (null != actorData)
        {
            actorData.Clear();
        }
    }
    #endregion
}
