// Stand-in for UniRx.ReactiveCollection<T>: a list that pushes its adds, removes and replaces.
using System;
using System.Collections.ObjectModel;
using System.Reactive.Subjects;

namespace UniRx
{
    /// <summary>
    /// Clear empties the list without pushing any event in this stub, since ClearItems is not
    /// overridden; UniRx's ReactiveCollection announces a clear through its reset stream.
    /// </summary>
    public class ReactiveCollection<T> : Collection<T>
    {
        readonly Subject<CollectionAddEvent<T>> m_add = new Subject<CollectionAddEvent<T>>();
        readonly Subject<CollectionRemoveEvent<T>> m_remove = new Subject<CollectionRemoveEvent<T>>();
        readonly Subject<CollectionReplaceEvent<T>> m_replace = new Subject<CollectionReplaceEvent<T>>();

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            m_add.OnNext(new CollectionAddEvent<T>(index, item));
        }

        protected override void RemoveItem(int index)
        {
            T old = this[index];
            base.RemoveItem(index);
            m_remove.OnNext(new CollectionRemoveEvent<T>(index, old));
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            m_replace.OnNext(new CollectionReplaceEvent<T>(index, old, item));
        }

        public IObservable<CollectionAddEvent<T>> ObserveAdd() { return m_add; }

        public IObservable<CollectionRemoveEvent<T>> ObserveRemove() { return m_remove; }

        public IObservable<CollectionReplaceEvent<T>> ObserveReplace() { return m_replace; }
    }
}
