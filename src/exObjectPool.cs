using System;
using System.Collections.Generic;

/// <summary>
/// Pool of objects made by its user: DirectCreate hands one in, Get takes an idle one out and
/// Release puts it back. The callbacks run as an object leaves or enters the idle stack.
/// </summary>
public class exObjectPool<T> where T : class
{
    private Stack<T> m_inactive = new Stack<T>();
    private Action<T> m_onGet;
    private Action<T> m_onRelease;

    public int countAll { get; private set; }

    public int countInactive
    {
        get { return m_inactive.Count; }
    }

    public int countActive
    {
        get { return countAll - countInactive; }
    }

    public exObjectPool(Action<T> _onGet, Action<T> _onRelease)
    {
        m_onGet = _onGet;
        m_onRelease = _onRelease;
    }

    /// <summary>
    /// A new object joins the pool idle, as if it had just been released.
    /// </summary>
    public void DirectCreate(T _item)
    {
        if (_item == null)
        {
            return;
        }
        countAll++;
        Release(_item);
    }

    /// <summary>
    /// Null when no object is idle: callers check countInactive and DirectCreate first.
    /// </summary>
    public T Get()
    {
        if (m_inactive.Count == 0)
        {
            return null;
        }
        T item = m_inactive.Pop();
        if (m_onGet != null)
        {
            m_onGet(item);
        }
        return item;
    }

    public void Release(T _item)
    {
        if (_item == null || m_inactive.Contains(_item))
        {
            return;
        }
        if (m_onRelease != null)
        {
            m_onRelease(_item);
        }
        m_inactive.Push(_item);
    }

    /// <summary>
    /// Destroys the idle objects; those still handed out are left to their users.
    /// </summary>
    public void Clear()
    {
        countAll = countActive;
        while (m_inactive.Count > 0)
        {
            UnityEngine.Object item = m_inactive.Pop() as UnityEngine.Object;
            UnityEngine.Component component = item as UnityEngine.Component;
            if (component != null)
            {
                UnityEngine.Object.Destroy(component.gameObject);
            }
            else if (item != null)
            {
                UnityEngine.Object.Destroy(item);
            }
        }
    }
}
