/*
 * Drives one projectile from setup to reuse: Initialize configures it, each Update moves it, tests
 * for hits and flags expiry, and LateUpdate spawns summons or traps before handing the object
 * back. Movement is a straight, homing or arced path chosen from HitData. Hits are applied locally
 * through AttackInfo in standalone play, or sent as FSBulletHitTarget lists through the caster's
 * OnBulletHit callback otherwise. __HitActorDict and __curBulletHitTargetInfoDic carry hit state
 * across the frames of one flight.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public class BulletCtrl : MonoBehaviour
{
    protected List<ActorInfo> m_AllActor = new List<ActorInfo>();
    protected Actor __caster;
    private Actor __shoot_target;
    protected int __Skill_Id;
    protected uint __skillInstId;
    protected HitData __Hit_Data;
    /// <summary>
    /// Time.time when Start ran; ProcessDisable measures the lifetime Duration from it.
    /// </summary>
    protected float __Start_Time;
    /// <summary>
    /// Time of the last area tick in ProcessHit's MultiHit branch; OnTriggerEnter also resets it in
    /// standalone play so the next tick waits a full AtkInterval.
    /// </summary>
    protected float __Inteval_Time;

    /// <summary>
    /// __Z_Axis_Speed is the forward speed from HitData.Speed; __Y_Axis_Speed is the vertical speed
    /// of the non-turret arc and also the per-frame height margin for the ground checks.
    /// </summary>
    private float __Z_Axis_Speed;
    private float __Y_Axis_Speed;
    private bool __Is_Need_Destory;
    private bool __Is_Started;
    private bool __Is_Initialized;
    /// <summary>
    /// Hits counted by CountHit and compared with maxHitCount to stop further hits and end the
    /// bullet.
    /// </summary>
    private int __Hit_Count;
    /// <summary>
    /// __Is_PlayGroundEffect limits the ground blast effect in ProcessUpdate to one per flight;
    /// __Is_Ground_Hited does the same for the ground explosion in ProcessHit.
    /// </summary>
    private bool __Is_PlayGroundEffect = false;
    private bool __Is_Ground_Hited = false;
    public Vector3 __ShootDirection;
    private float __real_duration;
    private bool __Is_Hit_Check = true;

    protected byte __emitId;

    /// <summary>
    /// The list is rebuilt for each network report; the dictionary keeps one FSBulletHitTarget per
    /// target id for the whole flight, so repeat hits raise its _hit_idx, and LateUpdate clears it
    /// when the bullet ends.
    /// </summary>
    protected List<NetClient.FSBulletHitTarget> __curHitTargetInfoList = new List<NetClient.FSBulletHitTarget>();
    protected Dictionary<ushort, NetClient.FSBulletHitTarget> __curBulletHitTargetInfoDic = new Dictionary<ushort, NetClient.FSBulletHitTarget>();

    protected HitEvent __hit_event;
    /// <summary>
    /// Actors hit through OnHit in standalone play, keyed by InstId; blocks repeat single hits and,
    /// for MultiHit, holds the actors still inside that get interval ticks until OnTriggerExit
    /// removes them.
    /// </summary>
    protected Dictionary<int, Actor> __HitActorDict = new Dictionary<int, Actor>();

    //弧线飞行计算
    private Vector3 __start_position;     //起始点
    private Vector3 __speed;              //加速度
    private Vector3 __gravity;            //重力
    private float __calu_move_time;       //预估飞行的时间
    private float __move_duration;        //飞行的时间
    private float __start_time;           //起始时间
    private Vector3 __move_position;      //移动位置
    protected bool IsIgnoreWindWall;

    /// <summary>
    /// Set in Initialize when the collider is a sphere; its radius then replaces
    /// HitData.SphereRadius in ProcessHit.
    /// </summary>
    private SphereCollider __sphereCollider;
    
    //计算圆弧飞行路径
    public virtual void Initialize(Actor _shooter, int _skill_id, HitData _hit_data,byte _emitId,uint _skillInstId, HitEvent _hitEvent)
    {
        // Cleared first so hits from an earlier use of this object do not block hits in this
        // flight.
        __HitActorDict.Clear();
        __caster = _shooter;
        __ShootDirection = this.transform.forward;
        if (__caster.TargetActor != null)
        {
            __shoot_target = __caster.TargetActor;
            // Only turret casters with a target get this precomputed arc; other curve throws use
            // the per-frame curve in ProcessUpdate.
            if (__caster is Turret)
            {
                __start_position = transform.position;
                __move_position = __start_position;
                __ShootDirection = this.transform.forward;
                float dis = Vector3.Distance(__shoot_target.Position, transform.position);
                // Flight time T is distance over speed; the aim point lies that distance along the
                // bullet's forward, not at the target itself, and is dropped to y = 0.
                __calu_move_time = dis / (_hit_data.Speed);
                Vector3 targetPos = __start_position + __ShootDirection * dis;
                targetPos.y = 0;//修改高度对着目标
                // Initial velocity is chosen so that, with the -10 vertical acceleration applied
                // in ProcessUpdate, the bullet reaches the aim point after T: y(t) = vy*t - 5t²,
                // so vy = dy/T + 5T. Example: distance 20, speed 10 gives T = 2; starting at y 3,
                // vy = -1.5 + 10 = 8.5 and y(2) = 17 - 20 = -3, landing at 0.
                __speed = new Vector3((targetPos.x - __start_position.x) / __calu_move_time, (targetPos.y - __start_position.y) / __calu_move_time - (-5f) * __calu_move_time, (targetPos.z - __start_position.z) / __calu_move_time);
                __gravity = Vector3.zero;
                __start_time = Time.time;
            }
        }
        __Skill_Id = _skill_id;
        __Hit_Data = _hit_data;
        __Is_Initialized = true;
        __skillInstId = _skillInstId;
        __emitId = _emitId;
        __Hit_Count = 0;
        __Is_Ground_Hited = false;
        __Is_Need_Destory = false;
        __Is_PlayGroundEffect = false;
        __hit_event = _hitEvent;
        // Scales the bullet's effects by the caster's ActorScale; ProcessHit scales its hit radius
        // by the same value.
        Singleton<SFXPlay>.Instance.ScaleEffect(gameObject, __caster.ActorData.Refdata.ActorScale, 1);
        IsIgnoreWindWall = _hitEvent.IsIgnoreWindWall;
        if (this.collider != null)
        {
            __sphereCollider = this.collider as SphereCollider;
        }
    }
    //----------判断是否可以被风墙阻挡
    public bool GetIsIgnoreWindWall()
    {
        return IsIgnoreWindWall;
    }
    public Actor GetShooter()
    {
        return __caster;
    }
    protected virtual void Start()
    {
        __Z_Axis_Speed = __Hit_Data.Speed;
        // Lifetime T of the straight flight, Distance / Speed.
        __real_duration = __Hit_Data.Distance / __Z_Axis_Speed;
        //计算将生存周期分成20分，上升10份，下降10份
        __Y_Axis_Speed = 5 * __real_duration;
        __Start_Time = Time.time;

        if (collider != null)
        {
            // Bullets that explode on the ground get a solid collider instead of a trigger; their
            // hits come from ProcessHit, and OnTriggerEnter ignores them.
            collider.isTrigger = !__Hit_Data.hitWhenCollideGround;
        }
        __Is_Started = true;
    }

    private void OnEnable()
    {
        // Enabling before Initialize, or without a caster, only logs an error; Update also checks
        // __Is_Initialized, so the bullet stays idle.
        if (!__Is_Initialized)
        {
            CatDebugger.LogError("子弹没有执行初始化Initialize方法");
            return;
        }
        if (__caster == null)
        {
            CatDebugger.LogError("子弹没有发射者");
            return;
        }
        // Unity runs Start only once per component, so after OnDisable cleared __Is_Started this
        // reruns it to reset timing and speeds for the new flight.
        if (!__Is_Started)
        {
            Start();
        }

    }
    protected virtual void OnDisable()
    {
        // Clears flight state so the object does nothing until Initialize runs again; enabled =
        // false stops Update and LateUpdate until it is re-enabled.
        __Hit_Data = null;
        __Is_Started = false;
        __caster = null;
        __Is_Initialized = false;
        enabled = false;
    }
    private void Update()
    {
        if (!__Is_Initialized)
        {
            return;
        }

        // Moving first lets the hit test use this frame's position; expiry is only flagged here,
        // and the actual teardown waits for LateUpdate.
        ProcessUpdate();

        ProcessHit();

        ProcessDisable();
    }

    protected virtual void ProcessUpdate()
    {

        Quaternion rotation = Quaternion.identity;
        if (__Hit_Data.IsCurveThrow)
        {
            if (__caster is Turret)
            {
                // Turret arc: the Initialize velocity plus a gravity term whose vertical part
                // grows as -10 times elapsed time, which per frame approximates y = vy*t - 5t².
                __move_duration = Time.time - __start_time;
                __gravity.y = -10f * __move_duration;
                __move_position += __speed * Time.deltaTime;
                __move_position += __gravity * Time.deltaTime;
                transform.LookAt(__move_position);
                transform.position = __move_position;
            }
            else
            {
                // Other curve throws step by the shot direction, scaled by forward speed
                // horizontally and by __Y_Axis_Speed vertically, then lose 10 per second of
                // vertical speed.
                Vector3 targetMoveDirection = transform.position + new Vector3(__ShootDirection.x * __Z_Axis_Speed * Time.deltaTime, __ShootDirection.y * __Y_Axis_Speed * Time.deltaTime, __ShootDirection.z * __Z_Axis_Speed * Time.deltaTime);
                __Y_Axis_Speed -= (10 * Time.deltaTime);

                // Looking at the next point before moving keeps the bullet's nose along its path.
                transform.LookAt(targetMoveDirection);

                transform.position = targetMoveDirection;
            }
        }
        else
        {
            // Homing runs only while the target is alive: each frame the bullet turns fully toward
            // the target's mid-height, then advances along its new forward.
            if (__Hit_Data.FollowActor && __shoot_target != null && __shoot_target.ActorData != null && !__shoot_target.ActorData.IsDead())
            {
                rotation *= Quaternion.FromToRotation(transform.forward, __shoot_target.Position + new Vector3(0, __shoot_target.GetHeight() * 0.5f, 0) - transform.position);
                transform.rotation = rotation * transform.rotation;
            }
            transform.position += this.transform.forward * __Z_Axis_Speed * Time.deltaTime;
        }


        if (__Hit_Data.collideWithGround)
        {
            float mainHeroGroundHeight = Singleton<PlayerMgr>.Instance.GetMainHero().GroundHeight;
            Vector3 effectPos;
            Vector3 seffctPos = transform.position;
            // The blast effect plays once, when the height above the main hero's ground level
            // falls below this frame's vertical step, __Y_Axis_Speed * deltaTime.
            if (seffctPos.y - mainHeroGroundHeight < __Y_Axis_Speed * Time.deltaTime && !string.IsNullOrEmpty(__Hit_Data.blastEffectName) && !__Is_PlayGroundEffect)
            {
                Vector3 tempPos = transform.position;
                effectPos = new Vector3(tempPos.x, mainHeroGroundHeight, transform.position.z);
                Singleton<SFXPlay>.Instance.PlayInPos(effectPos, __Hit_Data.blastEffectName, 1f);
                if (!string.IsNullOrEmpty(__Hit_Data.EffectShakeName))
                {
                    // Camera shake only for boss casters or the main hero's own bullets.
                    if (__caster.ActorType == EActorType.Boss || __caster.Equals(Singleton<PlayerMgr>.Instance.GetMainHero()))
                    {
                        SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(__Hit_Data.EffectShakeName);
                    }
                }
                __Is_PlayGroundEffect = true;
            }
        }
    }
    protected virtual void ProcessHit()
    {
        // maxHitCount 0 means no limit, as in CountHit.
        if (__Hit_Data.maxHitCount != 0 && __Hit_Count >= __Hit_Data.maxHitCount)
        {
            return;
        }
        // The radius comes from the sphere collider if there is one, else from HitData, and is
        // scaled by the caster's ActorScale. Example: radius 0.5 with scale 2 gives a 1-unit
        // overlap sphere.
        float sphereRadius = __Hit_Data.SphereRadius;
        if (__sphereCollider != null)
        {
            sphereRadius = __sphereCollider.radius;
        }

        Collider[] colliders = Physics.OverlapSphere(transform.position, sphereRadius * __caster.ActorData.Refdata.ActorScale);
        // Ground-exploding bullets hit only once, on reaching the ground margin used in
        // ProcessUpdate, and return every frame so the contact branches below never run for them.
        if (__Hit_Data.hitWhenCollideGround)
        {
            float mainHeroGroundHeight = Singleton<PlayerMgr>.Instance.GetMainHero().GroundHeight;
            if (!__Is_Ground_Hited && gameObject.transform.position.y - mainHeroGroundHeight < __Y_Axis_Speed * Time.deltaTime)
            {
                __Is_Ground_Hited = true;
                colliders = Physics.OverlapSphere(transform.position, sphereRadius * __caster.ActorData.Refdata.ActorScale);

                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    // Standalone: every actor in the sphere other than the caster that is alive
                    // (or any, during a team skill) and passes CheckCanEffectTarget gets a counted
                    // hit.
                    for (int i = colliders.Length - 1; i >= 0; i--)
                    {
                        var actor = colliders[i].GetComponent<Actor>();
                        bool bValidTarget = false;
                        if (__caster != null && actor != null && __caster.InstId != actor.InstId)
                        {
                            if (__caster.ActorData != null && actor.ActorData != null)
                            {
                                if (NewTeamSkillMgr.Instance.TeamSkillCasting || !actor.ActorData.IsDead())
                                {
                                    bValidTarget = __caster.ActorData.CheckCanEffectTarget(actor.ActorData, __Hit_Data.effectTargetType);
                                }
                            }
                        }
                        if (bValidTarget)
                        {
                            CountHit();
                            OnHit(colliders[i], actor);
                        }
                    }
                }
                else
                {
                    // Other modes report every actor in the sphere in one message, with no target
                    // filtering here; ids already seen this flight reuse their entry with _hit_idx
                    // raised, so an actor hit twice is sent with 0 and then 1.
                    __curHitTargetInfoList.Clear();
                    for (int i = 0; i < colliders.Length; i++)
                    {
                        var actor = colliders[i].GetComponent<Actor>();
                        if (actor == null)
                        {
                            continue;
                        }
                        ushort actorInstId = (ushort)actor.InstId;//已创建的ID，就不要创建了
                        Vector3 newPosition = actor.Position;
                        NetClient.FSBulletHitTarget hitTarget = null;
                        if (__curBulletHitTargetInfoDic.TryGetValue(actorInstId, out hitTarget))
                        {
                            hitTarget._hit_idx++;
                        }
                        else
                        {
                            hitTarget = new NetClient.FSBulletHitTarget();
                            hitTarget._hero_inst_id = (ushort)actor.InstId;
                            hitTarget._hit_idx = 0;
                            hitTarget._x = newPosition.x;
                            hitTarget._z = newPosition.z;

                            __curBulletHitTargetInfoDic.Add(actorInstId, hitTarget);
                        }
                        __curHitTargetInfoList.Add(hitTarget);
                    }
                    //将命中上传
                    if (__caster.OnBulletHit != null)
                    {
                        // The index sent is the numeric Tag minus one, so a Tag of "1" is sent as
                        // 0.
                        __caster.OnBulletHit.Invoke((uint)__Skill_Id, __skillInstId, (byte)(byte.Parse(__Hit_Data.Tag) - 1),
                                                    __emitId, this.transform.position.x, this.transform.position.z, __curHitTargetInfoList);
                    }
                }
            }
            return;
        }
        //---------------------- 碰到触发 ----------------------
        if (__Hit_Data.MultiHit)
        {
            //---------------------- 范围触发 ----------------------
            if (Time.time - __Inteval_Time > __Hit_Data.AtkInterval)
            {
                // One timer covers all actors, so each tick hits everyone eligible in the sphere
                // together.
                __Inteval_Time = Time.time;
                for (int i = colliders.Length - 1; i >= 0; i--)
                {
                    var actor = colliders[i].GetComponent<Actor>();
                    if (actor == null)
                    {
                        continue;
                    }
                    if (actor.ActorData == null || actor.ActorData.IsDead() || NewTeamSkillMgr.Instance.TeamSkillCasting)
                    {
                        continue;
                    }
                    // Only actors recorded by OnHit and not yet removed by OnTriggerExit get
                    // ticks; the first contact comes through OnTriggerEnter.
                    if (!__HitActorDict.ContainsKey(actor.InstId))
                    {
                        continue;
                    }
                    CountHit();
                    OnHit(colliders[i], actor);
                }
            }
        }
        else
        {
            //----------------------碰到一个--------------------------
            for (int i = colliders.Length - 1; i >= 0; i--)
            {

                // Scans from the end of the array and stops after the first actor that is alive
                // (or any, during a team skill), not yet hit and affectable, so this branch hits
                // at most one actor per frame.
                var actor = colliders[i].GetComponent<Actor>();

                if (actor == null)
                {
                    continue;
                }
                if (actor.ActorData.IsDead() && !NewTeamSkillMgr.Instance.TeamSkillCasting)
                {
                    continue;
                }
                if (__HitActorDict.ContainsKey(actor.InstId))
                {
                    continue;
                }
                if (!__caster.ActorData.CheckCanEffectTarget(actor.ActorData, __Hit_Data.effectTargetType))
                {
                    continue;
                }
                CountHit();
                OnHit(colliders[i], actor);
                break;
            }
        }
    }
    protected virtual void ProcessDisable()
    {
        // Lifetime ends Duration seconds after Start whatever the hits; CountHit can end it
        // sooner.
        if (Time.time - __Start_Time > __Hit_Data.Duration)
        {
            __Is_Need_Destory = true;
        }
    }
    protected virtual void LateUpdate()
    {
        if (__Is_Need_Destory)
        {

            // Clears the per-flight network entries so the next use starts again at _hit_idx 0.
            __curBulletHitTargetInfoDic.Clear();
            //召唤星星
            if (__Hit_Data.isSummon)
            {
                // Summons are created only in online play.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    for (int i = 0; i < __Hit_Data.SummonPoses.Count; i++)
                    {
                        // Summon positions are local offsets turned into world space by the
                        // bullet's transform.
                        Vector3 transPos = gameObject.transform.TransformPoint(__Hit_Data.SummonPoses[i]);
                        //不在多边形区域内,坐标设置为前一个点
                        if (PF.MovingObject.GetPointInPolygonIndex(transPos) == -1)
                        {
                            float length = Vector3.Distance(transform.position,__caster.Position);
                            float dis = length /10.0f;
                            for(int j = 0; j < 10; j++)
                            { 
                                transPos = new Vector3(transPos.x, transPos.y, transPos.z - j*dis);
                                if(PF.MovingObject.GetPointInPolygonIndex(transPos)!=-1)
                                {
                                    break;
                                }

                            }
                        }

                        ActorSummonInfo starActor = __caster.ActorData.SummonMgr.CreateSummonInfo(__Hit_Data.SummonId, transPos, __Hit_Data.SummonCoefficient);
                        starActor.duration = __Hit_Data.SummonLifeTime / 1000;
                        __caster.ActorData.SummonMgr.AddSummonInfo(starActor);
                    }
                }
            }
            if (!string.IsNullOrEmpty(__Hit_Data.triggerTrapIds))
            {
                Vector3 pos = this.transform.position;
                float rot = this.transform.rotation.eulerAngles.y;
                // Online, the caster's callback gets the trap position and calls back later;
                // caster, event, trap ids and emit id are copied into locals first, so the
                // callback still has them after OnDisable clears __caster and __Hit_Data.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    if (__caster != null && __caster.OnCreateBulletGroundTrap != null)
                    {
                        Actor trapCaster = __caster;
                        HitEvent trapHitEvent = __hit_event;
                        string trapIds = __Hit_Data.triggerTrapIds;
                        byte trapEmitId = __emitId;
                        __caster.OnCreateBulletGroundTrap(__skillInstId, __emitId, pos.x, pos.z, rot, (_x, _z, _rot) =>
                        {
                            Singleton<TrapFactory>.Instance.CreateTraps(this.transform, _x, _z, _rot, trapCaster, trapHitEvent, trapIds, null, true, trapEmitId);
                        });
                    }
                }
                else
                {
                    Singleton<TrapFactory>.Instance.CreateTraps(this.transform, pos.x, pos.z, rot, __caster, __hit_event, __Hit_Data.triggerTrapIds, null, true, __emitId);
                }
            }

            Singleton<LocalAssetMgr>.Instance.RecycleEffect(gameObject);
        }
    }
    protected void CountHit()
    {
        __Hit_Count++;
        // maxHitCount 0 means no limit; reaching the limit flags destruction, and ProcessHit also
        // stops testing. Example: maxHitCount 3 ends the bullet on the third counted hit.
        if (__Is_Hit_Check && __Hit_Data.maxHitCount != 0 && __Hit_Count >= __Hit_Data.maxHitCount)
        {
            __Is_Need_Destory = true;
        }
    }
    protected virtual void OnHit(Collider _target_collider, Actor _target)
    {
        //一个子弹多段伤害同一个实体反应为一次伤害
        if (!__Hit_Data.MultiHit)
        {
            if (_target != null && __HitActorDict.ContainsKey(_target.InstId))
            {
                return;
            }
        }
        // Offline path: builds an AttackInfo and pushes it to the target's
        // UnderAttackDealwithBase; targets without one are skipped and not recorded.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            var _hit_dealter = _target.GetComponent<UnderAttackDealwithBase>();
            if (_hit_dealter == null)
            {
                return;
            }

            var _attack_info = AttackInfo.Spawn();
            _attack_info.casterActorInfo = __caster.ActorData;
            _attack_info.casterActor = __caster;
            _attack_info.hitData = __Hit_Data;

            var _temp_pos = _target_collider.ClosestPointOnBounds(transform.position);
            // The hit position is the collider's closest point for breakables, or the actor's own
            // hit point transform for actors; other handlers leave hitPos unset here.
            if (_hit_dealter is BreakableAttackedDeal)
            {
                _attack_info.hitPos = _temp_pos;
            }
            else if (_hit_dealter is ActorAttackedDeal)
            {
                _attack_info.hitPos = (_hit_dealter as ActorAttackedDeal).hitPos.position;
            }
            _attack_info.hitDir = 0f;

            if (__Skill_Id != 0)
            {
                _attack_info.skillInfo = RefSkill.GetRefData(__Skill_Id);
            }
            if (__Hit_Data.SkillPhaseId != 0)
            {
                _attack_info.skillPhaseInfo = RefSkillPhase.GetRefData(__Hit_Data.SkillPhaseId);
            }
            _attack_info.hitEffectGenerater = this.transform;

            if (_target != null && _attack_info.skillPhaseInfo != null && !_target.ActorData.IsDead())
            {
                // Rage gain scales AddAnger by AngerBounus in ten-thousandths: AddAnger 100 with
                // AngerBounus 2500 gives 100 * 1.25 = 125.
                __caster.ActorData.AddRage((int)(_attack_info.skillPhaseInfo.AddAnger * (1 + __caster.ActorData.Properties.AngerBounus / 10000.0f)));
            }

            // Recording the target here blocks repeat single hits and lets MultiHit interval ticks
            // reach it in ProcessHit.
            if (_target != null && !__HitActorDict.ContainsKey(_target.InstId))
            {
                __HitActorDict.Add(_target.InstId, _target);
            }
            _hit_dealter.PushAttacked(_attack_info);

        }
        else
        {
            // Online path: reports only this target, reusing its per-flight entry so repeat hits
            // raise _hit_idx.
            if (__caster.OnBulletHit != null)
            {
                __curHitTargetInfoList.Clear();
                ushort actorInstId = (ushort)_target.InstId;//已创建的ID，就不要创建了
                Vector3 newPosition = _target.Position;
                NetClient.FSBulletHitTarget hitTarget = null;
                if (__curBulletHitTargetInfoDic.TryGetValue(actorInstId, out hitTarget))
                {
                    hitTarget._hit_idx++;
                }
                else
                {
                    hitTarget = new NetClient.FSBulletHitTarget();
                    hitTarget._hero_inst_id = (ushort)_target.InstId;
                    hitTarget._hit_idx = 0;
                    hitTarget._x = newPosition.x;
                    hitTarget._z = newPosition.z;

                    __curBulletHitTargetInfoDic.Add(actorInstId, hitTarget);
                }
                __curHitTargetInfoList.Add(hitTarget);

                //将命中上传
                __caster.OnBulletHit.Invoke((uint)__Skill_Id, __skillInstId, (byte)(byte.Parse(__Hit_Data.Tag) - 1),
                                            __emitId, this.transform.position.x, this.transform.position.z, __curHitTargetInfoList);
            }
        }
    }
    protected virtual void OnTriggerExit(Collider _collider)
    {
        Actor _actor = _collider.GetComponent<Actor>();
        // For MultiHit bullets, leaving the trigger removes a living actor from __HitActorDict, so
        // interval ticks in ProcessHit stop for it; dead actors stay in.
        if (_actor != null && !_actor.ActorData.IsDead() && __Hit_Data != null && __Hit_Data.MultiHit)
        {
            if (__HitActorDict.ContainsKey(_actor.InstId))
            {
                __HitActorDict.Remove(_actor.InstId);
            }
        }
    }
    protected virtual void OnTriggerEnter(Collider _collider)
    {
        // Ground-exploding bullets ignore contacts; ProcessHit handles their single explosion.
        if (__Hit_Data != null && __Hit_Data.hitWhenCollideGround)
        {
            return;
        }
        Actor _actor = _collider.GetComponent<Actor>();
        bool bValidTarget = false;
        if (__caster != null && _actor != null && __caster.InstId != _actor.InstId)
        {
            if (__caster.ActorData != null && _actor.ActorData != null)
            {
                if (!_actor.ActorData.IsDead())
                {
                    bValidTarget = __caster.ActorData.CheckCanEffectTarget(_actor.ActorData, __Hit_Data.effectTargetType);
                }
            }
        }
        if (bValidTarget)
        {
            // The hit is counted before it is applied, so reaching maxHitCount flags destruction
            // in the same frame.
            CountHit();
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
            {
                // Restarting the interval timer holds back the first area tick for a full
                // AtkInterval after first contact.
                __Inteval_Time = Time.time;
                OnHit(_collider, _actor);
            }
            else
            {
                // Non-standalone play reports the contact through OnBulletHit instead of applying
                // damage here.
                if (__caster.OnBulletHit != null)
                {
                    __curHitTargetInfoList.Clear();
                    ushort actorInstId = (ushort)_actor.InstId;//已创建的ID，就不要创建了
                    Vector3 newPosition = _actor.Position;
                    NetClient.FSBulletHitTarget hitTarget = null;
                    if (__curBulletHitTargetInfoDic.TryGetValue(actorInstId, out hitTarget))
                    {
                        hitTarget._hit_idx++;
                    }
                    else
                    {
                        hitTarget = new NetClient.FSBulletHitTarget();
                        hitTarget._hero_inst_id = (ushort)_actor.InstId;
                        hitTarget._hit_idx = 0;
                        hitTarget._x = newPosition.x;
                        hitTarget._z = newPosition.z;

                        __curBulletHitTargetInfoDic.Add(actorInstId, hitTarget);
                    }
                    __curHitTargetInfoList.Add(hitTarget);
                    
                    //将命中上传
                    __caster.OnBulletHit.Invoke((uint)__Skill_Id, __skillInstId, ((byte)(byte.Parse(__Hit_Data.Tag) - 1)),
                                                __emitId, this.transform.position.x, this.transform.position.z, __curHitTargetInfoList);
                }
            }
        }
    }
}
