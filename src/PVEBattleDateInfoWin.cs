/*
 * Shows the damage summary for the attacker team of a level-challenge battle in up to three hero
 * slots. OnPreOpen picks the team from BattleTeamMgr, hides all slots and calls InitInfo, which
 * copies every player's battle data from the current dungeon stage into actorInfoList.
 * DateInfoShow then sums damage over the team's heroes and fills one slot per team hero through
 * DrawHeroIcon. The close button and the escape key both close the window by its full type name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PVEBattleDateInfoWin : UIBaseWindow,IEscapeClickHandler
{
    Button Btn_close;

    GameObject Go_PlayerHero;
    GameObject Go_PlayerHero1;
    GameObject Go_PlayerHero2;
    GameObject Go_PlayerHero3;

    HeroPortraitCtrlSimple heroProtrait01;
    HeroPortraitCtrlSimple heroProtrait02;
    HeroPortraitCtrlSimple heroProtrait03;

    Slider Pgb_CurExp1;
    Slider Pgb_CurExp2;
    Slider Pgb_CurExp3;

    private Text Txt_damage1;
    private Text Txt_damage2;
    private Text Txt_damage3;

    /// <summary>
    /// Attacker team of the level challenge, read on each open; its HeroList decides which battle
    /// entries are counted and drawn.
    /// </summary>
    private BattleTeamBiz battleTeambiz;

    /// <summary>
    /// Reused on every open: InitInfo clears it before copying the stage's battle data.
    /// </summary>
    List<PlayerBattleData> actorInfoList = new List<PlayerBattleData>();

    /// <summary>
    /// Damage summed over team heroes only; it is the divisor for each slot's slider.
    /// </summary>
    private int totalDamage;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_close = UGUITool.GetChildControl<Button>(this.gameObject, "Go_DateInfo/Btn_close");

        Go_PlayerHero = this.transform.Find("Go_DateInfo/Go_PlayerHero").gameObject;
        Go_PlayerHero1 = this.transform.Find("Go_DateInfo/Go_PlayerHero/Go_PlayerHero1").gameObject;
        Go_PlayerHero2 = this.transform.Find("Go_DateInfo/Go_PlayerHero/Go_PlayerHero2").gameObject;
        Go_PlayerHero3 = this.transform.Find("Go_DateInfo/Go_PlayerHero/Go_PlayerHero3").gameObject;

        heroProtrait01 = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(Go_PlayerHero1, "Go_HeroProtrait");
        heroProtrait02 = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(Go_PlayerHero2, "Go_HeroProtrait");
        heroProtrait03 = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(Go_PlayerHero3, "Go_HeroProtrait");

        Pgb_CurExp1 = UGUITool.GetChildControl<Slider>(Go_PlayerHero1, "Pgb_CurExp");
        Pgb_CurExp2 = UGUITool.GetChildControl<Slider>(Go_PlayerHero2, "Pgb_CurExp");
        Pgb_CurExp3 = UGUITool.GetChildControl<Slider>(Go_PlayerHero3, "Pgb_CurExp");

        Txt_damage1 = UGUITool.GetChildControl<Text>(Go_PlayerHero1, "Txt_damage");
        Txt_damage2 = UGUITool.GetChildControl<Text>(Go_PlayerHero2, "Txt_damage");
        Txt_damage3 = UGUITool.GetChildControl<Text>(Go_PlayerHero3, "Txt_damage");
    }
    
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        battleTeambiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
        // Slots are hidden first, so only those that DrawHeroIcon fills on this open are shown.
        Go_PlayerHero1.SetActive(false);
        Go_PlayerHero2.SetActive(false);
        Go_PlayerHero3.SetActive(false);
        InitInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_close.onClick.AddListener(OnBtn_close);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_close.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Closes the window and returns true only while it is fully opened; in any other state it does
    /// nothing and returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if(this.windowState == WindowState.Opened)
        {
            OnBtn_close();
            return true;
        }
        return false;
    }

    void OnBtn_close()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName, true);
    }

    void InitInfo()
    {
        actorInfoList.Clear();
        actorInfoList.AddRange(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllPlayerBattleData());
        DateInfoShow(actorInfoList);
    }

    void DateInfoShow(List<PlayerBattleData> _actorInfoList)
    {
        // Entries whose actor is not in the team's hero list add nothing, so each hero's share is
        // measured against the team, not against all players.
        totalDamage = 0;
        for (int i = 0; i < _actorInfoList.Count;i++)
        {
            if(battleTeambiz.HeroList.Contains(_actorInfoList[i].ActorId))
            {
                totalDamage += _actorInfoList[i].Damage;
            }
        }
        int slot = 0;
        for (int i = 0; i < _actorInfoList.Count; i++)
        {
            if (battleTeambiz.HeroList.Contains(_actorInfoList[i].ActorId))
            {
                // The slot is chosen by a count of team heroes, not by the index in the full list.
                // A team hero past the third slot is not drawn.
                DrawHeroIcon(_actorInfoList[i], slot++);
            }
        }
    }


    /// <summary>
    /// Each slot shows the hero's raw damage, its share of totalDamage as the slider value, and a
    /// portrait at the hero's rank level. Team damages of 300, 100 and 100 give a totalDamage of
    /// 500 and slider values 0.6, 0.2 and 0.2. A zero total or zero damage sets 0 directly, which
    /// avoids a 0/0 result. An _index above 2 draws nothing.
    /// </summary>
    void DrawHeroIcon(PlayerBattleData _data, int _index)
    {
        // The hero's list entry supplies the rankLevel used for the portrait.
        HeroModule.BoHeroInList boHero = HeroModule.BizHero.GetBoHeroInList(_data.ActorId, false);
        if (_index == 0)
        {
            Go_PlayerHero1.SetActive(true);
            Txt_damage1.text = _data.Damage.ToString();
            if (_data.Damage == 0 || totalDamage == 0)
            {
                Pgb_CurExp1.value = 0;
            }
            else
            {
                Pgb_CurExp1.value = (float)_data.Damage/(float)totalDamage;
            }
            heroProtrait01.SetContent(_data.ActorId, boHero.rankLevel.Value);
        }
        else if (_index == 1)
        {
            Go_PlayerHero2.SetActive(true);
            Txt_damage2.text = _data.Damage.ToString();
            if (_data.Damage == 0 || totalDamage == 0)
            {
                Pgb_CurExp2.value = 0;
            }
            else
            {
                Pgb_CurExp2.value = (float)_data.Damage / (float)totalDamage;
            }
            heroProtrait02.SetContent(_data.ActorId, boHero.rankLevel.Value);
        }
        else if (_index == 2)
        {
            Go_PlayerHero3.SetActive(true);
            Txt_damage3.text = _data.Damage.ToString();
            if (_data.Damage == 0 || totalDamage == 0)
            {
                Pgb_CurExp3.value = 0;
            }
            else
            {
                Pgb_CurExp3.value = (float)_data.Damage / (float)totalDamage;
            }
            heroProtrait03.SetContent(_data.ActorId, boHero.rankLevel.Value);
        }
    }


}
