/*
 * A generic pool of UI widgets identified by a component type T. gameObjecPool holds every widget
 * the pool has created, displayList holds those handed out by Require, and hideList holds those
 * returned by Recycle that wait for reuse. Require takes the first hidden widget if there is one,
 * or else instantiates the prefab under the parent. Recycle takes a widget out of use and either
 * hides and unparents it or destroys it. It also destroys the widget whenever the pool has grown
 * past maxCount. The count properties first drop entries whose objects Unity has destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池
/// </summary>
public class WidgetPool<T> where T : Component
{
    /// <summary>
    /// 列表的最大长度，超过这个长度就会删除隐藏的对象
    /// </summary>
    private int maxCount;
    /// <summary>
    /// 对象池内可供使用的对象队列
    /// </summary>
    private List<T> gameObjecPool = new List<T>();
    /// <summary>
    /// 正在使用的对象队列
    /// </summary>
    private List<T> displayList = new List<T>();
    /// <summary>
    /// 当前已经隐藏的对象
    /// </summary>
    private List<T> hideList = new List<T>();
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_maxCount">0 means no max count</param>
    public WidgetPool(int _maxCount = 8)
    {
        // A value of 0 turns off the size limit that Recycle checks.
        this.maxCount = _maxCount;
    }

    /// <summary>
    /// 对象池内对象的总数量
    /// </summary>
    public int Count
    {
        get
        {
            //对象池的总数量、即 使用中的队列+未使用的队列的总数
            //筛选掉已经被GC的对象，否则可能引发空指针异常
            gameObjecPool.RemoveAll(delegate (T _widget)
            {
                return _widget == null;
            });

            return gameObjecPool.Count;
        }
    }

    /// <summary>
    /// 隐藏的数量
    /// </summary>
    public int HideCount
    {
        get
        {
            //未使用的队列的总数
            //筛选掉已经被GC的对象，否则可能引发空指针异常
            hideList.RemoveAll(delegate (T _widget)
            {
                return _widget == null;
            });

            return hideList.Count;
        }
    }

    //正在使用的数量
    public int DisplayCount
    {
        get
        {
            //正在使用的队列的总数
            //筛选掉已经被GC的对象，否则可能引发空指针异常
            displayList.RemoveAll(delegate (T _widget)
            {
                return _widget == null;
            });

            return displayList.Count;
        }
    }

    /// <summary>
    /// 回收某个对象
    /// </summary>
    /// <param name="_obj">被回收的对象deleteObject</param>
    /// <param name="_destroy">是否彻底删掉，如果不删则放入对象池内供继续使用</param>
    public void Recycle(T _obj, bool _destroy = false)
    {
        //从使用队列中去掉
        displayList.Remove(_obj);
        // The removal from displayList comes before this check, so a widget that is already
        // destroyed still leaves the in-use list.
        if (_obj == null || _obj.gameObject == null)
        {
            return;
        }

        //如果对象池总数超过最大值，则必须彻底删除
        if (maxCount > 0 && Count > maxCount)
            _destroy = true;

        if (_destroy)
        {
            //如果要删掉 则两个队列均清除
            hideList.Remove(_obj);
            _obj.gameObject.Destroy();

            //对象池下的 数量
            gameObjecPool.Remove(_obj);
        }
        else
        {
            // Skipping a widget that is already hidden stops it from appearing twice in hideList
            // and being handed out twice by Require.
            if (hideList.Contains(_obj))
            {
                return;
            }

            // 不删掉则放入未使用队列中
            hideList.Add(_obj);
            //禁用相关组件，回收节点
            _obj.gameObject.SetActive(false);
            // Unparenting moves the hidden widget to the scene root, so destroying its former
            // parent does not destroy it.
            _obj.transform.SetParent(null, false);
        }
    }

    /// <summary>
    /// 请求，如果有隐藏的则取 否则实例化一个
    /// </summary>
    /// <param name="_parent">待添加到的父节点</param>
    /// <returns></returns>
    public T Require(GameObject _parent, GameObject _prefab, bool _resetPos = true)
    {
        T obj = null;
        // HideCount also drops destroyed entries, so hideList[0] refers to a live widget here.
        if (HideCount > 0)
        {
            //如果有隐藏的 直接从未使用中取一个

            obj = hideList[0];
            hideList.Remove(obj);
            if (_parent != null)
            {
                Transform _trans = obj.transform;
                //设置父节点
                _trans.SetParent(_parent.transform);
                _trans.localRotation = Quaternion.identity;
                _trans.localScale = Vector3.one;
                if (_resetPos)
                    _trans.localPosition = Vector3.zero;
            }
        }
        else
        {
            GameObject gObj = AddChild(_parent, _prefab);
            //如果全部在使用中则创建新的
            obj = gObj.GetComponentInChildrenFast<T>();
            gameObjecPool.Add(obj);

            if (obj == null)
            {
                CatDebugger.LogError("the Component doesn't exist,should create the label");
                return null;
            }
        }

        //加入到正在使用的队列
        displayList.Add(obj);
        obj.gameObject.SetActive(true);
        return obj;

    }

    /// <summary>
    /// 打开或关闭当前队列中所有对象的显示
    /// </summary>
    /// <param name="_open"></param>
    public void ToggleDisplay(bool _open)
    {
        // Only widgets in use are toggled; hidden widgets stay inactive.
        foreach (T t in displayList)
        {
            if (t != null)
            {
                t.gameObject.SetActive(_open);
            }
        }
    }

    /// <summary>
    /// /// 打开或隐藏某一个对象
    /// </summary>
    /// <param name="comp"></param>
    /// <param name="_open"></param>
    public void ToggleDisplay(T comp, bool _open)
    {
        // Toggling one widget does not change which list it belongs to.
        comp.gameObject.SetActive(_open);
        return;
    }

    /// <summary>
    /// 清除这个对象池中所有的标签
    /// </summary>
    public void Clear()
    {
        //清除容器中的所有对象、彻底删除
        foreach (T t in gameObjecPool)
        {
            if (t == null)
            {
                continue;
            }
            // Every created widget is destroyed, including those still in use, and then all three
            // lists are emptied.
            Object.Destroy(t.gameObject);
        }
        gameObjecPool.Clear();
        displayList.Clear();
        hideList.Clear();
    }

    public static bool Predicate(T _widget)
    {
        if (_widget == null)
            return true;
        return false;
    }

    /// <summary>
    /// 实例化预制体并挂到父节点下
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="prefab"></param>
    /// <returns></returns>
    public GameObject AddChild(GameObject parent, GameObject prefab)
    {
        // A null prefab returns null. Without a parent the instance stays at the scene root with
        // the prefab's own transform.
        if (prefab == null)
            return null;

        GameObject go = Object.Instantiate(prefab) as GameObject;

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }
        return go;
    }
}
