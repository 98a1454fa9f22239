/*
 * Shows how much damage each hero dealt on both sides of a finished battle, using up to three hero
 * slots per side. OnInitGUI finds the slots and hides them, OnAfterOpen wires the close button and
 * fills the slots through InitInfo, and OnPreClose hides them again. InitInfo takes one of two
 * sources: for Duelist dungeons the window's DuelistBattleResBiz supplies names and damage lists,
 * otherwise the arena and battle-result interfaces from PersistentMgr do. Each filled slot gets an
 * ExportInfo call with the hero's damage, hero id and a reference total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleDateInfoWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Number of hero slots per side; the slot objects are named Go_PlayerHero1 to Go_PlayerHero3
    /// under each side's parent.
    /// </summary>
    private const int herocount = 3;
    private Button btnclose;
    private GameObject goPlayerHero;

    private GameObject goOpponentHero;

    private Text txtPlayerName;

    private Text txtEnemyName;

    private IAyncArenaTeam iAyncArenaTeam;

    private IAsyncBattleResultData iAsyncBattleResultData;
    private List<GameObject> mPlayerHeroList = new List<GameObject>(3);
    private List<GameObject> enemyPlayerHeroList = new List<GameObject>(3);
    private List<PlayerBattleData> actorInfoList = new List<PlayerBattleData>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnclose = UGUITool.GetChildControl<Button>(base.gameObject, "Go_DateInfo/Btn_close");
        goPlayerHero = base.transform.Find("Go_DateInfo/Go_PlayerHero").gameObject;
        goOpponentHero = base.transform.Find("Go_DateInfo/Go_OpponentHero").gameObject;

        // Both sides use the same child names, told apart only by their parent object.
        for (int i = 0; i < herocount; i++)
        {
            var goplayerhero = goPlayerHero.transform.Find(string.Format("Go_PlayerHero{0}", i + 1)).gameObject;
            goplayerhero.SetActive(false);
            mPlayerHeroList.Add(goplayerhero);

            var goopponethero = goOpponentHero.transform.Find(string.Format("Go_PlayerHero{0}", i + 1)).gameObject;
            goopponethero.SetActive(false);
            enemyPlayerHeroList.Add(goopponethero);
        }

        txtPlayerName = UGUITool.GetChildControl<Text>(base.gameObject, "Go_DateInfo/Txt_PlayerName");
        txtEnemyName = UGUITool.GetChildControl<Text>(base.gameObject, "Go_DateInfo/Txt_EnemyName");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnclose.onClick.AddListener(OnBtn_close);
        InitInfo();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Hides every slot so the next open shows only the ones InitInfo fills again.
        for (int i = 0; i < herocount; i++)
        {
            mPlayerHeroList[i].SetActive(false);
            enemyPlayerHeroList[i].SetActive(false);
        }
        btnclose.onClick.RemoveAllListeners();
    }

    public bool OnEscapeClick()
    {
        if (this.windowState == UIBaseWindow.WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BattleDateInfoWin", true);
            return true;
        }
        return false;
    }

    private void OnBtn_close()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName, true);
    }

    private void InitInfo()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Duelist)
        {
            DuelistBattleResBiz Biz = windowBiz as DuelistBattleResBiz;

            txtPlayerName.text = Biz.MyName;
            txtEnemyName.text = Biz.EnemyName;
            var total = 0;
            var etotal = 0;
            int i;
            // Each side's total is the sum of every entry's _hurt cast to int, so each slot's
            // damage is set against its own side's total rather than a shared one.
            for (i = 0; i < Biz.MyHerosDemageData.Count; i++)
            {
                total += (int)Biz.MyHerosDemageData[i]._hurt;
            }
            for (i = 0; i < Biz.EnemyHerosDemageData.Count; i++)
            {
                etotal += (int)Biz.EnemyHerosDemageData[i]._hurt;
            }
            // Shows at most as many heroes as there are slots: with five damage entries only the
            // first three slots are filled, yet the total above still counts all five.
            var count = Biz.MyHerosDemageData.Count < mPlayerHeroList.Count ? Biz.MyHerosDemageData.Count : mPlayerHeroList.Count;
            for (int j = 0; j < count; j++)
            {
                mPlayerHeroList[j].SetActive(true);
                mPlayerHeroList[j].GetComponent<ExportInfo>().InitInfo((int)Biz.MyHerosDemageData[j]._hurt,
                    Biz.MyHerosDemageData[j]._hero_id, total);
            }
            count = Biz.EnemyHerosDemageData.Count < enemyPlayerHeroList.Count ? Biz.EnemyHerosDemageData.Count : enemyPlayerHeroList.Count;
            for (int j = 0; j < count; j++)
            {
                enemyPlayerHeroList[j].SetActive(true);
                enemyPlayerHeroList[j].GetComponent<ExportInfo>().InitInfo((int)Biz.EnemyHerosDemageData[j]._hurt,
                    Biz.EnemyHerosDemageData[j]._hero_id, etotal);
            }
        }
        else
        {
            iAsyncBattleResultData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
            iAyncArenaTeam = Singleton<PersistentMgr>.Instance.GetInterface<IAyncArenaTeam>();

            var localinfo = iAyncArenaTeam.GetPvpActorInfo(EFighterType.Attacker);
            var opponetinfo = iAyncArenaTeam.GetPvpActorInfo(EFighterType.Defencer);
            // Here a single value from GetTeamAllInfo serves as the reference for both teams,
            // unlike the per-side totals of the Duelist branch.
            var Maxhurt = iAsyncBattleResultData.GetTeamAllInfo(localinfo, opponetinfo);
            txtPlayerName.text = Singleton<CharacterMgr>.Instance.TeamName.Value;
            DateInfoShow(EFighterType.Attacker, mPlayerHeroList, localinfo, Maxhurt);
            DateInfoShow(EFighterType.Defencer, enemyPlayerHeroList, opponetinfo, Maxhurt);
            IAsyncBattleHeroData ichallengedate = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
            txtEnemyName.text = ichallengedate.GetChallengerTeaminfo().OpponentName;
        }


    }
    /// <summary>
    /// Fills one slot per team member in order, reading each member's damage from the battle result
    /// by InstId and its hero id from the member's ref data. It expects iAsyncBattleResultData to
    /// be set already, as InitInfo does first, and no more members than slots, since it indexes the
    /// slot list directly.
    /// </summary>
    private void DateInfoShow(EFighterType _teamtype, List<GameObject> _playerHeroList, List<AsyPlayInfo> _team, int _MaxHurt)
    {
        for (var i = 0; i < _team.Count; i++)
        {
            _playerHeroList[i].SetActive(true);
            var info = iAsyncBattleResultData.GetExport(_team[i].InstId);
            _playerHeroList[i].GetComponent<ExportInfo>().InitInfo(info.Damage, _team[i].actorinfo.Refdata.Id, _MaxHurt);
        }
    }
    /// <summary>
    /// Fills one slot straight from a PlayerBattleData record, using its damage, actor id and the
    /// given total.
    /// </summary>
    private void SyncPvPDrawHeroInfo(GameObject _go, PlayerBattleData _data, int _totalDamage)
    {
        _go.SetActive(true);
        _go.GetComponent<ExportInfo>().InitInfo(_data.Damage, _data.ActorId, _totalDamage);
    }
}
