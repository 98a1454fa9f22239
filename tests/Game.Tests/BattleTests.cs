extern alias gameserver;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("PlayerLoop")]
public class BattleTests
{
    // The player in the main city, its show over.
    internal static void InTheCity()
    {
        GameRun.Start();
        GameRun.EnterCity();
    }

    // The main window's challenge entrance flies to the play modes' island, where the mode's
    // building (arena, boss, trial, rob, tower, duelist) is tapped.
    internal static void OpenPlayMode(string _building)
    {
        GameRun.Click("MainWin", "Go_Entrance/Btn_Challenge");
        GameRun.Frames(300, () => GameRun.IsOpen("ChapterMapWin") && GameObject.Find(_building) != null);
        GameRun.Tap(GameObject.Find(_building));
    }

    // The world map's button, then the chapter's island: the chapter's map opens with its stages'
    // buildings (_stage's among them).
    internal static void OpenChapter(int _chapter, int _stage)
    {
        GameRun.Click("MainWin", "Go_ConvertButtonRight/Btn_ToWord");
        GameRun.Frames(300, () => !SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress);
        GameRun.Tap(GameObject.Find("Island_" + _chapter));
        GameRun.Frames(300, () => GameRun.IsOpen("ChapterMapWin") && GameObject.Find("Challenge_" + _stage) != null);
        Assert.True(GameRun.IsOpen("ChapterMapWin"));
    }

    // ... and the stage's building on it: the stage's entry opens.
    static void OpenStage(int _chapter, int _stage)
    {
        OpenChapter(_chapter, _stage);
        GameRun.Tap(GameObject.Find("Challenge_" + _stage));
        GameRun.Frames(60, () => GameRun.IsOpen("StageInfoWin"));
        Assert.True(GameRun.IsOpen("StageInfoWin"));
    }

    // In the team edit the first hero of the list (Aria) joins the team, unless an earlier fight
    // of this run left her in it.
    internal static void ChooseTeam()
    {
        GameRun.Frames(60, () => GameRun.IsOpen("TeamEditWin"));
        Assert.True(GameRun.IsOpen("TeamEditWin"));
        Transform list = GameRun.Find("TeamEditWin", "Go_List/Go_ScrollList/Go_HeroList");
        GameRun.Frames(10, () => list.childCount > 0);
        Assert.Equal("Aria", list.GetChild(0).Find("Go_Name/Txt_HeroName").GetComponent<UnityEngine.UI.Text>().text);
        if (!list.GetChild(0).Find("Img_Adorn").gameObject.activeSelf)
        {
            GameRun.Tap(list.GetChild(0).gameObject);
        }
        Assert.True(list.GetChild(0).Find("Img_Adorn").gameObject.activeSelf);
    }

    // ... and the start is pressed; a team with a place left is confirmed.
    internal static void ChooseTeamAndStart()
    {
        ChooseTeam();
        GameRun.Click("TeamEditWin", "Btn_Start");
        if (GameRun.IsOpen("ConfirmCancelWin"))
        {
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
        }
    }

    static SinglePlayerDungeonStage InTheStage()
    {
        GameRun.Frames(600, () => Singleton<StageMgr>.Instance.Stage is SinglePlayerDungeonStage && !Singleton<StageMgr>.Instance.IsLoading && GameRun.IsOpen("BattleWin"));
        Assert.True(GameRun.IsOpen("BattleWin"));
        return (SinglePlayerDungeonStage)Singleton<StageMgr>.Instance.Stage;
    }

    // Taps on the screen skip the team's level-up window's show and close it.
    static void CloseTheLevelUp()
    {
        GameRun.Frames(600, () =>
        {
            if (GameRun.IsOpen("TeamLevelUPWin"))
            {
                GameRun.Click("TeamLevelUPWin", "Go_Win/Btn_Click");
            }
            return !GameRun.IsOpen("TeamLevelUPWin");
        });
    }

    // Back in the city once the stage's window is quit, with the main window.
    static void BackInTheCity()
    {
        GameRun.Frames(900, () => !Singleton<StageMgr>.Instance.IsLoading && Singleton<StageMgr>.Instance.Stage is MainStage && GameRun.IsOpen("MainWin"));
        Assert.True(GameRun.IsOpen("MainWin"));
    }

    // From the start: in the world the player goes to the world map, taps chapter 1's island and
    // its first stage, starts it and fields two heroes from the team edit; the dungeon loads with
    // its battle window and the mob. The attack button's blow lands on it, a skill button held
    // shows the skill and let go casts it, then the stage's auto battle hands the heroes to their
    // AI: they fight with their normal attacks until the mob falls and fills the team's energy; the
    // result goes to the server and the settlement window shows the three stars won and the gold,
    // the team's level-up the experience brings and the heroes' damage. Its quit brings the city
    // back at the chapter map, where the stage is swept.
    [Fact]
    public void AStageIsEnteredThroughTheTeamEditAndWonToItsThreeStars()
    {
        InTheCity();
        try
        {
            OpenStage(1, 1);
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            // Aria alone leaves a place: the prompt's cancel goes back to the team edit, whose start
            // takes a press again.
            ChooseTeam();
            GameRun.Click("TeamEditWin", "Btn_Start");
            Assert.True(GameRun.IsOpen("ConfirmCancelWin"));
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Cancel");
            Assert.False(GameRun.IsOpen("ConfirmCancelWin"));
            Assert.Null(GameRun.Find("TeamEditWin", "Btn_Start").GetComponent<IgnoreRaycast>());
            // Kael, the list's second hero, joins Aria.
            Transform kael = GameRun.Find("TeamEditWin", "Go_List/Go_ScrollList/Go_HeroList").GetChild(1);
            Assert.Equal("Kael", kael.Find("Go_Name/Txt_HeroName").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Tap(kael.gameObject);
            Assert.True(kael.Find("Img_Adorn").gameObject.activeSelf);
            GameRun.Click("TeamEditWin", "Btn_Start");
            SinglePlayerDungeonStage stage = InTheStage();
            ActorInfo hero = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData;
            ActorInfo second = Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData;
            Assert.Equal(3, second.Refdata.Id);

            // The mob comes as the heroes stand in its trigger. Aria's first rage skill is
            // unlocked: once her entrance is over, the attack button swings her normal attack,
            // whose blow lands on the mob and raises her attack a while (its phase's caster buff).
            GameRun.Frames(60, () => hero.Actor.IsInvincible());
            GameRun.Frames(300, () => !hero.Actor.IsInvincible() && hero.Actor.IsNormal && stage.BattleMgr.GetGroupActorList((int)EFighterType.Defencer).Count == 1);
            ActorInfo mob = stage.BattleMgr.GetGroupActorList((int)EFighterType.Defencer)[0];
            int attack = hero.Properties.PhysAtk;
            Assert.False(hero.Actor.IsAttacking);
            GameRun.Click("BattleWin", "Go_HeroSkill/Btn_CommonAttack");
            GameRun.Frames(30, () => hero.Actor.IsAttacking);
            Assert.True(hero.Actor.IsAttacking);
            GameRun.Frames(30, () => hero.Properties.PhysAtk > attack);
            Assert.True(mob.Properties.Hp.Value < mob.Properties.MaxHp.Value);
            Assert.True(hero.Properties.PhysAtk > attack);

            // Once the skill is ready, the first skill button is held: the skill's box shows its
            // name. Let go, the box goes and the button casts the hero's first moba skill, which
            // its clip starts and completes; the skill then cools down again.
            ActorMobaSkillInfo moba = hero.SkillMgr.GetMobaSkillInfo(111);
            CooldownButton skill = GameRun.Find("BattleWin", "Go_HeroSkill/Btn_Skill01").GetComponent<CooldownButton>();
            GameRun.Frames(300, () => hero.Actor.IsNormal && moba.CheckMobaSkillCanUse(Time.time) && skill.interactable);
            PointerEventData finger = new PointerEventData(null);
            ExecuteEvents.Execute(skill.gameObject, finger, ExecuteEvents.pointerDownHandler);
            GameRun.Frames(90, () => GameRun.IsOpen("BattleSkillInfoWin"));
            Assert.Equal("First Skill", GameRun.Find("BattleSkillInfoWin", "Go_BattleSkillInfo/Go_Layout/Go_SkillName/Txt_SkillName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            ExecuteEvents.Execute(skill.gameObject, finger, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(skill.gameObject, finger, ExecuteEvents.pointerClickHandler);
            Assert.False(GameRun.IsOpen("BattleSkillInfoWin"));
            GameRun.Frames(90, () => Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            Assert.True(Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            GameRun.Frames(60, () => !Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            Assert.False(Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            Assert.False(moba.CheckMobaSkillCanUse(Time.time));

            // The player has done the auto battle's guide: the stage goes on auto battle by itself
            // a while after its start.
            GameRun.Frames(90, () => Singleton<AutoFightMgr>.Instance.IsAutoFire);
            Assert.True(Singleton<AutoFightMgr>.Instance.IsAutoFire);
            GameRun.Frames(900, () => GameRun.IsOpen("BattleSettlementWin"));

            Assert.True(mob.IsDead());
            // The mob's hits landed too, and its fall filled the two heroes' team energy.
            Assert.True(hero.Properties.Hp.Value < hero.Properties.MaxHp.Value || second.Properties.Hp.Value < second.Properties.MaxHp.Value);
            Assert.True(NewTeamSkillMgr.Instance.TeamSkillReady);
            Assert.True(GameRun.IsOpen("BattleSettlementWin"));
            Assert.False(GameRun.IsOpen("BattleWin"));
            Assert.True(GameRun.Find("BattleSettlementWin", "Img_Bg/Go_Vic/Img_Star3/Img_Star3").gameObject.activeSelf);
            Assert.True(GameRun.Find("BattleSettlementWin", "Img_Bg/Go_Tips/Go_tip3/Img_star/Img_star_light").gameObject.activeSelf);
            Assert.Equal("+150", GameRun.Find("BattleSettlementWin", "Img_Bg/Img_Info/Txt_GLOD").GetComponent<UnityEngine.UI.Text>().text);

            // The stage's experience fills the team's level 30: the server raises it to 31, the
            // level-up window shows the level before and after, and taps on the screen skip its
            // show and close it; the settlement marks the level-up.
            Assert.True(GameRun.IsOpen("TeamLevelUPWin"));
            Assert.True(GameRun.Find("BattleSettlementWin", "Img_Bg/Img_Info/Img_LevelUP").gameObject.activeSelf);
            string level = "Go_Win/Go_LevelUPInfo/Go_TeamLevelUpInfo0/";
            Assert.Equal("30", GameRun.Find("TeamLevelUPWin", level + "Txt_Num_Old").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("31", GameRun.Find("TeamLevelUPWin", level + "Txt_Num_New").GetComponent<UnityEngine.UI.Text>().text);
            CloseTheLevelUp();
            Assert.False(GameRun.IsOpen("TeamLevelUPWin"));
            Assert.Equal(31, Singleton<CharacterMgr>.Instance.TeamLevel.Value);

            // The numbers button shows each hero's damage, together the mob's whole life.
            GameRun.Click("BattleSettlementWin", "Img_Bg/Btn_DataStatistics");
            GameRun.Frames(30, () => GameRun.IsOpen("PVEBattleDateInfoWin"));
            string aria = "Go_DateInfo/Go_PlayerHero/Go_PlayerHero1/";
            string kaels = "Go_DateInfo/Go_PlayerHero/Go_PlayerHero2/";
            Assert.True(GameRun.Find("PVEBattleDateInfoWin", aria.TrimEnd('/')).gameObject.activeSelf);
            Assert.True(GameRun.Find("PVEBattleDateInfoWin", kaels.TrimEnd('/')).gameObject.activeSelf);
            Assert.True(int.Parse(GameRun.Find("PVEBattleDateInfoWin", aria + "Txt_damage").GetComponent<UnityEngine.UI.Text>().text)
                + int.Parse(GameRun.Find("PVEBattleDateInfoWin", kaels + "Txt_damage").GetComponent<UnityEngine.UI.Text>().text) >= mob.Properties.MaxHp.Value);
            Assert.Equal(1f, GameRun.Find("PVEBattleDateInfoWin", aria + "Pgb_CurExp").GetComponent<UnityEngine.UI.Slider>().value);
            GameRun.Click("PVEBattleDateInfoWin", "Go_DateInfo/Btn_close");
            Assert.False(GameRun.IsOpen("PVEBattleDateInfoWin"));

            GameRun.Click("BattleSettlementWin", "Img_Bg/Go_Btn/Btn_Quit");
            BackInTheCity();
            Assert.True(GameRun.IsOpen("ChapterMapWin"));

            // The stage won to its three stars is swept from its entry: the run's row shows its
            // experience, gold and items, and the gold comes to the player.
            int gold = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
            GameRun.Tap(GameObject.Find("Challenge_1"));
            GameRun.Frames(60, () => GameRun.IsOpen("StageInfoWin"));
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Vanquish");
            GameRun.Frames(120, () => GameRun.IsOpen("StageRushResultWin"));
            Assert.True(GameRun.IsOpen("StageRushResultWin"));
            GameRun.Tap(Singleton<UIWindowController>.Instance.GetWindowGameObject("StageRushResultWin"));
            string run = "Go_StageRushResult/Go_RushResult/Go_ScrollList/Go_RushResultList/Go_Result0/";
            GameRun.Frames(60, () => GameRun.Find("StageRushResultWin", run + "Go_RewardList/Go_List/Go_Reward0").gameObject.activeSelf);
            Assert.Equal("Battle 1", GameRun.Find("StageRushResultWin", run + "Go_RushResult/Txt_Time").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("150", GameRun.Find("StageRushResultWin", run + "Go_RushResult/Go_List/Go_Coin/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("30", GameRun.Find("StageRushResultWin", run + "Go_RushResult/Go_List/Go_TeamExp/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("2", GameRun.Find("StageRushResultWin", run + "Go_RewardList/Go_List/Go_Reward0/Txt_ItemNum").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(GameRun.Find("StageRushResultWin", "Go_StageRushResult/Go_RushResult/Go_ScrollList/Go_RushResultList/Go_Result1").gameObject.activeSelf);
            Assert.Equal(gold + 150, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold));
            GameRun.Frames(60, () => GameRun.Find("StageRushResultWin", "Go_StageRushResult/Btn_Confirm").gameObject.activeSelf);
            Assert.Equal("Swept 1 times", GameRun.Find("StageRushResultWin", "Go_StageRushResult/Btn_Rush/Text").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Click("StageRushResultWin", "Go_StageRushResult/Btn_Confirm");
            Assert.False(GameRun.IsOpen("StageRushResultWin"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // Stage 2's mob is twenty times as strong: the paused battle goes on, the hero falls and the
    // failure window shows the stage's time; its quit brings the city back.
    [Fact]
    public void AStageIsLostAndTheFailureQuitsToTheCity()
    {
        InTheCity();
        try
        {
            OpenStage(1, 2);
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            ChooseTeamAndStart();
            SinglePlayerDungeonStage stage = InTheStage();

            GameRun.Click("BattleWin", "Btn_Pause");
            GameRun.Frames(30, () => GameRun.IsOpen("BattlePauseWin"));
            Assert.True(GameRun.IsOpen("BattlePauseWin"));
            Assert.Equal(0f, CatGame.CurrentTimeScale);
            GameRun.Click("BattlePauseWin", "Go_MainFrame/Go_ButtonGrid/Btn_ContinueLevel");
            Assert.False(GameRun.IsOpen("BattlePauseWin"));
            Assert.Equal(1f, CatGame.CurrentTimeScale);

            GameRun.Click("BattleWin", "Btn_AutoBattle");
            GameRun.Frames(1500, () => GameRun.IsOpen("BattleFailureWin"));
            Assert.True(GameRun.IsOpen("BattleFailureWin"));
            Assert.True(stage.IsFailure.Value);
            Assert.True(Singleton<PlayerMgr>.Instance.PlayerInfo.IsAllDead());
            Assert.True(GameRun.Find("BattleFailureWin", "Go_Time").gameObject.activeSelf);
            GameRun.Frames(60, () => false);
            Assert.False(GameRun.IsOpen("BattleSettlementWin"));

            GameRun.Click("BattleFailureWin", "Go_BtnList/Btn_Quit");
            BackInTheCity();
        }
        finally
        {
            GameRun.End();
        }
    }

    // Stage 4's three tries of the day are spent: its start opens the purchase of more, with the
    // price and the purchases left; bought, the window closes, the tries show again and the
    // diamonds are paid. Won to its three stars and swept, its start opens the purchase again
    // with a purchase fewer left, and it is cancelled; the day's reset from the server brings the
    // tries back, and the closed purchase is left as it was.
    [Fact]
    public void AStagesSpentTriesAreBoughtBackForDiamonds()
    {
        InTheCity();
        try
        {
            int diamonds = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
            OpenStage(2, 4);
            Assert.Equal("0 tries left today", GameRun.Find("StageInfoWin", "Go_StageInfo/Go_Start/Txt_FreeVanquish").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Buy more tries", GameRun.Find("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start/Text").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            GameRun.Frames(60, () => GameRun.IsOpen("GeneralResetTimesWin"));
            Assert.True(GameRun.IsOpen("GeneralResetTimesWin"));
            string buy = "Go_GeneralResetTimes/Go_ButtonGrid/Btn_Ensure";
            Assert.Equal("20", GameRun.Find("GeneralResetTimesWin", "Go_GeneralResetTimes/Go_Content/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("3 left", GameRun.Find("GeneralResetTimesWin", buy + "/Go_TimeLeft/Txt_TimeLeftTimes").GetComponent<UnityEngine.UI.Text>().text);

            GameRun.Click("GeneralResetTimesWin", buy);
            Assert.False(GameRun.IsOpen("GeneralResetTimesWin"));
            UnityEngine.UI.Text tries = GameRun.Find("StageInfoWin", "Go_StageInfo/Go_Start/Txt_FreeVanquish").GetComponent<UnityEngine.UI.Text>();
            GameRun.Frames(120, () => tries.text == "3 tries left today");
            Assert.Equal("3 tries left today", tries.text);
            Assert.Equal("Start", GameRun.Find("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start/Text").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Frames(60, () => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) == diamonds - 20);
            Assert.Equal(diamonds - 20, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond));

            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            ChooseTeamAndStart();
            InTheStage();
            GameRun.Click("BattleWin", "Btn_AutoBattle");
            GameRun.Frames(1500, () => GameRun.IsOpen("BattleSettlementWin"));
            Assert.True(GameRun.Find("BattleSettlementWin", "Img_Bg/Go_Vic/Img_Star3/Img_Star3").gameObject.activeSelf);
            CloseTheLevelUp();
            GameRun.Click("BattleSettlementWin", "Img_Bg/Go_Btn/Btn_Quit");
            BackInTheCity();
            GameRun.Frames(300, () => GameObject.Find("Challenge_4") != null);
            GameRun.Tap(GameObject.Find("Challenge_4"));
            GameRun.Frames(60, () => GameRun.IsOpen("StageInfoWin"));
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_VanquishTen");
            GameRun.Frames(300, () => GameRun.IsOpen("StageRushResultWin") && GameRun.Find("StageRushResultWin", "Go_StageRushResult/Btn_Confirm").gameObject.activeSelf);
            GameRun.Click("StageRushResultWin", "Go_StageRushResult/Btn_Confirm");
            tries = GameRun.Find("StageInfoWin", "Go_StageInfo/Go_Start/Txt_FreeVanquish").GetComponent<UnityEngine.UI.Text>();
            Assert.Equal("0 tries left today", tries.text);
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            GameRun.Frames(60, () => GameRun.IsOpen("GeneralResetTimesWin"));
            Assert.Equal("2 left", GameRun.Label("GeneralResetTimesWin", buy + "/Go_TimeLeft/Txt_TimeLeftTimes"));
            GameRun.Click("GeneralResetTimesWin", "Go_GeneralResetTimes/Go_ButtonGrid/Btn_Cancel");
            Assert.False(GameRun.IsOpen("GeneralResetTimesWin"));
            gameserver::GameServer.Server.Notify(gameserver::NetClient.InCodes.ResetNotify, "{}");
            GameRun.Frames(60, () => tries.text == "3 tries left today");
            Assert.Equal("3 tries left today", tries.text);
            Assert.Equal("2 left", GameRun.Label("GeneralResetTimesWin", buy + "/Go_TimeLeft/Txt_TimeLeftTimes"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The player's card's power-up button lists the ways to grow stronger: the level-up tab the
    // stages and the heroes' levels, the equipment tab the recommended equipment; the stages'
    // go button takes the player to the newest chapter's map.
    [Fact]
    public void TheWaysToGrowStrongerLeadToTheStages()
    {
        InTheCity();
        try
        {
            GameRun.Click("MainWin", "Go_TeamInfo/Btn_HeadIcon");
            GameRun.Frames(60, () => GameRun.IsOpen("CharacterInfoWin"));
            GameRun.Click("CharacterInfoWin", "Go_BtnList/Btn_PowerUp");
            GameRun.Frames(60, () => GameRun.IsOpen("PowerUpWin"));
            Assert.True(GameRun.IsOpen("PowerUpWin"));
            string rows = "Go_PowerUp/Go_Layout/Go_ScrollRect/Go_List/Go_PowerUpItem";
            Assert.Equal("Fight stages", GameRun.Find("PowerUpWin", rows + "0/Go_LevelUp/Txt_Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Level up heroes", GameRun.Find("PowerUpWin", rows + "1/Go_LevelUp/Txt_Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(GameRun.Find("PowerUpWin", rows + "2").gameObject.activeSelf);

            GameRun.Click("PowerUpWin", "Go_PowerUp/Go_ToggleList/Tog_Toggle1");
            Assert.True(GameRun.Find("PowerUpWin", "Go_PowerUp/Go_EquipLayout").gameObject.activeSelf);
            string equips = "Go_PowerUp/Go_EquipLayout/Go_ScrollRect/Go_List/Go_PowerUpItem";
            Assert.Equal("Iron Sword", GameRun.Find("PowerUpWin", equips + "0/Go_Equip/Txt_Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(GameRun.Find("PowerUpWin", equips + "1").gameObject.activeSelf);

            GameRun.Click("PowerUpWin", "Go_PowerUp/Go_ToggleList/Tog_Toggle0");
            GameRun.Click("PowerUpWin", rows + "0/Btn_Go");
            GameRun.Frames(300, () => GameRun.IsOpen("ChapterMapWin"));
            Assert.True(GameRun.IsOpen("ChapterMapWin"));
        }
        finally
        {
            GameRun.End();
        }
    }
}
