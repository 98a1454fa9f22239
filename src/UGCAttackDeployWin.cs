/*
 * Drives the attack-deployment window, where a player picks cards and skills for three camps and
 * then either edits them or starts a rob against an opponent. The window builds three nested
 * panels in OnInitGUI, hands them the shared UGCBattlePrepareBiz in AddSubscribe, attaches button
 * and toggle listeners in OnAfterOpen and detaches them in OnPreClose. All panels read and write
 * the same biz, and the candidate panel redraws through biz events whenever a card or skill is
 * set, switched or recycled. The window flips between a minimap face and a card-editing face by
 * swapping which root takes raycasts, playing an Animator state and setting biz.InEditMode.
 */
using System.Collections.Generic;
using UniRx;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ugc pvb attack deploy win.
/// </summary>
public class UGCAttackDeployWin : UIBaseWindow, IEscapeClickHandler
{
    #region member

    // 阵营选择性按钮
    private Toggle togHQ;
    /// <summary>
    /// Camp toggles map to camp indices: togHQ is 0, togCampA is 1 and togCampB is 2, and the same
    /// index drives the card lookup and the minimap area hint.
    /// </summary>
    private Toggle togCampA;
    private Toggle togCampB;

    // 关闭按钮
    private Button btnClose;

    // 杯数量
    private Text txtCupNum;

    // 卡牌候选区域的根节点
    private Transform transformCardCandidate;
    // 地图区域根节点
    private Transform transformMapInfo;
    // 翻转
    private Animator overTurnAnimator;

    // 卡牌容器面板
    private CardContainerPanel cardContainerPanel;

    // 卡牌候选面板
    private CardCandidatePanel cardCandidatePanel;

    // 地图信息面板
    private MapInfoPanel mapInfoPanel;

    /// <summary>
    /// Shared with every panel through their Init calls; stays null until AddSubscribe casts
    /// windowBiz, so nothing that reads it may run before that.
    /// </summary>
    private UGCBattlePrepareBiz biz;

    #endregion

    #region override

    /// <summary>
    /// Only looks up child controls and builds the three panels; no data is read here because biz
    /// is not yet assigned, and the panels' Init calls come later in AddSubscribe.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        this.togHQ = UGUITool.GetChildControl<Toggle>(this.gameObject, "Go_UGCAttack/Go_ToggleGroup/Tog_Base");
        this.togCampA = UGUITool.GetChildControl<Toggle>(this.gameObject, "Go_UGCAttack/Go_ToggleGroup/Tog_Knight");
        this.togCampB = UGUITool.GetChildControl<Toggle>(this.gameObject, "Go_UGCAttack/Go_ToggleGroup/Tog_Pionner");
        this.btnClose = UGUITool.GetChildControl<Button>(this.gameObject, "Go_UGCAttack/Btn_Close");
        this.txtCupNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_UGCAttack/Go_Cup/Txt_Num");

        this.transformCardCandidate = this.transform.Find("Go_UGCAttack/Go_CardCandidate");
        this.transformMapInfo = this.transform.Find("Go_UGCAttack/Go_MapPreview");
        this.overTurnAnimator = UGUITool.GetChildControl<Animator>(this.gameObject, "Go_UGCAttack");

        this.cardContainerPanel = new CardContainerPanel();
        this.cardContainerPanel.BingController(this.transform.Find("Go_UGCAttack/Go_CardEdit").gameObject);

        this.cardCandidatePanel = new CardCandidatePanel();
        this.cardCandidatePanel.BindController(this.transform.Find("Go_UGCAttack/Go_CardCandidate").gameObject, this);

        this.mapInfoPanel = new MapInfoPanel();
        this.mapInfoPanel.BindContoller(transform.Find("Go_UGCAttack/Go_MapPreview").gameObject, this);
    }
    // 这个函数在窗口初始化开始的时候调用
    protected override void OnPreOpen()
    {
        // World input on the map environment and close-up camera is turned off while the window is
        // up, and OnAfterClose turns it back on; each manager is touched only if its singleton is
        // valid.
        base.OnPreOpen();
        if (SingletonMonoBehaviour<UGCMapEnviroMgr>.IsValid())
        {
            SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.IsAcceptInput = false;
        }

        if (SingletonMonoBehaviour<UGCCloseUpCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = false;
        }
        
    }

    // 这个函数是在需要调用窗口控制器的OpenWindow的时候调用
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The cast yields null for any other biz type, and the next line would then throw, so this
        // window must be opened with a UGCBattlePrepareBiz.
        this.biz = this.windowBiz as UGCBattlePrepareBiz;
        this.biz.ugcBiz.SetCurMode(UGCCardSettingMode.UGCCardSettingAtk);

        // Panels must receive biz before InitWinInfo, because the draw calls it makes go straight
        // into these panels.
        this.cardContainerPanel.Init(this.biz);
        this.mapInfoPanel.Init(this.biz);
        this.cardCandidatePanel.Init(this.biz);

        this.InitWinInfo();
    }

    // 在窗口开始工作之后调用，这个接口一般用来初始化数据
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added here and removed with RemoveAllListeners in OnPreClose, so a
        // reopened window holds one listener per control rather than piling them up.
        this.togHQ.onValueChanged.AddListener(this.TogHQ_OnValueChange);
        this.togCampA.onValueChanged.AddListener(this.TogCampA_OnValueChange);
        this.togCampB.onValueChanged.AddListener(this.TogCampB_OnValueChange);
        this.btnClose.onClick.AddListener(this.BtnClose_OnClick);

        this.cardCandidatePanel.DoAfterOpen();
        this.mapInfoPanel.DoAfterOpen();
    }

    // 在窗口开始关闭时的准备工作的时候调用，一般在这里去掉数据绑定
    protected override void OnPreClose()
    {
        // Detaching before base.OnPreClose keeps UI events from reaching handlers while the window
        // and its panels are being torn down.
        this.togHQ.onValueChanged.RemoveAllListeners();
        this.togCampA.onValueChanged.RemoveAllListeners();
        this.togCampB.onValueChanged.RemoveAllListeners();
        this.btnClose.onClick.RemoveAllListeners();

        this.cardCandidatePanel.DoPreClose();
        this.mapInfoPanel.DoPreClose();

        base.OnPreClose();
    }
    protected override void OnAfterClose()
    {
        // Mirrors OnPreOpen and restores input to the map environment and close-up camera once the
        // window is gone.
        if (SingletonMonoBehaviour<UGCMapEnviroMgr>.IsValid())
        {
            SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.IsAcceptInput = true;
        }
        if (SingletonMonoBehaviour<UGCCloseUpCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
        }
        base.OnAfterClose ();
    }
    #endregion

    #region 界面响应

    /// <summary>
    /// Only the change to on draws; the call with false is ignored, so moving from one toggle to
    /// another draws once for the newly chosen camp.
    /// </summary>
    private void TogHQ_OnValueChange(bool _value)
    {
        if (true == _value)
        {
            this.DrawCampCardInfo(0);
            this.DrawAreaHint(0);
        }
    }
    private void TogCampA_OnValueChange(bool _value)
    {
        if (true == _value)
        {
            this.DrawCampCardInfo(1);
            this.DrawAreaHint(1);
        }
    }
    private void TogCampB_OnValueChange(bool _value)
    {
        if (true == _value)
        {
            this.DrawCampCardInfo(2);
            this.DrawAreaHint(2);
        }
    }
    /// <summary>
    /// Closes the window by its type name and then asks biz to save the deploy info.
    /// </summary>
    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
        //save card before close
        this.biz.RequestSaveDeployInfo();
    }

    /// <summary>
    /// 用指定的阵营去绘制阵营的卡牌信息
    /// </summary>
    /// <param name="_campIndex"></param>
    private void DrawCampCardInfo(int _campIndex)
    {
        //自己卡牌
        int[] selfCardSet = this.biz.QueryOwnCardSet(_campIndex);

        //自己全局技能
        int[] skillSet = this.biz.QueryGlobalSkillSet();

        //敌人卡牌
        int[] enemyCardSet = this.biz.QueryEnemyCardSet(_campIndex);

        // Own cards, global skills and enemy cards are fetched per camp and passed together, so
        // the panel can number card slots by camp.
        this.cardContainerPanel.DisplayCard(_campIndex, selfCardSet, skillSet, enemyCardSet);
    }
    /// <summary>
    /// 区域提示
    /// </summary>
    /// <param name="_index"></param>
    private void DrawAreaHint(int _index)
    {
        this.mapInfoPanel.DrawAreaHint(_index);
    }

    // 进入卡牌设置模式
    private void EnterCardSetting()
    {
        // Card-editing face: the minimap stops taking raycasts and the candidate area takes them,
        // the reverse of ExitCardSetting.
        this.biz.InEditMode = true;

        UGUITool.IgnoreRaycast(this.transformMapInfo.gameObject);
        UGUITool.AcceptRaycast(this.transformCardCandidate.gameObject);
        this.overTurnAnimator.Play("CardOverTurn1");
    }
    // 退出卡牌设置模式
    private void ExitCardSetting()
    {
        // Leaving edit mode swaps raycasts back to the minimap and then lets biz appoint
        // alternative cards and skills.
        this.biz.InEditMode = false;
        UGUITool.AcceptRaycast(this.transformMapInfo.gameObject);
        UGUITool.IgnoreRaycast(this.transformCardCandidate.gameObject);
        this.overTurnAnimator.Play("CardOverTurn2");
        this.biz.AppointAlternativeCard();
        this.biz.AppointAlternativeSkill();
    }

    
    #endregion

    #region internal function

    /// <summary>
    /// 初始化窗口信息
    /// </summary>
    private void InitWinInfo()
    {
        // 绘制杯数量
        this.DrawCupInfo();

        // 绘制 HQ 阵营的信息
        // Caution : 需要先加载完成敌人基地信息，否则图标显示信息会错位
        this.DrawCampCardInfo(0);
        // The first draw is done directly for camp 0 rather than through the toggle handler.
        this.DrawAreaHint(0);
        this.DrawCardCandidateGroup(0);

        // Marks HQ as the active toggle so the UI matches the camp 0 data drawn just above.
        this.togHQ.isOn = true;
        // A camp toggle is shown when the higher of the player's float island level and the
        // opponent map level reaches that camp's unlock level; with levels 3 and 5 and an unlock
        // level of 4, the toggle is shown.
        this.togCampA.gameObject.SetActive(Mathf.Max(this.biz.FloatIsLandLevel, this.biz.OpponentMapLevel) >= this.biz.QueryCampUnLockLevel(1));
        this.togCampB.gameObject.SetActive(Mathf.Max(this.biz.FloatIsLandLevel, this.biz.OpponentMapLevel) >= this.biz.QueryCampUnLockLevel(2));

        // 绘制玩家信息
        string selfName = Singleton<CharacterMgr>.Instance.TeamName.Value;
        // The player's name and level come from CharacterMgr's reactive values, while the
        // opponent's come from biz.opponentInfo.
        int selfLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        string enemyName = this.biz.opponentInfo.mName;
        int enemyLevel = this.biz.opponentInfo.mTeamLevel;
        this.cardContainerPanel.DisplayPlayerInfo(selfName, selfLevel, enemyName, enemyLevel);

        // 显示地图信息并取消卡牌信息显示
        if (this.biz.ShowMinMap)
        {
            // When the minimap is shown, building icons are placed for the camp attribute, the
            // exit button is shown and the minimap face takes input with edit mode off; otherwise
            // the card face takes input with edit mode on and no icons are built.
            var campAttr = this.biz.CampAttr;    
            this.mapInfoPanel.DisplayUGCBuildingInfo(this.biz.QueryUGCBuildingMapInfo(campAttr));

            this.cardCandidatePanel.ShowExitButton(true);
            UGUITool.AcceptRaycast(this.transformMapInfo.gameObject);
            UGUITool.IgnoreRaycast(this.transformCardCandidate.gameObject);
            this.overTurnAnimator.Play("Default1");

            this.biz.InEditMode = false;
        }
        else
        {
            // 显示卡牌信息并取消地图信息显示
            this.cardCandidatePanel.ShowExitButton(false);
            UGUITool.IgnoreRaycast(this.transformMapInfo.gameObject);
            UGUITool.AcceptRaycast(this.transformCardCandidate.gameObject);
            this.overTurnAnimator.Play("Default2");

            this.biz.InEditMode = true;
        }
    }

    /// <summary>
    /// 绘制杯数量
    /// </summary>
    private void DrawCupInfo()
    {
        // Shows the cup count from biz as plain text.
        this.txtCupNum.text = this.biz.CupNum.ToString();
    }

    private void DrawCardCandidateGroup(int _index)
    {
        // Loads candidate group _index; when the query fails, nothing is appointed and the
        // candidate slots keep their previous content.
        UGCBattlePrepareBiz.CardData[] cardId;
        if (this.biz.TryQueryCardSkillCandidateGroup(_index, out cardId))
        {            
            this.biz.AppointAlternativeCard();
            this.biz.AppointAlternativeSkill();
            this.cardCandidatePanel.DisplayCardCandidate(cardId);
        }
    }
    #endregion

    public bool OnEscapeClick()
    {
        // Escape closes the window only while it is fully opened and reports true; in any other
        // state it reports false so the key is not treated as handled here.
        if (this.windowState == WindowState.Opened)
        {
            this.BtnClose_OnClick();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the player and opponent names and levels plus four own card slots, two skill slots and
    /// four enemy card slots for the chosen camp.
    /// </summary>
    public class CardContainerPanel
    {
        private GameObject parent;
        // 玩家信息
        private Text txtSelfLevel;
        private Text txtSelfName;

        // 敌人信息
        private Text txtEnemyLevel;
        private Text txtEnemyName;

        // 装备容器
        private UGCEditCardContainer[] selfContainerSet;

        // 技能容器
        private UGCEditSkillContainer[] skillContainerSet;
        // 敌人容器
        private UGCEditEnemyCardContainer[] enemyContainerSet;

        private UGCBattlePrepareBiz biz;


        /// <summary>
        /// Binds the text fields and fills the slot arrays from children named by index, such as
        /// Go_CardItem0 to Go_CardItem3.
        /// </summary>
        public void BingController(GameObject _parent)
        {
            this.parent = _parent;

            // 信息面板
            this.txtSelfLevel = UGUITool.GetChildControl<Text>(parent, "Go_PlayerName/Txt_Name/Txt_Level");
            this.txtSelfName = UGUITool.GetChildControl<Text>(parent, "Go_PlayerName/Txt_Name");
            this.txtEnemyLevel = UGUITool.GetChildControl<Text>(parent, "Go_EnemyName/Go_Name/Txt_Level");
            this.txtEnemyName = UGUITool.GetChildControl<Text>(parent, "Go_EnemyName/Go_Name/Txt_Name");


            // 自己阵容
            this.selfContainerSet = new UGCEditCardContainer[4];
            // The array lengths set the slot counts, so DisplayCard expects at most four own
            // cards, two skills and four enemy cards.
            for (int i = 0; i < this.selfContainerSet.Length; i++)
            {
                this.selfContainerSet[i] = UGUITool.GetChildControl<UGCEditCardContainer>(parent, "Go_PlayerCardList/Go_CardItem" + i);
            }

            // 技能
            this.skillContainerSet = new UGCEditSkillContainer[2];
            for (int i = 0; i < this.skillContainerSet.Length; i++)
            {
                this.skillContainerSet[i] = UGUITool.GetChildControl<UGCEditSkillContainer>(parent, "Go_PlayerCardList/Go_SkillItem" + i);
            }

            // 敌人阵容
            this.enemyContainerSet = new UGCEditEnemyCardContainer[4];
            for (int i = 0; i < this.enemyContainerSet.Length; i++)
            {
                this.enemyContainerSet[i] = UGUITool.GetChildControl<UGCEditEnemyCardContainer>(parent, "Go_EnemyCardList/Go_CardItem" + i);
            }


        }
        /// <summary>
        /// Stores biz for the slot containers; nothing is drawn until DisplayCard or
        /// DisplayPlayerInfo is called.
        /// </summary>
        public void Init(UGCBattlePrepareBiz _biz)
        {
            this.biz = _biz;
        }
        public void DisplayPlayerInfo(string _name, int _level, string _enemyName, int _enemyLevel)
        {
            this.txtSelfName.text = _name;
            // Level text is the localized LvKey string followed by the number.
            this.txtSelfLevel.text = GameMessage.GetLang("LvKey") + _level;
            this.txtEnemyName.text = _enemyName;
            this.txtEnemyLevel.text = GameMessage.GetLang("LvKey") + _enemyLevel;

        }
        public void DisplayCard(int _campIndex, int[] _selfCardSet,int[] _skillSet, int[] _enemyCardSet)
        {
            // Slots left over when a set is shorter than its array are not reset and keep whatever
            // they last showed.
            int _cardIndex = 0;
            // 自己的卡
            for (int i = 0; i < _selfCardSet.Length; i++)
            {
                // Card numbers run on across camps in blocks of four starting at 1: camp 0 gives 1
                // to 4, camp 1 gives 5 to 8, and camp 2 slot i=3 gives 2*4+4 = 12.
                _cardIndex = _campIndex * 4 + (i + 1);
                this.selfContainerSet[i].Init(_cardIndex, _selfCardSet[i], this.biz);
            }

            // 自己技能
            for (int i = 0; i < _skillSet.Length; i++)
            {
                // Skill slots are numbered 1 and 2 whatever the camp, as global skills do not
                // depend on the camp index.
                this.skillContainerSet[i].Init(i + 1, _skillSet[i], this.biz);
            }

            // 敌人的卡
            for (int i = 0; i < _enemyCardSet.Length; i++)
            {
                _cardIndex = _campIndex * 4 + (i + 1);
                // Enemy slots use the same camp-based numbering as own slots, so slot i on both
                // sides shares one card index.
                this.enemyContainerSet[i].Init(_cardIndex, _enemyCardSet[i], this.biz);
            }

        }
    }

    /// <summary>
    /// Shows up to six candidate cards from the current candidate group, the arrows that page
    /// between groups, the running cost total and the exit button back to the minimap.
    /// </summary>
    public class CardCandidatePanel
    {
        /// <summary>
        /// The owning window, used only to call ExitCardSetting from the exit button.
        /// </summary>
        private UGCAttackDeployWin defenseDeployWin;
        private GameObject parent;

        // 候选卡牌 - 用于装备的
        private UGCEditCard[] candidateSet;

        // 总值费用
        private Text txtTotalCost;

        // 左右切换候选按钮
        private Button btnLast;
        private Button btnNext;

        private Button btnExit;

        private UGCBattlePrepareBiz biz;

        #region public

        /// <summary>
        /// Looks up the cost text, arrow and exit buttons, and the six candidate cards named
        /// Go_UGCCard_0 to Go_UGCCard_5.
        /// </summary>
        public void BindController(GameObject _parent, UGCAttackDeployWin _win)
        {
            this.parent = _parent;
            this.defenseDeployWin = _win;

            this.txtTotalCost = UGUITool.GetChildControl<Text>(parent, "Go_CostTip/Txt_Limit");

            this.btnLast = UGUITool.GetChildControl<Button>(parent, "Btn_Arrow_L");
            this.btnNext = UGUITool.GetChildControl<Button>(parent, "Btn_Arrow_R");

            this.btnExit = UGUITool.GetChildControl<Button>(this.parent, "Btn_Exit");

            this.candidateSet = new UGCEditCard[6];
            for (int i = 0; i < this.candidateSet.Length; i++)
            {
                this.candidateSet[i] = UGUITool.GetChildControl<UGCEditCard>(parent, "Go_Card/Go_UGCCard_"+ i);
            }
        }
        /// <summary>
        /// Draws the cost total right away so the text is correct before any card event fires.
        /// </summary>
        public void Init(UGCBattlePrepareBiz _biz)
        {
            this.biz = _biz;
            this.RefreshCardTotalCost();
        }

        public void ShowExitButton(bool _show)
        {
            this.btnExit.gameObject.SetActive(_show);
        }
        /// <summary>
        /// Each handler added here is removed in DoPreClose with the same pairs, so repeated open
        /// and close cycles leave one subscription per event.
        /// </summary>
        public void DoAfterOpen()
        {
            this.btnLast.onClick.AddListener(this.BtnLast_OnClick);
            this.btnNext.onClick.AddListener(this.BtnNext_OnClick);

            this.btnExit.onClick.AddListener(this.BtnExit_OnClick);

            // Card set, recycle and switch events each redraw the current candidate group and the
            // cost total.
            biz.CardSetEvent += RefreshCurrentCandidateCardGroup;
            biz.CardRecycleEvent += RefreshCurrentCandidateCardGroup;
            biz.CardSwitchEvent += RefreshCurrentCandidateCardGroup;

            biz.CardSetEvent += RefreshCardTotalCost;
            biz.CardRecycleEvent += RefreshCardTotalCost;
            biz.CardSwitchEvent += RefreshCardTotalCost;

            // Skill events redraw only the candidate group and leave the cost total as it is.
            biz.SkillSetEvent += RefreshCurrentCandidateCardGroup;
            biz.SkillSwitchEvent += RefreshCurrentCandidateCardGroup;
            biz.SkillRecycleEvent += RefreshCurrentCandidateCardGroup;
        }
        /// <summary>
        /// Must run while biz is still set, as it unsubscribes from biz events.
        /// </summary>
        public void DoPreClose()
        {
            this.btnLast.onClick.RemoveAllListeners();
            this.btnNext.onClick.RemoveAllListeners();
            this.btnExit.onClick.RemoveAllListeners();

            biz.CardSetEvent -= RefreshCurrentCandidateCardGroup;
            biz.CardRecycleEvent -= RefreshCurrentCandidateCardGroup;
            biz.CardSwitchEvent -= RefreshCurrentCandidateCardGroup;

            biz.CardSetEvent -= RefreshCardTotalCost;
            biz.CardRecycleEvent -= RefreshCardTotalCost;
            biz.CardSwitchEvent -= RefreshCardTotalCost;

            biz.SkillSetEvent -= RefreshCurrentCandidateCardGroup;
            biz.SkillSwitchEvent -= RefreshCurrentCandidateCardGroup;
            biz.SkillRecycleEvent -= RefreshCurrentCandidateCardGroup;
        }
        /// <summary>
        /// Each of the six slots is shown only when the group has an entry at that index with an Id
        /// above 0; with four entries where the third Id is 0, slots 0, 1 and 3 show and 2, 4 and 5
        /// hide.
        /// </summary>
        public void DisplayCardCandidate(UGCBattlePrepareBiz.CardData[] _cardId)
        {
            for (int i = 0; i < this.candidateSet.Length; i++)
            {
                if (i < _cardId.Length && _cardId[i].Id > 0)
                {
                    this.candidateSet[i].gameObject.SetActiveEx(true);
                    this.candidateSet[i].Init(_cardId[i].Id, _cardId[i].type, this.biz);
                }
                else
                {
                    this.candidateSet[i].gameObject.SetActiveEx(false);
                }
            }

            // Arrow visibility is refreshed after every redraw so it tracks
            // biz.CurrentCandidateCardGroup.
            this.RefreshGuideButtonState();
        }

        #endregion

        #region 界面响应
        /// <summary>
        /// On a successful query, biz appoints alternative cards and skills before the new group is
        /// drawn.
        /// </summary>
        private void BtnLast_OnClick()
        {
            UGCBattlePrepareBiz.CardData[] cardId;
            int currIndex = this.biz.CurrentCandidateCardGroup;
            if (this.biz.TryQueryCardSkillCandidateGroup(Mathf.Clamp(0, (currIndex - 1), this.biz.MaxCandidateCardGroup), out cardId))
            {
                this.biz.AppointAlternativeCard();
                this.biz.AppointAlternativeSkill();
                this.DisplayCardCandidate(cardId);
            }
        }
        private void BtnNext_OnClick()
        {
            UGCBattlePrepareBiz.CardData[] cardId;
            int currIndex = this.biz.CurrentCandidateCardGroup;
            if (this.biz.TryQueryCardSkillCandidateGroup(Mathf.Clamp(0, (currIndex + 1), this.biz.MaxCandidateCardGroup), out cardId))
            {
                this.biz.AppointAlternativeCard();
                this.biz.AppointAlternativeSkill();
                this.DisplayCardCandidate(cardId);
            }
        }

        /// <summary>
        /// Hands control back to the window, which swaps to the minimap face and appoints
        /// alternatives.
        /// </summary>
        private void BtnExit_OnClick()
        {
            this.defenseDeployWin.ExitCardSetting();
        }

        #endregion

        /// <summary>
        /// Redraws the group biz reports as current after a card or skill change, clamped into 0 to
        /// MaxCandidateCardGroup; for a current value of 7 and a maximum of 5, group 5 is drawn.
        /// </summary>
        private void RefreshCurrentCandidateCardGroup()
        {
            int candidate = Mathf.Clamp(this.biz.CurrentCandidateCardGroup, 0, this.biz.MaxCandidateCardGroup);

            UGCBattlePrepareBiz.CardData[] cardId;
            if (this.biz.TryQueryCardSkillCandidateGroup(candidate, out cardId))
            {
                this.DisplayCardCandidate(cardId);
            }
        }

        /// <summary>
        /// Shows used cost over the limit for the player's float island level, for example 12 used
        /// under a limit of 20 reads 12/20.
        /// </summary>
        private void RefreshCardTotalCost()
        {
            int currCost = this.biz.QueryAttackCardTotalCost();
            int totalCost = RefFloatIslandRank.GetRefData(this.biz.FloatIsLandLevel).cardCostLimit;

            this.txtTotalCost.text = currCost + "/" + totalCost;
        }
        /// <summary>
        /// The left arrow hides on group 0 and the right arrow hides on the last group,
        /// MaxCandidateCardGroup.
        /// </summary>
        private void RefreshGuideButtonState()
        {
            this.btnLast.gameObject.SetActive(this.biz.CurrentCandidateCardGroup > 0);
            this.btnNext.gameObject.SetActive(this.biz.CurrentCandidateCardGroup < this.biz.MaxCandidateCardGroup);
        }
    }

    /// <summary>
    /// Shows the opponent minimap with building icons, the area hint for the active camp and the
    /// view, edit and rob buttons, and tracks the player's vigor to colour the rob cost.
    /// </summary>
    public class MapInfoPanel
    {
        private UGCAttackDeployWin defenseDeployWin;
        private GameObject parent;

        private RectTransform miniMapRect;
        private Text txtMapLevel;

        private GameObject goAreaHint00;
        private GameObject goAreaHint01;
        private GameObject goAreaHint02;

        private Button btnView;
        private Button btnEdit;
        private Button btnRob;
        private Text txtRobCost;

        /// <summary>
        /// Minimap pixels per map unit, set in DisplayUGCBuildingInfo and read by each BuildIcon
        /// call that follows.
        /// </summary>
        private float mapWidthScale;
        private float mapHeightScale;

        /// <summary>
        /// Created lazily by the first icon and emptied in DoPreClose, which destroys every icon it
        /// holds.
        /// </summary>
        private List<GameObject> buildingIconList;

        private UGCBattlePrepareBiz biz;

        /// <summary>
        /// Handle for the vigor subscription, disposed before each new subscription and on close.
        /// </summary>
        private System.IDisposable vigorSubscribe;

        /// <summary>
        /// Only binds controls; biz and texts are set later in Init.
        /// </summary>
        public void BindContoller(GameObject _parent, UGCAttackDeployWin _win)
        {
            this.defenseDeployWin = _win;
            this.parent = _parent;

            this.miniMapRect = UGUITool.GetChildControl<RectTransform>(parent, "Go_MapInfo/Go_MiniMap/Img_Map");
            this.txtMapLevel = UGUITool.GetChildControl<Text>(parent, "Go_MapInfo/Go_MapInfo/Txt_MapLevel");
            txtRobCost = UGUITool.GetChildControl<Text>(parent, "Go_BtnList/Btn_Rob/Txt_Num");

            this.btnView = UGUITool.GetChildControl<Button>(parent, "Go_BtnList/Btn_Check");
            this.btnEdit = UGUITool.GetChildControl<Button>(parent, "Go_BtnList/Btn_Edit");
            this.btnRob = UGUITool.GetChildControl<Button>(parent, "Go_BtnList/Btn_Rob");

            this.goAreaHint00 = this.parent.transform.Find("Go_MapInfo/Go_MiniMap/Go_Sign0").gameObject;
            this.goAreaHint01 = this.parent.transform.Find("Go_MapInfo/Go_MiniMap/Go_Sign1").gameObject;
            this.goAreaHint02 = this.parent.transform.Find("Go_MapInfo/Go_MiniMap/Go_Sign2").gameObject;
        }
        public void Init(UGCBattlePrepareBiz _biz)
        {
            this.biz = _biz;

            // The rob cost shows the configured UGCVigorCost (0 if not configured) once
            // IsGuildeFinished is true, and 0 before that.
            this.txtMapLevel.text = GameMessage.GetLang("LvKey") + this.biz.OpponentMapLevel;
            if (this.biz.IsGuildeFinished == true)
                this.txtRobCost.text = RefGeneral.GetIntValue("UGCVigorCost", 0).ToString();
            else
                this.txtRobCost.text = 0.ToString();
        }

        public void DoAfterOpen()
        {
            this.btnView.onClick.AddListener(this.BtnCheck_OnClick);
            this.btnEdit.onClick.AddListener(this.BtnEdit_OnClick);
            this.btnRob.onClick.AddListener(this.BtnRob_OnClick);
            
            // An earlier subscription is disposed first so a reopened window keeps a single vigor
            // listener.
            if (vigorSubscribe != null)
                vigorSubscribe.Dispose();
            vigorSubscribe = Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x => { OnVigorChange(x); });
        }

        public void DoPreClose()
        {
            this.btnView.onClick.RemoveAllListeners();
            this.btnEdit.onClick.RemoveAllListeners();
            this.btnRob.onClick.RemoveAllListeners();

            // Icons are destroyed from the end of the list back to the start and the list is
            // cleared, so the next DisplayUGCBuildingInfo starts from an empty minimap.
            if (this.buildingIconList != null)
            {
                for (int i = this.buildingIconList.Count - 1; i >= 0; i--)
                {
                    Object.Destroy(this.buildingIconList[i]);
                }
                this.buildingIconList.Clear();
            }

            if (vigorSubscribe != null)
                vigorSubscribe.Dispose();
        }

        /// <summary>
        /// Exactly one of the three hint signs is visible for index 0, 1 or 2; any other index
        /// hides all three.
        /// </summary>
        public void DrawAreaHint(int _index)
        {
            goAreaHint00.SetActive(_index == 0);
            goAreaHint01.SetActive(_index == 1);
            goAreaHint02.SetActive(_index == 2);
        }

        public void DisplayUGCBuildingInfo(UGCBuildingMapInfo _mapinfo)
        {
            // Each map column and row spans four units, so scale is minimap size over four times
            // the cell count; a 400-pixel-wide map with 25 columns gives 400 / 100 = 4 pixels per
            // unit.
            this.mapWidthScale = this.miniMapRect.rect.width / (_mapinfo.mapColumns * 4);
            this.mapHeightScale = this.miniMapRect.rect.height / (_mapinfo.mapRows * 4);

            // Core
            this.BuildIcon(_mapinfo.defendHeadquarters);
            for (int i = 0; i < _mapinfo.defendHeadquarters.traps.Count; i++)
            {
                this.BuildIcon(_mapinfo.defendHeadquarters.traps[i]);
            }
            for (int i = 0; i < _mapinfo.defendHeadquarters.turrents.Count; i++)
            {
                this.BuildIcon(_mapinfo.defendHeadquarters.turrents[i]);
            }
            for (int i = 0; i < _mapinfo.defendHeadquarters.barracks.Count; i++)
            {
                this.BuildIcon(_mapinfo.defendHeadquarters.barracks[i]);
                for (int j = 0; j < _mapinfo.defendHeadquarters.barracks[i].traps.Count; j++)
                {
                    this.BuildIcon(_mapinfo.defendHeadquarters.barracks[i].traps[j]);
                }
                for (int j = 0; j < _mapinfo.defendHeadquarters.barracks[i].turrents.Count; j++)
                {
                    this.BuildIcon(_mapinfo.defendHeadquarters.barracks[i].turrents[j]);
                }

            }
        }

        #region 界面响应

        /// <summary>
        /// Instantiates one thumbnail icon for a building and places it on the minimap; later icons
        /// are drawn above earlier ones.
        /// </summary>
        private void BuildIcon(UGCBuildingMapInfo.UGCBuildingBase _base)
        {
            // An id of 0 marks an empty entry, and no icon is made for it.
            if (_base.id == 0)
                return;

            IUGCMapInterface save = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            BoUGCItem bo = save.GetBoUGCItem(BoUGCItemType.ME);
            string icon;
            // Headquarters and barrack types take their icon from RefBarrack by id; every other
            // type is looked up as a trap in the player's own UGC item data.
            if (_base.type == UGC_BUILDING_TYPE.TYPE_ATTACK_HQ ||
                _base.type == UGC_BUILDING_TYPE.TYPE_BARRACK ||
                _base.type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ)
            {
                RefBarrack barrack = RefBarrack.GetRefData(_base.id);
                icon = barrack.ThumbnailIcon;
            }
            else
            {
                // Ids of 100 or more are reduced by integer division, so 305 becomes trap 3 and
                // 1204 becomes 12, while 42 stays 42.
                int trapId = _base.id < 100 ? _base.id : _base.id / 100;
                var trap = bo.GetTrapById(trapId);
                var refTrap = trap.GetRefData();
                icon = refTrap.ThumbnailIcon;
            }
            
            GameObject uiIcon = Singleton<LocalAssetMgr>.Instance.Get_UIPrefabInstantiate(icon);
            RectTransform iconRect = uiIcon.GetComponent<RectTransform>();
            // Adding 2 to the position times 4 puts the icon in the middle of its four-unit cell;
            // position x=3 at scale 4 gives (12 + 2) * 4 = 56 pixels. Y is negated because it is
            // measured down from the top edge.
            float x = (_base.mapPosition.x * 4 + 2f) * this.mapWidthScale;
            float y = -(_base.mapPosition.y * 4 + 2f) * this.mapHeightScale;
            iconRect.SetParentEx(this.miniMapRect, new Vector3(x, y, 0), Quaternion.identity, Vector3.one);
            // Anchoring to the top-left corner makes the offsets above count from the minimap's
            // top-left, matching the negated y.
            iconRect.anchorMin = new Vector2(0f, 1f);
            iconRect.anchorMax = new Vector2(0f, 1f);
            if (buildingIconList == null)
            {
                buildingIconList = new List<GameObject>();
            }
            // Tracked so DoPreClose can destroy it.
            this.buildingIconList.Add(uiIcon);
        }
        private void BtnEdit_OnClick()
        {
            this.defenseDeployWin.EnterCardSetting();
        }
        private void BtnCheck_OnClick()
        {
            this.biz.RequestView();
        }
        /// <summary>
        /// When biz.CheckRob passes, the rob is requested; otherwise lostType picks the response: 4
        /// is the vigor shortage, and 1 to 3 name a camp with an empty card slot.
        /// </summary>
        private void BtnRob_OnClick()
        {
            int lostType = 0;
            string tips = string.Empty;
            if (biz.CheckRob(out lostType))
            {
                biz.RequestRob(RobCallBack);
            }
            // 体力不足
            else if (lostType == 4)
            {
                // When vigor is already at the absolute limit, buying more is not offered and a
                // full-vigor tip is shown instead.
                if (Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit <= Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour))
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"));
                    return;
                }
                IShopData shop = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                // Opens the resource purchase window with an item purchase biz built from the shop
                // data.
                ItemPurchaseBiz itemBiz = new ItemPurchaseBiz(shop, 4003);
                Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemBiz);
                return;
            }
            // 卡牌位置不足
            else
            {
                // Card codes 1 to 3 each pick the camp name used in the CardSlotNull message.
                switch (lostType)
                {
                    case 1:
                        tips = GameMessage.GetLang("CardSlotNull", GameMessage.GetLang("$Win_UGCDefenseDeploy_01"));
                        break;
                    case 2:
                        tips = GameMessage.GetLang("CardSlotNull", GameMessage.GetLang("$Win_UGCDefenseDeploy_02"));
                        break;
                    case 3:
                        tips = GameMessage.GetLang("CardSlotNull", GameMessage.GetLang("$Win_UGCDefenseDeploy_03"));
                        break;
                    default:
                        break;
                }

                // The first button is labelled Cancel and does nothing; the second is labelled
                // Confirm and still requests the rob despite the empty slot.
                GameMessage.ConfirmCancelBox(tips, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () => { biz.RequestRob(RobCallBack); });
            }
        }

        /// <summary>
        /// Runs after the rob request; on failure nothing changes and the window stays open.
        /// </summary>
        private void RobCallBack(bool _ok)
        {
            if (_ok)
            {
                // All windows are closed before the team editor opens in UGC attacker mode with
                // the stage set to Rob.
                Singleton<UIWindowController>.Instance.CloseAllWindow();

                NewUGCDungeonStage.Mode = NewUGCDungeonStage.StageMode.Rob;
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
                TeamEditBiz editBiz = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
                Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", editBiz);
                // Passes this biz on to the team editor through a static field.
                TeamEditWin.tempBiz = this.biz;
            }
        }

        #endregion

        /// <summary>
        /// The rob cost text turns red when vigor is below the configured cost and white otherwise;
        /// with a cost of 5, vigor 4 is red and vigor 5 is white.
        /// </summary>
        private void OnVigorChange(int _count)
        {
            txtRobCost.color = _count < RefGeneral.GetIntValue("UGCVigorCost", 0) ? Constant.CatColorRed : Constant.CatColorWhite;
        }
    }


}
