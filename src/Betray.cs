/*
 * Implements the betray control. For its duration the actor moves to the other battle group and
 * its target is cleared. On new UGC stages, mobs and elites also get a team material.
 * UnderControlManager calls Enter once with the duration in seconds, RefreshDuration when the
 * control is reapplied, Process each frame until Over is true, and Exit at the end. Enter and Exit
 * run the same group and material logic, each reading FighterType at the moment it is called. The
 * actor may still move, attack and cast, but player move and rotation input are refused.
 */
using UnityEngine;
/// <summary>
/// 背叛
/// </summary>
public partial class UnderControlManager
{
    class Betray : IRestrict, IUnderControl
    {
        /// <summary>
        /// Actor that applied the control; it may be null and is only handed back through Caster.
        /// </summary>
        Actor __caster;
        UnderControlManager mgr;
        float beginTime;
        float duration;
        /// <summary>
        /// Buff-effect table id for the head effect; 0 means no effect is played.
        /// </summary>
        int __ctrl_effect_id;
        public Betray(UnderControlManager _mgr, Actor _caster = null, int _ctrl_effect_id = 0)
        {
            mgr = _mgr;
            __caster = _caster;
            __ctrl_effect_id = _ctrl_effect_id;
        }
        public void Enter(float _duration)
        {
            // Over and RemainingTime both measure from this timestamp, so resetting it here
            // restarts the clock.
            beginTime = Time.time;
            duration = _duration;
            DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();

            // The group comes from the current FighterType: Attacker gives 2 and any other type
            // gives 1.
            int group = (mgr.actorCache.ActorData.FighterType == EFighterType.Attacker) ? 2 : 1;
            stage.BattleMgr.ChangeGroup(mgr.actorCache.ActorData, group);

            //选中目标置空
            mgr.actorCache.TargetActor = null;

            //判断关卡是否是新生存，在此处理改变材质问题,针对怪物和精英怪
            if (stage is NewUGCDungeonStage && mgr.actorCache != null && mgr.actorCache.ActorData != null)
            {
                // Only mobs and elites switch material: a Defencer gets the UGCDefend look and any
                // other fighter type gets the UGCAttack look.
                if (mgr.actorCache.ActorData.ActorType == EActorType.Mob || mgr.actorCache.ActorData.ActorType == EActorType.Elite)
                {
                    if (mgr.actorCache.ActorData.FighterType == EFighterType.Defencer)
                    {
                        mgr.actorCache.SwitchMatByType(ActorMatType.UGCDefend, mgr.actorCache.ActorData.Refdata);
                    }
                    else
                    {
                        mgr.actorCache.SwitchMatByType(ActorMatType.UGCAttack, mgr.actorCache.ActorData.Refdata);
                    }
                }
            }
            // The head effect is optional. An id of 0, a missing table row or an empty HeadEffect
            // name each end Enter here, after the group change and material switch are already
            // done.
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
            Singleton<SFXPlay>.Instance.PlayBuffEffect(mgr.actorCache.MountPoint.gameObject, refBuffEffect.HeadEffect, mgr.actorCache.ActorData.Refdata.BuffVector, mgr.actorCache.ActorData.Refdata.BuffScale);
        }
        public void RefreshDuration(float _duration)
        {
            beginTime = Time.time;
            duration = _duration;
        }
        public void Process()
        {
        }
        public void Exit()
        {
            DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();

            // Recomputes the group from FighterType as it reads now, using the same mapping as
            // Enter.
            int group = (mgr.actorCache.ActorData.FighterType == EFighterType .Attacker)?2:1;
            stage.BattleMgr.ChangeGroup(mgr.actorCache.ActorData, group);

            //判断关卡是否是新生存，在此处理改变材质问题,针对怪物和精英怪
            if (stage is NewUGCDungeonStage && mgr.actorCache != null && mgr.actorCache.ActorData != null)
            {
                if (mgr.actorCache.ActorData.ActorType == EActorType.Mob || mgr.actorCache.ActorData.ActorType == EActorType.Elite)
                {
                    if (mgr.actorCache.ActorData.FighterType == EFighterType.Defencer)
                    {
                        mgr.actorCache.SwitchMatByType(ActorMatType.UGCDefend, mgr.actorCache.ActorData.Refdata);
                    }
                    else
                    {
                        mgr.actorCache.SwitchMatByType(ActorMatType.UGCAttack, mgr.actorCache.ActorData.Refdata);
                    }
                }
            }
        }
        public float RemainingTime()
        {
            // Seconds left since the last Enter or RefreshDuration; it goes negative once the time
            // has passed, while Over turns true at exactly zero.
            return duration - (Time.time - beginTime);
        }
        public Transform GetHitTransform()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// True once at least duration seconds have passed since beginTime; a duration of 0 makes
        /// it true on the first check.
        /// </summary>
        public bool Over { get { return (Time.time - beginTime) >= duration; } }
        public UnderControl EffectType { get { return UnderControl.Betray; } }

        /// <summary>
        /// Move and rotation input are refused, while CanMove, attacks and skills remain allowed.
        /// </summary>
        public bool CanAcceptMoveInput { get { return false; } }
        public bool CanAcceptRotInput { get { return false; } }
        public bool CanMove { get { return true; } }
        public bool CanNormalAtk { get { return true; } }
        public bool CanCastSkill { get { return true; } }
        public bool CanSwitchCaptain { get { return false; } }
        public bool IsAcceptHitEffect { get { return true; } }
        public bool IsStopAnimator { get { return false; } }
        public Actor Caster { get{return __caster;} }
    }
}
