/*
 * Holds one UGC building row keyed by barrackId, plus static indexes over the table that are built
 * lazily. BuildBarrackForUGCDict groups rows by barrackType and then by barrackLv, skipping the id
 * ranges 101–2000 and 3001 upward. GetRefBarrackForUGCByType reads that index, and
 * GetAllBarrackType gathers the level-1 row of each type into a cached list. Both caches are built
 * on first use and never rebuilt, so they reflect the table as loaded at that moment.
 * GetHeroPosition parses heroPos into a ground position.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 建筑物表
/// </summary>
public class RefBarrackForUGC : CatConfigDataBase<RefBarrackForUGC>
{
    /// <summary>
    /// 建筑类型
    /// </summary>
    [PrimaryKey]
    public int barrackId;

    /// <summary>
    /// 建筑bodyId
    /// </summary>
    public int actorId;

    /// <summary>
    /// 建筑图标
    /// </summary>
    public string barrackIcon;

    /// <summary>
    /// 建筑类型
    /// </summary>
    public UGCBarrackType barrackType;
    public string barrackName;

    public string barrackDesc;

    /// <summary>
    /// 品级
    /// </summary>
    public int barrackLv;

    /// <summary>
    /// 消耗的物品id
    /// </summary>
    public List<int> costId;

    /// <summary>
    /// 消耗物品数量
    /// </summary>
    public List<int> costNum;

    /// <summary>
    /// 单位+伤害
    /// </summary>
    public float actorBuff;

    /// <summary>
    /// 默认士兵id
    /// </summary>
    public List<int> defaultArmyType;
    /// <summary>
    /// 默认士兵数量
    /// </summary>
    public List<int> defaultArmyNum;

	/// <summary>
	/// 兵源随机id
	/// </summary>
    public List<int> randomArmyType;

	/// <summary>
	/// 产兵半径（格子数，1-3）
	/// </summary>
    public List<int> barrackNum;

	/// <summary>
	/// 兵源池大小（1-10）
	/// </summary>
    public int setNum;

    /// <summary>
    /// 免费英雄位置（建筑类型）
    /// </summary>
    public string heroPos;

    /// <summary>
    /// 建筑物类型索引表（barrackType,BarrckBeanForUGC）
    /// </summary>
    private static Dictionary<int, Dictionary<int,RefBarrackForUGC>> mBarrackTypeDict;

    /// <summary>
    /// 用于拖拽界面显示建筑物类型
    /// </summary>
    private static List<RefBarrackForUGC> mAllBarrackTypeList;

    public RefBarrackForUGC()
    {

    }

    /// <summary>
    /// A missing id logs an error and returns a new empty instance, so the result is never null.
    /// </summary>
    public static RefBarrackForUGC GetRefData( int _id )
    {
        RefBarrackForUGC data = null;
        data = CatConfigDataBase<RefBarrackForUGC>.GetDataByKey( _id );

        if ( data == null )
        {
            CatDebugger.LogError( string.Format( "RefBarrackForUGC doesn't exist key : {0}" , _id ) );
            data = new RefBarrackForUGC();
        }

        return data;
    }

    /// <summary>
    /// 通过兵营类型和等级 获取表格
    ///  等级不填 默认为1级
    /// </summary>
    /// <param name="barrackType"></param>
    /// <param name="barrackLv"></param>
    /// <returns></returns>
    public static RefBarrackForUGC GetRefBarrackForUGCByType( int barrackType , int barrackLv = 1 )
    {
        // The type/level index is built on the first call, and later calls reuse it.
        if(mBarrackTypeDict == null)
        {
            BuildBarrackForUGCDict();
        }


        // Both the type and the level must exist. If either is missing, the method logs and
        // returns null rather than a placeholder.
        if (!mBarrackTypeDict.ContainsKey(barrackType) || !mBarrackTypeDict[barrackType].ContainsKey(barrackLv))
        {
            CatDebugger.LogError( string.Format("RefBarrackForUGC 不存在 barrackType = {0} 并且 barrackLv = {1}的配置", barrackType , barrackLv) );
            return null;
        }

        return mBarrackTypeDict[barrackType][barrackLv];
    }

    /// <summary>
    /// 获取所有类型的建筑物 只取1级 暂时用于拖拽建筑物
    /// </summary>
    /// <returns></returns>
    public static List<RefBarrackForUGC> GetAllBarrackType()
    {
        // After the first call, every caller shares this same list instance, so changes one caller
        // makes are seen by the others.
        if ( mAllBarrackTypeList != null )
            return mAllBarrackTypeList;

        mAllBarrackTypeList = new List<RefBarrackForUGC>();

        if(mBarrackTypeDict == null )
        {
            BuildBarrackForUGCDict();
        }

        foreach(var data in mBarrackTypeDict)
        {
            // A type with no level-1 row adds null here, after an error log, so the list can
            // contain null entries.
            mAllBarrackTypeList.Add( GetRefBarrackForUGCByType( data.Key , 1 ) );
        }

        return mAllBarrackTypeList;
    }

    /// <summary>
    /// 构建 typeindictionary
    /// </summary>
    private static void BuildBarrackForUGCDict()
    {
        mBarrackTypeDict = new Dictionary<int, Dictionary<int, RefBarrackForUGC>>();

        RefBarrackForUGC[] refsArr = CatConfigDataBase<RefBarrackForUGC>.GetAll();
        foreach( RefBarrackForUGC data in refsArr )
        {
            if(data != null)
            {
                // Ids 101 through 2000 are left out of the index. For example, 150 is skipped
                // while 100 and 2001 are kept.
                if(data.barrackId >= 101 && data.barrackId < 2001)
                {
                    continue;
                }

                // Ids from 3001 up are also excluded, so only ids below 101 and from 2001 through
                // 3000 are indexed.
                if(data.barrackId >= 3001)
                {
                    continue;
                }

                // The enum is cast to int so the outer key matches the int barrackType argument
                // used for lookups.
                int typeKey = (int)data.barrackType;

                if(!mBarrackTypeDict.ContainsKey(typeKey))
                {
                    mBarrackTypeDict.Add(typeKey , new Dictionary<int, RefBarrackForUGC>());
                }

                int levelKey = data.barrackLv;

                // For a duplicate type/level pair, the first row read stays in the index; later
                // ones are logged and dropped.
                if(mBarrackTypeDict[typeKey].ContainsKey(levelKey))
                {
                    
                    CatDebugger.LogError(string.Format("兵营类型 barrackType = {0}，存在两条barrackLv = {1} 的配置", typeKey,levelKey));
                    continue;
                }

                mBarrackTypeDict[typeKey].Add(levelKey , data);
                
            }
        }
    }

    /// <summary>
    /// 获取英雄坐标
    /// </summary>
    /// <returns></returns>
    public Vector3 GetHeroPosition()
    {
        // heroPos must hold two integers separated by ';'. For example, "3;5" gives (3, 0, 5), and
        // any other number of parts returns Vector3.zero. A part that is not an integer makes
        // int.Parse throw.
        string[] strArr = heroPos.Split( new char[] { ';' } );
        if ( strArr.Length == 2 )
        {
            return new Vector3( int.Parse( strArr[0] ) , 0 , int.Parse( strArr[1] ) );
        }
        else
        {
            return Vector3.zero;
        }
    }
}
