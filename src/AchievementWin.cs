/*
 * Runs the achievement screen, where six toggles switch between an overview of achievement points
 * and a list of achievements for one category. AddSubscribe takes the window's AchievementBiz and
 * gives it to the nested overview panel. The toggle handlers and the overview's Go button then ask
 * the biz for data, and the biz answers through callbacks that decide which of the two panels
 * (goPandect, goDetail) is visible. OnPreOpen and OnPreClose form a pair: the first blocks
 * building and home-camera input and the second restores it. Listeners added in OnAfterOpen are
 * all removed in OnPreClose, including the biz's GetAwardSuccessEvent subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;


/// <summary>
/// 成就窗口
/// </summary>
public class AchievementWin : UIBaseWindow,IEscapeClickHandler
{
    #region Controller
    /// <summary>
    /// 战役成就
    /// </summary>
    private Toggle togAll;
    /// <summary>
    /// 对战成就
    /// </summary>
    private Toggle togBattle;
    /// <summary>
    /// 探险成就
    /// </summary>
    private Toggle togExplore;
    /// <summary>
    /// 英雄成就
    /// </summary>
    private Toggle togHero;
    /// <summary>
    /// 装备成就
    /// </summary>
    private Toggle togEquipment;
    /// <summary>
    /// 合成成就
    /// </summary>
    private Toggle togSynthesis;
    /// <summary>
    /// 返回按钮
    /// </summary>
    private Button btnBack;

    /// <summary>
    /// 宝箱红点
    /// </summary>
    private Image imgChestRedPoint;
    /// <summary>
    /// 对战红点
    /// </summary>
    private Image imgBattleRedPoint;
    /// <summary>
    /// 探险红点
    /// </summary>
    private Image imgExploreRedPoint;
    /// <summary>
    /// 英雄红点
    /// </summary>
    private Image imgHeroRedPoint;
    /// <summary>
    /// 配装红点
    /// </summary>
    private Image imgEquipRedPoint;
    /// <summary>
    /// 合成红点
    /// </summary>
    private Image imgSynthesisRedPoint;
    #endregion

    /// <summary>
    /// Overview panel logic. It is a plain class created in OnInitGUI and bound to the
    /// Go_AchievementOverView object, so it gets no Unity lifecycle calls and the window drives it.
    /// </summary>
    AchievementPandectPanel pandectPanel;
    /// <summary>
    /// List view for one category. It is filled by GetAchievementByPartCallBack and emptied with
    /// HideContent before every new request.
    /// </summary>
    AchievementScrollRect scrollRect;
    GameObject goPandect;
    GameObject goDetail;
    /// <summary>
    /// Set in AddSubscribe from windowBiz. Every handler and callback reads it, so none of them can
    /// run before AddSubscribe.
    /// </summary>
    AchievementBiz biz;
    #region extern
    /// <summary>
    /// 开启UI主窗口后,UI初始化时,执行
    /// </summary>
    protected override void OnInitGUI()
    {
        // The base call comes first so that any setup in the base window is done before the child
        // controls are looked up.
        base.OnInitGUI();

        togAll = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle0");
        togBattle = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle1");
        togExplore = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle2");
        togHero = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle3");
        togEquipment = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle4");
        togSynthesis = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle5");
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");

        // Each red dot sits inside its toggle, so index N of the dots matches Tog_ToggleN. Toggle0
        // carries the chest dot, not a category dot.
        imgChestRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle0/Img_RedPoint");
        imgBattleRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle1/Img_RedPoint");
        imgExploreRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle2/Img_RedPoint");
        imgHeroRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle3/Img_RedPoint");
        imgEquipRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle4/Img_RedPoint");
        imgSynthesisRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Achievement/Go_ToggleList/Tog_Toggle5/Img_RedPoint");

        //Pandect
        goPandect = transform.Find("Go_Achievement/Go_AchievementOverView").gameObject;
        pandectPanel = new AchievementPandectPanel();
        pandectPanel.BindController(transform.Find("Go_Achievement/Go_AchievementOverView").gameObject);

        //detail
        goDetail = transform.Find("Go_Achievement/Go_AchievementList").gameObject;
        scrollRect = UGUITool.GetChildControl<AchievementScrollRect>(gameObject, "Go_Achievement/Go_AchievementList/Go_AchievementScrollRect");
        // Both panels start hidden and the list starts empty. Only a successful data callback
        // makes one of them visible, so nothing stale shows while the first request is pending.
        scrollRect.HideContent();

        goPandect.SetActive(false);
        goDetail.SetActive(false);
    }


    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Turns off building input and home-camera control while the window is up, so touches do
        // not reach the scene behind it. OnPreClose turns both back on.
        BuildingController.IsAllBuildingAcceptInput = false;
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The cast assumes the window was opened with an AchievementBiz. Any other biz type throws
        // an InvalidCastException here.
        biz = (AchievementBiz)windowBiz;

        pandectPanel.Init(biz, this);
        // Requests the overview and selects the overview toggle, so each opening starts on the
        // overview tab.
        InitWindowinfo();

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are attached on every open and removed with RemoveAllListeners in OnPreClose.
        // This keeps repeated opens from stacking duplicate handlers.
        pandectPanel.AddListener();
        togAll.onValueChanged.AddListener(TogAll_OnValueChange);
        togBattle.onValueChanged.AddListener(TogBattle_OnValueChange);
        togExplore.onValueChanged.AddListener(TogExplore_OnValueChange);
        togHero.onValueChanged.AddListener(TogHero_OnValueChange);
        togEquipment.onValueChanged.AddListener(TogEquip_OnValueChange);
        togSynthesis.onValueChanged.AddListener(TogSynthesis_OnValueChange);
        btnBack.onClick.AddListener(BtnBack_OnClick);


        // When an award is claimed, the red dots are recomputed from the biz. Subscribing here
        // means the event only reaches an open window.
        biz.GetAwardSuccessEvent += OnAchievementRefresh;
    }

    /// <summary>
    /// 带UI动画效果的窗口关闭过程中,开始动画前,会执行此方法
    /// </summary>
    /// <remarks>
    /// OnPreClose方法一定是对应自己的OnPreOpen方法</remarks>
    protected override void OnPreClose()
    {
        // Restores the input that OnPreOpen disabled. This must stay matched with OnPreOpen, or
        // the home scene stays locked after the window closes.
        BuildingController.IsAllBuildingAcceptInput = true;
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        pandectPanel.RemoveListener();
        togAll.onValueChanged.RemoveAllListeners();
        togBattle.onValueChanged.RemoveAllListeners();
        togExplore.onValueChanged.RemoveAllListeners();
        togHero.onValueChanged.RemoveAllListeners();
        togEquipment.onValueChanged.RemoveAllListeners();
        togSynthesis.onValueChanged.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        // Unsubscribes so the biz no longer holds this window through the event once it is
        // closing.
        biz.GetAwardSuccessEvent -= OnAchievementRefresh;
        base.OnPreClose();
    }

    /// <summary>
    /// 有动画部分 关闭 后会执行此方法
    /// </summary>
    protected override void OnAfterClose()
    {
        // Both panels are hidden after close. On the next open neither is visible until the
        // overview callback succeeds.
        goPandect.SetActive(false);
        goDetail.SetActive(false);
        base.OnAfterClose();
    }
    #endregion

    #region Button_Event
    /// <summary>
    /// Toggles in a group fire once for the toggle turned off and once for the one turned on. Only
    /// the handler that receives true sends a request.
    /// </summary>
    private void TogAll_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            // Clears the list first, so entries from the previous category are not shown while the
            // request is in flight.
            scrollRect.HideContent();
            biz.GetAchievementPandect(GetAchievementPandectCallBack);
        }
    }
    private void TogBattle_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            // All five category handlers share GetAchievementByPartCallBack. The callback learns
            // which category answered from its _part argument.
            biz.GetAchievementByPart(QuestCategory.battle, GetAchievementByPartCallBack);
        }
    }
    private void TogExplore_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementByPart(QuestCategory.explore, GetAchievementByPartCallBack);
        }
    }
    private void TogHero_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementByPart(QuestCategory.hero, GetAchievementByPartCallBack);
        }
    }
    private void TogEquip_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementByPart(QuestCategory.equipment, GetAchievementByPartCallBack);
        }
    }
    private void TogSynthesis_OnValueChange(bool _isOn)
    {
        if (_isOn)
        {
            scrollRect.HideContent();
            biz.GetAchievementByPart(QuestCategory.synthesis, GetAchievementByPartCallBack);
        }
    }

    private void BtnBack_OnClick()
    {
        // Closes this window first, then reopens the windows for whichever main stage area is
        // current. For example, in AirShip it opens ResourceWin and then MainWin. An area not
        // listed in the switch reopens nothing.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);

        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.ChapterMap:
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin", null, null);
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                break;
            case MainStageAreaType.AirShip:
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                break;
            case MainStageAreaType.UGCOverLook:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin", null, null);
                break;
        }
    }
    #endregion

    #region Function

    #region Jump Achievements
    /// <summary>
    /// Shows the overview only on success. On failure, whichever panel was visible before stays as
    /// it was.
    /// </summary>
    private void GetAchievementPandectCallBack(bool _isOk)
    {
        if (_isOk)
        {
            goPandect.SetActive(true);
            goDetail.SetActive(false);
            // Passes the per-category points and the next reward threshold that the biz holds
            // after the request.
            pandectPanel.RefreshAchievementPoint(biz.CategoryAchievementPoint, biz.NextAchievementAwardPoint);
            // Red dots are refreshed together with the overview. The same refresh runs when the
            // award event fires.
            RefreshRedPoint();
        }
    }
    private void GetAchievementByPartCallBack(bool _isOk, QuestCategory _part)
    {
        if (_isOk)
        {
            goPandect.SetActive(false);
            goDetail.SetActive(true);

            // The normal achievement list for the category comes first and the list from
            // GetOverCoverAchievementListByPart is appended after it. The scroll view shows them
            // in that order.
            List<int> list = new List<int>();

            list.AddRange(biz.GetAchievementListByPart(_part));
            list.AddRange(biz.GetOverCoverAchievementListByPart(_part));

            scrollRect.RefreshContent(biz, list);
        }
    }
    /// <summary>
    /// Selects a category by switching its toggle on. That fires the toggle's handler, which
    /// requests and shows the list. In Unity, setting isOn to the value it already has fires
    /// nothing, so an already selected category is not reloaded.
    /// </summary>
    private void OpenAchievementListByCategory(QuestCategory _category)
    {
        switch (_category)
        {
            case QuestCategory.battle:
                togBattle.isOn = true;
                break;
            case QuestCategory.explore:
                togExplore.isOn = true;
                break;
            case QuestCategory.hero:
                togHero.isOn = true;
                break;
            case QuestCategory.equipment:
                togEquipment.isOn = true;
                break;
            case QuestCategory.synthesis:
                togSynthesis.isOn = true;
                break;
            case QuestCategory.None:
                // The None category is reported with a tip and the current view stays. Any
                // category not in this switch does nothing.
                GameMessage.TipsMessage(GameMessage.GetLang("not any achievement!"));
                break;
        }
    }
    #endregion

    private void InitWindowinfo()
    {
        // The overview is requested directly instead of through togAll's handler. Setting isOn
        // only fires a handler when the value changes and a listener is attached.
        biz.GetAchievementPandect(GetAchievementPandectCallBack);
        togAll.isOn = true;
    }

    private void RefreshRedPoint()
    {
        // Each dot's visibility mirrors one biz flag. The chest dot follows AchievementChest and
        // the five category dots follow their CanAward flags.
        imgChestRedPoint.gameObject.SetActive(biz.AchievementChest);
        imgBattleRedPoint.gameObject.SetActive(biz.BattleCanAward);
        imgExploreRedPoint.gameObject.SetActive(biz.ExploreCanAward);
        imgHeroRedPoint.gameObject.SetActive(biz.HeroCanAward);
        imgEquipRedPoint.gameObject.SetActive(biz.EquipmentCanAward);
        imgSynthesisRedPoint.gameObject.SetActive(biz.SynthesisCanAward);
    }

    private void OnAchievementRefresh()
    {
        RefreshRedPoint();
    }

    #endregion

    #region Delegate

    /// <summary>
    /// Escape goes through the same path as the Back button, so the previous area's windows are
    /// reopened. It returns true to report that the key was handled, and false if the window is not
    /// fully open.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            //关成就窗口
            BtnBack_OnClick();
            return true;
        }
        return false;
    }

    #endregion

    #region AchievementPandectPanel



    /// <summary>
    /// 成就总览面板
    /// </summary>
    class AchievementPandectPanel
    {
        /// <summary>
        /// Root of the overview hierarchy. All control paths in BindController are relative to it.
        /// </summary>
        private GameObject parent;

        #region Controller
        /// <summary>
        /// 总览进度条
        /// </summary>
        Slider sldTotalPoint;

        /// <summary>
        /// 宝箱名称
        /// </summary>
        Text txtAchievementName;
        /// <summary>
        /// 宝箱进度
        /// </summary>
        Text txtProgress;
        /// <summary>
        /// 宝箱描述
        /// </summary>
        Text txtAchievementDes;

        /// <summary>
        /// 领取物品1
        /// </summary>
        Image imgRewardId01;
        /// <summary>
        /// 领取物品2
        /// </summary>
        Image imgRewardId02;
        /// <summary>
        /// 领取物品数量1
        /// </summary>
        Text txtRewardNum01;
        /// <summary>
        /// 领取物品数量2
        /// </summary>
        Text txtRewardNum02;
        /// <summary>
        /// 领取按钮
        /// </summary>
        Button btnAward;
        /// <summary>
        /// 前往按钮
        /// </summary>
        Button btnGo;
        #endregion

        /// <summary>
        /// One progress bar per category. Each is bound to a fixed Go_AchievementN object in
        /// BindController, and Go_Achievement1 goes to synthesis, not battle.
        /// </summary>
        AchieveSlider battleAchieve = new AchieveSlider();
        AchieveSlider synthesizeAchieve = new AchieveSlider();
        AchieveSlider exploreAchieve = new AchieveSlider();
        AchieveSlider heroAchieve = new AchieveSlider();
        AchieveSlider equipmentAchieve = new AchieveSlider();

        /// <summary>
        /// The owning window, kept so BtnGo_OnClick can switch its toggles.
        /// </summary>
        AchievementWin win;
        AchievementBiz biz;
        /// <summary>
        /// Must run before RefreshAchievementPoint, AddListener or RemoveListener, because those
        /// use the controls found here.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            sldTotalPoint = UGUITool.GetChildControl<Slider>(parent, "Go_AchievementPandect/Pgb_Achievement");
            txtAchievementName = UGUITool.GetChildControl<Text>(parent, "Go_AchievementPandect/Go_Name/Txt_Name");
            txtProgress = UGUITool.GetChildControl<Text>(parent, "Go_AchievementPandect/Txt_AchievementProgress");
            txtAchievementDes = UGUITool.GetChildControl<Text>(parent, "Go_AchievementPandect/Go_Description/Txt_Description");
            imgRewardId01 = UGUITool.GetChildControl<Image>(parent, "Go_AchievementPandect/Go_ItemList/Img_Icon0");
            imgRewardId02 = UGUITool.GetChildControl<Image>(parent, "Go_AchievementPandect/Go_ItemList/Img_Icon1");
            txtRewardNum01 = UGUITool.GetChildControl<Text>(parent, "Go_AchievementPandect/Go_ItemList/Txt_Num0");
            txtRewardNum02 = UGUITool.GetChildControl<Text>(parent, "Go_AchievementPandect/Go_ItemList/Txt_Num1");
            btnAward = UGUITool.GetChildControl<Button>(parent, "Go_AchievementPandect/Btn_Reward");
            btnGo = UGUITool.GetChildControl<Button>(parent, "Go_AchievementPandect/Btn_Go");

            battleAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement2").gameObject);
            exploreAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement3").gameObject);
            heroAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement4").gameObject);
            equipmentAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement5").gameObject);
            synthesizeAchieve.BindController(parent.transform.Find("Go_Layout/Go_Achievement1").gameObject);
        }

        public void Init(AchievementBiz _biz, AchievementWin _win)
        {
            biz = _biz;
            win = _win;
        }

        /// <summary>
        /// Each category bar shows its earned points against that category's total from RefQuest.
        /// currentPoint adds every entry's Value, including categories the switch ignores. For
        /// example, battle 30 of 100 and hero 20 of 50 give bars of 0.3 and 0.4 and a currentPoint
        /// of 50. With an all-category total of 200, the text reads 50/200 and the main slider
        /// 0.25.
        /// </summary>
        public void RefreshAchievementPoint(List<AchievementPoint> _categoryAchievement, int _nextPoint)
        {
            int currentPoint = 0;
            int battleAchievementPoint = RefQuest.GetAchievementPointByCategory(QuestCategory.battle);
            int exploreAchievementPoint = RefQuest.GetAchievementPointByCategory(QuestCategory.explore);
            int heroAchievementPoint = RefQuest.GetAchievementPointByCategory(QuestCategory.hero);
            int equipmentAchievementPoint = RefQuest.GetAchievementPointByCategory(QuestCategory.equipment);
            int synthesisAchievementPoint = RefQuest.GetAchievementPointByCategory(QuestCategory.synthesis);
            for (int i = 0; i < _categoryAchievement.Count; i++)
            {
                AchievementPoint achieve = _categoryAchievement[i];
                switch (achieve.Category)
                {
                    case QuestCategory.battle:
                        battleAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, battleAchievementPoint);
                        break;
                    case QuestCategory.explore:
                        exploreAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, exploreAchievementPoint);
                        break;
                    case QuestCategory.hero:
                        heroAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, heroAchievementPoint);
                        break;
                    case QuestCategory.equipment:
                        equipmentAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, equipmentAchievementPoint);
                        break;
                    case QuestCategory.synthesis:
                        synthesizeAchieve.RefreshAchievementPoint(_categoryAchievement[i].Value, synthesisAchievementPoint);
                        break;
                }
                currentPoint += _categoryAchievement[i].Value;
            }

            int totalPoint = RefQuest.GetAchievementPointByCategory(QuestCategory.all);

            txtProgress.text = StringUtil.StringBuild(currentPoint, "/", totalPoint);
            // The cast to float keeps the division fractional. Integer division would leave the
            // slider at 0 until every point was earned.
            sldTotalPoint.value = currentPoint / (float)totalPoint;

            // The reward is looked up by the next threshold; a reward with one item hides the
            // second slot.
            RefAchievementPointReward reward = RefAchievementPointReward.GetRefData(_nextPoint);
            //Get Award
            RefUniformItem item = RefUniformItem.GetRefdata(reward.rewardId[0]);
            // The first reward slot is always filled from rewardId[0]. Only the second slot
            // depends on the count, so a reward is expected to have at least one item.
            RefIcon.SetSprite(imgRewardId01, item.Icon);
            txtRewardNum01.text = reward.rewardNum[0].ToString();
            imgRewardId02.gameObject.SetActive(reward.rewardId.Count > 1);
            txtRewardNum02.gameObject.SetActive(reward.rewardId.Count > 1);

            if (reward.rewardId.Count > 1)
            {
                item = RefUniformItem.GetRefdata(reward.rewardId[1]);
                RefIcon.SetSprite(imgRewardId02, item.Icon);
                txtRewardNum02.text = reward.rewardNum[1].ToString();
            }

            txtAchievementName.text = GameMessage.GetLang(reward.chestName);
            // The threshold number is wrapped in a green color tag once it is reached, or a red
            // one otherwise. For example, 50 points against a threshold of 40 shows 40 in green,
            // and the result is passed into the localized description.
            if (currentPoint >= _nextPoint)
            {
                string strNum = string.Format("{0}{1}</color>", Constant.CatColorStringGreen, _nextPoint);
                txtAchievementDes.text = GameMessage.GetLang(reward.des, strNum);
            }
            else
            {
                string strNum = string.Format("{0}{1}</color>", Constant.CatColorStringRed, _nextPoint);
                string des = GameMessage.GetLang(reward.des);
                txtAchievementDes.text = GameMessage.GetLang(reward.des, strNum);
            }

            // Exactly one of the two buttons is visible. Award shows when the biz says a point
            // reward can be claimed, and Go shows otherwise.
            if (biz.CanGetAchievementPointReward())
            {
                btnAward.gameObject.SetActive(true);
                btnGo.gameObject.SetActive(false);
            }
            else
            {
                btnAward.gameObject.SetActive(false);
                btnGo.gameObject.SetActive(true);
            }
        }

        public void AddListener()
        {
            btnAward.onClick.AddListener(BtnGetAward_OnClick);
            btnGo.onClick.AddListener(BtnGo_OnClick);
        }

        public void RemoveListener()
        {
            btnAward.onClick.RemoveAllListeners();
            btnGo.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Checks the item stack limit before calling the biz, so no claim request is sent while
        /// the limit is exceeded.
        /// </summary>
        private void BtnGetAward_OnClick()
        {
            //背包已满的时候无法领取成就点数奖励，以免玩家把背包撑爆
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
                return;
            }
            biz.GetAchievementPointReward(GetAwardCallBack);
        }

        private void BtnGo_OnClick()
        {
            // The biz chooses the category to go to. The callback hands it to the window, which
            // switches the matching toggle and so loads that list.
            biz.GotoCompleteAchievement((QuestCategory _category) => win.OpenAchievementListByCategory(_category));
        }

        /// <summary>
        /// Redraws only the reward, description and button area, using the biz's current point
        /// total and next threshold after the claim. Category bars and the total slider are left
        /// unchanged here.
        /// </summary>
        void GetAwardCallBack(bool _isOk)
        {
            if (_isOk)
            {
            int currentPoint = biz.CurrentAchievementPoint;
            RefAchievementPointReward reward = RefAchievementPointReward.GetRefData(biz.NextAchievementAwardPoint);
            //Get Award
            RefUniformItem item = RefUniformItem.GetRefdata(reward.rewardId[0]);
            RefIcon.SetSprite(imgRewardId01, item.Icon);
            txtRewardNum01.text = reward.rewardNum[0].ToString();
            imgRewardId02.gameObject.SetActive(reward.rewardId.Count > 1);
            txtRewardNum02.gameObject.SetActive(reward.rewardId.Count > 1);

            if (reward.rewardId.Count > 1)
            {
                item = RefUniformItem.GetRefdata(reward.rewardId[1]);
                RefIcon.SetSprite(imgRewardId02, item.Icon);
                txtRewardNum02.text = reward.rewardNum[1].ToString();
            }

            txtAchievementName.text = GameMessage.GetLang(reward.chestName);
            // Uses the same green or red rule as RefreshAchievementPoint, with the new threshold
            // read again from the biz.
            if (currentPoint >= biz.NextAchievementAwardPoint)
            {
                string strNum = string.Format("{0}{1}</color>", Constant.CatColorStringGreen, biz.NextAchievementAwardPoint);
                txtAchievementDes.text = GameMessage.GetLang(reward.des, strNum);
            }
            else
            {
                string strNum = string.Format("{0}{1}</color>", Constant.CatColorStringRed, biz.NextAchievementAwardPoint);
                txtAchievementDes.text = GameMessage.GetLang(reward.des, strNum);
            }

            // After a claim, Award stays visible only if the biz reports another point reward
            // ready. Otherwise Go takes its place.
            if (biz.CanGetAchievementPointReward())
            {
                btnAward.gameObject.SetActive(true);
                btnGo.gameObject.SetActive(false);
            }
            else
            {
                btnAward.gameObject.SetActive(false);
                btnGo.gameObject.SetActive(true);
            }
            }
        }



        /// <summary>
        /// Draws one category's "current/total" text and fill. For example, 30 and 100 show 30/100
        /// with the slider at 0.3.
        /// </summary>
        class AchieveSlider
        {
            Slider sldBattle;

            Text txtPoint;

            public void BindController(GameObject _parent)
            {
                sldBattle = UGUITool.GetChildControl<Slider>(_parent, "Pgb_Achievement");
                txtPoint = UGUITool.GetChildControl<Text>(_parent, "Pgb_Achievement/Txt_Num");
            }



            public void RefreshAchievementPoint(int _current, int _total)
            {
                txtPoint.text = StringUtil.StringBuild(_current, "/", _total);
                // The cast to float keeps the fill fractional rather than an integer quotient.
                sldBattle.value = _current / (float)_total;
            }
        }
    }
    #endregion
}
