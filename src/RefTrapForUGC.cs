/*
 * Trap settings for UGC can be found directly by trap ID, or by trap class and level through a
 * two-level dictionary built on first use. That dictionary and the list of level-1 entries are
 * static caches that are filled once and not reset in this class, so they reflect the rows present
 * at the first call. Both cached helpers rely on BuildTrapDict, which must run before the
 * dictionary is read.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RefTrapForUGC : CatConfigDataBase<RefTrapForUGC> {

    [PrimaryKey]
    public int trapId;//trapID

    public string trapIcon;//icon

    public UGCTrapType trapType;//类型

    //查询关键字 trapClass＊100 + trapLvl
    public string trapName;//名称

    public string trapDesc;//描述

    public int trapClass;//陷阱类型

    public int trapLvl;//陷阱等级

    public int HQLvlLimit;//主基地解锁

    public List<int> costId;//消耗道具ID

    public List<int> costNum;//消耗道具数量

    public int actorID;//模型ID

    public int trapCount;//陷阱数量 废弃

    public int setNum;//设置价格 废

    public string attackEffectName;//攻击模型 废弃

    public RefTrapForUGC() {
    }

    public static RefTrapForUGC GetRefData(int _id) {
        RefTrapForUGC _result = null;
        _result = GetDataByKey(_id);
        if (_result == null) {
            // A miss logs and returns a blank row, so callers get default fields rather than null.
            CatDebugger.LogError(string.Format("RefTrapForUGC doesn't exist key : {0}", _id));
            _result = new RefTrapForUGC();
        }
        return _result;
    }

    /// <summary>
    /// 通过陷阱类型和等级查找配置
    /// </summary>
    /// <param name="trapClass"></param>
    /// <param name="trapLevel"></param>
    /// <returns></returns>
    public static RefTrapForUGC GetRefTrapForUGCByType(int trapClass, int trapLevel = 1) {
        if (mTrapTypeDict == null) {
            BuildTrapDict();
        }
        // A missing class, or a missing level within that class, logs and yields null; trapLevel
        // is 1 when omitted.
        if (!mTrapTypeDict.ContainsKey(trapClass) || !mTrapTypeDict[trapClass].ContainsKey(trapLevel)) {
            CatDebugger.LogError(string.Format("RefTrapForUGC 没有配置 trapClass = {0}, trapLvl = {1}", trapClass, trapLevel));
            return null;
        }
        return mTrapTypeDict[trapClass][trapLevel];
    }

    /// <summary>
    /// 获取所有next的 trapClass为trapClass的对象
    /// </summary>
    private static Dictionary<int, Dictionary<int, RefTrapForUGC>> mTrapTypeDict;

    /// <summary>
    /// 获取所有陷阱类型
    /// </summary>
    /// <returns></returns>
    ///
    private static List<RefTrapForUGC> mAllTrapTypeList;

    public static List<RefTrapForUGC> GetAllTrapType() {
        if (mAllTrapTypeList != null) {
            return mAllTrapTypeList;
        }
        // The list is stored before it is filled, so it stays cached even if empty; each class
        // adds its level-1 entry, which is null when that class has no level 1.
        mAllTrapTypeList = new List<RefTrapForUGC>();
        if (mTrapTypeDict == null) {
            BuildTrapDict();
        }
        var enumerator = mTrapTypeDict.GetEnumerator();
        while (enumerator.MoveNext()) {
            mAllTrapTypeList.Add(GetRefTrapForUGCByType(enumerator.Current.Key, 1));
        }
        return mAllTrapTypeList;
    }

    /// <summary>
    /// 创建所有next的 trapClass为trapClass并且按游戏星组织的的对象
    /// </summary>
    private static void BuildTrapDict() {
        // Each call starts a fresh dictionary and groups rows by trapClass, then by trapLvl.
        mTrapTypeDict = new Dictionary<int, Dictionary<int, RefTrapForUGC>>();
        var enumerator = GetEnumerator();
        while (enumerator.MoveNext()) {
            RefTrapForUGC t = enumerator.Current;
            int trapClass = t.trapClass;
            if (!mTrapTypeDict.ContainsKey(trapClass)) {
                mTrapTypeDict.Add(trapClass, new Dictionary<int, RefTrapForUGC>());
            }
            int trapLvl = t.trapLvl;
            if (!mTrapTypeDict[trapClass].ContainsKey(trapLvl)) {
                mTrapTypeDict[trapClass].Add(trapLvl, t);
            } else {
                // For a duplicate class and level, the first row seen is kept and the later one is
                // only logged.
                CatDebugger.LogError(string.Format("RefTrapForUGC 配置了两条trapClass = {0}, trapLevel = {1}的信息", trapClass, trapLvl));
            }
        }
    }

    public static IEnumerator<RefTrapForUGC> GetEnumerator() {
        return GetEnumeratorT();
    }
}
