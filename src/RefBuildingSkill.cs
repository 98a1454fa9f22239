/// <summary>
/// 建筑技能 refbuildingskilltree.json
/// </summary>
public class RefBuildingSkill : CatConfigDataBase<RefBuildingSkill>
{
    // public fields
    [PrimaryKey]
    public int SkillId;
    public int PreSkillId;
    public int AffectHeroId;
    public int BookId;
    public int PosX;
    public int PosY;

    /// <summary>
    /// Looks a skill up by SkillId. A missing ID is logged and replaced by a default instance whose
    /// integer fields, PreSkillId and BookId included, are all 0.
    /// </summary>
    public static RefBuildingSkill GetRefData(int id)
    {
        RefBuildingSkill refData = null;
        refData = CatConfigDataBase<RefBuildingSkill>.GetDataByKey(id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefBuildingSkill doesn't exist key: {0}", id));
            refData = new RefBuildingSkill();
        }

        return refData;
    }
}
