/*
 * Keeps one castle per opponent position in the scene, in step with the opponent list stream on
 * UGCBiz. BuildUGCMap drops any earlier subscription and subscribes again. Each list update
 * creates or reuses a tile per position id, marks it own or enemy by team name, and initialises
 * its castle. It then destroys the castles of positions that are no longer in the list. The
 * subscriptions are disposed when the object is destroyed.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// UGC场景视图：挂在UGC_Static上，按地图上的对手列表在各自的格子上摆放城堡。
/// 对手的位置索引按列优先换算成行列(每列21行)，每格TileSize宽。
/// </summary>
public class UGCView : MonoBehaviour
{
    /// <summary>
    /// This is the distance between neighbouring tiles. A tile at row 2, column 3 lands at local
    /// (20, 0, 30).
    /// </summary>
    private const float TileSize = 10f;

    private UGCBiz mUGCBiz;
    // key = 对手位置索引
    private Dictionary<int, UGCMapTileGridData> mTileDict = new Dictionary<int, UGCMapTileGridData>();
    private List<IDisposable> subscribe = new List<IDisposable>();

    public void BuildUGCMap(UGCBiz biz)
    {
        mUGCBiz = biz;
        // Disposing first means repeated BuildUGCMap calls never stack handlers on the stream.
        UGUITool.DisposeSubscribeList(subscribe);
        subscribe.Add(biz.mUGCSceneOpponentInfoList.Subscribe(OnOpponentListChange));
    }

    void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    private void OnOpponentListChange(List<UGCSceneOpponentInfo> list)
    {
        if (list == null)
        {
            return;
        }
        // Collects every position seen in this update, so that tiles at positions not listed can
        // be removed afterwards. A duplicate posId just updates the same tile twice, and the last
        // entry wins.
        HashSet<int> posIds = new HashSet<int>();
        for (int i = 0; i < list.Count; i++)
        {
            UGCSceneOpponentInfo info = list[i];
            posIds.Add(info.mPosId);
            UGCMapTileGridData tile;
            if (!mTileDict.TryGetValue(info.mPosId, out tile))
            {
                int row;
                int column;
                CatMathUtil.ServerUGCScenePosIndexToRowColumn(info.mPosId, out row, out column);
                tile = new UGCMapTileGridData(new Vector3(row * TileSize, 0, column * TileSize));
            }
            // A null name always counts as an enemy castle.
            bool isOwn = info.mName != null && info.mName.Equals(Singleton<CharacterMgr>.Instance.TeamName.Value);
            tile.mTileType = isOwn ? UGCSceneTileType.UserCastle : UGCSceneTileType.EnemyCastle;
            tile.mUGCOppInfo = info;
            tile.name = isOwn ? "UGCCasteInfoBubbleSelf" : "UGCCasteInfoBubbleEnemy";
            // An existing tile keeps its castle and only re-initialises it, so a new opponent at
            // the same position reuses the object.
            if (tile.Castle == null)
            {
                tile.Castle = CreateCastle(tile.LocalPosition);
            }
            // CreateCastle returns null when the prefab fails to load. The tile is still stored,
            // and the next update tries to create the castle again.
            if (tile.Castle != null)
            {
                tile.Castle.InitCastle(info, mUGCBiz, tile.name);
            }
            mTileDict[info.mPosId] = tile;
        }

        // 已不在列表中的对手，移除其城堡
        List<int> removed = new List<int>();
        // Keys are gathered first because removing entries while enumerating the dictionary would
        // throw.
        foreach (var pair in mTileDict)
        {
            if (!posIds.Contains(pair.Key))
            {
                removed.Add(pair.Key);
            }
        }
        for (int i = 0; i < removed.Count; i++)
        {
            UGCMapTileGridData tile = mTileDict[removed[i]];
            if (tile.Castle != null)
            {
                Destroy(tile.Castle.gameObject);
            }
            mTileDict.Remove(removed[i]);
        }
    }

    private UGCCastle CreateCastle(Vector3 localPosition)
    {
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_DungeonStatic("UGC_Castle");
        if (prefab == null)
        {
            return null;
        }
        GameObject go = Instantiate(prefab) as GameObject;
        // Passing false keeps the prefab's local values, so the position set next is relative to
        // this view.
        go.transform.SetParent(transform, false);
        go.transform.localPosition = localPosition;
        return UGUITool.AddMissingComponent<UGCCastle>(go);
    }
}
