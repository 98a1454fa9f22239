/// <summary>
/// Luck-draw rows keyed by id: cost item, draw type, counts, ten-draw cost, points, a guaranteed
/// item and a first-draw drop. GetRefData turns a null lookup into a logged blank row.
/// </summary>
public class RefLuckDraw : CatConfigDataBase<RefLuckDraw>
{
	
	[PrimaryKey] public int  id;
	public int  costItemID;
	public LuckDrawType  type;
	public int  drawNum;
	public int  itemNum;
	public int  tenCost;
	public int  addPoint;
	public int  mustItemId;
	public int  mustItemNum;
	public int  firstMustDrop;//新手必抽水晶

	/// <summary>
	/// 表中的行：1 为金币抽卡，2 为钻石抽卡
	/// </summary>
	public enum LuckDrawType
	{
		GoldLuckDraw = 1,
		DiamondLuckDraw = 2,
	}

	public static RefLuckDraw GetRefData(int _id)
	{
		RefLuckDraw data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefLuckDraw doesn't exist key : {0}", _id));
			data = new RefLuckDraw();
		}
		return data;
	}
}
