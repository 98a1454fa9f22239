// Stand-in for UniRx's collection and dictionary change events.
namespace UniRx
{
    /// <summary>
    /// ToString gives only the type name in these stubs; UniRx's events format their index and
    /// values.
    /// </summary>
    public struct CollectionAddEvent<T>
    {
        public int Index { get; }
        public T Value { get; }

        public CollectionAddEvent(int index, T value)
        {
            Index = index;
            Value = value;
        }
    }

    public struct CollectionRemoveEvent<T>
    {
        public int Index { get; }
        public T Value { get; }

        public CollectionRemoveEvent(int index, T value)
        {
            Index = index;
            Value = value;
        }
    }

    public struct CollectionReplaceEvent<T>
    {
        public int Index { get; }
        public T OldValue { get; }
        public T NewValue { get; }

        public CollectionReplaceEvent(int index, T oldValue, T newValue)
        {
            Index = index;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    public struct DictionaryAddEvent<TKey, TValue>
    {
        public TKey Key { get; }
        public TValue Value { get; }

        public DictionaryAddEvent(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }
    }

    public struct DictionaryReplaceEvent<TKey, TValue>
    {
        public TKey Key { get; }
        public TValue OldValue { get; }
        public TValue NewValue { get; }

        public DictionaryReplaceEvent(TKey key, TValue oldValue, TValue newValue)
        {
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
