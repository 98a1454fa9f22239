/*
 * Runs the team combo skill: it keeps a clamped team energy value, checks a cast request, picks a
 * target and plans where each live hero should rush to, then drives a state machine through None,
 * Prepare, Rush and CastTeamSkill states. CastTeamSkill validates the request, fills the shared
 * live-hero list (leader first), target fields and enemy list, starts the CalcDesiredPos coroutine
 * and sets a one-shot trigger so the next Tick leaves NoneState. PrepareState calls Begin to
 * darken the main camera and hide controls, then waits for both a short timer and the position
 * coroutine. CastTeamSkillState then queues one ComboProcessor per hero, running one at a time:
 * dash with PlayerRush, cast, and wait for the hero's next-combo signal. When the queue is empty
 * and no cast is pending, or after 20 seconds, its Exit restores the camera and calls End.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using fsm;

// 团队技能管理器
public class NewTeamSkillMgr : FSMBase
{

    /// <summary>
    /// Ceiling that the TeamEnergy setter clamps to. Init overwrites it from the
    /// "MaxTeamSkillEnerge" general config value, defaulting to 0.
    /// </summary>
    public int TeamEnergyUpperLimit = 100;
    /// <summary>
    /// Energy needed before TeamSkillReady is true. Init overwrites it from
    /// "CanUseTeamSkillEnergyLimit", defaulting to 0.
    /// </summary>
    private int teamEnergyLimit     = 100;
    /// <summary>
    /// Overlay camera controller, created once by LoadTeamSkillCameraCtrl. StartBlackDrop,
    /// StopBlackDrop and End all dereference it, so it must be loaded before PrepareState calls
    /// Begin; CastTeamSkill loads it before setting the trigger.
    /// </summary>
    TeamSkillEffectCameraCtrl teamSkillEffectCameraCtrl;

    /// <summary>
    /// Effect that PlayPreludeEffect spawns on the leader when PrepareState is entered.
    /// </summary>
    private string PreludeEffectName = "E_SkillStart_1";

    /// <summary>
    /// Loaded in Init from the general config, defaulting to 0, and stored statically alongside
    /// comboHurtM.
    /// </summary>
    public static float comboKoN;
    public static float comboHurtM;
    [System.NonSerialized]
    public TeamComboCameraConfig cameraConfig;
    /// <summary>
    /// True from Begin (PrepareState entry) until End (CastTeamSkillState exit). CastTeamSkill
    /// rejects a new cast while it is set.
    /// </summary>
    private bool teamSkillCasting = false;

    // 团队技能过场特效
    private GameObject __teamskill_effect;
    /// <summary>
    /// Orbit side angle and distance saved by Begin. End restores them only if the stage is still a
    /// DungeonStage.
    /// </summary>
    private float initialRotside;
    private float initialDistance;
    /// <summary>
    /// Culling mask and background saved by BeginMainCameraCulling. A saved mask of 0 counts as
    /// "nothing saved" in EndMainCameraCulling.
    /// </summary>
    private int __originCullingMask;
    private Color __originCamBackgroundColor;
    /// <summary>
    /// Singleton slot, filled by the first instance to run Awake.
    /// </summary>
    private static NewTeamSkillMgr m_Ins;

    /// <summary>
    /// Heroes taking part in the current combo: the leader at index 0, then living teammates in
    /// team list order. This order is the casting order in CastTeamSkillState, and index 0 gets the
    /// prelude effect and the camera focus.
    /// </summary>
    private List<Actor> _aliveActor = new List<Actor>();
    /// <summary>
    /// Rush destination per hero, filled by CalcDesiredPos. The leader gets an entry only when it
    /// is out of range. A hero with no entry skips the dash, because PlayerRush.Action returns true
    /// at once.
    /// </summary>
    private Dictionary<Actor, Vector3> desiredPosDic = new Dictionary<Actor, Vector3>();
    /// <summary>
    /// Reach distance per hero InstId (skill distance plus both radii), read by
    /// PlayerRush.IsArrived as the arrival threshold.
    /// </summary>
    private Dictionary<long, float> desiredDistance = new Dictionary<long, float>();
    /// <summary>
    /// Flipped each time a teammate's spot has to be rotated, so crowded teammates are pushed to
    /// alternating sides of the target.
    /// </summary>
    private bool cw = true;

    /// <summary>
    /// Needs both dungeon permission and enough energy. With a limit of 100, an energy of 100 is
    /// ready and 99 is not.
    /// </summary>
    public bool TeamSkillReady
    {
        get { return DungeonMgr.Instance.TeamSkillAllowable && TeamEnergy >= teamEnergyLimit; }
    }

    public bool TeamSkillCasting
    {
        get { return teamSkillCasting; }
    }

    /// <summary>
    /// Called from PrepareState.Enter. It stops live heroes and the pathfinding of the enemies
    /// CalcTarget found, cancels radial blur and time slow, and saves then overrides the orbit
    /// distance. It also spawns a speed-line effect on the UI root, blanks the main camera, hides
    /// battle controls and shows the overlay camera. Raising InShowTime also makes CastTeamSkill
    /// reject casts through its show-time check.
    /// </summary>
    void Begin()
    {
        teamSkillCasting = true;
        StageMgr.Instance.Stage.InShowTime.Value = true;
        for (int i = 0; i < _aliveActor.Count; ++i)
            _aliveActor[i].PushAct(ActionCmd.Stop());
        if (enemyList != null)
        {
            for (int i = 0; i < enemyList.Count; ++i)
            {
                if (enemyList[i].Actor.PathFindingAI != null)
                    enemyList[i].Actor.PathFindingAI.Stop();
            }
        }

		SingletonMonoBehaviour<PostEffect>.Instance.StopRadialBlur();
		SingletonMonoBehaviour<PostEffect>.Instance.StopTimeSlow();

        initialRotside = OrbitFollowCameraCtrl.Instance.destCameraRotSide;
        initialDistance = OrbitFollowCameraCtrl.Instance.destDistance;
        OrbitFollowCameraCtrl.Instance.destDistance = cameraConfig.CameraDistance;

        __teamskill_effect = Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "E_SpeedLine_1", 1.0f, true);
        EffectCtrl neffect = __teamskill_effect.GetComponent<EffectCtrl>();
        // End stops this effect explicitly through StopSfx, so its lifetime is tied to the cast
        // rather than to its own timer.
        if (neffect != null) neffect.stopTime = -1;

		BeginMainCameraCulling();
		
		BattleWin battleWin = UIWindowController.Instance.GetWindow<BattleWin>("BattleWin");
		if (battleWin != null)
		{
			battleWin.HideControlWhenTeamCombo(true);
		}

        StartBlackDrop();
    }

    /// <summary>
    /// Called from CastTeamSkillState.Exit after that state has restored the camera target. The
    /// enemy list is always cleared and the overlay fade is always started. Camera values, casting
    /// flags, the speed-line effect, culling and battle controls are restored only when the stage
    /// is still a DungeonStage.
    /// </summary>
    void End()
    {
        CatDebugger.Log(string.Format("团队技能计数 : 当前帧 {0}", Time.frameCount));
        teamSkillCasting = false;

        StageMgr.Instance.Stage.InShowTime.Value = false;
        
        if (enemyList != null)
            enemyList.Clear();

        if (StageMgr.Instance.Stage is DungeonStage)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = initialDistance;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = initialRotside;
            // The transform rotation is set directly from the saved side angle as well as the
            // destination values, so the view returns to its pre-combo angle at once.
            OrbitFollowCameraCtrl.Instance.transform.rotation = Quaternion.Euler(OrbitFollowCameraCtrl.Instance.destCameraRotUp, initialRotside, 0);

            ClearCastingFlags();
            if (__teamskill_effect != null)
                Singleton<SFXPlay>.Instance.StopSfx(__teamskill_effect);

			EndMainCameraCulling();
			BattleWin battleWin = UIWindowController.Instance.GetWindow<BattleWin>("BattleWin");
			if (battleWin != null)
			{
				battleWin.HideControlWhenTeamCombo(false);

				// 重置队长技能CD
				battleWin.RefreshSkillCD(PlayerMgr.Instance.PlayerInfo.LeaderHero.ActorData);
			}
        }
        teamSkillEffectCameraCtrl.DoBlackDropGradual();
    }
    /// <summary>
    /// With a culling mask of 0 the main camera draws no layers and clears to black. Actors moved
    /// onto TeamSkillEffectLayer are shown by the overlay camera, which StartBlackDrop places one
    /// depth above.
    /// </summary>
    public void BeginMainCameraCulling()
    {
        __originCullingMask = OrbitFollowCameraCtrl.Instance.cam.cullingMask;
        OrbitFollowCameraCtrl.Instance.cam.cullingMask = 0;
        __originCamBackgroundColor = OrbitFollowCameraCtrl.Instance.cam.backgroundColor;
        OrbitFollowCameraCtrl.Instance.cam.backgroundColor = Color.black;
    }

    public void EndMainCameraCulling()
    {
        // A zero saved mask is skipped. This covers a call made before any BeginMainCameraCulling,
        // and also a main camera whose mask really was 0.
        if (__originCullingMask != 0)
        {
            OrbitFollowCameraCtrl.Instance.cam.cullingMask = __originCullingMask;
            OrbitFollowCameraCtrl.Instance.cam.backgroundColor = __originCamBackgroundColor;
        }
    }

    /// <summary>
    /// Changes only the body and weapon renderer objects themselves, not their children. A null
    /// actor is ignored.
    /// </summary>
    public void SetActorLayer(Actor _actor, int _layer)
    {
        if (_actor == null)
            return;

        if (_actor.BodyRender != null)
            _actor.BodyRender.gameObject.layer = _layer;
        if (_actor.WeaponRender != null)
            _actor.WeaponRender.gameObject.layer = _layer;
    }

    /// <summary>
    /// Created in Init. Reading or writing TeamEnergy before Init has run dereferences null.
    /// </summary>
    public ReactiveProperty<int> TeamEnergyObserverable { get; private set; }
    public int TeamEnergy
    {
        get { return TeamEnergyObserverable.Value; }
        // Writes are dropped while the dungeon disallows team skills. Otherwise the value is
        // clamped to 0..TeamEnergyUpperLimit: with a limit of 100, 80+50 gives 100 and 80-100
        // gives 0.
        set
        {
            if (!DungeonMgr.Instance.TeamSkillAllowable)
                return;
            TeamEnergyObserverable.Value = Mathf.Clamp(value, 0, TeamEnergyUpperLimit);
        }
    }
    /// <summary>
    /// Logs an error when no instance exists, but still returns null, so callers must tolerate it.
    /// </summary>
    public static NewTeamSkillMgr Instance
    {
        get
        {
            if (m_Ins == null)
                CatDebugger.LogError(typeof(NewTeamSkillMgr) + " is null");
            return m_Ins;
        }
    }
    private Actor targetActor;
    public Actor TargetActor
    {
        get
        {
            return targetActor;
        }
    }
    //部分需要确定目标点的团队技能
    private Vector3 targetPos;
    /// <summary>
    /// Radius of the chosen target, or 0.5 when no actor was picked. It is added into every reach
    /// and contact distance.
    /// </summary>
    private float   targetRadius;

    NoneState noneState;
    PrepareState prepareState;
    PlayerRushState rushState;
    CastTeamSkillState castTeamSkillState;
    /// <summary>
    /// Set on victory and cleared on stage entry. While set, CastTeamSkill refuses to cast.
    /// </summary>
    private bool stageVictory = false;
    /// <summary>
    /// Opposing-group actors collected by CalcTarget. Begin stops their pathfinding and End clears
    /// the list.
    /// </summary>
    private List<ActorInfo> enemyList = null;

    /// <summary>
    /// Builds the state graph. None to Prepare has no condition, so it fires only when
    /// CastTeamSkill sets its trigger. Prepare goes to Rush on Ready or back to None on Failure,
    /// Rush goes to Cast on Complete, and Cast returns to None on Complete. Init then reads the
    /// limits and registers the victory and stage-entry handlers, which OnDisable unregisters.
    /// </summary>
    public override void Init()
    {
        TeamEnergyObserverable = new ReactiveProperty<int>();

        if (stateMachine == null)
            stateMachine = new fsm.Machine();
        noneState = new NoneState(this, "NoneState", stateMachine);
        prepareState = new PrepareState(this, "PrepareState", stateMachine);
        rushState = new PlayerRushState(this, "RushState", stateMachine);
        castTeamSkillState = new CastTeamSkillState(this, "CastTeamSkillState", stateMachine);

        // This is NoneState's only transition, which is why CastTeamSkill can reach it as
        // transitionList[0].
        noneState.to(prepareState);
        prepareState.to(rushState).when(prepareState.Ready);
        prepareState.to(noneState).when(prepareState.Failure);

        rushState.to(castTeamSkillState).when(rushState.Complete);
        castTeamSkillState.to(noneState).when(castTeamSkillState.Complete);

        stateMachine.initState = noneState;


        TeamEnergyUpperLimit = RefGeneral.GetIntValue("MaxTeamSkillEnerge", 0);
        teamEnergyLimit = RefGeneral.GetIntValue("CanUseTeamSkillEnergyLimit", 0);
        comboKoN = RefGeneral.GetFloatValue("comboKoN", 0f);
        comboHurtM = RefGeneral.GetFloatValue("comboHurtM", 0f);

        MsgSender.RegisterMsg(SendType.Victory, OnVictory);
        MsgSender.RegisterMsg(SendType.EnterStage, OnEnterStage);
    }
    void OnDisable()
    {
        MsgSender.UnregisterMsg(SendType.Victory, OnVictory);
        MsgSender.UnregisterMsg(SendType.EnterStage, OnEnterStage);
    }

    /// <summary>
    /// After a victory the machine is stopped and further casts are rejected until the next stage
    /// entry.
    /// </summary>
    void OnVictory(params object[] _objs)
    {
        stageVictory = true;

        StopFSM();
    }

    /// <summary>
    /// Resets energy to 0, though the setter ignores this if team skills are not allowed at that
    /// moment, then restarts the machine.
    /// </summary>
    void OnEnterStage(params object[] _objs)
    {
        stageVictory = false;
        TeamEnergy = 0;

        StartFSM();
    }

    /// <summary>
    /// Hands the shared target to the hero and turns it toward that target if the target is alive,
    /// otherwise toward targetPos, before starting the skill. The cast phase calls it again each
    /// frame until the animator enters a TeamSkill-tagged state.
    /// </summary>
    public void DoTeamSkill(Actor _actor)
    {
        _actor.TargetActor = TargetActor;
        Vector3 dir;
        if (targetActor != null && targetActor.ActorData != null && !targetActor.ActorData.IsDead())
        {
            dir = (targetActor.Position - _actor.Position).normalized;
        }
        else
        {
            dir = (targetPos - _actor.Position).normalized;
        }
        _actor.FaceDirectionImmediately(dir);
        _actor.DoTeamSkill();
    }

    /// <summary>
    /// Returns an EUsedTeamSkillResult code. Checks run in this order: energy, leader present,
    /// leader alive, cast already running, dungeon stage, show time or boss show, victory, target
    /// found. On success each live hero's negative effects are cleared, CalcDesiredPos starts
    /// running over several frames, the overlay camera is loaded, and the NoneState trigger is set
    /// so the next Tick enters PrepareState.
    /// </summary>
    public int CastTeamSkill()
    {
		if( !TeamSkillReady)
			return (int)EUsedTeamSkillResult.EUTSR_TeamSkillEnergyNotEnoughFailure;

		// Rebuilt on every call. The leader is added first so that index 0 is always the leader
		// during the combo.
		_aliveActor.Clear();
        Actor pActor = PlayerMgr.Instance.GetMainHero();
        if(pActor == null)
        {
            CatDebugger.LogError("无队长角色,不能释放队伍combo");
            return (int)EUsedTeamSkillResult.EUTSR_TeamSkillNotContainLeaderFailure;
        }
        if (!pActor.ActorData.IsDead())
        {
			_aliveActor.Add(pActor);
			pActor.CastingTeamSkill = true;
        }
        else
        {
            CatDebugger.LogError("队长已经死亡!");
            return (int)EUsedTeamSkillResult.EUTSR_TeamSkillLeadIsDeadFailure;
        }

        // Teammates are added in team list order, and each one added is flagged as casting.
        for (int i = 0; i < PlayerMgr.Instance.PlayerInfo.TeamMateInfoList.Count; i++)
        {
            pActor = PlayerMgr.Instance.PlayerInfo.TeamMateInfoList[i].ActorObj;
            if (!pActor.ActorData.IsDead())
            {
				_aliveActor.Add(pActor);
				pActor.CastingTeamSkill = true;
            }
        }

        if (teamSkillCasting)
        {
            CatDebugger.LogError("队伍技能释放中!");
            return (int)EUsedTeamSkillResult.EUTSR_TeamSkillCastingFailure;
        }

        DungeonStage stage = StageMgr.Instance.Stage as DungeonStage;
        if (stage == null)
        {
            CatDebugger.LogError("不在战斗区域中!");
            ClearCastingFlags();
            return (int)EUsedTeamSkillResult.EUTSR_TeamSkillNotInFightAreaFailure;
        }

        if (stage.InShowTime.Value || stage.IsInBossShow)
        {
            CatDebugger.LogError("场景事件中!");
            ClearCastingFlags();
            return (int)EUsedTeamSkillResult.EUTSR_TeamSkillCrackPlotFailure;
        }

        if (stageVictory)
        {
            CatDebugger.LogError("已经胜利，不需要释放队伍Combo!");
            ClearCastingFlags();
            return (int)EUsedTeamSkillResult.EUTSR_TeamSkillWinFailure;
        }

        // CalcTarget fills targetActor, targetPos, targetRadius and enemyList. Although it also
        // computes a fallback point, the cast fails here when no actor was picked.
        CalcTarget();
        if (TargetActor == null)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("NotUltimateSkill"), 200f);
            ClearCastingFlags();
            return (int)EUsedTeamSkillResult.EUTSR_TeamSkillNotMatchTargetFailure;
        }
        else
        {
            for (int i = 0; i < _aliveActor.Count; ++i )
                _aliveActor[i].ClearNegative();
           // Runs over several frames. PrepareState.Ready waits on DesiredPosReady, so the rush
           // never reads a half-built position map.
           StartCoroutine( CalcDesiredPos() );
           
        }
        LoadTeamSkillCameraCtrl();
        ((TeamSkillStateTransition)noneState.transitionList[0]).trigger = true;
        return (int)EUsedTeamSkillResult.EUTSR_TeamSkillSuccess;
    }


    /// <summary>
    /// True for the last hero in casting order. With 3 heroes, the hero at index 2 matches Count-1
    /// = 2.
    /// </summary>
    public bool IsLastCaster(Actor _actor)
    {
        return _aliveActor.IndexOf(_actor) == _aliveActor.Count - 1;
    }

    private void ClearCastingFlags()
    {
        for (int i = 0; i < _aliveActor.Count; ++i)
            _aliveActor[i].CastingTeamSkill = false;
    }


    /// <summary>
    /// Subscribed to the overlay camera's completion event by StartBlackDrop. It returns heroes and
    /// target to LightingLayer, then StopBlackDrop unsubscribes it.
    /// </summary>
    void TeamSkillComplete()
    {
        for (int i = 0; i < _aliveActor.Count; i++)
        {
            SetActorLayer(_aliveActor[i], Layer.LightingLayer);
        }
        if (TargetActor != null)
            SetActorLayer(targetActor, Layer.LightingLayer);
        StopBlackDrop();

    }
	
    /// <summary>
    /// Instantiates the overlay camera prefab only once and keeps it inactive until StartBlackDrop.
    /// </summary>
    void LoadTeamSkillCameraCtrl()
    {
        if (teamSkillEffectCameraCtrl == null)
        {
            GameObject go = UnityEngine.GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamSkillEffectCamera", false, true)) as GameObject;
            teamSkillEffectCameraCtrl = go.GetComponent<TeamSkillEffectCameraCtrl>();
            teamSkillEffectCameraCtrl.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Stops any running fade coroutine that was started by name, attaches the overlay camera to
    /// the main camera with a matching field of view, and gives it a depth one above the orbit
    /// camera. Each call adds one event subscription, and StopBlackDrop removes one.
    /// </summary>
    public void StartBlackDrop()
    {
        teamSkillEffectCameraCtrl.StopCoroutine("CO_BlackDropGradual");

        UGUITool.SetParentEx(CameraManager.MainCamera.transform, teamSkillEffectCameraCtrl.transform);
        teamSkillEffectCameraCtrl.camera.fieldOfView = CameraManager.MainCamera.fieldOfView;
        teamSkillEffectCameraCtrl.camera.depth = OrbitFollowCameraCtrl.Instance.cam.depth + 1;
        teamSkillEffectCameraCtrl.gameObject.SetActive(true);

        teamSkillEffectCameraCtrl.TeamSkillEfffectCompleteEvent += TeamSkillComplete;
    }

    /// <summary>
    /// Detaches and hides the overlay camera and removes the completion handler added by
    /// StartBlackDrop.
    /// </summary>
    public void StopBlackDrop()
    {

        teamSkillEffectCameraCtrl.transform.SetParent(null);
        teamSkillEffectCameraCtrl.gameObject.SetActive(false);

        teamSkillEffectCameraCtrl.TeamSkillEfffectCompleteEvent -= TeamSkillComplete;
    }

    /// <summary>
    /// True when the target lies behind, or nearly level with, the base transform's local forward
    /// plane (local z below 0.001).
    /// </summary>
    private bool IsBack(Transform _base, Transform _trTarget)
    {
        Vector3 relativePos = _base.InverseTransformPoint(_trTarget.position.x,
                                                          _trTarget.position.y,
                                                          _trTarget.position.z);

        return relativePos.z < 0.001f;
    }

    /// <summary>
    /// Compares squared XZ distances to avoid square roots, so the alert range is squared first.
    /// For example, a range of 10 becomes 100, and an enemy offset by (6,0,6) gives 72, which is
    /// within range. Dead and invincible enemies are skipped. The nearest enemy in range wins, but
    /// a Boss in range is taken at once and ends the search.
    /// </summary>
    private void CalcTarget()
    {
        Actor mainPlayer = PlayerMgr.Instance.GetMainHero();
        float alertDis = mainPlayer.AlertRange;
        alertDis *= alertDis;
        
        DungeonStage stg = StageMgr.Instance.Stage as DungeonStage;

        enemyList = stg.BattleMgr.GetOtherGroupActorList(mainPlayer.ActorData.GroupID);
        targetActor = null;

        float minDis = float.MaxValue;
        float dis    = 0;
        for (int j = 0; j < enemyList.Count; j++)
        {
            ActorInfo data = enemyList[j];

            if (data.IsDead())
                continue;
                
            dis = VectorUtil.GetSqrMagnitudeFromXZ(data.Position, mainPlayer.Position);
            if (CatMathUtil.CompareTo(alertDis, dis) >= 0)
            { //计算玩家到敌方最近的person
				if (data.Actor.IsInvincible())
					continue;
                if (data.ActorType == EActorType.Boss || dis < minDis)
                {
                    minDis = dis;
                    targetActor = data.Actor;
                    if (data.ActorType == EActorType.Boss)
                        break;
                }
            }
        }

        if (TargetActor != null)
        {
            targetPos = TargetActor.Position;
            targetRadius = TargetActor.GetRadius();
        }
        else
        {
            // With no target, it probes along the leader's facing at 7, 6, ... 1 units for a point
            // inside a navigation polygon. If 7 is off the mesh and 6 is on, targetPos is 6 units
            // ahead. If every probe fails it falls back to the leader's own position.
            float dist = 7;
            while (true)
            {
                targetPos = mainPlayer.Position + mainPlayer.Direction * dist;
                int index = PF.MovingObject.GetPointInPolygonIndex(targetPos);
                if (index != -1)
                    break;
                dist -= 1;
                if (dist <= 0)
                {
                    targetPos = mainPlayer.Position;
                    break;
                }
            }
            targetRadius = 0.5f;
        }
    }

    /// <summary>
    /// Cleared at the start of CalcDesiredPos and set only after every teammate has been processed.
    /// </summary>
    bool desiredPosReady = false;
    public bool DesiredPosReady
    {
        get { return desiredPosReady; }
    }

    /// <summary>
    /// Waits one frame, then plans the rush points. The leader's reach is skill Distance_f × 0.0001
    /// plus both radii: 20000 with radii 0.5 and 1 gives 3.5. A leader 10 units away then gets a
    /// point 3.5 units from the target on its own side. A leader already within reach gets no
    /// point.
    /// </summary>
    IEnumerator CalcDesiredPos()
    {
        desiredPosReady = false;
        yield return null;

        desiredPosDic.Clear();
        desiredDistance.Clear();
        
        Vector3 baseDir = Vector3.zero;
        Actor mainActor = PlayerMgr.Instance.GetMainHero();
        int teamSkillId = mainActor.ActorData.Refdata.TeamSkillId;
        var skillInfo  = RefSkill.GetRefData(teamSkillId);
        {
            float rangeDis = (skillInfo.Distance_f * 0.0001f) + mainActor.GetRadius() + targetRadius;
            desiredDistance.Add(mainActor.InstId, rangeDis);

            float rangeDis_Square = rangeDis * rangeDis;
            float curDis_Square = VectorUtil.GetSqrMagnitudeFromXZ(mainActor.Position, targetPos);
            if (CatMathUtil.CompareTo(curDis_Square, rangeDis_Square) > 0)
            {
                Vector3 tmpPos = targetPos + (mainActor.Position - targetPos).normalized * rangeDis;
                desiredPosDic.Add(mainActor, tmpPos);
            }
        }
        // Leader's bearing from the target. Teammates whose bearing falls within 40 degrees of it
        // are moved around the target so they do not stack behind the leader.
        baseDir = (mainActor.Position - targetPos).normalized;
        // Each teammate always gets a spot at its own reach along its own bearing. The loop yields
        // once per teammate, so with three teammates readiness comes after four yields.
        for (int i = 0; i < _aliveActor.Count; ++i)
        {
            if (_aliveActor[i].InstId == mainActor.InstId)
                continue;

            int teamComboID = _aliveActor[i].ActorData.Refdata.TeamSkillId;
            var teamComboInfo = RefSkill.GetRefData(teamComboID);
            float rangeDis = (teamComboInfo.Distance_f * 0.0001f) + _aliveActor[i].GetRadius() + targetRadius;
            if (!desiredPosDic.ContainsKey(_aliveActor[i]))
                desiredDistance.Add(_aliveActor[i].InstId, rangeDis);
            else
                desiredDistance[_aliveActor[i].InstId] = rangeDis;

            Vector3 newPos = targetPos + (_aliveActor[i].Position - targetPos).normalized* rangeDis;
            if (!desiredPosDic.ContainsKey(_aliveActor[i]))
                desiredPosDic.Add(_aliveActor[i], newPos);
            else
                desiredPosDic[_aliveActor[i]] = newPos;

            Vector3 tmpDir = (newPos - targetPos).normalized;
            float angle = Vector3.Angle(baseDir, tmpDir);
            // A teammate within 40 degrees of the leader's bearing tries rotations of 60, 120 ...
            // 600 degrees (signed by cw) at its own reach. It takes the first spot on the
            // navigation mesh, or keeps its straight-line spot after 10 misses.
            if (angle < 40)
            {
                int hitCount = 1;
                cw = !cw;
                while (true)
                {
                    angle = cw ? hitCount * 60 : -hitCount * 60;
                    Vector3 tmpPos = CatMathUtil.calcTargetPosByRotation( targetPos, Quaternion.LookRotation(baseDir), angle, rangeDis );
                    int index = PF.MovingObject.GetPointInPolygonIndex(tmpPos);
                    if (index != -1)
                    {
                        desiredPosDic[_aliveActor[i]] = tmpPos;
                        break;
                    }
                    ++hitCount;
                    if (hitCount > 10)
                        break;
                }
            }
            yield return null;
        }
        desiredPosReady = true;
    }

    /// <summary>
    /// Destroys this component when it is not the registered singleton. Awake does not check the
    /// result.
    /// </summary>
    protected bool CheckInstance()
    {
        if (this == Instance)
            return true;

        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + typeof(NewTeamSkillMgr).Name + " Already Awaked !!! ");
        Destroy(this);
        return false;
    }

    /// <summary>
    /// Falls back to a default config and logs an error when the asset cannot be loaded.
    /// </summary>
    void LoadCameraConfig()
    {
        cameraConfig = Singleton<LocalAssetMgr>.Instance.Load_TeamComboCameraConfig();
        if (cameraConfig == null)
        {
            cameraConfig = new TeamComboCameraConfig();
            CatDebugger.LogError("Combo相机配置不存在");
        }
    }

    /// <summary>
    /// Registers the singleton before CheckInstance compares against it, then builds the machine
    /// and loads the camera config.
    /// </summary>
    void Awake()
    {
        if (m_Ins == null)
            m_Ins = this;

        CheckInstance();
        Init();
        LoadCameraConfig();
    }

    /// <summary>
    /// The machine is ticked only inside a DungeonStage. Outside one, a cast still in progress is
    /// reported every frame.
    /// </summary>
    void Update()
    {
        if (StageMgr.Instance.Stage is DungeonStage)
        {
            Tick();
        }
        else if (teamSkillCasting)
        {
            CatDebugger.LogError("已经退出副本，但是队伍combo没有结束!");
        }
    }
    void Start()
    {
    }

    /// <summary>
    /// Editor aid: a red sphere marks targetPos unless it is the zero vector, and green spheres
    /// mark the planned rush points.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        if (targetPos != Vector3.zero)
            Gizmos.DrawSphere(targetPos, 0.2f);

        Gizmos.color = Color.green;
        foreach (var item in desiredPosDic)
            Gizmos.DrawSphere(item.Value, 0.2f);
    }

    // 队伍技能状态
    class TeamSkillState : fsm.State
    {
        /// <summary>
        /// Owning manager, giving nested states access to its private fields.
        /// </summary>
        protected NewTeamSkillMgr mgr;
        /// <summary>
        /// Routes the base state's enter, action and exit callbacks to virtual methods that
        /// subclasses override.
        /// </summary>
        public TeamSkillState(NewTeamSkillMgr _mgr, string _name, fsm.State _parent = null)
            : base(_name, _parent)
        {
            mgr = _mgr;
            onEnter = Enter;
            onAction = Action;
            onExit = Exit;
        }

        protected virtual void Enter(fsm.State _exit, fsm.State _enter)
        {
        }
        protected virtual void Action(fsm.State _state)
        {
        }
        protected virtual void Exit(fsm.State _exit, fsm.State _enter)
        {
        }
        /// <summary>
        /// Adds a transition to this state's list and returns it, so the caller can chain a when
        /// condition.
        /// </summary>
        public TeamSkillStateTransition to(
                                TeamSkillState _targetState)
        {
            TeamSkillStateTransition trans = new TeamSkillStateTransition();
            trans.source = this;
            trans.target = _targetState;
            transitionList.Add(trans);
            return trans;
        }
        
        /// <summary>
        /// Spawns the prelude effect at half the actor's height.
        /// </summary>
        protected void PlayPreludeEffect( Actor _actor )
        {
            Vector3 offset = new Vector3(0, _actor.GetHeight() * 0.5f, 0);
            Singleton<SFXPlay>.Instance.Play(_actor.gameObject, mgr.PreludeEffectName, offset, 1.0f, true, false);
        }
    }

    /// <summary>
    /// A transition that fires either from a one-shot trigger or from a condition delegate.
    /// </summary>
    public class TeamSkillStateTransition : fsm.Transition
    {
        public bool trigger = false;
        Func<bool> onDoCheck;

        public TeamSkillStateTransition()
        {
            onCheck = OnCheck;
        }
        public TeamSkillStateTransition when(Func<bool> _onCheck = null)
        {
            onDoCheck = _onCheck;
            return this;
        }
        /// <summary>
        /// A set trigger wins and is reset, so it fires exactly once. Otherwise the when delegate
        /// decides, and with no delegate the transition never fires. NoneState's transition has no
        /// delegate, so only the trigger moves it.
        /// </summary>
        bool OnCheck()
        {
            if (trigger)
            {
                trigger = false;
                return true;
            }
            if (onDoCheck != null)
                return onDoCheck();
            return false;
        }
    }


    // 队伍技能无效状态
    class NoneState : TeamSkillState
    {
        /// <summary>
        /// Idle state. It leaves only when CastTeamSkill sets the trigger on its single transition.
        /// </summary>
        public NoneState(NewTeamSkillMgr _mgr, string _name, fsm.State _parent = null)
            : base(_mgr, _name, _parent)
        {
        }
    }
    // 准备队伍技能状态，播放技能fx，执行镜头动画，
    class PrepareState : TeamSkillState
    {
        /// <summary>
        /// Reset on every entry and reported by Failure, which drives the Prepare-to-None
        /// transition.
        /// </summary>
        bool castTeamSkillFail = false;
        bool ready = false;
        float beginTime;
        /// <summary>
        /// Minimum stay in PrepareState, in seconds.
        /// </summary>
        float timeOut = 0.5f;

        public PrepareState(NewTeamSkillMgr _mgr, string _name, fsm.State _parent = null)
            : base(_mgr, _name, _parent)
        {
            castTeamSkillFail = false;
            ready = false;
        }
        /// <summary>
        /// Starts the presentation through mgr.Begin, plays the prelude effect on the leader, and
        /// places the leader and any target on the effect layer. The target is also put under Hold
        /// control with a value of 3000.
        /// </summary>
        protected override void Enter(fsm.State _exit, fsm.State _enter)
        {
            ready = false;
            castTeamSkillFail = false;

            mgr.Begin();

            PlayPreludeEffect(mgr._aliveActor[0]);
            mgr.SetActorLayer(mgr._aliveActor[0], Layer.TeamSkillEffectLayer);
            if (mgr.TargetActor != null)
            {
                mgr.TargetActor.UnderControlMgr.AddUnderControl(UnderControl.Hold, 3000.0f);
                 mgr.SetActorLayer(mgr.TargetActor, Layer.TeamSkillEffectLayer);
		    }

            beginTime = Time.time;
        }
        /// <summary>
        /// Marks the timer as done once more than 0.5 seconds have passed since entry.
        /// </summary>
        protected override void Action(fsm.State _state)
        {
            if( Time.time - beginTime > timeOut )
                ready = true;
        }
        protected override void Exit(fsm.State _exit, fsm.State _enter)
        {
        }
        void CameraMoveEnd(params object[] _objs)
        {
            ready = true;
        }
        public bool Failure()
        {
            return castTeamSkillFail;
        }
        /// <summary>
        /// Both the timer and the desired-position coroutine must be finished before the rush
        /// starts.
        /// </summary>
        public bool Ready()
        {
            return ready && mgr.DesiredPosReady;
        }
    }
    // 玩家冲刺状态
    class PlayerRushState : TeamSkillState
    {
        Dictionary<int, Trace> TraceDic = new Dictionary<int, Trace>();
        List<Actor> actorList;
        bool completed = false;
        float beginTime;
        public PlayerRushState(NewTeamSkillMgr _mgr, string _name, fsm.State _parent = null)
            : base(_mgr, _name, _parent)
        {
        }

        /// <summary>
        /// Turns every hero that has a rush point toward targetPos. The dash itself is driven later
        /// by PlayerRush inside CastTeamSkillState.
        /// </summary>
        protected override void Enter(fsm.State _exit, fsm.State _enter)
        {
            completed = false;
            beginTime = Time.time;
            actorList = new List<Actor>( mgr.desiredPosDic.Keys );
            TraceDic.Clear();
            foreach (var item in mgr.desiredPosDic)
            {
                Actor actor = item.Key;
                if (actor == null)
                    continue;

                actor.FaceDirectionImmediately(mgr.targetPos - actor.Position);
            }
        }
        /// <summary>
        /// Sets completed on its first Action call, so this state hands over to CastTeamSkillState
        /// after one update.
        /// </summary>
        protected override void Action(fsm.State _state)
        {
            completed = true;
        }
        protected override void Exit(fsm.State _exit, fsm.State _enter)
        {
            TraceDic.Clear();
        }
        public bool Complete()
        {
            return completed;
        }
    }

    /// <summary>
    /// Per-hero dash toward its planned point, driven frame by frame through Action by
    /// ComboProcessor.
    /// </summary>
    class PlayerRush
    {
        NewTeamSkillMgr.Trace __traceInfo;
        bool __inited;
        float __beginTime;
        NewTeamSkillMgr __mgr;
        Actor __actor;
        public PlayerRush(NewTeamSkillMgr _mgr, Actor _actor)
        {
            __mgr = _mgr;
            __actor = _actor;
            __traceInfo = new NewTeamSkillMgr.Trace();
        }
        /// <summary>
        /// Arrival means the XZ distance to the live target, or to targetPos, is no greater than
        /// the hero's reach from desiredDistance.
        /// </summary>
        bool IsArrived(Actor _actor)
        {
            float dis;
            if (__mgr.TargetActor != null)
            {
                dis = VectorUtil.GetMagnitudeFromXZ(_actor.Position, __mgr.TargetActor.Position);
            }
            else
            {
                dis = VectorUtil.GetMagnitudeFromXZ(_actor.Position, __mgr.targetPos);
            }
            float desireDis = __mgr.desiredDistance[_actor.InstId];

            float dif = CatMathUtil.CompareTo( dis, desireDis );
            if (dif <= 0f)
                return true;
            return false;
        }
        /// <summary>
        /// Spawns a trail ghost while ghosts remain in the budget, and records the spawn time even
        /// once the budget is spent.
        /// </summary>
        void GenerateGhost(Actor _actor)
        {
            if (_actor != null && _actor.ComboTrailCache != null)
            {
                if (__traceInfo.count > 0)
                {
                    _actor.ComboTrailCache.GenerateGhost(__mgr.cameraConfig.TraceDuration);
                    --__traceInfo.count;
                }
                __traceInfo.lastTraceTime = Time.time;
            }
        }
        /// <summary>
        /// Each frame targetPos follows a live target. The hero steers at the target, or at its
        /// planned point when there is no target. Once within contact distance (radii plus 0.1, for
        /// example 0.5 + 1 + 0.1 = 1.6) it is placed exactly at that distance on its own side.
        /// </summary>
        void ProcessAssault(Actor _actor)
        {
            if (__mgr.desiredPosDic.ContainsKey(_actor))
            {
                if (__mgr.TargetActor != null)
                {
                    __mgr.targetPos = __mgr.TargetActor.Position;
                }

                Vector3 dir;
                if (__mgr.TargetActor != null)
                {
                    dir = (__mgr.TargetActor.Position - _actor.Position).normalized;
                }
                else
                {
                    dir = (__mgr.desiredPosDic[_actor] - _actor.Position).normalized;
                }

                _actor.ProcessMoveDir(dir, _actor.FlySpeed);
                float dis;
                if (__mgr.TargetActor != null)
                {
                    dis = VectorUtil.GetMagnitudeFromXZ(_actor.Position, __mgr.TargetActor.Position);
                }
                else
                {
                    dis = VectorUtil.GetMagnitudeFromXZ(_actor.Position, __mgr.targetPos);
                }
                float check_dis = _actor.GetRadius() + __mgr.targetRadius + 0.1f;
                //*********************************************************************************************运动轨迹相关代码*******************
                if (Time.time - __traceInfo.lastTraceTime > __traceInfo.interval)
                {
                    GenerateGhost(_actor);
                }

                float dif = CatMathUtil.CompareTo( dis, check_dis );
                if( dif <= 0 )
                {
                    Vector3 newPos;
                    if (__mgr.TargetActor != null)
                    {
                        newPos = __mgr.TargetActor.Position + (_actor.Position - __mgr.TargetActor.Position).normalized * check_dis;
                    }
                    else
                    {
                        newPos = __mgr.targetPos + (_actor.Position - __mgr.targetPos).normalized * check_dis;
                    }
                    
                    __actor.MoveToDest(newPos, false);
                }
            }
        }
        /// <summary>
        /// Estimates the dash time as XZ distance over FlySpeed, using 30 when FlySpeed is 0.001 or
        /// less. For example, 12 units at 30 gives 0.4 s, and a TraceCount of 4 gives one ghost
        /// every 0.1 s. With a count of 0 the interval is left unset, and GenerateGhost spawns
        /// nothing because the budget is 0.
        /// </summary>
        void Init()
        {
            __beginTime = Time.time;
            __actor.IgnoreUnitCollisions(true);
            Vector3 dest = __mgr.desiredPosDic[__actor];
            float dis;
            dis = VectorUtil.GetMagnitude(new Vector2(__actor.Position.x, __actor.Position.z), new Vector2(dest.x, dest.z));

            float time = dis / (__actor.FlySpeed > 0.001f ? __actor.FlySpeed : 30f);
            __traceInfo.count = __mgr.cameraConfig.TraceCount;
            if (__traceInfo.count != 0)
                __traceInfo.interval = time / __traceInfo.count;
            Vector3 dir;
            if (__mgr.TargetActor != null)
            {
                dir = (__mgr.TargetActor.Position - __actor.Position);
            }
            else
            {
                dir = dest - __actor.Position;
            }
            __actor.FaceDirectionImmediately(dir);
            __actor.Assault();
            __inited = true;
        }

        /// <summary>
        /// Returns true when the dash is finished. A hero with no rush point finishes immediately.
        /// The first call only initializes and returns false. The dash ends after 1 second or on
        /// arrival, which restores unit collisions and turns the hero toward the target.
        /// </summary>
        public bool Action()
        {
            if (__actor == null || !__mgr.desiredPosDic.ContainsKey(__actor))
                return true;

            if (!__inited)
            {
                Init();
                return false;
            }

            if (Time.time - __beginTime > 1f || IsArrived(__actor))
            {
                __actor.IgnoreUnitCollisions(false);
                Vector3 dir;
                if (__mgr.TargetActor != null)
                {
                    dir = (__mgr.TargetActor.Position - __actor.Position);
                }
                else
                {
                    dir = (__mgr.targetPos - __actor.Position);
                }

                __actor.FaceDirectionImmediately(dir);
                return true;
            }

            ProcessAssault(__actor);
            return false;
        }
    }
    // 释放团队技能状态
	class CastTeamSkillState : TeamSkillState
	{
		enum ActorComboPhase
		{
            none = 0,
            rush,
			prelude,
			waiting,
			cast,
			casted
		}

		/// <summary>
		/// Per-hero combo step that moves through rush, cast and casted. process returns true once
		/// the hero in casted signals its next combo, so the queue can move on to the next hero.
		/// </summary>
		private class ComboProcessor
		{
            Actor __actor;
			bool __preludeeffectFlag = false;
			float __preludeeffectBeginTime;
			ActorComboPhase __phase;
            CastTeamSkillState __state;
            int __frameCount;
            float __delay;
            float __castTime;
            PlayerRush __playerRush;
            bool __needBlackDrop = true;

            public ComboProcessor(CastTeamSkillState _state, Actor _actor, float _nextComboDelay, bool _needBlackDrop)
            {
                __actor = _actor;
                __state = _state;
                __frameCount = 0;
                __delay = _nextComboDelay;
                __phase = ActorComboPhase.rush;
                __playerRush = new PlayerRush(_state.mgr, _actor);
                __needBlackDrop = _needBlackDrop;
            }

			public ActorComboPhase Phase { get { return __phase; } }
			public bool process()
			{
				switch (__phase)
				{
                    // The hero is kept on the effect layer every frame. When the dash ends the
                    // skill starts. For the leader with a target, the orbit offset is saved and
                    // the camera switches to the target at half its height, with an optional
                    // distance override.
                    case ActorComboPhase.rush:
                        __state.mgr.SetActorLayer(__actor, Layer.TeamSkillEffectLayer);
                        if (__playerRush.Action())
                        {
                            __state.mgr.DoTeamSkill(__actor);
                            __phase = ActorComboPhase.cast;

                            if (__actor.InstId == __state.mgr._aliveActor[0].InstId && __state.mgr.TargetActor != null)
                            {
                                __state.__originOrbitOffset = new Vector3(OrbitFollowCameraCtrl.Instance.offset.x, OrbitFollowCameraCtrl.Instance.offset.y, OrbitFollowCameraCtrl.Instance.offset.z);
                                __state.__originOrbitOffsetSaved = true;
                                OrbitFollowCameraCtrl.Instance.SetTraceTarget(__state.mgr.TargetActor.transform);
                                OrbitFollowCameraCtrl.Instance.offset = new Vector3(0, __state.mgr.TargetActor.GetHeight() / 2.0f, 0);
                                if (__state.mgr.TargetActor.ActorData.Refdata.TeamComboCameraDis > 0.001f)
                                    OrbitFollowCameraCtrl.Instance.destDistance = __state.mgr.TargetActor.ActorData.Refdata.TeamComboCameraDis;
                            }
                        }
					break;
					// Once the hero is casting, its bearing to the target is mapped into 0..360
					// and snapped into allowed bands, and the side angle becomes 90 minus the band
					// value. For dir (1,0,1)/√2: atan(1) is 45, 90−45 = 45, which snaps to 60,
					// giving a side of 30. For dir (1,0,0): x/0 is +∞, atan gives 90, 270−90 =
					// 180, which snaps to 250, giving −160.
					case ActorComboPhase.cast:
						if (__actor.IsCastTeamSkill)
						{
							__phase = ActorComboPhase.casted;
                            if (__state.mgr.TargetActor != null)
                            {
                                Vector3 dir = (__state.mgr.TargetActor.Position - __actor.Position).normalized;
                                float angle = Mathf.Atan(dir.x / dir.z) * 180 / Mathf.PI;
                                if (dir.z > 0)
                                {
                                    angle = 90 - angle;
                                }
                                else
                                {
                                    angle = 270 - angle;
                                }
                                float dist = angle;
                                if (dist <= 45)
                                {
                                    dist = 60;
                                    OrbitFollowCameraCtrl.Instance.destCameraRotSide = -dist + 90;
                                }
                                else if (dist >= 315)
                                {
                                    dist = 285;
                                    OrbitFollowCameraCtrl.Instance.destCameraRotSide = -dist + 90;
                                }else if (dist > 135 && dist < 180)
                                {
                                    dist = 105;
                                    OrbitFollowCameraCtrl.Instance.destCameraRotSide = -dist + 90;
                                }                               
                                else if (dist >= 180 && dist < 235)
                                {
                                    dist = 250;
                                    OrbitFollowCameraCtrl.Instance.destCameraRotSide = -dist + 90;
                                }
                                
                            }
                            __castTime = Time.time;
                        }
                        else
						{
							// Until the cast registers, the skill is reissued whenever the next
							// animator state on layer 0 is not tagged TeamSkill.
							AnimatorStateInfo stateinfo = __actor.Animator.GetNextAnimatorStateInfo(0);
							if (!stateinfo.IsTag("TeamSkill"))
								__state.mgr.DoTeamSkill(__actor);
                        }
					break;
                    // Waits for the hero's next-combo signal before releasing the queue to the
                    // next hero.
                    case ActorComboPhase.casted:
                        if (__actor.NextTeamComboTrigger)
                            return true;
                        
					break;
				}

                return false;
			}
		}
		
		DungeonStage __stage;
        bool              complete;
        float stateBeginTime;
        float effectBeginTime;
        Vector3 __originOrbitOffset;
        bool __originOrbitOffsetSaved = false;

        /// <summary>
        /// InstIds of players whose team skill started but has not completed. List.Remove drops one
        /// occurrence per completion, so repeated starts need matching completions.
        /// </summary>
        List<long> internalStatus = new List<long>();
		/// <summary>
		/// One processor per live hero, in casting order. Only the head processor runs each frame.
		/// </summary>
		Queue<ComboProcessor> porcessQueue = new Queue<ComboProcessor>();
        public CastTeamSkillState(NewTeamSkillMgr _mgr, string _name, fsm.State _parent = null)
            : base(_mgr, _name, _parent)
        {
            complete = false;
        }

        /// <summary>
        /// Registers cast start and complete handlers for the life of this state. It enqueues a
        /// processor for every live hero, each with zero delay and no black drop.
        /// </summary>
        protected override void Enter(fsm.State _exit, fsm.State _enter)
        {
            complete = false;
            __originOrbitOffsetSaved = false;
            internalStatus.Clear();

            porcessQueue.Clear();
            stateBeginTime = Time.time;
            MsgSender.RegisterMsg(SendType.ActorCastTeamSkill, OnActorTeamSkillStart);
            MsgSender.RegisterMsg(SendType.ActorCaskTeamSkillComplete, OnActorTeamSkillComplete);

            // 把释放队伍技能的玩家放进队列，并且循环遍历执行那个ComboProcessor逻辑
            float fNextComoboDelay = 0;
            for (int i = 0; i < mgr._aliveActor.Count; ++i)
            {
                Actor actor = mgr._aliveActor[i];
                bool bNeedBlackDrop = false;
				ComboProcessor comboProcessor = new ComboProcessor(this, actor, fNextComoboDelay, bNeedBlackDrop);
				porcessQueue.Enqueue(comboProcessor);
            }

            __stage = StageMgr.Instance.Stage as DungeonStage;
        }
        /// <summary>
        /// Completes only when every processor has finished and no started cast is still pending.
        /// Running for more than 20 seconds forces completion regardless.
        /// </summary>
        protected override void Action(fsm.State _state)
        {
			if (porcessQueue.Count > 0)
			{
				ComboProcessor curProcessor = porcessQueue.Peek();
				if (curProcessor.process() && porcessQueue.Count > 0)  porcessQueue.Dequeue();
			}
			else if(internalStatus.Count == 0)
			{
                complete = true;
            }
			if (Time.time - stateBeginTime > 20f)
			{
				CatDebugger.LogError("队伍技能无法正确结束，请检查队伍技能结束事件是否正确");
				complete = true;
			}
        }
        /// <summary>
        /// Removes the message handlers. In a dungeon it restores a saved orbit offset and points
        /// the camera back at the main hero, then hands off to mgr.End for the rest of the cleanup.
        /// </summary>
        protected override void Exit(fsm.State _exit, fsm.State _enter)
        {
            complete = false;
            MsgSender.UnregisterMsg(SendType.ActorCastTeamSkill, OnActorTeamSkillStart);
            MsgSender.UnregisterMsg(SendType.ActorCaskTeamSkillComplete, OnActorTeamSkillComplete);
            if (StageMgr.Instance.Stage is DungeonStage)
            {
                if (__originOrbitOffsetSaved)
                {
                    OrbitFollowCameraCtrl.Instance.offset = __originOrbitOffset;
                    __originOrbitOffsetSaved = false;
                }
                Player mainPlayer = PlayerMgr.Instance.GetMainHero();
                if (mainPlayer != null)
                {
                    OrbitFollowCameraCtrl.Instance.SetTraceTarget(mainPlayer.transform);
                    OrbitFollowCameraCtrl.Instance.Apply();
                }
            }

            mgr.End();
        }
        public bool Complete()
        {
            return complete;
        }

        /// <summary>
        /// Expects the payload as [0] skill id (int) and [1] actor. Only players are counted. Each
        /// start deducts the skill's energy cost through the clamped setter, so 100 followed by
        /// three costs of 40 gives 60, 20, then 0.
        /// </summary>
        void OnActorTeamSkillStart(params object[] _objs)
        {
            Actor actor = _objs[1] as Actor;
            if (actor != null && actor.ActorType == EActorType.Player)
            {
                long id = actor.ActorData.InstId;
                internalStatus.Add(id);
                int skillId = (int)_objs[0];
                RefSkill refSkill = RefSkill.GetRefData(skillId);
                mgr.TeamEnergy -= refSkill.CostTeamSkillEnerge;
            }
        }
        
        /// <summary>
        /// Clears one pending entry for this player, which lets Action finish once the queue is
        /// also empty.
        /// </summary>
        void OnActorTeamSkillComplete(params object[] _objs)
        {
            Actor actor = _objs[1] as Actor;
            if (actor != null && actor.ActorType == EActorType.Player)
            {
                long id = actor.ActorData.InstId;
                internalStatus.Remove(id);
				actor.CastingTeamSkill = true;  //释放结束时候保证一定为真
            }
        }
    }

    /// <summary>
    /// Ghost-trail budget for one dash: ghosts remaining, seconds between ghosts, and the time of
    /// the last spawn.
    /// </summary>
    struct Trace
    {
        public int count;
        public float interval;
        public float lastTraceTime;
    }
}
