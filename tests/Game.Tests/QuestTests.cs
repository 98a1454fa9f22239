using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NetClient;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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

    // A new run of the game: the city's first entry plays its show and opens the main window.
    static void StartGame()
    {
        MainStage.isFirstCreat = true;
        GameRun.Start();
    }

    // Logged out as the player does: the team's head opens the profile, its setting button the
    // settings, whose log-out button goes back to the login.
    static void LogOut()
    {
        GameRun.Frames(60, () => GameRun.IsOpen("MainWin"));
        GameRun.Click("MainWin", "Go_TeamInfo/Btn_HeadIcon");
        GameRun.Frames(60, () => GameRun.IsOpen("CharacterInfoWin"));
        GameRun.Click("CharacterInfoWin", "Btn_Setting");
        GameRun.Frames(60, () => GameRun.IsOpen("SystemSettingWin"));
        GameRun.Click("SystemSettingWin", "Go_TeamIconChange/Btn_Quit");
        GameRun.Frames(300, () => GameRun.IsOpen("AnnouncementWin"));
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

    // The next point chest of the achievements is the one of fewest points above those already
    // claimed; with every chest claimed there is none (int.MaxValue), so none can be claimed.
    [Fact]
    public void TheNextPointChestIsTheSmallestAboveThePointsClaimed()
    {
        LoadTables();
        Assert.Equal(10, RefAchievementPointReward.GetNextAchievementPoint(0));
        Assert.Equal(30, RefAchievementPointReward.GetNextAchievementPoint(10));
        Assert.Equal(30, RefAchievementPointReward.GetNextAchievementPoint(20));
        Assert.Equal(int.MaxValue, RefAchievementPointReward.GetNextAchievementPoint(30));
    }

    // The guide's progress is a bit a step: after the first story the next guide is the first
    // stage guide not yet saved, each saved step moves it on, and the steps are kept by their bits
    // (step 9 is the second bit of the second byte).
    [Fact]
    public void TheNextGuideIsTheFirstStepNotYetSaved()
    {
        GameGuideManager guide = new GameGuideManager();
        guide.Init();
        guide.Update(true, true);
        Assert.Equal(GuideType.FirstStory, guide.NextFuncGuideStep);

        guide.SaveGuideStep(GuideType.FirstStory);
        guide.Update(true, true);
        Assert.Equal(GuideType.level_1_1, guide.NextFuncGuideStep);

        guide.SaveGuideStep(GuideType.level_1_1);
        guide.SaveGuideStep(GuideType.level_2_2);
        guide.Update(true, true);
        Assert.Equal(GuideType.level_2_1, guide.NextFuncGuideStep);
        Assert.Equal(3, guide.starIndex);
        guide.SaveGuideStep(GuideType.level_2_1);
        guide.Update(true, true);
        Assert.Equal(GuideType.level_3_2, guide.NextFuncGuideStep);

        Assert.Equal(1 + 2 + 8 + 16, guide.GetTotal());
        Assert.True(guide.IsGuideStepFinished(GuideType.level_2_2));
        Assert.False(guide.IsGuideStepFinished((GuideType)9));
        guide.SaveGuideStep((GuideType)9);
        Assert.Equal(1 + 2 + 8 + 16 + 2, guide.GetTotal());
        Assert.False(guide.IsGuideStepFinished((GuideType)300));
    }

    // In the world the quests open from the main window's menu on the daily tab, the daily quest
    // the login's counts have completed having its reward to claim; the main-line tab lists the
    // team-level quest the team has reached, whose reward button claims it, and the next quest of
    // the line takes its row with the team's level against its own.
    [Fact]
    public void TheQuestWindowListsTheQuestsAndClaimsOne()
    {
        StartGame();
        try
        {
            GameRun.EnterWorld("tester");
            GameRun.Frames(300, () => GameRun.IsOpen("MainWin"));
            GameRun.Click("MainWin", "Go_Menu/Msk_DisplayArea/Grid/Btn_Mission");
            string row = "Go_Quest/Go_QuestList/Go_ScrollRect/Go_Content/Go_Quest0/";
            GameRun.Frames(60, () => GameRun.IsOpen("QuestWin") && GameRun.Find("QuestWin", row + "Btn_Reward").gameObject.activeInHierarchy);
            Assert.True(GameRun.IsOpen("QuestWin"));
            Assert.True(GameRun.Find("QuestWin", "Go_Dialog/Go_DailyQuestDialogBox").gameObject.activeSelf);
            Assert.Equal("Daily Battles", GameRun.Find("QuestWin", row + "Go_Name/Txt_Name").GetComponent<Text>().text);
            Assert.True(GameRun.Find("QuestWin", row + "Btn_Reward").gameObject.activeSelf);

            GameRun.Click("QuestWin", "Go_Quest/Go_ButtonList/Btn_MainLine");
            GameRun.Frames(60, () => GameRun.Find("QuestWin", "Go_Dialog/Go_MainQuestDialogBox").gameObject.activeSelf && GameRun.Find("QuestWin", row + "Go_Name/Txt_Name").GetComponent<Text>().text == "Growing Team");
            Assert.Equal("Growing Team", GameRun.Find("QuestWin", row + "Go_Name/Txt_Name").GetComponent<Text>().text);
            Assert.True(GameRun.Find("QuestWin", row + "Btn_Reward").gameObject.activeSelf);
            Assert.False(GameRun.Find("QuestWin", "Go_Dialog/Go_DailyQuestDialogBox").gameObject.activeSelf);

            QuestModel model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
            GameRun.Click("QuestWin", row + "Btn_Reward");
            GameRun.Frames(120, () => model.GetQuestList(QuestType.mainLine).Contains(2) && GameRun.Find("QuestWin", row + "Txt_Times").gameObject.activeInHierarchy);
            Assert.Equal("Seasoned Team", GameRun.Find("QuestWin", row + "Go_Name/Txt_Name").GetComponent<Text>().text);
            Assert.Equal("12/20", GameRun.Find("QuestWin", row + "Txt_Times").GetComponent<Text>().text);
            Assert.False(GameRun.Find("QuestWin", row + "Btn_Reward").gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
        }
    }

    // In the world a newly reached achievement is shown once; the achievements open from the main
    // window's menu on the overview of points; the battle tab lists the gold-summon achievement
    // the login's count has completed, and its reward button claims it: the next achievement of
    // the line takes its row, and its points reach the first point chest, which is claimed from
    // the overview. The server keeps the achievements shown, so the next login shows none again.
    [Fact]
    public void AchievementsShowByCategoryAndAreClaimedWithTheirPointChest()
    {
        StartGame();
        try
        {
            GameRun.EnterWorld("tester");
            // The achievement the login's count has reached is shown once, for a moment.
            QuestModel model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
            Assert.Equal(new List<int> { 201 }, model.GetWaitForShowAchievementList());
            GameRun.Frames(300, () => GameRun.IsOpen("MainWin") && model.GetWaitForShowAchievementList().Count == 0 && !GameRun.IsOpen("AchievementShowWin"));
            Assert.Empty(model.GetWaitForShowAchievementList());
            Assert.False(GameRun.IsOpen("AchievementShowWin"));
            Assert.Equal("First Summon", GameRun.Find("AchievementShowWin", "Go_AchievementShow/Txt_Name").GetComponent<Text>().text);

            GameRun.Click("MainWin", "Go_Menu/Msk_DisplayArea/Grid/Btn_Achievement");
            GameRun.Frames(60, () => GameRun.IsOpen("AchievementWin") && GameRun.Find("AchievementWin", "Go_Achievement/Go_AchievementOverView").gameObject.activeSelf);
            Assert.True(GameRun.IsOpen("AchievementWin"));
            string overview = "Go_Achievement/Go_AchievementOverView/Go_AchievementPandect/";
            Assert.Equal("0/30", GameRun.Find("AchievementWin", overview + "Txt_AchievementProgress").GetComponent<Text>().text);
            Assert.False(GameRun.Find("AchievementWin", overview + "Btn_Reward").gameObject.activeSelf);
            Assert.True(GameRun.Find("AchievementWin", "Go_Achievement/Go_ToggleList/Tog_Toggle1/Img_RedPoint").gameObject.activeSelf);

            GameRun.Find("AchievementWin", "Go_Achievement/Go_ToggleList/Tog_Toggle1").GetComponent<Toggle>().isOn = true;
            string row = "Go_Achievement/Go_AchievementList/Go_AchievementScrollRect/Go_Content/Go_Achievement0/";
            GameRun.Frames(60, () => GameRun.Find("AchievementWin", row + "Btn_Reward").gameObject.activeInHierarchy);
            Assert.Equal("1", GameRun.Find("AchievementWin", row + "Go_ItemList/Txt_Num0").GetComponent<Text>().text);
            Assert.False(GameRun.Find("AchievementWin", row + "Txt_Times").gameObject.activeSelf);

            GameRun.Click("AchievementWin", row + "Btn_Reward");
            GameRun.Frames(120, () => model.GetQuestList(QuestType.achievement).Contains(202) && GameRun.Find("AchievementWin", row + "Txt_Times").gameObject.activeInHierarchy);
            Assert.Equal(new List<int> { 202 }, model.GetQuestList(QuestType.achievement));
            Assert.Equal("1/10", GameRun.Find("AchievementWin", row + "Txt_Times").GetComponent<Text>().text);
            Assert.False(GameRun.Find("AchievementWin", row + "Btn_Reward").gameObject.activeSelf);
            Assert.Equal(10, model.CurrentAchievementPoint);

            GameRun.Find("AchievementWin", "Go_Achievement/Go_ToggleList/Tog_Toggle0").GetComponent<Toggle>().isOn = true;
            GameRun.Frames(60, () => GameRun.Find("AchievementWin", overview + "Btn_Reward").gameObject.activeInHierarchy);
            Assert.Equal("10/30", GameRun.Find("AchievementWin", overview + "Txt_AchievementProgress").GetComponent<Text>().text);
            GameRun.Click("AchievementWin", overview + "Btn_Reward");
            GameRun.Frames(120, () => model.nextAchievementPoint == 30);
            Assert.Equal(30, model.nextAchievementPoint);
            Assert.False(GameRun.Find("AchievementWin", overview + "Btn_Reward").gameObject.activeSelf);
            Assert.True(GameRun.Find("AchievementWin", overview + "Btn_Go").gameObject.activeSelf);

            GameRun.Click("AchievementWin", "Btn_Back");
            LogOut();
            GameRun.EnterWorld("tester");
            model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
            Assert.Empty(model.GetWaitForShowAchievementList());
        }
        finally
        {
            GameRun.End();
        }
    }

    // In the world a story stage's dialogue plays as the chapter's stage opens it: each line is
    // typed in the box of its speaker's side under the speaker's name, a tap plays the next line,
    // and the window closes after the last.
    [Fact]
    public void AStoryDialoguePlaysLineByLineAndClosesAfterTheLast()
    {
        StartGame();
        try
        {
            GameRun.EnterWorld("tester");
            Singleton<UIWindowController>.Instance.OpenWindow("StoryModeWin", new StoryWinBiz(new List<int> { 1, 2, 3 }, true, null));
            GameRun.Frames(60, () => GameRun.IsOpen("StoryModeWin"));
            Assert.True(GameRun.IsOpen("StoryModeWin"));
            Text line = GameRun.Find("StoryModeWin", "Go_Dialog/Go_Left/Txt_Dialog").GetComponent<Text>();
            Assert.Equal("Aria", GameRun.Find("StoryModeWin", "Go_Dialog/Go_Left/Go_ActorName/Txt_ActorName").GetComponent<Text>().text);
            Assert.False(GameRun.Find("StoryModeWin", "Go_Dialog/Go_Right").gameObject.activeSelf);
            GameRun.Frames(2, () => false);
            Assert.True(line.text.Length < "The gate is just ahead. Stay close.".Length);
            GameRun.Frames(120, () => line.text == "The gate is just ahead. Stay close.");
            Assert.Equal("The gate is just ahead. Stay close.", line.text);

            GameObject window = Singleton<UIWindowController>.Instance.GetWindowGameObject("StoryModeWin");
            ExecuteEvents.Execute(window, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            Assert.False(GameRun.Find("StoryModeWin", "Go_Dialog/Go_Left").gameObject.activeSelf);
            Assert.Equal("Slime", GameRun.Find("StoryModeWin", "Go_Dialog/Go_Right/Go_ActorName/Txt_ActorName").GetComponent<Text>().text);
            Text reply = GameRun.Find("StoryModeWin", "Go_Dialog/Go_Right/Txt_Dialog").GetComponent<Text>();
            GameRun.Frames(120, () => reply.text == "None shall pass the First Gate!");
            Assert.Equal("None shall pass the First Gate!", reply.text);

            ExecuteEvents.Execute(window, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            GameRun.Frames(120, () => line.text == "We will see about that.");
            Assert.Equal("We will see about that.", line.text);
            ExecuteEvents.Execute(window, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            GameRun.Frames(30, () => !GameRun.IsOpen("StoryModeWin"));
            Assert.False(GameRun.IsOpen("StoryModeWin"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The newbie guide's progress is kept by the server: a first entry marks the first story and
    // the first stage's guide is next; the debug panel's guide switch skips every step, and after
    // logging out from the settings the next login hands the steps back, so no guide is left.
    [Fact]
    public void TheGuideSkippedInTheWorldStaysSkippedAfterLoggingInAgain()
    {
        string debugFile = LocalSave.GetLocalPath() + "debug";
        File.WriteAllText(debugFile, "1");
        StartGame();
        try
        {
            GameRun.EnterWorld("tester");
            GameRun.Frames(300, () => GameRun.IsOpen("MainWin"));
            GameGuideManager guide = Singleton<GameGuideManager>.Instance;
            Assert.True(guide.IsGuideStepFinished(GuideType.FirstStory));
            Assert.False(guide.IsGuideStepFinished(GuideType.level_1_1));
            GameRun.Frames(60, () => guide.NextFuncGuideStep == GuideType.level_1_1);
            Assert.Equal(GuideType.level_1_1, guide.NextFuncGuideStep);

            GUI.Press("Debug");
            GameRun.Frames(1, () => false);
            GUI.Press("关闭引导");
            GameRun.Frames(30, () => false);
            Assert.True(guide.IsGuideStepFinished(GuideType.level_6_3_3));
            Assert.Equal(GuideType.None, guide.NextFuncGuideStep);

            LogOut();
            Assert.False(guide.IsGuideStepFinished(GuideType.FirstStory));
            GameRun.EnterWorld("tester");
            Assert.True(guide.IsGuideStepFinished(GuideType.level_1_1));
            Assert.True(guide.IsGuideStepFinished(GuideType.level_6_3_3));
            Assert.Equal(GuideType.None, guide.NextFuncGuideStep);
        }
        finally
        {
            GameRun.End();
            File.Delete(debugFile);
            MJDebug.isOpen = false;
        }
    }
}
