/*
 * Hero affinity rows keyed by id, naming a hero, affinity type, text keys, target ids, an
 * attribute with Base and LvFix values, and an icon. GetRefData turns a null lookup into a logged
 * blank row.
 */
using System;
using System.Collections.Generic;

public class RefHeroAffinity : CatConfigDataBase<RefHeroAffinity>
{
	
	[PrimaryKey] public int  id;
	public int  heroId;
	public HeroAffinityType  type;
	public string  affinityNameKey;
	public string  affinityDesKey;
	/// <summary>
	/// Initialized here, so even a blank fallback row has an empty, non-null target list.
	/// </summary>
	public List<Int32>  toId = new List<int>();
	public ActorPropertyType  attributeType;
	public float  Base;
	public float  LvFix;
	public string  icon;
	

	
	public static RefHeroAffinity GetRefData(int _id)
	{
		RefHeroAffinity data = null;
		data = GetDataByKey(_id);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefHeroAffinity doesn't exist key : {0}", _id));
			data = new RefHeroAffinity();
		}
		return data;
	}
}
