/*
 * Base for bullet kinds: it holds the state a flight needs and runs its per-frame cycle.
 * Initialize takes the caster, skill and HitData, works out which layers the bullet may hit, loads
 * its effect hidden, and resets per-flight records. Update shows the effect, calls the subclass's
 * ProcessMove then ProcessHit, and enforces the hit limit and flight duration. On destruction it
 * runs ProcessDestory, hands the object back to BulletObjectManager, spawns any configured traps
 * and recycles the effect. Subclasses deal damage through HitTargetClient, which pushes an
 * AttackInfo locally, or HitTargetNet, which reports the hit through the caster's OnBulletHit
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public class BulletObject
{    
    public AmmoType type;

    /// <summary>
    /// Effect object loaded from AmmoName; it is null when effects are stopped or the load fails,
    /// so it is null-checked before use.
    /// </summary>
    protected Transform __bullet_tf;
    /// <summary>
    /// When true, Update skips the blast effect at the end of the flight.
    /// </summary>
    protected bool m_HasPlayBlastEffect = false;

    protected Actor __caster;
    protected Actor __target;
    protected int __skill_id;
    protected HitEvent __hit_event;
    protected HitData __hit_data;

    float __start_time;
    /// <summary>
    /// Written with Time.time after hits in HitTargetNet and after each scan in BulletNormal.
    /// </summary>
    protected float __interval_time;
    protected float __move_duration;

    protected Vector3 __move_direction;
    protected Quaternion __quaternion;

    protected Vector3 __move_position;
    protected float __z_axis_speed;

    protected bool __is_need_destory;
    
    /// <summary>
    /// Hits dealt so far; compared with HitData.maxHitCount, where 0 means no limit.
    /// </summary>
    int __hit_count;

    BulletObjectManager __mgr;
    /// <summary>
    /// 能否忽略风墙
    /// </summary>
    protected bool __is_ignoreWindWall;

    /// <summary>
    /// 攻击层掩码（包含可破坏瓶子与石头）
    /// </summary>
    protected int __attack_layermask;

    protected byte __emitId;

    protected uint __skill_inst_id;

    protected int __object_layer;

    protected Transform m_BindTransform;

    float __last_hit_time;
    protected Vector3 __start_position;

    protected List<ActorInfo> avf = new List<ActorInfo>();
    protected List<int> __hited_actor_list = new List<int>();
    /// <summary>
    /// Maps an instance id to the Time.time of that target's last accepted hit, to enforce
    /// AtkInterval when MultiHit is set; a new entry starts at 0.
    /// </summary>
    protected Dictionary<int, float> __id_to_last_hit_time = new Dictionary<int, float>();

    /// <summary>
    /// List passed to OnBulletHit, rebuilt with a single entry for each network hit.
    /// </summary>
    protected List<FSBulletHitTarget> __curHitTargetInfoList = new List<FSBulletHitTarget>();
    /// <summary>
    /// Per-target entries kept for the whole flight, keyed by the instance id cut to 16 bits.
    /// </summary>
    protected Dictionary<ushort, FSBulletHitTarget> __curBulletHitTargetInfoDic = new Dictionary<ushort, FSBulletHitTarget>();

    /// <summary>
    /// Factor applied to flight time before the curve is read; set in Initialize.
    /// </summary>
    protected float __time_scale = 1;
    public BulletObject()
    {

    }

    public Transform TfBullet
    {
        get
        {
            return __bullet_tf;
        }
    }

    public virtual void Initialize(Actor _caster,
            int _skill_id,
            HitEvent _hit_event,
            HitData _hit_data,
            byte _emitId,
            uint _skill_inst_id,
            Vector3 _pos,
            Vector3 _dir,
            Transform _bind_transform,
            Quaternion _rot)
    {
        __caster = _caster;
        __skill_id = _skill_id;
        __hit_event = _hit_event;
        __hit_data = _hit_data;
        __hit_count = 0;
        __emitId = _emitId;
        __skill_inst_id = _skill_inst_id;
        __mgr = Singleton<BulletObjectManager>.Instance;
        m_BindTransform = _bind_transform;
        __object_layer = __caster.ActorLayer;
        // Target type All lets the bullet hit both players and mobs; otherwise it hits the layer
        // opposite the caster's. Breakables and the ignore-collision layer are added in every
        // case.
        if (_hit_data.effectTargetType == HitEffectTargetType.All)
        {
            __attack_layermask = Layer.MobLayerMask | Layer.PlayerLayerMask;
        }
        else
        {
            __attack_layermask = __caster.ActorLayer != Layer.PlayerLayer ? Layer.PlayerLayerMask : Layer.MobLayerMask;
        }
        __attack_layermask |= Layer.BreakableLayerMask;
        __attack_layermask |= Layer.IngoreCollisionLayerMask;

        if (__caster.TargetActor != null)
        {
            __target = __caster.TargetActor;
        }

        if (!DebugScene.StopEffect && !string.IsNullOrEmpty(_hit_data.AmmoName))
        {
            GameObject ammoEffect = Singleton<LocalAssetMgr>.Instance.Load_Effect(_hit_data.AmmoName);
            if (ammoEffect != null)
            {
                Singleton<SFXPlay>.Instance.ScaleEffect(ammoEffect, __caster.ActorData.Refdata.ActorScale, 1);
                __bullet_tf = ammoEffect.transform;
                // Kept hidden here; Update activates it on the first frame, after position and
                // rotation have been set.
                __bullet_tf.gameObject.SetActive(false);
            }
        }

        if (__bullet_tf != null)
        {
            __bullet_tf.position = _pos;
            __bullet_tf.rotation = _rot;
        }

        __start_position = __move_position = _pos;
        __move_direction = _dir;
        __quaternion = _rot;
        __z_axis_speed = __hit_data.Speed;
        __is_ignoreWindWall = _hit_event.IsIgnoreWindWall;
        __is_need_destory = false;
        // Stretches curve time so the last key lands at Duration. For example, a last key at 3 s
        // with a Duration of 1.5 s gives 2; a curve with one key or none uses plain time.
        if (__hit_data.animationCure.length > 1)
            //以动画垂线长度为基础，计算x轴压缩比率
            __time_scale = __hit_data.animationCure[ __hit_data.animationCure.length - 1].time/__hit_data.Duration; // 依赖于动画时间长度
        else
            __time_scale = 1; // t 完全依赖于 实例化时间，


        __move_duration = 0;
        __start_time = Time.time;

        // Clearing these keeps a re-initialized instance from carrying hit records from an earlier
        // flight.
        __hited_actor_list.Clear();
        __id_to_last_hit_time.Clear();

        __curHitTargetInfoList.Clear();
        __curBulletHitTargetInfoDic.Clear();
        m_HasPlayBlastEffect = false;
    }

    public void Update(float _delta)
    {
        if (__bullet_tf != null && !__bullet_tf.gameObject.activeSelf)
        {
            __bullet_tf.gameObject.SetActive(true);
        }

        ProcessMove(_delta);
        // A limit of 0 means unlimited. The check allows an equal count, although HitTargetClient
        // already marks the bullet for destruction when the limit is reached.
        if (__hit_data.maxHitCount == 0 || __hit_count <= __hit_data.maxHitCount)
        {
            // While a team skill is casting, normal collision is skipped and the team skill's
            // target is hit directly each frame, still subject to the MultiHit interval in
            // HitTargetClient.
            if (NewTeamSkillMgr.Instance.TeamSkillCasting)
            {
                if (NewTeamSkillMgr.Instance.TargetActor != null)
                    HitTargetClient(NewTeamSkillMgr.Instance.TargetActor.AttackedDeal);
            }
            else
                ProcessHit(_delta);
        }
        else
        {
            __is_need_destory = true;
        }
        __move_duration = Time.time - __start_time;

        //到达最大飞行时长销毁
        if (!__hit_data.hitWhenCollideGround && __move_duration > __hit_data.Duration)
        {
            __is_need_destory = true;
            if (!string.IsNullOrEmpty(__hit_data.blastEffectName) && !m_HasPlayBlastEffect)
            {
                // The direction is flattened so the blast effect turns only around the vertical
                // axis, facing against the travel direction; with collideWithGround it is placed
                // at the caster's height.
                Vector3 reverseDir = __move_direction;
                reverseDir.y = 0;

                Vector3 blastPos = __move_position;
                if (__hit_data.collideWithGround)
                {
                    blastPos.y = __caster.Position.y;
                }

                Singleton<SFXPlay>.Instance.PlayInPos(blastPos, Quaternion.LookRotation(-reverseDir), __hit_data.blastEffectName, 1);
                m_HasPlayBlastEffect = true;
            }
        }

        if (__is_need_destory)
        {
            ProcessDestory();
            // The object goes back to the manager before traps are made; the values used below are
            // still read from this instance's fields.
            __mgr.Recyle(this);

            if (!string.IsNullOrEmpty(__hit_data.triggerTrapIds))
            {
                //创建投掷陷阱
                Vector3 pos = __bullet_tf != null ? __bullet_tf.transform.position : __move_position;
                // Trap placement prefers the effect's position and yaw, and falls back to the
                // logical position and the spawn rotation when there is no effect.
                float ang = __bullet_tf != null ? __bullet_tf.transform.rotation.eulerAngles.y : __quaternion.eulerAngles.y;
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                {
                    if (__caster != null && __caster.OnCreateBulletGroundTrap != null)
                    {
                        // Copied into locals because the callback may run later, while __bullet_tf
                        // is cleared at the end of this block and the fields can be overwritten by
                        // a later Initialize.
                        Transform bulletTf = __bullet_tf;
                        Actor caster = __caster;
                        HitEvent hitEvent = __hit_event;
                        string trapIds = __hit_data.triggerTrapIds;
                        Actor target = __target;
                        byte emitId = __emitId;
                        __caster.OnCreateBulletGroundTrap((uint)__skill_inst_id, __emitId, pos.x, pos.z, ang, (x, z, rot) =>
                        {
                            Singleton<TrapFactory>.Instance.CreateTraps(bulletTf,
                            x,
                            z,
                            rot,
                            caster,
                            hitEvent,
                            trapIds,
                            target,
                            true,
                            emitId);
                        });
                    }
                }
                else
                {
                    Singleton<TrapFactory>.Instance.CreateTraps(__bullet_tf,
                    pos.x,
                    pos.z,
                    ang,
                    __caster as Actor,
                    __hit_event,
                    __hit_data.triggerTrapIds,
                    __target,
                    true,
                    __emitId);
                }
            }

            if (__bullet_tf != null)
            {
                Singleton<LocalAssetMgr>.Instance.RecycleEffect(__bullet_tf.gameObject);
                __bullet_tf = null;
            }
        }
    }

    protected virtual void ProcessMove(float _delta)
    {

    }

    protected virtual void ProcessHit(float _delta)
    {

    }

    protected virtual void ProcessDestory()
    {
        
    }

    protected void HitTargetClient(UnderAttackDealwithBase _attack_deal)
    {
        if(_attack_deal == null)
        {
            return;
        }
        //能打多个，那么攻击间隔时间内不能多次击中
        if (__hit_data.MultiHit && _attack_deal is ActorAttackedDeal)
        {
            // A target seen for the first time records time 0, so its first hit passes once
            // Time.time exceeds AtkInterval. For example, with AtkInterval 0.5 and a last hit at
            // 3.0, a hit at 3.3 is rejected and one at 3.6 is accepted.
            if (!__id_to_last_hit_time.ContainsKey(_attack_deal.actorCache.InstId))
            {
                __id_to_last_hit_time.Add(_attack_deal.actorCache.InstId,0);
            }

            if (Time.time - __id_to_last_hit_time[_attack_deal.actorCache.InstId] > __hit_data.AtkInterval)
            {
                __id_to_last_hit_time[_attack_deal.actorCache.InstId] = Time.time;
            }
            else
            {
                return;
            }
        }

        AttackInfo attackInfo = AttackInfo.Spawn();
        attackInfo.casterActorInfo = this.__caster.ActorData;
        attackInfo.casterActor = this.__caster;
        attackInfo.hitData = this.__hit_data;

        if (_attack_deal is BreakableAttackedDeal)
        {
            attackInfo.hitPos = _attack_deal.transform.position;
        }
        else if (_attack_deal is ActorAttackedDeal)
        {
            Actor hitActor = _attack_deal.GetComponent<Actor>();
            // Actors under SpecailSkill control can move the hit point. When the bullet travels
            // against the actor's facing (negative dot product), it lands on the special hit
            // transform, at its collider's nearest point to the spawn position when it has a
            // collider. Otherwise the actor's own hitPos is used.
            if (hitActor.UnderControlMgr.HasUnderControl(UnderControl.SpecailSkill))
            {
               
                float facingDot=Vector3.Dot(__move_direction, hitActor.Direction);
                if(facingDot<0)
                {
                    //击中前方部位，播放被击中前方受击特效
                    Transform _hitTransform = hitActor.UnderControlMgr.GetEffect(UnderControl.SpecailSkill).GetHitTransform();
                    if (_hitTransform != null)
                    {
                        Collider _collider = _hitTransform.GetComponent<Collider>();
                        if (_collider)
                        {
                            Vector3 _v3 = _collider.ClosestPointOnBounds(__start_position);
                            attackInfo.hitPos = _collider.ClosestPointOnBounds(_v3);
                        }
                        else
                        {
                            attackInfo.hitPos = _hitTransform.position;
                        }
                    }
                    else
                    {
                        attackInfo.hitPos = (_attack_deal as ActorAttackedDeal).hitPos.position;
                    }
                }
                else
                {
                    attackInfo.hitPos = (_attack_deal as ActorAttackedDeal).hitPos.position;
                }
            }
            else
            {
                attackInfo.hitPos = (_attack_deal as ActorAttackedDeal).hitPos.position;
            }
        }

        attackInfo.hitDir = 0;
        if(__skill_id != 0)
        {
            attackInfo.skillInfo = RefSkill.GetRefData(__skill_id);
        }

        if (__hit_data.SkillPhaseId != 0)
        {
            attackInfo.skillPhaseInfo = RefSkillPhase.GetRefData(__hit_data.SkillPhaseId);
        }
        attackInfo.hitEffectGenerater = __bullet_tf;

        //bullet增加能量,其他的都是写在skillphase配置中，但是子弹特殊只能手动写了
        if (attackInfo.skillPhaseInfo != null)
        {
            // AngerBounus is in units of 1/10000: AddAnger 10 with a bonus of 2500 gives 10 × 1.25
            // = 12.5, truncated to 12 rage.
            __caster.ActorData.AddRage((int)(attackInfo.skillPhaseInfo.AddAnger * (1 + __caster.ActorData.Properties.AngerBounus * 0.0001f)));
        }
       
        _attack_deal.PushAttacked(attackInfo);
        __last_hit_time = Time.time;
        // The count rises after the attack is pushed, so the hit that reaches the limit still
        // lands.
        __hit_count++;
        // When maxHitCount is 0, hits never end the bullet.
        if (__hit_data.maxHitCount != 0 && __hit_count >= __hit_data.maxHitCount)
        {
            __is_need_destory = true;
        }
    }

    protected void HitTargetNet(Actor _target)
    {
        // Unlike HitTargetClient, the limit is checked before sending, so no report goes out once
        // the limit is reached.
        if (__hit_data.maxHitCount != 0 && __hit_count >= __hit_data.maxHitCount)
        {
            __is_need_destory = true;
            return;
        }

        //能打多个，那么攻击间隔时间内不能多次击中
        if (__hit_data.MultiHit)
        {
            if (!__id_to_last_hit_time.ContainsKey(_target.InstId))
            {
                __id_to_last_hit_time.Add(_target.InstId, 0);
            }

            if (Time.time - __id_to_last_hit_time[_target.InstId] > __hit_data.AtkInterval)
            {
                __id_to_last_hit_time[_target.InstId] = Time.time;
            }
            else
            {
                return;
            }
        }

        if (__caster.OnBulletHit != null)
        {
            __curHitTargetInfoList.Clear();

            ushort instId = (ushort)_target.InstId;
            Vector3 pos = _target.Position;
            FSBulletHitTarget hitTarget;
            // A target seen before has its _hit_idx raised by one; a new one starts at 0, with its
            // x and z recorded at this first hit.
            if (__curBulletHitTargetInfoDic.TryGetValue(instId, out hitTarget))
            {
                hitTarget._hit_idx++;
            }
            else
            {
                hitTarget = new FSBulletHitTarget();
                hitTarget._hero_inst_id = instId;
                hitTarget._hit_idx = 0;
                hitTarget._x = pos.x;
                hitTarget._z = pos.z;

                __curBulletHitTargetInfoDic.Add(instId, hitTarget);
            }
            __curHitTargetInfoList.Add(hitTarget);

            // Tag must parse as a byte and is sent minus one, so "1" becomes 0, and "0" wraps to
            // 255 under default unchecked arithmetic. The bullet's own x and z are sent with it.
            __caster.OnBulletHit((uint)__skill_id, __skill_inst_id
            , (byte)(byte.Parse(__hit_data.Tag) - 1), __emitId, __move_position.x, __move_position.z,
            __curHitTargetInfoList);
        }

        // Counted even when no callback is set.
        __hit_count++;
        __interval_time = Time.time;
    }
}
