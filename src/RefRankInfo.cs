/*
 * Rank config rows keyed by actor id and rank level. GetRefData logs a miss and returns a new
 * instance whose lists are null.
 */
using System.Collections.Generic;

public class RefRankInfo : CatConfigDataBase<RefRankInfo>
{
    [PrimaryKey]
    public int ID;
    public int ActorID;
    public int RankLevel;
    public int Quality;
    public string NameSuffix;
    public List<int> RuneID;
    public bool IsBreak;
    public List<ActorPropertyType> AdvanceAttributeType;
    public int AdvanceAttributePercentage;
    public List<ActorPropertyType> UnCommonAttributeType;
    public int UnCommonAttributeValue;

    public static RefRankInfo GetRefData(int _id, int _rankLevel)
    {
        RefRankInfo ret = null;
        // The key is id*100+rankLevel; for example, id 1005 at rank 3 gives 100503.
        ret = RefRankInfo.GetDataByKey(_id * 100 + _rankLevel);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefRankInfo doesn't exist key : {0}", _id * 100 + _rankLevel));
            ret = new RefRankInfo();
        }

        return ret;
    }
    public int GetRuneID(int _index)
    {
        // Throws for an index past RuneID's length, and for any index on a default instance, whose
        // RuneID is null.
        return this.RuneID[_index];
    }
}
