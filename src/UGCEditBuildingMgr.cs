/*
 * Holds the edit scene's buildings in two kinds of collection. The pools map a building id to its
 * spare objects, one dictionary each for traps, turrets and barracks. The used lists hold the
 * buildings that are in the scene now. Clear recycles everything in the used lists through each
 * building's own Recycle, then empties the pools.
 */
using System.Collections.Generic;

/// <summary>
/// 编辑场景中的建筑对象池：按建筑id分类的陷阱、炮台、兵营，以及当前摆在场景上的建筑。
/// </summary>
public class UGCEditBuildingMgr
{
    /// <summary>
    /// The key is the building id; each list holds the objects for that id.
    /// </summary>
    public Dictionary<int, List<UGCBuilding>> trapBuildingPool = new Dictionary<int, List<UGCBuilding>>();
    public Dictionary<int, List<UGCBuilding>> turrentBuildingPool = new Dictionary<int, List<UGCBuilding>>();
    public Dictionary<int, List<UGCBuilding>> barrackBuildingPool = new Dictionary<int, List<UGCBuilding>>();

    /// <summary>
    /// The buildings currently in the scene; only these are recycled by Clear.
    /// </summary>
    public List<UGCBuilding> usedTrapList = new List<UGCBuilding>();
    public List<UGCBuilding> usedTurrentList = new List<UGCBuilding>();
    public List<UGCBuilding> usedBarrackList = new List<UGCBuilding>();

    /// <summary>
    /// 回收并清空所有建筑
    /// </summary>
    public void Clear()
    {
        // The used lists are recycled before the pools are cleared; the pool dictionaries only
        // drop their references and do not call Recycle on the pooled objects.
        RecycleList(usedTrapList);
        RecycleList(usedTurrentList);
        RecycleList(usedBarrackList);
        trapBuildingPool.Clear();
        turrentBuildingPool.Clear();
        barrackBuildingPool.Clear();
    }

    private void RecycleList(List<UGCBuilding> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            // Skips null entries; a destroyed Unity object also compares equal to null here.
            if (_list[i] != null)
            {
                _list[i].Recycle();
            }
        }
        // The list is emptied even though Recycle may have left the GameObject in place with only
        // the edit component removed.
        _list.Clear();
    }
}
