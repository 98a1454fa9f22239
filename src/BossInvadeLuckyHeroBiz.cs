/*
 * Holds display entries for lucky heroes, each with id, rank, level, star and an attack ratio; the
 * list is passed in and only read back.
 */
using System.Collections.Generic;

public class BossInvadeLuckyHeroBiz : CatBizBase
{
    public struct LuckyHeroInfo
    {
        public int heroId;
        public int rankLevel;
        public int level;
        public int starLevel;
        public float ratio;

        public LuckyHeroInfo(BIHero _hero, float _attackFix)
        {
            this.heroId = _hero.heroId;
            this.rankLevel = _hero.rankLevel;
            this.level = _hero.level;
            this.starLevel = _hero.starLevel;
            this.ratio = _attackFix;
        }

        public LuckyHeroInfo(int _heroId,int _level,int _rankLevel,int _starLevel,float _attackFix)
        {
            this.heroId = _heroId;
            this.rankLevel = _rankLevel;
            this.level = _level;
            this.starLevel = _starLevel;
            this.ratio = _attackFix;
        }
    }

    List<LuckyHeroInfo> heroInfoList;

    public BossInvadeLuckyHeroBiz(List<LuckyHeroInfo> _heroInfo)
    {
        // A null list becomes an empty one, so QueryLuckyHeroList never returns null.
        heroInfoList = _heroInfo??new List<LuckyHeroInfo>();
    }

    public List<LuckyHeroInfo> QueryLuckyHeroList()
    {
        // Returns the stored instance itself, so changes a caller makes to it show up here.
        return this.heroInfoList;
    } 
}
