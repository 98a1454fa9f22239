// Stand-in for UniRx.ReactiveDictionary<TKey, TValue>: a dictionary that pushes the replacing of a value under a key it holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public class ReactiveDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        readonly Dictionary<TKey, TValue> m_inner = new Dictionary<TKey, TValue>();
        readonly Subject<DictionaryReplaceEvent<TKey, TValue>> m_replace = new Subject<DictionaryReplaceEvent<TKey, TValue>>();

        public TValue this[TKey key]
        {
            get { return m_inner[key]; }
            set
            {
                TValue old;
                bool replaced = m_inner.TryGetValue(key, out old);
                m_inner[key] = value;
                // Storing a key that was absent pushes nothing in this stub, whereas UniRx's
                // ReactiveDictionary pushes an add event for it.
                if (replaced)
                    m_replace.OnNext(new DictionaryReplaceEvent<TKey, TValue>(key, old, value));
            }
        }

        public int Count { get { return m_inner.Count; } }
        public Dictionary<TKey, TValue>.KeyCollection Keys { get { return m_inner.Keys; } }
        public Dictionary<TKey, TValue>.ValueCollection Values { get { return m_inner.Values; } }
        ICollection<TKey> IDictionary<TKey, TValue>.Keys { get { return m_inner.Keys; } }
        ICollection<TValue> IDictionary<TKey, TValue>.Values { get { return m_inner.Values; } }
        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly { get { return false; } }

        /// <summary>
        /// Add, Remove and Clear push nothing in this stub; UniRx's ReactiveDictionary pushes an
        /// add, remove or reset event for them.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            m_inner.Add(key, value);
        }

        public bool Remove(TKey key) { return m_inner.Remove(key); }
        public void Clear() { m_inner.Clear(); }
        public bool ContainsKey(TKey key) { return m_inner.ContainsKey(key); }
        public bool TryGetValue(TKey key, out TValue value) { return m_inner.TryGetValue(key, out value); }
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator() { return m_inner.GetEnumerator(); }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) { Add(item.Key, item.Value); }
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)m_inner).Contains(item); }
        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int index) { ((ICollection<KeyValuePair<TKey, TValue>>)m_inner).CopyTo(array, index); }
        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)m_inner).Remove(item); }
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator() { return m_inner.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_inner.GetEnumerator(); }

        public IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace() { return m_replace; }
    }
}
