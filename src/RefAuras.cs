using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 光环表。
/// </summary>
public class RefAuras : CatConfigDataBase<RefAuras>
{
    [PrimaryKey]
    public int id;
    /// <summary>
    /// 类型
    /// </summary>
    public int type;
    /// <summary>
    /// 类型等级
    /// </summary>
    public int typeLv;
    /// <summary>
    /// 半径
    /// </summary>
    public float radius;
    /// <summary>
    /// 作用阵营、NULL=>caster Camp（大部分光环），Enemy，All，
    /// </summary>
    public EFighterType camp;
    /// <summary>
    /// 指定作用目标（用于个别针对性光环）
    /// </summary>
    public List<EActorType> target;
    /// <summary>
    /// 选定buff
    /// </summary>
    public int buffid;
    public string casterEffect;
    public string targetEffect;

    public RefAuras()
    {

    }

    #region Static

    /// <summary>
    /// On a missing key this logs an error and returns a blank row, with buffid 0 and a null
    /// target.
    /// </summary>
    public static RefAuras GetRefData(int _id)
    {

        RefAuras data = null;
        data = CatConfigDataBase<RefAuras>.GetDataByKey(_id);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefAuras doesn't exist key : {0}", _id));
            data = new RefAuras();
        }

        return data;
    }

    #endregion
}
