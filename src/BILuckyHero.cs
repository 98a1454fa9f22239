/*
 * Copies a lucky hero's id and attack modifier from the server.
 */
using NetClient;

public struct BILuckyHero
{
    public int heroId;
    public float attackFix;
    public BILuckyHero( BossLuckyHero _luckyHero)
    {
        this.heroId = _luckyHero._hero_id;
        this.attackFix = _luckyHero._atk_fix;
    }
}
