/*
 * Drives one combatant of the networked battle by tying a client Actor and its ActorInfo to a
 * NetBehaviorObj state machine, which stop, move, path and skill commands go through. Init
 * subscribes to actor events, picks the network role from the local-player and leader flags, and
 * starts a per-frame lifetime coroutine for summons and splits. Init then applies whichever
 * initial stop, move or path state the server sent. Local input reaches CastAttack, which picks
 * the next normal attack and a target, locks movement and sends a cast request; a successful reply
 * goes through SetSkill, which starts the skill, rebuilds follow splits, spawns or removes summons
 * and adds caster shields. Server hits pass through DealHitRes into an AttackInfo for the actor's
 * hit handler. LogicDead marks the hero dead, kills its summons and splits, reports to the parent
 * or manager and ends in Clear; the combo count, pending-request flag and input-lock deadline
 * carry state between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetClient;

/*
网络英雄。
网络模拟类，与客户端FrameLogic无关。
每个英雄实例化一次，包括了主控角色、队友角色、怪物、子弹实体

函数分类：
构造/析构 -----------------------------------
Init
Clear

流程 -----------------------------------
GameBegin
CO_CheckAlive 检测召唤物生命和 分身攻击者生命

声明周期 -----------------------------------
SummonShow 召唤物展示
DisappearSummon 召唤物消失

状态 -----------------------------------
SetMoveAlongCmd
SetMoveCmd
SetStopCmd
OnDragBackNotify 技能命中拉回

技能 -----------------------------------
CastAttack 请求攻击
OnResp_CastSkill 请求攻击回复
SearchTargetNetHero
SetSkill 设置技能

战斗 ----------------------------------- 
DealHitRes 处理攻击回复
LogicDead 逻辑死亡
DotHurt
DotHeal

通过状态机影响英雄
CastSpecialSkill  // 服务器消息

BeginRotateNotify // 服务器消息 开始旋转相关
*/

public class NetHero
{
    int i_playerId;             // 玩家ID

    /// <summary>
    /// Set by LogicDead and Clear; the lifetime coroutine, CO_DoShowSummonModel and
    /// BeginRotateNotify stop acting once it is true.
    /// </summary>
    bool b_isDead; // 已死亡，但可能还存在于mgr中

    /// <summary>
    /// Set once by SetRageMode; only Init puts it back to false.
    /// </summary>
    bool b_isRageMode = false; // 是否进入了乱舞状态
    /// <summary>
    /// Chosen by JudgeAndSetNetObj from b_isMyPlayer and b_isLeader; SetMoveCmd accepts vector
    /// moves only in the Opc role.
    /// </summary>
    ENetObj e_netObj;           // 网络对象
    Actor a_actor; // 记录 客户端 角色类
    ActorInfo a_actorInfo;
    ushort i_instId;       // 实例唯一ID
    bool b_isMyPlayer = false;  	// 本地玩家
    bool b_isLeader = false;       // 是队长
    int i_groupId;           // group_id
    /// <summary>
    /// Advanced on each OnDragBackNotify and wraps from 255 back to 0.
    /// </summary>
    byte b_dragBackSn;			// 拉回事件序列号
    NetBehaviorObj n_netBehaviorObj;// 网络行为状态机对象,跟随NetHero的生命周期

    /// <summary>
    /// ushort.MaxValue means no cached target; CastAttack reuses this id while the manager still
    /// knows it, and SearchTargetNetHero overwrites it.
    /// </summary>
    ushort i_targetInstId;                  // 攻击目标的实例ID

    // 召唤英雄
    bool b_isSummon = false;                // 是召唤物
    /// <summary>
    /// Compared directly with LocalTime, so it works as a local-time deadline rather than a
    /// duration; -1 means the summon never expires.
    /// </summary>
    long l_summonLifeTimeMs = 0;            // 召唤物寿命 ms
    /// <summary>
    /// Summons made through DoSummon; LogicDead kills all of them, and OnChildSummonNetHeroDead
    /// removes one by instance id.
    /// </summary>
    List<NetHero> l_summonNetHeros = new List<NetHero>(); // 召唤的NetHero
    string s_summonEffect;              // 出场特效
    float i_summonEffectScale;              // 出场特效缩放
    string s_disappearEffect;           // 消失特效

    // 分身英雄
    bool b_isSplit = false;     // 是分身英雄
    byte b_splitIndex;      // 分身索引
    /// <summary>
    /// Already scaled by split index in Init, so each later copy waits longer.
    /// </summary>
    uint i_splitDelayMs;         // 延时
    /// <summary>
    /// Local-time deadline like l_summonLifeTimeMs; -1 means the split never expires.
    /// </summary>
    long l_splitLifeTimeMs;
    /// <summary>
    /// Follow splits built in SetSkill; the whole set is killed and rebuilt on each Follow-type
    /// skill and killed with this hero.
    /// </summary>
    List<NetHero> l_splitNetHeros = new List<NetHero>();

    /// <summary>
    /// Time.time after which CastAttack resets the combo count; pushed 4 seconds ahead on each
    /// player input.
    /// </summary>
    float f_clearComboInputCountTime;   // 清除连击数计时
    /// <summary>
    /// Buffered attack inputs: raised by player calls to CastAttack, lowered in OnSkillComplete,
    /// and reset by failed casts, control effects and hit reactions.
    /// </summary>
    int i_castComboInputCount = 0;      // 当前连击数
	/// <summary>
	/// True from sending a cast request until OnResp_CastSkill runs; while set, CastAttack returns
	/// early and JudgeInput reports no input.
	/// </summary>
	bool b_reqCastSkill = false;        // 是否正在请求放技能

    // 打击停顿
    byte b_hitStopId;

    // 锁定角色输入
    bool b_lockInput;
    /// <summary>
    /// In milliseconds of LocalTime; DealHitRes and JudgeInput clear b_lockInput once LocalTime
    /// passes it.
    /// </summary>
    float f_unlockTime;

    /// <summary>
    /// Scratch list reused to turn FSPos waypoints into Vector2; emptied after every path command.
    /// </summary>
    List<Vector2> l_moveAlongPossTmp = new List<Vector2>();
    public NetHero(int _playerId, ushort _instId)
	{
        this.i_playerId = _playerId;
        this.i_instId = _instId;
    }

    public int PlayerId { get { return this.i_playerId; } }
    public ushort InstId { get { return i_instId; } }
    public bool IsDead { get { return this.b_isDead; } }
    public bool IsRageMode { get { return b_isRageMode; } }

    public bool IsMainPlayer
	{
		get 
		{ 
			return b_isMyPlayer;
		} 
		set
		{
			b_isMyPlayer = value;
		}
	}

	public bool IsLeader
	{
		get { return b_isLeader; } 
		set 
		{ 
			b_isLeader = value;
			// Recomputes the network role at once; before Init creates the state machine only
			// e_netObj changes.
			JudgeAndSetNetObj ();
		}
	}

	public int GroupId
	{
		get { return i_groupId; } 
		set 
		{ 
			i_groupId = value; 
		}
	}

	public byte DragBackSn { get { return b_dragBackSn; } }
	public bool IsSummon { get { return b_isSummon; } }
	public bool IsSplit { get { return b_isSplit; } }
	public byte SplitIndex { get { return b_splitIndex; } }
    public uint SplitDelayMs {
        get {
            return this.i_splitDelayMs;
        }
    }
    public long SplitLifeTimeMs {
        get {
            return this.l_splitLifeTimeMs;
        }
    }
    public ActorInfo ActorInfo { get { return a_actorInfo; } }
	/// <summary>
	/// Sent along with every request this class makes: cast, ground trap, bullet summon and hit
	/// stop.
	/// </summary>
	uint DungeonDurationMs { get { return Singleton<NetBattleMgr>.Instance.DungeonDurationMs; } }     // 组地图添加阶段的延迟
	uint LocalTime { get { return Singleton<NetBattleMgr>.Instance.LocalTimeMs; } }                    // 本地帧时间，不包含延迟本身

    #region 构造析构
    /// <summary>
    /// One of _fsStop, _fsMove and _fsMoveAlong is expected to be non-null. The summon and split
    /// flags are set before their coroutines start, because CO_CheckAlive reads b_isSummon and
    /// b_isSplit every frame.
    /// </summary>
    public void Init(
        ActorInfo _actorInfo
        , NetClient.FSStopState _fsStop, NetClient.FSMoveState _fsMove, NetClient.FSMoveAlongState _fsMoveAlong
        , bool _isLeader, bool _isMyPlayer, int _groupId
		, bool _isSummon, long _summonLifeTime, string _summonEffect, float _summonEffectScale, string _disappearEffect
		, bool _isSplit, byte _splitIndex, uint _splitDelay, long _splitLifeTime
        )
    {
        this.b_isDead = false;
        b_isRageMode = false;

        this.a_actor = _actorInfo.Actor; // 创建角色类
        a_actorInfo = _actorInfo;
        this.b_isMyPlayer = _isMyPlayer;
        this.b_isLeader = _isLeader;
        this.i_groupId = _groupId;
        // Start with no cached target.
        i_targetInstId = ushort.MaxValue;

        // These handlers are removed again in Clear, which LogicDead calls.
        a_actor.SFXEventHelperCache.SkillCompleteEvent += OnSkillComplete; // 监听技能结束事件
        a_actor.OnBulletSummon += OnBulletSummon; // 监听子弹召唤事件
        a_actor.OnCreateBulletGroundTrap += OnCreateBulletGroundTrap; // 监听子弹生成陷阱

        // [注意] 召唤物和分身角色的显隐控制不由外部设置，内部控制
        if (!_isSummon && !_isSplit)
        {
            // Ordinary heroes become visible at once; summons are shown through SummonShow and
            // splits in the block further down.
            a_actor.gameObject.SetActive(true);
            if(a_actor is CombinedActor)
            {
                (a_actor as CombinedActor).AssembleActor.gameObject.SetActive(true);
            }
        }
        // 召唤英雄
        this.b_isSummon = _isSummon;
        l_summonLifeTimeMs = _summonLifeTime;
        s_summonEffect = _summonEffect;
        i_summonEffectScale = _summonEffectScale;
        s_disappearEffect = _disappearEffect;
        if (b_isSummon)
        {
            // SummonShow hides the model for one frame while the entry effect plays.
            SummonShow();
            CoDelegator.Coroutine(CO_CheckAlive());
        }
        // 分身英雄
        b_isSplit = _isSplit;
        b_splitIndex = _splitIndex;
        // A base delay of 150 gives 150, 300 and 450 ms for split indices 0, 1 and 2.
        i_splitDelayMs = (uint)(_splitDelay * (b_splitIndex + 1));
        l_splitLifeTimeMs = _splitLifeTime;
        if (b_isSplit)
        {
            a_actor.gameObject.SetActive(true);
            if (a_actor is CombinedActor)
            {
                (a_actor as CombinedActor).AssembleActor.gameObject.SetActive(true);
            }
            CoDelegator.Coroutine(CO_CheckAlive());
        }

        // Created before JudgeAndSetNetObj so that call can push the role into the new state
        // machine.
        n_netBehaviorObj = new NetBehaviorObj(this, false); // 实例化状态机

        JudgeAndSetNetObj(); // 根据 _isMyPlayer _isLeader 设置 网络对象 状态机
        // Counts how many of the three initial state messages are absent.
        int numNullState = 0; // 状态为空的计数

        // 设置初始状态
        if (_fsStop == null)
        { numNullState++; }
        else
        {
            // Stop state places the actor at Y 0 and faces it by rotation.
            a_actor.Position = new Vector3(_fsStop._x, 0f, _fsStop._z);
            a_actor.FaceDirectionImmediately(_fsStop._rot);
            SetStopCmd(_fsStop._x, _fsStop._z);
        }
        if (_fsMove == null)
        { numNullState++; }
        else
        {
            a_actor.Position = new Vector3(_fsMove._x, a_actor.GroundHeight, _fsMove._z);
            // Facing here feeds _dir into Sin/Cos with no degree conversion, while SetMoveCmd
            // converts _dir from degrees.
            a_actor.FaceDirectionImmediately(new Vector3(Mathf.Sin(_fsMove._dir), 0, Mathf.Cos(_fsMove._dir)).normalized);
            SetMoveCmd(_fsMove._x, _fsMove._z, _fsMove._rot, _fsMove._dir, _fsMove._speed);
        }
        if (_fsMoveAlong == null)
        { numNullState++; }
        else
        {
            // Path state sets no position or facing here; SetMoveAlongCmd reactivates the actor if
            // it is hidden.
            SetMoveAlongCmd(_fsMoveAlong._poss, _fsMoveAlong._speed, 0.5f);
        }

        // One missing state means two were supplied and three means none; both cases are logged.
        if (numNullState == 1) { CatDebugger.LogError("NetHero 初始化错误 不存在多种状态"); return; }
        if (numNullState == 3) { CatDebugger.LogError("NetHero 初始化错误 不存在任何状态"); return; }
    }

    /// <summary>
    /// Marks the hero dead, clears the state machine and detaches the three actor events added in
    /// Init; the actor itself is neither hidden nor destroyed here.
    /// </summary>
    public void Clear()
    {
        b_isDead = true;
        n_netBehaviorObj.Clear();

        a_actor.SFXEventHelperCache.SkillCompleteEvent -= OnSkillComplete; // 移除技能结束事件
        a_actor.OnBulletSummon -= OnBulletSummon; // 移除子弹召唤事件
        a_actor.OnCreateBulletGroundTrap -= OnCreateBulletGroundTrap; // 移除子弹生成陷阱事件
    }
    #endregion

    // 游戏开始
    public void GameBegin()
    {

    }

    /// <summary>
    /// Started by Init for summons and splits; ends once the hero is dead, including the frame
    /// after the check itself calls LogicDead.
    /// </summary>
    IEnumerator CO_CheckAlive()
	{
		while (true) 
		{
            if (b_isDead) { yield break; }
            if (b_isSummon)
			{ CheckSummonAlive(); }
			else if (b_isSplit)
			{ CheckSplitAlive(); }
            else
			{
				// Reached only when the hero is neither a summon nor a split.
				CatDebugger.LogError ("CO_CheckAlive err");
				yield break;
			}
			// Check again next frame.
			yield return null;
		}
	}

	public void SummonShow()
	{
		// Hide first so the entry effect plays before the model appears.
		a_actor.gameObject.SetActive (false);
        CoDelegator.Coroutine(CO_DoShowSummonModel());
    }
    IEnumerator CO_DoShowSummonModel()
	{
        if (a_actor == null) { yield break; }

        if (!string.IsNullOrEmpty(s_summonEffect))
        {
            Singleton<SFXPlay>.Instance.PlayInPos(a_actor.Position, s_summonEffect, i_summonEffectScale);
        }
        yield return null;//wait for hide
        // The hero may have died during that frame, so it is not shown again.
        if (b_isDead) { yield break; }

        a_actor.gameObject.SetActive (true);
        a_actor.Play("Show_5", Actor.ShowAction);
    }
	/// <summary>
	/// Acts only when _destory is true: with a disappear effect, the effect plays at the actor's X
	/// scale and the client actor is cleared and destroyed directly; without one, the actor dies
	/// through DeadBySelf.
	/// </summary>
	void DisappearSummon(bool _destory = false)
	{
        if (a_actor == null) { return; }

        if(_destory)
        {
            if (!string.IsNullOrEmpty(s_disappearEffect))
            {
                Singleton<SFXPlay>.Instance.PlayInPos(a_actor.Position, s_disappearEffect, a_actor.transform.localScale.x);

                // 客户端 动画和伤害控制解耦  这里独立调用客户端 动画销毁流程
                a_actorInfo.Clear();
                a_actorInfo.Destroy();
            }
            else
            {
                a_actorInfo.DeadBySelf();
            }
        }
    }
    void CheckSummonAlive()
	{
		if (!b_isSummon) { return; }
		// -1 marks a summon with no time limit.
		if (l_summonLifeTimeMs == -1) { return; }
		// Expired summons die with their model destroyed.
		if (this.LocalTime >= l_summonLifeTimeMs) 
			{ LogicDead (true); }
	}
	void CheckSplitAlive()
	{
		if (!b_isSplit) { return; }
		// -1 marks a split with no time limit; an expired split calls LogicDead(false), which
		// destroys the split's actor object.
		if (l_splitLifeTimeMs == -1) { return; }
		if (this.LocalTime >= l_splitLifeTimeMs)
		{ LogicDead(false); }
	}
    #region 状态
    /// <summary>
	/// 根据 _isMyPlayer _isLeader 设置 网络对象 状态机
	/// </summary>
	public void JudgeAndSetNetObj()
    {
        // A local leader becomes Master and a remote leader Opc; every non-leader is Npc, local or
        // not.
        if (b_isMyPlayer)
        {
            if (b_isLeader)
            { e_netObj = ENetObj.Master; }
            else
            { e_netObj = ENetObj.Npc; }
        }
        else
        {
            if (b_isLeader)
            { e_netObj = ENetObj.Opc; }
            else
            { e_netObj = ENetObj.Npc; }
        }

        // Null until Init creates the state machine.
        if (this.n_netBehaviorObj != null)
        {
            n_netBehaviorObj.ChgNetObj(e_netObj);
        }
    }
	/// <summary>
	/// 设置矢量移动
	/// </summary>
	public void SetMoveCmd(float _x, float _z, float _rot, float _dir, float _speed)
	{
        // Only the Opc role accepts vector moves here.
        if (e_netObj != ENetObj.Opc)
		{ CatDebugger.LogError (string.Format("矢量移动错误。 非Opc")); return; }
		// Speeds at or below 0.00001 count as zero and are rejected.
		if (_speed <= 0.00001f) 
		{ CatDebugger.LogError (string.Format("矢量移动错误。速度为零，实例ID {0}，模型ID {1}", 
            i_instId, a_actorInfo.Refdata.ModelId)); return; }
		// _dir is in degrees with 0 pointing to +Z: 90 becomes π/2, giving the XZ direction (1,
		// 0), i.e. +X.
		float dirRad = Mathf.PI * _dir / 180.0f;
        n_netBehaviorObj.SetMoveCmd(new Vector2(_x, _z), 
            new Vector2(Mathf.Sin(dirRad), Mathf.Cos(dirRad)).normalized, false);
    }

	/// <summary>
	/// Same zero-speed guard as SetMoveCmd, then hands the new speed to the state machine.
	/// </summary>
	public void ChangeMoveSpeed(float _speed)
	{
		if (_speed <= 0.00001f)
		{ CatDebugger.LogError(string.Format("改变速度错误。速度为零，实例ID {0}，模型ID {1}",
        i_instId, a_actorInfo.Refdata.ModelId)); return; }
        n_netBehaviorObj.ChgMoveSpeed(_speed);
    }

    /// <summary>
	/// 设置 路点 移动
	/// </summary>
	public void SetMoveAlongCmd(List<FSPos> _poss, float _speed, float _stopR)
	{
		if (_speed <= 0.00001f)
		{ CatDebugger.LogError(string.Format("路点移动错误。速度为零，实例ID {0}，模型ID {1}",
        i_instId, a_actorInfo.Refdata.ModelId)); return; }

        // A path needs at least two points.
        if (_poss.Count < 2) { CatDebugger.LogError("路点移动 路点数量小于 2"); return; }
        if (this.a_actor == null) { return; }

		if (!a_actor.gameObject.activeInHierarchy)
		{ a_actor.gameObject.SetActive(true); } // 防止技能Spawn Summon 后主角在SetMoveAlongCmd 上一个路点NetHero分身路径  

        for (int i = 0; i < _poss.Count; i++) {
            var pos = _poss[i];
            var posV2 = new Vector2(pos._x, pos._z);
            l_moveAlongPossTmp.Add(posV2);
        }
        // Sent with reach-stand true and a fixed stop radius of 0.01.
        n_netBehaviorObj.SetMoveAlongCmd(l_moveAlongPossTmp, true, 0.01f, _speed, false, false);
        // Emptied so the next path call starts with no points.
        l_moveAlongPossTmp.Clear();
    }

	/// <summary>
	/// Idles at the given point with the waiting-skill flag off.
	/// </summary>
	public void SetStopCmd(float _x, float _z)
	{
        n_netBehaviorObj.SetIdleCmd(new Vector2(_x, _z), false, false);
    }

	// 被技能命中导致拉回
	public void OnDragBackNotify(float _x, float _z, float _rot)
	{
		// Wraps by hand: 254 becomes 255, and 255 becomes 0.
		if (b_dragBackSn >= byte.MaxValue) { b_dragBackSn = 0; }
		else { b_dragBackSn++; }
        a_actor.Position = new Vector3(_x, a_actor.Position.y, _z); // 台阶之类的Y不会变
		a_actor.Stand ();
        a_actor.FaceDirectionImmediately(_rot);
        // Brings the state machine's idle point in line with the new actor position.
        n_netBehaviorObj.SetIdleCmd(new Vector2(_x, _z), false, false);
    }
    #endregion

    #region 技能 请求 战斗发起端 Actor為客户端的Actor

    // 釋放技能（3種形態：結束後自動釋放技能、搖桿釋放碟件、技能服務器返回）
    public void CastAttack(uint _skillId = 0u, bool _callByComplete = false, bool _specialSkill = false)
    {
        // Only the local player's hero sends cast requests.
        if (b_isMyPlayer == false) { return; }

        #region 连击输入控制 PS. 服务器也会发所有技能请求 可能会引起淡入淡出
        // More than 4 seconds since the last input resets the combo count.
        if (Time.time > f_clearComboInputCountTime)
        {
            i_castComboInputCount = 0;
        }
        // Player inputs count toward the combo and calls from OnSkillComplete don't; once the
        // count is 2, further inputs are dropped, so at most two are buffered.
        if (_callByComplete == false)
        {
            // [备份] 当前允许最大 2 帧获得连击输入缓存
            if (i_castComboInputCount > 1) { return; }
            // [备份] 当前连击被打断则清空已有连击次数
            i_castComboInputCount++;
            f_clearComboInputCountTime = Time.time + 4;
        }
        // A pending request blocks a new cast, but the input counted above stays buffered. Two
        // quick taps: the first sends with count 1, the second raises it to 2 and stops here; when
        // the skill completes the count drops to 1 and the next combo skill is cast, and at the
        // next completion it reaches 0 and the chain ends.
        if (b_reqCastSkill == true) { return; }
        #endregion

        #region 获取技能
        // Skill id 0 means pick a normal attack.
        if (_skillId == 0u)
        {
            // 释放普通技能
            if (n_netBehaviorObj.IsCastSkill)
            {
                // While the current cast cannot be followed, the input does nothing, though its
                // count was already raised.
                if (n_netBehaviorObj.CanCastSkill == false) { return; }
                if (a_actor.IsComboing)
                {
                    // Steps through the normal-attack chain: with [A, B, C], current B picks C and
                    // current C wraps to A. If the current skill is not in the list, _skillId
                    // stays 0.
                    for (int i = 0; i < a_actor.ActorData.Refdata.normalAttack.Count; i++)
                    {
                        if ((int)n_netBehaviorObj.SkillId == a_actor.ActorData.Refdata.normalAttack[i])
                        {
                            if (i + 1 == a_actor.ActorData.Refdata.normalAttack.Count)
                            { _skillId = (uint)a_actor.ActorData.Refdata.normalAttack[0]; }
                            else
                            { _skillId = (uint)a_actor.ActorData.Refdata.normalAttack[i + 1]; }
                            break;
                        }
                    }
                }
                else
                { _skillId = (uint)a_actor.ActorData.Refdata.normalAttack[0]; }
            }
            else
            { _skillId = (uint)a_actor.ActorData.Refdata.normalAttack[0]; }
        }
        #endregion

        RefSkill skillInfo = RefSkill.GetRefData((int)_skillId);
        if (skillInfo == null)
        {
            // Takes back this input's count when the skill id has no data.
            if (i_castComboInputCount > 0)
            { i_castComboInputCount--; }
            return;
        }

        NetHero target = null;
        // Prefer the cached target while the manager still knows it; otherwise search again.
        if (i_targetInstId != ushort.MaxValue)
        {
            target = Singleton<NetBattleMgr>.Instance.GetNetHero(i_targetInstId);
        }
        if (target == null) { target = SearchTargetNetHero(); }

        Actor targetActor = target != null ? target.a_actor : null;
        bool withTarget = targetActor != null;

        // 0 is sent as the target id when there is no target.
        ushort targetInstId = 0;
        if (withTarget)
        {
            targetInstId = (ushort)targetActor.InstId;
            // Special skills keep the facing CastSpecialSkill already set.
            if (!_specialSkill)
            { a_actor.FaceDirectionImmediately((targetActor.Position - a_actor.Position).normalized); }
        }
        // Facing sent to the server is the Y Euler angle in degrees, read after any turn toward
        // the target.
        float face = (a_actor.transform.eulerAngles).y; // 正是自己的脸
        // OnResp_CastSkill sets this back to true when the request fails.
        a_actor.IsAttackComplete = false;

        b_reqCastSkill = true;
        // Idle with waiting-skill on, so movement stops while the request is in flight.
        n_netBehaviorObj.SetIdleCmd(new Vector2(a_actor.Position.x, a_actor.Position.z), true, false); // 立刻终止并锁死（移动）状态

        // OnResp_CastSkill is the reply callback.
        ProtoSender.Send_FSCastSkill(i_instId, withTarget, targetInstId, a_actor.Position.x, a_actor.Position.z, face, _skillId, DungeonDurationMs, OnResp_CastSkill);
    }

    public void OnResp_CastSkill(ProtoSend _protoSend, ProtoRecv _protoRecv, float _x, float _z, float _rot, uint _skillId, ushort _targetInstId, bool _withTarget) // 请求技能的回复
    {
        // Cleared for every reply code, so later inputs can cast again.
        b_reqCastSkill = false;
        switch (_protoRecv.InCode)
        {
            // Success starts the skill at the requested position and facing, with the server's
            // skill instance id, target position and summon lists, starting now.
            case InCodes.FSCastSkillOk:
                {
                    FSCastSkillOk recv = new FSCastSkillOk();
                    _protoRecv.UnPack(recv);
                    SetSkill(_withTarget, _targetInstId, recv._target_hero_x, recv._target_hero_z, _x, _z, _rot,
                        _skillId, recv._skill_inst_id, recv._summon_heros, recv._remove_hero_inst_ids, 
                        LocalTime, true);
                }
                break;
            // Failure drops the combo, marks the attack complete, clears the skill manager's
            // casting flag and releases the movement lock from CastAttack. Any other code only
            // clears the pending flag.
            case InCodes.OpNg:
                {
                    if (i_castComboInputCount > 0)
                    { i_castComboInputCount = 0; }
                    a_actor.IsAttackComplete = true; // 技能命令失败则强制重置技能状态
                    Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill = false;
                    n_netBehaviorObj.SetIdleCmd(new Vector2(a_actor.Position.x, a_actor.Position.z), false, false);
                } break;
        }
    }

    public NetHero SearchTargetNetHero()
    {
        // Asks the manager for a target using this hero's group, position, direction and alert
        // ranges.
        NetHero target = Singleton<NetBattleMgr>.Instance.GetTargetNetHero(i_groupId, a_actor.Position, a_actor.Direction, a_actor.AlertRanges, 360);
        if (target == null) 
        { 
            // Resetting the cache makes CastAttack search again next time.
            i_targetInstId = ushort.MaxValue; 
            return null; 
        }
        // Caches the id and hands the target actor to the client side as well.
        i_targetInstId = target.i_instId;
        a_actor.TargetActor = target.a_actor;
        return target;
    }

    // 改变 技能状态
    public void SetSkill(bool _withTarget, ushort _targetInstId, float _targetX, float _targetZ
        , float _x, float _z, float _rot, uint _skillId, uint _skillInstId
        , List<FSSummonHero> _fsSummonHeros, List<ushort> _removeSummonHeroInstIds, uint _startTime, bool _raceable)
    {
        // Unknown skill ids are ignored entirely.
        RefSkill skillData = RefSkill.GetRefData((int)_skillId);
        if (skillData == null)
        { return; }
        // Heros 目标英雄 为 null 表示没选中
        // 请求技能 的时候 范围内没目标
        // 等服务器回复时 由于刚进范围 整体的人员状态可能还没请求回复  所以响应的  没目标

        // 找技能对象
        Actor skillTargetActor = null;
        if (_withTarget)
        {
            NetHero skillTarget = Singleton<NetBattleMgr>.Instance.GetNetHero(_targetInstId);
            // The target is no longer known, so the skill continues untargeted with id 0.
            if (skillTarget == null)
            {
                _withTarget = false;
                _targetInstId = 0;
            }
            else
            {
                skillTargetActor = skillTarget.a_actor;
            }
        }

        // The hero's own state machine takes the cast with the last argument false;
        // SetSplitCastSkill forwards with true.
        n_netBehaviorObj.SetCastSkillCmd(_withTarget, _targetInstId, skillTargetActor,
            _targetX, _targetZ, _x, _z, _rot, _skillId, _skillInstId, _raceable, false);

        // 召唤物和分身不需要再召唤其他分身
        if (this.b_isSummon || this.b_isSplit)
        {
            // The caster shields further down are skipped for summons and splits too.
            return;
        }

        // 分裂技能处理
        if (skillData.SplitType == SplitType.Follow) // 添加跟随分身
        {
            // Old follow splits die with their model kept before new ones are made, so the list
            // holds only the new set.
            for (byte i = 0; i < l_splitNetHeros.Count; i++)
            {
                NetHero netHero = l_splitNetHeros[i];
                // 与改变技能暂时不会分身的时间点可能冲突，如果改变技能不再分身，则此处应该不写 LogicDead，应为客户端 LogicDead 并没有真正的 Destroy 掉对象
                netHero.LogicDead(false);
            }
            l_splitNetHeros.Clear();
            // Asks for SplitNum splits with indices from 0 to SplitNum - 1; ones the manager fails
            // to create are skipped, so the list can be shorter and GetSplitNetHero can miss an
            // index.
            for (byte i = 0; i < skillData.SplitNum; i++)
            {
                NetHero netHero = Singleton<NetBattleMgr>.Instance.CreateSplitNetHero(this, skillData, i);
                if (netHero == null)
                {
                    continue;
                }
                l_splitNetHeros.Add(netHero);
            }
        }

        // 技能群
        DoSummon(skillData, _fsSummonHeros, _removeSummonHeroInstIds);
        // 锁腰护盾 护心护盾
        for (int i = 0; i < skillData.CasterShields.Count; i++)
        {
            // Each caster shield in the skill data is added with this hero's ActorInfo as source.
            a_actorInfo.ShieldMgr.Add(skillData.CasterShields[i], this.a_actorInfo);
        }
    }

    // 获取指定分身的 NetHero
    public NetHero GetSplitNetHero(byte _splitIndex)
    {
        // Linear search by split index; null entries are skipped.
        for(int i = 0; i < l_splitNetHeros.Count; i++)
        {
            var netHero = l_splitNetHeros[i];
            if(netHero == null)
            { continue; }
            if(netHero.b_splitIndex == _splitIndex)
            { return netHero; }
        }
        return null;
    }

    // 获取 状态机 重要方法
    public bool IsSkillWithTarget()
    {
        return (n_netBehaviorObj.SkillWithTarget);
    }
    // 获取 状态机 重要方法
    public Vector2 GetSkillTargetNetHeroPosV2()
    {
        return (n_netBehaviorObj.SkillTargetNetHeroPosV2);
    }
    // 获取 状态机 重要方法
    public float GetSkillTargetNetHeroRadius()
    {
        return (n_netBehaviorObj.SkillTargetNetHeroRadius);
    }

    /// <summary>
    /// Runs when the actor finishes a skill: uses up one buffered input and, if any remain, casts
    /// the next normal attack without counting a new input.
    /// </summary>
    void OnSkillComplete()
    {
        if (i_castComboInputCount > 0)
        {
            i_castComboInputCount--;
        }

        if (i_castComboInputCount > 0)
        { CastAttack(0u, true); }
    }

    // 技能位移（摇杆）
    public void SetSkillMove(Vector3 _dir, float _speed)
    {
        // Joystick version starts from the actor's current position and drops the direction's Y.
        Vector3 now = a_actor.Position;
        n_netBehaviorObj.ChgSkillMoveState(
            new Vector2(now.x, now.z), new Vector2(_dir.x, _dir.z), _speed, false);
    }

    // 技能位移（服务器）
    public void SetSkillMove(float _x, float _z, float _rot, float _dir, float _speed, float _timestamp)
    {
        // Here _dir goes into Sin/Cos as radians.
        n_netBehaviorObj.ChgSkillMoveState(new Vector2(_x, _z), 
            new Vector2(Mathf.Sin(_dir), Mathf.Cos(_dir)), _speed, false);
    }

    public void SetSkillMoveAlong(List<FSPos> _poss, float _speed, float _stopR)
    {
        // Same checks and waypoint conversion as SetMoveAlongCmd, logging through Debug instead of
        // CatDebugger.
        if (_speed <= 0.00001f)
        {
            Debug.LogError(string.Format("路点移动错误。速度为零，实例ID {0}，模型ID {1}",
            i_instId, a_actorInfo.Refdata.ModelId)); return;
        }

        if (_poss.Count < 2) { Debug.LogError("路点移动 路点数量小于 2"); return; }
        if (this.a_actor == null) { return; }

        if (!a_actor.gameObject.activeInHierarchy)
        {
            a_actor.gameObject.SetActive(true);
        } // 防止技能Spawn Summon 后主角在SetMoveAlongCmd 上一个路点NetHero分身路径  

        for (int i = 0; i < _poss.Count; i++)
        {
            var pos = _poss[i];
            var posV2 = new Vector2(pos._x, pos._z);
            l_moveAlongPossTmp.Add(posV2);
        }
        n_netBehaviorObj.SetMoveAlongCmd(l_moveAlongPossTmp, true, 0.01f, _speed, false, false);

        l_moveAlongPossTmp.Clear();
    }

    // 技能位移取消
    public void StopSkillMove()
    {
        // Only acts while casting; speed 0 with the stop flag ends skill movement at the current
        // position and direction.
        if (!n_netBehaviorObj.IsCastSkill)
        { return; }
        Vector3 now = a_actor.Position;
        Vector3 dir = a_actor.Direction;

        n_netBehaviorObj.ChgSkillMoveState(
            new Vector2(now.x, now.z), new Vector2(dir.x, dir.z), 0, true);
    }

    // 技能转向（服务器）
    public void DoSkillRotateTo(Vector3 _dir)
    {
        // Ignored while the skill locks input.
        if (!n_netBehaviorObj.IsCastSkill)
        { return; }
        if (n_netBehaviorObj.IsSkillLockInput)
        { return; }
        n_netBehaviorObj.ChgSkillRotateState(_dir, false);
    }

    // 技能取消转向
    public void StopSkillRotate()
    {
        if (!n_netBehaviorObj.IsCastSkill)
        { return; }
        // A zero vector with the stop flag ends skill rotation.
        n_netBehaviorObj.ChgSkillRotateState(Vector3.zero, true);
    }

    // 技能转向（服务器）
    public void FSSkillRotateToNotify(float _dir)
    {
        // _dir is in radians, with 0 facing +Z.
        n_netBehaviorObj.ChgSkillRotateState(new Vector3(Mathf.Sin(_dir), 0, Mathf.Cos(_dir)), false);
    }

    // 技能取消转向（服务器）
    public void FSSkillRotateStopNotify()
    {
        n_netBehaviorObj.ChgSkillRotateState(Vector3.zero, true);
    }
    #endregion

    #region 技能事件回调 PS. 不需要通过状态机 执行就直接执行

    // 生成地面陷阱（客户端请求）
    void OnCreateBulletGroundTrap(uint _skillInstId, byte _emitId, 
        float _x, float _z, float _rot, System.Action<float, float, float> _successCb)
    {
        // The callback gives the actor the final trap position.
        ProtoSender.Send_FSCreateBulletGroundTrap(_skillInstId, _emitId, _x, _z, _rot, DungeonDurationMs,
            (ProtoSend _protoSend, ProtoRecv _protoRecv) =>
            {
                // If the server already has this trap, its position and rotation win; any other
                // reply code keeps the requested ones.
                if (_protoRecv.InCode == InCodes.FSBulletGroundTrapAlreadyExists)
                {
                    FSBulletGroundTrapAlreadyExists recvMsg = new FSBulletGroundTrapAlreadyExists();
                    _protoRecv.UnPack(recvMsg);
                    _successCb(recvMsg._x, recvMsg._z, recvMsg._rot);
                }
                else
                {
                    _successCb(_x, _z, _rot);
                }
            }
            );
        return;
    }

    // 子弹召唤
    void OnBulletSummon(uint _skillInstId, byte _emitId, byte _summonId, float _bulletPosX, float _bulletPosZ, float _bulletRot)
    {
        ProtoSender.Send_FSBulletSummon(_skillInstId, _emitId, _summonId, _bulletPosX, _bulletPosZ, _bulletRot, DungeonDurationMs, (ProtoSend _protoSend, ProtoRecv _protoRecv) => 
        {
            // Only a success reply spawns anything.
            if (_protoRecv.InCode == InCodes.FSBulletSummonOk)
            {
                FSBulletSummonOk recvMsg = new FSBulletSummonOk();
                _protoRecv.UnPack(recvMsg);
                // Bullet summons have no RefSkill, so null is passed on to CreateSummonNetHero.
                DoSummon(null, recvMsg._summon_heros, recvMsg._remove_hero_inst_ids);
            }
        });
    }
    // 技能群
    public void DoSummon(RefSkill _refSkill, List<FSSummonHero> _fsSummonHeros, List<ushort> _fsRemoveHeroInstIds)
    {
        // Tracks each summon the manager created that is alive and has a living actor; the rest
        // are not added to l_summonNetHeros.
        for (byte i = 0; i < _fsSummonHeros.Count; i++)
        {
            FSSummonHero fsSummonHero = _fsSummonHeros[i];
            NetHero netHero = Singleton<NetBattleMgr>.Instance.CreateSummonNetHero(this, _refSkill, fsSummonHero);
            if (netHero == null)
            {
                continue;
            }
            if (netHero.IsDead)
            {
                continue;
            }
            if (netHero.a_actor == null)
            {
                continue;
            }
            if (netHero.a_actor.IsDead)
            {
                continue;
            }

            // 召唤物 停止转念珠
            RotateXYZ rotateXYZ = netHero.a_actor.GetComponent<RotateXYZ>();
            // New summons with a RotateXYZ start with no Y spin; BeginRotateNotify sets it later.
            if(rotateXYZ != null)
            {
                rotateXYZ.YSpeed = 0;
            }

            l_summonNetHeros.Add(netHero);
        }

        // Heroes the server removes die with their model destroyed; unknown ids are skipped.
        for (byte i = 0; i < _fsRemoveHeroInstIds.Count; i++)
        {
            NetHero netHero = Singleton<NetBattleMgr>.Instance.GetNetHero(_fsRemoveHeroInstIds[i]);
            if (netHero == null)
            {
                continue;
            }
            netHero.LogicDead(true);
        }
    }

    public void BeginRotateNotify(float _rotY, float _angerSpeed)
    {
        if (b_isDead)
        { return; }

        // Heroes without RotateXYZ ignore this notify.
        RotateXYZ rotateXYZ = a_actor.GetComponent<RotateXYZ>();
        if (rotateXYZ == null)
        { return; }

        // One immediate turn of _rotY degrees about Y, then a continuous spin at _angerSpeed.
        a_actor.transform.Rotate(0f, _rotY, 0f);

        rotateXYZ.YSpeed = _angerSpeed;
    }
    #endregion

    #region 战斗 处理

    /// <summary>
    /// Applies the target's death and rage first, then needs a known, living caster and the skill's
    /// hit data before building the rest; without hit data only HP is reduced.
    /// </summary>
    public void DealHitRes(FSHitResult _hitResult, ushort _casterInstId, uint _skillId, byte _hidId)
    {
        AttackInfo attackInfo = AttackInfo.Spawn();
        // Two flags packed in 0–3: 1 means caster dead, 2 target dead, 3 both; other values leave
        // both as AttackInfo.Spawn set them.
        switch (_hitResult._dead_flag)
        {
            case 0: attackInfo.result.dead = false; attackInfo.result.casterDead = false; break;
            case 1: attackInfo.result.dead = false; attackInfo.result.casterDead = true; break;
            case 2: attackInfo.result.dead = true; attackInfo.result.casterDead = false; break;
            case 3: attackInfo.result.dead = true; attackInfo.result.casterDead = true; break;
        }
        // 击杀此角色 逻辑上 角色不存在战场中  移动 攻击 检测都不存在
        if (attackInfo.result.dead)
        { LogicDead(false); }

        // 添加怒气 _add_anger
        a_actorInfo.Rage.Value += _hitResult._add_anger;

        // 击杀施法者 逻辑上 角色不存在战场中  移动 攻击 检测都不存在
        NetHero caster = Singleton<NetBattleMgr>.Instance.GetNetHero(_casterInstId);
        // Rage was already added even if the target died; the caster dies here only if the manager
        // still knows it.
        if (attackInfo.result.casterDead && caster != null)
        { caster.LogicDead(false); }
        // Without a caster nothing more is built, but death and rage stay applied.
        if (caster == null) { return; }

        // 施法者死亡后 得不到回复
        ActorInfo casterActorInfo = caster.a_actorInfo;
        if (casterActorInfo.IsDead()) { return; }

        // 通过技能ID 和服务端索引 取得正确的命中数据
        HitEvent hitEv = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo((int)_skillId);
        // No hit data: HP falls by the hurt value with no hit animation or effects.
        if (hitEv == null)
        {
            //skillId等于0时，直接扣Hp 一般是引导技性质的伤害
            a_actorInfo.Properties.Hp.Value -= _hitResult._hurt;
            CatDebugger.LogError(string.Format("攻击数据找不到 skillID {0} ", _skillId));
            return;
        }
        // An out-of-range hit index gets the same HP-only fallback.
        if (_hidId >= hitEv.AllHitEventList.Count)
        {
            a_actorInfo.Properties.Hp.Value -= _hitResult._hurt;
            CatDebugger.LogError(string.Format("_hitId err skillId {0} hitId {1}", _skillId, _hidId));
            return;
        }

        // 下个受击动作可能由打击停顿指定
        b_hitStopId = (byte)_hitResult._hit_stop_id;

        // Two-step lookup: the server index picks an entry of AllHitEventList, which is the
        // HitDataList index. _hidId 1 with AllHitEventList [0, 2, 3] reads HitDataList[2].
        _hidId = (byte)hitEv.AllHitEventList[_hidId];
        HitData hitData = hitEv.HitDataList[_hidId]; // 命中数据
        attackInfo.hitData = hitData;
        attackInfo.skillPhaseInfo = RefSkillPhase.GetRefData(hitData.SkillPhaseId); // 技能相位信息

        // 硬直不会取消。。。
        if (_hitResult._body_state_left != 0u) // 有剩余锁定时间则锁定
        {
            // Input stays locked until now plus the remaining stagger in ms; a later hit with 0
            // left does not shorten a running lock.
            b_lockInput = true;
            f_unlockTime = LocalTime + _hitResult._body_state_left;
        }
        // An expired lock is dropped; a live one stops movement now.
        if (b_lockInput)
        {
            if (this.LocalTime > f_unlockTime)
            {
                b_lockInput = false;
            }
            else
            { SetStopCmd(a_actor.Position.x, a_actor.Position.z); }
        }

        // _hurt_flag 1 is a critical; 0 and unknown values stay normal.
        attackInfo.result.attackResult = EAttackResult.Normal;
        switch (_hitResult._hurt_flag)
        {
            case 0: attackInfo.result.attackResult = EAttackResult.Normal; break;
            case 1: attackInfo.result.attackResult = EAttackResult.Critical; break;
        }

        // 伤害和护盾吸收伤害
        attackInfo.result.hurt = _hitResult._hurt;
        attackInfo.result.shieldPhyHurt = _hitResult._shield_phy_hurt;
        attackInfo.result.shieldMagHurt = _hitResult._shield_mag_hurt;

        // buff效果Id
        int i;
        for (i = 0; i < _hitResult._buff_ids.Count; i++)
        { attackInfo.result.buffIds.Add((int)_hitResult._buff_ids[i]); }
        int j;
        for (j = 0; j < _hitResult._dot_ids.Count; j++)
        { attackInfo.result.dotIds.Add((int)_hitResult._dot_ids[j]); }
        int k;
        for (k = 0; k < _hitResult._shields_ids.Count; k++)
        { attackInfo.result.shieldsIds.Add((int)_hitResult._shields_ids[k]); }

        // Positive when the server's super armor value is above the actor's current one.
        attackInfo.result.superArmorDamage = _hitResult._super_armor - this.a_actorInfo.Properties.SuperArmor.Value;
        // The skill's hit effect applies only when the server super armor minus the phase's
        // IgnoreSuperArmor is at most 0; otherwise hitEffect keeps its value from Spawn. Super
        // armor 30 with IgnoreSuperArmor 50 gives -20, so the effect applies.
        if(_hitResult._super_armor - attackInfo.skillPhaseInfo.IgnoreSuperArmor <= 0)
        {
            attackInfo.result.hitEffect = hitData.hitEffect; // 霸体护盾导致的硬直效果为 None 否则与创建攻击信息时读取的技能命中数据效果一致
        }

        // 硬直效果
        // 触发效果为受创 并且 受击者不受击打影响
        if (a_actor.ActorData.Refdata.StaggerResist && hitData.hitEffect == EHitEffect.Hurt)
        { attackInfo.result.hitEffect = EHitEffect.None; }
        // 触发效果为击退 并且 受击者不受击退影响
        if (a_actor.ActorData.Refdata.KnockBackResist && hitData.hitEffect == EHitEffect.KnockBack)
        { attackInfo.result.hitEffect = EHitEffect.None; }
        // 触发效果为击倒 并且 受击者不受击倒影响
        if (a_actor.ActorData.Refdata.KnockDownResist && hitData.hitEffect == EHitEffect.KnockDown)
        { attackInfo.result.hitEffect = EHitEffect.None; }
        // 触发效果为击飞 并且 受击者不受击飞影响
        if (a_actor.ActorData.Refdata.KnockFlyResist && hitData.hitEffect == EHitEffect.KnockFly)
        { attackInfo.result.hitEffect = EHitEffect.None; }
        // 触发效果为技击飞 并且 受击者不受技击飞影响
        if (a_actor.ActorData.Refdata.KnockJuggledResist && hitData.hitEffect == EHitEffect.KnockJuggled)
        { attackInfo.result.hitEffect = EHitEffect.None; }
        // 触发效果为吸入 并且 受击者不受吸入影响
        if (a_actor.ActorData.Refdata.BlackHoleResist && hitData.hitEffect == EHitEffect.BlackHole)
        { attackInfo.result.hitEffect = EHitEffect.None; }

        // 控制
        if (_hitResult._add_control_type != 0)
        { attackInfo.result.underControl = attackInfo.skillPhaseInfo.EffectType; }

        // 受锁定效果（击飞等）时，无法施放连招
        if (attackInfo.result.underControl != 0)
        {
            // Control stops combos and movement.
            i_castComboInputCount = 0;
            SetStopCmd(a_actor.Position.x, a_actor.Position.z);
        }

        // 当存在霸体护盾并且有霸体伤害时
        if (attackInfo.result.superArmorDamage > 0 && _hitResult._shield_super_armor)
        {
            // Only logged; processing continues.
            CatDebugger.LogError("存在霸体护盾并且有霸体伤害 " + attackInfo.result.superArmorDamage);
        }

        // 触发霸体护盾时无硬直效果，否则移除霸体护盾
        if (_hitResult._shield_super_armor)
        { attackInfo.result.hitEffect = EHitEffect.None; }
        else
        {
            // Without a super armor shield hit, any sArm shield on the hero is removed.
            ShieldEffect shieldHasStrongHit = a_actorInfo.ShieldMgr.Get(ShieldType.sArm);
            if (shieldHasStrongHit != null)
            {
                a_actorInfo.ShieldMgr.Remove(shieldHasStrongHit);
            }
        }

        // 当受到特殊效果影响时，重置所有连击输入缓存
        // 受击动作 停止当前移动(停在原地)
        if (attackInfo.result.hitEffect != EHitEffect.None)
        {
            // A visible hit reaction clears the combo, stops movement and clears the behavior of
            // every follow split.
            i_castComboInputCount = 0;
            SetStopCmd(a_actor.Position.x, a_actor.Position.z);

            for (int num = 0; num < this.l_splitNetHeros.Count; num++)
            {
                NetHero netHero = this.l_splitNetHeros[num];
                netHero.n_netBehaviorObj.ClearBehavior();
            }
        }

        // 控制时长 秒
        attackInfo.result.controlDurationSec = _hitResult._add_control_duration / 1000f;

        attackInfo.result.leech = _hitResult._leech; // 吸血

        // 反伤
        attackInfo.result.reflect = _hitResult._reflect;

        // 条件触发范围命中施法者ＢＵＦＦ
        for (i = 0; i < _hitResult._caster_buff_ids.Count; i++)
        { attackInfo.result.casterBuffIds.Add((int)_hitResult._caster_buff_ids[i]); }
        // 条件触发范围命中施法者ＤＯＴ
        for (j = 0; j < _hitResult._caster_dot_ids.Count; j++)
        { attackInfo.result.casterDotIds.Add((int)_hitResult._caster_dot_ids[j]); }
        // 条件触发范围命中施法者护盾
        for (k = 0; k < _hitResult._caster_shields_ids.Count; k++)
        { attackInfo.result.casterShieldsIds.Add((int)_hitResult._caster_shields_ids[k]); }

        // 用来改变UI显示表达顺序是由左到右还是由右到左 被击方相对施法方是逆序 
        // 用来改变模型朝向目标
        attackInfo.casterActorInfo = caster.a_actorInfo;
        // The caster actor comes from its ActorInfo, not from caster.a_actor.
        attackInfo.casterActor = caster.a_actorInfo.Actor;

        // 受击者原点 指向受击者中心点
        attackInfo.hitPos = a_actor.AttackedDeal.hitPos.position;

        attackInfo.hitEffectGenerater = attackInfo.casterActor.transform;// 避免NPC死亡找不到这个effect特效

        // 技能数据 _effect_type
        if (_skillId != 0)
        {
            // Skill id 0 leaves skillInfo unset.
            attackInfo.skillInfo = RefSkill.GetRefData((int)_skillId);
        }

        // 受击方会自行添加AttackInfo 队列并处理 生命和霸体伤害
        a_actor.AttackedDeal.NetPushAttacked(attackInfo);

        // 战斗统计
        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddDamage(casterActorInfo, -_hitResult._hurt);
    }

    // 逻辑死亡
    public void LogicDead(bool _destoryModel = false)
    {
        // 逻辑死亡时 a_object已经知道死了 更新自己的表现层即可
        b_isDead = true;

        // Drains summons from the front: each child leaves the list before its own LogicDead runs,
        // so a removal it triggers through OnChildSummonNetHeroDead finds nothing and the loop
        // still ends.
        while (l_summonNetHeros.Count != 0)
        {
            NetHero netHero = l_summonNetHeros[0];
            l_summonNetHeros.RemoveAt(0);
            if (netHero == null)
            {
                continue;
            }
            netHero.LogicDead(true);
        }

		if (b_isSummon) 
		{ 
			// A summon tells its parent to forget this id, then runs its disappear path.
			NetHero myParent = Singleton<NetBattleMgr> .Instance.GetSummonParentNetHero(i_instId);
			if (myParent != null) 
			{ myParent.OnChildSummonNetHeroDead(i_instId); } // 删除父节点对象 我按这个id删除
			DisappearSummon(_destoryModel);
		}

        // Splits die without DisappearSummon; each destroys its own actor object in the block
        // below.
        for (byte i = 0; i < l_splitNetHeros.Count; i++)
        {
            NetHero netHero = l_splitNetHeros[i];
            netHero.LogicDead(false);
        }
        l_splitNetHeros.Clear();
        //自己是分身NetHero，不是分身主控NetHero，销毁自己
        if(b_isSplit)
        {
            // Splits destroy their actor object here and are never reported to
            // NetBattleMgr.OnDead.
            a_actor.DestroyObject();
        }

		if (!b_isSplit)
		{
			Singleton<NetBattleMgr> .Instance.OnDead(i_instId); // 逻辑死亡
		}
		// Clear runs last, after children and the manager have been told.
		Clear ();
	}

	/// <summary>
	/// Removes the first tracked summon with this instance id; no match does nothing.
	/// </summary>
	void OnChildSummonNetHeroDead(ushort _instId)
	{
		NetHero child = null;
		for (int i = 0; i < l_summonNetHeros.Count; i++) 
		{
			NetHero netHero = l_summonNetHeros [i];
			if (netHero == null)
			{ continue; }
			if (netHero.InstId == _instId) 
			{ child = netHero; break; }
		}
		if (child != null) 
		{ l_summonNetHeros.Remove(child); }
	}

	//掉血
	public void DotHurt(int _hurt, bool _dead)
	{
		// Death from a DoT: logic death first, then the client-side death.
		if (_dead)
		{ LogicDead(); a_actorInfo.DeadBySelf();
		}
		else
		{ 
			a_actorInfo.HurtBySelf(_hurt);
		}
	}

	public void DotHeal(int _heal, bool _dead)
	{
		// Death from a heal-over-time is handled the same way as in DotHurt.
		if (_dead) 
		{ LogicDead(); a_actorInfo.DeadBySelf(); }
		else 
		{ a_actorInfo.HealBySelf(_heal); }
	}

	public void AddBuff(List<FSBuff> _buffs)
	{
		for (int i = 0; i < _buffs.Count; i++)
		{
			FSBuff tmpBuff = _buffs[i];
			// Null entries are skipped; each buff is added by id with no source.
			if (tmpBuff == null)
			{ continue; }
			a_actorInfo.BuffMgr.AddBuff(tmpBuff._id, null);
		}
	}

	// 触发回避等技能
	public void CastSpecialSkill(Vector3 _dir)
	{
		// 改变角色朝向为攻击对象
		a_actor.FaceDirectionImmediately (_dir);

		// 触发回避技能
		CastAttack ((ushort)a_actorInfo.Refdata.OffsettingSkillId, false, true);
	}

	// 打击停顿
	public void OnFSSkillHitStop(float _x, float _z, float _rot)
	{
		// Requests a hit stop only when the hit handler is not waiting for a hit presentation and
		// DealHitRes left a hit-stop id other than 255.
		if(!a_actor.AttackedDeal.WaitForHitPresent && b_hitStopId != byte.MaxValue)
		{
			ProtoSender.Send_FSSkillHitStop(i_instId, b_hitStopId, _x, _z, _rot, DungeonDurationMs,
				(ProtoSend _protoSend, ProtoRecv _protoRecv) => 
					{
						// A refusal snaps the actor to the server's X and Z, keeping Y.
						if(_protoRecv.InCode == InCodes.FSSkillHitStopNg)
						{
							FSSkillHitStopNg recvMsg = new FSSkillHitStopNg();
							_protoRecv.UnPack(recvMsg);
                            // 拉回
                            a_actor.Position = new Vector3(recvMsg._x, a_actor.Position.y, recvMsg._z);
						}
					});
		}
	}

    public void OnFSHpRecruit(uint _hp)
    {
        this.a_actorInfo.HealBySelf((int)_hp);
    }

    /// <summary>
    /// Reading this has a side effect: once the hit lock has expired it sets the state machine
    /// idle, clears the lock and reports true.
    /// </summary>
    public bool JudgeInput
	{
		get 
		{
			if(b_reqCastSkill)
			{
				return false;
			}
            if (n_netBehaviorObj.IsSkillLockInput)
            { return false; }
			if (b_lockInput) 
			{
				if (this.LocalTime > f_unlockTime) 
				{ 
					n_netBehaviorObj.SetIdleCmd(new Vector2(a_actor.Position.x, a_actor.Position.z), false, false);
					b_lockInput = false;
                    return true; 
				}
				return false;
			}
			return true;
		}
	}
    #endregion

    // 设置分身待机状态
    public void SetSplitIdle(Vector2 _posV2, bool _waitingSkill)
    {
        // Gives every non-null split the same idle command, with the final flag true.
        for (int i = 0; i < l_splitNetHeros.Count; i++)
        {
            var splitNetHero = l_splitNetHeros[i];
            if (splitNetHero == null) { continue; }
            splitNetHero.n_netBehaviorObj.SetIdleCmd(_posV2, _waitingSkill, true);
        }
    }

    // 设置分身移动
    public void SetSplitMove(Vector2 _posV2, Vector2 _dirV2)
    {
        // Gives every non-null split the same move command, with the final flag true.
        for (int i = 0; i < l_splitNetHeros.Count; i++)
        {
            var splitNetHero = l_splitNetHeros[i];
            if (splitNetHero == null) { continue; }
            splitNetHero.n_netBehaviorObj.SetMoveCmd(_posV2, _dirV2, true);
        }
    }

    // 设置分身沿路径移动
    public void SetSplitMoveAlong(List<Vector2> _posV2s, bool _reachStand, float _stopR, float _speed)
    {
        // Gives every non-null split the same path, with the split flag true.
        for (int i = 0; i < l_splitNetHeros.Count; i++)
        {
            var splitNetHero = l_splitNetHeros[i];
            if (splitNetHero == null) { continue; }
            splitNetHero.n_netBehaviorObj.SetMoveAlongCmd(_posV2s, _reachStand, _stopR, _speed, true, false);
        }
    }

    // 设置分身施放技能
    public void SetSplitCastSkill(bool _withTarget, ushort _targetInstId, Actor _targetActor,
        float _targetPosX, float _targetPosZ, float _x, float _z, float _rot, uint _skillId, uint _skillInstId, bool _raceable)
    {
        // Gives every non-null split the same cast, with the final flag true.
        for (int i = 0; i < l_splitNetHeros.Count; i++)
        {
            var splitNetHero = l_splitNetHeros[i];
            if (splitNetHero == null) { continue; }
            splitNetHero.n_netBehaviorObj.SetCastSkillCmd(_withTarget, _targetInstId, _targetActor,
                    _targetPosX, _targetPosZ, _x, _z, _rot, _skillId, _skillInstId, _raceable, true);
        }
    }

    public void SetRageMode()
    {
        // Only the first call acts; later calls do nothing until Init resets the flag.
        if(b_isRageMode == false)
        {
            b_isRageMode = true;

            CombinedActor combinedActor = a_actor as CombinedActor;
            if(combinedActor != null)
            {
                // Rage mode needs a CombinedActor; any other actor only logs an error.
                combinedActor.PartActorDead();
            }
            else
            {
                CatDebugger.LogError("SetRageMode err");
            }
        }
    }
   
}
