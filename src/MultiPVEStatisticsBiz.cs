/*
 * Wraps a list of hero battle records and sums every record's HeroHurt once at construction, so
 * each hero's share can be set against the total without re-summing.
 */
using System.Collections.Generic;

public class MultiPVEStatisticsBiz: CatBizBase
{
    // 英雄 战斗记录
    private List<HeroBattleRecorder> heroBattleRecorderList;

    // 总共的伤害. 由于要求每个英雄都算总共的伤害是多少, 这里做一个优化
    private int totalHurt;

    /// <summary>
    /// The list is kept by reference, so records added to it later are not counted in TotalHurt.
    /// </summary>
    public MultiPVEStatisticsBiz(List<HeroBattleRecorder> _heroRecordList)
    {
        heroBattleRecorderList = _heroRecordList;
        totalHurt = 0;
        for (int i = 0; i < heroBattleRecorderList.Count; i++)
        {
            totalHurt += heroBattleRecorderList [i].HeroHurt;
        }
    }

    public List<HeroBattleRecorder> HeroBattleRecorderList
    {
        get {
            return heroBattleRecorderList;
        }
    }

    public int TotalHurt
    {
        get {
            return totalHurt;
        }
    }
}
