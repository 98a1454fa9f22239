/*
 * Runs the window where the player picks defensive cards for the headquarters and two combat
 * groups on a UGC map, split into three nested panels that share one UGCBattlePrepareBiz.
 * OnInitGUI finds controls and binds the panels, AddSubscribe hands each panel the biz and draws
 * the opening state, OnAfterOpen attaches listeners and OnPreClose detaches them. The window flips
 * between a map-view face (MapInfoPanel) and a card-edit face (CardCandidatePanel) by playing
 * Animator states and switching which face accepts raycasts, keeping biz.InEditMode in step. A
 * camp index of 0, 1 or 2 drives both the card row and the area marker on the minimap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UGC地形防守阵容选择
/// </summary>
public class UGCDefenseDeployWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// 大本营
    /// </summary>
    private Toggle togHQ;

    /// <summary>
    /// 战斗小组A
    /// </summary>
    private Toggle togCampA;

    /// <summary>
    /// 战斗小组B
    /// </summary>
    private Toggle togCampB;

    /// <summary>
    /// 关闭界面
    /// </summary>
    private Button btnClose;

    /// <summary>
    /// Shows biz.CupNum, written in DrawCupInfo.
    /// </summary>
    private Text txtCupNum;

    /// <summary>
    /// Raycast targets switched together with the page animation so only the face in front takes
    /// clicks.
    /// </summary>
    private Transform transformCardCandidate;
    private Transform transformMapInfo;

    /// <summary>
    /// 翻页动效
    /// </summary>
    private Animator overTurnAnimator;

    /// <summary>
    /// Plain nested objects, not components; each needs its bind call in OnInitGUI before Init
    /// hands it the biz.
    /// </summary>
    private CardContainerPanel cardContainerPanel;
    private CardCandidatePanel cardCandidatePanel;
    private MapInfoPanel mapInfoPanel;

    private UGCBattlePrepareBiz biz;

    /// <summary>
    /// Every control is found by hierarchy path; transform.Find returns null for a missing path, so
    /// the .gameObject calls below would throw if a node is renamed.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        togHQ = UGUITool.GetChildControl<Toggle>(gameObject, "Go_UGCDefense/Go_ToggleGroup/Tog_Base");
        togCampA = UGUITool.GetChildControl<Toggle>(gameObject, "Go_UGCDefense/Go_ToggleGroup/Tog_Knight");
        togCampB = UGUITool.GetChildControl<Toggle>(gameObject, "Go_UGCDefense/Go_ToggleGroup/Tog_Pionner");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_UGCDefense/Btn_Close");

        txtCupNum = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCDefense/Go_Cup/Txt_Num");

        transformCardCandidate = transform.Find("Go_UGCDefense/Go_CardCandidate");
        transformMapInfo = transform.Find("Go_UGCDefense/Go_MapPreview");
        overTurnAnimator = UGUITool.GetChildControl<Animator>(gameObject, "Go_UGCDefense");

        cardContainerPanel = new CardContainerPanel();
        cardContainerPanel.BingController(transform.Find("Go_UGCDefense/Go_CardEdit").gameObject);

        cardCandidatePanel = new CardCandidatePanel();
        cardCandidatePanel.BindController(transform.Find("Go_UGCDefense/Go_CardCandidate").gameObject, this);

        mapInfoPanel = new MapInfoPanel();
        mapInfoPanel.BindContoller(transform.Find("Go_UGCDefense/Go_MapPreview").gameObject, this);
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        //把预览屏蔽掉
        if (SingletonMonoBehaviour<UGCMapEnviroMgr>.IsValid())
        {
            // Map input stays off while this window is up; OnAfterClose turns it back on, and both
            // sides skip the manager when IsValid is false.
            SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.IsAcceptInput = false;
        }
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A direct cast, so a window opened with another biz type throws InvalidCastException
        // here.
        biz = (UGCBattlePrepareBiz)windowBiz;
        // The mode is set to defense before any panel reads the biz.
        biz.ugcBiz.SetCurMode(UGCCardSettingMode.UGCCardSettingDef);
        //此处做一些初始化的行为
        cardContainerPanel.Init(biz);
        mapInfoPanel.Init(biz);
        cardCandidatePanel.Init(biz);

        InitWinInfo();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        //注册按钮与回调
        togHQ.onValueChanged.AddListener(this.TogHQ_OnValueChange);
        togCampA.onValueChanged.AddListener(this.TogCampA_OnValueChange);
        togCampB.onValueChanged.AddListener(this.TogCampB_OnValueChange);
        btnClose.onClick.AddListener(this.BtnClose_OnClick);

        // Each panel attaches its own handlers here and removes them in its DoPreClose.
        cardCandidatePanel.DoAfterOpen();
        mapInfoPanel.DoAfterOpen();
    }
    protected override void OnPreClose()
    {
        // RemoveAllListeners drops every runtime listener on these controls, not only the ones
        // added in OnAfterOpen.
        togHQ.onValueChanged.RemoveAllListeners();
        togCampA.onValueChanged.RemoveAllListeners();
        togCampB.onValueChanged.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();

        cardCandidatePanel.DoPreClose();
        mapInfoPanel.DoPreClose();


        // base.OnPreClose runs last, after the panels have released their handlers, while
        // OnPreOpen calls base first.
        base.OnPreClose();
    }
    protected override void OnAfterClose()
    {
        //做一些释放的工作
        if (SingletonMonoBehaviour<UGCMapEnviroMgr>.IsValid())
        {
            SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.IsAcceptInput = true;
        }
        base.OnAfterClose();
    }

    /// <summary>
    /// 大本营按钮
    /// </summary>
    /// <param name="_value"></param>
    private void TogHQ_OnValueChange(bool _value)
    {
        // A ToggleGroup also fires onValueChanged with false for the toggle being switched off, so
        // only the newly selected toggle redraws.
        if (_value)
        {
            // Index 0 is the headquarters, 1 group A and 2 group B; the same index feeds the card
            // row and the area marker.
            DrawCampCardInfo(0);
            DrawAreaHint(0);
        }
    }
    /// <summary>
    /// 营地A，也就是战斗小组A
    /// </summary>
    /// <param name="_value"></param>
    private void TogCampA_OnValueChange(bool _value)
    {
        if (_value)
        {
            DrawCampCardInfo(1);
            DrawAreaHint(1);
        }
    }
    /// <summary>
    /// 营地B,也就是战斗小组B
    /// </summary>
    /// <param name="_value"></param>
    private void TogCampB_OnValueChange(bool _value)
    {
        if (_value)
        {
            DrawCampCardInfo(2);
            DrawAreaHint(2);
        }
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    private void BtnClose_OnClick()
    {
        // The window is closed first and the save is requested afterwards, through the biz still
        // held in this field.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
        biz.RequestSaveDeployInfo();
    }

    /// <summary>
    /// 刷新卡片信息
    /// </summary>
    /// <param name="_index"></param>
    private void DrawCampCardInfo(int _index)
    {
        // The camp's card ids come from biz; CardContainerPanel spreads them over its slots.
        int[] cardSet = biz.QueryOwnCardSet(_index);
        cardContainerPanel.DisplayCard(_index, cardSet);
    }
    /// <summary>
    /// 刷新区域提示
    /// </summary>
    /// <param name="_index"></param>
    private void DrawAreaHint(int _index)
    {
        mapInfoPanel.DrawAreaHint(_index);
    }

    /// <summary>
    /// 进入卡片编辑状态(其实主要是翻转)
    /// </summary>
    private void EnterCardSetting()
    {
        // Flips to the card-edit face; called from MapInfoPanel's edit button.
        biz.InEditMode = true;
        //卡牌需要可见
        //地图需要不可见
        UGUITool.IgnoreRaycast(transformMapInfo.gameObject);
        UGUITool.AcceptRaycast(transformCardCandidate.gameObject);
        overTurnAnimator.Play("CardOverTurn1");
    }
    /// <summary>
    /// 退出卡片编辑状态
    /// </summary>
    private void ExitCardSetting()
    {
        // Called from CardCandidatePanel's exit button; undoes EnterCardSetting step by step and
        // plays the reverse animation.
        biz.InEditMode = false;
        //卡牌需要不可见
        //地图需要可见
        UGUITool.AcceptRaycast(transformMapInfo.gameObject);
        UGUITool.IgnoreRaycast(transformCardCandidate.gameObject);
        overTurnAnimator.Play("CardOverTurn2");
        //显示正确的内容.
        biz.AppointAlternativeCard(0);
    }

    /// <summary>
    /// 开始绘制界面元素
    /// </summary>
    private void InitWinInfo()
    {
        // Opening state: cup count, the headquarters card row and marker, and candidate group 0.
        DrawCupInfo();
        DrawCampCardInfo(0);
        DrawAreaHint(0);
        DrawCardCandidateGroup(0);

        // Team name and level come from CharacterMgr, not from biz.
        cardContainerPanel.DisplayPlayerInfo(Singleton<CharacterMgr>.Instance.TeamName.Value, Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        //强制刷新ToggleGroup选择状态
        togHQ.isOn = true;

        // A group toggle appears only once the island level reaches that camp's unlock level, e.g.
        // level 3 against an unlock level of 5 hides it; the headquarters toggle is never hidden.
        togCampA.gameObject.SetActive(biz.FloatIsLandLevel >= biz.QueryCampUnLockLevel(1));
        togCampB.gameObject.SetActive(biz.FloatIsLandLevel >= biz.QueryCampUnLockLevel(2));

        // With ShowMinMap the window opens on the map face with buildings drawn and the exit
        // button shown; otherwise it opens straight on the edit face with no exit button, so there
        // is no way to flip back to the map.
        if (biz.ShowMinMap)
        {
            //显示编辑内容
            UGCCampAttr campAttr = biz.CampAttr;
            // Buildings are drawn only on this branch.
            mapInfoPanel.DisplayUGCBuildingInfo(biz.QueryUGCBuildingMapInfo(campAttr));
            //同时预览界面的功能应该被开启
            this.cardCandidatePanel.ShowExitButton(true);

            UGUITool.AcceptRaycast(transformMapInfo.gameObject);
            UGUITool.IgnoreRaycast(transformCardCandidate.gameObject);
            overTurnAnimator.Play("Default1");
            biz.InEditMode = false;
        }
        else
        {
            //显示可编辑内容
            this.cardCandidatePanel.ShowExitButton(false);
            //是编辑状态.
            UGUITool.IgnoreRaycast(transformMapInfo.gameObject);
            UGUITool.AcceptRaycast(transformCardCandidate.gameObject);
            overTurnAnimator.Play("Default2");
            biz.InEditMode = true;
        }
    }

    /// <summary>
    /// 绘制点赞数
    /// </summary>
    private void DrawCupInfo()
    {
        txtCupNum.text = biz.CupNum.ToString();
    }
    /// <summary>
    /// 绘制卡牌
    /// </summary>
    /// <param name="_index"></param>
    private void DrawCardCandidateGroup(int _index)
    {
        // Passes true as the last argument, where the paging buttons pass whether CampAttr is
        // owner; nothing is shown if the query fails.
        if (biz.TryQueryCardCandidateGroup(_index, out UGCBattlePrepareBiz.CardData[] cardSet, true))
        {
            biz.AppointAlternativeCard(0);
            cardCandidatePanel.DisplayCardCandidate(cardSet);
        }
    }

    public bool OnEscapeClick()
    {
        // Escape acts like the close button only while the window is fully opened; false reports
        // the key as unhandled.
        if(windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 负责当前4张卡牌的显示
    /// </summary>
    public class CardContainerPanel
    {
        /// <summary>
        /// Root of the player name row and the card slots, set by BingController.
        /// </summary>
        private GameObject parent;

        private Text txtLevel;
        private Text txtName;

        private UGCEditCardContainer[] containerSet;
        private UGCBattlePrepareBiz biz;
        public void BingController(GameObject _parent)
        {
            parent = _parent;
            txtLevel = UGUITool.GetChildControl<Text>(parent, "Go_PlayerName/Go_Name/Txt_Level");
            txtName = UGUITool.GetChildControl<Text>(parent, "Go_PlayerName/Go_Name/Txt_Name");
            // Exactly four slots, found as Go_CardItem0 to Go_CardItem3.
            containerSet = new UGCEditCardContainer[4];
            for (int i = 0; i < containerSet.Length; i++)
            {
                containerSet[i] = UGUITool.GetChildControl<UGCEditCardContainer>(parent, $"Go_CardList/Go_CardItem{i}");
            }
        }
        public void Init(UGCBattlePrepareBiz _biz)
        {
            biz = _biz;
        }
        public void DisplayPlayerInfo(string _name, int _level)
        {
            this.txtName.text = _name;
            // Localized LvKey text followed by the number, e.g. that prefix then 12.
            this.txtLevel.text = $"{GameMessage.GetLang("LvKey")}{_level}";
        }
        public void DisplayCard(int _campIndex, int[] _cardSet)
        {
            int index = 0;
            // Only as many slots as _cardSet has entries are initialized; the rest keep what they
            // showed before.
            for (int i = 0; i < _cardSet.Length; i++)
            {
                // Slot index counts from 1 across camps, four per camp: camp 1 slot 0 gives
                // 1*4+0+1 = 5, camp 2 slot 3 gives 12.
                index = _campIndex * 4 + i + 1;
                containerSet[i].Init(index, _cardSet[i], biz);
            }
        }
    }

    /// <summary>
    /// Back face: up to six candidate cards of the current group, arrows to page between groups, a
    /// cost total and an exit button to the map face; it redraws whenever biz raises a card set,
    /// recycle or switch event.
    /// </summary>
    public class CardCandidatePanel
    {
        private UGCDefenseDeployWin defenseDeployWin;

        private GameObject parent;
        private UGCEditCard[] cardCandidateSet;
        private Text txtTotalCost;

        private Button btnLast;
        private Button btnNext;

        private Button btnExit;

        private UGCBattlePrepareBiz biz;
        public void BindController(GameObject _parent, UGCDefenseDeployWin _win)
        {
            parent = _parent;
            this.defenseDeployWin = _win;
            txtTotalCost = UGUITool.GetChildControl<Text>(parent, "Go_CostTip/Txt_Limit");
            btnLast = UGUITool.GetChildControl<Button>(parent, "Btn_Arrow_L");
            btnNext = UGUITool.GetChildControl<Button>(parent, "Btn_Arrow_R");
            btnExit = UGUITool.GetChildControl<Button>(parent, "Btn_Exit");
            // Six slots, Go_UGCCard_0 to Go_UGCCard_5.
            cardCandidateSet = new UGCEditCard[6];
            for (int i = 0; i < cardCandidateSet.Length; i++)
            {
                cardCandidateSet[i] = UGUITool.GetChildControl<UGCEditCard>(parent, $"Go_Card/Go_UGCCard_{i}");
            }
        }
        public void Init(UGCBattlePrepareBiz _biz)
        {
            biz = _biz;
            // Cost text is drawn once here and then kept current by the biz events hooked in
            // DoAfterOpen.
            RefreshCardTotalCost();
        }
        /// <summary>
        /// 显示或隐藏退出按钮
        /// </summary>
        public void ShowExitButton(bool _show)
        {
            btnExit.gameObject.SetActive(_show);
        }
        public void DoAfterOpen()
        {
            btnLast.onClick.AddListener(this.BtnLast_OnClick);
            btnNext.onClick.AddListener(this.BtnNext_OnClick);
            btnExit.onClick.AddListener(this.BtnExit_OnClick);

            // Each of the three card events triggers both the group redraw and the cost redraw.
            biz.CardSetEvent += RefreshCurrentCandidateCardGroup;
            biz.CardRecycleEvent += RefreshCurrentCandidateCardGroup;
            biz.CardSwitchEvent += RefreshCurrentCandidateCardGroup;

            biz.CardSetEvent += RefreshCardTotalCost;
            biz.CardRecycleEvent += RefreshCardTotalCost;
            biz.CardSwitchEvent += RefreshCardTotalCost;
        }
        public void DoPreClose()
        {
            btnLast.onClick.RemoveAllListeners();
            btnNext.onClick.RemoveAllListeners();
            btnExit.onClick.RemoveAllListeners();

            // Removing the same method groups undoes exactly the subscriptions from DoAfterOpen; a
            // missed one would keep this panel reacting after close.
            biz.CardSetEvent -= RefreshCurrentCandidateCardGroup;
            biz.CardRecycleEvent -= RefreshCurrentCandidateCardGroup;
            biz.CardSwitchEvent -= RefreshCurrentCandidateCardGroup;

            biz.CardSetEvent -= RefreshCardTotalCost;
            biz.CardRecycleEvent -= RefreshCardTotalCost;
            biz.CardSwitchEvent -= RefreshCardTotalCost;
        }

        private void BtnLast_OnClick()
        {
            // Target is the current group minus 1, clamped to 0..MaxCandidateCardGroup, so at
            // group 0 the query repeats group 0; the last argument is true only when CampAttr is
            // owner.
            if (biz.TryQueryCardCandidateGroup(Mathf.Clamp(biz.CurrentCandidateCardGroup - 1, 0, biz.MaxCandidateCardGroup), out UGCBattlePrepareBiz.CardData[] cardSet, biz.CampAttr == UGCCampAttr.owner))
            {
                biz.AppointAlternativeCard(0);
                DisplayCardCandidate(cardSet);
            }
        }
        private void BtnNext_OnClick()
        {
            // Same as BtnLast_OnClick with +1; at the last group the clamp keeps the index at
            // MaxCandidateCardGroup.
            if (biz.TryQueryCardCandidateGroup(Mathf.Clamp(biz.CurrentCandidateCardGroup + 1, 0, biz.MaxCandidateCardGroup), out UGCBattlePrepareBiz.CardData[] cardSet, biz.CampAttr == UGCCampAttr.owner))
            {
                biz.AppointAlternativeCard(0);
                DisplayCardCandidate(cardSet);
            }
        }
        private void BtnExit_OnClick()
        {
            defenseDeployWin.ExitCardSetting();
        }
        private void RefreshCurrentCandidateCardGroup()
        {
            // Redraws the current group after a card event without paging; the clamp keeps an
            // out-of-range current group inside 0..MaxCandidateCardGroup.
            int index = Mathf.Clamp(biz.CurrentCandidateCardGroup, 0, biz.MaxCandidateCardGroup);
            if (biz.TryQueryCardCandidateGroup(index, out UGCBattlePrepareBiz.CardData[] cardSet, biz.CampAttr == UGCCampAttr.owner))
            {
                this.DisplayCardCandidate(cardSet);
            }
        }
        public void DisplayCardCandidate(UGCBattlePrepareBiz.CardData[] _cardId)
        {
            for (int i = 0; i < cardCandidateSet.Length; i++)
            {
                // A slot shows a card only when the array has an entry for it with Id above 0;
                // four entries with Id 0 in the third leave slots 2, 4 and 5 hidden.
                if (i < _cardId.Length && _cardId[i].Id > 0)
                {
                    cardCandidateSet[i].gameObject.SetActiveEx(true);
                    cardCandidateSet[i].Init(_cardId[i].Id, _cardId[i].type, biz);
                }
                else
                {
                    cardCandidateSet[i].gameObject.SetActiveEx(false);
                }
            }
            RefreshGuideButtonState();
        }
        private void RefreshCardTotalCost()
        {
            int curCost = biz.QueryDefenseCardTotalCost();
            // Limit comes from the island rank row for the current FloatIsLandLevel; cost 7 under
            // limit 10 reads 7/10.
            int totalCost = RefFloatIslandRank.GetRefData(biz.FloatIsLandLevel).cardCostLimit;
            txtTotalCost.text = $"{curCost}/{totalCost}";
        }

        private void RefreshGuideButtonState()
        {
            // Left arrow hides at group 0 and right arrow at MaxCandidateCardGroup, read from biz
            // after each redraw.
            btnLast.gameObject.SetActive(biz.CurrentCandidateCardGroup > 0);
            btnNext.gameObject.SetActive(biz.CurrentCandidateCardGroup < biz.MaxCandidateCardGroup);
        }
    }

    /// <summary>
    /// Front face: minimap with a level label, a marker for the selected camp area, building icons,
    /// and buttons to view or switch to editing.
    /// </summary>
    public class MapInfoPanel
    {
        private UGCDefenseDeployWin defenseDeployWin;

        private GameObject parent;
        private RectTransform miniMapRect;
        private GameObject goAreaHint00;
        private GameObject goAreaHint01;
        private GameObject goAreaHint02;
        private Text txtMapLevel;
        private Button btnView;
        private Button btnEdit;

        /// <summary>
        /// Minimap pixels per map unit, set in DisplayUGCBuildingInfo before any icon is placed.
        /// </summary>
        private float mapWidthScale;
        private float mapHeightScale;

        /// <summary>
        /// Created on first use by BuildIcon; holds every icon made since the last DoPreClose.
        /// </summary>
        private List<GameObject> buildingIconList;

        private UGCBattlePrepareBiz biz;

        public void BindContoller(GameObject _parent, UGCDefenseDeployWin _win)
        {
            this.defenseDeployWin = _win;
            parent = _parent;
            miniMapRect = UGUITool.GetChildControl<RectTransform>(parent, "Go_MapInfo/Go_MiniMap/Img_Map");
            txtMapLevel = UGUITool.GetChildControl<Text>(parent, "Go_MapInfo/Go_MapInfo/Txt_MapLevel");
            btnView = UGUITool.GetChildControl<Button>(parent, "Go_BtnList/Btn_Check");
            btnEdit = UGUITool.GetChildControl<Button>(parent, "Go_BtnList/Btn_Edit");
            goAreaHint00 = parent.transform.Find("Go_MapInfo/Go_MiniMap/Go_Sign0").gameObject;
            goAreaHint01 = parent.transform.Find("Go_MapInfo/Go_MiniMap/Go_Sign1").gameObject;
            goAreaHint02 = parent.transform.Find("Go_MapInfo/Go_MiniMap/Go_Sign2").gameObject;
        }
        public void Init(UGCBattlePrepareBiz _biz)
        {
            biz = _biz;
            txtMapLevel.text = $"{GameMessage.GetLang("LvKey")}{biz.FloatIsLandLevel}";
        }
        public void DoAfterOpen()
        {
            //注册事件
            btnView.onClick.AddListener(this.BtnCheck_OnClick);
            btnEdit.onClick.AddListener(this.BtnEdit_OnClick);
        }
        public void DoPreClose()
        {
            //释放
            btnView.onClick.RemoveAllListeners();
            btnEdit.onClick.RemoveAllListeners();
            //释放目前已经创建的建筑物
            if (buildingIconList != null)
            {
                // Icons are destroyed and the list emptied so a later opening draws a fresh set
                // instead of adding to this one.
                for (int i = buildingIconList.Count - 1; i >= 0; i--)
                {
                    UnityEngine.Object.Destroy(buildingIconList[i]);
                }
                buildingIconList.Clear();
            }
        }

        public void DrawAreaHint(int _index)
        {
            // Exactly one marker is active for index 0 to 2; any other index hides all three.
            goAreaHint00.SetActive(_index == 0);
            goAreaHint01.SetActive(_index == 1);
            goAreaHint02.SetActive(_index == 2);

        }
        
        /// <summary>
        /// 初始化地图建筑物（管用或者不管用），地图上的任何建筑都不允许改变
        /// </summary>
        public void DisplayUGCBuildingInfo(UGCBuildingMapInfo _mapinfo)
        {
            // Each map column or row spans 4 units: a 400-pixel-wide minimap on a 25-column map
            // gives 400 / (25 * 4) = 4 pixels per unit.
            mapWidthScale = miniMapRect.rect.width / (_mapinfo.mapColumns * 4);
            mapHeightScale = miniMapRect.rect.height / (_mapinfo.mapRows * 4);

            //合作模式和防守模式，大本营是一个特殊的建筑
            BuildIcon(_mapinfo.defendHeadquarters);
            // Order is the headquarters, its traps and turrets, then each barrack followed by its
            // own traps and turrets.
            int i = 0;
            for (i = 0; i < _mapinfo.defendHeadquarters.traps.Count; i++)
            {
                BuildIcon(_mapinfo.defendHeadquarters.traps[i]);
            }
            for (i = 0; i < _mapinfo.defendHeadquarters.turrents.Count; i++)
            {
                BuildIcon(_mapinfo.defendHeadquarters.turrents[i]);
            }
            int j, k;
            for (i = 0; i < _mapinfo.defendHeadquarters.barracks.Count; i++)
            {
                BuildIcon(_mapinfo.defendHeadquarters.barracks[i]);
                for (j = 0; j < _mapinfo.defendHeadquarters.barracks[i].traps.Count; j++)
                {
                    BuildIcon(_mapinfo.defendHeadquarters.barracks[i].traps[j]);
                }
                for (k = 0; k < _mapinfo.defendHeadquarters.barracks[i].turrents.Count; k++)
                {
                    BuildIcon(_mapinfo.defendHeadquarters.barracks[i].turrents[k]);
                }
            }
        }
        private void BuildIcon(UGCBuildingMapInfo.UGCBuildingBase _base)
        {
            // An empty slot (id 0) has no icon.
            if (_base.id == 0)
                return;
            IUGCMapInterface ugcMapInterface = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            //小心这个前提~~~~我们是在编辑自己的地图
            BoUGCItem boUGCItem = ugcMapInterface.GetBoUGCItem(BoUGCItemType.ME);
            string iconname;
            // Headquarters and barrack types take their icon from RefBarrack by id; every other
            // type is looked up as a trap.
            if (_base.type == UGC_BUILDING_TYPE.TYPE_ATTACK_HQ || _base.type == UGC_BUILDING_TYPE.TYPE_BARRACK || _base.type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ)
            {
                RefBarrack refBarrack = RefBarrack.GetRefData(_base.id);
                iconname = refBarrack.ThumbnailIcon;
            }
            else
            {
                // A placed trap holds its row id (class * 100 + level), so 101 is trap 1.
                UGCItemTrap trap = boUGCItem.GetTrapById(_base.id < 100 ? _base.id : _base.id / 100);
                RefUGCTrap refData = trap.GetRefData();
                iconname = refData.ThumbnailIcon;
            }
            GameObject gameObject = Singleton<LocalAssetMgr>.Instance.Get_UIPrefabInstantiate(iconname);
            RectTransform buildingRtf = gameObject.GetComponent<RectTransform>();
            // Icons sit at the centre of their 4-unit cell: with scale 4, x of 3 gives (3*4+2)*4 =
            // 56 pixels; y is negated because the anchors below are the top-left corner, so rows
            // run downwards.
            float rectX = ((_base.mapPosition.x * 4f) + 2f) * mapWidthScale;
            float rectY = -((_base.mapPosition.y * 4f) + 2f) * mapHeightScale;
            buildingRtf.SetParentEx(miniMapRect, new Vector3(rectX, rectY, 0), Quaternion.identity, Vector3.one);
            buildingRtf.anchorMin = new Vector2(0, 1);
            buildingRtf.anchorMax = new Vector2(0, 1);
            //记录该建筑
            if (buildingIconList == null)
            {
                buildingIconList = new List<GameObject>();
            }
            // Tracked so DoPreClose can destroy it.
            buildingIconList.Add(gameObject);
        }
        private void BtnEdit_OnClick()
        {
            // Flips the owning window to the edit face.
            defenseDeployWin.EnterCardSetting();
        }
        private void BtnCheck_OnClick()
        {
            // Viewing is left to biz.RequestView.
            biz.RequestView();
        }
    }
}
