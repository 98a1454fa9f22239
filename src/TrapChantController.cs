/*
 * Drives a pooled trap effect that stays idle until Init supplies its skill ids and HitData. After
 * the effective delay, it re-checks at each attack interval, testing sweep segments against every
 * actor in the current battle. In standalone play, each hit becomes an AttackInfo pushed to the
 * target's UnderAttackDealwithBase, and the shooter gains rage. In online play, hits are gathered
 * as FSTrapHitTarget records and reported through the shooter's trap-hit calls with a rising hit
 * index. When Duration runs out, it plays the blast effect and recycles itself. OnDisable wipes
 * the per-use state, so a reused instance needs Init again.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public class TrapChantController : MonoBehaviour
{
    /// <summary>
    /// Set by the spawner, not by Init. Once the trap is inited, a null shooter makes Update hand
    /// the object back to the effect pool.
    /// </summary>
    public Actor shooter;
    protected int skillId;
    uint skillInstId;
    HitData hitData;
    bool createByBullet;
    byte emitId;
    float startTime;
    bool started;
    bool inited;
    /// <summary>
    /// Holds the segment endpoints from the latest check and is read only by OnDrawGizmos.
    /// </summary>
    List<Vector3> _chk_pos = new List<Vector3>();
    /// <summary>
    /// Holds world-space copies of hitData.SweepPos; each point paired with the next forms one
    /// tested segment.
    /// </summary>
    List<Vector3> _sweep_pts = new List<Vector3>();
    /// <summary>
    /// Holds the transforms hit in the current check, at most once each. It is emptied after every
    /// check, so the same actor can be hit again on the next interval.
    /// </summary>
    List<Transform> _hiteds = new List<Transform>();
    /// <summary>
    /// Stores the Time.time of the last check. Starting at 0 lets the first check run as soon as
    /// the delay has passed, provided Time.time is at least AtkInterval.
    /// </summary>
    float _interval;
    /// <summary>
    /// Counts online reports and is sent with each one. It rises only when a report is actually
    /// sent, and as a byte it wraps after 255.
    /// </summary>
    byte hitIdx = 0;
    float _delay;
    RefSkill skillInfo;
    RefSkillPhase skillPhaseInfo;

    /// <summary>
    /// Holds online hit records filled by OnHit, one per instance id, and is cleared after each
    /// check.
    /// </summary>
    List<FSTrapHitTarget> l_target = new List<FSTrapHitTarget>();
    List<ActorInfo> allActors = new List<ActorInfo>();
    void Start()
    {
        started = true;
        // Duration is measured from this time, so it restarts whenever the component is started or
        // re-enabled.
        startTime = Time.time;
        _interval = 0;
        _delay = 0;
    }
    void OnEnable()
    {
        // Unity calls Start only once per component. After OnDisable clears started, this restarts
        // the timers when a pooled instance is enabled again.
        if (!started)
        {
            Start();
        }
    }
    /// <summary>
    /// Resets per-use fields so the next Init from the pool starts fresh. _sweep_pts is not cleared
    /// here; Init clears it instead.
    /// </summary>
    void OnDisable()
    {
        hitData = null;
        createByBullet = false;
        emitId = 0;
        started = false;
        shooter = null;
        inited = false;
        this.enabled = false;
        _interval = 0;
        hitIdx = 0;
        _delay = 0;
        skillId = 0;
        skillInstId = 0;
        l_target.Clear();
    }
    void Update()
    {
        // In online play, nothing happens until a network battle is running.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            if (!Singleton<NetBattleMgr>.Instance.InNetBattle())
                return;
        }
        if (inited)
        {
            if (hitData == null)
            {
                CatDebugger.LogWarning("子弹控制器没有包含HitData,无法形成攻击");
            }
            if (shooter == null)
            {
                Singleton<LocalAssetMgr>.Instance.RecycleEffect(gameObject);
                return;
            }
        }
        else
        {
            return;
        }
        // A Duration of -1 never expires. For example, with Duration 3 and startTime 10, the trap
        // ends on the first frame after time 13. It recycles itself only when a blast effect is
        // named.
        if (Time.time - startTime > hitData.Duration && hitData.Duration != -1)
        {
            if (!string.IsNullOrEmpty(hitData.blastEffectName))
            {
                Singleton<SFXPlay>.Instance.PlayInPos(this.transform.position, this.transform.rotation, hitData.blastEffectName);
                l_target.Clear();
                Singleton<LocalAssetMgr>.Instance.RecycleEffect(gameObject);
            }
            return;
        }
        // Only frames after Init and past the checks above are added, and the total is compared
        // with EffectiveDelay.
        _delay += Time.deltaTime;
        if (_delay > hitData.EffectiveDelay)
        {
            // A followSelf trap snaps to the shooter each frame and rebuilds its sweep points from
            // the moved transform, so the segments travel with it. Other trap types keep the
            // points set in Init.
            if (hitData.TrapBaseType == TrapBaseType.followSelf)
            {
                this.transform.position = shooter.Position;
                if (hitData != null)
                {
                    _sweep_pts.Clear();
                    if (hitData.SweepPos.Count > 0)
                    {
                        Vector3 _worldPos = Vector3.zero;
                        for (int i = 0; i < hitData.SweepPos.Count; i++)
                        {
                            _worldPos = this.transform.TransformPoint(hitData.SweepPos[i]);
                            _sweep_pts.Add(_worldPos);
                        }
                    }
                }
            }
            else if (hitData.TrapBaseType == TrapBaseType.followTarget && shooter.AI.NearestMate != null)
            {
                // followTarget follows the shooter AI's nearest mate. When there is none, the trap
                // keeps its last position and sweep points.
                this.transform.position = shooter.AI.NearestMate.Actor.Position;
                if (hitData != null)
                {
                    _sweep_pts.Clear();
                    if (hitData.SweepPos.Count > 0)
                    {
                        Vector3 _worldPos = Vector3.zero;
                        for (int i = 0; i < hitData.SweepPos.Count; i++)
                        {
                            _worldPos = this.transform.TransformPoint(hitData.SweepPos[i]);
                            _sweep_pts.Add(_worldPos);
                        }
                    }
                }
            }
            // Checks run at most once per AtkInterval. For example, with AtkInterval 0.5 and the
            // last check at 4.0, the next check runs on the first frame at or after 4.5.
            if (Time.time - _interval >= hitData.AtkInterval)
            {
                _chk_pos.Clear();
                // Refills allActors with the current battle's actors, so each check sees actors
                // that have spawned or gone since the last one.
                Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(allActors);
                _interval = Time.time;
                int i = 0;
                for (; i < _sweep_pts.Count; i++)
                {
                    Vector3 start = _sweep_pts[i];
                    Vector3 end;
                    // The last point pairs with itself, so a lone point becomes a sphere test at
                    // that spot. For points A, B and C, the segments are A-B, B-C and C-C.
                    if (i + 1 < _sweep_pts.Count)
                    {
                        end = _sweep_pts[i + 1];
                    }
                    else
                    {
                        end = start;
                    }
                    _chk_pos.Add(start);
                    _chk_pos.Add(end);
                    //先判断陷阱攻击阵营可不可以攻击
                    int effectMask = GetEffectTargetLayerMask(hitData.effectTargetType);
                    for (int j = 0; j < allActors.Count; j++)
                    {
                        // Skips an actor whose layer mask shares no bit with the target mask, or
                        // one that an earlier segment already hit in this check.
                        if ((allActors[j].Actor.ActorLayerMask & effectMask) == 0)
                            continue;
                        if (_hiteds.Contains(allActors[j].Actor.transform))
                            continue;
                        // Sweeps a sphere of SphereRadius from start to end and tests it against
                        // the actor's position, height and radius.
                        if (CollisionHelper.ScanCollide(
                            start,
                            end,
                            hitData.SphereRadius,
                            allActors[j].Position,
                            allActors[j].Actor.GetHeight(),
                            allActors[j].Actor.GetRadius()))
                        {
                            _hiteds.Add(allActors[j].Actor.transform);
                        }
                    }
                }
                // The summon is created on every check, whether or not anything was hit.
                if (hitData.isSummon)
                {
                    shooter.CreateSummon(this.transform.position, hitData.SummonPoses, hitData.SummonId, hitData.SummonCoefficient, hitData.SummonLifeTime, skillId);
                }
                for (int i_h = 0; i_h < _hiteds.Count; i_h++)
                {
                    OnHit(_hiteds[i_h].GetComponent<Collider>());
                }
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
                {
                    if (_hiteds.Count > 0 && skillPhaseInfo != null)
                    {
                        // Rage is granted once per check that has any hit, not once per target.
                        // AngerBounus is in ten-thousandths, so AddAnger 10 with a bonus of 2000
                        // gives (int)(10 * 1.2) = 12.
                        shooter.ActorData.AddRage(
                            (int)(skillPhaseInfo.AddAnger * (1 + (float)shooter.ActorData.Properties.AngerBounus / 10000)));
                    }
                }
                else
                {
                    if (shooter.OnTrapHit != null)
                    {
                        // The reported facing is the trap's yaw, while the reported position is
                        // the shooter's.
                        float _hero_face_angle = this.transform.rotation.eulerAngles.y;
                        float _hero_pos_x = shooter.Position.x;
                        float _hero_pos_z = shooter.Position.z;
                        if (hitData.TrapBaseType == TrapBaseType.followSelf)
                        {
                            // A followSelf trap reports through OnCasterTrapHit with the shooter's
                            // position; other trap types use OnTrapHit. Both paths run only when
                            // shooter.OnTrapHit is set.
                            if (l_target.Count > 0)
                            {
                                // Tag is parsed as a 1-based number and turned into a 0-based
                                // byte, so Tag "2" gives index 1. A trap created by a bullet
                                // reports its emitId instead, and byte.Parse throws on a
                                // non-numeric tag.
                                byte index = (byte)(byte.Parse(hitData.Tag) - 1);
                                if (createByBullet)
                                {
                                    index = emitId;
                                }
                                shooter.OnCasterTrapHit(
                                    (uint)skillId,
                                    skillInstId,
                                    index,
                                    hitIdx,
                                    _hero_face_angle,
                                    _hero_pos_x,
                                    _hero_pos_z,
                                    l_target);
                                hitIdx++;
                            }
                        }
                        else
                        {
                            if (_hiteds.Count > 0 && l_target.Count > 0)
                            {
                                byte index = (byte)(byte.Parse(hitData.Tag) - 1);
                                if (createByBullet)
                                {
                                    index = emitId;
                                }
                                shooter.OnTrapHit(
                                    (uint)skillId,
                                    skillInstId,
                                    index,
                                    hitIdx,
                                    _hero_face_angle,
                                    l_target);
                                hitIdx++;
                            }

                        }
                    }
                }
                // Clearing both lists here is what lets targets be hit again on the next interval.
                l_target.Clear();
                _hiteds.Clear();
            }

        }
    }


    /// <summary>
    /// Adds every collider within SphereRadius of pos on the given layers to _hiteds, skipping this
    /// object and duplicates. The next check's OnHit loop consumes them.
    /// </summary>
    public void CheckHit(Vector3 pos, int layerMask)
    {
        var colliders = Physics.OverlapSphere(pos, hitData.SphereRadius, layerMask);
        foreach (var collider in colliders)
        {
            var hitTran = collider.transform;
            if (hitTran.gameObject.GetInstanceID() == this.gameObject.GetInstanceID())
            {
                continue;
            }
            if (!_hiteds.Contains(hitTran))
            {
                _hiteds.Add(hitTran);
            }
        }
    }

    /// <summary>
    /// Enemy uses the shooter's enemy mask, Allies uses the single bit for ActorLayer (layer 9
    /// gives 1 &lt;&lt; 9 = 512), and All adds the bit for the shooter GameObject's layer to the
    /// enemy mask. Any other value gives 0, which matches no actor.
    /// </summary>
    int GetEffectTargetLayerMask(HitEffectTargetType _effectTargetType)
    {
        int targetLayerMask = 0;
        switch (_effectTargetType)
        {
            case HitEffectTargetType.Enemy:
                targetLayerMask = shooter.EnemyLayerMask;
                break;
            case HitEffectTargetType.Allies:
                targetLayerMask = (1 << shooter.ActorLayer);
                break;
            case HitEffectTargetType.All:
                targetLayerMask = shooter.EnemyLayerMask | 1 << shooter.gameObject.layer;
                break;
        }
        return targetLayerMask;
    }

    /// <summary>
    /// Ignores colliders that lack either UnderAttackDealwithBase or Actor. In standalone play it
    /// builds a pooled AttackInfo and pushes it; PushAttacked recovers it. In online play it only
    /// records the target for the report.
    /// </summary>
    protected virtual void OnHit(Collider _colliHitOther)
    {
        UnderAttackDealwithBase underAtkDeal = _colliHitOther.GetComponent<UnderAttackDealwithBase>();
        Actor _hiter = _colliHitOther.GetComponent<Actor>();
        if (underAtkDeal == null)
        {
            return;
        }
        if (_hiter == null)
        {
            return;
        }
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            AttackInfo _attackInfo = AttackInfo.Spawn();
            _attackInfo.casterActorInfo = shooter.ActorData;
            _attackInfo.casterActor = shooter;
            _attackInfo.hitData = hitData;
            // Breakables take the point on their bounds closest to the trap, and actors take their
            // hitPos transform. Any other handler leaves hitPos as AttackInfo.Spawn set it.
            Vector3 closestPoint = _colliHitOther.ClosestPointOnBounds(this.transform.position);
            if (underAtkDeal is BreakableAttackedDeal)
            {
                _attackInfo.hitPos = closestPoint;
            }
            else if (underAtkDeal is ActorAttackedDeal)
            {
                _attackInfo.hitPos = (underAtkDeal as ActorAttackedDeal).hitPos.position;
            }
            _attackInfo.hitDir = 0F;
            _attackInfo.skillInfo = skillInfo;
            _attackInfo.skillPhaseInfo = skillPhaseInfo;
            _attackInfo.hitEffectGenerater = this.transform;
            underAtkDeal.PushAttacked(_attackInfo);
        }
        else
        {
            // The instance id is truncated to ushort. The loop keeps one record per id within a
            // check.
            ushort _hero_inst_id = (ushort)_hiter.InstId;
            for (int i = 0; i < l_target.Count; i++)
            {
                if (l_target != null && l_target[i]._hero_inst_id == _hero_inst_id)
                {
                    return;
                }
            }
            FSTrapHitTarget _t = new FSTrapHitTarget();
            _t._hero_inst_id = _hero_inst_id;
            _t._x = _hiter.Position.x;
            _t._z = _hiter.Position.z;
            l_target.Add(_t);
        }
    }

    /// <summary>
    /// Must run before Update does anything. SweepPos is converted using the current transform, so
    /// the trap should already be placed. Each RefSkill or RefSkillPhase lookup happens only when
    /// its id is non-zero.
    /// </summary>
    public void Init(int _skillId,uint _skillInstId, HitData _data, bool _createByBullet, byte _emitId)
    {
        skillId = _skillId;
        skillInstId = _skillInstId;
        hitData = _data;
        createByBullet = _createByBullet;
        emitId = _emitId;
        inited = true;
        _sweep_pts.Clear();
        if (hitData != null)
        {
            if (hitData.SweepPos.Count > 0)
            {
                Vector3 _worldPos = Vector3.zero;
                for (int i = 0; i < _data.SweepPos.Count; i++)
                {
                    _worldPos = this.transform.TransformPoint(_data.SweepPos[i]);
                    _sweep_pts.Add(_worldPos);
                }
            }
            if (skillId != 0)
            {
                skillInfo = RefSkill.GetRefData(skillId);
            }
            if (hitData.SkillPhaseId != 0)
            {
                skillPhaseInfo = RefSkillPhase.GetRefData(hitData.SkillPhaseId);
            }
        }
    }
    /// <summary>
    /// In the editor, draws a blue sphere at the trap and a red sphere at each endpoint from the
    /// last check. Both radii are scaled by the shooter's ActorScale.
    /// </summary>
    void OnDrawGizmos()
    {
        if (hitData == null || shooter.ActorData == null || shooter.ActorData.IsDead())
            return;//子弹的伤害范围虚线显示。颜色是蓝色。
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, hitData.SphereRadius * shooter.ActorData.Refdata.ActorScale);
        for (int i = 0; i < _chk_pos.Count; i++)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(_chk_pos[i], hitData.SphereRadius * shooter.ActorData.Refdata.ActorScale);
        }
    }
}
