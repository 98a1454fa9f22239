/*
 * Holds the fight record list, read once from the supplied map interface at construction.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>战报通用Biz</summary>
public class UgcRecordBiz : CatBizBase
{
    public List<UgcFightRecords> ugcFightRecords = new List<UgcFightRecords>();
    /// <summary>构造函数</summary>
    public UgcRecordBiz(IUGCMapInterface _ugcMapData)
    {
        //赋值战报列表 - new
        ugcFightRecords = _ugcMapData.GetRecordsList();
    }
}
