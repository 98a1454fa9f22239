using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class ModesTests
{
    // The rules button of a mode's window opens the general rules window at the mode's rules: its
    // first line is _first, and its close button closes it.
    internal static void ReadRules(string _window, string _button, string _first, int _lines)
    {
        GameRun.Click(_window, _button);
        GameRun.Frames(30, () => GameRun.IsOpen("GeneralRuleDescriptionWin"));
        string rules = "Go_RuleDescription/Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RuleList/Go_Rule";
        Assert.Equal(_first, GameRun.Find("GeneralRuleDescriptionWin", rules + "1/Txt_Rule").GetComponent<Text>().text);
        Assert.True(GameRun.Find("GeneralRuleDescriptionWin", rules + _lines).gameObject.activeSelf);
        Assert.False(GameRun.Find("GeneralRuleDescriptionWin", rules + (_lines + 1)).gameObject.activeSelf);
        GameRun.Click("GeneralRuleDescriptionWin", "Go_RuleDescription/Btn_Close");
        Assert.False(GameRun.IsOpen("GeneralRuleDescriptionWin"));
    }

    // The text of the tip the tips window shows next.
    static string NextTip()
    {
        Transform tips = Singleton<UIWindowController>.Instance.GetWindowGameObject("TipsMessageWin").transform;
        TipControl tip = null;
        GameRun.Frames(30, () => (tip = tips.GetComponentInChildren<TipControl>()) != null);
        return tip.GetComponentInChildren<Text>().text;
    }

    // The tower building opens the tower at the server's progress. While a floor is below its
    // best the reset is refused; the sweep brings the floor back to its best, and then the reset
    // is confirmed at its diamond cost and uses one reset. The full-star rewards show the
    // milestone the stars reach.
    [Fact]
    public void TheTowerIsSweptBeforeItIsResetFromItsWindow()
    {
        BattleTests.InTheCity();
        try
        {
            BattleTests.OpenPlayMode("tower");
            GameRun.Frames(120, () => GameRun.IsOpen("TowerWin"));
            Assert.True(GameRun.IsOpen("TowerWin"));
            string front = "Go_Bable/Front/";
            Assert.Equal("2/3", GameRun.Label("TowerWin", front + "Go_Btn/Go_Reset/Txt_Times"));
            Assert.Equal("3", GameRun.Label("TowerWin", front + "Go_Btn/Go_FastPass/Txt_Level"));
            Assert.True(GameRun.Find("TowerWin", front + "Go_Btn/Go_FastPass/Btn_FastPass/Img_RedPoint").gameObject.activeSelf);

            GameRun.Click("TowerWin", front + "Go_Btn/Go_Reset/Btn_Reset");
            Assert.Equal("Sweep the tower before resetting it", NextTip());
            Assert.False(Singleton<UIWindowController>.Instance.IsWindowOpened("CostConfirmCancelWin"));

            GameRun.Click("TowerWin", front + "Go_Btn/Go_FastPass/Btn_FastPass");
            GameRun.Frames(120, () => GameRun.IsOpen("TowerRushResultWin"));
            string row = "Go_TowerRushResult/Go_RushResult/Go_ScrollList/Content/Go_Result0/";
            Assert.Equal("Floor 2", GameRun.Label("TowerRushResultWin", row + "Go_LevelInfoResult/Txt_Time"));
            Assert.True(GameRun.Find("TowerRushResultWin", row + "Go_LevelInfoResult/Go_Star/Img_Star1/Img_Star").gameObject.activeSelf);
            Assert.False(GameRun.Find("TowerRushResultWin", row + "Go_LevelInfoResult/Go_Star/Img_Star2/Img_Star").gameObject.activeSelf);
            GameRun.Click("TowerRushResultWin", "Go_TowerRushResult/Btn_Confirm");
            Assert.False(GameRun.Find("TowerWin", front + "Go_Btn/Go_FastPass/Btn_FastPass/Img_RedPoint").gameObject.activeSelf);

            // One reset used of three: the second costs 20 diamonds.
            GameRun.Click("TowerWin", front + "Go_Btn/Go_Reset/Btn_Reset");
            Assert.True(GameRun.IsOpen("CostConfirmCancelWin"));
            Assert.Equal("20", GameRun.Label("CostConfirmCancelWin", "Go_MessageBox/Go_CostList/Go_Cost_1/Txt_Num"));
            GameRun.Click("CostConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            GameRun.Frames(120, () => GameRun.Label("TowerWin", front + "Go_Btn/Go_Reset/Txt_Times") == "1/3");
            Assert.Equal("1/3", GameRun.Label("TowerWin", front + "Go_Btn/Go_Reset/Txt_Times"));

            GameRun.Click("TowerWin", front + "Go_StarResources/Btn_ClearReward");
            GameRun.Frames(120, () => GameRun.Find("TowerWin", front + "Go_FullStarReward").gameObject.activeSelf);
            string milestone = front + "Go_FullStarReward/Go_RewardList/Go_ScrollRect/Content/Go_StarReward0/";
            Assert.Equal("3", GameRun.Label("TowerWin", milestone + "Go_StarNum/Txt_Num"));
            Assert.True(GameRun.Find("TowerWin", milestone + "Btn_Receive").gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The duelist building opens the duelist's arena with the server's score, rank and title,
    // a star for each three points above the title's score; the rules button shows the duel's
    // rules. The title button lists the titles, those the highest score has not reached dimmed;
    // the rank button lists the server's duelists by rank.
    [Fact]
    public void TheDuelistsRanksAndRewardsShow()
    {
        BattleTests.InTheCity();
        try
        {
            BattleTests.OpenPlayMode("duelist");
            GameRun.Frames(120, () => GameRun.IsOpen("DuelistMainWin"));
            Assert.True(GameRun.IsOpen("DuelistMainWin"));
            string main = "Go_DuelistMain/";
            Assert.Equal("1006", GameRun.Label("DuelistMainWin", main + "Go_PlayerInfo/Go_MyScore/Txt_Num"));
            Assert.Equal("3", GameRun.Label("DuelistMainWin", main + "Go_PlayerInfo/Go_MyRank/Txt_Num"));
            Assert.Equal("20", GameRun.Label("DuelistMainWin", main + "Go_PlayerInfo/Go_DailyReward/Txt_Num"));
            Assert.True(GameRun.Find("DuelistMainWin", main + "Go_TitleAndStar/Go_Star/Img_Star1/Img_Star1").GetComponent<Image>().enabled);
            Assert.False(GameRun.Find("DuelistMainWin", main + "Go_TitleAndStar/Go_Star/Img_Star2/Img_Star2").GetComponent<Image>().enabled);
            ReadRules("DuelistMainWin", main + "Btn_RuleDescription", "A duel matches you against a player of a similar score; a win raises your score, a loss lowers it.", 2);

            GameRun.Click("DuelistMainWin", main + "Go_TitleAndStar/Btn_Title");
            GameRun.Frames(60, () => GameRun.IsOpen("DuelistRewardWin"));
            Assert.Equal("1100", GameRun.Label("DuelistRewardWin", "Go_HighestScore/Txt_Num"));
            string titles = "Go_RewardList/Content/Go_Title";
            Assert.Equal("Duelist", GameRun.Label("DuelistRewardWin", titles + "1/Txt_Name"));
            Assert.Equal("100", GameRun.Label("DuelistRewardWin", titles + "1/Go_Reward/Txt_Num0"));
            Assert.False(GameRun.Find("DuelistRewardWin", titles + "1/Go_Bg_Unactivated").gameObject.activeSelf);
            Assert.Equal("2000", GameRun.Label("DuelistRewardWin", titles + "2/Go_ScoreRequired/Txt_Num"));
            Assert.True(GameRun.Find("DuelistRewardWin", titles + "2/Go_Bg_Unactivated").gameObject.activeSelf);
            Assert.False(GameRun.Find("DuelistRewardWin", titles + "3").gameObject.activeSelf);
            GameRun.Click("DuelistRewardWin", "Btn_Close");

            // The duelists' ranking: the server's duelists by rank with their scores.
            GameRun.Click("DuelistMainWin", main + "Go_BtnList/Go_Rank/Btn_Rank");
            GameRun.Frames(120, () => GameRun.IsOpen("GeneralRankWin"));
            Assert.Equal("3", GameRun.Label("GeneralRankWin", "Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum"));
            string rows = "Go_RankList/Content/Go_Rank";
            Assert.Equal("Bram", GameRun.Label("GeneralRankWin", rows + "0/Go_Group/Txt_Name"));
            Assert.Equal("1200", GameRun.Label("GeneralRankWin", rows + "1/Go_Group/Go_Layout/Txt_Score"));
            Assert.Equal("Aria", GameRun.Label("GeneralRankWin", rows + "2/Go_Group/Txt_Name"));
            Assert.False(GameRun.Find("GeneralRankWin", rows + "3").gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The world map's chapter island takes the player to the chapter map, which shows the stars earned;
    // the star rewards offer the chest the stars reach and claim it from the server, the next
    // chest then asking for more. A stage building tapped opens the stage's entry with its
    // stars and goals, and its start goes on to the team edit.
    [Fact]
    public void AChaptersStagesStarsAndStarRewardsShowAndAStageIsEntered()
    {
        BattleTests.InTheCity();
        try
        {
            // Chapter 1's island tapped on the world map.
            BattleTests.OpenChapter(1, 2);
            ChapterBiz chapters = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz;
            // Chapter 1 is the newest: its two stages count three stars each.
            Assert.Equal("6", GameRun.Label("ChapterMapWin", "Btn_StarReward/Txt_Num"));

            GameRun.Click("ChapterMapWin", "Btn_StarReward");
            GameRun.Frames(60, () => GameRun.IsOpen("StageStarRewardWin"));
            string chest = "Go_StageStarReward/Go_Reward/";
            Assert.Equal("6/3", GameRun.Label("StageStarRewardWin", chest + "Go_Star/Txt_Num"));
            GameRun.Click("StageStarRewardWin", chest + "Btn_Receive");
            GameRun.Frames(120, () => GameRun.Label("StageStarRewardWin", chest + "Go_Star/Txt_Num") == "6/6");
            Assert.Equal("6/6", GameRun.Label("StageStarRewardWin", chest + "Go_Star/Txt_Num"));
            GameRun.Click("StageStarRewardWin", "Go_StageStarReward/Btn_Back");
            Assert.True(GameRun.IsOpen("ChapterMapWin"));

            // The chapter's stages stand on its island with their stars.
            GameObject building = GameObject.Find("Challenge_2");
            Assert.True(building.transform.Find("Stars/Star_3").gameObject.activeSelf);
            GameRun.Tap(building);
            GameRun.Frames(60, () => GameRun.IsOpen("StageInfoWin"));
            string info = "Go_StageInfo/Go_Stageinfo/";
            Assert.Equal("The Second Gate", GameRun.Label("StageInfoWin", info + "Img_title/Txt_stagename"));
            Assert.True(GameRun.Find("StageInfoWin", info + "Img_Star3/Img_").gameObject.activeSelf);
            Assert.Equal("Clear within 60 seconds", GameRun.Label("StageInfoWin", info + "Go_Condition2/Txt_Condition"));
            Assert.Equal(2, chapters.mChapterData.GetCurChallengeId().Value);

            // Energy, level and unlock allow the stage: the windows close for the team edit.
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            Assert.False(GameRun.IsOpen("StageInfoWin"));
            Assert.False(GameRun.IsOpen("ChapterMapWin"));
            Assert.False(Singleton<UIWindowController>.Instance.IsWindowOpened("TipsMessageWin"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The arena building opens the arena with the server's opponents, the higher grade first
    // and shown only by its grade, the player's rank and today's rank reward, and the fights
    // left today; its rules button shows its rules, its rank button lists the arena's ranking and
    // its record button the fights; an opponent's portrait shows the opponent's team, the
    // fights' add button buys a fight and the vigor's add button vigor.
    [Fact]
    public void TheArenaOpensWithItsOpponentsRankRecordsAndTeamsAndAFightAndVigorAreBought()
    {
        BattleTests.InTheCity();
        try
        {
            BattleTests.OpenPlayMode("asyncArena");
            GameRun.Frames(120, () => GameRun.IsOpen("AsyncArenaWin"));
            Assert.True(GameRun.IsOpen("ArenaBgWin"));
            Assert.True(GameRun.IsOpen("AsyncArenaWin"));
            string player = "Go_Content/Go_PlayerInfo/";
            Assert.Equal("12", GameRun.Label("AsyncArenaWin", player + "Go_RankInfo/Go_Rank/Go_RankNum/Txt_PlayRankNum"));
            Assert.Equal("40", GameRun.Label("AsyncArenaWin", player + "Go_RankReward/Go_Reward_1/Txt_Num"));
            string opponents = "Go_Content/Go_TargetInfo/OpponentInfoRect/Go_OpponentInfoRoot/Go_Target_Win_AsyncArena_";
            // Cora is a grade above the player: her grade shows in place of her name and rank.
            Assert.Equal("Silver", GameRun.Label("AsyncArenaWin", opponents + "0/Txt_Name"));
            Assert.False(GameRun.Find("AsyncArenaWin", opponents + "0/Go_Rank").gameObject.activeSelf);
            Assert.Equal("Rank up first", GameRun.Label("AsyncArenaWin", opponents + "0/Btn_Fight/Text_Fight"));
            Assert.Equal("Dain", GameRun.Label("AsyncArenaWin", opponents + "1/Txt_Name"));
            Assert.Equal("5", GameRun.Label("AsyncArenaWin", opponents + "2/Go_Rank/Txt_RankNum"));
            Assert.Equal("Fight", GameRun.Label("AsyncArenaWin", opponents + "2/Btn_Fight/Text_Fight"));
            Assert.Equal(Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value.ToString(), GameRun.Label("AsyncArenaWin", "Go_Content/Go_Limit/Go_Times/Txt_LimitNum"));
            ReadRules("AsyncArenaWin", "Btn_RuleDescription", "Fight an opponent ranked above you to take their rank when you win.", 3);

            // The rank button lists the arena's ranking from the server, the player's rank with it.
            GameRun.Click("AsyncArenaWin", player + "Go_Function/Go_Rank/Btn_Rank");
            GameRun.Frames(120, () => GameRun.IsOpen("GeneralRankWin"));
            Assert.Equal("12", GameRun.Label("GeneralRankWin", "Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum"));
            Assert.Equal("Bronze", GameRun.Label("GeneralRankWin", "Go_AsyncArenaInfo/Go_Layout/Go_Score/Txt_CurOwnNum"));
            Assert.Equal("Cora", GameRun.Label("GeneralRankWin", "Go_RankList/Content/Go_Rank0/Go_Group/Txt_Name"));
            Assert.Equal("5", GameRun.Label("GeneralRankWin", "Go_RankList/Content/Go_Rank1/Go_Group/Txt_Rank"));
            // The back key closes it.
            Input.PressKey(KeyCode.Escape);
            GameRun.Frames(30, () => !GameRun.IsOpen("GeneralRankWin"));
            Assert.False(GameRun.IsOpen("GeneralRankWin"));

            // The record button lists the server's fights, the newest first, each against the
            // other side: Dain's attack lost the player two places, the attack on Bram won three.
            GameRun.Click("AsyncArenaWin", player + "Go_Function/Go_Record/Btn_Record");
            GameRun.Frames(120, () => GameRun.IsOpen("ArenaRecordWin"));
            Transform records = GameRun.Find("ArenaRecordWin", "ScrollRect/Content");
            Assert.Equal(3, records.childCount);
            Assert.Equal("Dain", records.GetChild(1).Find("Go_OpponentInfo/Txt_Name").GetComponent<Text>().text);
            Assert.Equal("-2", records.GetChild(1).Find("Go_RankingChange/Txt_RankingChange").GetComponent<Text>().text);
            Assert.Equal("Bram", records.GetChild(2).Find("Go_OpponentInfo/Txt_Name").GetComponent<Text>().text);
            Assert.True(records.GetChild(2).Find("Go_Win").gameObject.activeSelf);

            GameRun.Click("ArenaRecordWin", "Btn_Close");

            // Bram's portrait shows his defence team: his level, rank and power, and his hero.
            string bram = "Go_Content/Go_TargetInfo/OpponentInfoRect/Go_OpponentInfoRoot/Go_Target_Win_AsyncArena_2/";
            GameRun.Click("AsyncArenaWin", bram + "Go_TeamIcon/Img_TeamFrame");
            GameRun.Frames(30, () => GameRun.IsOpen("AsyncArenaTeamInfoWin"));
            string team = "Go_TeamInfo/";
            Assert.Equal("Bram", GameRun.Label("AsyncArenaTeamInfoWin", team + "Go_Player/Txt_Name"));
            Assert.Equal("10", GameRun.Label("AsyncArenaTeamInfoWin", team + "Go_Player/Go_TeamLevel/Txt_TeamLevel"));
            Assert.Equal("5", GameRun.Label("AsyncArenaTeamInfoWin", team + "Go_Player/Go_Rank/Txt_RankNum"));
            Assert.Equal("900", GameRun.Label("AsyncArenaTeamInfoWin", team + "Go_Player/Go_Power/Txt_PowerNum"));
            Assert.True(GameRun.Find("AsyncArenaTeamInfoWin", team + "Go_HeroList/Go_Hero0").gameObject.activeSelf);
            Assert.Equal("10", GameRun.Label("AsyncArenaTeamInfoWin", team + "Go_HeroList/Go_Hero0/HeroHeadPortraitCtrl/Go_Level/Txt_Level"));
            Assert.False(GameRun.Find("AsyncArenaTeamInfoWin", team + "Go_HeroList/Go_Hero1").gameObject.activeSelf);
            GameRun.Click("AsyncArenaTeamInfoWin", team + "Btn_Close");
            Assert.False(GameRun.IsOpen("AsyncArenaTeamInfoWin"));

            // The fights' add button buys one more fight for its diamonds, as many times a day as
            // the VIP level allows.
            int fights = Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value;
            int diamonds = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
            GameRun.Click("AsyncArenaWin", "Go_Content/Go_Limit/Go_Times/Btn_LimitAdd");
            GameRun.Frames(30, () => GameRun.IsOpen("AsyncArenaPurchaseWin"));
            string purchase = "Go_AsyncArenaPurchase/";
            Assert.Equal("20", GameRun.Label("AsyncArenaPurchaseWin", purchase + "Go_Content/Txt_Num"));
            Assert.Equal("5 left", GameRun.Label("AsyncArenaPurchaseWin", purchase + "Go_ButtonGrid/Btn_Ensure/Go_TimeLeft/Txt_TimeLeftTimes"));
            GameRun.Click("AsyncArenaPurchaseWin", purchase + "Go_ButtonGrid/Btn_Ensure");
            GameRun.Frames(120, () => !GameRun.IsOpen("AsyncArenaPurchaseWin"));
            Assert.False(GameRun.IsOpen("AsyncArenaPurchaseWin"));
            GameRun.Frames(60, () => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) == diamonds - 20);
            Assert.Equal(fights + 1, Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value);
            Assert.Equal((fights + 1).ToString(), GameRun.Label("AsyncArenaWin", "Go_Content/Go_Limit/Go_Times/Txt_LimitNum"));
            Assert.Equal(diamonds - 20, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond));

            // The vigor's add button buys the convenient shop's vigor: its price, what it gives and
            // the purchases made show, and the vigor and diamonds on top change as the server answers.
            int vigor = Singleton<CurrencyMgr>.Instance.Vigor.Value;
            GameRun.Click("AsyncArenaWin", "Go_Top/Go_Vigor/Img_Base");
            GameRun.Frames(30, () => GameRun.IsOpen("PurchaseWin"));
            Assert.Equal("Spend 20 diamonds for 10 vigor?", GameRun.Label("PurchaseWin", "Go_Buy/Txt_Buy"));
            Assert.Equal("0/5", GameRun.Label("PurchaseWin", "Go_Buy/Go_Limit/Txt_Num"));
            GameRun.Click("PurchaseWin", "Go_Buy/Btn_Confirm");
            GameRun.Frames(120, () => !GameRun.IsOpen("PurchaseWin") && Singleton<CurrencyMgr>.Instance.Vigor.Value == vigor + 10);
            Assert.False(GameRun.IsOpen("PurchaseWin"));
            Assert.Equal((vigor + 10) + "/" + Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value, GameRun.Label("AsyncArenaWin", "Go_Top/Go_Vigor/Txt_Num"));
            GameRun.Frames(60, () => GameRun.Label("AsyncArenaWin", "Go_Top/Go_Diamond/Txt_Num") == (diamonds - 40).ToString());
            Assert.Equal((diamonds - 40).ToString(), GameRun.Label("AsyncArenaWin", "Go_Top/Go_Diamond/Txt_Num"));
        }
        finally
        {
            GameRun.End();
        }
    }
}
