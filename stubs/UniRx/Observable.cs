// Stand-in for UniRx's Subscribe and operator extensions, handed on to System.Reactive.
using System;

// The game calls Subscribe(onNext) on its reactive fields also from files that import no namespace
// beyond UnityEngine, so these extensions sit in the global namespace.
public static class ObservableExtensions
{
    public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
    {
        return System.ObservableExtensions.Subscribe(source, onNext);
    }
}

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return System.Reactive.Linq.Observable.Where(source, predicate);
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return System.Reactive.Linq.Observable.Select(source, selector);
        }

        public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources)
        {
            return System.Reactive.Linq.Observable.Switch(sources);
        }
    }
}
