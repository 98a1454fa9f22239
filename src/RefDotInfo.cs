/*
 * Holds damage-over-time rows keyed by Id, with a logged lookup that falls back to a default row,
 * a check that an ID exists, and an enumerator over all rows.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// REF_DOT_INFO  refdotinfo.json
/// </summary>
public class RefDotInfo : CatConfigDataBase<RefDotInfo>
{
    // public fields
    [PrimaryKey]
    public int Id;                                  // 持续伤害id(主键)
    public DotType Type;              // 持续伤害类型
    public int DmgPer;                              // damage每跳多少百分比(万分比)
    public int ParamPer;                            // 参数每跳多少百分比(百分比)
    public List<int> growthFactors;                   // 成长系数

    public static RefDotInfo GetRefData(int _id)
    {
        RefDotInfo refData = null;
        refData = CatConfigDataBase<RefDotInfo>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefDotInfo doesn't exist key : {0}", _id));
            refData = new RefDotInfo();
        }
        return refData;
    }

    public static bool IsValidDot(int _id)
    {
        // Scans the rows from GetAll and stops at the first matching Id, so the cost grows with
        // the table size. An ID absent from the table returns false.
        bool valid = false;
        List<int> dotIdList = new List<int>();
        foreach (RefDotInfo refData in CatConfigDataBase<RefDotInfo>.GetAll())
        {
            if (refData.Id == _id)
            {
                valid = true;
                break;
            }
        }
        return valid;
    }

 /// <summary>
 /// Static wrapper that exposes the base table's typed enumerator.
 /// </summary>
 public static System.Collections.Generic.IEnumerator<RefDotInfo> GetEnumerator()
    {
        return CatConfigDataBase<RefDotInfo>.GetEnumeratorT();
    }
}
