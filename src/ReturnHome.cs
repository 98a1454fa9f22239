/*
 * Implements a return-to-base control. Enter plays a start effect on the actor and marks it as
 * protected. Exit clears the protection, moves the actor to the battle manager's attackStrongHold
 * position, stops the start effect and plays a finishing effect. Exit expects the current stage to
 * be a NewUGCDungeonStage whose BattleMgr is a NewUGCBattleManager. All actions and inputs are
 * refused while the control runs, and Caster reports the affected actor itself.
 */
using UnityEngine;
public partial class UnderControlManager
{
    class ReturnHome : IRestrict, IUnderControl
    {
        UnderControlManager __mgr;
        float __beginTime;
        float __duration;

        /// <summary>
        /// Start effect instance; Exit stops it if it exists.
        /// </summary>
        GameObject __enter_effect;
        Animator __dun_animator;

        private bool isPlayEndAnimation;
        public ReturnHome(UnderControlManager _mgr, Actor _caster = null)
        {
            __mgr = _mgr;
        }
        public void Enter(float _duration)
        {
            __beginTime = Time.time;
            __duration = _duration;
            __enter_effect=Singleton<SFXPlay>.Instance.Play(__mgr.actorCache.gameObject, "E_BackShip_1", 1.0f, true);
            // IsProtecting stays true for the whole duration and is reset at the start of Exit.
            __mgr.actorCache.IsProtecting = true;
        }
        public void RefreshDuration(float _duration)
        {
            __beginTime = Time.time;
            __duration = _duration;
        }
        public void Process()
        {

        }
        public void Exit()
        {
            __mgr.actorCache.IsProtecting = false;
            NewUGCDungeonStage curstage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
            NewUGCBattleManager battleMgr = curstage.BattleMgr as NewUGCBattleManager;
            // The teleport happens only when the control ends, not at Enter.
            __mgr.actorCache.Position = battleMgr.attackStrongHold;
            if (__enter_effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__enter_effect);
            }
            
            // The finishing effect's returned object is not kept.
            Singleton<SFXPlay>.Instance.Play(__mgr.actorCache.gameObject, "E_BackShip_2", 1.0f, true);
        }
        public Transform GetHitTransform()
        {
            // Returns null instead of a transform.
            return null;
        }
        public float RemainingTime()
        {
            // Seconds left since the last Enter or RefreshDuration; negative after expiry.
            return __duration - (Time.time - __beginTime);
        }
        public UnderControl EffectType { get { return UnderControl.ReturnHome; } }
        public bool Over { get { return (Time.time - __beginTime) >= __duration; } }

        public bool CanAcceptMoveInput{ get{return false;} }
        public bool CanAcceptRotInput {get{return false;}}
        public bool CanMove { get { return false;} }
        public bool CanNormalAtk {get{return false;}}
        public bool CanCastSkill { get { return false; } }
        public bool CanSwitchCaptain { get { return false; } }
        public bool IsAcceptHitEffect { get { return false; } }
        public bool IsStopAnimator { get { return false; } }

        /// <summary>
        /// The actor under control is reported as its own caster; the _caster argument is not
        /// stored.
        /// </summary>
        public Actor Caster { get { return __mgr.actorCache; } }
    }
}
