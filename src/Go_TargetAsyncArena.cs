/*
 * Shows one asynchronous-arena opponent card and starts a challenge against it. InitInfo binds an
 * OpponentInfo and the AsyncArenaPvpBiz, then switches the layout on whether the opponent's
 * Periodnumber equals the player's mMyStage. A card on the same stage shows name, rank, portrait
 * and team level. Any other stage shows a localized grading label, a question mark and the rank-up
 * tip instead. The fight button runs a chain of checks, stores the challenger target in persistent
 * data, and swaps the arena windows for the team editor.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TargetAsyncArenaInfo
{
    public string TeamLevel;                 // 队伍等级
    public string TeamName;                  // 队伍名称
    public int RankNum;                      // 排名
}

public class Go_TargetAsyncArena : MonoBehaviour
{
    #region Controller
    private Text Txt_Num;                // 消耗活力
    private Text Txt_RankNum;            // 排名
    private Text Txt_TeamLevel;          // 队伍等级
    private Text Txt_Name;               // 玩家名称
    private Text Txt_RankUpTip;          // 非本赛段提示
    private Image Img_TeamIcon;          // 队长头像
    private Image Img_RankGrade;         // 赛段等级
    private Image Img_TeamLevelFrame;    // 队伍等级框
    private Image Img_Quest;             // 问号
    private Image Img_Bg;                // 背景
    private Button Btn_Fight;            // 战斗
    private Text Text_Fight;             // 战斗文字
    private Button Btn_TeamFrame;        // 队长头像按钮
    private GameObject Go_Rank;          // 排名节点
    /// <summary>
    /// Btn_Fight is fetched first because Txt_Num is searched beneath its GameObject.
    /// </summary>
    void Awake()
    {
        Btn_Fight = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Fight");
        Txt_Num = UGUITool.GetChildControl<Text>(Btn_Fight.gameObject, "Go_VigorCost/Txt_Num");
        Text_Fight = UGUITool.GetChildControl<Text>(this.gameObject, "Btn_Fight/Text_Fight");

        Img_Bg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Bg");
        Txt_Name = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Name");
        Txt_RankNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Rank/Txt_RankNum");
        Txt_TeamLevel = UGUITool.GetChildControl<Text>(this.gameObject, "Go_TeamIcon/Img_TeamLevelFrame/Txt_TeamLevel");

        Img_TeamIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        Img_RankGrade = UGUITool.GetChildControl<Image>(this.gameObject, "Img_RankGrade");
        Img_TeamLevelFrame = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIcon/Img_TeamLevelFrame");
        Img_Quest = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIcon/Img_Quest");
        Btn_TeamFrame = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIcon/Img_TeamFrame");
        Btn_Fight.onClick.AddListener(OnBtnFight);
        Btn_TeamFrame.onClick.AddListener(OnIconClick);

        Txt_RankUpTip = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_RankUpTip");
        Go_Rank = transform.Find("Go_Rank").gameObject;
    }

    void OnDestroy()
    {
        Btn_Fight.onClick.RemoveAllListeners();
        Btn_TeamFrame.onClick.RemoveAllListeners();
    }
    #endregion

    AsyncArenaPvpBiz Biz;
    OpponentInfo mBindOpponent;
    /// <summary>
    /// Must run before any click, because both click handlers read Biz and mBindOpponent.
    /// </summary>
    public void InitInfo(OpponentInfo _info, AsyncArenaPvpBiz _Biz)
    {
        mBindOpponent = _info;
        Biz = _Biz;
        // For example, with mMyStage 3, an opponent in period 3 shows its name, rank and portrait.
        // An opponent in period 4 shows the "Grading_4" text, the question mark and the
        // "PvpDegree" button label.
        Txt_Name.text = _Biz.mMyStage == _info.Periodnumber ? _info.name : GameMessage.GetLang("Grading_" + _info.Periodnumber);
        Go_Rank.SetActive(_Biz.mMyStage == _info.Periodnumber);
        Txt_RankUpTip.gameObject.SetActive(!(_Biz.mMyStage == _info.Periodnumber));
        Img_Quest.gameObject.SetActive(!(_Biz.mMyStage == _info.Periodnumber));
        Img_Bg.gameObject.SetActive(_Biz.mMyStage == _info.Periodnumber);
        Text_Fight.text = _Biz.mMyStage != _info.Periodnumber
                      ? GameMessage.GetLang("PvpDegree")
                      : GameMessage.GetLang("PvpChallenge");
        // The displayed cost reads the float value of SyncArenaChallengeCost, while OnBtnFight
        // checks vigour against the int value of the same key, each defaulting to 0.
        Txt_Num.text = RefGeneral.GetFloatValue("SyncArenaChallengeCost", 0).ToString();
        Txt_RankNum.text = _info.rank.ToString();
        Img_TeamLevelFrame.gameObject.SetActive(_Biz.mMyStage == _info.Periodnumber);
        // The actor data is fetched for every card but used only for a same-stage portrait.
        RefActor refactor = RefActor.GetRefData(_info.captainId);
        Img_TeamIcon.gameObject.SetActive(_Biz.mMyStage == _info.Periodnumber);
        if (_Biz.mMyStage == _info.Periodnumber)
        {
            RefIcon.SetSprite(Img_TeamIcon, refactor.HeadIcon);
            Txt_TeamLevel.text = _info.teamLevel.ToString();
        }
       
        // The grade icon is set regardless of stage; the sprite name is "Icon_Grade_" followed by
        // the period number.
        RefIcon.SetSprite(Img_RankGrade, "Icon_Grade_" + _info.Periodnumber);
    }

    /// <summary>
    /// The checks run in order: full backpack, refresh cooldown, empty defending team, remaining
    /// challenge count, then vigour. The first failure shows its tip and stops, so later conditions
    /// go unchecked.
    /// </summary>
    void OnBtnFight()
    {
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }

        IAsyncArenaData ServerData_ = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        // A positive value from GetRefreshtime for the current local time blocks the challenge.
        if (ServerData_.GetRefreshtime(System.DateTime.Now) > 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PvpCdTips"));
            return;
        }

        if (Biz.DefenderbattleTeamBiz.HeroList.Count <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ChallengeTeamTips"));
            return;
        }

        if (Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ChallengeTimesTips_1"));
            return;
        }

        int CostVigour = RefGeneral.GetIntValue("SyncArenaChallengeCost", 0);

        // With too little vigour, the resource purchase window opens and no challenge starts.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) < CostVigour)
        {
            //活力不足弹出购买活力窗口
            IShopData mShopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();

            ItemPurchaseBiz mBiz = new ItemPurchaseBiz(mShopData, (int)ItemType.Vigour);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", mBiz);
            return;
        }

        IAsyncBattleHeroData iTeam = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
        // The target's rank, team view and period are stored before the windows change, and the
        // team editor is opened in attacker mode for an async battle.
        iTeam.SetChallengerRank(mBindOpponent.rank, mBindOpponent.TeamViewID, mBindOpponent.Periodnumber);
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaWin");
        TeamEditBiz mTeamEditBiz = new TeamEditBiz(true, EDungeonType.AsyncBattle, EDungeonTeamType.Attacker, TeamEditType.AsyncArena, 0);
        Singleton<UIWindowController>.Instance.CloseWindow("ArenaBgWin");
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaWin");
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", mTeamEditBiz);
    }

    void OnIconClick()
    {
        AsyncArenaTeamInfoBiz Biz_ = new AsyncArenaTeamInfoBiz(mBindOpponent);
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaTeamInfoWin", Biz_);
    }
}
