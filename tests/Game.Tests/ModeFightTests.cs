using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The battle modes' fights from the start: the player enters the world through the login, the
// fight is asked of the server stand-in, its dungeon is loaded, fought and its result reported.
[Collection("World")]
public class ModeFightTests
{
    static bool InTheCity()
    {
        return !Singleton<StageMgr>.Instance.IsLoading && Singleton<StageMgr>.Instance.Stage is MainStage;
    }

    static DungeonStage Loaded()
    {
        return Singleton<StageMgr>.Instance.IsLoading ? null : Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
    }

    // The battle window's auto battle fights the mode's stage to its end.
    static DungeonStage FightOnAuto<T>() where T : DungeonStage
    {
        GameRun.Frames(600, () => Loaded() is T && GameRun.IsOpen("BattleWin"));
        DungeonStage stage = Loaded();
        Assert.IsType<T>(stage);
        GameRun.Click("BattleWin", "Btn_AutoBattle");
        GameRun.Frames(1500, () => GameRun.IsOpen("BattleSettlementWin"));
        Assert.True(GameRun.IsOpen("BattleSettlementWin"));
        Assert.True(stage.IsCompleted.Value);
        return stage;
    }

    // The tower's building opens the tower at the server's progress; its challenge goes to the
    // team edit, the floor's stage is fought on auto battle and its win's stars go to the server,
    // which keeps them; the settlement's quit goes back to the tower, which shows them.
    [Fact]
    public void ATowerFloorIsChallengedFromTheTowerAndWon()
    {
        BattleTests.InTheCity();
        try
        {
            BattleTests.OpenPlayMode("tower");
            GameRun.Frames(120, () => GameRun.IsOpen("TowerWin"));
            ITowerModel tower = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
            int floor = TowerBiz.CurrentTowerId;
            GameRun.Click("TowerWin", "Go_Bable/Front/Go_LevelInfo/Btn_Challenge");
            BattleTests.ChooseTeamAndStart();
            FightOnAuto<TowerDungeonStage>();

            GameRun.Click("BattleSettlementWin", "Img_Bg/Go_Btn/Btn_Quit");
            GameRun.Frames(900, () => InTheCity() && GameRun.IsOpen("TowerWin"));
            Assert.True(GameRun.IsOpen("TowerWin"));
            Assert.Equal(3, tower.GetTowerTierInfos()[floor].star);
            Assert.Equal(3, tower.GetTowerTierInfos()[floor].historystar);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The trials' building lists the trials with the server's tries left; the poison trial's tile
    // opens its difficulties with the server's stars, those up to the team's level open. Its
    // second difficulty, chosen, shows its detail; challenged through the team edit, its stage is
    // fought on auto battle and the win's stars reported: back at the difficulties the second
    // shows its three stars and one attempt less.
    [Fact]
    public void ATrialIsChallengedFromItsDifficultyAndWon()
    {
        BattleTests.InTheCity();
        try
        {
            BattleTests.OpenPlayMode("trial");
            GameRun.Frames(120, () => GameRun.IsOpen("TrialsSelectionWin"));
            string poison = "Go_TrialsSelection/Go_Mask/Go_TrialsList/Go_Trials2";
            Assert.Equal("3/3", GameRun.Label("TrialsSelectionWin", poison + "/Go_Times/Txt_Num"));
            Assert.True(GameRun.Find("TrialsSelectionWin", poison + "/Img_Redpoint").gameObject.activeSelf);
            Assert.False(GameRun.Find("TrialsSelectionWin", "Go_TrialsSelection/Go_Mask/Go_TrialsList/Go_Trials0/Img_Redpoint").gameObject.activeSelf);
            GameRun.Tap(GameRun.Find("TrialsSelectionWin", poison).gameObject);
            GameRun.Frames(120, () => GameRun.IsOpen("TrialsInfoWin"));
            // Difficulty 1 has all three stars, 2 one star, and 3, open from team level 20 (the
            // team is at 30), none.
            string list = "Go_DifficultyList/Go_ScrollRect/Go_List/Go_Difficulty";
            Assert.True(GameRun.Find("TrialsInfoWin", list + "0/Go_Info/Go_Star/Img_Star2_Grey/Img_Star").gameObject.activeSelf);
            Assert.True(GameRun.Find("TrialsInfoWin", list + "1/Go_Info/Go_Star/Img_Star0_Grey/Img_Star").gameObject.activeSelf);
            Assert.False(GameRun.Find("TrialsInfoWin", list + "1/Go_Info/Go_Star/Img_Star2_Grey/Img_Star").gameObject.activeSelf);
            Assert.False(GameRun.Find("TrialsInfoWin", list + "2/Go_UnLock").gameObject.activeSelf);
            Assert.False(GameRun.Find("TrialsInfoWin", list + "2/Go_Info/Go_Star/Img_Star0_Grey/Img_Star").gameObject.activeSelf);
            Assert.False(GameRun.Find("TrialsInfoWin", list + "3").gameObject.activeSelf);

            GameRun.Tap(GameRun.Find("TrialsInfoWin", list + "1").gameObject);
            Assert.Equal("Poison Trial", GameRun.Label("TrialsInfoWin", "Go_TrialsInfo/Go_Title/Txt_Title"));
            Assert.Equal("3", GameRun.Label("TrialsInfoWin", "Go_TrialsInfo/Go_Times/Txt_Num"));
            Assert.Equal("6", GameRun.Label("TrialsInfoWin", "Go_TrialsInfo/Go_ItemCost/Txt_CostNum"));
            GameRun.Click("TrialsInfoWin", "Go_TrialsInfo/Btn_Challenge");
            BattleTests.ChooseTeamAndStart();
            FightOnAuto<TrialDungeonStage>();

            GameRun.Click("BattleSettlementWin", "Img_Bg/Go_Btn/Btn_Quit");
            GameRun.Frames(900, () => InTheCity() && GameRun.IsOpen("TrialsInfoWin"));
            Assert.True(GameRun.IsOpen("TrialsInfoWin"));
            Assert.True(GameRun.Find("TrialsInfoWin", list + "1/Go_Info/Go_Star/Img_Star2_Grey/Img_Star").gameObject.activeSelf);
            GameRun.Tap(GameRun.Find("TrialsInfoWin", list + "1").gameObject);
            Assert.Equal("2", GameRun.Label("TrialsInfoWin", "Go_TrialsInfo/Go_Times/Txt_Num"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The arena's building opens the arena. Its defence team is set in the team edit first; then
    // Bram's fight button goes to the team edit, whose start has the server match the fight: the
    // arena's stage loads with both teams, the count down comes and the teams fight on their own
    // until Bram's falls. The won window counts the rank gained, its draw's chest is tapped shut
    // and the fight's numbers show; its quit goes back to the arena at the rank won, where the new
    // best rank's reward shows first.
    [Fact]
    public void AnArenaOpponentIsFoughtFromTheArenaAndTheWinSettled()
    {
        BattleTests.InTheCity();
        try
        {
            BattleTests.OpenPlayMode("asyncArena");
            GameRun.Frames(120, () => GameRun.IsOpen("AsyncArenaWin"));
            GameRun.Click("AsyncArenaWin", "Go_Content/Go_DefenceTeam/Btn_Edit");
            BattleTests.ChooseTeam();
            GameRun.Click("TeamEditWin", "Btn_Save");
            GameRun.Frames(120, () => GameRun.IsOpen("AsyncArenaWin") && !GameRun.IsOpen("TeamEditWin"));
            Assert.True(GameRun.IsOpen("AsyncArenaWin"));
            int fights = Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value;
            Assert.True(fights > 0);

            GameRun.Click("AsyncArenaWin", "Go_Content/Go_TargetInfo/OpponentInfoRect/Go_OpponentInfoRoot/Go_Target_Win_AsyncArena_2/Btn_Fight");
            BattleTests.ChooseTeamAndStart();
            GameRun.Frames(600, () => Loaded() is AsyncBattleDungeonStage && GameRun.IsOpen("AsyncBattleWin"));
            AsyncBattleDungeonStage stage = (AsyncBattleDungeonStage)Loaded();
            Assert.Single(stage.DefencerTeam);
            Assert.Equal("Bram", GameRun.Find("AsyncBattleWin", "Go_TeamInfo2/Go_PlayerName/Text_PlayerName").GetComponent<UnityEngine.UI.Text>().text);
            // The stage's entry brings the count down up at five (the arena's runs out at once).
            GameRun.Frames(300, () => GameRun.IsOpen("CountDownWin"));
            Assert.Equal("5", GameRun.Label("CountDownWin", "Txt_CountDownNumber"));

            GameRun.Frames(1800, () => GameRun.IsOpen("BattleDrawWin"));
            Assert.Equal(PVPCompleteType.AttackerWin, stage.CompleteType.Value);
            Assert.True(GameRun.IsOpen("AsyncArenaBattleWinWin"));
            Assert.Equal("5", GameRun.Find("AsyncArenaBattleWinWin", "Go_RankUp/Go_CurrentRank/Txt_CurrentRankNum").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Frames(300, () => GameRun.Find("AsyncArenaBattleWinWin", "Btn_Quit").gameObject.activeSelf);
            GameRun.Tap(Singleton<UIWindowController>.Instance.GetWindowGameObject("BattleDrawWin"));
            Assert.False(GameRun.IsOpen("BattleDrawWin"));
            GameRun.Click("AsyncArenaBattleWinWin", "Btn_DataStatistics");
            GameRun.Frames(30, () => GameRun.IsOpen("BattleDateInfoWin"));
            Assert.True(GameRun.IsOpen("BattleDateInfoWin"));
            GameRun.Click("BattleDateInfoWin", "Go_DateInfo/Btn_close");

            GameRun.Click("AsyncArenaBattleWinWin", "Btn_Quit");
            // Back at the arena, the new best rank's reward shows first.
            GameRun.Frames(900, () => InTheCity() && GameRun.IsOpen("AsyncArenaWin") && GameRun.IsOpen("ArenaRecordRewardWin"));
            Assert.True(GameRun.IsOpen("ArenaRecordRewardWin"));
            Assert.Equal("12", GameRun.Find("ArenaRecordRewardWin", "Go_Rank/Txt_OldRank").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("5", GameRun.Find("ArenaRecordRewardWin", "Go_Rank/Txt_NewRank").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Click("ArenaRecordRewardWin", "Btn_Confirm");
            Assert.False(GameRun.IsOpen("ArenaRecordRewardWin"));
            Assert.Equal("5", GameRun.Find("AsyncArenaWin", "Go_Content/Go_PlayerInfo/Go_RankInfo/Go_Rank/Go_RankNum/Txt_PlayRankNum").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(fights - 1, Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value);

            // The win's wait before the next fight counts down; its clear button asks five
            // diamonds for each minute begun, and the confirmed clear ends the wait.
            string wait = "Go_Content/Go_Limit/Go_TimeLeft";
            Assert.True(GameRun.Find("AsyncArenaWin", wait).gameObject.activeSelf);
            GameRun.Click("AsyncArenaWin", wait + "/Btn_Clear");
            Assert.Equal("Reset the waiting time for 50 diamonds?", GameRun.Label("ConfirmCancelWin", "Go_MessageBox/Txt_Content"));
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            GameRun.Frames(120, () => !GameRun.Find("AsyncArenaWin", wait).gameObject.activeSelf);
            Assert.False(GameRun.Find("AsyncArenaWin", wait).gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The rob's building opens the rob window. Its record button lists who came to rob the
    // player; its avoid-war button lists the shields with their hours and prices, and a shield
    // used is answered with the seconds the player is protected, which the rob window then counts
    // down. The pyx is chosen from the list, and its missing shard tapped lists the opponents who
    // hold it, a robot at the compose item's NPC chance and a player at the player chance: Cora's
    // rob button, under the shield, asks first; confirmed, the duel plays, its won window shows
    // the gold the server gave and ends the rob, the shard now held and the shield dropped; Bram
    // robbed on for the pyx's third shard runs round after round until the shard is taken.
    [Fact]
    public void AShardIsRobbedFromTheRobWindow()
    {
        BattleTests.InTheCity();
        try
        {
            BattleTests.OpenPlayMode("rob");
            GameRun.Frames(120, () => GameRun.IsOpen("RobWin"));
            GameRun.Click("RobWin", "Go_Rob/Btn_Record");
            GameRun.Frames(120, () => GameRun.IsOpen("RobRecordWin"));
            Assert.Equal("Dain", GameRun.Label("RobRecordWin", "Go_RobRecord/Go_RecordList/Go_Record0/Txt_Name"));
            Assert.True(GameRun.Find("RobRecordWin", "Go_RobRecord/Go_RecordList/Go_Record0/Img_Kept").gameObject.activeSelf);
            Assert.False(GameRun.Find("RobRecordWin", "Go_RobRecord/Go_RecordList/Go_Record1").gameObject.activeSelf);
            GameRun.Click("RobRecordWin", "Go_RobRecord/Btn_Close");

            Assert.False(GameRun.Find("RobWin", "Go_Rob/Go_TimeLeft").gameObject.activeSelf);
            GameRun.Click("RobWin", "Go_Rob/Btn_Warfree");
            GameRun.Frames(60, () => GameRun.IsOpen("RobAvoidWarWin"));
            string shield = "Go_RobWarFree/Go_WarFreeType/Go_Type1/";
            Assert.Contains("Shield of Four Hours", GameRun.Label("RobAvoidWarWin", shield + "Txt_Name"));
            Assert.Equal("4", GameRun.Label("RobAvoidWarWin", shield + "Txt_Time"));
            Assert.Equal("30", GameRun.Label("RobAvoidWarWin", shield + "Go_Price/Txt_Num"));
            GameRun.Click("RobAvoidWarWin", shield + "Btn_Use");
            GameRun.Frames(120, () => GameRun.Find("RobAvoidWarWin", "Go_RobWarFree/Go_TimeLeft").gameObject.activeSelf);
            Assert.True(GameRun.Find("RobAvoidWarWin", "Go_RobWarFree/Go_TimeLeft").gameObject.activeSelf);
            GameRun.Click("RobAvoidWarWin", "Btn_Close");
            GameRun.Frames(2, () => false);
            Assert.True(GameRun.Find("RobWin", "Go_Rob/Go_TimeLeft").gameObject.activeSelf);
            Assert.StartsWith("00:59:", GameRun.Label("RobWin", "Go_Rob/Go_TimeLeft/Txt_Num"));

            string pyx = "Go_Rob/Go_Shard/Go_Quality_2/";
            GameRun.Tap(GameRun.Find("RobWin", "Go_Rob/Go_TreasureList/Go_Layout").GetChild(0).gameObject);
            GameRun.Tap(GameRun.Find("RobWin", pyx + "Go_Shard_2").gameObject);
            GameRun.Frames(120, () => GameRun.IsOpen("RobPlayerListWin"));
            string players = "Go_RobPlayerList/Go_PlayerList/Go_Player";
            Assert.Equal("Bram", GameRun.Label("RobPlayerListWin", players + "0/Txt_Name"));
            Assert.Equal("60%", GameRun.Label("RobPlayerListWin", players + "0/Go_Probability/Txt_Num"));
            Assert.Equal("Cora", GameRun.Label("RobPlayerListWin", players + "1/Txt_Name"));
            Assert.Equal("20%", GameRun.Label("RobPlayerListWin", players + "1/Go_Probability/Txt_Num"));
            Assert.False(GameRun.Find("RobPlayerListWin", players + "2").gameObject.activeSelf);

            int gold = Singleton<CurrencyMgr>.Instance.GoldCount.Value;
            GameRun.Click("RobPlayerListWin", players + "1/Btn_Rob");
            Assert.True(GameRun.IsOpen("ConfirmCancelWin"));
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            GameRun.Frames(120, () => GameRun.IsOpen("RobBattleWin"));
            Assert.False(GameRun.IsOpen("RobPlayerListWin"));
            Assert.Equal("Cora", GameRun.Label("RobBattleWin", "Go_RobBattle/Go_EnemyInfo/Go_Name/Txt_Name"));
            GameRun.Frames(300, () => GameRun.IsOpen("RobVictoryWin"));
            Assert.Equal("120", GameRun.Label("RobVictoryWin", "Go_Gold/Txt_Num"));
            Assert.Equal(gold + 120, Singleton<CurrencyMgr>.Instance.GoldCount.Value);
            GameRun.Click("RobVictoryWin", "Btn_Confirm");
            Assert.False(GameRun.IsOpen("RobBattleWin"));
            Assert.False(GameRun.IsOpen("RobVictoryWin"));
            GameRun.Frames(2, () => false);
            Assert.False(GameRun.Find("RobWin", "Go_Rob/Go_TimeLeft").gameObject.activeSelf);

            // The shard taken no longer asks for opponents; the pyx's third does.
            GameRun.Tap(GameRun.Find("RobWin", pyx + "Go_Shard_2").gameObject);
            GameRun.Frames(30, () => false);
            Assert.False(GameRun.IsOpen("RobPlayerListWin"));
            GameRun.Tap(GameRun.Find("RobWin", pyx + "Go_Shard_3").gameObject);
            GameRun.Frames(120, () => GameRun.IsOpen("RobPlayerListWin"));
            GameRun.Click("RobPlayerListWin", players + "0/Btn_RobRepeat");
            GameRun.Frames(120, () => GameRun.IsOpen("RobingWin"));
            Assert.False(GameRun.IsOpen("RobPlayerListWin"));
            string rounds = "Go_RobRecord/Go_RecordList/Content/Go_Record";
            GameRun.Frames(60, () => GameRun.Find("RobingWin", rounds + "1").gameObject.activeSelf);
            Assert.Equal("100", GameRun.Label("RobingWin", rounds + "0/Go_Gold/Txt_Num"));
            Assert.Equal("2", GameRun.Label("RobingWin", rounds + "1/Go_Round/Txt_Times"));
            GameRun.Click("RobingWin", "Go_RobRecord/Go_ConfirmLayout/Btn_Confirm");
            Assert.False(GameRun.IsOpen("RobingWin"));
            Assert.True(GameRun.IsOpen("RobWin"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The boss raid's building opens the raid's overview with the boss met, its rules, its lucky
    // heroes and random rewards. The boss under way is left and another summoned; the box raises a team
    // against it: the team's window
    // shows the player as its leader, the team edit saves the raid's team, a player is invited.
    // The raid is started on the fight server, whose boss walks to the hero that the battle
    // window's auto battle sends to it; the hero's hits fell it, and the won raid's window shows
    // the damage dealt and the fight's numbers; its quit brings the city back.
    [Fact]
    public void ABossRaidIsSummonedAndFoughtOnAuto()
    {
        BattleTests.InTheCity();
        try
        {
            BattleTests.OpenPlayMode("boss");
            GameRun.Frames(120, () => GameRun.IsOpen("BossInvadeInfoWin"));
            string info = "Go_BossAttackInfo/";
            string boss = info + "Go_BossInfoList/Go_ScrollRect/Content/Go_BossAttackInfoItem0/Go_BossInfo/Txt_Name";
            GameRun.Frames(30, () => GameRun.Label("BossInvadeInfoWin", boss) != string.Empty);
            Assert.Equal("Slime", GameRun.Label("BossInvadeInfoWin", boss));
            ModesTests.ReadRules("BossInvadeInfoWin", info + "Go_RewardList/Btn_Help", "A summoned boss invades for an hour; its summoner and the players invited fight it together.", 2);
            GameRun.Click("BossInvadeInfoWin", info + "Go_BtnList/Btn_LuckyHero");
            GameRun.Frames(30, () => GameRun.IsOpen("BossInvadeLuckyHeroWin"));
            Assert.Equal("Aria", GameRun.Label("BossInvadeLuckyHeroWin", "Go_LuckyHero/Go_HeroList/Go_LuckyHero0/Txt_Name"));
            Assert.Equal("1.5", GameRun.Label("BossInvadeLuckyHeroWin", "Go_LuckyHero/Go_HeroList/Go_LuckyHero0/Txt_Ratio"));
            GameRun.Click("BossInvadeLuckyHeroWin", "Go_LuckyHero/Btn_Close");
            GameRun.Click("BossInvadeInfoWin", info + "Go_RewardList/Go_List/Btn_RandomReward");
            GameRun.Frames(30, () => GameRun.IsOpen("BossRandomRewardWin"));
            Transform rewards = GameRun.Find("BossRandomRewardWin", "Go_RandomRewardInfo/Panel_RandomReward/Go_Container");
            Assert.Equal(2, rewards.childCount);
            Assert.True(rewards.GetChild(1).Find("Txt_UnLock").gameObject.activeSelf);
            GameRun.Click("BossRandomRewardWin", "Go_RandomRewardInfo/Btn_Close");

            // The player's boss under way is left, so another can be summoned.
            Assert.True(GameRun.Find("BossInvadeInfoWin", info + "Go_BossBtn").gameObject.activeSelf);
            GameRun.Click("BossInvadeInfoWin", info + "Go_BossBtn/Btn_Abandon");
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            GameRun.Frames(120, () => GameRun.Find("BossInvadeInfoWin", info + "Btn_Summon").gameObject.activeSelf);
            GameRun.Click("BossInvadeInfoWin", info + "Btn_Summon");
            GameRun.Frames(120, () => GameRun.IsOpen("BossInvadeConfirmWin"));
            GameRun.Click("BossInvadeConfirmWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            GameRun.Frames(120, () => GameRun.IsOpen("BossInvadePrepareWin"));
            string leader = "Go_BossInvadePrepare/Go_TeamList/Go_TeamInfo0/Go_TeamEdit/";
            Assert.Equal("Aria", GameRun.Label("BossInvadePrepareWin", leader + "Go_PlayerName/Txt_Name"));
            GameRun.Click("BossInvadePrepareWin", leader + "Go_BtnList/Btn_TeamEdit");
            BattleTests.ChooseTeam();
            GameRun.Click("TeamEditWin", "Btn_Save");
            GameRun.Frames(120, () => GameRun.IsOpen("BossInvadePrepareWin") && !GameRun.IsOpen("TeamEditWin"));
            Assert.True(GameRun.IsOpen("BossInvadePrepareWin"));

            GameRun.Click("BossInvadePrepareWin", "Go_BossInvadePrepare/Go_TeamList/Go_TeamInfo1/Btn_Invite");
            GameRun.Frames(120, () => GameRun.IsOpen("BossInvadeInviteWin"));
            string invitee = "Go_Invite/Go_ScrollRect/Content/Go_Invitee1/";
            GameRun.Frames(30, () => GameRun.Label("BossInvadeInviteWin", invitee + "Go_PlayerInfo/Txt_Name") == "Cora");
            Assert.Equal("Cora", GameRun.Label("BossInvadeInviteWin", invitee + "Go_PlayerInfo/Txt_Name"));
            GameRun.Click("BossInvadeInviteWin", invitee + "Btn_Invite");
            GameRun.Frames(60, () => GameRun.Find("BossInvadeInviteWin", invitee + "Txt_Invited").gameObject.activeSelf);
            Assert.True(GameRun.Find("BossInvadeInviteWin", invitee + "Txt_Invited").gameObject.activeSelf);
            GameRun.Click("BossInvadeInviteWin", "Go_Invite/Btn_Close");

            // No teammate has joined yet: the box asks whether to fight alone.
            GameRun.Click("BossInvadePrepareWin", "Go_BossInvadePrepare/Btn_Start");
            Assert.True(GameRun.IsOpen("ConfirmCancelWin"));
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            NetBattleMgr fight = Singleton<NetBattleMgr>.Instance;
            GameRun.Frames(600, () => Loaded() is MultiDungeonStage && fight.IsStage_GameBegin && GameRun.IsOpen("BattleWin"));
            Assert.True(fight.IsStage_GameBegin);
            ActorInfo bossActor = fight.GetNetHero(2).ActorInfo;
            GameRun.Click("BattleWin", "Btn_AutoBattle");
            GameRun.Frames(900, () => GameRun.IsOpen("BossInvadeVictoryWin"));
            Assert.True(bossActor.IsDead());
            Assert.True(GameRun.IsOpen("BossInvadeVictoryWin"));
            Assert.Equal("500", GameRun.Label("BossInvadeVictoryWin", "Go_BossRaid/Go_KillInfo/Txt_Dmg"));
            GameRun.Click("BossInvadeVictoryWin", "Btn_DataStatistics");
            GameRun.Frames(30, () => GameRun.IsOpen("MultiPVEDataWin"));
            Assert.True(GameRun.IsOpen("MultiPVEDataWin"));
            GameRun.Click("MultiPVEDataWin", "Go_DateInfo/Btn_close");

            GameRun.Click("BossInvadeVictoryWin", "Btn_Quit");
            GameRun.Frames(900, () => InTheCity() && GameRun.IsOpen("MainWin"));
            Assert.True(GameRun.IsOpen("MainWin"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The duelist's building opens the duelist's arena; its attack goes to the team edit, whose
    // start queues the player for a duel. Matched, the fight server's duel loads with the duel's
    // battle window, Bram standing across, his life bar shown before any blow as online bars always
    // are. A finger on the stick walks the hero to him, the fight server sending him to meet the
    // hero, and the attack button's blows fell him; the won window counts the score gained and
    // shows each side's damage, and its quit goes back to the duelist's arena.
    [Fact]
    public void ADuelIsJoinedFromTheDuelistsArenaAndWon()
    {
        BattleTests.InTheCity();
        try
        {
            BattleTests.OpenPlayMode("duelist");
            GameRun.Frames(120, () => GameRun.IsOpen("DuelistMainWin"));
            GameRun.Click("DuelistMainWin", "Go_DuelistMain/Btn_Attack");
            BattleTests.ChooseTeamAndStart();
            NetBattleMgr fight = Singleton<NetBattleMgr>.Instance;
            GameRun.Frames(600, () => Loaded() is MultiDungeonStage && fight.IsStage_GameBegin && GameRun.IsOpen("DuelistBattleWin"));
            Assert.True(GameRun.IsOpen("DuelistBattleWin"));
            Assert.Equal("Bram", GameRun.Label("DuelistBattleWin", "Go_TeamInfo2/Go_PlayerInfo/Text_PlayerName"));
            ActorInfo hero = fight.GetNetHero(1).ActorInfo;
            ActorInfo bram = fight.GetNetHero(2).ActorInfo;
            GameRun.Frames(300, () => !hero.Actor.IsInvincible());
            Assert.True(bram.Actor.LifeBar.mpbBloodBar.gameObject.activeSelf);

            Input.PutDown(1, new Vector2(200, 200));
            GameRun.Frames(2, () => false);
            Input.Move(1, new Vector2(200, 300));
            GameRun.Frames(90, () => Vector3.Distance(hero.Position, bram.Position) < 1.5f);
            Input.Lift(1);
            Assert.True(Vector3.Distance(hero.Position, bram.Position) < 2f);

            GameRun.Frames(900, () =>
            {
                if (!bram.IsDead())
                {
                    GameRun.Click("DuelistBattleWin", "Go_HeroSkill/Btn_CommonAttack");
                }
                return GameRun.IsOpen("AsyncArenaBattleWinWin");
            });
            Assert.True(bram.IsDead());
            Assert.True(GameRun.IsOpen("AsyncArenaBattleWinWin"));
            GameRun.Frames(600, () => GameRun.Find("AsyncArenaBattleWinWin", "Btn_Quit").gameObject.activeSelf);
            Assert.Equal("1009", GameRun.Label("AsyncArenaBattleWinWin", "Go_PeakBattleScoreUp/Go_Current/Txt_CurrentNum"));
            GameRun.Click("AsyncArenaBattleWinWin", "Btn_DataStatistics");
            GameRun.Frames(30, () => GameRun.IsOpen("BattleDateInfoWin"));
            Assert.Equal("Bram", GameRun.Label("BattleDateInfoWin", "Go_DateInfo/Txt_EnemyName"));
            Assert.Equal("900", GameRun.Label("BattleDateInfoWin", "Go_DateInfo/Go_PlayerHero/Go_PlayerHero1/Txt_damage"));
            GameRun.Click("BattleDateInfoWin", "Go_DateInfo/Btn_close");
            GameRun.Click("AsyncArenaBattleWinWin", "Btn_Quit");
            GameRun.Frames(900, () => InTheCity() && GameRun.IsOpen("DuelistMainWin"));
            Assert.True(GameRun.IsOpen("DuelistMainWin"));
        }
        finally
        {
            GameRun.End();
        }
    }
}
