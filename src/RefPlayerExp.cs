/// <summary>
/// Player level rows keyed by Level, holding the exp needed, the hero level cap, energy, vigour and
/// equip maxima, energy and vigour Add values, and a set of Req values. GetRefdata logs a missing
/// level and returns a blank row.
/// </summary>
public class RefPlayerExp : CatConfigDataBase<RefPlayerExp>
{
	
	[PrimaryKey] public int  Level;
	public int  PlayerExp;
	public int  heroLv;
	public int  energyMax;
	public int  VigourMax;
	public int  equipMax;
	public int  energyAdd;
	public int  VigourAdd;
	public int  equipUpReq;
	public int  equipStReq;
	public int  equipReReq;
	public int  equipGlReq;
	public int  equipPyReq;
	public int  heroLeReq;
	public int  heroRuReq;
	public int  heroSkReq;
	public int  heroStReq;
	public int  herTrReq;
	public int  ugcCaReq;
	public int  ugcTrReq;
	

	
	public static RefPlayerExp GetRefdata(int _id)
	{
		RefPlayerExp data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefPlayerExp doesn't exist key : {0}", _id));
			data = new RefPlayerExp();
		}
		return data;
	}
}
