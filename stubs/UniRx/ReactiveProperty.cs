// Stand-in for UniRx.ReactiveProperty<T>: a value whose changes are pushed to subscribers, the current value first.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        static readonly IEqualityComparer<T> s_comparer = EqualityComparer<T>.Default;

        T m_value;
        readonly Subject<T> m_changed = new Subject<T>();
        bool m_disposed;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue)
        {
            m_value = initialValue;
        }

        public T Value
        {
            get { return m_value; }
            // Setting an equal value pushes nothing, as in UniRx, and this stub has no
            // SetValueAndForceNotify, which UniRx offers to push a value regardless.
            set
            {
                if (s_comparer.Equals(m_value, value))
                    return;
                SetValue(value);
                if (!m_disposed)
                    m_changed.OnNext(m_value);
            }
        }

        // Stores a new value; a subclass may adjust it first (the value it stores is the one pushed).
        protected virtual void SetValue(T value)
        {
            m_value = value;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (m_disposed)
            {
                observer.OnCompleted();
                return System.Reactive.Disposables.Disposable.Empty;
            }
            observer.OnNext(m_value);
            return m_changed.Subscribe(observer);
        }

        public void Dispose()
        {
            if (m_disposed)
                return;
            m_disposed = true;
            m_changed.OnCompleted();
            m_changed.Dispose();
        }

        public override string ToString()
        {
            return m_value == null ? "(null)" : m_value.ToString();
        }
    }
}
