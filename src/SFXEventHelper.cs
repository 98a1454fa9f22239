/*
 * Runs an actor's skill presentation and hit logic from handlers that take a single float or
 * string parameter, where string parameters carry semicolon-separated fields. OnSkillStart
 * captures the animator state hash of the attacking animation into HitAnimatorStateHash before
 * DoSkillStart resolves the skill id, loads its HitData and shows range warnings. That hash is the
 * key shared by the effect dictionaries, warning effects, hit pause and feature freeze.
 * OnSkillEvent dispatches one HitData entry to a judgment (sphere sweep, hit collider, bullet,
 * special state, trap or wind wall) and may trigger camera post-effects. OnAnimationEnd for that
 * hash, or the next OnSkillStart, calls OnSkillEnd, which stops tracked effects and ends in Reset.
 * Update and LateUpdate restore speeds after pauses, keep synced effects on the actor and count
 * down warning lifetimes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Renvoro.PerformanceOptimize;
using Game;


public class SFXEventHelper : MonoBehaviour
{
    /// <summary>
    /// Base animator layer index read by PlaySkillEffect when keying effects; OnSkillStart reads
    /// layer 0 directly, so both key on the same layer.
    /// </summary>
    const int BaseActionLayer = 0;

    /// <summary>
    /// The Actor on the same GameObject, fetched in Awake. Only Awake, OnDestroy, LateUpdate,
    /// OnPlayEffect, ProcessSkillMove and ProcessInSpecialState test it for null; the other paths
    /// dereference it directly.
    /// </summary>
    Actor actorCache;
    /// <summary>
    /// SFX_Event taken lazily in OnSFXEvent from lastEffectTS and cleared by Reset, so it is looked
    /// up at most once per skill while it stays non-null.
    /// </summary>
    SFX_Event sfxEvent;
    /// <summary>
    /// Hit configuration loaded in DoSkillStart; OnSkillEvent indexes its HitDataList. Reset sets
    /// it to null, which also makes CurrentSkillId fall back to the attacking check.
    /// </summary>
    HitEvent hitEventInfo;
    /// <summary>
    /// Written at the end of each DoSkillStart, including when the id resolves to 0. Reset does not
    /// clear it, so it keeps the previous skill's id after the skill ends.
    /// </summary>
    int __lastSkillId = 0;
    /// <summary>
    /// Prefers the id in the loaded hit data; with none loaded it returns the last started id only
    /// while the actor is still attacking, and 0 otherwise.
    /// </summary>
    public int CurrentSkillId
    {
        get
        {
            if (hitEventInfo != null) {
                return hitEventInfo.SkillId;
            } else {
                if (actorCache.IsAttacking)
                    return __lastSkillId;
            }
            return 0;
        }
    }
    /// <summary>
    /// Unlike CurrentSkillId, this is not gated on hit data or the attack state.
    /// </summary>
    public int LastSkillId
    {
        get
        {
            return __lastSkillId;
        }
    }

    /// <summary>
    /// Effect played from the second field of DoSkillStart's parameter. OnSkillEnd stops and clears
    /// it; melee hits call HitEmenyShow on its EffectCtrl, and ProcessBullet passes it to
    /// BulletObjectManager.Shoot.
    /// </summary>
    Transform ParentEffect;
    /// <summary>
    /// Child found by name in Awake; when present, effects flagged syncRootHeight take its world y
    /// in SyncSkillEffectPostion.
    /// </summary>
    private Transform rootTr;
    /// <summary>
    /// Transform of the latest effect played through OnPlayEffect with an actor present; OnSFXEvent
    /// reads its SFX_Event. Reset clears it.
    /// </summary>
    private Transform lastEffectTS;
    
    /// <summary>
    /// Keyed by animator state hash. Only effects that follow the animation, are parented or sync
    /// position land here; these are position-synced each LateUpdate and stopped by
    /// RemoveSkillEffect.
    /// </summary>
    Dictionary<int, List<EffectCtrl>> skillEffectDic = new Dictionary<int, List<EffectCtrl>>();//一次攻击已播放过的技能中的所有实体特效
    /// <summary>
    /// Every EffectCtrl played by PlaySkillEffect under a hash, whatever its flags. Hit pause, its
    /// restore in Update and the feature freeze change speed or pause through this table.
    /// </summary>
    Dictionary<int, List<EffectCtrl>> allEffectDic = new Dictionary<int, List<EffectCtrl>>();//包括做动作的时候播放的所有属于技能的实体特效
    /// <summary>
    /// At most one GameObject per hash; a second RecordWarnEffect for the same hash overwrites the
    /// first.
    /// </summary>
    Dictionary<int, GameObject> warnEffectDic = new Dictionary<int, GameObject>();//技能中的警示区域特效
    /// <summary>
    /// Range meshes keyed like warnEffectDic; RemoveWarnEffect calls Destory on the entry for the
    /// key and drops it.
    /// </summary>
    Dictionary<int, RangeMeshHelper.IRangeMesh> warnEffectDict = new Dictionary<int, RangeMeshHelper.IRangeMesh>();//技能中的警示区域特效
    /// <summary>
    /// Parallel to warnEffectLastTime: entry i of both lists describes the same timed warning, so
    /// they must always be added and removed together.
    /// </summary>
    List<int> warnEffectList = new List<int>();
    /// <summary>
    /// Remaining seconds per timed warning, counted down in LateUpdate. Filled only when a skill's
    /// SkillRangeShowDuration is positive.
    /// </summary>
    List<float> warnEffectLastTime = new List<float>();//警示区域特效持续时间

    /// <summary>
    /// True while a hit pause is running; Update ends it once the tick deadline passes, except in
    /// UGC stages.
    /// </summary>
    private bool hitedPause = false;
    /// <summary>
    /// Absolute Environment.TickCount deadline. With TickCount 100000 and a hitedPauseMillisecond
    /// of 80, it becomes 100080, and Update restores speed on the first frame where TickCount
    /// exceeds it.
    /// </summary>
    private int PauseMillisecond = 0;

    /// <summary>
    /// Cache for GetSkillId. Only nonzero ids are stored, so a number that fails to resolve is
    /// looked up and logged again on every start.
    /// </summary>
    Dictionary<int, int> skillNo_Id_Map = new Dictionary<int, int>();
    /// <summary>
    /// Instance id of the running skill; ProcessBullet hands it to BulletObjectManager.Shoot
    /// together with the emit counter.
    /// </summary>
    [NonSerialized]
    public uint skillInstId;

    /// <summary>
    /// Hash of the animator state running the current skill, or -1 when none. OnSkillEnd ignores
    /// -1, and Reset returns it to -1.
    /// </summary>
    int HitAnimatorStateHash = -1;
    int LastHitAnimatorStateHash = -1;
    
    /// <summary>
    /// Raised at the start of DoSkillStart and lowered at its end. OnSkillEnd also lowers it.
    /// </summary>
    private bool __skillStarting;

    /// <summary>
    /// Invoked first in OnSkillComplete, before the actor's own OnAttackComplete.
    /// </summary>
    public Action SkillCompleteEvent;

    /// <summary>
    /// Cleared before each melee HitData is processed and set inside ProcessHitEvent; Reset clears
    /// it too.
    /// </summary>
    bool hitEventOccur;

    /// <summary>
    /// Scratch list for one sweep segment; SweepEnemy fills it and DoSphereSweep clears it after
    /// handling the targets.
    /// </summary>
    List<Transform> hitedList = new List<Transform>();
    /// <summary>
    /// Actors hit across all segments of one ProcessSphereSweep call, used to pick targets for
    /// limitControl and cleared at the end of that call.
    /// </summary>
    List<Actor> hitedActorList = new List<Actor>();
    /// <summary>
    /// Ids already handled in the current ProcessSphereSweep call, so a target crossed by several
    /// segments is hit once; also decides whether the call counts as a hit.
    /// </summary>
    List<int> hitTargetIds = new List<int>();
    /// <summary>
    /// Hit records for OnSkillHit. The sweep adds them outside Standalone mode, and
    /// ProcessInSpecialState adds them in every mode; both clear the list after reporting.
    /// </summary>
    List<NetClient.FSSkillHitTarget> hitTargets = new List<NetClient.FSSkillHitTarget>();

    /// <summary>
    /// Feature freeze state. OnFeature with 0.8 at Time.time 10 sets featureTime to 10 and
    /// featureDuration to 0.8, and Update calls EndFeature on the first frame after 10.8.
    /// </summary>
    bool feature;
    float featureDuration = 0.5f;
    float featureTime = -1f;

    /// <summary>
    /// World-space sweep points rebuilt on each ProcessSphereSweep. DoSphereSweep reads its first
    /// and last points for hitDir_by_sp, so it must be filled before any segment is swept.
    /// </summary>
    List<Vector3> sweepPointList = new List<Vector3>();

    /// <summary>
    /// Reused buffer that GetAllActorList fills with every actor in the battle before the sweep
    /// segments run.
    /// </summary>
    List<ActorInfo> m_AllActor = new List<ActorInfo>();

    /// <summary>
    /// Skill-move state read by ProcessSkillMove; Reset clears attackMoving.
    /// </summary>
    bool attackMoving;
    float attackMoveVelocity;
    float attackMoveDistance;
    float attackMoveTotalTime;
    float attackMoveAccTime;
    
    /// <summary>
    /// Reset to 0 in OnSkillStart and increased after every valid OnSkillEvent, melee or not, then
    /// reported through OnSkillHit. As a byte it wraps to 0 after 255.
    /// </summary>
    byte hitIndex;
    /// <summary>
    /// Bullet emit counter, reset per skill and increased after each ProcessBullet, so shots within
    /// one skill get ids 0, 1, 2 and so on.
    /// </summary>
    byte b_emitId;


    /// <summary>
    /// Effects started by StartRecordingPlay. BackPlay stops them when its repeat count is reached,
    /// and OnSkillEnd stops them as well.
    /// </summary>
    List<Transform> recordEffectList = new List<Transform>();//开始录制后播放的特效list
    /// <summary>
    /// Set by StartRecordingPlay and cleared by BackPlay when its loop ends.
    /// </summary>
    bool isCyclemooe;
    Animator anim;
    /// <summary>
    /// Replays done so far by BackPlay; returned to 0 when the loop ends.
    /// </summary>
    int nowRecordNum = 0;
    /// <summary>
    /// Normalized time and state hash captured by StartRecordingPlay, so each BackPlay restarts the
    /// same state from the same point.
    /// </summary>
    float starttime;
    int curAnim;
    bool HitPauseBackup;
    public bool HitPause = false;
    public bool DrawSweapPoint = false;

    /// <summary>
    /// Foot bones are found only in dungeon stages; elsewhere they stay null and that null is
    /// passed to PlayMoveEffect.
    /// </summary>
    GameObject __leftFoot;
    GameObject __rightFoot;
    /// <summary>
    /// Animator speed saved when a hit pause begins; Reset returns it to 1.
    /// </summary>
    private float oldAnimationSpeed = 1f;

    /// <summary>
    /// Set once in Awake. In UGC stages it skips hit pauses, foot effects, HitEmenyShow and the
    /// OnSkillEvent camera effects.
    /// </summary>
    private bool isUGC = false;

    /// <summary>
    /// The Animator is fetched before the Actor check, but without an Actor none of the event
    /// subscription or bone lookups happen.
    /// </summary>
    void Awake()
    {
        actorCache = GetComponent<Actor>();
        anim = gameObject.GetComponent<Animator>();
        if (actorCache == null)
            return;

        // Subscribed here and removed in OnDestroy, so skill end is tracked only while this
        // component is alive.
        actorCache.OnAnimationEnd.Add(OnAnimationEnd);

        rootTr = transform.FindChild("Bip001");

        // Each bone name comes from a general config key; an empty name or a missing bone leaves
        // that foot null.
        if (Singleton<StageMgr>.Instance.Stage is DungeonStage)
        {
            string bonename = RefGeneral.GetStringValue("FootEffectBoneName_0");
            if (!string.IsNullOrEmpty(bonename))
            {
                Transform tempFoot = CommonUtility.FindChildTransform(transform, bonename);
                if (tempFoot != null)
                    __leftFoot = tempFoot.gameObject;
            }

            bonename = RefGeneral.GetStringValue("FootEffectBoneName_1");
            if (!string.IsNullOrEmpty(bonename))
            {
                Transform tempFoot = CommonUtility.FindChildTransform(transform, bonename);
                if (tempFoot != null)
                    __rightFoot = tempFoot.gameObject;
            }
        }

        // Computed once, so a stage change after Awake is not reflected here.
        isUGC = Singleton<StageMgr>.Instance.Stage is NewUGCDungeonStage;
    }

    /// <summary>
    /// Copies the actor's position and rotation onto tracked effects of the current hash that
    /// request syncPosition and have no parent, or onto all of them when _force is set. Then, for
    /// syncRootHeight effects, it replaces only y with the root bone's height. With the actor at
    /// (3,0,5) and the root at y 1.2, a synced effect ends at (3,1.2,5).
    /// </summary>
    public void SyncSkillEffectPostion(bool _force = false)
    {
        if (skillEffectDic.ContainsKey(HitAnimatorStateHash))
        {
            for (int i = 0; i < skillEffectDic[HitAnimatorStateHash].Count; i++)
            {
                // Destroyed effects compare equal to null in Unity and are skipped rather than
                // removed.
                if (skillEffectDic[HitAnimatorStateHash][i] != null)
                {
                    // A parented effect is left alone unless forced.
                    if (
                        (skillEffectDic[HitAnimatorStateHash][i].syncPosition && skillEffectDic[HitAnimatorStateHash][i].transform.parent == null)
                        || _force)
                    {
                        skillEffectDic[HitAnimatorStateHash][i].transform.position = actorCache.transform.position;
                        skillEffectDic[HitAnimatorStateHash][i].transform.rotation = actorCache.transform.rotation;
                    }

                    // Runs after the position copy, so the root height overrides the y just taken
                    // from the actor.
                    if (skillEffectDic[HitAnimatorStateHash][i].syncRootHeight && rootTr != null)
                    {
                        EffectCtrl effect = skillEffectDic[HitAnimatorStateHash][i];
                        effect.transform.position = new Vector3(
                            effect.transform.position.x,
                            rootTr.transform.position.y, effect.transform.position.z);
                    }
                }
            }
        }
    }



    /// <summary>
    /// The feature check runs before the hit pause check, so both can end in the same frame.
    /// </summary>
    void Update()
    {
        if(feature && Time.time - featureTime > featureDuration)
        {
            EndFeature();
        }

        // Hit pauses are not released in UGC stages, where they are also never started.
        if (hitedPause && !isUGC)
        {
            if (Environment.TickCount > PauseMillisecond)
            {
                hitedPause = false;
                // Restores SkillSpeed rather than oldAnimationSpeed, then sets every effect of the
                // current hash to the same speed so effects and animation stay in step.
                actorCache.AnimatorSpeed = actorCache.SkillSpeed; ;
                PauseMillisecond = 0;
                if(allEffectDic.ContainsKey(HitAnimatorStateHash))
                {
                    for(int i = 0; i < allEffectDic[HitAnimatorStateHash].Count; ++i)
                    {
                        if(allEffectDic[HitAnimatorStateHash][i] != null)
                        {
                            Singleton<SFXPlay>.Instance.ChangeSpeed(allEffectDic[HitAnimatorStateHash][i].gameObject, actorCache.SkillSpeed);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// LateUpdate runs after the animator has updated, so synced effects follow this frame's pose
    /// while the actor attacks.
    /// </summary>
    void LateUpdate()
    {
        if (actorCache != null && actorCache.IsAttacking)
        {
            SyncSkillEffectPostion();
        }

        // The loop walks backwards so RemoveAt does not shift entries that have not been visited
        // yet. A 1.5 s warning at a deltaTime of 0.02 is removed after about 75 frames.
        for (int i = warnEffectList.Count - 1; i >= 0; --i)
        {
            // Entries whose time is already at or below zero are not counted down or removed here;
            // Clear still removes them.
            if (warnEffectLastTime[i] > 0)
            {
                warnEffectLastTime[i] -= Time.deltaTime;

                if (warnEffectLastTime[i] <= 0)
                {
                    RemoveWarnEffect(warnEffectList[i]);
                    warnEffectList.RemoveAt(i);
                    warnEffectLastTime.RemoveAt(i);
                }
            }            
        }
    }

    void OnDestroy()
    {
        // Awake returns before subscribing when there is no Actor, so the same null check keeps
        // the pair balanced.
        if (actorCache != null)
        {
            actorCache.OnAnimationEnd.Del(OnAnimationEnd);
        }
    }

    /// <summary>
    /// Stores the warning under the current skill hash, so it must run after OnSkillStart has set
    /// that hash.
    /// </summary>
    public void RecordWarnEffect(GameObject _effect)
    {
        if (warnEffectDic.ContainsKey(HitAnimatorStateHash))
        {
            warnEffectDic[HitAnimatorStateHash] = _effect;
        }
        else
        {
            warnEffectDic.Add(HitAnimatorStateHash, _effect);
        }
    }

    /// <summary>
    /// Stops the GameObject warning only when it is active, but drops the entry either way, then
    /// destroys and drops any range mesh under the same key. A key with no entries does nothing.
    /// </summary>
    public void RemoveWarnEffect(int _key)
    {
        if (warnEffectDic.ContainsKey(_key))
        {
            GameObject _effect = warnEffectDic[_key];
            if (_effect != null && _effect.activeSelf)
            {
                Singleton<SFXPlay>.Instance.StopSfx(_effect);
            }
            
            warnEffectDic.Remove(_key);
        }

        if (warnEffectDict.ContainsKey(_key))
        {
            RangeMeshHelper.IRangeMesh _effect = warnEffectDict[_key];
            if (_effect != null)
            {
                _effect.Destory();
            }

            warnEffectDict.Remove(_key);
        }
    }

    /// <summary>
    /// Appends to the hash's list, creating it on first use; adding the same effect twice leaves it
    /// in the list twice.
    /// </summary>
    void RecordSkillEffect(int _key, EffectCtrl  _effect)
    {
        if (skillEffectDic.ContainsKey(_key))
        {
                skillEffectDic[_key].Add(_effect);
        }
        else
        {
            List<EffectCtrl> effectValue = new List<EffectCtrl>();
            effectValue.Add(_effect);
            skillEffectDic.Add(_key, effectValue);
        }
    }

    /// <summary>
    /// Same append-or-create rule as RecordSkillEffect, but for the table of every effect in the
    /// skill.
    /// </summary>
    void AllSkillEffect(int _key, EffectCtrl _effect)
    {
        if (allEffectDic.ContainsKey(_key))
        {
            allEffectDic[_key].Add(_effect);
        }
        else
        {
            List<EffectCtrl> effectValue = new List<EffectCtrl>();
            effectValue.Add(_effect);
            allEffectDic.Add(_key, effectValue);
        }
    }

    /// <summary>
    /// Stops the listed effects before dropping the list, so nothing under that key is left
    /// tracked.
    /// </summary>
    void RemoveSkillEffect(int _key, bool _attenuation)
    {
        if (skillEffectDic.ContainsKey(_key))
        {
            StopSkillEffect(skillEffectDic[_key], _attenuation);
            skillEffectDic.Remove(_key);
        }
    }

    /// <summary>
    /// Drops the list without stopping anything. Effects that also sit in skillEffectDic are
    /// stopped by RemoveSkillEffect, which OnSkillEnd calls just before this.
    /// </summary>
    void RemoveAllEffect(int _key, bool _attenuation)
    {
        if (allEffectDic.ContainsKey(_key))
        {
            allEffectDic.Remove(_key);
        }
    }

    /// <summary>
    /// Null entries, including destroyed effects, are skipped.
    /// </summary>
    void StopSkillEffect(List<EffectCtrl> _effectList, bool _attenuation)
    {
        for (int i = 0; i < _effectList.Count; i++)
        {
            if (_effectList[i] != null)
            {
                StopSkillEffectEx(_effectList[i].gameObject,_attenuation);
            }
        }
    }

    /// <summary>
    /// Inactive effects are skipped, so only visible ones are stopped.
    /// </summary>
    void StopSkillEffectEx(GameObject _effect, bool _attenuation)
    {
        if (_effect != null && _effect.activeSelf)
        {
            StopSkillEffect(_effect);
        }
    }

    /// <summary>
    /// An effect with EffectCtrl is stopped only when it follows the animation; others keep
    /// playing. A GameObject without EffectCtrl goes to SFXPlay.StopSfx.
    /// </summary>
    void StopSkillEffect(GameObject _effect)
    {
        EffectCtrl effect = _effect.GetComponent<EffectCtrl>();
        if (effect != null)
        {
            if (effect.followAnimation)
            {
                effect.StopEffect();
            }
        }
        else
        {
            Singleton<SFXPlay>.Instance.StopSfx(_effect);
        }
    }

    /// <summary>
    /// Only the end of the tracked skill state triggers cleanup; the layer argument is not checked,
    /// so a matching hash on any layer counts.
    /// </summary>
    void OnAnimationEnd(int _layer, AnimatorStateInfo _stateInfo)
    {
        if (HitAnimatorStateHash == _stateInfo.nameHash)
        {
            OnSkillEnd(_stateInfo.nameHash);
        }
    }

    /// <summary>
    /// A hash of -1 means no skill is tracked, so nothing happens. OnSkillStart relies on this when
    /// it calls here before any skill has started.
    /// </summary>
    void OnSkillEnd(int _animationHash)
    {
        if (_animationHash != -1)
        {
            if (ParentEffect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(ParentEffect.gameObject);
                ParentEffect = null;
            }

            // The attenuation flag is true when the attack did not complete, meaning it was cut
            // off.
            RemoveSkillEffect(_animationHash, !actorCache.IsAttackComplete);
            RemoveAllEffect(_animationHash, !actorCache.IsAttackComplete);

            // Uses HitAnimatorStateHash rather than the argument. Both callers pass that same
            // value.
            RemoveWarnEffect(HitAnimatorStateHash);

            for (int i = 0; i < recordEffectList.Count; ++i )
            {
                Singleton<SFXPlay>.Instance.StopSfx(recordEffectList[i].gameObject);
            }
            recordEffectList.Clear();

            // Must run before Reset, which sets hitEventInfo to null, or the collision flag set in
            // DoSkillStart would stay on.
            if (hitEventInfo != null && hitEventInfo.IgnoreUnitCollisions)
            {
                actorCache.IgnoreUnitCollisions(false);
            }

            Reset();

            // An animator left near zero, for example by OnFeature ending the skill before
            // EndFeature, is returned to normal speed.
            if (actorCache.AnimatorSpeed < 0.001f)
            {
                actorCache.AnimatorSpeed = 1f;
            }

            if (__skillStarting)
            {
                __skillStarting = false;
            }

            // Part actors have unit collisions restored whether or not the hit data asked to
            // ignore them.
            if (actorCache is PartActor)
            {
                actorCache.IgnoreUnitCollisions(false);
            }
        }
    }

    void OnAllowMoveBegin(float _param)
    {
    }

    void OnAllowMoveEnd(float _param)
    {
    }

    void OnStartRecordRotation(float _param)
    {
    }

    void OnStopRecordAndRotate(float _param)
    {
    }

    /// <summary>
    /// The parameter selects the foot: 0 is left and any other value is right. Since the cast
    /// truncates, 0.9 gives left and 1.0 gives right.
    /// </summary>
    void OnPlayWalkEffect(float _param)
    {
        if (isUGC)
            return;
        int leftRight = (int)_param;
        GameObject goFoot = leftRight == 0 ? __leftFoot : __rightFoot;
        // The final true marks a walk step; OnPlayRunEffect passes false for the same call.
        ActorEnvironmentEffect.PlayMoveEffect(actorCache, goFoot, leftRight, true);
    }

    void OnPlayRunEffect(float _param)
    {
        if (isUGC)
            return;
        int leftRight = (int)_param;
        GameObject goFoot = leftRight == 0 ? __leftFoot : __rightFoot;
        ActorEnvironmentEffect.PlayMoveEffect(actorCache, goFoot, leftRight, false);
    }

    /// <summary>
    /// Without an Actor it plays the configured effect directly on this object at scale 1. With one
    /// it goes through PlaySkillEffect, unless the actor suppresses effects, and keeps the
    /// transform for OnSFXEvent.
    /// </summary>
    void OnPlayEffect(float _skillEffectId)
    {
        if (actorCache == null)
        {
            RefSkillEffect refSkillEffect = RefSkillEffect.GetRefData((int)_skillEffectId);

            PlayEffect(gameObject, refSkillEffect.EffectName, refSkillEffect.EffectOffset, _scale: 1.0f, _modifyParent: refSkillEffect.SetParent);
        }
        else
        {
            if (!actorCache.donotNeedEffect)
                lastEffectTS = PlaySkillEffect(gameObject, (int)_skillEffectId);
        }
    }

    /// <summary>
    /// Resolves a short skill number from configuration to a real skill id. Numbers 1 to 4 index
    /// normalAttack, 61 and 71 read single ids, and the tens ranges use skillNo % 10 - 1 as the
    /// index. For example, 23 reads RageSkill_1_Ids[2] and 15 reads mobaSkillIds[4]. Results are
    /// cached on success.
    /// </summary>
    private int GetSkillId(int _skillNo)
    {
        int retId = 0;

        if (skillNo_Id_Map.TryGetValue(_skillNo, out retId))
        {
            return retId;
        }

        if (actorCache.ActorData != null)
        {
            switch (_skillNo)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    // Number 3 needs at least three normal attacks; with fewer, retId stays 0 and
                    // the error is logged below.
                    if (actorCache.ActorData.Refdata.normalAttack.Count >= _skillNo) {
                        retId = actorCache.ActorData.Refdata.normalAttack[_skillNo - 1];
                    }
                    break;
                case 61:
                    retId = actorCache.ActorData.Refdata.OffsettingSkillId;
                    break;
                case 71:
                    retId = actorCache.ActorData.Refdata.TeamSkillId;
                    break;
                default:
                    break;
            }
            // Multiples of ten such as 10, 20 and 30 fall in no range and resolve to 0, as does
            // any other unlisted number such as 50.
            int skillIndex = _skillNo % 10;
            if (_skillNo > 10 && _skillNo < 20)
            {
                // An index past the list's end is logged and leaves retId unchanged.
                if (skillIndex - 1 >= actorCache.ActorData.Refdata.mobaSkillIds.Count)
                {
                    CatDebugger.LogError(string.Format("{0}的插帧中填写的技能id:{1}格式不对, mobaSkillIds并没有那么多的技能数据", actorCache.ActorData.Refdata.Id, _skillNo));
                }
                else
                {
                    retId = actorCache.ActorData.Refdata.mobaSkillIds[skillIndex - 1];
                }
            }
            else if (_skillNo > 20 && _skillNo < 30)
            {
                if (skillIndex - 1 >= actorCache.ActorData.Refdata.RageSkill_1_Ids.Count)
                {
                    CatDebugger.LogError(string.Format("{0}的插帧中填写的技能id:{1}格式不对, RageSkill_1_Ids并没有那么多的技能数据", actorCache.ActorData.Refdata.Id, _skillNo));
                }
                else
                {
                    retId = actorCache.ActorData.Refdata.RageSkill_1_Ids[skillIndex - 1];
                }
            }
            else if (_skillNo > 30 && _skillNo < 40)
            {
                if (skillIndex - 1 >= actorCache.ActorData.Refdata.RageSkill_2_Ids.Count)
                {
                    CatDebugger.LogError(string.Format("{0}的插帧中填写的技能id:{1}格式不对, RageSkill_2_Ids并没有那么多的技能数据", actorCache.ActorData.Refdata.Id, _skillNo));
                }
                else
                {
                    retId = actorCache.ActorData.Refdata.RageSkill_2_Ids[skillIndex - 1];
                }
            }
        }

        // Only successful lookups are cached; a zero result is logged with the accepted number
        // ranges.
        if (retId != 0)
        {
            skillNo_Id_Map.Add(_skillNo, retId);
        }
        else
        {
            CatDebugger.LogError(string.Format("{0}的插帧中填写的技能id:{1}格式不对, 普攻 1,2,3,4, moba技能为 11 ~ 19, 怒气技能一 21 ~ 29, 怒气技能二 31~39", actorCache.ActorData.Refdata.Id, _skillNo));
        }

        return retId;
    }

    /// <summary>
    /// The parameter is "number;effectId;shakeName". A number below 100 goes through GetSkillId,
    /// and 100 or more is used directly as the skill id. If the first field does not parse, the
    /// skill id stays 0 and only the effect and shake fields can still act.
    /// </summary>
    void DoSkillStart(string _param)
    {
        __skillStarting = true;

        string[] cfgs = _param.Split(new char[] { ';' });
        int skillId = 0;
        int skillNo = 0;
        int skillEffectId = 0;

        if (int.TryParse(cfgs[0], out skillNo))
        {
            if (skillNo < 100)
            {
                skillId = GetSkillId(skillNo);
            }
            else
            {
                skillId = skillNo;
            }

            // Missing hit data is a warning, not a failure. OnSkillEvent will then log every event
            // index as invalid.
            hitEventInfo = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(skillId);
            if (hitEventInfo == null)
            {
                CatDebugger.LogWarning(string.Format("技能 {0} 没有配置技能数据", skillId));
            }
            else if (hitEventInfo.IgnoreUnitCollisions)
            {
                // Collisions are ignored only when the hit data asks for it; OnSkillEnd turns this
                // off again before Reset.
                actorCache.IgnoreUnitCollisions(hitEventInfo.IgnoreUnitCollisions);
            }

            RefSkill refSkill = RefSkill.GetRefData(skillId);
            if (refSkill != null)
            {
                // Casting adds rage only in Standalone play.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    actorCache.ActorData.Rage.Value += refSkill.castIncrRageValue;
                }

                ProcessSkillRange(refSkill);

                // Hatred needs a player caster, exactly two base values (range, amount) and three
                // fix coefficients. The amount is base × (a·L² + b·L + c). With base 10,
                // coefficients (0.5, 2, 1) and level 3, that gives 10 × 11.5 = 115.
                if (actorCache.ActorData.ActorType == EActorType.Player
                    && refSkill.BaseHatredVal != null && refSkill.BaseHatredVal.Count == 2
                    && refSkill.HatredValFix != null && refSkill.HatredValFix.Count == 3)
                {
                    float hatredRange = refSkill.BaseHatredVal[0];
                    float baseHatred = refSkill.BaseHatredVal[1];
                    float fixSquare = refSkill.HatredValFix[0];
                    float fixLinear = refSkill.HatredValFix[1];
                    float fixConst = refSkill.HatredValFix[2];
                    // The range is squared so it can be compared with SqrMagnitude without a
                    // square root. A range of 6 becomes 36, so an enemy 5 units away (25)
                    // qualifies.
                    hatredRange *= hatredRange;

                    List<ActorInfo> enemies = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetOtherGroupActorList(actorCache.ActorData.GroupID);
                    int skillLevel = HeroSkillTrainBiz.QuerySkillLevel(refSkill.Id, actorCache.ActorData.Refdata.Id);
                    float addEnmity = baseHatred * (fixSquare * skillLevel * skillLevel + fixLinear * skillLevel + fixConst);

                    for (int i = 0; i < enemies.Count; i++)
                    {
                        ActorInfo enemy = enemies[i];
                        float sqrDistance = Vector3.SqrMagnitude(enemy.Position - actorCache.Position);
                        // Only enemies that already list this caster in their enmity table gain
                        // hatred; the entry is read, increased and stored back.
                        if (sqrDistance < hatredRange && enemy.EnmityList.ContainsKey(actorCache.ActorData))
                        {
                            ActorInfo.RelativelyEnmity enmity = enemy.EnmityList[actorCache.ActorData];
                            enmity.Enmity = enmity.Enmity + addEnmity;
                            enemy.EnmityList[actorCache.ActorData] = enmity;
                        }
                    }
                }
            }
        }

        // A second field of 0, an unparsable one or a suppressed actor plays no parent effect.
        if (cfgs.Length > 1 && int.TryParse(cfgs[1], out skillEffectId) && skillEffectId != 0 && !actorCache.donotNeedEffect)
        {
            ParentEffect = PlaySkillEffect(gameObject, skillEffectId);
            ActorSkillInfo skillInfo = actorCache.ActorData.SkillMgr.GetSkillInfo(skillId);
            if (skillInfo != null && ParentEffect != null)
            {
                // Records the effect's name, which PlaySkillEffect has set to the configured
                // effect name.
                skillInfo.skillEffectName = ParentEffect.gameObject.name;
            }
        }

        // Any third field is passed as a camera shake name, but only for bosses or the main hero
        // and never on UGC stages.
        if (cfgs.Length > 2 && !(Singleton<StageMgr>.Instance.Stage is NewUGCDungeonStage))
        {
            if (actorCache.ActorType == EActorType.Boss || actorCache.Equals(Singleton<PlayerMgr>.Instance.GetMainHero()))
            {
                if (SingletonMonoBehaviour<PostEffect>.Instance)
                    SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(cfgs[2]);
            }
        }

        // OnAttackAction and the handler's OnSkillStart run only when a skill id was resolved.
        if (skillId != 0)
        {
            actorCache.OnAttackAction(skillId);
            IAnimationEventHandler eventHandle = actorCache.GetAnimationEventHandler();
            if (eventHandle != null)
            {
                eventHandle.OnSkillStart(skillId);
            }
        }

        __lastSkillId = skillId;
        __skillStarting = false;
    }

    /// <summary>
    /// Shows a ground warning for the skill's range, only for actors of the Defencer fighter type
    /// and only when the skill has a show type. Each case spawns an effect and may set scale or
    /// rotation. The shared block after the switch then aims it at the skill target, pushes it
    /// forward by the offset and records it under the current hash.
    /// </summary>
    void ProcessSkillRange(RefSkill refSkill)
    {
        ActorSkillInfo skillInfo = actorCache.ActorData.SkillMgr.GetSkillInfo(refSkill.Id);
        if (skillInfo == null)
        {
            return;
        }

        if (refSkill.skillRangeShowType != SkillRangeShowType.None && actorCache.ActorData.FighterType == EFighterType.Defencer)
        {
            string effectName;
            float rangeVal;
            float rangeVal2;
            bool atTarget = false;
            GameObject goEffect = null;
            Vector3 effectPos;
            RefSkillEffect refSkillEffect;

            switch (refSkill.skillRangeShowType)
            {
                case SkillRangeShowType.Circle:
                    if (refSkill.skillRangeShowVals.Count != 2)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    effectName = actorCache.ActorData.FighterType != EFighterType.Attacker ? "E_Range_Rectangle_1_1" : "E_Range_Rectangle_1";
                    // Both values are parsed with TryParse, so an unparsable radius becomes 0 and
                    // an unparsable flag becomes false.
                    float.TryParse(refSkill.skillRangeShowVals[0], out rangeVal);
                    bool.TryParse(refSkill.skillRangeShowVals[1], out atTarget);
                    if (atTarget)
                    {
                        Vector3 targetPos;
                        if (skillInfo.GetTargetObj() != null)
                        {
                            targetPos = skillInfo.GetTargetObj().position;
                        }
                        else
                        {
                            targetPos = skillInfo.GetTargetPos();
                        }
                        goEffect = Singleton<SFXPlay>.Instance.PlayInPos(targetPos, effectName, 1f);
                        // The radius is scaled by 0.25 on x and z, so a range value of 8 gives a
                        // local scale of (2, 1, 2).
                        goEffect.transform.localScale = new Vector3(0.25f * rangeVal, 1f, 0.25f * rangeVal);
                    }
                    else
                    {
                        goEffect = Singleton<SFXPlay>.Instance.PlayInPos(actorCache.transform.position, effectName, 1f);
                        goEffect.transform.localScale = new Vector3(0.25f * rangeVal, 1f, 0.25f * rangeVal);
                    }
                    break;
                case SkillRangeShowType.Effect:
                    // Here the first value is an effect id read as a float and cast to int, so
                    // "305" plays skill effect 305.
                    float.TryParse(refSkill.skillRangeShowVals[0], out rangeVal);
                    if (rangeVal > 0f)
                    {
                        refSkillEffect = RefSkillEffect.GetRefData((int)rangeVal);
                        goEffect = Singleton<SFXPlay>.Instance.PlayInPos(actorCache.Position, refSkillEffect.EffectName, 1f);
                        // This rotation is replaced by the shared block after the switch, because
                        // goEffect is set.
                        goEffect.transform.rotation = Quaternion.LookRotation(skillInfo.GetTargetPos());
                    }
                    break;
                case SkillRangeShowType.EffectId:
                    float.TryParse(refSkill.skillRangeShowVals[0], out rangeVal);
                    if (rangeVal > 0f)
                    {
                        refSkillEffect = RefSkillEffect.GetRefData((int)rangeVal);
                        // A parented effect appears at the caster; otherwise it appears at the
                        // skill's target position.
                        if (refSkillEffect.SetParent)
                        {
                            effectPos = actorCache.Position;
                        }
                        else
                        {
                            effectPos = skillInfo.GetSkillTargetPos();
                        }
                        goEffect = Singleton<SFXPlay>.Instance.PlayInPos(effectPos, refSkillEffect.EffectName, 1f);
                        goEffect.transform.rotation = Quaternion.LookRotation(skillInfo.GetTargetPos());
                    }
                    break;
                case SkillRangeShowType.Rect:
                    effectName = actorCache.ActorData.FighterType != EFighterType.Attacker ? "E_Range_Rectangle_2_1" : "E_Range_Rectangle_2";
                    if (refSkill.skillRangeShowVals.Count != 2)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    float.TryParse(refSkill.skillRangeShowVals[0], out rangeVal);
                    float.TryParse(refSkill.skillRangeShowVals[1], out rangeVal2);
                    goEffect = Singleton<SFXPlay>.Instance.PlayInPos(actorCache.transform.position, effectName, 1f);
                    // Width and length scale differently: values (4, 12) give a local scale of (2,
                    // 1, 3).
                    goEffect.transform.localScale = new Vector3(0.5f * rangeVal, 1f, 0.25f * rangeVal2);
                    break;
                case SkillRangeShowType.Sector_90:
                    if (refSkill.skillRangeShowVals.Count < 1)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    float.TryParse(refSkill.skillRangeShowVals[0], out rangeVal);
                    effectName = actorCache.ActorData.FighterType != EFighterType.Attacker ? "E_Range_Rectangle_3_1" : "E_Range_Rectangle_3";
                    goEffect = Singleton<SFXPlay>.Instance.PlayInPos(actorCache.transform.position, effectName, 1f);
                    goEffect.transform.localScale = new Vector3(0.25f * rangeVal, 1f, 0.25f * rangeVal);
                    break;
                case SkillRangeShowType.Sector_120:
                    if (refSkill.skillRangeShowVals.Count < 1)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    float.TryParse(refSkill.skillRangeShowVals[0], out rangeVal);
                    effectName = actorCache.ActorData.FighterType != EFighterType.Attacker ? "E_Range_Rectangle_4_1" : "E_Range_Rectangle_4";
                    goEffect = Singleton<SFXPlay>.Instance.PlayInPos(actorCache.transform.position, effectName, 1f);
                    goEffect.transform.localScale = new Vector3(0.25f * rangeVal, 1f, 0.25f * rangeVal);
                    break;
                case SkillRangeShowType.Sector_180:
                    if (refSkill.skillRangeShowVals.Count < 1)
                    {
                        CatDebugger.LogError(string.Format("技能{0}的技能显示范围数据配置错误!", refSkill.Id));
                    }
                    float.TryParse(refSkill.skillRangeShowVals[0], out rangeVal);
                    effectName = actorCache.ActorData.FighterType != EFighterType.Attacker ? "E_Range_Rectangle_5_1" : "E_Range_Rectangle_5";
                    goEffect = Singleton<SFXPlay>.Instance.PlayInPos(actorCache.transform.position, effectName, 1f);
                    goEffect.transform.localScale = new Vector3(0.25f * rangeVal, 1f, 0.25f * rangeVal);
                    break;
            }

            if (goEffect != null)
            {
                // Points the warning from the caster toward the skill target. Because
                // TransformPoint includes scale, an offset of 1 on an effect scaled 2 on z moves
                // it 2 units forward.
                Vector3 dir = skillInfo.GetSkillTargetPos() - actorCache.ActorData.Position;
                goEffect.transform.rotation = Quaternion.LookRotation(dir.normalized);
                goEffect.transform.position = goEffect.transform.TransformPoint(new Vector3(0f, 0f, refSkill.SkillRangeShowOffset));
                // The duration is multiplied by 0.001 before LateUpdate counts it down with
                // Time.deltaTime, so 1500 becomes 1.5 seconds. A duration of 0 or less leaves the
                // warning until the skill ends or it is overwritten.
                if (refSkill.SkillRangeShowDuration > 0f)
                {
                    warnEffectList.Add(HitAnimatorStateHash);
                    warnEffectLastTime.Add(refSkill.SkillRangeShowDuration * 0.001f);
                }
                RecordWarnEffect(goEffect);
            }
        }
    }

    /// <summary>
    /// Plays a configured skill effect and registers it under the animation state it belongs to.
    /// The scale comes from the actor's x scale, or the host object's in exhibition mode. If the
    /// configured bone is missing, the error is logged and the effect plays on the given object.
    /// Returns the effect's transform, or null when nothing was played.
    /// </summary>
    private Transform PlaySkillEffect(GameObject _go, int _skillEffectId)
    {
        RefSkillEffect refSkillEffect = RefSkillEffect.GetRefData(_skillEffectId);
        float scale;
        if (actorCache.exhibition)
        {
            scale = _go.transform.localScale.x;
        }
        else
        {
           scale = actorCache.ActorData.Actor.transform.localScale.x;
        }
        if (refSkillEffect != null)
        {
            if (!string.IsNullOrEmpty(refSkillEffect.EffectPostion))
            {
                Transform tr = CommonUtility.FindChildTransform(_go.transform, refSkillEffect.EffectPostion);
                if (tr == null)
                {
                    CatDebugger.LogError(string.Format("在执行PlaySkillEffect事件播放特效ID为{0}时, 找不到骨骼{1},请查看skilleffect表和人物身上的挂载点是否吻合 ", _skillEffectId, refSkillEffect.EffectPostion));
                }
                else
                {
                    _go = tr.gameObject;
                }
            }

            if (_go == null)
            {
                CatDebugger.LogError("PlaySkillEffect, 找不到骨骼: " + refSkillEffect.EffectPostion);
                return null;
            }
            if (actorCache.exhibition && refSkillEffect.SetParent)
            {
                // Parented effects in exhibition mode use scale 1 instead of the host's scale.
                scale = 1f;
            }
            GameObject goEffect;
            if (!DebugScene.StopEffect)
                goEffect = PlayEffect(_go, refSkillEffect.EffectName, refSkillEffect.EffectOffset, _scale: scale,
                    _modifyParent: refSkillEffect.SetParent);
            else
            {
                // With effects disabled for debugging, an empty GameObject is created instead, so
                // tracking and naming still run.
                goEffect = new GameObject();
            }

            if (goEffect != null)
            {
                // The effect's active state follows the actor's showSkillEffect flag.
                goEffect.SetActive(actorCache.showSkillEffect);

                int animationHash = 0;
                // During a blend the incoming state's hash is used. Effects fired as a skill
                // starts then land under the same key that OnSkillStart stores in
                // HitAnimatorStateHash.
                if (actorCache.Animator.IsInTransition(BaseActionLayer))
                {
                    AnimatorStateInfo stateInfo = actorCache.Animator.GetNextAnimatorStateInfo(BaseActionLayer);
                    animationHash = stateInfo.nameHash;
                }
                else
                {
                    animationHash = actorCache.AnimatorStateInfo_BaseLayer.nameHash;
                }
                
                EffectCtrl effectC = goEffect.GetComponent<EffectCtrl>();
                if (effectC != null)
                {
                    AllSkillEffect(animationHash, effectC);
                }

                if (effectC != null)
                {
                    // Only effects that follow the animation, are parented or sync position are
                    // tracked for sync and stop, and they are set to SkillSpeed so they keep pace
                    // with the attack.
                    if (effectC.followAnimation || refSkillEffect.SetParent || effectC.syncPosition)
                    {
                        RecordSkillEffect(animationHash, effectC);

                        //SKillEffect和攻击动作是同步的
                        ChangeSFXSpeed(goEffect, actorCache.SkillSpeed);
                    }
                }

                // The name is overwritten with the configured effect name, which DoSkillStart
                // copies into the skill info.
                goEffect.name = refSkillEffect.EffectName;
                return goEffect.transform;
            }

        }

        return null;
    }

    /// <summary>
    /// Clears per-skill state only. __lastSkillId, the hit and emit counters and the effect tables
    /// are handled elsewhere, so OnSkillEnd removes effects before calling this.
    /// </summary>
    void Reset()
    {
        HitAnimatorStateHash = -1;
        hitEventOccur = false;
        
        hitEventInfo = null;
        sfxEvent = null;
        lastEffectTS = null;
        attackMoving = false;
        oldAnimationSpeed = 1f;
        HitPause = false;
    }

    /// <summary>
    /// Runs several hit indices from one event; "0;2" runs OnSkillEvent(0) then OnSkillEvent(2).
    /// Fields that do not parse are skipped.
    /// </summary>
    public void OnSkillEventMulHit(string _eventParam)
    {
        string[] splitParams = _eventParam.Split(new char[] { ';' });
        if (splitParams.Length > 0)
        {
            for (int i = 0; i < splitParams.Length; i++)
            {
                float eventIndex = -1;
                if (float.TryParse(splitParams[i], out eventIndex))
                {
                    OnSkillEvent(eventIndex);
                }
            }
        }
    }

    /// <summary>
    /// On Novice stages, hits are dropped entirely while the stage disallows them.
    /// </summary>
    public void OnSkillEvent(float _eventIndex)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice &&
            !(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage).isCanBulletObjectHit)
        {
           return;
        }

        // Truncates the index, so 1.7 selects entry 1.
        int eventIndex = (int)_eventIndex;

        if (hitEventInfo != null && eventIndex < hitEventInfo.HitDataList.Count && eventIndex >= 0)
        {
            HitData data = hitEventInfo.HitDataList[eventIndex];

            IAnimationEventHandler eventHandle = actorCache.GetAnimationEventHandler();
            if (eventHandle != null)
            {
                eventHandle.OnSkillEvent(data);
            }

                bool hitTarget = false;
                if (data.MeleeHit)
                {
                    hitEventOccur = false;
                    // Tag stores the index plus one as text, so index 0 becomes "1".
                    // ProcessInSpecialState subtracts one again when it reports the hit.
                    data.Tag = ((int)_eventIndex + 1).ToString();
                    hitTarget = ProcessHitEvent(data);
                    if (!isUGC)
                    {
                        if (hitTarget && ParentEffect != null)
                        {
                            EffectCtrl parentEffect = ParentEffect.GetComponent<EffectCtrl>();
                            if (parentEffect != null)
                            {
                                parentEffect.HitEmenyShow();
                            }
                        }
                    }

                    actorCache.OnHit(data);
                }
                // Counts every valid event, melee or not, so the index sent with OnSkillHit
                // matches the event order within the skill.
                hitIndex++;

                if (!isUGC)
                {
                    // Because && binds tighter than ||, camera effects play for bosses, for the
                    // main hero outside Novice stages, and on Novice stages that allow hero camera
                    // effects for the main hero or for a player during a boss show.
                    if (actorCache.ActorType == EActorType.Boss ||
                    (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice &&
                    Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCanPlayHeroSkillCameraEffect &&
                    (actorCache.Equals(Singleton<PlayerMgr>.Instance.GetMainHero()) || (actorCache.ActorType == EActorType.Player && Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsInBossShow))
                    ) || actorCache.Equals(Singleton<PlayerMgr>.Instance.GetMainHero()) && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice
                    )
                    {
                        //DoPostEffect
                        if (data.TimeSlowTrue)
                        {
                            // An effect flagged OnlyOnHit needs hitTarget. Only the sphere sweep
                            // and special-state judgments can return true.
                            if ((data.TimeSlowOnlyOnHit && hitTarget != false) || (!data.TimeSlowOnlyOnHit))
                            {
                                if (SingletonMonoBehaviour<PostEffect>.Instance)
                                {
                                    // The four-argument slow is used only when both extra
                                    // durations are positive.
                                    if (data.TimeSlowDuration2 > 0 && data.TimeSlowDuration3 > 0)
                                    {
                                        SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(data.TimeSlowDuration, data.TimeSlowAmount, data.TimeSlowDuration2, data.TimeSlowDuration3);
                                    }
                                    else
                                    {
                                        SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(data.TimeSlowDuration, data.TimeSlowAmount);
                                    }
                                }

                            }
                        }
                        if (data.RadialBlurTrue)
                        {
                            if ((data.RadialBlurOnlyOnHit && hitTarget != false) || (!data.RadialBlurOnlyOnHit))
                            {
                                if (SingletonMonoBehaviour<PostEffect>.Instance)
                                    SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(data.RadialBlurDuration, data.RadialBlurAmount);
                            }
                        }
                        if (data.CameraShakeTrue)
                        {
                            if ((data.CameraShakeOnlyOnHit && hitTarget != false) || (!data.CameraShakeOnlyOnHit))
                            {
                                if (SingletonMonoBehaviour<PostEffect>.Instance.ShakeAnimation != null)
                                {
                                    string shakeName = string.Empty;

                                    // An explicit shake name wins; otherwise the S, M and L types
                                    // map to preset shakes, and any other type plays nothing.
                                    if (data.CameraShakeName != null && data.CameraShakeName != string.Empty)
                                    {
                                        shakeName = data.CameraShakeName;
                                    }
                                    else
                                    {
                                        switch (data.cameraShakeType)
                                        {
                                            case CameraShakeType.S:
                                                shakeName = "CameraShake_1";
                                                break;
                                            case CameraShakeType.M:
                                                shakeName = "CameraShake_2";
                                                break;
                                            case CameraShakeType.L:
                                                shakeName = "CameraShake_3";
                                                break;
                                        }
                                    }

                                    if (shakeName != string.Empty)
                                        if (SingletonMonoBehaviour<PostEffect>.Instance) SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(shakeName);
                                }
                            }
                        }
                        if (data.CameraZoomTrue)
                        {
                            if ((data.CameraZoomOnlyOnHit && hitTarget != false) || (!data.CameraZoomOnlyOnHit))
                            {
                                // A running zoom is stopped before the new zoom starts.
                                if (SingletonMonoBehaviour<PostEffect>.Instance && SingletonMonoBehaviour<PostEffect>.Instance.CameraZooming)
                                    SingletonMonoBehaviour<PostEffect>.Instance.StopCameraZoom();
                                if (SingletonMonoBehaviour<PostEffect>.Instance)
                                    SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraZoom(data.CameraZoomSpeed, data.CameraZoomDistance, data.CameraZoomDuration);
                            }
                        }
                        // Watching the target does not depend on the hit result.
                        if (data.CameraWatchTarget)
                        {
                            if (SingletonMonoBehaviour<PostEffect>.Instance)
                                SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraWatch(actorCache.transform, data.WatchTime, data.LookFollow, data.KeepDistance);
                        }
                    }
                }
        }
        else
        {
            // The separate logs show which of the three index conditions failed.
            CatDebugger.LogError(string.Format("actor: {0}, action:{1} Event Index:{2} invalidate! ", actorCache.name, actorCache.GetCurrentActionId(), eventIndex));
            CatDebugger.LogError("(hitEventInfo != null) : " + (hitEventInfo != null));
            CatDebugger.LogError("(eventIndex < hitEventInfo.HitDataList.Count) : " + (hitEventInfo != null && eventIndex < hitEventInfo.HitDataList.Count));
            CatDebugger.LogError("(eventIndex >= 0) : " + (eventIndex >= 0));
        }
    }

   

    /// <summary>
    /// Plays the post-effects stored in the SFX_Event of the last effect started by OnPlayEffect.
    /// No hit is processed here, and only bosses and the main hero trigger anything.
    /// </summary>
    public void OnSFXEvent(float _eventIndex)
    {
        int eventIndex = (int)_eventIndex;

        // Once found, the component is kept until Reset, even if a newer effect replaces
        // lastEffectTS.
        if (sfxEvent == null && lastEffectTS != null)
        {
            sfxEvent = lastEffectTS.GetComponent<SFX_Event>();
        }
        if (sfxEvent != null && eventIndex < sfxEvent.Events.Count && eventIndex >= 0)
        {
            HitData data = sfxEvent.Events[eventIndex];
            bool hitTarget = false;

            if (actorCache.ActorType == EActorType.Boss || actorCache.Equals(Singleton<PlayerMgr>.Instance.GetMainHero()))
            {
                //DoPostEffect
                if (data.TimeSlowTrue)
                {
                    if ((data.TimeSlowOnlyOnHit && hitTarget != false) || (!data.TimeSlowOnlyOnHit))
                    {
                        if (SingletonMonoBehaviour<PostEffect>.Instance)
                        {
                            if (data.TimeSlowDuration2 > 0 && data.TimeSlowDuration3 > 0)
                            {
                                SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(data.TimeSlowDuration, data.TimeSlowAmount, data.TimeSlowDuration2, data.TimeSlowDuration3);
                            }
                            else
                            {
                                SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(data.TimeSlowDuration, data.TimeSlowAmount);
                            }
                        }
                    }
                }
                if (data.RadialBlurTrue)
                {
                    if ((data.RadialBlurOnlyOnHit && hitTarget != false) || (!data.RadialBlurOnlyOnHit))
                    {
                        if (SingletonMonoBehaviour<PostEffect>.Instance)
                            SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(data.RadialBlurDuration, data.RadialBlurAmount);
                    }
                }
                if (data.CameraShakeTrue)
                {
                    if ((data.CameraShakeOnlyOnHit && hitTarget != false) || (!data.CameraShakeOnlyOnHit))
                    {
                        if (SingletonMonoBehaviour<PostEffect>.Instance.ShakeAnimation != null)
                        {
                            string shakeName = string.Empty;

                            if (data.CameraShakeName != null && data.CameraShakeName != string.Empty)
                            {
                                shakeName = data.CameraShakeName;
                            }
                            else
                            {
                                switch (data.cameraShakeType)
                                {
                                    case CameraShakeType.S:
                                        shakeName = "CameraShake_1";
                                        break;
                                    case CameraShakeType.M:
                                        shakeName = "CameraShake_2";
                                        break;
                                    case CameraShakeType.L:
                                        shakeName = "CameraShake_3";
                                        break;
                                }
                            }

                            if (shakeName != string.Empty)
                                if (SingletonMonoBehaviour<PostEffect>.Instance) SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(shakeName);
                        }
                    }
                }
                if (data.CameraZoomTrue)
                {
                    if ((data.CameraZoomOnlyOnHit && hitTarget != false) || (!data.CameraZoomOnlyOnHit))
                    {
                        if (SingletonMonoBehaviour<PostEffect>.Instance && SingletonMonoBehaviour<PostEffect>.Instance.CameraZooming)
                            SingletonMonoBehaviour<PostEffect>.Instance.StopCameraZoom();
                        if (SingletonMonoBehaviour<PostEffect>.Instance)
                            SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraZoom(data.CameraZoomSpeed, data.CameraZoomDistance, data.CameraZoomDuration);
                    }
                }
            }
        }
        else
        {
            CatDebugger.LogError(string.Format("actor: {0}, action:{1} Event Index:{2} invalidate! ", actorCache.name, actorCache.GetCurrentActionId(), eventIndex));
        }
    }

    /// <summary>
    /// Only runs when there is no dungeon stage or during a boss show. It freezes the animator and
    /// pauses every effect tracked under the current hash for _param seconds; Update ends it
    /// through EndFeature.
    /// </summary>
    void OnFeature(float _param)
    {
        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null &&
            !Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsInBossShow)
        {
            return;
        }

        actorCache.AnimatorSpeed = 0f;
        featureDuration = _param;
        feature = true;
        featureTime = Time.time;

        //技能攻击动作做表现力的时候将已经播放过的技能的特效停止播放
        if(allEffectDic.ContainsKey(HitAnimatorStateHash))
        {
            for(int i = 0; i < allEffectDic[HitAnimatorStateHash].Count; ++i)
            {
                if(allEffectDic[HitAnimatorStateHash][i] != null)
                {
                    Singleton<SFXPlay>.Instance.Pause(allEffectDic[HitAnimatorStateHash][i].gameObject, true);
                }
            }
        }
    }

    /// <summary>
    /// Sets the animator to 1, not SkillSpeed, and resumes the paused effects of the current hash.
    /// </summary>
    void EndFeature()
    {
        actorCache.AnimatorSpeed = 1f;
        feature = false;
        featureTime = -1f;

        //技能攻击动作结束表现力的时候将已经播放过的技能的特效开始播放
        if (allEffectDic.ContainsKey(HitAnimatorStateHash))
        {
            for (int i = 0; i < allEffectDic[HitAnimatorStateHash].Count; ++i)
            {
                if (allEffectDic[HitAnimatorStateHash][i] != null)
                {
                    Singleton<SFXPlay>.Instance.Pause(allEffectDic[HitAnimatorStateHash][i].gameObject, false);
                }
                    
            }
        }
    }

    void OnGenerateGhost(float _lifeCycle)
    {
        actorCache.ComboTrailCache.GenerateGhost(_lifeCycle);
    }

    /// <summary>
    /// The order matters. The previous skill is ended with its own hash, and Reset sets the hash to
    /// -1. The new hash is captured next, and only then does DoSkillStart run, because
    /// ProcessSkillRange records warnings under the new hash.
    /// </summary>
    private void OnSkillStart(string _param)
    {
        b_emitId = 0;
        hitIndex = 0;

        RemoveWarnEffect(HitAnimatorStateHash);

        // When no skill is tracked the hash is -1 and this returns at once.
        OnSkillEnd(HitAnimatorStateHash);

        // During a transition the incoming state is used, matching how PlaySkillEffect keys its
        // effects.
        if (actorCache.Animator.IsInTransition(0))
        {
            HitAnimatorStateHash = actorCache.Animator.GetNextAnimatorStateInfo(0).nameHash;
        }
        else
        {
            HitAnimatorStateHash = actorCache.AnimatorStateInfo_BaseLayer.nameHash;
        }

        DoSkillStart(_param);
    }

    /// <summary>
    /// Notifies the listener, the actor and the event handler in that order. A skill whose body
    /// state is SpecailSkill then puts the actor under SpecailSkill control for the duration in its
    /// change-animation entry.
    /// </summary>
    void OnSkillComplete(float _param)
    {
        if (SkillCompleteEvent != null)
        {
            SkillCompleteEvent();
        }

        actorCache.OnAttackComplete((int)_param);
        IAnimationEventHandler eventHandle = actorCache.GetAnimationEventHandler();
        if (eventHandle != null)
        {
            eventHandle.OnSkillEnd();
        }
        int skillId = actorCache.GetCurrentSkillId();
        if (skillId != 0)
        {
            RefSkill refSkill = RefSkill.GetRefData(skillId);
            //监技状态
            if (refSkill.BodyState == EActorBodyState.SpecailSkill)
            {
                RefSkillChangeAnim refChangeAnim = RefSkillChangeAnim.GetRefData(skillId);
                actorCache.UnderControlMgr.AddUnderControl(UnderControl.SpecailSkill, refChangeAnim.duration);
            }
        }
    }

    public void OnNextTeamCombo(float _param)
    {
        actorCache.OnNextTeamComboTrigger();
    }

    GameObject PlayEffect(GameObject _go, string _effectName, Vector3 _offset, float _scale = 1f, bool _modifyParent = true)
    {
        return Singleton<SFXPlay>.Instance.Play(_go, _effectName, _offset, _scale, _modifyParent);
    }


    //移动特效和攻击速度的快慢保持一致
    void ChangeSFXSpeed(GameObject effect, float _speed)
    {
        // Prefers the precollected component list; without one it searches children, inactive ones
        // included. A speed of 1.5 sets particle playback, legacy Animation speed and Animator
        // speed all to 1.5.
        ParticleSystemList psl = Unity.GetComponent<ParticleSystemList>(effect);
        if(psl != null)
        {
            foreach(ParticleSystem particle in psl.particleSystemList)
            {
                if (particle != null)
                {
                    particle.playbackSpeed = _speed;
                }
            }
            foreach (Animation ani in psl.effectAnimation)
            {
                if (ani != null)
                {
                    Unity.ChangeAnimationSpeed(ani, _speed);
                }
            }
            foreach (Animator animator in psl.effectAnimator)
            {
                if (animator != null)
                {
                    animator.speed = _speed;
                }
            }
        }
        else
        {
            ParticleSystem[] particalSystems = effect.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem particle in particalSystems)
            {
                if (particle != null)
                {
                    particle.playbackSpeed = _speed;
                }
            }
            Animation[] aniamtions = effect.GetComponentsInChildren<Animation>(true);
            foreach (Animation ani in aniamtions)
            {
                if (ani != null)
                {
                    Unity.ChangeAnimationSpeed(ani, _speed);
                }
            }
            Animator[] animators = effect.GetComponentsInChildren<Animator>(true);
            foreach (Animator animator in animators)
            {
                if (animator != null)
                {
                    animator.speed = _speed;
                }
            }
        }
    }

    #region sweן

    /// <summary>
    /// Moves the actor forward at a constant speed each frame until the accumulated time reaches
    /// the total. A velocity of 4 at a deltaTime of 0.02 moves it 0.08 units per frame.
    /// </summary>
    void ProcessSkillMove()
    {
        if (!attackMoving)
            return;

        attackMoveAccTime += Time.deltaTime;

        // On finish the timer is reset and IsOnSky is cleared before returning, so the last frame
        // does not move.
        if (attackMoveAccTime >= attackMoveTotalTime)
        {
            attackMoveAccTime = 0;
            attackMoving = false;
            actorCache.IsOnSky = false;
            return;
        }

        float _moveDistance = attackMoveVelocity * Time.deltaTime;

        Vector3 next = transform.position + transform.forward * _moveDistance;
        if (actorCache != null)
        {
            actorCache.MoveToDest(next, false);
        }
    }
    #endregion

    #region sweן

    /// <summary>
    /// Dispatches one melee HitData by its judgment type. Only the sphere sweep and special-state
    /// judgments can return true. Those two add rage outside Online play: AddAnger 20 with a bonus
    /// of 2500 gives 20 × 1.25 = 25.
    /// </summary>
    bool ProcessHitEvent(HitData _data)
    {
        bool result = false;

        if (_data.MeleeHit)
        {
            hitEventOccur = true;

            if (_data.judgmentType == JudgementType.SphereSweep)
            {
                result = ProcessSphereSweep(_data);
                // 攻击敌方英雄命中时
                if (result && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    actorCache.ActorData.AddRage((int)(RefSkillPhase.GetRefData(_data.SkillPhaseId).AddAnger * (1f + actorCache.ActorData.Properties.AngerBounus / 10000f)));
                }
            }
            else if (_data.judgmentType == JudgementType.HitCollider)
            {
                ProcessHitCollider(_data);
            }
            else if (_data.judgmentType == JudgementType.Projection)
            {
                ProcessBullet(_data);
            }
            else if (_data.judgmentType == JudgementType.InSpecialState)
            {
                result = ProcessInSpecialState(_data);
                // 攻击敌方英雄命中时
                if (result && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    actorCache.ActorData.AddRage((int)(RefSkillPhase.GetRefData(_data.SkillPhaseId).AddAnger * (1f + actorCache.ActorData.Properties.AngerBounus / 10000f)));
                }
            }
            else if (_data.judgmentType == JudgementType.Trap)
            {
                ProcessInTrap(_data);
            }
            else if (_data.judgmentType == JudgementType.WindWall)
            {
                ProcessWindWall(_data);
            }
        }

        return result;
    }

    /// <summary>
    /// 执行球形扫射
    /// </summary>
    /// <param name="_begin"></param>
    /// <param name="_end"></param>
    /// <param name="_hitDir"></param>
    /// <param name="_data"></param>
    void DoSphereSweep(Vector3 _begin, Vector3 _end, Vector3 _hitDir, HitData _data, List<ActorInfo> _actor_list)
    {
        // Each call handles one segment of the sweep; target ids and hit actors pile up in the
        // shared lists until ProcessSphereSweep clears them.
        Vector3 start = _begin;
        Vector3 end = _end;

        SweepEnemy(start, end, _data, ref hitedList, _actor_list);

        // While a team skill is being cast, its target is always treated as hit.
        if (NewTeamSkillMgr.Instance.TeamSkillCasting
            && NewTeamSkillMgr.Instance.TargetActor
            && !hitedList.Contains(NewTeamSkillMgr.Instance.TargetActor.transform))
        {
            hitedList.Add(NewTeamSkillMgr.Instance.TargetActor.transform);
        }

        for (int i = 0; i < hitedList.Count; i++)
        {
            Transform hitTransform = hitedList[i];
            if (hitTransform == null)
            {
                continue;
            }

            UnderAttackDealwithBase tempBase = hitTransform.GetComponent<UnderAttackDealwithBase>();
            if (tempBase == null)
            {
                continue;
            }

            // Actors are identified by InstId and other targets by their component instance id,
            // both cast to ushort. An id already in hitTargetIds is skipped, so a target crossed
            // by several segments is handled once.
            ushort targetId = (ushort)tempBase.GetInstanceID();
            if (tempBase is ActorAttackedDeal)
            {
                targetId = (ushort)((tempBase as ActorAttackedDeal).actorCache.InstId);
            }

            if (!hitTargetIds.Contains((int)targetId))
            {
                // Standalone play applies the attack locally; otherwise only a network hit record
                // with the target's x and z is queued.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    AttackInfo attackInfo = AttackInfo.Spawn();
                    attackInfo.casterActorInfo = actorCache.ActorData;
                    attackInfo.casterActor = actorCache;
                    if (tempBase is BreakableAttackedDeal)
                    {
                        Vector3 vec = _end - _begin;
                        // Breakables are hit at the segment's midpoint: from (0,0,0) to (2,0,4)
                        // that is (1,0,2).
                        Vector3 hitPos = _begin + vec.normalized * (vec.magnitude * 0.5f);
                        attackInfo.hitPos = hitPos;
                    }
                    else if (tempBase is ActorAttackedDeal)
                    {
                        attackInfo.hitPos = (tempBase as ActorAttackedDeal).hitPos.position;
                    }
                    if (i >= 2)
                    {
                        //所有目标只播放2次和2次以上的 音效
                        attackInfo.isPlayHitAudio = false;
                    }

                    // The segment is brought into the target's space and flattened on z. The x of
                    // its direction becomes hitDir, negated when the caster is behind the target.
                    Vector3 localStart = tempBase.transform.worldToLocalMatrix * _begin;
                    Vector3 localEnd = tempBase.transform.worldToLocalMatrix * _end;
                    localStart.z = 0;
                    localEnd.z = 0;

                    Vector3 _dir = localEnd - localStart;
                    Vector3 dirNormalized = _dir.normalized;
                    if (IsBack(hitedList[i]))
                    {
                        attackInfo.hitDir = -dirNormalized.x;
                    }
                    else
                    {
                        attackInfo.hitDir = dirNormalized.x;
                    }

                    //计算技能划出的方向
                    Vector3 temp_start = sweepPointList[sweepPointList.Count - 1];
                    Vector3 temp_end = sweepPointList[0];
                    attackInfo.hitDir_by_sp = (temp_end - temp_start).normalized;

                    if (CurrentSkillId != 0)
                    {
                        attackInfo.skillInfo = RefSkill.GetRefData(CurrentSkillId);
                    }
                    if (_data.SkillPhaseId != 0)
                    {
                        attackInfo.skillPhaseInfo = RefSkillPhase.GetRefData(_data.SkillPhaseId);
                    }
                    attackInfo.hitData = _data;
                    attackInfo.hitEffectGenerater = actorCache.transform;
                     tempBase.PushAttacked(attackInfo);
                }
                else
                {
                    Vector3 _pos = hitTransform.position;
                    NetClient.FSSkillHitTarget hitInfo = new NetClient.FSSkillHitTarget();
                    hitInfo._hero_inst_id = targetId;
                    hitInfo._x = _pos.x;
                    hitInfo._z = _pos.z;

                    hitTargets.Add(hitInfo);
                }

                hitTargetIds.Add((int)targetId);

                // Hit actors are remembered for limitControl target selection in
                // ProcessSphereSweep.
                Actor hitActor = hitTransform.GetComponent<Actor>();
                if (hitActor != null
                    && !hitedActorList.Contains(hitActor))
                {
                    hitedActorList.Add(hitActor);
                }
            }
        }

        hitedList.Clear();
    }

    /// <summary>
    /// 进行碰撞检测，检测是否找到目标
    /// </summary>
    /// <param name="_data"></param>
    /// <returns></returns>
    bool ProcessSphereSweep(HitData _data)
    {
        bool isHit = false;
        int sweepIndex = 0;

        // With no sweep points it returns false before touching any of the hit lists.
        if (_data.SweepPos.Count == 0)
        {
            return false;
        }

        Vector3 begin = Vector3.zero;
        Vector3 end = Vector3.zero;
        sweepPointList.Clear();
        for (int i = 0; i < _data.SweepPos.Count; i++)
        {
            // Each local point is multiplied by the actor's x scale, then converted to world space
            // by this transform.
            end = transform.TransformPoint(_data.SweepPos[i] * actorCache.ActorData.Actor.transform.localScale.x);
            sweepPointList.Add(end);
        }

        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(m_AllActor);

        // Points are swept in consecutive pairs, so N points give N − 1 segments and a single
        // point sweeps nothing.
        for (; sweepIndex < sweepPointList.Count; sweepIndex++)
        {
            begin = sweepPointList[sweepIndex];
            if (sweepIndex + 1 < sweepPointList.Count)
            {
                end = sweepPointList[sweepIndex + 1];
            }
            else
            {
                break;
            }
            Vector3 _dir = end - begin;
            DoSphereSweep(begin, end, _dir, _data, m_AllActor);

        }

        RefSkillPhase _refSkillPhase = RefSkillPhase.GetRefData(_data.SkillPhaseId);

        // The extra effect values are "count;controlName;seconds". That many distinct hit actors
        // are picked at random without repeats, and the count is capped at the number hit. With 3
        // actors hit and a count of 2, two different actors receive the control.
        if (_refSkillPhase != null && _refSkillPhase.extraEffectType == AttackExtraEffectType.limitControl)
        {
            string[] cfgs = _refSkillPhase.extraEffectVals.Split(new char[] { ';' });
            UnderControl ec = UnderControl.None;
            int controlCount = 0;
            float time = 0;
            int.TryParse(cfgs[0], out controlCount);
            ec = (UnderControl)Enum.Parse(typeof(UnderControl), cfgs[1]);
            float.TryParse(cfgs[2], out time);

            List<Actor> actors = new List<Actor>(hitedActorList);

            if (controlCount > actors.Count)
            {
                controlCount = actors.Count;
            }

            if (controlCount > 0)
            {
                do
                {
                    int idx = UnityEngine.Random.Range(0, actors.Count);
                    Actor a = actors[idx];

                    if (a != null)
                    {
                        a.UnderControlMgr.AddUnderControl(ec, time, actorCache, _refSkillPhase.CtrlEffectId);
                    }

                    actors.RemoveAt(idx);
                    --controlCount;

                } while (controlCount > 0);
            }

            actors.Clear();
            actors = null;

        }

        // 判断是否有命中目标
        isHit = hitTargetIds.Count > 0;
        // A hit starts a pause: the deadline is now plus hitedPauseMillisecond, the animator and
        // tracked effects switch to data.animationSpeed, and each effect's stopTime is increased.
        // Update restores them later.
        if (isHit && _data.hitedPauseMillisecond > 0 && !isUGC)
        {
            hitedPause = true;
            PauseMillisecond = Environment.TickCount + _data.hitedPauseMillisecond;
            oldAnimationSpeed = actorCache.AnimatorSpeed;
            actorCache.AnimatorSpeed = _data.animationSpeed;
            if (allEffectDic.ContainsKey(HitAnimatorStateHash))
            {
                for (int i = 0; i < allEffectDic[HitAnimatorStateHash].Count; ++i)
                {
                    if(allEffectDic[HitAnimatorStateHash][i] != null)
                    {
                        EffectCtrl eff = allEffectDic[HitAnimatorStateHash][i];
                        eff.stopTime++;
                        Singleton<SFXPlay>.Instance.ChangeSpeed(allEffectDic[HitAnimatorStateHash][i].gameObject, _data.animationSpeed);
                    }
                }
            }
        }
        // Reports the hit with the current hitIndex and the queued network records before they are
        // cleared.
        if (isHit && actorCache.OnSkillHit != null)
        {
            actorCache.OnSkillHit((uint)CurrentSkillId, hitIndex, hitTargets);
        }

        // Clearing here keeps hits from one event from leaking into the next.
        hitTargetIds.Clear();
        hitTargets.Clear();
        hitedActorList.Clear();

        return isHit;
    }

    /// <summary>
    /// Enemy targets also include breakables, allies are the actor's own layer bit, and All adds
    /// the GameObject's layer to the enemy mask. Any other type gives 0, which matches nothing.
    /// </summary>
    private int GetEffectTargetLayerMask(HitEffectTargetType  _effectTargetType)
    {
        int result = 0;

        switch (_effectTargetType)
        {
            case HitEffectTargetType.Enemy:
                result = actorCache.EnemyLayerMask | Layer.BreakableLayerMask;
                break;
            case HitEffectTargetType.Allies:
                result = 1 << actorCache.ActorLayer;
                break;
            case HitEffectTargetType.All:
                result = actorCache.EnemyLayerMask | 1 << actorCache.gameObject.layer;
                break;
        }

        return result;
    }

    /// <summary>
    /// 找到所有扫中的目标
    /// </summary>
    /// <param name="_start"></param>
    /// <param name="_end"></param>
    /// <param name="_hitData"></param>
    /// <param name="_hitList"></param>
    void SweepEnemy(Vector3 _start, Vector3 _end, HitData _hitData, ref List<Transform>  _hitList, List<ActorInfo> _actor_list)
    {
        int layerMask = GetEffectTargetLayerMask(_hitData.effectTargetType);

        // The sweep radius scales with the actor's x scale, so 0.5 at scale 2 sweeps with radius
        // 1.
        float radius = _hitData.SphereRadius * actorCache.ActorData.Actor.transform.localScale.x;
        float height;

        /*扫描场上的敌方角色*/
        for (int i = _actor_list.Count -1; i >= 0; --i)
        {
            // Dead actors are skipped unless a team skill is being cast.
            ActorInfo tempInfo = _actor_list[i];
            if (tempInfo == null)
                continue;
            if (tempInfo.IsDead() && !NewTeamSkillMgr.Instance.TeamSkillCasting)
                continue;
            Actor a = tempInfo.Actor;
            Transform t = a.transform;
            // Targets whose layer is not in the mask and part actors are skipped before the
            // capsule test.
            if ((tempInfo.Actor.ActorLayerMask & layerMask) == 0)
            {
                continue;
            }

            if (tempInfo.IsPartActor)
            {
                continue;//部分组件不会受击
            }

            float pRadius = a.GetRadius();
            float pHeight = a.GetHeight();

            if (!_hitList.Contains(t) && CollisionHelper.ScanCollide(_start, _end, radius, a.Position, pHeight, pRadius))
            {
                _hitList.Add(t);
            }
        }

        // Breakables are tested only when the mask includes their layer.
        if ((Layer.BreakableLayerMask & layerMask) == 0)
        {
            return;
        }

        List<BreakableAttackedDeal> breakables = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().breakableList;
        for (int i = breakables.Count -1; i >= 0; --i)
        {
            Transform t = breakables[i].transform;
            if (t.collider == null)
            {
                continue;
            }

            if (!(t.collider is BoxCollider))
            {
                CatDebugger.Log("可破坏物体挂载的不是BoxCollider！！！");
                continue;
            }

            BoxCollider box = t.collider as BoxCollider;
            // A box of size (2,3,4) is tested as a capsule with height 3 and radius 4, the larger
            // horizontal size.
            height = box.size.y;
            float depth = box.size.x > box.size.z ? box.size.x : box.size.z;
            float radius2 = depth;

            if (!_hitList.Contains(t) && CollisionHelper.ScanCollide(_start, _end, radius, t.position, height, radius2))
            {
                _hitList.Add(t);
            }
        }
    }

    /// <summary>
    /// Spawns the collider prefab as a child of the actor with its scale, layer, position and
    /// rotation, then starts its controller. It always returns false, so it never counts as a hit
    /// in OnSkillEvent.
    /// </summary>
    bool ProcessHitCollider(HitData _data)
    {
        GameObject go = Singleton<LocalAssetMgr>.Instance.Load_Effect(_data.hitColliderName);
        if (go == null)
            return false;

        go.transform.localScale = actorCache.transform.localScale;
        Layer.SetMaskLayer(go, actorCache.gameObject.layer, true);

        go.transform.SetParent(actorCache.transform);
        go.transform.position = actorCache.transform.position;
        go.transform.rotation = actorCache.transform.rotation;
        CollideController comp = go.AddMissingComponent<CollideController>();
        comp.shooter = actorCache;
        comp.Init(CurrentSkillId, _data);
        comp.enabled = true;
        go.SetActive(true);
        return false;
    }

    bool ProcessBullet(HitData _data)
    {
        // The emit id used is the value before the increment, so the first shot of a skill gets 0.
        bool result = BulletObjectManager.Shoot(actorCache.ActorData, hitEventInfo, _data, b_emitId, skillInstId, ParentEffect);
        ++b_emitId;
        return result;
    }

    /// <summary>
    /// Creates a trap at the actor's ground position and yaw; it always returns false.
    /// </summary>
    bool ProcessInTrap(HitData _data)
    {
        bool result = false;
        Vector3 pos = actorCache.Position;
        float Y = actorCache.transform.rotation.eulerAngles.y;

        Singleton<TrapFactory>.Instance.CreateTrap(actorCache.transform, pos.x, pos.z, Y, actorCache,hitEventInfo, _data);
        return result;
    }

    /// <summary>
    /// Hits every enemy-group actor whose state name equals StateName. Standalone play pushes a
    /// local attack with hitDir 0. In every mode a network record is queued, and OnSkillHit gets
    /// Tag minus one, so a Tag of "3" reports index 2.
    /// </summary>
    bool ProcessInSpecialState(HitData _data)
    {
        bool result = false;

        DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> all = dungeonStage.BattleMgr.GetOtherGroupActorList(actorCache.ActorData.GroupID);
        for (int i = 0; i < all.Count; i++)
        {
            ActorInfo tempInfo = all[i];
            if (string.Equals(tempInfo.Actor.ActorState.ToString(), _data.StateName))
            {
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    ActorAttackedDeal tempDeal = tempInfo.Actor.GetComponent<ActorAttackedDeal>();
                    if (tempDeal == null)
                        continue;

                    AttackInfo attackInfo = AttackInfo.Spawn();
                    attackInfo.casterActorInfo = actorCache != null ? actorCache.ActorData : null;
                    attackInfo.casterActor = actorCache;
                    if (tempDeal != null)
                    {
                        attackInfo.hitPos = tempDeal.hitPos.position;
                    }
                    attackInfo.hitDir = 0f;
                    attackInfo.hitData = _data;
                    if (CurrentSkillId != 0)
                    {
                        attackInfo.skillInfo = RefSkill.GetRefData(CurrentSkillId);
                    }
                    if (_data.SkillPhaseId != 0)
                    {
                        attackInfo.skillPhaseInfo = RefSkillPhase.GetRefData(_data.SkillPhaseId);
                    }
                    
                    attackInfo.hitEffectGenerater = actorCache.transform;
                    tempDeal.PushAttacked(attackInfo);
                }

                Vector3 _pos = tempInfo.Actor.Position;
                NetClient.FSSkillHitTarget hitInfo = new NetClient.FSSkillHitTarget();
                hitInfo._hero_inst_id = (ushort)tempInfo.Actor.InstId;
                hitInfo._x = _pos.x;
                hitInfo._z = _pos.z;
                hitTargets.Add(hitInfo);

                result = true;
            }
        }

        if (result && actorCache.OnSkillHit != null)
        {
            actorCache.OnSkillHit((uint)CurrentSkillId, (byte)(byte.Parse(_data.Tag) - 1), hitTargets);
        }
        hitTargets.Clear();

        return result;
    }

    /// <summary>
    /// Like ProcessHitCollider, but the wind wall is not parented to the actor, so it stays where
    /// it was spawned.
    /// </summary>
    bool ProcessWindWall(HitData _data)
    {
        bool result = false;

        GameObject go = Singleton<LocalAssetMgr>.Instance.Load_Effect(_data.hitColliderName);
        if (go == null)
            return false;

        go.transform.localScale = actorCache.transform.localScale;
        Layer.SetMaskLayer(go, actorCache.gameObject.layer, true);

        go.transform.position = actorCache.transform.position;
        go.transform.rotation = actorCache.transform.rotation;
        WindWallController comp = go.AddMissingComponent<WindWallController>();
        comp.Init(actorCache, _data.SkillPhaseId, _data);
        comp.enabled = true;
        go.SetActive(true);

        return result;
    }

    /// <summary>
    /// Converts the caster's position into the target's local space. A z below 0.001, such as −0.5,
    /// counts as behind.
    /// </summary>
    bool IsBack(Transform _trTarget)
    {
        Vector3 newLocalPos = _trTarget.InverseTransformPoint(transform.position.x, transform.position.y, transform.position.z);
        return newLocalPos.z < 0.001f;
    }
    #endregion

    /// <summary>
    /// Snapshots the current base-layer state and time, then plays each nonzero effect id in the
    /// parameter and keeps the results for BackPlay to stop.
    /// </summary>
    public void StartRecordingPlay(string _param)
    {
        string[] cfgs = _param.Split(new char[]{';'});
        isCyclemooe = true;
        starttime = anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
        curAnim = anim.GetCurrentAnimatorStateInfo(0).nameHash;
        for (int i = 0; i < cfgs.Length; i++)
        {
            int skillEffectId;
            if (int.TryParse(cfgs[i], out skillEffectId))
            {
                if (skillEffectId == 0)
                {
                    continue;
                }
                Transform _skillEffectTs = PlaySkillEffect(gameObject, int.Parse(cfgs[i]));
                if (_skillEffectTs != null)
                {
                    recordEffectList.Add(_skillEffectTs);
                }
            }
            else
            {
                CatDebugger.Log(string.Format("{0} 释放技能 {1} 开始播放循环动作时，第 {2} 个参数填写有误", actorCache.name, CurrentSkillId, i));
            }
        }
        IAnimationEventHandler eventHandle = actorCache.GetAnimationEventHandler();
        if (eventHandle != null)
        {
            eventHandle.StartRecordingPlay();
        }
    }

    /// <summary>
    /// The first field is a repeat count. Below it, each call replays the saved state from the
    /// saved time. With a count of 2, the first two calls replay, and the third stops the recorded
    /// effects, plays the remaining ids untracked and ends the loop.
    /// </summary>
    public void BackPlay(string _param)
    {
        string[] cfgs = _param.Split(new char[]{';'});

        int Num;
        if (int.TryParse(cfgs[0], out Num))
        {
            if (nowRecordNum >= Num)
            {
                isCyclemooe = false;
                nowRecordNum = 0;
                for (int j = 0; j < recordEffectList.Count; j++)
                {
                    Singleton<SFXPlay>.Instance.StopSfx(recordEffectList[j].gameObject);
                }
                recordEffectList.Clear();
                for (int i = 1; i < cfgs.Length; i++)
                {
                    int skillEffectId;
                    if (int.TryParse(cfgs[i], out skillEffectId))
                    {
                        if (skillEffectId == 0)
                        {
                            continue;
                        }
                        PlaySkillEffect(gameObject, int.Parse(cfgs[i]));
                    }
                    else
                    {
                        CatDebugger.Log(string.Format("{0} 释放技能 {1} 开始播放循环动作时，第 {2} 个参数填写有误", actorCache.name, CurrentSkillId, i));
                    }
                }

                IAnimationEventHandler eventHandle = actorCache.GetAnimationEventHandler();
                if (eventHandle != null)
                {
                    eventHandle.EndRecordingPlay();
                }

                return;
            }
            anim.Play(curAnim, 0, starttime);
            nowRecordNum++;
        }
        else
        {
            CatDebugger.Log(string.Format("{0} 释放技能 {1} 开始播放循环动作时，第 {2} 个参数填写有误", actorCache.name, CurrentSkillId, 0));
        }
    }

    /// <summary>
    /// Removes only timed warnings. Warnings recorded without a duration stay in warnEffectDic.
    /// </summary>
    public void Clear()
    {
        for (int i = warnEffectList.Count - 1; i >= 0; --i)
        {
            RemoveWarnEffect(warnEffectList[i]);
            warnEffectList.RemoveAt(i);
            warnEffectLastTime.RemoveAt(i);
        }
    }

    struct HitInfo
    {
        Transform tr;
        ActorAttackedDeal attackedDeal;
        AttackInfo attackInfo;
    }
}
