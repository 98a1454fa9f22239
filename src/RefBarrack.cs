using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 兵营配置表
/// </summary>
public class RefBarrack : CatConfigDataBase<RefBarrack>
{
    /// <summary>
    /// 建筑ID
    /// </summary>
    [PrimaryKey]
    public int barrackId;
    /// <summary>
    /// 建造界面图标资源
    /// </summary>
    public string barrackIcon;
    /// <summary>
    /// 建筑中心点actorId（建筑必填）
    /// </summary>
    public int actorId;
    /// <summary>
    /// 建筑类型
    /// </summary>
    public int barrackType;
    /// <summary>
    /// 建筑等级
    /// </summary>
    public int barrackLv;
    /// <summary>
    /// 建筑部件类型
    /// </summary>
    public UGC_BUILDING_TYPE tileType;
    /// <summary>
    /// 占地类型
    /// </summary>
    public string spaceType;
    /// <summary>
    /// 占地x格子数量（建筑为1基数 单位为0.4）
    /// </summary>
    public int unit_x;
    /// <summary>
    /// 占地z格子数量（建筑为1基数 单位为0.4）
    /// </summary>
    public int unit_z;
    /// <summary>
    /// 建筑名
    /// </summary>
    public string barrackName;
    /// <summary>
    /// 备用描述
    /// </summary>
    public string barrackDesc;

    /// <summary>
    /// 升级花费资源ID
    /// </summary>
    public List<int> costId;
    /// <summary>
    /// 升级花费数量
    /// </summary>
    public List<int> costNum;
    /// <summary>
    /// 高度调整（废弃）
    /// </summary>
    public float upFix;

    /// <summary>
    /// 建筑详情展示图标
    /// </summary>
    public string ThumbnailIcon;

    public RefBarrack()
    {

    }

    #region Static
    /// <summary>
    /// On a missing key this logs an error and returns a blank row with null cost lists.
    /// </summary>
    public static RefBarrack GetRefData(int id)
    {

        RefBarrack data = null;
        data = CatConfigDataBase<RefBarrack>.GetDataByKey(id);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefBarrack doesn't exist key : {0}", id));
            data = new RefBarrack();
        }

        return data;

    }

    #endregion
}
