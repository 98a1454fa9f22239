/*
 * Runs the hero garrison window for one building, with all data and server requests going through
 * the BuildingStationBiz cast in AddSubscribe. InitWindowInfo draws the first state, and the biz
 * and building events redraw rewards, slots, total time and button visibility. Those handlers are
 * attached in OnAfterOpen, which needs biz already set, and detached in OnPreClose. On a start
 * request, the building's point within its current point level is recorded before the request and
 * again in the success callback. PointVariationRecorder turns the two snapshots into per-level
 * segments, which Co_PointGetShow animates on a slider before sliding the panel away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingStationWin : UIBaseWindow
{
    #region 播放动画用的结构体
    /// <summary>
    /// 播放积分获取动画用等信息数据
    /// </summary>
    public struct PointGetShow
    {
        /// <summary>
        /// startPoint and endPoint are offsets from the start of pointLevel, not cumulative totals,
        /// and totalPoint is that level's span, so point / totalPoint gives the slider fill.
        /// </summary>
        public int pointLevel;      // 建设等级
        public int startPoint;      // 起始积分
        public int endPoint;        // 结束积分
        public int totalPoint;      // 总积分

        /// <summary>
        /// 播放积分获取动画用信息结构体
        /// </summary>
        /// <param name="_pointLevel">建设等级</param>
        /// <param name="_startPoint">起始积分</param>
        /// <param name="_endPoint">结束积分</param>
        /// <param name="_totalPont">该建设等级积分上限/总积分</param>
        public PointGetShow(int _pointLevel, int _startPoint, int _endPoint, int _totalPont)
        {
            pointLevel = _pointLevel;
            startPoint = _startPoint;
            endPoint = _endPoint;
            totalPoint = _totalPont;
        }
    }
    #endregion

    #region 积分使用记录器
    /// <summary>
    /// 积分增加记录器，用于计算积分动画的变化过程
    /// </summary>
    public class PointVariationRecorder
    {
        private int buildingId;         // 建筑Id
        private int buildingLevel;      // 建筑物等级
        /// <summary>
        /// The recorded points are relative to their level: callers subtract the previous level's
        /// cumulative pointNeed before recording them.
        /// </summary>
        private int originalPoint;      // 已经添加前的积分
        private int originalLevel;      // 已经添加前的积分等级
        private int updatedPoint;       // 添加积分后的积分
        private int updatedLevel;       // 添加积分后的积分等级

        public PointVariationRecorder(int _buildingId, int _level)
        {
            buildingId = _buildingId;
            buildingLevel = _level;
        }

        /// <summary>
        /// 记录添加积分的等级和积分
        /// </summary>
        /// <param name="_pointLevel">建设等级</param>
        /// <param name="_point">已经添加（未更新）的积分</param>
        public void RecordOriginalPoint(int _pointLevel, int _point)
        {
            originalPoint = _point;
            originalLevel = _pointLevel;
        }
        /// <summary>
        /// 记录已经更新的等级和积分
        /// </summary>
        /// <param name="_pointLevel">建设等级</param>
        /// <param name="_point">已经更新过的积分</param>
        public void RecordUpdatedPoint(int _pointLevel, int _point)
        {
            updatedPoint = _point;
            updatedLevel = _pointLevel;
        }

        /// <summary>
        /// Returns false with a null queue when both snapshots match. Otherwise it enqueues one
        /// segment per level from originalLevel up to updatedLevel. The do-while guarantees at
        /// least one segment, even if updatedLevel is below originalLevel. A level of 1 or lower
        /// counts as having zero earlier points.
        /// </summary>
        public bool TryGetPointShowQueue(out Queue<PointGetShow> _pointShowQueue)
        {
            bool changed = false;

            // 添加前和添加后的积分没有变化，则直接返回不添加队列
            if (originalPoint == updatedPoint && originalLevel == updatedLevel)
            {
                changed = false;
                _pointShowQueue = null;
            }
            else
            {
                _pointShowQueue = new Queue<PointGetShow>();

                // 每一个建设等级播放一次积分动画
                //    - 建设等级是添加积分前的等级时，从添加积分前的积分开始，否则从0积分开始播放动画
                //    - 建设等级是添加积分后的等级时，添加到添加积分后的积分，否则添加到本等级的最高积分
                RefBuildingAttribute refBuild = null;
                // 增加积分需要的积分数量
                int beforeAddPointLevel = 0;
                // 获得该栋建筑的等级信息
                RefNormalBuildingRank buildingRank = RefNormalBuildingRank.GetRefData(buildingId, buildingLevel);
                int level = originalLevel;
                do
                {
                    // 搜索该建筑的积分
                    refBuild = RefBuildingAttribute.GetRefdata(buildingId, level);
                    // 获得之前等级需要的积分数
                    beforeAddPointLevel = level <= 1 ? 0 : RefBuildingAttribute.GetRefdata(buildingId, level - 1).pointNeed;
                    // 动画播放的起始积分和结束积分 = 减去积分需要的积分
                    int startPoint = (level == originalLevel) ? originalPoint : 0;
                    // Only the final level stops at updatedPoint; every earlier level fills to its
                    // full span. With cumulative pointNeed 100, 250 and 450 for levels 1–3, and a
                    // move from (1, 80) to (3, 50), the queue is (1,80,100,100), (2,0,150,150),
                    // (3,0,50,200).
                    int endPoint = (level == updatedLevel) ? updatedPoint : refBuild.pointNeed - beforeAddPointLevel;
                    _pointShowQueue.Enqueue(new BuildingStationWin.PointGetShow(level, startPoint, endPoint, refBuild.pointNeed - beforeAddPointLevel));
                    level++;
                } while (level <= updatedLevel);

                changed = true;
            }

            return changed;
        }
    }
    #endregion

    /// <summary>
    /// Slots 01–04 are station indexes 0–3 and show entries 0–3 of the biz's selected hero list.
    /// </summary>
    private HeroStationController stationSlot01;
    private HeroStationController stationSlot02;
    private HeroStationController stationSlot03;
    private HeroStationController stationSlot04;

    private Image[] imgBaseRewardArray;     // 基本积分奖励的图标  index0：积分  index1：货币
    private Text[] txtBaseRewardArray;      // 基本积分奖励的数值  index0：积分  index1：货币

    private Image imgRandomReward;          // 用于随机奖励的图标
    private Text txtRandomReward;           // 用于随机奖励的数值
    private Button btnRandomRewardHelp;     // 随机奖励帮助按钮
    

    private Toggle togStationTime01;        // 驻守时间 1
    private Toggle togStationTime02;        // 驻守时间 2
    private Toggle togStationTime03;        // 驻守时间 3
    private Button btnStationTimeDisable;   // 按钮 - 在驻守状态或收取奖励状态下不能选择驻守时间
    private Button btnStartStation;         // 按钮 - 开始驻守
    private Button btnGetReward;            // 按钮 - 收取奖励
    private Text txtStationing;             // 按钮 - 驻守中
    private Text txtStationTime;            // 驻守总时间

    private float timer = 0;                // 刷新驻守剩余时间的计时器

    /* 积分获取动画 */
    private GameObject goPointGetShow;      // 积分获取动画物体
    private Vector3 pointGetShowLocalPosition;  // 积分获取窗口的本地坐标（动画的初始位置和恢复位置）
    /// <summary>
    /// Co_PointGetShow moves the panel down 300 units, so the resting position is captured once and
    /// restored before each run and on close.
    /// </summary>
    private bool hasRecordPointGetShowPosition; // 是否已经记录了积分获取窗口的本地坐标
    private Slider sldPointGetShow;         // 积分范围
    private Text txtPointLevel;             // 当前积分范围的建设等级
    private Text txtPointGetShow;           // 积分数值
    
    /// <summary>
    /// A new recorder is created on each start click, filled before the request and completed in
    /// RequestStartStationCallBack.
    /// </summary>
    private PointVariationRecorder pointVariationRecorder;

    private BuildingStationBiz biz;

    #region 窗口事件

    /// <summary>
    /// 初始化窗口控件
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // 驻守英雄
        stationSlot01 = UGUITool.GetChildControl<HeroStationController>(gameObject, "Go_GarrisonInfo/GroupHero/GroupHero/Go_GarrisonSlot_1");
        stationSlot02 = UGUITool.GetChildControl<HeroStationController>(gameObject, "Go_GarrisonInfo/GroupHero/GroupHero/Go_GarrisonSlot_2");
        stationSlot03 = UGUITool.GetChildControl<HeroStationController>(gameObject, "Go_GarrisonInfo/GroupHero/GroupHero/Go_GarrisonSlot_3");
        stationSlot04 = UGUITool.GetChildControl<HeroStationController>(gameObject, "Go_GarrisonInfo/GroupHero/GroupHero/Go_GarrisonSlot_4");

        // 奖励信息
        imgBaseRewardArray = new Image[2];
        // Reward slot i reads children of Go_Reward_{i+1}: index 0 is the point reward, index 1
        // the currency.
        for (int i = 0; i < imgBaseRewardArray.Length; i++)
        {
            imgBaseRewardArray[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_GarrisonInfo/Go_StaticReward/Go_Reward_{0}/Img_Icon", i + 1));
        }
        txtBaseRewardArray = new Text[2];
        for (int i = 0; i < txtBaseRewardArray.Length; i++)
        {
            txtBaseRewardArray[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_GarrisonInfo/Go_StaticReward/Go_Reward_{0}/Text_Num", i + 1));
        }
        imgRandomReward = UGUITool.GetChildControl<Image>(gameObject, "Go_GarrisonInfo/Go_RandomReward/Go_Reward_1/Img_Icon");
        txtRandomReward = UGUITool.GetChildControl<Text>(gameObject, "Go_GarrisonInfo/Go_RandomReward/Go_Reward_1/Text_Num");
        btnRandomRewardHelp = UGUITool.GetChildControl<Button>(gameObject, "Go_GarrisonInfo/Go_RandomReward/Btn_Help");

        // 驻守时间
        togStationTime01 = UGUITool.GetChildControl<Toggle>(gameObject, "Go_GarrisonInfo/Go_ToggleList/Toggle_04");
        // Through their value-changed handlers, the three toggles select StationType Short, Medium
        // and Long in that order.
        togStationTime02 = UGUITool.GetChildControl<Toggle>(gameObject, "Go_GarrisonInfo/Go_ToggleList/Toggle_08");
        togStationTime03 = UGUITool.GetChildControl<Toggle>(gameObject, "Go_GarrisonInfo/Go_ToggleList/Toggle_12");
        btnStationTimeDisable = UGUITool.GetChildControl<Button>(gameObject, "Go_GarrisonInfo/Go_ToggleList/Go_TipTrigger");
        txtStationTime = UGUITool.GetChildControl<Text>(gameObject, "Go_GarrisonInfo/Go_CostTime/Text_CostTime");

        // 按钮
        btnStartStation = UGUITool.GetChildControl<Button>(gameObject, "Go_GarrisonInfo/Go_Btn/Btn_Garrison");
        btnGetReward = UGUITool.GetChildControl<Button>(gameObject, "Go_GarrisonInfo/Go_Btn/Btn_GetReward");
        txtStationing = UGUITool.GetChildControl<Text>(gameObject, "Go_GarrisonInfo/Go_Btn/Text_Garrisoning");
        
        // 积分获取动画
        goPointGetShow = transform.Find("Go_Point").gameObject;     // 这个获取需要包含未激活的GameObject，因此用Find不能用GetChildControl
        sldPointGetShow = UGUITool.GetChildControl<Slider>(gameObject, "Go_Point/Sld_Point");
        txtPointLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Point/Go_Level/Txt_level");
        txtPointGetShow = UGUITool.GetChildControl<Text>(gameObject, "Go_Point/Go_Num/Txt_Now");
    }

    /// <summary>
    /// 设置窗口属性
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Keeps the points panel hidden until Co_PointGetShow turns it on.
        goPointGetShow.SetActive(false);
    }
    
    /// <summary>
    /// 添加事件监听
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The window must be opened with a BuildingStationBiz; any other biz type makes this cast
        // throw InvalidCastException.
        biz = (BuildingStationBiz)windowBiz;

        InitWindowInfo();
    }

    /// <summary>
    /// 显示窗口后添加控件激活事件
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnRandomRewardHelp.onClick.AddListener(BtnRandomRewardHelp_OnClick);
        
        // 驻守时间
        togStationTime01.onValueChanged.AddListener(TogStationTime01_OnValueChange);
        togStationTime02.onValueChanged.AddListener(TogStationTime02_OnValueChange);
        togStationTime03.onValueChanged.AddListener(TogStationTime03_OnValueChange);
        btnStationTimeDisable.onClick.AddListener(BtnStationTimeDisable_OnClick);

        // 开始驻守按钮，收取奖励按钮
        btnStartStation.onClick.AddListener(BtnStartStation_OnClick);
        btnGetReward.onClick.AddListener(BtnGetReward_OnClick);

        // biz事件
        biz.SwitchStationTimeEvent += DrawBaseReward;
        biz.SwitchStationTimeEvent += DrawRandomReward;
        biz.SwitchStationTimeEvent += DrawStationTotalTime;

        biz.buildingData.BuildingStationStateChangeEvent += RefreshStationState;
        biz.buildingData.BuildingStationStateChangeEvent += DrawStationTotalTime;

        biz.StationHeroesCountChangeEvent += DrawBaseReward;
        biz.StationHeroesCountChangeEvent += DrawRandomReward;
        biz.StationHeroesCountChangeEvent += RefreshStationHeroes;
    }

    /// <summary>
    /// 关闭窗口后移除控件激活事件
    /// </summary>
    protected override void OnPreClose()
    {
        btnRandomRewardHelp.onClick.RemoveAllListeners();
        
        // 驻守时间
        togStationTime01.onValueChanged.RemoveAllListeners();
        togStationTime02.onValueChanged.RemoveAllListeners();
        togStationTime03.onValueChanged.RemoveAllListeners();
        btnStationTimeDisable.onClick.RemoveAllListeners();

        // 开始驻守按钮，收取奖励按钮
        btnStartStation.onClick.RemoveAllListeners();
        btnGetReward.onClick.RemoveAllListeners();

        // 移除biz事件
        biz.SwitchStationTimeEvent -= DrawBaseReward;
        biz.SwitchStationTimeEvent -= DrawRandomReward;
        biz.SwitchStationTimeEvent -= DrawStationTotalTime;

        biz.buildingData.BuildingStationStateChangeEvent -= RefreshStationState;
        biz.buildingData.BuildingStationStateChangeEvent -= DrawStationTotalTime;

        biz.StationHeroesCountChangeEvent -= DrawBaseReward;
        biz.StationHeroesCountChangeEvent -= DrawRandomReward;
        biz.StationHeroesCountChangeEvent -= RefreshStationHeroes;

        // 关闭积分获取窗口动画
        StopCoroutine("Co_PointGetShow");
        if (hasRecordPointGetShowPosition)
            goPointGetShow.transform.localPosition = pointGetShowLocalPosition;
        goPointGetShow.SetActive(false);

        base.OnPreClose();
    }

    /// <summary>
    /// 关闭窗口后事件
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 每帧刷新
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // 驻守或收取时，每秒刷新一次剩余驻守时间
        if (biz.stationState == BuildingStationState.Stationing)
        {
            // Only the Stationing state counts down here; DrawStationTotalTime handles the Vacant
            // and Award texts.
            timer += Time.deltaTime;
            if (timer > 1f)
            {
                // The timer resets to zero instead of subtracting one second, so any surplus is
                // dropped and each refresh comes slightly more than a second after the last.
                timer = 0f;
                txtStationTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(biz.stationReduceTime);

                // The dot suffix follows the remaining seconds: 9 gives "...", 8 gives ".", 7
                // gives "..", and 6 gives "..." again.
                int suffix = biz.stationReduceTime % 3;
                txtStationing.text = StringUtil.StringBuild(GameMessage.GetLang("$Win_BuildingStation_13"), suffix == 0 ? "..." : suffix == 1 ? ".." : ".");
            }
        }
    }

    #endregion

    #region 控件事件

    // 选择驻守时间回调
    private void TogStationTime01_OnValueChange(bool _value)
    {
        // The false notification from a toggle being turned off is ignored, so only the newly
        // selected toggle calls SwitchStationType.
        if (_value) biz.SwitchStationType(StationType.Short);
    }
    private void TogStationTime02_OnValueChange(bool _value)
    {
        if (_value) biz.SwitchStationType(StationType.Medium);
    }
    private void TogStationTime03_OnValueChange(bool _value)
    {
        if (_value) biz.SwitchStationType(StationType.Long);
    }
    private void BtnStationTimeDisable_OnClick()
    {
        // This button is active only when the time toggles are not interactable (see
        // RefreshStationState), and its click explains why.
        GameMessage.TipsMessage(GameMessage.GetLang("GarrisoningTip"), 200f, 1f);//驻守中或驻守奖励下不能选择驻守时间
    }

    // 开始驻守按钮回调
    private void BtnStartStation_OnClick()
    {
        // Only failure code 1 has a tip; any other failure code returns with no feedback.
        int pointStatus = 0;
        if (!biz.CheckStationable(out pointStatus))
        {
            switch (pointStatus)
            {
                case 1:                
                    GameMessage.TipsMessage(GameMessage.GetLang("PleaseSelectAHeroToStationed"), 200f, 1f);//“请选择驻守英雄！”
                    break;
            }
        }
        else
        {
            // Snapshots the point before the request, relative to the current level. For example,
            // at pointLevel 3 with level 2's pointNeed at 250 and point 300, the recorded value is
            // 50.
            pointVariationRecorder = new PointVariationRecorder(biz.buildingData.buildingId, biz.buildingData.level.Value);
            int beforeLevelGetPoint = (biz.buildingData.pointLevel <= 1) ? 0 : RefBuildingAttribute.GetRefdata(biz.buildingData.buildingId, biz.buildingData.pointLevel - 1).pointNeed;   // 升级所需积分
            pointVariationRecorder.RecordOriginalPoint(biz.buildingData.pointLevel, (biz.buildingData.point - beforeLevelGetPoint));
            
            biz.RequestStartStation(RequestStartStationCallBack);
        }
    }

    // 收取驻守奖励按钮回调
    private void BtnGetReward_OnClick()
    {
        biz.RequestGetReward(RequestGetRewardCallBack);
    }
    private void BtnRandomRewardHelp_OnClick()
    {
        // The random-reward help window gets its own biz, built from the reward pool and this
        // building's data.
        BuildingStationRandomRewardBiz randomRewardBiz = new BuildingStationRandomRewardBiz(biz.QueryRandomRewardPool(), biz.buildingData);
        Singleton<UIWindowController>.Instance.OpenWindow("BuildingStationRandomRewardWin", randomRewardBiz, null);
    }

    private void RequestStartStationCallBack(bool _ok)
    {
        if (_ok)
        {
            // 记录添加后的积分
            int beforeLevelGetPoint = (biz.buildingData.pointLevel <= 1) ? 0 : RefBuildingAttribute.GetRefdata(biz.buildingData.buildingId, biz.buildingData.pointLevel - 1).pointNeed;   // 升级所需积分
            // Converts the point the same way as the start click, reading biz.buildingData as it
            // stands in the callback. If the point and level are unchanged by then,
            // TryGetPointShowQueue returns false and no animation plays.
            pointVariationRecorder.RecordUpdatedPoint(biz.buildingData.pointLevel, (biz.buildingData.point - beforeLevelGetPoint));
            // 获得积分动画队列
            Queue<PointGetShow> pointShowQueue;
            if (pointVariationRecorder.TryGetPointShowQueue(out pointShowQueue))
                StartCoroutine("Co_PointGetShow", pointShowQueue);
        }
    }
    private void RequestGetRewardCallBack(bool _ok)
    {
        if (_ok)
        {
        }
    }

    #endregion

    #region 刷新控件
    // 初始化驻守界面
    private void InitWindowInfo()
    {
        // 驻守英雄
        bool isUnLock01 = BuildingStationBiz.IsStationIndexUnLock(0, biz.buildingData.buildingId, biz.buildingData.level.Value);
        bool isUnLock02 = BuildingStationBiz.IsStationIndexUnLock(1, biz.buildingData.buildingId, biz.buildingData.level.Value);
        bool isUnLock03 = BuildingStationBiz.IsStationIndexUnLock(2, biz.buildingData.buildingId, biz.buildingData.level.Value);
        bool isUnLock04 = BuildingStationBiz.IsStationIndexUnLock(3, biz.buildingData.buildingId, biz.buildingData.level.Value);
        // Each slot gets the biz, its index and whether the building's current level unlocks that
        // index.
        stationSlot01.Init(biz, 0, isUnLock01);
        stationSlot02.Init(biz, 1, isUnLock02);
        stationSlot03.Init(biz, 2, isUnLock03);
        stationSlot04.Init(biz, 3, isUnLock04);

        DrawBaseReward();
        DrawRandomReward();
        DrawStationTotalTime();

        RefreshStationState();
        RefreshStationHeroes();

        // These assignments run from AddSubscribe, before OnAfterOpen adds the toggle listeners,
        // so setting the initial selection does not call SwitchStationType.
        togStationTime01.isOn = (biz.stationType == StationType.Short);
        togStationTime02.isOn = (biz.stationType == StationType.Medium);
        togStationTime03.isOn = (biz.stationType == StationType.Long);
    }

    // 刷新基础奖励
    private void DrawBaseReward()
    {
        // 积分
        int pointReward = biz.QueryActualPointReward();
        // A point reward of zero or less hides both the point icon and its number.
        if (pointReward > 0)
        {
            imgBaseRewardArray[0].gameObject.SetActive(true);
            txtBaseRewardArray[0].gameObject.SetActive(true);
            txtBaseRewardArray[0].text = pointReward.ToString();
        }
        else
        {
            imgBaseRewardArray[0].gameObject.SetActive(false);
            txtBaseRewardArray[0].gameObject.SetActive(false);
        }
            

        // 货币 - 目前使用RewardStruct的Id作为UniformItem的id，活动怪物掉落item也是使用的这套id系统
        RewardStruct currencyReward = biz.QueryCurrencyReward();
        // The currency reward's Id is looked up as a RefUniformItem to get its icon sprite.
        RefUniformItem refUniItem = RefUniformItem.GetRefdata(currencyReward.Id);
        RefIcon.SetSprite(imgBaseRewardArray[1], refUniItem.Icon);
        txtBaseRewardArray[1].text = currencyReward.Count.ToString();
    }

    // 刷新随机奖励
    private void DrawRandomReward()
    {
        // With no heroes selected, the text shows "0~0" without reading the config, which is keyed
        // by hero count and the station type as an int.
        if (biz.selectedHeroCount > 0)
        {
            RefBuildingRandomRewardConfig refRandomReward = RefBuildingRandomRewardConfig.GetRefdata(biz.selectedHeroCount, (int)biz.stationType);
            txtRandomReward.text = StringUtil.StringBuild(refRandomReward.rewardMin, "~", refRandomReward.rewardMax);
        }
        else
        {
            txtRandomReward.text = StringUtil.StringBuild(0, "~", 0);
        }
    }

    // 刷新驻守总时间
    private void DrawStationTotalTime()
    {
        // Stationing is not handled here, so the text keeps whatever Update last wrote. Award
        // shows zero, and Vacant shows the selected station time.
        switch (biz.stationState)
        {
            case BuildingStationState.Award: txtStationTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(0); break;
            case BuildingStationState.Vacant: txtStationTime.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)biz.stationTime); break;
        }
    }

    // 刷新驻守英雄（上阵更新UpdateFight）
    private void RefreshStationHeroes()
    {
        List<int> heroList = biz.QuerySelectedHeroList();

        // Positions past the end of the list get 0. For example, with two selected heroes, slots
        // 03 and 04 receive 0.
        stationSlot01.StationHero(heroList.Count <= 0 ? 0 : heroList[0]);
        stationSlot02.StationHero(heroList.Count <= 1 ? 0 : heroList[1]);
        stationSlot03.StationHero(heroList.Count <= 2 ? 0 : heroList[2]);
        stationSlot04.StationHero(heroList.Count <= 3 ? 0 : heroList[3]);
    }

    // 刷新驻守状态
    private void RefreshStationState()
    {
        // 驻守时间选择按钮，未驻守可选，驻守或驻守奖励不可选
        togStationTime01.interactable = (biz.stationState == BuildingStationState.Vacant);
        togStationTime02.interactable = (biz.stationState == BuildingStationState.Vacant);
        togStationTime03.interactable = (biz.stationState == BuildingStationState.Vacant);
        // The tip button is active exactly when the toggles are not interactable.
        btnStationTimeDisable.gameObject.SetActive(biz.stationState != BuildingStationState.Vacant);
        
        // 开始驻守按钮（未驻守时显示）
        btnStartStation.gameObject.SetActive(biz.stationState == BuildingStationState.Vacant);
        // 收取奖励按钮（奖励收取时显示）
        btnGetReward.gameObject.SetActive(biz.stationState == BuildingStationState.Award);
        // 驻守中（驻守中显示）
        txtStationing.gameObject.SetActive(biz.stationState == BuildingStationState.Stationing);
    }

    #endregion
    

    #region 积分提示动画

    // 获取积分提示动画
    IEnumerator Co_PointGetShow(Queue<PointGetShow> _pointShowQueue)
    {
        // 记录积分动画窗口的初始位置
        if (!hasRecordPointGetShowPosition)
        {
            // The panel's position is recorded only once. Every run, and OnPreClose, restores it,
            // because the previous run may have ended 300 units lower.
            pointGetShowLocalPosition = goPointGetShow.transform.localPosition;
            hasRecordPointGetShowPosition = true;
        }
        goPointGetShow.transform.localPosition = pointGetShowLocalPosition;
        goPointGetShow.SetActive(true);

        // 积分动画窗口基础实现
        float slideTime = 0.8f / _pointShowQueue.Count;
        float timer = 0f;
        PointGetShow pointShow = _pointShowQueue.Dequeue();

        float point = pointShow.startPoint;
        txtPointLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), pointShow.pointLevel);//"Lv."

        while (timer < slideTime)
        {
            timer += Time.deltaTime;
            // When a segment's time runs out and more remain, the timer resets and the next
            // segment starts from its own startPoint. The loop ends only after the last segment's
            // time has elapsed.
            if(timer > slideTime && _pointShowQueue.Count > 0)
            {
                timer = 0f;
                pointShow = _pointShowQueue.Dequeue();

                point = pointShow.startPoint;
                txtPointLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), pointShow.pointLevel);//"Lv."
            }

            // At half of a segment's time, (2,0,150,150) gives point 75, the text "75/150" and a
            // slider value of 0.5.
            point = Mathf.Lerp(pointShow.startPoint, pointShow.endPoint, Mathf.Clamp01(timer / slideTime));
            txtPointGetShow.text = StringUtil.StringBuild((int)point, "/", pointShow.totalPoint);
            sldPointGetShow.value = point / pointShow.totalPoint;
            
            yield return null;
        }

        // 积分动画窗口结束动画，在积分动画执行完毕后执行
        yield return new WaitForSeconds(1.5f);

        Vector3 startPosition = goPointGetShow.transform.localPosition;
        // The panel slides 300 local units down over about one second, with the timer clamped to
        // one so it lands exactly on endPosition.
        Vector3 endPosition = goPointGetShow.transform.localPosition - new Vector3(0, 300, 0);
        timer = 0;

        while(timer < 1)
        {
            timer += Time.deltaTime;
            goPointGetShow.transform.localPosition = Vector3.Lerp(startPosition, endPosition, Mathf.Clamp01(timer));
            yield return null;
        }

        // The panel is hidden at its lowered position; the next run or OnPreClose puts it back.
        goPointGetShow.SetActive(false);
    }

    #endregion
}
