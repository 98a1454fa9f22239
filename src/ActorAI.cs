/*
 * Per-actor AI component. Update checks that the AI is enabled, a stage exists and enough time has
 * passed. It then either sends a following teammate to its gather point, steps a skill combo
 * through AIskill, or calls the subclass hook OnAITrriger at most once per TrrigerInterval. Awake
 * and Start forward to the virtual OnInit and OnStart hooks. The AIstatus value, exposed as
 * Nowaistatus, chooses between combo and normal triggering; AIskill sets it back to Normal when a
 * combo ends.
 */
using System.Collections.Generic;
using UnityEngine;
public abstract class ActorAI : MonoBehaviour
{
    protected ActorAI() { }

    private Actor actor;
    /// <summary>
    /// Looked up lazily with GetComponent on the same GameObject and then cached. Methods that read
    /// the actor field directly depend on this getter having run once.
    /// </summary>
    public Actor Actor               
    {
        get
        {
            if (actor == null)
            {
                actor = GetComponent<Actor>();
            }
            return actor;
        }
    }
    public ActorInfo ActorData
    {
        get { return this.Actor.ActorData; }
    }

    [System.NonSerialized]
    public bool AiEnbled = true;
    [System.NonSerialized]
    public bool AiRest;
    [System.NonSerialized]
    public float aitime;
    /// <summary>
    /// The minimum number of seconds between AI triggers in Update; the default is 1.
    /// </summary>
    [System.NonSerialized]
    public float TrrigerInterval = 1f;
    [System.NonSerialized]
    public bool IsNonecaptain;
    [System.NonSerialized]
    public Vector3 FaromPos = Vector3.zero;
    [System.NonSerialized]
    public Vector3 Trialpos = Vector3.zero;
    [System.NonSerialized]
    public float TrialDis = 6f;
    [System.NonSerialized]
    public float FinishTime = 0.4f;
    [System.NonSerialized]
    public AIActionNode CurActionNode;
    [System.NonSerialized]
    public AIConditionNode CurConditionNode;
    [System.NonSerialized]
    public bool IsGotoHq;

    public Vector3 Patrol
    {
        set;
        get;
    }
    public int AiButtleSkillId
    {
        set;
        get;
    }
    public int AIskillId
    {
        set;
        get;
    }
    [System.NonSerialized]
    public int RageSkillId;

    public ActorMobaSkillInfo Coboinfo
    {
        set;
        get;
    }

    public enum Aistatus
    {
        Normal,
        Skill,
    }

    public virtual bool MainHeroSkill(int _index)
    {
        // _index selects an id from the actor's moba skill list. The result says whether
        // MobaSkillManager accepted the cast.
        int skillId = actor.ActorData.Refdata.mobaSkillIds[_index];

        if (Singleton<MobaSkillManager>.Instance.CastMobaSkill(skillId))
        {
            return true;
        }

        return false;
    }

    [System.NonSerialized]
    public float lasttime;

    public virtual void AIskill(int _id)
    {

        // Advances at most one combo step per 0.2 seconds of accumulated frame time.
        NowSkillTime += Time.deltaTime;
        if (NowSkillTime > 0.2f)
        {

            if (_id != 0)
            {
                Actor TargetActor = actor.TargetActor;
                // Without a current target, the nearest other-group actor within 20 units (squared
                // 400) is used for this step only, and the actor's TargetActor stays unset. If
                // none is found, the combo resets to step 1 and the status returns to Normal.
                if (actor.TargetActor == null)
                {
                    DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
                    float alertRange = 20f * 20f;

                    List<ActorInfo> list = stage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID, false);
                    ActorInfo closeTarget = BaseBattleManager.GetActorByMinDistance(list, ActorData.Position, alertRange);

                    if (closeTarget != null)
                    {
                        TargetActor = closeTarget.Actor;
                    }
                    else
                    {
                        NowCoboindex = 1;
                        AIstatus = Aistatus.Normal;
                        return;
                    }
                }

                // NowCoboindex starts at 1, so a Coboinfo.Count of 3 gives two steps (1 and 2)
                // before the reset. Each step stores _id + 1 in AIskillId, and Update passes
                // AIskillId back in, so the id climbs by one per step: starting from 10, the steps
                // cast 11 and 12.
                if (NowCoboindex < Coboinfo.Count)
                {
                    if (actor != Singleton<PlayerMgr>.Instance.GetMainHero())
                    {
                        AIskillId = _id + 1;
                        actor.PushAct(ActionCmd.Attack(TargetActor, AIskillId));
                    }
                    else
                    {
                        // The main hero casts through MobaSkillManager with AiButtleSkillId
                        // instead, leaving AIskillId unchanged.
                        MainHeroSkill(AiButtleSkillId);
                    }
                    NowCoboindex++;
                }
                else
                {
                    NowCoboindex = 1;
                    AIstatus = Aistatus.Normal;
                }

            }
            NowSkillTime = 0;
        }

    }
    public Aistatus Nowaistatus
    {
        get { return AIstatus; }
        set { AIstatus = value; }
    }
    Aistatus AIstatus = Aistatus.Normal;

    protected void Awake()
    {
        OnInit();
    }

    protected virtual void OnInit()
    {

    }

    protected void Start()
    {
        OnStart();
    }

    protected virtual void OnStart()
    {

    }

    protected virtual void OnEnable()
    {

    }
    [System.NonSerialized]
    public ActorInfo NearestMate;

    protected virtual void Update()
    {
        // A dazed AI skips the whole update.
        if (IsDaze)
            return;
        // The AI runs only when enabled, when a stage exists, when the stage is not in show time
        // and when no team skill is being cast.
        if (AiEnbled && Singleton<StageMgr>.Instance.Stage != null && !Singleton<StageMgr>.Instance.Stage.InShowTime.Value && !NewTeamSkillMgr.Instance.TeamSkillCasting)
        {

            float count = Time.time;
            // More than TrrigerInterval seconds must have passed since the last OnAITrriger, and
            // the actor must be normal with its attack complete. Actor is read before the actor
            // field, which fills that cached field.
            if (count - startTime > TrrigerInterval && Actor.IsNormal && actor.IsAttackComplete)
            {
                // In follow mode, each player teammate other than the main hero ignores its own AI
                // and walks to its gather point, standing once within 0.5 units. startTime is not
                // updated, so this runs again on each later frame.
                if (Singleton<AutoFightMgr>.Instance.isteamateisfollow.Value && actor.ActorType == EActorType.Player && Singleton<PlayerMgr>.Instance.GetMainHero() != actor)
                {

                    Actor hero = Singleton<PlayerMgr>.Instance.GetMainHero();

                    if (hero != null)
                    {
                        if (actor.IsArrivePosition(Singleton<AutoFightMgr>.Instance.TeammategatherPos(actor), 0.5f))
                        {
                            actor.PushAct(ActionCmd.Stand());
                        }
                        else
                            actor.PushAct(ActionCmd.TrackingPosition(Singleton<AutoFightMgr>.Instance.TeammategatherPos(actor)));
                    }
                    return;
                }
                // In Skill status, AIskill runs on every frame that passes the gate, also without
                // touching startTime. Its own 0.2-second timer paces the combo.
                if (AIstatus == Aistatus.Skill)
                    AIskill(AIskillId);
                else
                {

                    // Receives the frame's deltaTime, not the time since the previous trigger.
                    // startTime then moves to now, so the next trigger waits a full interval.
                    OnAITrriger(Time.deltaTime);
                    startTime = count;
                }

            }
        }
    }
    [System.NonSerialized]
    public bool IsmonsterActive;//怪物血条

    protected abstract void OnAITrriger(float deltaTime);

    [System.NonSerialized]
    public bool IsDaze;
    [System.NonSerialized]
    public bool IsTrialInit;
    [System.NonSerialized]
    public int CurTrialIndex;
    [System.NonSerialized]
    public bool IsFinish;
    /// <summary>
    /// The combo step counter, reset to 1 whenever a combo ends.
    /// </summary>
    int NowCoboindex = 1;
    float NowSkillTime = 0;
    /// <summary>
    /// The Time.time of the last OnAITrriger call. It starts at 0, so the first trigger needs
    /// Time.time to exceed TrrigerInterval.
    /// </summary>
    float startTime;
}
