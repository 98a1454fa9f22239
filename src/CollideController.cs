/*
 * Turns a trigger collider on the caster into hits. Init resets the timer and the list of targets
 * already hit. Update advances the timer and disables the component once Duration passes.
 * OnTriggerEnter builds an AttackInfo for each new target and pushes it to that target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A skill's hit volume carried by its caster: from the hit's EffectiveDelay until its Duration
    /// ends, each target of another layer that enters the trigger takes the hit once.
    /// </summary>
    public class CollideController : MonoBehaviour
    {
        public Actor shooter;

        private int m_skillId;
        private HitData m_hitData;
        private float m_time;
        private List<UnderAttackDealwithBase> m_hitTargets = new List<UnderAttackDealwithBase>();

        public void Init(int _skillId, HitData _hitData)
        {
            m_skillId = _skillId;
            m_hitData = _hitData;
            m_time = 0f;
            m_hitTargets.Clear();
        }

        void Update()
        {
            if (m_hitData == null)
            {
                return;
            }
            m_time += Time.deltaTime;
            // A Duration of zero or less never disables the component, so the volume stays active
            // indefinitely.
            if (m_hitData.Duration > 0 && m_time >= m_hitData.Duration)
            {
                enabled = false;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // Entries before EffectiveDelay are dropped, not queued, so a target already inside at
            // that moment is not hit unless it enters again.
            if (!enabled || shooter == null || m_hitData == null || m_time < m_hitData.EffectiveDelay)
            {
                return;
            }
            // Colliders on the shooter's own layer are skipped.
            if (other.gameObject.layer == shooter.gameObject.layer)
            {
                return;
            }
            UnderAttackDealwithBase target = other.GetComponent<UnderAttackDealwithBase>();
            if (target == null || m_hitTargets.Contains(target))
            {
                return;
            }
            m_hitTargets.Add(target);

            AttackInfo attackInfo = AttackInfo.Spawn();
            attackInfo.casterActorInfo = shooter.ActorData;
            attackInfo.casterActor = shooter;
            attackInfo.hitData = m_hitData;
            // The hit point is the point on the target's bounds closest to this object's position.
            attackInfo.hitPos = other.ClosestPointOnBounds(transform.position);
            attackInfo.hitDir = 0f;
            if (m_skillId != 0)
            {
                attackInfo.skillInfo = RefSkill.GetRefData(m_skillId);
            }
            if (m_hitData.SkillPhaseId != 0)
            {
                attackInfo.skillPhaseInfo = RefSkillPhase.GetRefData(m_hitData.SkillPhaseId);
            }
            attackInfo.hitEffectGenerater = transform;
            target.PushAttacked(attackInfo);
        }
    }
}
