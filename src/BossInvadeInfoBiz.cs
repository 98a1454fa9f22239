using System.Collections.Generic;

/// <summary>
/// The boss raid overview: every boss the player has met with its level, and today's attempts.
/// </summary>
public class BossInvadeInfoBiz : CatBizBase
{
    private readonly BossInvadeModel model;

    /// <summary>The bosses as the progress query returned them; the window edits its copy.</summary>
    public List<BIProgress> biDataList;

    /// <summary>Attempts allowed today: the daily chances and those bought.</summary>
    public int BossCanKillTimes;

    public BossInvadeInfoBiz(List<BIProgress> _progressList)
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        biDataList = _progressList != null ? new List<BIProgress>(_progressList) : new List<BIProgress>();
        BossCanKillTimes = RefGeneral.GetIntValue("BossDailyKillChance", 0) + model.bossBuyTimes;
    }

    /// <summary>Attempts already rewarded today.</summary>
    public int BossKillTimes
    {
        get { return model.bossRewardTimes; }
    }

    /// <summary>
    /// The lucky heroes of the day with the player's own level, rank and stars for each.
    /// </summary>
    public List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> QueryLuckyHeroInfoList()
    {
        List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> infoList = new List<BossInvadeLuckyHeroBiz.LuckyHeroInfo>();
        List<BILuckyHero> luckyList = model.LuckyHeroList;
        for (int i = 0; i < luckyList.Count; i++)
        {
            HeroModule.BoHeroInfoStruct hero = HeroModule.BizHero.GetBoHeroStructInList(luckyList[i].heroId);
            infoList.Add(new BossInvadeLuckyHeroBiz.LuckyHeroInfo(hero.id, hero.level, hero.rankLevel, hero.starLevel, luckyList[i].attackFix));
        }
        return infoList;
    }
}
