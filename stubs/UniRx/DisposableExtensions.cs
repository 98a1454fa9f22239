// Stand-in for UniRx's AddTo: a subscription disposed when its GameObject is destroyed.
using System;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableDestroyTrigger trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
                trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            trigger.m_disposables.Add(disposable);
            return disposable;
        }
    }

    internal sealed class ObservableDestroyTrigger : MonoBehaviour
    {
        internal readonly CompositeDisposable m_disposables = new CompositeDisposable();

        void OnDestroy()
        {
            m_disposables.Dispose();
        }
    }
}
