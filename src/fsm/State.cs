using System;
using System.Collections.Generic;

namespace fsm
{
    /// <summary>
    /// A state of a hierarchical state machine. A state with sub-states runs one of them at a time,
    /// starting from initState; each tick the running sub-state either follows the first of its
    /// transitions whose check passes, or runs its action.
    /// </summary>
    public class State
    {
        public string name;
        public State parent;
        public State initState;

        public Action<State, State> onEnter;
        public Action<State> onAction;
        public Action<State, State> onExit;

        public List<Transition> transitionList = new List<Transition>();

        protected List<State> currentStates = new List<State>();

        public State(string _name, State _parent = null)
        {
            name = _name;
            parent = _parent;
        }

        public List<State> CurrentStates
        {
            get { return currentStates; }
        }

        /// <summary>
        /// Whether _state runs among this state's sub-states, or at any depth below when _recursively.
        /// </summary>
        public bool IsActiveState(State _state, bool _recursively)
        {
            for (int i = 0; i < currentStates.Count; i++)
            {
                if (currentStates[i] == _state || (_recursively && currentStates[i].IsActiveState(_state, true)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Forgets the running sub-states at every depth without calling their exit.
        /// </summary>
        public void ClearCurrentStatesRecursively()
        {
            for (int i = 0; i < currentStates.Count; i++)
            {
                currentStates[i].ClearCurrentStatesRecursively();
            }
            currentStates.Clear();
        }

        internal void Enter(State _exit)
        {
            if (onEnter != null)
            {
                onEnter(_exit, this);
            }
            if (initState != null)
            {
                currentStates.Add(initState);
                initState.Enter(null);
            }
        }

        internal void Exit(State _enter)
        {
            for (int i = currentStates.Count - 1; i >= 0; i--)
            {
                currentStates[i].Exit(null);
            }
            currentStates.Clear();
            if (onExit != null)
            {
                onExit(this, _enter);
            }
        }

        /// <summary>
        /// One tick of the running sub-states.
        /// </summary>
        internal void UpdateCurrentStates()
        {
            State[] states = currentStates.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                State state = states[i];
                Transition fired = null;
                for (int j = 0; j < state.transitionList.Count; j++)
                {
                    Transition transition = state.transitionList[j];
                    if (transition.onCheck != null && transition.onCheck())
                    {
                        fired = transition;
                        break;
                    }
                }

                if (fired != null && fired.target != null)
                {
                    state.Exit(fired.target);
                    int index = currentStates.IndexOf(state);
                    if (index >= 0)
                    {
                        currentStates[index] = fired.target;
                    }
                    else
                    {
                        currentStates.Add(fired.target);
                    }
                    fired.target.Enter(state);
                }
                else
                {
                    if (state.onAction != null)
                    {
                        state.onAction(state);
                    }
                    state.UpdateCurrentStates();
                }
            }
        }
    }
}
