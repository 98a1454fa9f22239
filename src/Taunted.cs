/*
 * Implements taunt. Outside Online gameplay, the taunted actor has its AI turned off unless it is
 * the main hero. Each frame it is steered toward the taunting actor and attacks it with a chosen
 * skill once it is within range. Enter picks the skill and the stopping distance, Process runs a
 * two-state chase and attack loop driven by distance, and Exit restores AI and plays an end
 * effect. In Online gameplay only the visual effects are handled. The control ends when time runs
 * out or when the mocker is null, has no ActorData or is dead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 嘲讽
/// </summary>
public partial class UnderControlManager
{
    class Taunted : IRestrict, IUnderControl
    {
        UnderControlManager __mgr;
        float __beginTime;
        float __duration;

        int __ctrl_effect_id;
        /// <summary>
        /// Taunting actor; Over and Process read it every frame, and Caster returns it.
        /// </summary>
        Actor __mocker;

        /// <summary>
        /// Skill used for the attack; -1 when the actor has none.
        /// </summary>
        int skillId;
        /// <summary>
        /// Distance at which the chase stops; 0 when no skill or mocker was found.
        /// </summary>
        float keep_dis;

        /// <summary>
        /// Process sets this at the end of each call and acts on it at the start of the next call,
        /// so each decision takes effect one frame later.
        /// </summary>
        byte _status = 0; // 0：还没有决定下一行为 1：继续移动 2：攻击

        GameObject __Effect;
        GameObject __Head_Effect;
        public Taunted(UnderControlManager _mgr, Actor _mocker, int _ctrl_effect_id = 0)
        {
            __mgr = _mgr;
            __mocker = _mocker;
            _status = 0;
            __ctrl_effect_id = _ctrl_effect_id;
        }
        public void Enter(float _duration)
        {
            __duration = _duration;
            __beginTime = Time.time;
            //Online无需处理
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            {
                if (__mocker == null)
                {
                    CatDebugger.LogError("嘲讽者不存在");
                }
                // The main hero keeps its AI setting; only other actors are handed over to this
                // steering.
                if (__mgr.actorCache.InstId != Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                {
                    __mgr.actorCache.EnableAIControl(false);
                }
                //获取第一个普通攻击skillId,为空则-1:没有
                skillId = -1;
                // Normal attacks take priority, and the moba skill table is used only when no
                // normal attack exists. In each case the first entry the dictionary enumerates is
                // taken.
                if (__mgr.actorCache.ActorData.SkillMgr.normalAttackInfoDict.Count > 0)
                {
                    Dictionary<int, ActorSkillInfo>.Enumerator enumerator = __mgr.actorCache.ActorData.SkillMgr.normalAttackInfoDict.GetEnumerator();
                    enumerator.MoveNext();
                    skillId = enumerator.Current.Value.SkillId;
                }
                else if (__mgr.actorCache.ActorData.SkillMgr.mobaSkillInfoDict.Count > 0)
                {
                    Dictionary<int, ActorSkillInfo>.Enumerator enumerator = __mgr.actorCache.ActorData.SkillMgr.mobaSkillInfoDict.GetEnumerator();
                    enumerator.MoveNext();
                    skillId = enumerator.Current.Value.SkillId;
                }
                if (skillId == -1 || __mocker == null)
                {
                    keep_dis = 0;
                }
                else
                {
                    // The stopping distance is both radii plus the skill range. Distance_f is
                    // stored in ten-thousandths, so for example radii 0.5 and 0.5 plus 15000 give
                    // 2.5. A null mocker never reaches here; it keeps a distance of 0.
                    keep_dis = __mgr.actorCache.GetRadius() + __mocker.GetRadius() + RefSkill.GetRefData(skillId).Distance_f / 10000;
                }
            }
            
            // The effects below are played in every gameplay type, Online included.
            if (__ctrl_effect_id == 0)
            {
                return;
            }

            RefBuffEffect refBuffEffect = RefBuffEffect.GetRefData(__ctrl_effect_id);
            if (refBuffEffect == null)
            {
                return;
            }
            // EffectName and StartEffect both attach at the mount point and are repositioned each
            // frame in Process.
            if (!string.IsNullOrEmpty(refBuffEffect.EffectName))
            {
                __Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(__mgr.actorCache.MountPoint.gameObject, refBuffEffect.EffectName, __mgr.actorCache.ActorData.Refdata.BuffVector, __mgr.actorCache.ActorData.Refdata.BuffScale);
            }
            if (!string.IsNullOrEmpty(refBuffEffect.StartEffect))
            {
                __Head_Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(__mgr.actorCache.MountPoint.gameObject, refBuffEffect.StartEffect, __mgr.actorCache.ActorData.Refdata.BuffVector, __mgr.actorCache.ActorData.Refdata.BuffScale);
            }
        }
        public void RefreshDuration(float _duration)
        {
            __beginTime = Time.time;
            __duration = _duration;
        }
        public Transform GetHitTransform()
        {
            throw new NotImplementedException();
        }
        public void Process()
        {
            // Returns early when the mocker is null, has no ActorData or is dead; these same cases
            // make Over true.
            if (__mocker == null || __mocker.ActorData == null || __mocker.ActorData.IsDead())
            {
                return;
            }
            //Online无需处理
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            {
                if (__mocker == null || __mocker.ActorData.IsDead())
                {
                    __beginTime = Time.time;
                }
                // Steering stops once the duration has passed, before the manager removes the
                // control.
                if ((Time.time - __beginTime) > __duration)
                {
                    return;
                }

                switch (_status)
                {
                    // Chase: face the mocker and run straight at it.
                    case 1:
                        Vector3 dir = (__mocker.Position - __mgr.actorCache.Position).normalized;
                        __mgr.actorCache.FaceDirectionImmediately(dir);
                        __mgr.actorCache.PushAct(ActionCmd.RunForward());
                        __mgr.actorCache.RefreshAct();
                        break;
                    // Attack: target the mocker with the chosen skill. The attack aimed one step
                    // ahead of the actor is used only when TargetActor reads back null.
                    case 2:
                        __mgr.actorCache.TargetActor = __mocker;
                        if (__mgr.actorCache.TargetActor != null)
                        {
                            __mgr.actorCache.PushAct(ActionCmd.Attack(__mgr.actorCache.TargetActor, skillId));
                        }
                        else
                        {
                            __mgr.actorCache.PushAct(ActionCmd.Attack(__mgr.actorCache.Position + __mgr.actorCache.Direction, skillId));
                        }
                        __mgr.actorCache.RefreshAct();
                        break;
                }

                float distance = Vector3.Distance(__mgr.actorCache.Position, __mocker.Position);
                // Worked numbers: with keep_dis 2.5 the threshold is 2.6. At distance 2.7 the
                // status becomes 1 and the next frame runs toward the mocker. At 2.55 the actor is
                // told to stand, the status becomes 2 and the next frame attacks. Stand is pushed
                // only on the switch into 2, and the actor keeps attacking until the gap reaches
                // 2.6 again.
                if (distance >= keep_dis + 0.1f)
                {
                    _status = 1;
                }
                else if (_status != 2)
                {
                    __mgr.actorCache.PushAct(ActionCmd.Stand());
                    __mgr.actorCache.RefreshAct();
                    _status = 2;
                }
            }
            // Both effects follow the mount point plus BuffVector, in Online gameplay too.
            if (__Effect != null)
            {
                __Effect.transform.position = __mgr.actorCache.MountPoint.position + __mgr.actorCache.ActorData.Refdata.BuffVector;
            }
            if (__Head_Effect != null)
            {
                __Head_Effect.transform.position = __mgr.actorCache.MountPoint.position + __mgr.actorCache.ActorData.Refdata.BuffVector;
            }
        }
        
        public void Exit()
        {
            // The effects are stopped in every gameplay type, including when the actor is dead.
            if (__Head_Effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__Head_Effect);
            }
            if (__Effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__Effect);
            }
            //Online无需处理
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online && __mgr.actorCache != null && !__mgr.actorCache.ActorData.IsDead())
            {
                if (__mgr.actorCache.InstId != Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                {
                    __mgr.actorCache.EnableAIControl(true);
                }
                // Clears any queued hit reaction before the actor returns to normal behaviour.
                __mgr.actorCache.AttackedDeal.NextAtkDealState = EActorBodyState.None;
                //播放结束效果
                if (__ctrl_effect_id == 0)
                {
                    return;
                }
                RefBuffEffect refBuffEffect = RefBuffEffect.GetRefData(__ctrl_effect_id);
                if (refBuffEffect == null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(refBuffEffect.EndEffect))
                {
                    // The end effect's returned object is not kept.
                    Singleton<SFXPlay>.Instance.PlayBuffEffect(__mgr.actorCache.MountPoint.gameObject, refBuffEffect.EndEffect, __mgr.actorCache.ActorData.Refdata.BuffVector);
                }
            }
        }
        public float RemainingTime()
        {
            return __duration - (Time.time - __beginTime);
        }


        public bool Over
        {
            get
            {
                // Beyond the timer, losing the mocker or its death ends the taunt on the manager's
                // next pass.
                return (Time.time - __beginTime) >= __duration || __mocker == null || __mocker.ActorData == null || __mocker.ActorData.IsDead();
            }
        }
        public UnderControl EffectType { get { return UnderControl.Taunted; } }
        public Actor Caster { get { return __mocker; } }

        /// <summary>
        /// Move, attack and skill flags stay true so that the steering can act, while player move
        /// and rotation input are refused; captain switching stays allowed.
        /// </summary>
        public bool CanMove { get { return true; } }
        public bool CanNormalAtk { get { return true; } }
        public bool CanCastSkill { get { return true; } }
        public bool IsAcceptHitEffect { get { return true; } }
        public bool IsStopAnimator { get { return false; } }
        public bool CanSwitchCaptain { get { return true; } }
        public bool CanAcceptMoveInput { get { return false; } }
        public bool CanAcceptRotInput { get { return false; } }
    }
}
