/// <summary>
/// 建筑技能等级 refbuildingskilllevelcare.json
/// </summary>
public class RefBuildingSkillRank : CatConfigDataBase<RefBuildingSkillRank>
{
    // public fields
    // 主键
    [PrimaryKey]
    public int ID;
    // 前置技能等级
    public int PreSkillLevelNeed;
    // 消耗指定书籍要求
    public int CostBookId;
    // 消耗特定书籍数量
    public int CostBookNum;
    // 消耗圣物数量
    public int CostCrystalNum;
    // 升级需要时间
    public int UpgradeTime;

    /// <summary>
    /// Looks up a rank row by ID. On a missing ID it logs the key and returns a new instance with
    /// every cost, requirement and UpgradeTime at 0, so callers always get a non-null row.
    /// </summary>
    public static RefBuildingSkillRank GetRefData(int id)
    {
        RefBuildingSkillRank refData = null;
        refData = CatConfigDataBase<RefBuildingSkillRank>.GetDataByKey(id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefBuildingSkillRank doesn't exist key: {0}", id));
            refData = new RefBuildingSkillRank();
        }

        return refData;
    }
}
