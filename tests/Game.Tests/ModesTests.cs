using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using NetClient;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class ModesTests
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

    // The shipped tables: chapter 1 (stages 1 and 2) and chapter 2 (stages 3 and 4, after chapter 1),
    // and a tower of three floors.
    static void LoadTables()
    {
        DebugAsset.Load_LocalAsset = true;
        RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
    }

    // The chapters as the login reply sets them: the newest chapter and the stars of each stage sent.
    static ChapterModel Chapters(int _newestChapter, params int[] _stars)
    {
        ChapterModel chapters = new ChapterModel();
        chapters.Init();
        chapters.SetNewChapterId(_newestChapter);
        List<CustomPassPart1> sent = new List<CustomPassPart1>();
        for (int i = 0; i < _stars.Length; i++)
        {
            sent.Add(new CustomPassPart1 { _custom_pass_id = i + 1, _star = _stars[i] });
        }
        chapters.InitChapterStarDict(sent);
        return chapters;
    }

    // A chapter opens once every stage of the chapter it requires has a star; the star sum counts
    // every stage.
    [Fact]
    public void AChapterUnlocksOnceEveryStageOfTheChapterBeforeHasAStar()
    {
        LoadTables();
        ChapterModel passed = Chapters(2, 3, 2, 1, 0);
        Assert.True(passed.CheckNormalChapterIsUnlock(1));
        Assert.True(passed.CheckNormalChapterIsUnlock(2));
        Assert.Equal(6, passed.GetAllChallengeStarCount());

        ChapterModel stuck = Chapters(2, 3, 0, 0, 0);
        Assert.True(stuck.CheckNormalChapterIsUnlock(1));
        Assert.False(stuck.CheckNormalChapterIsUnlock(2));
        Assert.Equal(3, stuck.GetAllChallengeStarCount());
    }

    // A stage the server did not send counts three stars up to the newest chapter and none after it.
    [Fact]
    public void AnUnsentStageCountsThreeStarsUpToTheNewestChapter()
    {
        LoadTables();
        ChapterModel chapters = Chapters(1, 2);
        Assert.Equal(3, chapters.GetChallengeStarData(2));
        Assert.Equal(0, chapters.GetChallengeStarData(3));
        Assert.Equal(5, chapters.GetAllChallengeStarCount());
    }

    // In a chapter the stages up to the first one without stars are open; the ones after it are not.
    [Fact]
    public void TheFirstStageWithoutStarsIsTheLastOneOpen()
    {
        LoadTables();
        ChapterModel chapters = Chapters(2, 3, 3, 2, 0);
        chapters.SetChapterPassChanllenge(2, NormalOrElite.Normal);
        Assert.True(chapters.CheckChallengeUnlock(3));
        Assert.True(chapters.CheckChallengeUnlock(4));
        Assert.Equal(4, chapters.GetChapterPassChanllengeId(2));

        ChapterModel fresh = Chapters(2, 3, 3, 0, 0);
        fresh.SetChapterPassChanllenge(2, NormalOrElite.Normal);
        Assert.True(fresh.CheckChallengeUnlock(3));
        Assert.False(fresh.CheckChallengeUnlock(4));
    }

    // A floor's stars of this run below its best let the tower be swept; the sweep flag follows.
    [Fact]
    public void TheTowerCanBeSweptOnlyWhenAFloorIsBelowItsBest()
    {
        LoadTables();
        TowerModel tower = new TowerModel();
        tower.Init();
        TowerTierInfo[] floors = tower.GetTowerTierInfos();
        Assert.Equal(5, floors.Length);
        Assert.Equal(1, floors[1].refTower.stageLv);

        // The biz finds the tower among the player's models.
        FieldInfo models = typeof(PersistentMgr).GetField("interfaceList", BindingFlags.NonPublic | BindingFlags.Instance);
        object before = models.GetValue(Singleton<PersistentMgr>.Instance);
        models.SetValue(Singleton<PersistentMgr>.Instance, new List<IPersistent> { tower });
        try
        {
            TowerBiz biz = new TowerBiz();
            floors[1].historystar = 3;
            floors[1].star = 3;
            Assert.False(biz.IsCanSweep());
            Assert.False(tower.TowerSweepFlag.Value);

            floors[2].historystar = 2;
            Assert.True(biz.IsCanSweep());
            Assert.True(tower.TowerSweepFlag.Value);
        }
        finally
        {
            models.SetValue(Singleton<PersistentMgr>.Instance, before);
        }
    }

    // Without a first pass the line to the next stage is not drawn: the chapter's machine goes
    // back to waiting at once, and leaves it again only on the next trigger.
    [Fact]
    public void AChaptersPassTriggerMovesItsMachineOnceAndWithoutAFirstPassTheLineEndsAtOnce()
    {
        GameObject island = new GameObject("Island");
        try
        {
            WorldMapChapter chapter = island.AddComponent<WorldMapChapter>();
            fsm.Machine machine = new fsm.Machine();
            NoneState none = new NoneState(chapter, ChapterState.NONE, machine);
            DrawLineState line = new DrawLineState(chapter, ChapterState.DRAWLINE, machine);
            line.to(none).when(chapter.IsShowLineEnd);
            machine.initState = none;
            machine.Start();

            machine.Update();
            Assert.Same(none, machine.CurrentStates[0]);
            none.to(line).trigger = true;
            machine.Update();
            Assert.Same(line, machine.CurrentStates[0]);
            machine.Update();
            Assert.Same(none, machine.CurrentStates[0]);
            machine.Update();
            Assert.Same(none, machine.CurrentStates[0]);
            Assert.Single(none.transitionList);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(island);
        }
    }

    // Clearing the arena's challenge cooldown costs five diamonds for each minute begun.
    [Fact]
    public void ClearingTheArenaCooldownCostsFiveForEachMinuteBegun()
    {
        AsyncArenaModel arena = new AsyncArenaModel();
        Assert.Equal(0, arena.GetRefreshCost(0));
        Assert.Equal(5, arena.GetRefreshCost(1));
        Assert.Equal(10, arena.GetRefreshCost(120));
        Assert.Equal(15, arena.GetRefreshCost(125));
    }

    // A robot is robbed at the compose item's NPC chance, a player at the player chance.
    [Fact]
    public void ARobotIsRobbedAtTheNpcChanceAndAPlayerAtThePlayerChance()
    {
        LoadTables();
        CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefRobFragmentData (id integer primary key not null, compoundItem integer, quality integer, plunderPlayer integer, plunderNpc integer, isBase integer, requireShardId varchar)");
        tables.Execute("INSERT OR REPLACE INTO RefRobFragmentData VALUES (?, ?, ?, ?, ?, ?, ?)", 5001, 5001, 2, 20, 60, 0, "5101;5102");

        RobPlayerListModel robot = new RobPlayerListModel { GetIsRobot = true };
        robot.SetProbability(5001);
        Assert.Equal(60, robot.GetProbability);
        RobPlayerListModel player = new RobPlayerListModel { GetIsRobot = false };
        player.SetProbability(5001);
        Assert.Equal(20, player.GetProbability);
    }
}
