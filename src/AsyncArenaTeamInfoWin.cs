/*
 * OnInitGUI caches the text fields and, for each of the three hero slots, the slot object and its
 * HeroPortraitCtrl in index order. AddSubscribe subscribes to the biz's mOpponentInfo, so each new
 * value redraws the window through ShowOpponent; the subscription is stored in subscribe. The
 * close button listener is bound after opening and removed before closing, and Escape closes the
 * window only while it is Opened.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An arena opponent's defence team, opened from the opponent's portrait: the opponent's name,
/// team level, rank, grade and combat power, and up to three heroes with their rank, level and
/// stars. Slots without a hero are hidden.
/// </summary>
public class AsyncArenaTeamInfoWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Slot count. The hierarchy must hold Go_Hero0 to Go_Hero2, each with a HeroHeadPortraitCtrl
    /// child, or Find returns null and the following line throws.
    /// </summary>
    private const int HeroCount = 3;

    private Text Txt_Name;
    private Text Txt_TeamLevel;
    private Text Txt_RankNum;
    private Text Txt_PowerNum;
    private Image Img_RankGrade;
    private Button Btn_Close;
    private readonly List<GameObject> heroSlots = new List<GameObject>();
    private readonly List<HeroPortraitCtrl> heroPortraits = new List<HeroPortraitCtrl>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject teamInfo = transform.Find("Go_TeamInfo").gameObject;
        Txt_Name = UGUITool.GetChildControl<Text>(teamInfo, "Go_Player/Txt_Name");
        Txt_TeamLevel = UGUITool.GetChildControl<Text>(teamInfo, "Go_Player/Go_TeamLevel/Txt_TeamLevel");
        Txt_RankNum = UGUITool.GetChildControl<Text>(teamInfo, "Go_Player/Go_Rank/Txt_RankNum");
        Txt_PowerNum = UGUITool.GetChildControl<Text>(teamInfo, "Go_Player/Go_Power/Txt_PowerNum");
        Img_RankGrade = UGUITool.GetChildControl<Image>(teamInfo, "Go_Player/Img_RankGrade");
        Btn_Close = UGUITool.GetChildControl<Button>(teamInfo, "Btn_Close");
        // The lists are cleared first so a repeated OnInitGUI does not append a second set of
        // slots.
        heroSlots.Clear();
        heroPortraits.Clear();
        for (int i = 0; i < HeroCount; i++)
        {
            Transform slot = teamInfo.transform.Find(string.Format("Go_HeroList/Go_Hero{0}", i));
            heroSlots.Add(slot.gameObject);
            heroPortraits.Add(slot.Find("HeroHeadPortraitCtrl").GetComponent<HeroPortraitCtrl>());
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Close.onClick.AddListener(OnCloseClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Close.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // as gives null for another biz type, which then fails on the Subscribe line.
        AsyncArenaTeamInfoBiz biz = windowBiz as AsyncArenaTeamInfoBiz;
        subscribe.Add(biz.mOpponentInfo.Subscribe(ShowOpponent));
    }

    private void ShowOpponent(OpponentInfo _info)
    {
        Txt_Name.text = _info.name;
        Txt_TeamLevel.text = _info.teamLevel.ToString();
        Txt_RankNum.text = _info.rank.ToString();
        Txt_PowerNum.text = _info.combatPower.ToString();
        // The grade sprite name is built from Periodnumber; e.g. 3 gives Icon_Grade_3.
        RefIcon.SetSprite(Img_RankGrade, "Icon_Grade_" + _info.Periodnumber);
        // A null hero list hides every slot, and heroes beyond the third are ignored; e.g. two
        // heroes show slots 0 and 1 and hide slot 2.
        List<TeamViewHeroData> heroes = _info.heroList ?? new List<TeamViewHeroData>();
        for (int i = 0; i < HeroCount; i++)
        {
            bool has = i < heroes.Count;
            heroSlots[i].SetActive(has);
            if (has)
            {
                heroPortraits[i].SetContent(heroes[i].heroId, heroes[i].rankLevel, heroes[i].level, heroes[i].starNum);
            }
        }
    }

    private void OnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaTeamInfoWin", true);
    }

    /// <summary>
    /// Returns true only if the window was open and is now being closed; otherwise the escape is
    /// left unhandled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            OnCloseClick();
            return true;
        }
        return false;
    }
}
