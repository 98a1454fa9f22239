/// <summary>
/// 建筑书籍 refbuildingbook.json
/// </summary>
public class RefBuildingBook : CatConfigDataBase<RefBuildingBook>
{
    // public fields
    [PrimaryKey]
    public int ID;                                                 // 书籍ID
    public string Writer;                                          // 书籍编者
    public int UnlockBuildingIdNeed;                               // 解锁需要的前置建筑物ID
    public int UnlockBuildingLevelNeed;                            // 解锁需要的前置建筑物等级
    public string Abstract;                                        // 书籍摘要

    /// <summary>
    /// Looks a book up by ID. A missing ID is logged and answered with a new default instance, so
    /// the result is never null, but its strings are null and both unlock requirements are 0.
    /// </summary>
    public static RefBuildingBook GetRefData(int id)
    {
        RefBuildingBook refData = null;
        refData = CatConfigDataBase<RefBuildingBook>.GetDataByKey(id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefBuildingBook doesn't exist key: {0}", id));
            refData = new RefBuildingBook();
        }

        return refData;
    }
}
