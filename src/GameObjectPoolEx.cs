using UnityEngine;

/// <summary>
/// WidgetPool for whole objects: a recycled object is hidden and kept, up to the pool's size.
/// </summary>
public class GameObjectPoolEx
{
    private WidgetPool<Transform> m_pool;

    public GameObjectPoolEx(int _maxCount)
    {
        m_pool = new WidgetPool<Transform>(_maxCount);
    }

    public GameObject Require(GameObject _parent, GameObject _prefab, bool _resetPos = true)
    {
        Transform item = m_pool.Require(_parent, _prefab, _resetPos);
        return item != null ? item.gameObject : null;
    }

    public void Recycle(GameObject _obj, bool _destroy = false)
    {
        if (_obj != null)
        {
            m_pool.Recycle(_obj.transform, _destroy);
        }
    }

    public void ToggleDisplay(bool _open)
    {
        m_pool.ToggleDisplay(_open);
    }
}
