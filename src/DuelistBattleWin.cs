/*
 * Drives the duel battle screen. It binds both players' names and live scores from the window's
 * DuelistBattleBiz. It initializes the two team panels and the skill bar when opening and disposes
 * them before closing. Every frame it counts down to the battle end time. That end time is copied
 * from the biz once, in AddSubscribe, so Update uses whatever value the biz held at that moment.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UniRx;

/// <summary>
/// 决斗场战斗界面
/// </summary>
public class DuelistBattleWin : UIBaseWindow 
{
    private Text Txt_MyName;                            //名字
    private Text txt_EnemyName;
    private Text txt_MyScore;                           //积分
    private Text txt_EnemyScore;
    private Text txt_TimeLeft;                          //剩余时间

    /// <summary>
    /// Milliseconds on the same clock as NetBattleMgr.LocalTimeMs, which Update compares it with.
    /// </summary>
    private uint dungeonFinMs;                          //战斗结束时间

    private BattleTeamControl battleTeamControllerSelf; //我方出战英雄
    private BattleTeamControl battleTeamControllerEnemy;//对方出战英雄

    private HeroSkillControl heroSkillController;       //英雄技能

    private DuelistBattleBiz duelistBattleBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        //Top
        Txt_MyName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_TeamInfo1/Go_PlayerInfo/Text_PlayerName");
        txt_EnemyName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_TeamInfo2/Go_PlayerInfo/Text_PlayerName");
        txt_MyScore = UGUITool.GetChildControl<Text>(this.gameObject, "Go_TeamInfo1/Go_PlayerInfo/Go_Rank/Txt_txt");
        txt_EnemyScore = UGUITool.GetChildControl<Text>(this.gameObject, "Go_TeamInfo2/Go_PlayerInfo/Go_Rank/Txt_txt");
        txt_TimeLeft = UGUITool.GetChildControl<Text>(this.gameObject, "Go_VS/Txt_Countdown");

        //Center
        battleTeamControllerSelf = UGUITool.GetChildControl<BattleTeamControl>(this.gameObject, "Go_HeroInfo1");
        battleTeamControllerEnemy = UGUITool.GetChildControl<BattleTeamControl>(this.gameObject, "Go_HeroInfo2");

        //Bottom
        heroSkillController = UGUITool.GetChildControl<HeroSkillControl>(this.gameObject, "Go_HeroSkill");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        duelistBattleBiz = windowBiz as DuelistBattleBiz;
        // Either side's info may be null; that side's name and score text then keep their laid-out
        // values.
        if (duelistBattleBiz.MyInfo!=null)
        {
            subscribe.Add(
                duelistBattleBiz.MyInfo.Score.Subscribe(val => { txt_MyScore.text = val.ToString(); })
                );
            Txt_MyName.text = duelistBattleBiz.MyInfo.Name;
        }

        if (duelistBattleBiz.EnemyInfo !=null)
        {
            subscribe.Add(
                duelistBattleBiz.EnemyInfo.Score.Subscribe(val => { txt_EnemyScore.text = val.ToString(); })
                );

            txt_EnemyName.text = duelistBattleBiz.EnemyInfo.Name;
        }
        dungeonFinMs = duelistBattleBiz.DungeonFinMs;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        heroSkillController.Init();
        battleTeamControllerSelf.Init();
        battleTeamControllerEnemy.Init();
    }

    protected override void Update()
    {
        uint nowMs = Singleton<NetBattleMgr>.Instance.LocalTimeMs;
        // The comparison keeps the unsigned subtraction below from wrapping once the end time has
        // passed; from then on the text is fixed at 00 : 00.
        if (dungeonFinMs >= nowMs)
        {
            uint aTime = dungeonFinMs - nowMs;
            uint minuta = aTime / 1000 / 60;
            uint second = aTime / 1000 % 60;
            // Pads each part below 10 with a leading zero. For example, 125000 ms left gives 2
            // minutes and 5 seconds, shown as 02 : 05. Minutes of 100 or more show all their
            // digits.
            if (minuta < 10 && second < 10)
            {
                txt_TimeLeft.text = string.Format("0{0} : 0{1}", minuta, second);
            }
            else if (minuta < 10 && second >= 10)
            {
                txt_TimeLeft.text = string.Format("0{0} : {1}", minuta, second);
            }
            else if (minuta >= 10 && second < 10)
            {
                txt_TimeLeft.text = string.Format("{0} : 0{1}", minuta, second);
            }
            else
            {
                txt_TimeLeft.text = string.Format("{0} : {1}", minuta, second);
            }
        }
        else
        {
            txt_TimeLeft.text = "00 : 00";
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        // The panels are disposed before base.OnPreClose, mirroring OnPreOpen, which initializes
        // them after its base call.
        heroSkillController.Dispose();
        battleTeamControllerSelf.Dispose();
        battleTeamControllerEnemy.Dispose();
        
        base.OnPreClose();
    }
}
