/*
 * Runs the general leaderboard window, where six toggles pick which ranking to show. During
 * subscription it reads the biz, fills the list and wires the toggles. It then turns on the toggle
 * for the biz's stored rank type while IsFirstOpen mutes toggle handling. After opening, a toggle
 * change sets the biz rank type and starts the matching query. Each QuerySucceed redraws the list
 * and header until the handler is removed before close.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GeneralRankWin : UIBaseWindow, IEscapeClickHandler
{
    public static string WinName = "GeneralRankWin";
    Toggle powerrank;
    Toggle customspass;
    Toggle asypvprank;
    Toggle climbingtower;
    Toggle peakednessrank;
    Toggle bossrank;

    Text Txt_GeneralHeaderText;

    GameObject Go_GeneralHeader;
    GameObject Go_Title;
    GameObject Go_Score;

    Text Txt_MyRankNum;
    Text Txt_CurOwnName;
    Text Txt_CurOwnNum;

    /// <summary>
    /// Name of the toggle last handled, used to skip repeated events from the same toggle.
    /// </summary>
    string __prev_toggle_name;
    /// <summary>
    /// True from AddSubscribe until OnAfterOpen; toggle events in between are ignored, so turning
    /// on the initial toggle starts no query.
    /// </summary>
    bool IsFirstOpen = true;

    GeneralRanklScrollView ranklScrollView;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        powerrank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_ScrollRect/Go_ToggleGroup/Tog_powerrank");
        customspass = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_ScrollRect/Go_ToggleGroup/Tog_customspass");
        asypvprank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_ScrollRect/Go_ToggleGroup/Tog_asypvprank");
        climbingtower = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_ScrollRect/Go_ToggleGroup/Tog_climbingtower");
        peakednessrank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_ScrollRect/Go_ToggleGroup/Tog_peakednessrank");
        bossrank = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Toggle_Rank/Go_ScrollRect/Go_ToggleGroup/Tog_bossinvaderank");

        Go_GeneralHeader = this.transform.Find("Go_Header/Go_GeneralHeader").gameObject;
        Go_Title = this.transform.Find("Go_Header/Go_Title").gameObject;
        Go_Score = this.transform.Find("Go_Header/Go_Score").gameObject;

        Txt_GeneralHeaderText = UGUITool.GetChildControl<Text>(Go_GeneralHeader, "Txt_GeneralHeaderText");
        Txt_MyRankNum = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum");
        Txt_CurOwnName = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaInfo/Go_Layout/Go_Score/Txt_CurOwnName");
        Txt_CurOwnNum = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaInfo/Go_Layout/Go_Score/Txt_CurOwnNum");

        ranklScrollView = this.transform.Find("Go_RankList").GetComponent<GeneralRanklScrollView>();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // QuerySucceed is joined here and left in OnPreClose, so list refreshes arrive between
        // open and close.
        biz.QuerySucceed += RefreshList;
        IsFirstOpen = false;
    }

    GeneralRankBiz biz;
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        IsFirstOpen = true;

        biz = windowBiz as GeneralRankBiz;

        // The list is first drawn from whatever data the biz already holds, before any toggle
        // query runs.
        ranklScrollView.InitInfo(biz);
        RefreshList();

        InitInfo();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        biz.QuerySucceed -= RefreshList;
    }

    void InitInfo()
    {
        // All six toggles share one handler, which tells them apart by name.
        subscribe.Add(powerrank.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
        subscribe.Add(customspass.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
        subscribe.Add(asypvprank.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
        subscribe.Add(climbingtower.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
        subscribe.Add(peakednessrank.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
        subscribe.Add(bossrank.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));

        //选择最后一次打开的标题
        switch (this.biz.ranktype)
        {
            // Setting __prev_toggle_name together with isOn means a later event from this toggle
            // counts as a repeat; an unmatched rank type turns on no toggle.
            case GeneralRankType.PowerRank:
                __prev_toggle_name = powerrank.name;
                powerrank.isOn = true;
                break;
            case GeneralRankType.Peakednessrank:
                __prev_toggle_name = peakednessrank.name;
                peakednessrank.isOn = true;
                break;
            case GeneralRankType.Customspass:
                customspass.isOn = true;
                __prev_toggle_name = customspass.name;
                break;
            case GeneralRankType.Climbingtower:
                climbingtower.isOn = true;
                __prev_toggle_name = climbingtower.name;
                break;
            case GeneralRankType.Asypvprank:
                __prev_toggle_name = asypvprank.name;
                asypvprank.isOn = true;
                break;
            case GeneralRankType.BossRank:
                __prev_toggle_name = bossrank.name;
                bossrank.isOn = true;
                break;
            default:
                break;
        }
    }


    void OnToggleValueChanged(Toggle _toggle)
    {
        // Either check stops the query: one during setup, the other when the event comes from the
        // toggle already selected.
        if (IsFirstOpen) return;
        if (__prev_toggle_name != null && __prev_toggle_name.Equals(_toggle.name)) return;
        // Raycasts on the tapped toggle are blocked for 0.5f before the query is sent.
        UGUITool.IgnoreRaycast(_toggle.gameObject, 0.5f);

        __prev_toggle_name = _toggle.name;

        // The chosen type is stored on the biz before the query, so RefreshHeaderText reads it
        // when QuerySucceed fires.
        if (__prev_toggle_name.Equals(powerrank.name))
        {
            biz.ranktype = GeneralRankType.PowerRank;
            biz.GetPowerrank();
        }
        else if (__prev_toggle_name.Equals(customspass.name))
        {
            biz.ranktype = GeneralRankType.Customspass;
            biz.GetCustomPass();
        }
        else if (__prev_toggle_name.Equals(asypvprank.name))
        {
            biz.ranktype = GeneralRankType.Asypvprank;
            biz.GetAsypvprank();
        }
        else if (__prev_toggle_name.Equals(climbingtower.name))
        {
            biz.ranktype = GeneralRankType.Climbingtower;
            biz.GetClimbingtower();
        }
        else if (__prev_toggle_name.Equals(peakednessrank.name))
        {
            biz.ranktype = GeneralRankType.Peakednessrank;
            biz.GetPeakednessrank();
        }
        else if (__prev_toggle_name.Equals(bossrank.name))
        {
            biz.ranktype = GeneralRankType.BossRank;
            biz.GetBossrank();
        }
    }


    /// <summary>
    /// Called once during subscription and then on each successful query.
    /// </summary>
    void RefreshList()
    {
        ranklScrollView.RefreshList();
        RefreshHeaderText(biz.ranktype);
    }

    void RefreshHeaderText(GeneralRankType _type)
    {
        // The peak ranking swaps the general header for the title and score columns, and every
        // other type uses the general header.
        Go_GeneralHeader.SetActive(_type != GeneralRankType.Peakednessrank);
        Go_Title.SetActive(_type == GeneralRankType.Peakednessrank);
        Go_Score.SetActive(_type == GeneralRankType.Peakednessrank);

        int rank;
        string description = string.Empty;
        rank = biz.myRank;
        switch (_type)
        {
            case GeneralRankType.PowerRank: description = GameMessage.GetLang("LeaderboardReason_1"); break;
            case GeneralRankType.Customspass: description = GameMessage.GetLang("LeaderboardReason_2"); break;
            case GeneralRankType.Peakednessrank: description = GameMessage.GetLang("LeaderboardReason_5"); break;
            case GeneralRankType.Asypvprank: description = GameMessage.GetLang("LeaderboardReason_3"); break;
            case GeneralRankType.Climbingtower: description = GameMessage.GetLang("LeaderboardReason_4"); break;
            case GeneralRankType.BossRank: description = GameMessage.GetLang("HighestDamage");break;
            default:break;
        }

        Txt_GeneralHeaderText.text = description;
        Txt_CurOwnName.text = description;
        // A rank of 0 shows the localized out-of-leaderboard text instead of a number.
        Txt_MyRankNum.text = rank != 0 ? rank.ToString() : GameMessage.GetLang("OutLeaderboard");
        // The async PvP ranking shows a grade name looked up by key, so grade 3 reads Grading_3;
        // every other type shows myScore.
        Txt_CurOwnNum.text = _type != GeneralRankType.Asypvprank ? biz.myScore.ToString() : 
            GameMessage.GetLang(string.Format("Grading_{0}", biz.GetGrade()));
    }

    public bool OnEscapeClick()
    {
        // Escape closes the window only while it is fully opened and reports the key as handled;
        // otherwise it returns false.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }
        return false;
    }
}
