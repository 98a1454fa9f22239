/// <summary>
/// Skill power rows keyed by skill index, with percent and absolute values. A miss is logged, but
/// null is still returned.
/// </summary>
public class RefHeroSkillPower : CatConfigDataBase<RefHeroSkillPower>
{
	
	[PrimaryKey] public int  skillIdx;
	public float  powPer;
	public int  powAbs;
	

	
	public static RefHeroSkillPower GetRefData(int _id)
	{
		RefHeroSkillPower data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefHeroSkillPower doesn't exist key : {0}", _id));
		}
		return data;
	}
}
