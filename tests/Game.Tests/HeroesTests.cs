using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class HeroesTests
{
    static void RunToEnd(IEnumerator _routine)
    {
        bool done = false;
        CoDelegator.Coroutine(Then(_routine, () => done = true));
        for (int i = 0; i < 300 && !done; i++)
        {
            PlayerLoop.RunFrame();
        }
        Assert.True(done);
    }

    static IEnumerator Then(IEnumerator _routine, Action _end)
    {
        yield return CoDelegator.Coroutine(_routine);
        _end();
    }

    // The shipped tables, two skills of hero 1 and their unlock levels (kept in the connection's
    // temporary tables), and hero 1 as the server sends it: level 12, every skill at level 1.
    static void LoadHeroOne()
    {
        DebugAsset.Load_LocalAsset = true;
        RunToEnd(Singleton<LocalAssetMgr>.Instance.Init());
        Singleton<RefDataMgr>.Instance.InitLoadingBasic();
        RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
        RunToEnd(Singleton<RefDataMgr>.Instance.Init());

        CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefSkillLevel (SkillId integer primary key not null, HeroId integer, Category varchar, CostIdList01 varchar, CostIdList02 varchar, CostBaseNumList01 varchar, CostBaseNumList02 varchar, CostGrowthRate integer)");
        tables.Execute("INSERT OR REPLACE INTO RefSkillLevel VALUES (?, ?, ?, ?, ?, ?, ?, ?)", 101, 1, "MobaSkill01", "1001", "1002", "10", "4", 5000);
        tables.Execute("INSERT OR REPLACE INTO RefSkillLevel VALUES (?, ?, ?, ?, ?, ?, ?, ?)", 102, 1, "MobaSkill02", "1001", null, "6", null, 0);
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefSkillUnlock (Level integer primary key not null, MobaNeed1 integer, MobaNeed2 integer)");
        tables.Execute("INSERT OR REPLACE INTO RefSkillUnlock VALUES (?, ?, ?)", 1, 5, 15);
        tables.Execute("INSERT OR REPLACE INTO RefSkillUnlock VALUES (?, ?, ?)", 2, 10, 15);
        tables.Execute("INSERT OR REPLACE INTO RefSkillUnlock VALUES (?, ?, ?)", 3, 20, 25);

        HeroModule.BizHero.Initialize();
        HeroModule.BizHero.InitServerHero(new List<NetClient.HeroInfo>
        {
            new NetClient.HeroInfo { _hero_id = 1, _level = 12, _star = 20, _runes = string.Empty, _skills_level = "1,1,1,1,1,1" },
        });
    }

    [Fact]
    public void ASkillsCostGrowsByItsRateForEachLevelAboveTheFirst()
    {
        LoadHeroOne();

        // Level 3 at a growth of 50%: 10 × (1 + 2 × 0.5) and 4 × 2.
        Assert.Equal(1001, HeroSkillTrainBiz.QueryCostId(101, 3, 0));
        Assert.Equal(20, HeroSkillTrainBiz.CalculateItemNeed(101, 3, 0));
        Assert.Equal(1002, HeroSkillTrainBiz.QueryCostId(101, 3, 1));
        Assert.Equal(8, HeroSkillTrainBiz.CalculateItemNeed(101, 3, 1));
        // No growth keeps the base; a slot without items costs nothing.
        Assert.Equal(6, HeroSkillTrainBiz.CalculateItemNeed(102, 9, 0));
        Assert.Equal(0, HeroSkillTrainBiz.QueryCostId(102, 2, 1));
    }

    [Fact]
    public void TheHerosLevelLocksLimitsOrAllowsASkillsNextLevel()
    {
        LoadHeroOne();

        Assert.Equal(1, HeroSkillTrainBiz.QuerySkillLevel(101, 1));
        // Hero level 12: the first moba skill opens at 5 and its level 2 needs 10, its level 3 20.
        Assert.Equal(HeroSkillTrainBiz.SkillState.Upable, HeroSkillTrainBiz.QuerySkillState(1, 101, 1));
        Assert.Equal(HeroSkillTrainBiz.SkillState.LevelLimit, HeroSkillTrainBiz.QuerySkillState(1, 101, 2));
        // The second moba skill opens only at 15.
        Assert.Equal(HeroSkillTrainBiz.SkillState.Lock, HeroSkillTrainBiz.QuerySkillState(1, 102, 1));
        Assert.Equal(15, HeroSkillTrainBiz.QuerySkillUnLockLevel(102));
        // The general table caps moba skills at 60.
        Assert.Equal(HeroSkillTrainBiz.SkillState.MaxLevel, HeroSkillTrainBiz.QuerySkillState(1, 101, 60));
    }
}
