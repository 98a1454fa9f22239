using System;

namespace fsm
{
    /// <summary>
    /// An edge from source to target, taken on the first tick its check returns true.
    /// </summary>
    public class Transition
    {
        public State source;
        public State target;
        public Func<bool> onCheck;
    }
}
