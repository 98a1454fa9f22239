/*
 * Keeps one pool of actor GameObjects per actor id. Initialize builds a hidden root object. Get
 * makes a pool on first use and instantiates a model when none is idle, then hands out an instance
 * with no parent. Release puts the object back under the hidden root, so Initialize must run
 * before any object is returned.
 */
using System.Collections.Generic;
using UnityEngine;

// 演员GameObject工厂
public class ActorGoFactory : Singleton<ActorGoFactory>  
{
    private GameObject poolRootGo;
    private readonly Dictionary<int, exObjectPool<GameObject>> mActorGoDict = new Dictionary<int, exObjectPool<GameObject>>();

    public void Initialize() 
    {
        if (poolRootGo == null) 
        {
            poolRootGo = new GameObject();
            poolRootGo.name = "ActorFactory";
            poolRootGo.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
        }
    }

    /// <summary>
    /// 生成缓存
    /// </summary>
    public void DirectCreateCache(int _actor_id,int count =1) 
    {
        // Pools are keyed by actor id, not model id, so two actor ids that share a model keep
        // separate pools.
        if (!mActorGoDict.ContainsKey(_actor_id))
        {
            exObjectPool<GameObject> l_pool = new exObjectPool<GameObject>(OnActionGet, OnActionRelease);
            mActorGoDict.Add(_actor_id , l_pool);
        }

        for (int i = 0; i < count; i++)
        {     
            RefActor l_refData = RefActor.GetRefData(_actor_id);
            // Each copy is built from the model id in the actor's reference data, so a model id of
            // 101 gives an object named Race_101.
            GameObject l_go = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(l_refData.ModelId,false)) as GameObject;
            l_go.transform.position = Vector3.zero;
            l_go.transform.localRotation = Quaternion.identity;
            l_go.name = string.Format("Race_{0}",l_refData.ModelId);
            mActorGoDict[_actor_id].DirectCreate(l_go);
        }      
    }

    public GameObject Get(RefActor _refData) 
    {
        if (!mActorGoDict.ContainsKey(_refData.Id))
        {
            exObjectPool<GameObject> l_pool = new exObjectPool<GameObject>(OnActionGet,OnActionRelease);
            mActorGoDict.Add(_refData.Id , l_pool);
        }

        // Only one instance is made on demand, and only when the pool has no idle object, so a
        // pool grows one object at a time.
        if (mActorGoDict[_refData.Id].countInactive == 0) 
            DirectCreateCache(_refData.Id,1);

        return mActorGoDict[_refData.Id].Get();
    }



    public void Release(int _actor_id,GameObject _actor_go) 
    {
        // An id with no pool was never passed to Get or DirectCreateCache, so the object is
        // destroyed instead of pooled.
        if (!mActorGoDict.ContainsKey(_actor_id)) 
        {
            GameObject.Destroy(_actor_go);
            CatDebugger.LogWarning(string.Format("回收资源{0}的时候,对象池尚未创建,这里直接销毁!", _actor_id));
            return;
        }
        else
        mActorGoDict[_actor_id].Release(_actor_go);
    }

    #region 事件回调

    private void OnActionGet(GameObject _actor_go) 
    {
        _actor_go.transform.SetParent(null);
    }

    private void OnActionRelease(GameObject _actor_go)
    {
        _actor_go.transform.SetParent(poolRootGo.transform);
        // Zeroing the local position under the root moves the object to the hidden position set in
        // Initialize.
        _actor_go.transform.localPosition = Vector3.zero;
        _actor_go.transform.localRotation = Quaternion.identity;
    }


    #endregion

    public void Destroy()
    {
        // Each pool is cleared and then every pool is dropped, so a later Get starts new pools.
        // The root object is kept.
        foreach (var item in mActorGoDict.Values)
        {
            item.Clear();
        }
        mActorGoDict.Clear();
    }

}
