/*
 * UGC trap rows can be reached by trap ID or by trap class and level. Derived views are built on
 * demand and cached in static fields: a class-to-level dictionary, the level-1 row of each class,
 * those rows grouped by trap type, and the distinct class values. BuildTrapDict fills the
 * dictionary, which feeds the level-1 list, which in turn feeds the grouping by type. Each cache
 * is filled on its first request and kept afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RefUGCTrap : CatConfigDataBase<RefUGCTrap> {
	//UGC陷阱数据

	[PrimaryKey]
    public int trapId;//trapID

    public UGC_BUILDING_TYPE tileType;//tila类型（ 空地；空间类型：陆地，空中，海洋，火山，熔岩等

    public string trapIcon;//icon

    public UGCTrapType trapType;//类型

    public string trapTypeDesc;//陷阱类型

    //查询关键字 trapClass＊100 + trapLvl
    public string trapName;//名称

    public string trapDesc;//描述

    public List<int> costId;//消耗道具ID

    public List<int> costNum;//消耗道具数量

    /// <summary>
    /// With trapLvl, this forms the index used by GetRefUGCTrapByType and HasRefUGCTrap, separate
    /// from the primary key trapId.
    /// </summary>
    public int trapClass;//陷阱类型

    public int trapLvl;//陷阱等级

    public int actorID;//模型ID

    /// <summary>
    /// 获取所有next的 trapClass为trapClass的对象
    /// </summary>
    private static Dictionary<int, Dictionary<int, RefUGCTrap>> mTrapTypeDict;

    /// <summary>
    /// 获取所有陷阱类型
    /// </summary>
    /// <returns></returns>
    ///
    private static List<RefUGCTrap> mAllTrapTypeList;

    public string spaceType;//陆地类型

    public int unit_x;//大小

    public int unit_z;

    public int setNum;

    public string attackEffectName;//攻击模型

    public int physAtkPoint;

    public int magicAtkPoint;//魔法dot

    public int burnPoint;//燃烧

    public int bleedPoint;//流血

    public int poisonPoint;//毒药

    public int plaguePoint;//瘟疫

    public float growFix;//攻击系数

    public float effectTime;//dot的持续时间

    /// <summary>
    /// 伤害的
    /// </summary>
    public float dotDmgPer;

    /// <summary>
    /// 攻击频率
    /// </summary>
    public float intervalTime;
    public int dotEffectType;//dot类型（废弃）

    public string blastEffect;//爆炸特效

    public string ThumbnailIcon;//陷阱图标(以ID显示)

    public int trapRound;//陷阱攻速(卡组4)
    public RefUGCTrap() {

    }

    public static RefUGCTrap GetRefData(int id) {
        RefUGCTrap _result = null;

        _result = GetDataByKey(id);
        if (_result == null) {
            CatDebugger.LogError(string.Format("RefUGCTrap doesn't exist key : {0}", id));
            // A miss logs and returns a blank row, never null.
            _result = new RefUGCTrap();
        }
        return _result;
    }

    public static bool IsUGCTrap(int id) {
        // A miss yields a blank row whose Key is -1, so only a configured id comes back with its
        // own Key.
        RefUGCTrap _result = null;
        _result = GetDataByKey(id);
        if (_result != null && _result.Key == id) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 通过陷阱类型和等级查找配置
    /// </summary>
    /// <param name="trapClass"></param>
    /// <param name="trapLevel"></param>
    /// <returns></returns>
    public static RefUGCTrap GetRefUGCTrapByType(int trapClass, int trapLevel = 1) {
        if (mTrapTypeDict == null) {
            BuildTrapDict();
        }
        // Both the class and the level must exist; otherwise this logs and returns null.
        if (!mTrapTypeDict.ContainsKey(trapClass) || !mTrapTypeDict[trapClass].ContainsKey(trapLevel)) {
            CatDebugger.LogError(string.Format("RefUGCTrap 没有配置 trapClass = {0}, trapLvl = {1}", trapClass, trapLevel));
            return null;
        }
        return mTrapTypeDict[trapClass][trapLevel];
    }

    /// <summary>
    /// 是否配置了该陷阱类型的该等级，不记录错误
    /// </summary>
    public static bool HasRefUGCTrap(int trapClass, int trapLevel) {
        if (mTrapTypeDict == null) {
            BuildTrapDict();
        }
        // Makes the same check as GetRefUGCTrapByType without logging, for callers that only
        // probe; it still builds the dictionary on first use.
        return mTrapTypeDict.ContainsKey(trapClass) && mTrapTypeDict[trapClass].ContainsKey(trapLevel);
    }

    public static List<RefUGCTrap> GetAllTrapType() {
        if (mAllTrapTypeList != null) {
            return mAllTrapTypeList;
        }
        // The list is cached before it is filled; one entry is added per class in dictionary
        // order, null where a class has no level 1.
        mAllTrapTypeList = new List<RefUGCTrap>();
        if (mTrapTypeDict == null) {
            BuildTrapDict();
        }
        var enumerator = mTrapTypeDict.GetEnumerator();
        while (enumerator.MoveNext()) {
            mAllTrapTypeList.Add(GetRefUGCTrapByType(enumerator.Current.Key, 1));
        }
        return mAllTrapTypeList;
    }

    /// <summary>
    /// 按照陷陷类型分的陷阱列表
    /// </summary>
    private static Dictionary<UGCTrapType, List<RefUGCTrap>> mTrapTypeListDict;

    public static Dictionary<UGCTrapType, List<RefUGCTrap>> GetUGCTrapListByType()
    {
        if(mTrapTypeListDict != null)
        {
            return mTrapTypeListDict;
        }
        mTrapTypeListDict = new Dictionary<UGCTrapType, List<RefUGCTrap>>();

        // Starts from the level-1 list, so the trapLvl test below passes for each row taken from
        // it.
        List<RefUGCTrap> allTrapType = GetAllTrapType();

        for (int i = 0; i < allTrapType.Count; i++)
        {
            RefUGCTrap target = allTrapType[i];
            UGCTrapType targetType = target.trapType;
            // A type gets its list the first time it is seen, so every type present in the level-1
            // list has a key.
            if (!mTrapTypeListDict.ContainsKey(targetType))
            {
                mTrapTypeListDict.Add(targetType, new List<RefUGCTrap>());
            }
            //这里只add 1级的陷阱，其他的在显示清单前可以通过HQ等级组装
            if(target.trapLvl == 1)
            {
                mTrapTypeListDict[targetType].Add(target);
            }
        }

        return mTrapTypeListDict;
    }

    /// <summary>
    /// 获取所有类型的trapIdList
    /// </summary>
    private static List<int> mTrapIdList;

    /// <summary>
    /// Built on the first call; later calls return the same list, so changes a caller makes to it
    /// persist.
    /// </summary>
    public static List<int> GetTrapIdList() {
        if (mTrapIdList == null) {
            BuildTrapIdList();
        }
        return mTrapIdList;
    }

    /// <summary>
    /// 创建所有next的 trapClass为trapClass并且按游戏星组织的的对象
    /// </summary>
    private static void BuildTrapDict() {
        // The dictionary is created only when null, and every caller here calls this only when it
        // is null, so it always starts empty.
        if (mTrapTypeDict == null) {
            mTrapTypeDict = new Dictionary<int, Dictionary<int, RefUGCTrap>>();
        }
        var all = GetAll();
        foreach (RefUGCTrap t in all) {
            int trapClass = t.trapClass;
            if (!mTrapTypeDict.ContainsKey(trapClass)) {
                mTrapTypeDict.Add(trapClass, new Dictionary<int, RefUGCTrap>());
            }
            int trapLvl = t.trapLvl;
            if (!mTrapTypeDict[trapClass].ContainsKey(trapLvl)) {
                mTrapTypeDict[trapClass].Add(trapLvl, t);
            } else {
                // Duplicates keep the first row; later ones are logged and dropped.
                CatDebugger.LogError(string.Format("RefUGCTrap 配置了两条trapClass = {0}, trapLevel = {1}的信息", trapClass, trapLvl));
            }
        }
    }

    /// <summary>
    /// 创建所有类型的trapIdList
    /// </summary>
    private static void BuildTrapIdList() {
        // The list gathers distinct trapClass values, not trap IDs, in enumeration order; the
        // IndexOf check is a linear search for each row.
        mTrapIdList = new List<int>();
        IEnumerator<RefUGCTrap> enumerator = GetEnumerator();
        while (enumerator.MoveNext()) {
            RefUGCTrap targetSkill = enumerator.Current;
            int objID = targetSkill.trapClass;
            if (mTrapIdList.IndexOf(objID) == -1) {
                mTrapIdList.Add(objID);
            }
        }
    }

    public static IEnumerator<RefUGCTrap> GetEnumerator() {
        return GetEnumeratorT();
    }
}
