/*
 * Fetches the hero list from BizHero, sorted, and holds it in a private field when the object is
 * constructed.
 */
using System.Collections.Generic;
using static HeroModule;

public class GuildMutualHelpHeroSelectBiz : CatBizBase
{
	private List<BoHero> allHeroList = null;

	public GuildMutualHelpHeroSelectBiz()
	{
		allHeroList = BizHero.GetBoHeroList(isSort: true);
	}
}
