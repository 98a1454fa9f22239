/*
 * Tower star-reward rows are keyed by the star total reached, with a lookup that logs a miss and
 * falls back to a blank row, a row count and an enumerator over all rows.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RefTowerStarReward : CatConfigDataBase<RefTowerStarReward>
{
	[PrimaryKey]
	public int Id;//达到的星级数

	public List<int> reward;//奖励的道具ID

	public List<int> quanlity;//哇附带宝箱的稀有程度

	public RefTowerStarReward()
	{ }

	public static RefTowerStarReward GetRefdata(int _id)
	{
		RefTowerStarReward _result = null;
		_result = GetDataByKey(_id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefTowerStarReward doesn't exist key : {0}", _id));
			_result = new RefTowerStarReward();
		}
		return _result;
	}

	public static int RewardCount
	{
		get
		{
			// Counts the configured rows, one per star total.
			int size = Count();
			return size;
		}

	}

    public static IEnumerator<RefTowerStarReward> GetEnumerator()
    {
        return GetEnumeratorT();
    }
}
