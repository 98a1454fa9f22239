using System;
using System.Collections;
using System.Collections.Generic;
using NetClient;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class QuestTests
{
    static void LoadTables()
    {
        bool local = DebugAsset.Load_LocalAsset;
        DebugAsset.Load_LocalAsset = true;
        try
        {
            GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
        }
        finally
        {
            DebugAsset.Load_LocalAsset = local;
        }
    }

    // The login hands the quest model the player's counts and the guided quest; a quest's progress
    // is its content's count against its required number, and a team-level quest reads the team's
    // level instead.
    [Fact]
    public void AQuestsProgressIsItsCountOrTheTeamLevelAgainstItsRequiredNumber()
    {
        LoadTables();
        QuestModel model = new QuestModel();
        model.Init();
        model.SetQuestData(new List<GlobalCount> { new GlobalCount { _type = (int)QuestContent.DailyStageCount, _count = 2 } }, "101");

        Assert.Equal(101, model.GetGuideQuestId());
        QuestProgress daily = model.GetQuestProgress(101);
        Assert.Equal(2, daily.Current);
        Assert.Equal(3, daily.Total);
        Assert.False(daily.IsCompleted());

        model.SetQuestData(new List<GlobalCount> { new GlobalCount { _type = (int)QuestContent.DailyStageCount, _count = 3 } }, string.Empty);
        Assert.True(model.GetQuestProgress(101).IsCompleted());
        Assert.Equal(0, model.GetGuideQuestId());

        if (Singleton<CharacterMgr>.Instance.TeamLevel == null)
        {
            Singleton<CharacterMgr>.Instance.Init();
        }
        int level = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        Singleton<CharacterMgr>.Instance.TeamLevel.Value = 12;
        try
        {
            Assert.True(model.GetQuestProgress(1).IsCompleted());
            QuestProgress next = model.GetQuestProgress(2);
            Assert.Equal(12, next.Current);
            Assert.False(next.IsCompleted());
        }
        finally
        {
            Singleton<CharacterMgr>.Instance.TeamLevel.Value = level;
        }
    }
}
