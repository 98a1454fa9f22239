/// <summary>
/// Hero star rows keyed by actorID. GetRefData returns null on a miss and logs nothing.
/// </summary>
public class RefHeroStar : CatConfigDataBase<RefHeroStar>
{
	
	[PrimaryKey] public int  actorID;
	public int  starLv;
	public int  needShard;
	

	
	public static RefHeroStar GetRefData(int _id)
	{
		RefHeroStar data = null;
		data = GetDataByKey(_id);
		
		return data;
	}
}
