using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class QuestTests
{
    // The main window's menu unfolds from its button once the city's show is over.
    static void OpenMenu()
    {
        GameRun.Frames(300, () => GameRun.IsOpen("MainWin") && GameRun.Find("MainWin", "Go_Menu").gameObject.activeInHierarchy);
        GameRun.Click("MainWin", "Go_Menu/Btn_Unfold");
        GameRun.Frames(20, () => false);
    }

    // In the world the quests open from the main window's menu on the daily tab, the daily quest
    // the login's counts have completed having its reward to claim; the last chest of the day's
    // points, not reached, shows its rewards, each of which tells of its item while held down.
    // The main-line tab lists the team-level quest the team has reached, whose reward button
    // claims it, and the next quest of the line, which the team has reached too, takes its row.
    [Fact]
    public void TheQuestWindowListsTheQuestsAndClaimsOne()
    {
        try
        {
            SettingsTests.EnterGame();
            OpenMenu();
            GameRun.Click("MainWin", "Go_Menu/Msk_DisplayArea/Grid/Btn_Mission");
            string row = "Go_Quest/Go_QuestList/Go_ScrollRect/Go_Content/Go_Quest0/";
            GameRun.Frames(60, () => GameRun.IsOpen("QuestWin") && GameRun.Find("QuestWin", row + "Btn_Reward").gameObject.activeInHierarchy);
            Assert.True(GameRun.IsOpen("QuestWin"));
            Assert.True(GameRun.Find("QuestWin", "Go_Dialog/Go_DailyQuestDialogBox").gameObject.activeSelf);
            Assert.Equal("Daily Battles", GameRun.Label("QuestWin", row + "Go_Name/Txt_Name"));
            Assert.True(GameRun.Find("QuestWin", row + "Btn_Reward").gameObject.activeSelf);

            GameRun.Click("QuestWin", "Go_Dialog/Go_DailyQuestDialogBox/Go_QuestRewardList/Go_Reward4/Btn_Reward");
            GameRun.Frames(30, () => GameRun.IsOpen("QuestRewardPreviewWin"));
            string slot = "Go_RewardPreview/Go_List/Go_Reward0";
            Assert.Equal("5", GameRun.Label("QuestRewardPreviewWin", slot + "/Txt_Count"));
            Assert.False(GameRun.Find("QuestRewardPreviewWin", "Go_RewardPreview/Go_List/Go_Reward1").gameObject.activeSelf);
            GameObject item = GameRun.Find("QuestRewardPreviewWin", slot).gameObject;
            ExecuteEvents.Execute(item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            GameRun.Frames(30, () => GameRun.IsOpen("PressTipsWin"));
            Assert.Equal("Experience Book", GameRun.Label("PressTipsWin", "Go_Content/Go_Info/Go_ItemInfo/Txt_ItemName"));
            Assert.Equal("Gives a hero experience.", GameRun.Label("PressTipsWin", "Go_Content/Go_Info/Go_Content/Txt_Content"));
            ExecuteEvents.Execute(item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            Assert.False(GameRun.IsOpen("PressTipsWin"));
            GameRun.Click("QuestRewardPreviewWin", "EmptyCloseResponser");
            GameRun.Frames(30, () => !GameRun.IsOpen("QuestRewardPreviewWin"));
            Assert.False(GameRun.IsOpen("QuestRewardPreviewWin"));

            GameRun.Click("QuestWin", "Go_Quest/Go_ButtonList/Btn_MainLine");
            GameRun.Frames(60, () => GameRun.Find("QuestWin", "Go_Dialog/Go_MainQuestDialogBox").gameObject.activeSelf && GameRun.Label("QuestWin", row + "Go_Name/Txt_Name") == "Growing Team");
            Assert.Equal("Growing Team", GameRun.Label("QuestWin", row + "Go_Name/Txt_Name"));
            Assert.True(GameRun.Find("QuestWin", row + "Btn_Reward").gameObject.activeSelf);
            Assert.False(GameRun.Find("QuestWin", "Go_Dialog/Go_DailyQuestDialogBox").gameObject.activeSelf);

            QuestModel model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
            int books = Singleton<ItemManager>.Instance.GetItemNum(1001);
            GameRun.Click("QuestWin", row + "Btn_Reward");
            GameRun.Frames(120, () => model.GetQuestList(QuestType.mainLine).Contains(2) && GameRun.Label("QuestWin", row + "Go_Name/Txt_Name") == "Seasoned Team");
            Assert.Equal(books + 1, Singleton<ItemManager>.Instance.GetItemNum(1001));
            Assert.Equal("Seasoned Team", GameRun.Label("QuestWin", row + "Go_Name/Txt_Name"));
            Assert.True(GameRun.Find("QuestWin", row + "Btn_Reward").gameObject.activeSelf);
            GameRun.Click("QuestWin", "Btn_Back");
            GameRun.Frames(60, () => GameRun.IsOpen("MainWin"));
        }
        finally
        {
            SettingsTests.EndGame();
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
        try
        {
            GameRun.Start();
            GameRun.EnterWorld("tester");
            // The achievement the login's count has reached is shown once, for a moment.
            QuestModel model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
            Assert.Equal(new List<int> { 201 }, model.GetWaitForShowAchievementList());
            GameRun.Frames(900, () => GameRun.IsOpen("MainWin") && model.GetWaitForShowAchievementList().Count == 0 && !GameRun.IsOpen("AchievementShowWin"));
            Assert.Empty(model.GetWaitForShowAchievementList());
            Assert.False(GameRun.IsOpen("AchievementShowWin"));
            Assert.Equal("First Summon", GameRun.Label("AchievementShowWin", "Go_AchievementShow/Txt_Name"));

            OpenMenu();
            GameRun.Click("MainWin", "Go_Menu/Msk_DisplayArea/Grid/Btn_Achievement");
            GameRun.Frames(60, () => GameRun.IsOpen("AchievementWin") && GameRun.Find("AchievementWin", "Go_Achievement/Go_AchievementOverView").gameObject.activeSelf);
            Assert.True(GameRun.IsOpen("AchievementWin"));
            string overview = "Go_Achievement/Go_AchievementOverView/Go_AchievementPandect/";
            Assert.Equal("0/30", GameRun.Label("AchievementWin", overview + "Txt_AchievementProgress"));
            Assert.False(GameRun.Find("AchievementWin", overview + "Btn_Reward").gameObject.activeSelf);
            Assert.True(GameRun.Find("AchievementWin", "Go_Achievement/Go_ToggleList/Tog_Toggle1/Img_RedPoint").gameObject.activeSelf);

            GameRun.Click("AchievementWin", "Go_Achievement/Go_ToggleList/Tog_Toggle1");
            string row = "Go_Achievement/Go_AchievementList/Go_AchievementScrollRect/Go_Content/Go_Achievement0/";
            GameRun.Frames(60, () => GameRun.Find("AchievementWin", row + "Btn_Reward").gameObject.activeInHierarchy);
            Assert.Equal("1", GameRun.Label("AchievementWin", row + "Go_ItemList/Txt_Num0"));
            Assert.False(GameRun.Find("AchievementWin", row + "Txt_Times").gameObject.activeSelf);

            int books = Singleton<ItemManager>.Instance.GetItemNum(1001);
            GameRun.Click("AchievementWin", row + "Btn_Reward");
            GameRun.Frames(120, () => model.GetQuestList(QuestType.achievement).Contains(202) && GameRun.Find("AchievementWin", row + "Txt_Times").gameObject.activeInHierarchy);
            Assert.Equal(books + 1, Singleton<ItemManager>.Instance.GetItemNum(1001));
            Assert.Equal(new List<int> { 202 }, model.GetQuestList(QuestType.achievement));
            Assert.Equal("1/10", GameRun.Label("AchievementWin", row + "Txt_Times"));
            Assert.False(GameRun.Find("AchievementWin", row + "Btn_Reward").gameObject.activeSelf);
            Assert.Equal(10, model.CurrentAchievementPoint);

            GameRun.Click("AchievementWin", "Go_Achievement/Go_ToggleList/Tog_Toggle0");
            GameRun.Frames(60, () => GameRun.Find("AchievementWin", overview + "Btn_Reward").gameObject.activeInHierarchy);
            Assert.Equal("10/30", GameRun.Label("AchievementWin", overview + "Txt_AchievementProgress"));
            GameRun.Click("AchievementWin", overview + "Btn_Reward");
            GameRun.Frames(120, () => model.nextAchievementPoint == 30);
            Assert.Equal(30, model.nextAchievementPoint);
            Assert.Equal(books + 2, Singleton<ItemManager>.Instance.GetItemNum(1001));
            Assert.False(GameRun.Find("AchievementWin", overview + "Btn_Reward").gameObject.activeSelf);
            Assert.True(GameRun.Find("AchievementWin", overview + "Btn_Go").gameObject.activeSelf);

            GameRun.Click("AchievementWin", "Btn_Back");
            SettingsTests.LogOut();
            GameRun.EnterWorld("tester");
            model = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
            Assert.Empty(model.GetWaitForShowAchievementList());
            GameRun.Frames(900, () => GameRun.IsOpen("MainWin"));
        }
        finally
        {
            SettingsTests.EndGame();
        }
    }

    // In the world the second chapter's first stage, a story, is tapped on the chapter map that
    // the world map's island opens: its dialogue plays line by line, each line typed in the box
    // of its speaker's side under the speaker's name, a tap playing the next line, and the window
    // closes after the last, back on the chapter map.
    [Fact]
    public void AStoryStagePlaysItsDialogueLineByLineAndClosesAfterTheLast()
    {
        try
        {
            SettingsTests.EnterGame();
            GameRun.Click("MainWin", "Go_ConvertButtonRight/Btn_ToWord");
            GameRun.Frames(300, () => MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap && !SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress);
            GameRun.Tap(GameObject.Find("Island_2"));
            GameRun.Frames(300, () => GameRun.IsOpen("ChapterMapWin") && GameObject.Find("Challenge_3") != null);
            GameRun.Tap(GameObject.Find("Challenge_3"));
            GameRun.Frames(60, () => GameRun.IsOpen("StoryModeWin"));
            Assert.True(GameRun.IsOpen("StoryModeWin"));
            Text line = GameRun.Find("StoryModeWin", "Go_Dialog/Go_Left/Txt_Dialog").GetComponent<Text>();
            Assert.Equal("Aria", GameRun.Label("StoryModeWin", "Go_Dialog/Go_Left/Go_ActorName/Txt_ActorName"));
            Assert.False(GameRun.Find("StoryModeWin", "Go_Dialog/Go_Right").gameObject.activeSelf);
            GameRun.Frames(2, () => false);
            Assert.True(line.text.Length < "The gate is just ahead. Stay close.".Length);
            GameRun.Frames(120, () => line.text == "The gate is just ahead. Stay close.");
            Assert.Equal("The gate is just ahead. Stay close.", line.text);

            GameObject window = Singleton<UIWindowController>.Instance.GetWindowGameObject("StoryModeWin");
            GameRun.Tap(window);
            Assert.False(GameRun.Find("StoryModeWin", "Go_Dialog/Go_Left").gameObject.activeSelf);
            Assert.Equal("Slime", GameRun.Label("StoryModeWin", "Go_Dialog/Go_Right/Go_ActorName/Txt_ActorName"));
            Text reply = GameRun.Find("StoryModeWin", "Go_Dialog/Go_Right/Txt_Dialog").GetComponent<Text>();
            GameRun.Frames(120, () => reply.text == "None shall pass the First Gate!");
            Assert.Equal("None shall pass the First Gate!", reply.text);

            GameRun.Tap(window);
            GameRun.Frames(120, () => line.text == "We will see about that.");
            Assert.Equal("We will see about that.", line.text);
            GameRun.Tap(window);
            GameRun.Frames(30, () => !GameRun.IsOpen("StoryModeWin"));
            Assert.False(GameRun.IsOpen("StoryModeWin"));
            GameRun.Frames(30, () => GameRun.IsOpen("ChapterMapWin") && GameRun.IsOpen("MainWin"));
            Assert.True(GameRun.IsOpen("ChapterMapWin"));
            Assert.True(GameRun.IsOpen("MainWin"));

            // Home again: the chapter map's back button, then the world map's airship button.
            GameRun.Click("ChapterMapWin", "Btn_Back");
            GameRun.Frames(300, () => GameRun.IsOpen("MainWin") && GameRun.Find("MainWin", "Go_ConvertButtonRight/Btn_ToAirShip").gameObject.activeInHierarchy);
            GameRun.Click("MainWin", "Go_ConvertButtonRight/Btn_ToAirShip");
            GameRun.Frames(300, () => MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip && GameRun.IsOpen("MainWin") && GameRun.Find("MainWin", "Go_TeamInfo").gameObject.activeInHierarchy);
        }
        finally
        {
            SettingsTests.EndGame();
        }
    }
}
