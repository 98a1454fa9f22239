/*
 * Implements morphing. Enter shows a notice, stops the actor's current action and ends any running
 * skill effect. While the actor's AI is enabled, Process pushes a run-forward action every frame.
 * When UnderControlManager.NeedMorphingWalk holds, it also picks a new random heading every half
 * second. Exit resets the timer and plays idle unless a hit presentation is pending. Movement is
 * allowed and attacks and skills are refused. Player move and rotation input are accepted except
 * while a Taunted control is also active.
 */
using UnityEngine;

public partial class UnderControlManager
{
    //变形
    class Morphing:IRestrict,IUnderControl
    {
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;

        /// <summary>
        /// Seconds since the last random turn; Exit resets it to 0.
        /// </summary>
        float __RandomTime;
        public Morphing(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0)
        {
            mgr = _mgr;
            __caster = _caster;
        }
        public void Enter(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(mgr.actorCache, GameMessage.GetLang("Morphing"));
            // Pushing Stop and refreshing at once halts whatever the actor was doing before the
            // morph.
            mgr.actorCache.PushAct(ActionCmd.Stop());
            mgr.actorCache.RefreshAct();
            if (mgr.actorCache.GetCurrentSkillId() != 0)
            {
                //变身打断技能的时候的特效
                ActorSkillInfo actorSkillInfo = mgr.actorCache.ActorData.SkillMgr.GetSkillInfo(mgr.actorCache.GetCurrentSkillId());
                if (!string.IsNullOrEmpty(actorSkillInfo.skillEffectName))
                {
                    Singleton<SFXPlay>.Instance.Stop(mgr.actorCache.gameObject, actorSkillInfo.skillEffectName);
                }
            }
        }
        public void RefreshDuration(float _dration)
        {
            beginTime = Time.time;
            duration = _dration;
        }
        public void Process() {
            // Nothing is driven while the AI is disabled, for example while Fear has switched it
            // off.
            if (mgr.actorCache.AI.enabled)
            {
                // The heading only changes when no stronger control such as Fear, Stun or Taunted
                // is active and the actor is on the ground. Run-forward is pushed either way.
                if (mgr.NeedMorphingWalk())
                {
                    __RandomTime += Time.deltaTime;
                    // More than 0.5 s must accumulate before a turn. At 60 frames per second that
                    // takes roughly 31 frames.
                    if (__RandomTime > 0.5f)
                    {
                        mgr.actorCache.FaceDirectionImmediately(Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f) * Vector3.forward);
                        __RandomTime = 0;
                    }
                }
                mgr.actorCache.PushAct(ActionCmd.RunForward());
            }
        }
        public Transform GetHitTransform()
        {
            throw new System.NotImplementedException();
        }
        public float RemainingTime()
        {
            return duration - (Time.time - beginTime);
        }
        public void Exit() {
            beginTime = 0.0f;
            __RandomTime = 0;
            if (!mgr.actorCache.AttackedDeal.WaitForHitPresent)
            {
                mgr.actorCache.Play(mgr.actorCache.Idle_StateName, 0);
            }
        }
        public UnderControl EffectType { get { return UnderControl.Morphing; } }
        public bool Over { get { return (Time.time - beginTime)>=duration; } }

        public bool CanMove { get { return true; } }
        public bool CanNormalAtk { get { return false; } }
        public bool CanCastSkill { get { return false; } }
        public bool IsAcceptHitEffect { get { return true; } }
        public bool IsStopAnimator { get { return false;} }
        public bool CanSwitchCaptain { get { return false; } }
        public bool CanAcceptMoveInput { get {
                // Taunt steering takes priority, so move input is refused while Taunted is also
                // active.
                if (mgr.actorCache.UnderControlMgr.HasUnderControl(UnderControl.Taunted))
                {
                    return false;
                }
                return true; } }
        public bool CanAcceptRotInput { get {
                if (mgr.actorCache.UnderControlMgr.HasUnderControl(UnderControl.Taunted))
                {
                    return false;
                }
                return true; } }
        public Actor Caster { get { return __caster; } }
    }
}
