/*
 * Implements a temporary animation swap tied to the actor's current skill. Enter looks up
 * RefSkillChangeAnim by the running skill id, replaces animation clips pairwise and may play a
 * shield-style effect whose child "DUN" Animator plays start, hit and end animations. For the main
 * hero, it signals that forced skills are enabled. Enter also registers a hurt callback that Exit
 * removes. Process keeps the effect aligned with the actor and plays the end animation half a
 * second before expiry. Exit restores the clips, stops the effect and sends the matching disable
 * signal.
 */
using UnityEngine;
public partial class UnderControlManager
{
    class SpecailSkill : IRestrict, IUnderControl
    {
        UnderControlManager __mgr;
        float __beginTime;

        float __duration;

        /// <summary>
        /// Effect instance; also returned by GetHitTransform when present.
        /// </summary>
        GameObject __effect;
        /// <summary>
        /// Animator on the effect's "DUN" child; null when there is no effect.
        /// </summary>
        Animator __dun_animator;


        /// <summary>
        /// Ensures Process plays the end animation only once per Enter.
        /// </summary>
        private bool isPlayEndAnimation;

        /// <summary>
        /// Configuration read at Enter; CanNormalAtk and CanCastSkill return false while it is
        /// null.
        /// </summary>
        RefSkillChangeAnim m_SkillChangeAnim;

        public SpecailSkill(UnderControlManager _mgr, Actor _caster = null)
        {
            __mgr = _mgr;
        }
        public void Enter(float _duration)
        {
            __beginTime = Time.time;
            __duration = _duration;

            m_SkillChangeAnim = RefSkillChangeAnim.GetRefData(__mgr.actorCache.GetCurrentSkillId());
            // Clips are swapped only when both name lists are non-empty and the same length,
            // because the two arrays are matched by index.
            if (m_SkillChangeAnim.toReplacedName.Count> 0 && m_SkillChangeAnim.toReplacedName.Count == m_SkillChangeAnim.newName.Count)
            {
                __mgr.actorCache.ChangeAnimationClip(m_SkillChangeAnim.toReplacedName.ToArray(), m_SkillChangeAnim.newName.ToArray());
                if (!string.IsNullOrEmpty(m_SkillChangeAnim.effectName))
                {
                    __effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(__mgr.actorCache.gameObject, m_SkillChangeAnim.effectName, Vector3.zero, 1.0f, true);
                    if (__effect != null)
                    {
                        // The child must be named exactly "DUN".
                        __dun_animator = __effect.transform.Find("DUN").GetComponent<Animator>();
                        if (__dun_animator != null)
                        {
                            __dun_animator.speed = 1.0f;
                            if (!string.IsNullOrEmpty(m_SkillChangeAnim.startAnimName))
                            {
                                __dun_animator.Play(m_SkillChangeAnim.startAnimName);
                            }
                        }
                    }
                }
            }
            else
            {
                CatDebugger.LogWarning("SpecailSkill 要切换动画的时候发现配置为空,或者配置的对应关系不对");
            }
            // Only the main hero sends the enable signal, and Exit sends the matching disable
            // signal under the same check.
            if (Singleton<PlayerMgr>.Instance.GetMainHero().InstId == __mgr.actorCache.InstId)
            {
                MsgSender.SendMsg(SendType.ActorForceSkillEnable, true);
            }
            // The hurt callback is added here and removed in Exit.
            __mgr.actorCache.ActorData.ActionCallBack_OnHurt.Add(OnActorHurt, false);

            // Reset on every Enter, so the end animation can play again.
            isPlayEndAnimation = false;
        }

        void OnActorHurt(int _damge)
        {
            // Called on each hurt event while registered; the damage value is ignored and only the
            // hit animation is played.
            if (__dun_animator != null && !string.IsNullOrEmpty(m_SkillChangeAnim.hitAnimName))
            {
                __dun_animator.Play(m_SkillChangeAnim.hitAnimName);
            }
        }

        public void RefreshDuration(float _duration)
        {
            __beginTime = Time.time;
            __duration = _duration;
        }
        public void Process()
        {
            if (__effect != null)
            {
                //这个地方要是不转的话可能会出现往外移动的情况,所以要转向
                __effect.transform.forward = __mgr.actorCache.transform.forward;
            }
            // Worked numbers: with a duration of 3 s, the end animation starts once more than 2.5
            // s have passed. A refresh restarts the clock, but the flag stays set, so the end
            // animation does not play again before Exit.
            if (!isPlayEndAnimation && (Time.time - __beginTime) > __duration - 0.5f)
            {
                if (__dun_animator != null && !string.IsNullOrEmpty(m_SkillChangeAnim.endAnimName))
                {
                    __dun_animator.Play(m_SkillChangeAnim.endAnimName);
                }
                isPlayEndAnimation = true;
            }
        }
        public Transform GetHitTransform()
        {
            // Hits land on the effect when one exists and on the actor otherwise.
            if (__effect != null)
            {
                return __effect.transform;
            }
            return __mgr.actorCache.transform;
        }
        public void Exit()
        {
            __mgr.actorCache.ActorData.ActionCallBack_OnHurt.Del(OnActorHurt);
            // Passing null for both lists restores the actor's original clips.
            __mgr.actorCache.ChangeAnimationClip(null, null);
            if (__effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__effect);
            }
            // The end animation is played again at Exit, even if Process already played it.
            if (__dun_animator != null && !string.IsNullOrEmpty(m_SkillChangeAnim.endAnimName))
            {
                __dun_animator.Play(m_SkillChangeAnim.endAnimName);
            }
            if (Singleton<PlayerMgr>.Instance.GetMainHero().InstId == __mgr.actorCache.InstId)
            {               
                MsgSender.SendMsg(SendType.ActorForceSkillEnable, false);
            }
        }
        public float RemainingTime()
        {
            return __duration - (Time.time - __beginTime);
        }
        public UnderControl EffectType { get { return UnderControl.SpecailSkill; } }
        public bool Over { get { return (Time.time - __beginTime) >= __duration; } }

        public bool CanAcceptMoveInput { get{return true;} }
        public bool CanAcceptRotInput {get{return true;}}
        public bool CanMove {get{return true;}}
        /// <summary>
        /// Attacks and skills follow the table's canAttack flag.
        /// </summary>
        public bool CanNormalAtk {
            get {
                if (m_SkillChangeAnim == null)
                {
                    return false;
                }
                return m_SkillChangeAnim.canAttack;
            }
        }
        public bool CanCastSkill {
            get {
                if (m_SkillChangeAnim == null)
                {
                    return false;
                }
                return m_SkillChangeAnim.canAttack;
            }
        }
        public bool CanSwitchCaptain { get { return true; } }
        /// <summary>
        /// No hit effects are shown, but captain switching stays allowed.
        /// </summary>
        public bool IsAcceptHitEffect { get { return false; } }
        public bool IsStopAnimator { get { return false; } }

        public Actor Caster { get { return __mgr.actorCache; } }
    }
}
