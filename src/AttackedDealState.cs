/*
 * Animator state shared by every attacked-deal body state. It delegates enter, action, exit and
 * hurt presentation to its processor and adds the bookkeeping around them. Entering clears a
 * pending next state once it is reached, and actions pause during hit stop. When certain
 * displacement states end, the final position is synced to the network hero.
 */
using UnityEngine;
using System;

// Attacked Deal State, react for kindsof atrribute damage, such "HURT", "KnockDown", "Fly", "BlackHoleAttacked", "KnockBack"等
public class AttackedDealState : AnimatorState, ICatGameInputHandler, ISwitchCaptain
{
    public AttackedDealProcessorBase processor = null;
    ActorAttackedDeal atkDeal = null;

    /// <summary>
    /// Actor and ActorAttackedDeal are read from the processor, so both must be set on it before
    /// the state is built.
    /// </summary>
    public AttackedDealState(AttackedDealProcessorBase _process, EActorBodyState _actorState, fsm.State _parent, Func<bool> _onCheck) : base(_actorState, _process.ActorCache, _parent, _onCheck)
    {
        processor = _process;
        actorCache = processor.ActorCache;
        atkDeal = processor.ActorAttackedDeal;
        bodyState = _actorState;
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        processor.DoEnter(_enter as AnimatorState, _exit as AnimatorState);

        // A pending NextAtkDealState equal to this body state has now been reached, so it is
        // cleared together with WaitForHitPresent, which lets Action run again.
        if (atkDeal.NextAtkDealState == processor.AtkDealState.bodyState)
        {
            atkDeal.NextAtkDealState = EActorBodyState.None;
            atkDeal.WaitForHitPresent = false;
        }

        SyncGroundHeight = processor.SyncGroundHeight;
    }

    protected override void Action(fsm.State _state)
    {
        //防止Player Actor在受击停格阶段的时候继续执行本帧行为 see: NetHero.HitStop() 
        if (actorCache != null && atkDeal != null && atkDeal.WaitForHitPresent)
            return;
        processor.DoAction(_state as AnimatorState);
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        processor.DoExit(_enter as AnimatorState, _exit as AnimatorState);
        AttackedDealState atkState = _exit as AttackedDealState;
        if (atkState != null)
        {
            // After KnockBack, Lie2Stand or BlackHole the position and facing go to the NetHero
            // through OnFSSkillHitStop, unless the pending next state is another displacing state
            // that will move the actor again.
            bool needSendSync = atkState.bodyState == EActorBodyState.KnockBack || atkState.bodyState == EActorBodyState.Lie2Stand || atkState.bodyState == EActorBodyState.BlackHole;
            if(needSendSync)
            {
                bool needSkip = false;
                switch (actorCache.AttackedDeal.NextAtkDealState)
                {
                    case EActorBodyState.KnockBack:
                    case EActorBodyState.KnockDown:
                    case EActorBodyState.KnockFly:
                    case EActorBodyState.Juggled:
                    case EActorBodyState.BlackHole:
                        needSkip = true;
                        break;
                    default:
                        break;
                }
                if (!needSkip)
                {
                    NetHero hero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)actorCache.InstId);
                    Vector3 pos = actorCache.Position;
                    if(hero!=null)
                    {
                        hero.OnFSSkillHitStop(pos.x, pos.z, actorCache.transform.eulerAngles.y);
                    }
                }
            }
        }
    }

    public void HurtPresentation(AttackInfo _attackInfo)
    {
        // Speed is reset before the processor reacts, since knock-back stagger and knock-fly can
        // leave the animator slowed or frozen.
        actorCache.AnimatorSpeed = 1.0f;
        processor.DoHurtPresentation(_attackInfo);
    }
}
