/*
 * Builds and runs an actor's body-state machine. On Awake it finds the Actor and ActorAttackedDeal
 * components and, once, creates a Normal state, a Show state and ten hit-reaction states that each
 * wrap a new processor. Every state is linked to every other by transitions guarded by the
 * target's check, and the checks read tags of the animator's base layer. Update ticks the machine
 * each frame, and Clear tears the states down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorFSM : FSMBase
{
    private Actor actorCache;
    private ActorAttackedDeal attackDeal;

    private bool fsmInited = false;
    private List<AnimatorState> stateList = new List<AnimatorState>();

    /// <summary>
    /// Links the new state both ways with each state already in the list, and each transition is
    /// guarded by its target's OnCheck, so any state can move to any other when that check passes.
    /// If a listed state has the same BodyState, the method returns without adding the new one.
    /// </summary>
    public void AddState(AnimatorState _newAnimatorState)
    {
        for (int i = 0; i < stateList.Count; i++)
        {
            AnimatorState l_state = stateList[i];
            if (l_state.BodyState == _newAnimatorState.BodyState)
                return;
            l_state.to(_newAnimatorState).when(_newAnimatorState.OnCheck);
            _newAnimatorState.to(l_state).when(l_state.OnCheck);
        }

        stateList.Add(_newAnimatorState);
    }

    private void CreateAttackedDealState<T>(EActorBodyState _state, Func<bool> _onCheck) where T : AttackedDealProcessorBase,new ()
    {
        // The processor gets the hit handler and the actor before its state is built. The state is
        // then handed back to it, so the processor and the state refer to each other.
        T l_processor = new T();
        l_processor.ActorAttackedDeal = attackDeal;
        l_processor.ActorCache = actorCache;

        AttackedDealState l_state = new AttackedDealState(l_processor, _state, stateMachine, _onCheck);
        l_processor.AtkDealState = l_state;

        // The state is registered with the hit handler only when an ActorAttackedDeal component
        // was found. It is added to the machine either way.
        if (attackDeal != null)
            attackDeal.attackedDealStateList.Add(l_state);
        AddState(l_state);
    }

    private void CreateNormalState(Func<bool> _onCheck) 
    {
        AnimatorState l_normal = new NormalState(EActorBodyState.Normal, actorCache, stateMachine,toNormal);
        // The Normal state becomes the machine's initial state, and its guard is toNormal whatever
        // check is passed in.
        stateMachine.initState = l_normal;
        AddState(l_normal);
    }

    private void CreateMoveState(Func<bool> _onCheck)
    {
        AnimatorState l_move = new MoveState(EActorBodyState.Move,actorCache , stateMachine,toMove);
        AddState(l_move);
    }

    private void CreateShowState(Func<bool> _onCheck) 
    {
        AnimatorState l_show = new ShowState(EActorBodyState.Show, actorCache, stateMachine,ToShow);
        AddState(l_show);
    }

    private void InitDefaultState() 
    {
        //创建默认状态
        CreateNormalState(toNormal);
        CreateShowState(toShow);
        
        //创建受击状态
        this.CreateAttackedDealState<KnockHurtStateProcessor>(EActorBodyState.Staggered,toHurt);
        this.CreateAttackedDealState<KnockBackStateProcessor>(EActorBodyState.KnockBack,toKnockBack);
        this.CreateAttackedDealState<KnockDownStateProcessor>(EActorBodyState.KnockDown,toKnockDown);
        this.CreateAttackedDealState<DeadStateProcessor>(EActorBodyState.Dead,toDead);
        this.CreateAttackedDealState<KnockFlyStateProcessor>(EActorBodyState.KnockFly,toKnockFly);
        this.CreateAttackedDealState<KnockJuggleStateProcessor>(EActorBodyState.Juggled,toJuggle);
        this.CreateAttackedDealState<LieStateProcessor>(EActorBodyState.Lie,toLie);
        this.CreateAttackedDealState<Lie2Standprocessor>(EActorBodyState.Lie2Stand,toStand);
        this.CreateAttackedDealState<BlackHoleStateProcessor>(EActorBodyState.BlackHole, toBlackHole);
        this.CreateAttackedDealState<VertigoStateProcessor>(EActorBodyState.Vertigo, toVertigo);
 
    }

    private bool ToShow()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.ShowTag);
    }

    private bool toHurt()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.HurtTag);
    }

    private bool toKnockBack()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.KnockBackTag);
    }

    private bool toKnockDown()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.KnockDownTag);
    }

    private bool toDead()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.DeadTag);
    }

    private bool toKnockFly()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.KnockFlyTag);
    }


    private bool toJuggle()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.KnockJuggleTag);
    }

    private bool toStand()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.Lie2StandTag);
    }

    private bool toLie()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.LieTag);
    }

    private bool toBlackHole()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.BlackHoleTag);
    }

    private bool toNormal()
    {
        // Normal is reached in two ways. One is when the base layer plays an Idle-tagged state
        // outside a layer-0 transition. The other is when the actor reports a normal animator and
        // a finished attack while playing neither a Show-tagged nor a Combined-tagged state.
        return (actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.IdleTag) && !actorCache.Animator.IsInTransition(0)) ||
            (actorCache.IsAnimatorNormal && actorCache.IsAttackComplete && !actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.ShowTag) && !actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.CombinedTag));
    }

    private bool toVertigo()
    {
        // Unlike the other guards, this one matches the animator state name rather than a tag.
        return actorCache.AnimatorStateInfo_BaseLayer.IsName(Actor.VertigoStateName);
    }

    private bool toShow()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.ShowTag);
    }

    private bool toMove()
    {
        return actorCache.AnimatorStateInfo_BaseLayer.IsTag(Actor.MoveTag);
    }

    public override void Init()
    {
        // Components are looked up on every call, but states are built only on the first call that
        // finds an Actor. A call without one leaves the machine empty until Init runs again.
        actorCache = transform.GetComponent<Actor>();
        attackDeal = transform.GetComponent<ActorAttackedDeal>();
        if (!fsmInited && actorCache != null)
        {
            InitDefaultState();
            fsmInited = true;
        }
    }

    private void Awake()
    {
        Init();
    }

    private void Update()
    {
        Tick();
    }

    public void Clear()
    {
        for (int i = 0; i < stateList.Count; i++)
        {
            stateList[i].ClearCurrentStatesRecursively();
        }
        // The list is emptied but fsmInited stays true, so a later Init does not rebuild the
        // states.
        stateList.Clear();
        StopFSM();
    }
}
