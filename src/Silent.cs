/*
 * Implements silence. Enter shows a notice, stops the current action, plays idle and ends any
 * running skill effect. It may then play two effects from the buff-effect table: a body effect
 * placed at the actor's position and a head effect placed above the mount point. Process moves
 * both effects with the actor each frame, and Exit stops both. The actor can still move and accept
 * move and rotation input, but normal attacks and skills are refused.
 */
using UnityEngine;

/// <summary>
/// 沉默状态
/// </summary>
public partial class UnderControlManager{
    class Silent:IRestrict,IUnderControl
    {
        private int __ctrl_effect_id;
        Actor __caster;

        UnderControlManager mgr;
        float beginTime;
        float duration;
        /// <summary>
        /// Body effect, placed with no offset; null when EffectName is empty.
        /// </summary>
        GameObject __Effect;
        /// <summary>
        /// Head effect, offset by BuffVector; null when HeadEffect is empty.
        /// </summary>
        GameObject __Head_Effect;
        public Silent(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0)
        {
            mgr = _mgr;
            __caster = _caster;
            __ctrl_effect_id = _ctrl_effect_id;
        }
        public void Enter(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
            
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, GameMessage.GetLang("Slient"));
            mgr.actorCache.PushAct(ActionCmd.Stop());
            mgr.actorCache.RefreshAct();
            // Idle is played right after Stop, so a cast in progress is visibly cut off.
            mgr.actorCache.Play(mgr.actorCache.Idle_StateName, 0);
            if (mgr.actorCache.GetCurrentSkillId() != 0)
            {
                //沉默的时候打断技能的特效
                ActorSkillInfo actorSkillInfo = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(actorSkillInfo.skillEffectName))
                {
                    Singleton<SFXPlay>.Instance.Stop(mgr.actorCache.gameObject, actorSkillInfo.skillEffectName);
                }
            }
            //沉默的持续特效
            if (__ctrl_effect_id == 0)
            {
                return;
            }
            RefBuffEffect refBuffEffect = RefBuffEffect.GetRefData(__ctrl_effect_id);
            if (refBuffEffect == null)
            {
                return;
            }
            // Each effect plays independently; either, both or neither may exist depending on the
            // table row.
            if (!string.IsNullOrEmpty(refBuffEffect.EffectName))
            {
                __Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(mgr.actorCache.gameObject, refBuffEffect.EffectName, Vector3.zero, mgr.actorCache.ActorData.Refdata.BuffScale);
            }
            if (!string.IsNullOrEmpty(refBuffEffect.HeadEffect))
            {
                __Head_Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(mgr.actorCache.gameObject, refBuffEffect.HeadEffect, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale);
            }
        }
        public void RefreshDuration(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
        }
        public Transform GetHitTransform()
        {
            throw new System.NotImplementedException();
        }
        public void Process() {

            if (__Effect != null) {
                // The body effect follows the actor's position, not its mount point.
                __Effect.transform.position = mgr.actorCache.Position;
            }
            if (__Head_Effect != null)
            {
                // The head effect follows the mount point plus BuffVector.
                __Head_Effect.transform.position = mgr.actorCache.MountPoint.position + mgr.actorCache.ActorData.Refdata.BuffVector;
            }
        }
        public float RemainingTime()
        {
            return duration-(Time.time - beginTime);
        }
        public void Exit() {
            // Clearing beginTime makes Over true from here on.
            beginTime = 0.0f;
            Singleton<SFXPlay>.Instance.StopSfx(__Head_Effect);
            Singleton<SFXPlay>.Instance.StopSfx(__Effect);
        }

        public UnderControl EffectType{ get{return UnderControl.Silent;}}

        public bool Over {get {return (Time.time - beginTime)>=duration;}}

        public bool CanMove { get { return true; } }
        public bool CanNormalAtk { get { return false; } }
        public bool CanCastSkill { get { return false; } }
        public bool IsAcceptHitEffect {get { return true; }}
        public bool IsStopAnimator {get{return false;}}
        public bool CanSwitchCaptain { get { return false; } }
        public bool CanAcceptMoveInput {get{return true;}}
        public bool CanAcceptRotInput {get{return true;}}
        public Actor Caster { get { return __caster; } }
    }
}
