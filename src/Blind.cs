/*
 * Implements blind: Enter stops the actor's current skill, shows a head-up notice and may attach a
 * head effect chosen by the buff-effect id. Process keeps that effect at the mount point plus the
 * actor's BuffVector each frame, and Exit stops it. Only captain switching is refused; every other
 * action flag stays true.
 */
using System;
using UnityEngine;

public partial class UnderControlManager
{
    class Blind:IRestrict,IUnderControl
    {
        /// <summary>
        /// Buff-effect table id; 0 skips the head effect.
        /// </summary>
        int __ctrl_effect_id;
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;

        /// <summary>
        /// Head effect instance, null when none was played; Process and Exit read it.
        /// </summary>
        GameObject __Effect;

        public Blind(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0)
        {
            mgr = _mgr;
            __caster = _caster;
            __ctrl_effect_id = _ctrl_effect_id;
        }

        public void Enter(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
            // The running skill is cut before the notice and effect are shown.
            mgr.actorCache.StopCurrentSkill();
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, GameMessage.GetLang("Blind"));
            // With id 0, no table row or an empty HeadEffect, Enter returns here and __Effect
            // stays null.
            if (__ctrl_effect_id == 0)
            {
                return;
            }
            RefBuffEffect refBuffEffect = RefBuffEffect.GetRefData(__ctrl_effect_id);
            if (refBuffEffect == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(refBuffEffect.HeadEffect))
            {
                return;
            }
            __Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(mgr.actorCache.MountPoint.gameObject, refBuffEffect.HeadEffect, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale);
        }
        public Transform GetHitTransform()
        {
            throw new System.NotImplementedException();
        }
        public void RefreshDuration(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
        }
        public void Process()
        {
            // Nothing to reposition when no effect was played.
            if (__Effect == null)
            {
                return;
            }
            // The effect follows the mount point offset by BuffVector, so it tracks the actor as
            // it moves.
            __Effect.transform.position = mgr.actorCache.MountPoint.position + mgr.actorCache.ActorData.Refdata.BuffVector;
        }
        public float RemainingTime()
        {
            // Seconds left since the last Enter or RefreshDuration; negative after expiry.
            return duration - (Time.time - beginTime);
        }
        public void Exit()
        {
            // Clearing beginTime makes Over true from here on, since Time.time minus 0 exceeds any
            // normal duration.
            beginTime = 0.0f;
            Singleton<SFXPlay>.Instance.StopSfx(__Effect);
        }
        public UnderControl EffectType { get { return UnderControl.Blind; } }
        public bool Over { get { return (Time.time - beginTime) >= duration; } }
        public bool CanMove { get { return true; } }
        public bool CanNormalAtk { get { return true; } }
        public bool CanCastSkill { get { return true; } }
        public bool IsAcceptHitEffect { get { return true; } }
        public bool IsStopAnimator { get { return false; }}
        public bool CanSwitchCaptain { get { return false; } }
        public bool CanAcceptMoveInput { get { return true; } }
        public bool CanAcceptRotInput { get { return true; } }
        public Actor Caster { get { return __caster; } }
    }
}
