/*
 * Drives a beam from the caster's bind point to its target rather than a flying projectile. Each
 * frame, ProcessMove ends the beam when the target is gone or the caster stops casting. It also
 * turns the caster toward the target, looks for another actor standing across the beam, and
 * redraws the line renderers to whichever actor the beam ends on. ProcessHit then damages that end
 * actor on a timer, offline only, and ProcessDestory stops the hit effect spawned in Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletLaser : BulletObject
{
    LineRenderer[] lineRenders;
    private Vector3 prevTargetPosition = Vector3.zero;
    float __start_calculate_time = 0.0f;

    GameObject m_HitEffect;

    /// <summary>
    /// Actor currently blocking the beam, or null when the line is clear. ProcessMove sets it and
    /// ProcessHit reads it in the same frame.
    /// </summary>
    private ActorInfo m_Obstruct;
    /// <summary>
    /// Reused buffer, refilled from the battle manager each frame.
    /// </summary>
    private List<ActorInfo> m_AllActor = new List<ActorInfo>();
    public BulletLaser()
    {
    }

    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);

        if (__bullet_tf != null)
        {
            lineRenders = __bullet_tf.GetComponentsInChildren<LineRenderer>(true);
            for (int i = 0; i < lineRenders.Length; ++i)
            {
                lineRenders[i].SetPosition(0, __start_position);
            }
        }

        if (!string.IsNullOrEmpty(_hit_data.blastEffectName) && (__target != null && __target.ActorData != null && !__target.ActorData.IsDead()))
        {
            m_HitEffect = Singleton<SFXPlay>.Instance.PlayInPos(__target.AttackedDeal.hitPos.position, _hit_data.blastEffectName, __target.ActorData.Refdata.ActorScale);
        }

        // Marks the blast effect as played so the base Update does not spawn it again when the
        // flight duration runs out.
        m_HasPlayBlastEffect = true;
        // Starts the damage timer at creation, so the first hit waits a full interval.
        __start_calculate_time = Time.time;
    }

    protected override void ProcessMove(float _delta)
    {
        //按理来说不会再运动,全部在process重算
        base.ProcessMove(_delta);

        if (__target == null || __target.ActorData == null || __target.ActorData.IsDead() || !__caster.IsCastSkill)
        {
            __is_need_destory = true;
            return;
        }

        Vector3 dir = (__target.Position - __caster.Position).normalized;
        __caster.FaceDirection(dir);

        m_Obstruct = null;
        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(m_AllActor);
        ActorInfo actor;
        for (int i = m_AllActor.Count - 1; i >= 0; --i)
        {
            actor = m_AllActor[i];
            if (actor.IsDead())
            {
                continue;
            }

            if (ReferenceEquals(actor, __target.ActorData))
            {
                continue;
            }

            if (ReferenceEquals(actor, __caster.ActorData))
            {
                continue;
            }

            // Enemy beams ignore actors on the caster's side and ally beams ignore the other side;
            // any other target type lets every actor block.
            if ((__hit_data.effectTargetType == HitEffectTargetType.Enemy && actor.Actor.ActorData.FighterType == __caster.ActorData.FighterType)
                || (__hit_data.effectTargetType == HitEffectTargetType.Allies && actor.Actor.ActorData.FighterType != __caster.ActorData.FighterType))
            {
                continue;
            }

            float height = actor.Actor.GetHeight();
            float radius = actor.Actor.GetRadius();
            // The beam is tested as a segment of width 0.25 with a fixed height of 10, from the
            // bind transform to the target's hit point. The first match in reverse list order
            // becomes the obstruction.
            if (CollisionHelper.ScanCollide(m_BindTransform.position, __target.AttackedDeal.hitPos.position, 0.25f, actor.Position, 10, radius))
            {
                m_Obstruct = actor;
                break;
            }
        }

        if (m_Obstruct == null)
        {
            // Line ends are rewritten only when the end point moved. prevTargetPosition also
            // carries the last end point across a switch between target and obstruction.
            if (prevTargetPosition != __target.AttackedDeal.hitPos.position)
            {
                for (int i = 0; i < lineRenders.Length; ++i)
                {
                    lineRenders[i].SetPosition(0, m_BindTransform.position);
                    lineRenders[i].SetPosition(1, __target.AttackedDeal.hitPos.position);
                }

                prevTargetPosition = __target.AttackedDeal.hitPos.position;
            }
        }
        else
        {
            if (prevTargetPosition != m_Obstruct.Actor.AttackedDeal.hitPos.position)
            {
                for (int i = 0; i < lineRenders.Length; ++i)
                {
                    lineRenders[i].SetPosition(0, m_BindTransform.position);
                    lineRenders[i].SetPosition(1, m_Obstruct.Actor.AttackedDeal.hitPos.position);
                }

                prevTargetPosition = m_Obstruct.Actor.AttackedDeal.hitPos.position;
            }
        }

        // The hit effect follows the beam's end point.
        if (m_HitEffect)
            m_HitEffect.transform.position = prevTargetPosition;
    }

    protected override void ProcessHit(float _delta)
    {
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            // Damage fires only when more than __interval_time has passed since the last hit.
            if (Time.time - __start_calculate_time > __interval_time)
            {
                if (m_Obstruct != null && !m_Obstruct.IsDead())
                {
                    HitTargetClient(m_Obstruct.Actor.AttackedDeal);
                }
                else if (__target != null && __target.ActorData != null && !__target.ActorData.IsDead())
                {
                    HitTargetClient(__target.AttackedDeal);
                }
                // The timer restarts even when neither actor was hit, so the next attempt waits
                // another full interval.
                __start_calculate_time = Time.time; 
            }
        }
    }

    protected override void ProcessDestory()
    {
        base.ProcessDestory();

        if (m_HitEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_HitEffect);
        }
    }
}
