/*
 * Base class for the actor's animator-driven states. It names the fsm state after its body state
 * and routes the enter, per-frame and exit callbacks to methods subclasses can override. It also
 * keeps the guard used when other states link to it.
 */
using System;
using UnityEngine;
using fsm;

public class AnimatorState : fsm.State
{
    protected Actor actorCache;
    protected EActorBodyState bodyState;
    protected Func<bool> onCheck;
    private bool syncGroundHeight = true;

    public AnimatorState(EActorBodyState _bodyState, Actor _actor, State _parent,Func<bool> _onCheck) : base(_bodyState.ToString(), _parent)
    {   
        // A null actor is only logged, and construction goes on with it.
        if (_actor == null)
        {
            CatDebugger.LogError("Actor 为空");
        }
        actorCache = _actor;
        bodyState = _bodyState;
        onEnter = Enter;
        onAction = Action;
        onExit = Exit;
        onCheck = _onCheck;
    }

    public EActorBodyState BodyState
    {
        get { return bodyState; }
    }

    public Func<bool> OnCheck
    {
        get { return onCheck; }
    }

    protected virtual void Enter(State _exit, State _enter)
    {
        actorCache.SetActorState(bodyState,true);
        // Each entry resets SyncGroundHeight to true, so when a subclass clears it, that lasts for
        // one stay only.
        SyncGroundHeight = true;
    }

    protected virtual void Action(State _state) 
    {
           
    }

    protected virtual void Exit(State _exit, State _enter)
    {
       
    }

    public AnimatorStateTransition to(AnimatorState _targetState)
    {
        AnimatorStateTransition l_transition;
        // The transition is stored on this state and returned, so a guard can be chained with
        // when.
        l_transition = new AnimatorStateTransition
        {
            source = this,
            target = _targetState
        };
        transitionList.Add(l_transition);
        return l_transition;
    }

    public bool SyncGroundHeight
    {
        get { return syncGroundHeight; }
        protected set { syncGroundHeight = value; }
    }
}
