using System.Collections.Generic;
using Xunit;

// The jobs that take the player into the world, through the login against the server stand-in.
[Collection("World")]
public class WorldTests
{
    // In the world, the main-line quest the team's level has completed is claimed: it moves to the
    // completed list, its next quest opens and becomes the guided one, which the level has not
    // reached yet.
    [Fact]
    public void AClaimedQuestIsDoneAndItsNextQuestOpensAndIsGuided()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            QuestModel model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
            Assert.Equal(new List<int> { 1 }, model.GetQuestList(QuestType.mainLine));
            Assert.Equal(1, model.GetGuideQuestId());
            Assert.True(model.CanMainLineAward());
            // The login's counts complete the daily quest too.
            Assert.True(model.CanDailyAward());

            bool? claimed = null;
            model.RequestQuestReward(1, ok => claimed = ok);
            GameRun.Frames(120, () => claimed != null);
            Assert.True(claimed);
            Assert.Equal(new List<int> { 2 }, model.GetQuestList(QuestType.mainLine));
            Assert.Contains(1, model.GetCompletedList(QuestType.mainLine));
            Assert.Equal(2, model.GetGuideQuestId());
            Assert.False(model.CanMainLineAward());
        }
        finally
        {
            GameRun.End();
        }
    }
}
