/*
 * Implements fear. Enter turns off the actor's AI, turns it to face backwards, stops its action
 * and ends any running skill effect. While UnderControlManager.NeedFearRun holds, Process makes
 * the actor run forward and picks a new random heading every half second. At other times Process
 * makes the actor stand. Exit gives AI control back and plays idle unless a hit presentation is
 * pending. An optional body effect from the buff-effect table follows the mount point. Attacks,
 * skills and player move and rotation input are all refused during fear.
 */
using UnityEngine;

/// <summary>
/// 恐惧
/// </summary>
public partial class UnderControlManager
{
    class Fear : IRestrict, IUnderControl
    {
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        int __ctrl_effect_id;
        /// <summary>
        /// Body effect instance, null when the table gave no EffectName.
        /// </summary>
        GameObject __Effect;

        /// <summary>
        /// Seconds since the last random turn; it only grows on frames where the actor runs.
        /// </summary>
        float __RandomTime;
        public Fear(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0)
        {
            mgr = _mgr;
            __caster = _caster;
            __ctrl_effect_id = _ctrl_effect_id;
        }
        public void Enter(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, GameMessage.GetLang("Fear"));
            // AI is switched off so that only Process drives the actor; Exit switches it back on.
            mgr.actorCache.EnableAIControl(false);
            // Negating forward turns the actor exactly around before it starts running.
            mgr.actorCache.FaceDirectionImmediately(-mgr.actorCache.transform.forward);
            mgr.actorCache.PushAct(ActionCmd.Stop());
            mgr.actorCache.RefreshAct();
            //如果此时角色正施放技能，则停止该技能的特效
            if (mgr.actorCache.GetCurrentSkillId() != 0)
            {
                ActorSkillInfo actorSkillInfo = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(actorSkillInfo.skillEffectName))
                {
                    Singleton<SFXPlay>.Instance.Stop(mgr.actorCache.gameObject, actorSkillInfo.skillEffectName);
                }
            }
            if (__ctrl_effect_id == 0)
            {
                return;
            }
            RefBuffEffect refBuffEffect = RefBuffEffect.GetRefData(__ctrl_effect_id);
            if (refBuffEffect == null)
            {
                return;
            }
            // This control reads EffectName from the table, not HeadEffect.
            if (string.IsNullOrEmpty(refBuffEffect.EffectName))
            {
                return;
            }
            __Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(mgr.actorCache.MountPoint.gameObject, refBuffEffect.EffectName, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale);
        }
        public void RefreshDuration(float _dration)
        {
            beginTime = Time.time;
            duration = _dration;
        }
        public void Process()
        {
            // Running is suppressed when Tangled, Frozen, Imprison, Stun, Hold or Taunted is also
            // active, or when the actor is off the ground; in those cases the actor stands.
            if (mgr.NeedFearRun())
            {
                __RandomTime += Time.deltaTime;
                // A new heading is picked after more than 0.5 s of running. At 60 frames per
                // second, with deltaTime about 0.0167, that takes roughly 31 frames. The counter
                // then starts again from 0.
                if (__RandomTime > 0.5f)
                {
                    mgr.actorCache.FaceDirectionImmediately(Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward);
                    __RandomTime = 0;
                }
                mgr.actorCache.PushAct(ActionCmd.RunForward());
                mgr.actorCache.RefreshAct();
            }
            else
            {
                mgr.actorCache.PushAct(ActionCmd.Stand());
                mgr.actorCache.RefreshAct();
            }
            if (__Effect != null)
            {
                __Effect.transform.position = mgr.actorCache.MountPoint.position + mgr.actorCache.ActorData.Refdata.BuffVector;
            }
        }
        public float RemainingTime()
        {
            return duration - (Time.time - beginTime);
        }
        public Transform GetHitTransform()
        {
            throw new System.NotImplementedException();
        }
        public void Exit()
        {
            beginTime = 0;
            mgr.actorCache.EnableAIControl(true);
            if (!mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                // Idle is skipped while AttackedDeal is waiting for a hit presentation, so that
                // the hit animation is not cut off.
                mgr.actorCache.Play(mgr.actorCache.Idle_StateName, 0);
            }
            Singleton<SFXPlay>.Instance.StopSfx(__Effect);
        }
        public UnderControl EffectType { get { return UnderControl.Fear; } }
        public bool Over { get { return (Time.time - beginTime) >= duration; } }

        public bool CanMove { get { return true; } }
        public bool CanNormalAtk { get { return false; } }
        public bool CanCastSkill { get { return false; } }
        public bool IsAcceptHitEffect { get { return true; } }
        public bool IsStopAnimator { get { return false; } }
        public bool CanSwitchCaptain { get { return false; } }
        public bool CanAcceptMoveInput { get { return false; } }
        public bool CanAcceptRotInput { get { return false; } }
        public Actor Caster { get { return __caster; } }
    }
}
