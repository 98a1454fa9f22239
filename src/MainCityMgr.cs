/*
 * Singleton that holds an area ID, a public list of building IDs added after dynamic unlock, and
 * BuildAllEvent, whose handlers receive such an ID list. The event's handlers are kept in a
 * private delegate field that is null until something subscribes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class MainCityMgr : Singleton<MainCityMgr>
{
    public delegate void BuildHandler(List<int> _buildingList);
	
    private BuildHandler BuildAllHandler = null;
    
    /// <summary>
    /// 建筑动态解锁后新增的建筑id
    /// </summary>
    public List<int> BuildingList = new List<int>();

    /// <summary>
    /// Starts at 1; the field is public, so any caller can overwrite it.
    /// </summary>
    public int AreaID = 1;

    /// <summary>
    /// The synchronized accessors lock on the singleton instance while they change the handler
    /// delegate.
    /// </summary>
    public event BuildHandler BuildAllEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { this.BuildAllHandler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { this.BuildAllHandler -= value; }
    }

    //构造

    //方法
    

    public void Init()
    {
        
    }

    

    public void UnInit()
    {
        
    }

}
