using UnityEngine;
using System.Collections.Generic;
using System;

public class UGCBattleMiniMapWin : UIBaseWindow
{
    private const string ATTACK_SOLIDER_NAME = "Go_UGCBlueSoldier";
    private const string ATTACK_BIG_SOLIDER_NAME = "Go_UGCBlueSoldierBig";
    private const string ATTACK_MONSTER_SOLIDER_NAME = "Go_UGCBlueMonster";
    private const string DEFEND_SOLIDER_NAME = "Go_UGCRedSoldier";
    private const string DEFEND_BIG_SOLIDER_NAME = "Go_UGCRedSoldierBig";
    private const string DEFEND_MONSTER_SOLIDER_NAME = "Go_UGCRedMonster";
    private const string ATTACK_HERO = "Go_UGCBlueVanguard";
    private const string DEFEND_HERO = "Go_UGCRedVanguard";

    public RectTransform mRectMap;
    public GameObject mGoMap;

    public GameObject mGoTopWay;
    public GameObject mGoMidWay;
    public GameObject mGoBotWay;

    private UGCBattleMiniMapBiz mUGCBattleMiniMapBiz;
    private NewUGCBattleManager ugcBattleManager;

    // 创建对象池
    Dictionary<string, exObjectPool<UGCMapItemCtrl>> nameToObjectPool = new Dictionary<string, exObjectPool<UGCMapItemCtrl>>();

    /// <summary>
    /// Builds one pool per marker prefab and pre-fills it: 3 for each hero, 25 for each plain
    /// soldier, 5 for each big soldier and monster, 76 objects in all. The pools are filled before
    /// the UGCActorCreated subscription, because CreateActorInfoCtrl indexes nameToObjectPool
    /// directly by prefab name.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        nameToObjectPool.Add(ATTACK_HERO, new exObjectPool<UGCMapItemCtrl>(OnActionGet, OnActionRelease));
        DirectCreateCache(ATTACK_HERO, 3);

        nameToObjectPool.Add(DEFEND_HERO, new exObjectPool<UGCMapItemCtrl>(OnActionGet, OnActionRelease));
        DirectCreateCache(DEFEND_HERO, 3);

        nameToObjectPool.Add(ATTACK_SOLIDER_NAME, new exObjectPool<UGCMapItemCtrl>(OnActionGet, OnActionRelease));
        DirectCreateCache(ATTACK_SOLIDER_NAME, 25);

        nameToObjectPool.Add(ATTACK_BIG_SOLIDER_NAME, new exObjectPool<UGCMapItemCtrl>(OnActionGet, OnActionRelease));
        DirectCreateCache(ATTACK_BIG_SOLIDER_NAME, 5);


        nameToObjectPool.Add(ATTACK_MONSTER_SOLIDER_NAME, new exObjectPool<UGCMapItemCtrl>(OnActionGet, OnActionRelease));
        DirectCreateCache(ATTACK_MONSTER_SOLIDER_NAME, 5);

        nameToObjectPool.Add(DEFEND_SOLIDER_NAME, new exObjectPool<UGCMapItemCtrl>(OnActionGet, OnActionRelease));
        DirectCreateCache(DEFEND_SOLIDER_NAME, 25);

        nameToObjectPool.Add(DEFEND_BIG_SOLIDER_NAME, new exObjectPool<UGCMapItemCtrl>(OnActionGet, OnActionRelease));
        DirectCreateCache(DEFEND_BIG_SOLIDER_NAME, 5);


        nameToObjectPool.Add(DEFEND_MONSTER_SOLIDER_NAME, new exObjectPool<UGCMapItemCtrl>(OnActionGet, OnActionRelease));
        DirectCreateCache(DEFEND_MONSTER_SOLIDER_NAME, 5);

        MsgSender.RegisterMsg(SendType.UGCActorCreated, OnActorInfoCreated);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The battle manager is looked up only once by casting the current dungeon stage.
        // AddSubscribe reads ugcBattleManager.BattleLineSquareDist, so it needs this assignment to
        // have happened first.
        if (ugcBattleManager == null)
        {
            ugcBattleManager = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage).BattleMgr as NewUGCBattleManager;
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Feeds the battle line distance and the map rect width into the world-to-minimap scale
        // calculation; nothing is stored here.
        CatMathUtil.CalcWorldMapToMinScale(ugcBattleManager.BattleLineSquareDist, mRectMap.rect.width);
        mUGCBattleMiniMapBiz = windowBiz as UGCBattleMiniMapBiz;
    }

    /// <summary>
    /// Instantiates count copies of the named prefab, parks each under this window at the hide
    /// position, and hands it to that prefab's pool. The pool for _prefab_name must already be in
    /// nameToObjectPool, or the indexer throws.
    /// </summary>
    private void DirectCreateCache(string _prefab_name, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(_prefab_name, false, true)) as GameObject;
            go.transform.SetParent(transform);
            go.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
            // Renaming drops the " (Clone)" suffix that Instantiate adds, so the object's name
            // matches its pool key.
            go.name = _prefab_name;

            // Pooled markers stay active; they are hidden by being moved to
            // SPECIAL_POSITION_FOR_HIDE, not by SetActive.
            if (!go.activeSelf)
            {
                go.SetActive(true);
            }

            UGCMapItemCtrl ctrl = go.GetComponent<UGCMapItemCtrl>();
            nameToObjectPool[_prefab_name].DirectCreate(ctrl);
        }
    }

    private void OnActionGet(UGCMapItemCtrl _go)
    {

    }

    /// <summary>
    /// A released marker is taken back from its lane container to the window root and moved out of
    /// view, ready for the next Get.
    /// </summary>
    private void OnActionRelease(UGCMapItemCtrl _go)
    {
        _go.transform.SetParent(transform);
        _go.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
    }

    private void OnActorInfoCreated(params object[] objs)
    {
        // The payload is the actor type followed by the actor object: a NewUGCMonster for
        // monsters, an ActorInfo for players.
        UGCActorType ugcActorType = (UGCActorType)objs[0];
        CreateActorInfoCtrl(ugcActorType, objs[1]);
    }

    private void CreateActorInfoCtrl(UGCActorType ugcActorType, System.Object _obj)
    {
        string prefabName = GetUGCPrefabName(ugcActorType, _obj);
        // Actor types not handled by GetUGCPrefabName yield an empty name, so no marker is made
        // for them.
        if (string.IsNullOrEmpty(prefabName))
        {
            return;
        }

        // When every pooled marker of this kind is in use, the pool grows by exactly one object,
        // and a log line records the shortfall.
        if (nameToObjectPool[prefabName].countInactive == 0)
        {

            DirectCreateCache(prefabName, 1);

            CatDebugger.Log(prefabName + " 数量不足,这里创建1个");
        }
        UGCMapItemCtrl mapItemCtrl = nameToObjectPool[prefabName].Get();

        // The name is reset to the pool key so that OnItemCtrlDestory can find the right pool when
        // the marker comes back.
        mapItemCtrl.name = prefabName;

        switch (ugcActorType)
        {
            // 英雄
            case UGCActorType.UGCActorAtkPlayer:
            case UGCActorType.UGCActorDefPlayer:
                // Heroes always go in the middle lane container; monsters are placed by their own
                // wayType.
                UGUITool.SetParentEx(mGoMidWay.transform, mapItemCtrl.transform);
                break;
            case UGCActorType.UGCActorAtkMonster:
            case UGCActorType.UGCActorDefMonster:
                NewUGCMonster monster = _obj as NewUGCMonster;
                switch (monster.wayType)
                {
                    case UGCWayType.Top:
                        UGUITool.SetParentEx(mGoTopWay.transform, mapItemCtrl.transform);
                        break;
                    case UGCWayType.Middle:
                        UGUITool.SetParentEx(mGoMidWay.transform, mapItemCtrl.transform);
                        break;
                    case UGCWayType.Bottom:
                        UGUITool.SetParentEx(mGoBotWay.transform, mapItemCtrl.transform);
                        break;
                }
                break;
            default:
                break;

        }

        // Monsters carry their ActorInfo in ActorData, while players are passed as the ActorInfo
        // itself.
        ActorInfo actor = (_obj is NewUGCMonster) ? (_obj as NewUGCMonster).ActorData : _obj as ActorInfo;

        // The control gets OnItemCtrlDestory as its callback, so it can hand itself back to the
        // pool when it is finished.
        mapItemCtrl.InitCtrl(actor, OnItemCtrlDestory);

    }

    /// <summary>
    /// Players map to the fixed hero prefab names. Monsters take the icon name from their card
    /// data, FriendIcon for the attacking side and EnemyIcon for the defending side, and
    /// CreateActorInfoCtrl uses that name directly as a pool key.
    /// </summary>
    private string GetUGCPrefabName(UGCActorType ugcActorType, object _obj)
    {
        NewUGCMonster enemy = null;
        if (_obj is NewUGCMonster)
        {
            enemy = _obj as NewUGCMonster;
        }

        string itemName = string.Empty;
        switch (ugcActorType)
        {
            case UGCActorType.UGCActorAtkPlayer:
                {
                    itemName = ATTACK_HERO;
                }
                break;
            case UGCActorType.UGCActorAtkMonster:
                itemName = enemy.MonsterCardRefData.FriendIcon;
                break;
            case UGCActorType.UGCActorDefMonster:
                itemName = enemy.MonsterCardRefData.EnemyIcon;
                break;
            case UGCActorType.UGCActorDefPlayer:
                {
                    itemName = DEFEND_HERO;
                }
                break;
            default:
                break;
        }
        return itemName;
    }

    private void OnItemCtrlDestory(UGCMapItemCtrl _obj)
    {
        // This recovers the pool key from the object name. For example, "Go_UGCRedSoldier (Clone)"
        // becomes "Go_UGCRedSoldier", and a name with no suffix is used unchanged.
        int lastIndex = _obj.name.LastIndexOf(" (Clone)");
        string key = _obj.name;
        if (lastIndex != -1)
        {
            key = _obj.name.Substring(0, lastIndex);
        }
        // A name with no matching pool cannot be recycled, so the object is destroyed and a
        // warning is logged.
        if (!nameToObjectPool.ContainsKey(key))
        {
            Destroy(_obj.gameObject);
            CatDebugger.LogWarning(string.Format("回收资源{0}的时候,对象池尚未创建,这里直接销毁!", key));
            return;
        }
        _obj.transform.localPosition = Constant.SPECIAL_POSITION_FOR_HIDE;
        nameToObjectPool[key].Release(_obj);
    }


    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
        // The message handler is unregistered before the pools are cleared, so no new marker can
        // be requested during teardown.
        MsgSender.UnregisterMsg(SendType.UGCActorCreated, OnActorInfoCreated);

        foreach (exObjectPool<UGCMapItemCtrl> item in nameToObjectPool.Values)
        {
            item.Clear();
        }

        nameToObjectPool.Clear();
    }
}
