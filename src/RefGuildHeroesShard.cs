/// <summary>
/// Guild hero shard rows keyed by id, giving a shard count and guild exp, contribution and medal
/// values. GetRefData logs a miss and returns a blank row, so it never returns null.
/// </summary>
public class RefGuildHeroesShard : CatConfigDataBase<RefGuildHeroesShard>
{
	
	[PrimaryKey] public int  id;
	public int  shardNum;
	public int  guildExp;
	public int  guildContribution;
	public int  guildMedal;
	

	
	public static RefGuildHeroesShard GetRefData(int _id)
	{
		RefGuildHeroesShard data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefGuildHeroesShard  doesn't exist key : {0}", _id));
			data = new RefGuildHeroesShard();
		}
		return data;
	}
}
