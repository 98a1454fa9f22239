/// <summary>
/// Holds one pool-size row per effect id; GetRefData returns the keyed row, or null without logging
/// when the lookup finds none.
/// </summary>
public class RefEffectPoolSize : CatConfigDataBase<RefEffectPoolSize>
{
    [PrimaryKey]
    public int id;
	public string name;
	public short poolsize;
	
	public static RefEffectPoolSize GetRefData(int _id)
	{
		RefEffectPoolSize k_ret = null;
		k_ret = GetDataByKey(_id);
		return k_ret;
	}
}
