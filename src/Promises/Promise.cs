using System;
using System.Collections.Generic;
using UnityEngine;

namespace Promises
{
    /// <summary>
    /// Done, Fail and Always return a Promise so that calls can be chained one after another.
    /// </summary>
    public interface Promise
    {
        // When resolved
        Promise Done(Action callback);

        // When rejected
        Promise Fail(Action callback);

        // Always called when either resolved or rejected
        Promise Always(Action callback);

        /// <summary>
        /// Then simply allows chaining.  The specified function will be called when the deferred is resolved or rejected.
        /// If the target supplied in getNextPromise returns a Promise, then the promise returned by Then will not
        /// be marked as resolved or rejected until that Promise is resolved or rejected.
        /// </summary>
        Promise Then(Func<Promise> getNextPromise);

        /// <summary>
        /// This is the typed form of Then; the resulting promise carries the T value produced by
        /// the next promise.
        /// </summary>
        Promise<T> Then<T>(Func<Promise<T>> getNextPromise);

        /// <summary>
        /// IsRejected and IsResolved report the two possible final outcomes of the promise.
        /// </summary>
        bool IsRejected
        {
            get;
        }

        bool IsResolved
        {
            get;
        }

        bool IsFulfilled
        {
            get;
        }

    }

    /// <summary>
    /// The new Done, Fail and Always hide the untyped Action overloads, so callers holding a
    /// Promise&lt;T&gt; get the typed callback by default.
    /// </summary>
    public interface Promise<T> : Promise
    {
        // When resolved
        new Promise<T> Done(Action<T> callback);

        // For those who want multiparam callbacks
        Promise<T> Done(IEnumerable<Action<T>> callbacks);

        // When rejected
        new Promise<T> Fail(Action<T> callback);
        /// <summary>
        /// The IEnumerable overloads register several callbacks at once, each receiving the same T
        /// value.
        /// </summary>
        Promise<T> Fail(IEnumerable<Action<T>> callbacks);

        // Either way
        new Promise<T> Always(Action<T> callback);
        Promise<T> Always(IEnumerable<Action<T>> callbacks);

    }//eof Promise<T>
}
