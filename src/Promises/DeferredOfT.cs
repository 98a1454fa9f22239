/*
 * A promise that settles once, resolved or rejected, with a value of type T. Callbacks added while
 * pending wait in a list. Settle runs them in order once the state is set, and Add runs later ones
 * at once. Done runs on resolve, Fail on reject and Always on both. Then returns a new deferred
 * that follows the promise its function returns.
 */
using System;
using System.Collections.Generic;

namespace Promises
{
    /// <summary>
    /// Settles once: Resolve or Reject after the first call does nothing. Callbacks run in the
    /// order they were added, when the deferred settles or at once if it already has, each with
    /// the value it settled with. Then's function runs either way.
    /// </summary>
    public class Deferred<T> : Promise<T>
    {
        private enum State
        {
            Pending,
            Resolved,
            Rejected
        }

        private State m_state = State.Pending;
        private T m_value;
        /// <summary>
        /// Holds only callbacks still waiting; Settle empties it.
        /// </summary>
        private readonly List<Callback> m_callbacks = new List<Callback>();

        public bool IsResolved { get { return m_state == State.Resolved; } }

        public bool IsRejected { get { return m_state == State.Rejected; } }

        /// <summary>
        /// True once the deferred is either resolved or rejected.
        /// </summary>
        public bool IsFulfilled { get { return m_state != State.Pending; } }

        public void Resolve(T value)
        {
            Settle(State.Resolved, value);
        }

        /// <summary>
        /// Reject carries a T as well, so failure callbacks get a value of the same type as success
        /// ones.
        /// </summary>
        public void Reject(T value)
        {
            Settle(State.Rejected, value);
        }

        public Promise Done(Action callback)
        {
            return Add(callback, Callback.Condition.Success, false);
        }

        public Promise Fail(Action callback)
        {
            return Add(callback, Callback.Condition.Fail, false);
        }

        public Promise Always(Action callback)
        {
            return Add(callback, Callback.Condition.Always, false);
        }

        public Promise<T> Done(Action<T> callback)
        {
            return Add(callback, Callback.Condition.Success, false);
        }

        /// <summary>
        /// The callbacks are added in order, each running at once if the deferred has already
        /// settled.
        /// </summary>
        public Promise<T> Done(IEnumerable<Action<T>> callbacks)
        {
            foreach (Action<T> callback in callbacks)
                Done(callback);
            return this;
        }

        public Promise<T> Fail(Action<T> callback)
        {
            return Add(callback, Callback.Condition.Fail, false);
        }

        public Promise<T> Fail(IEnumerable<Action<T>> callbacks)
        {
            foreach (Action<T> callback in callbacks)
                Fail(callback);
            return this;
        }

        public Promise<T> Always(Action<T> callback)
        {
            return Add(callback, Callback.Condition.Always, false);
        }

        public Promise<T> Always(IEnumerable<Action<T>> callbacks)
        {
            foreach (Action<T> callback in callbacks)
                Always(callback);
            return this;
        }

        /// <summary>
        /// When getNextPromise returns null, the returned promise settles the way this one did.
        /// </summary>
        public Promise Then(Func<Promise> getNextPromise)
        {
            // Example: if this deferred rejects and getNextPromise returns a promise that
            // resolves, next resolves. The chain runs on either outcome because it is added as
            // Always.
            Deferred next = new Deferred();
            Func<Promise> chain = () =>
            {
                Promise promise = getNextPromise();
                // With no next promise, next copies this deferred's outcome and passes null as its
                // value.
                if (promise == null)
                    SettleLike(next, null);
                else
                {
                    promise.Done(() => next.Resolve(null));
                    promise.Fail(() => next.Reject(null));
                }
                return promise;
            };
            // Passing true makes Run call the chain as a Func<Promise>; the promise it returns is
            // dropped there.
            Add(chain, Callback.Condition.Always, true);
            return next;
        }

        public Promise<TNext> Then<TNext>(Func<Promise<TNext>> getNextPromise)
        {
            Deferred<TNext> next = new Deferred<TNext>();
            Func<Promise> chain = () =>
            {
                Promise<TNext> promise = getNextPromise();
                if (promise == null)
                    SettleLike(next, default(TNext));
                else
                {
                    promise.Done(value => next.Resolve(value));
                    promise.Fail(value => next.Reject(value));
                }
                return promise;
            };
            Add(chain, Callback.Condition.Always, true);
            return next;
        }

        private void SettleLike<TNext>(Deferred<TNext> next, TNext value)
        {
            if (IsResolved)
                next.Resolve(value);
            else
                next.Reject(value);
        }

        private Deferred<T> Add(Delegate del, Callback.Condition cond, bool returnValue)
        {
            Callback callback = new Callback(del, cond, returnValue);
            // While pending the callback waits; after settling it runs now, so late subscribers
            // still get the value.
            if (m_state == State.Pending)
                m_callbacks.Add(callback);
            else
                Run(callback);
            return this;
        }

        private void Settle(State state, T value)
        {
            // A second Resolve or Reject is ignored, and the first value is kept.
            if (m_state != State.Pending)
                return;
            m_state = state;
            m_value = value;
            // A callback may add more; those run at once since the state is already set.
            Callback[] callbacks = m_callbacks.ToArray();
            // Cleared before running, so nothing is left queued once the deferred has settled.
            m_callbacks.Clear();
            foreach (Callback callback in callbacks)
                Run(callback);
        }

        private void Run(Callback callback)
        {
            // A callback for the other outcome is skipped and dropped; Always passes both checks.
            if (callback.Cond == Callback.Condition.Success && m_state != State.Resolved)
                return;
            if (callback.Cond == Callback.Condition.Fail && m_state != State.Rejected)
                return;
            // Then chains are the only Func callbacks. Of the rest, Action<T> gets the value and
            // the others are called with no argument.
            if (callback.IsReturnValue)
                ((Func<Promise>)callback.Del)();
            else if (callback.Del is Action<T>)
                ((Action<T>)callback.Del)(m_value);
            else
                ((Action)callback.Del)();
        }
    }
}
