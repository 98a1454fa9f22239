/*
 * Runs the quest window. Child controls are looked up once. On each open the window reads the
 * shared QuestBiz, picks the main-line or daily tab and asks the biz to load that tab's quests.
 * The load callback then fills the scroll list, the tab mark and the red points. While the window
 * is open, building and home camera input are blocked, and both are restored on close. The nested
 * LivenessPanel draws the daily liveness bar and five reward chests, and a clicked chest is either
 * claimed or previewed. Button listeners and biz events are added after open and removed before
 * close, in matching pairs.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;




/// <summary>
/// 任务窗口
/// </summary>
public class QuestWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Cast from windowBiz in AddSubscribe. Every handler below reads it, so none of them can run
    /// before that cast.
    /// </summary>
    private QuestBiz biz;

    /// <summary>
    /// Tab buttons. Their handlers re-request the quest list instead of switching the view
    /// directly.
    /// </summary>
    private Button btnMainLine;
    private Button btnDaily;

    /// <summary>
    /// Checkmarks showing which tab is selected. Only a successful request callback turns one on.
    /// </summary>
    private Image imgMainLineMask;
    private Image imgDailyMask;

    /// <summary>
    /// Red dots shown while the biz reports a claimable main-line or daily award. They are set in
    /// RefreshRedPoint.
    /// </summary>
    private Image imgRedPointMainLine;
    private Image imgRedPointDaily;

    /// <summary>
    /// 日常任务Icon
    /// </summary>
    private Image imgDailyIcon;
    /// <summary>
    /// 日常任务解锁
    /// </summary>
    private Image imgDailyUnLock;
    /// <summary>
    /// 日常任务解锁
    /// </summary>
    private Text txtDailyUnLock;

    /// <summary>
    /// 日常活跃面板
    /// </summary>
    private GameObject goDailyLiveness;
    /// <summary>
    /// Main-line tip dialog. It is shown instead of the liveness dialog while the main-line tab is
    /// selected.
    /// </summary>
    private GameObject goMainLineTip;

    private LivenessPanel livenessPanel;

    /// <summary>
    /// One list serves both tabs. RefreshContent refills it with the biz and a list of quest ids.
    /// </summary>
    private QuestScrollRect scrollRect;

    private Button btnBack;

    /// <summary>
    /// Every control is found by a fixed hierarchy path. The two dialog children must exist,
    /// because .gameObject on a null Find result throws.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnMainLine = UGUITool.GetChildControl<Button>(gameObject, "Go_Quest/Go_ButtonList/Btn_MainLine");
        btnDaily = UGUITool.GetChildControl<Button>(gameObject, "Go_Quest/Go_ButtonList/Btn_Daily");
        imgMainLineMask = UGUITool.GetChildControl<Image>(gameObject, "Go_Quest/Go_ButtonList/Btn_MainLine/Checkmark");
        imgDailyMask = UGUITool.GetChildControl<Image>(gameObject, "Go_Quest/Go_ButtonList/Btn_Daily/Checkmark");
        imgRedPointMainLine = UGUITool.GetChildControl<Image>(gameObject, "Go_Quest/Go_ButtonList/Btn_MainLine/Img_RedPoint");
        imgRedPointDaily = UGUITool.GetChildControl<Image>(gameObject, "Go_Quest/Go_ButtonList/Btn_Daily/Img_RedPoint");
        imgDailyIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Quest/Go_ButtonList/Btn_Daily/Img_Icon");
        imgDailyUnLock = UGUITool.GetChildControl<Image>(gameObject, "Go_Quest/Go_ButtonList/Btn_Daily/Img_Lock");
        txtDailyUnLock = UGUITool.GetChildControl<Text>(gameObject, "Go_Quest/Go_ButtonList/Btn_Daily/Go_LabelLayout/Txt_Unlock");
        goDailyLiveness = transform.Find("Go_Dialog/Go_DailyQuestDialogBox").gameObject;
        goMainLineTip = transform.Find("Go_Dialog/Go_MainQuestDialogBox").gameObject;
        // The panel is a plain object bound to the daily dialog here. Its biz is only set later,
        // in InitWindowinfo.
        livenessPanel = new LivenessPanel();
        livenessPanel.BindController(goDailyLiveness);
        scrollRect = UGUITool.GetChildControl<QuestScrollRect>(gameObject, "Go_Quest/Go_QuestList/Go_ScrollRect");
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The liveness dialog stays hidden until a daily request succeeds, so a failed load or a
        // main-line load never shows it.
        goDailyLiveness.SetActive(false);
        // Buildings and the home camera stop taking input while the window is open. OnPreClose
        // sets both back to true.
        BuildingController.IsAllBuildingAcceptInput = false;
        HomeCameraMgr.Instance.IsAcceptOperation = false;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz must be assigned before InitWindowinfo, which reads it and hands it to the liveness
        // panel.
        biz = (QuestBiz)windowBiz;
        InitWindowinfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnMainLine.onClick.AddListener(BtnMainLine_OnClick);
        btnDaily.onClick.AddListener(BtnDaily_OnClick);
        btnBack.onClick.AddListener(BtnBack_OnClick);
        // The chest buttons get their listeners together with the window's own, and lose them
        // together in OnPreClose.
        livenessPanel.Add();
        // Liveness updates redraw the bar and chests. A quest award event refreshes the red
        // points.
        biz.DailyLivenessUpdateEvent += UpdateDailyLiveness;
        biz.GetQuestAwardEvent += RefreshRedPoint;
    }

    protected override void OnPreClose()
    {
        BuildingController.IsAllBuildingAcceptInput = true;
        HomeCameraMgr.Instance.IsAcceptOperation = true;
        // RemoveAllListeners clears every runtime listener on these buttons, not only the ones
        // added in OnAfterOpen.
        btnMainLine.onClick.RemoveAllListeners();
        btnDaily.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        livenessPanel.Remove();
        // Stops the chest effects so none keep playing after the window closes.
        livenessPanel.StopEffect();
        biz.DailyLivenessUpdateEvent -= UpdateDailyLiveness;
        biz.GetQuestAwardEvent -= RefreshRedPoint;
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// The view only changes in the callback, so a failed request leaves the current tab as it was.
    /// </summary>
    private void BtnMainLine_OnClick()
    {
        biz.RequestInitMainLineQuest(RequestMainLineQuestCallBack);
    }

    private void BtnDaily_OnClick()
    {
        biz.RequestInitDailyQuest(RequestDailyQuestCallBack);
    }

    private void BtnBack_OnClick()
    {
        // Closes this window first, then reopens the windows that belong to the current main stage
        // area. An area with no case here opens nothing.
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

    /// <summary>
    /// On success this shows the main-line list and tip and hides the liveness dialog. On failure
    /// it only logs, and the view is left unchanged.
    /// </summary>
    private void RequestMainLineQuestCallBack(bool _ok)
    {
        if (_ok)
        {
            // Chest effects belong to the daily dialog, which is hidden a few steps below.
            livenessPanel.StopEffect();
            List<int> questList = biz.GetMainLineQuestList();
            scrollRect.RefreshContent(biz, questList);
            goMainLineTip.SetActive(true);
            goDailyLiveness.SetActive(false);
            imgMainLineMask.gameObject.SetActive(true);
            imgDailyMask.gameObject.SetActive(false);
            RefreshRedPoint();
        }
        else
        {
            CatDebugger.Log(string.Format("请求主线任务失败"));
        }
    }

    /// <summary>
    /// Daily counterpart of RequestMainLineQuestCallBack. It also redraws the liveness bar and
    /// chests before the red points, since it shows the dialog they live in.
    /// </summary>
    private void RequestDailyQuestCallBack(bool _ok)
    {
        if (_ok)
        {
            List<int> questList = biz.GetDailyQuestList();
            scrollRect.RefreshContent(biz,questList);
            goMainLineTip.SetActive(false);
            goDailyLiveness.SetActive(true);
            imgMainLineMask.gameObject.SetActive(false);
            imgDailyMask.gameObject.SetActive(true);
            UpdateDailyLiveness();
            RefreshRedPoint();
        }
        else
        {
            CatDebugger.Log(string.Format("请求日常任务失败"));
        }
    }

    /// <summary>
    /// 初始化窗口信息
    /// </summary>
    private void InitWindowinfo()
    {
        // Daily quests unlock once team level reaches TeamLevelNeed. For example, a need of 10 at
        // level 9 shows the lock icon and the unlock text with 10 filled in.
        RefFunctionOpen refFuncData = RefFunctionOpen.GetRefData((int)FunctionOpen.DailyQuest);
        bool isOpen= Singleton<CharacterMgr>.Instance.TeamLevel.Value >= refFuncData.TeamLevelNeed;
        imgDailyIcon.gameObject.SetActive(isOpen);
        imgDailyUnLock.gameObject.SetActive(!isOpen);
        if (isOpen)
        {
            txtDailyUnLock.gameObject.SetActive(false);
        }
        else 
        {
            txtDailyUnLock.gameObject.SetActive(true);
            txtDailyUnLock.text = GameMessage.GetLang("UnlockDaily", refFuncData.TeamLevelNeed);
        }
        // The panel gets its biz here, before any request callback can redraw it or a chest can be
        // claimed.
        livenessPanel.Init(biz);

        if (isOpen)
        {
            // The unlocked tab is moved to the first sibling position. A locked Daily button is
            // set to ignore raycasts instead.
            btnDaily.transform.SetAsFirstSibling();
            UGUITool.AcceptRaycast(btnDaily.gameObject);
        }
        else
        {
            btnMainLine.transform.SetAsFirstSibling();
            UGUITool.IgnoreRaycast(btnDaily.gameObject);
        }

        QuestBiz.ViewType vType;

        // A VType already stored on the biz is reused. With None and daily unlocked, Daily is
        // chosen unless only the main line has a claimable award. For example, main-line claimable
        // and daily not gives MainLine, while nothing claimable gives Daily.
        if (biz.VType == QuestBiz.ViewType.None)
        {
            if (isOpen)
            {
                vType = (biz.CanMainLineAward()==false || biz.CanDailyAward()) ? QuestBiz.ViewType.Daily: QuestBiz.ViewType.MainLine;
            }
            else
            {
                vType = QuestBiz.ViewType.MainLine;
            }
        }
        else
        {
            vType = biz.VType;
        }

        // The list and both tab marks are cleared, so nothing stale shows until a request callback
        // fills them.
        scrollRect.HideContent();

        imgMainLineMask.gameObject.SetActive(false);
        imgDailyMask.gameObject.SetActive(false);

        // Any other ViewType sends no request, and the list stays hidden.
        switch (vType)
        {
            case QuestBiz.ViewType.Daily:
                biz.RequestInitDailyQuest(RequestDailyQuestCallBack);
                break;
            case QuestBiz.ViewType.MainLine:
                biz.RequestInitMainLineQuest(RequestMainLineQuestCallBack);
                break;
        }
    }

    private void UpdateDailyLiveness()
    {
        int liveness = biz.GetDailyLiveness();
        // GotLivenessPoint is passed as the claimed value that UpdateLiveness compares with each
        // chest's point.
        livenessPanel.UpdateLiveness(liveness, biz.GotLivenessPoint);
    }

    /// <summary>
    /// Both red points follow the biz's claimable state, whichever tab is shown.
    /// </summary>
    private void RefreshRedPoint() 
    {
        imgRedPointMainLine.gameObject.SetActive(biz.CanMainLineAward());
        imgRedPointDaily.gameObject.SetActive(biz.CanDailyAward());
    }

    /// <summary>
    /// Acts like the back button and returns true only while the window is Opened. In any other
    /// state Escape is reported as not handled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plain helper, not a component. BindController must run before Add, Remove, StopEffect or
    /// UpdateLiveness, and Init must run before any chest is claimed.
    /// </summary>
    public class LivenessPanel
    {
        private GameObject parent;

        private Text txtCurrentLiveness;
        private Slider sldLiveness;

        private Button btnLiveness01;
        private Button btnLiveness02;
        private Button btnLiveness03;
        private Button btnLiveness04;
        private Button btnLiveness05;

        private ImageEffect imgEffect01;
        private ImageEffect imgEffect02;
        private ImageEffect imgEffect03;
        private ImageEffect imgEffect04;
        private ImageEffect imgEffect05;

        /// <summary>
        /// Cached by UpdateLiveness and read by the click handlers. Until the first update all are
        /// false, so any click only opens a preview.
        /// </summary>
        bool canChestAward01 = false;
        bool canChestAward02 = false;
        bool canChestAward03 = false;
        bool canChestAward04 = false;
        bool canChestAward05 = false;

        QuestBiz biz;

        public void BindController(GameObject _parent)
        {
            parent = _parent;

            txtCurrentLiveness = UGUITool.GetChildControl<Text>(parent, "Go_ActivityPoint/Txt_Num");
            sldLiveness = UGUITool.GetChildControl<Slider>(parent, "Pgb_Quest");

            // Chest n uses config id n but child Go_Reward(n-1). For example, id 1 maps to
            // Go_Reward0.
            btnLiveness01 = UGUITool.GetChildControl<Button>(parent, "Go_QuestRewardList/Go_Reward0/Btn_Reward");
            btnLiveness02 = UGUITool.GetChildControl<Button>(parent, "Go_QuestRewardList/Go_Reward1/Btn_Reward");
            btnLiveness03 = UGUITool.GetChildControl<Button>(parent, "Go_QuestRewardList/Go_Reward2/Btn_Reward");
            btnLiveness04 = UGUITool.GetChildControl<Button>(parent, "Go_QuestRewardList/Go_Reward3/Btn_Reward");
            btnLiveness05 = UGUITool.GetChildControl<Button>(parent, "Go_QuestRewardList/Go_Reward4/Btn_Reward");

            imgEffect01 = UGUITool.GetChildControl<ImageEffect>(parent, "Go_QuestRewardList/Go_Reward0/Img_Icon");
            imgEffect02 = UGUITool.GetChildControl<ImageEffect>(parent, "Go_QuestRewardList/Go_Reward1/Img_Icon");
            imgEffect03 = UGUITool.GetChildControl<ImageEffect>(parent, "Go_QuestRewardList/Go_Reward2/Img_Icon");
            imgEffect04 = UGUITool.GetChildControl<ImageEffect>(parent, "Go_QuestRewardList/Go_Reward3/Img_Icon");
            imgEffect05 = UGUITool.GetChildControl<ImageEffect>(parent, "Go_QuestRewardList/Go_Reward4/Img_Icon");
        }

        public void Init(QuestBiz _biz)
        {
            biz = _biz;
        }

        public void SetActive(bool _active)
        { 
        
        }

        public void Add()
        {
            btnLiveness01.onClick.AddListener(BtnLivenessAward01_OnClick);
            btnLiveness02.onClick.AddListener(BtnLivenessAward02_OnClick);
            btnLiveness03.onClick.AddListener(BtnLivenessAward03_OnClick);
            btnLiveness04.onClick.AddListener(BtnLivenessAward04_OnClick);
            btnLiveness05.onClick.AddListener(BtnLivenessAward05_OnClick);
        }

        public void Remove()
        {
            btnLiveness01.onClick.RemoveAllListeners();
            btnLiveness02.onClick.RemoveAllListeners();
            btnLiveness03.onClick.RemoveAllListeners();
            btnLiveness04.onClick.RemoveAllListeners();
            btnLiveness05.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Unlike DrawChestState, these Stop calls name no effect.
        /// </summary>
        public void StopEffect() 
        {
            Singleton<SFXPlay>.Instance.Stop(imgEffect01.gameObject);
            Singleton<SFXPlay>.Instance.Stop(imgEffect02.gameObject);
            Singleton<SFXPlay>.Instance.Stop(imgEffect03.gameObject);
            Singleton<SFXPlay>.Instance.Stop(imgEffect04.gameObject);
            Singleton<SFXPlay>.Instance.Stop(imgEffect05.gameObject);
        }

        /// <summary>
        /// Draws the bar and the five chests from current liveness and the claimed value. If the
        /// chest points were 20, 40, 60, 80 and 100, current 50 sets the slider to 0.5. With
        /// claimed 20, chest 1 is grayed and disabled and chest 2 is claimable (50 ≥ 40, 20 ≥ 20,
        /// 20 &lt; 40). Chests 3 to 5 stay clickable but only preview.
        /// </summary>
        public void UpdateLiveness(int _current,int _gotAward)
        { 
            RefDailyPointReward ref1 = RefDailyPointReward.GetRefData(1);
            RefDailyPointReward ref2 = RefDailyPointReward.GetRefData(2);
            RefDailyPointReward ref3 = RefDailyPointReward.GetRefData(3);
            RefDailyPointReward ref4 = RefDailyPointReward.GetRefData(4);
            RefDailyPointReward ref5 = RefDailyPointReward.GetRefData(5);

            txtCurrentLiveness.text = _current.ToString();
            // The float cast keeps the fraction. Integer division would give 0 for any current
            // below chest 5's point.
            float slidValue = (float)_current / ref5.dailyPoint;
            sldLiveness.value = slidValue;

            // A chest is claimable only when liveness has reached its point and the claimed value
            // has reached the previous chest's point but not its own. This makes chests claim in
            // order.
            canChestAward01 = _current >= ref1.dailyPoint && _gotAward < ref1.dailyPoint;
            canChestAward02 = _current >= ref2.dailyPoint && _gotAward >= ref1.dailyPoint && _gotAward < ref2.dailyPoint;
            canChestAward03 = _current >= ref3.dailyPoint && _gotAward >= ref2.dailyPoint && _gotAward < ref3.dailyPoint;
            canChestAward04 = _current >= ref4.dailyPoint && _gotAward >= ref3.dailyPoint && _gotAward < ref4.dailyPoint;
            canChestAward05 = _current >= ref5.dailyPoint && _gotAward >= ref4.dailyPoint && _gotAward < ref5.dailyPoint;

            // The third argument grays out a chest once the claimed value reaches its point.
            DrawChestState(imgEffect01, btnLiveness01, _gotAward >= ref1.dailyPoint, canChestAward01);
            DrawChestState(imgEffect02, btnLiveness02, _gotAward >= ref2.dailyPoint, canChestAward02);
            DrawChestState(imgEffect03, btnLiveness03, _gotAward >= ref3.dailyPoint, canChestAward03);
            DrawChestState(imgEffect04, btnLiveness04, _gotAward >= ref4.dailyPoint, canChestAward04);
            DrawChestState(imgEffect05, btnLiveness05, _gotAward >= ref5.dailyPoint, canChestAward05);
        }

        /// <summary>
        /// A full backpack blocks both claiming and previewing. Otherwise a claimable chest is
        /// requested and any other chest opens the reward preview.
        /// </summary>
        private void BtnLivenessAward01_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }
            if (canChestAward01)
            {
                biz.GetLivenessReward(LivenessAwardCallBack01);
            }
            else 
            {
                PreviewAward(1);
            }
        }

        /// <summary>
        /// Same flow as chest 1, for config id 2.
        /// </summary>
        private void BtnLivenessAward02_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }
            if (canChestAward02)
            {
                biz.GetLivenessReward(LivenessAwardCallBack02);
            }
            else
            {
                PreviewAward(2);
            }
        }

        /// <summary>
        /// Same flow as chest 1, for config id 3.
        /// </summary>
        private void BtnLivenessAward03_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }
            if (canChestAward03)
            {
                biz.GetLivenessReward(LivenessAwardCallBack03);
            }
            else
            {
                PreviewAward(3);
            }
        }

        /// <summary>
        /// Same flow as chest 1, for config id 4.
        /// </summary>
        private void BtnLivenessAward04_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }
            if (canChestAward04)
            {
                biz.GetLivenessReward(LivenessAwardCallBack04);
            }
            else
            {
                PreviewAward(4);
            }
        }

        /// <summary>
        /// Same flow as chest 1, for config id 5.
        /// </summary>
        private void BtnLivenessAward05_OnClick()
        {
            if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
                return;
            }
            if (canChestAward05)
            {
                biz.GetLivenessReward(LivenessAwardCallBack05);
            }
            else
            {
                PreviewAward(5);
            }
        }
        
        /// <summary>
        /// On success this re-reads liveness from the biz, redraws every chest, then plays the
        /// claim effect on chest 1. A failed claim changes nothing.
        /// </summary>
        private void LivenessAwardCallBack01(bool _isOk)
        {
            if (_isOk)
            {
                int liveness = biz.GetDailyLiveness();
                UpdateLiveness(liveness, biz.GotLivenessPoint);
                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect01.gameObject, "E_Win_Quest_2");
            }
        }

        /// <summary>
        /// Chest 2 version of LivenessAwardCallBack01.
        /// </summary>
        private void LivenessAwardCallBack02(bool _isOk)
        {
            if (_isOk)
            {
                int liveness = biz.GetDailyLiveness();
                UpdateLiveness(liveness, biz.GotLivenessPoint);
                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect02.gameObject, "E_Win_Quest_2");
            }
        }

        /// <summary>
        /// Chest 3 version of LivenessAwardCallBack01.
        /// </summary>
        private void LivenessAwardCallBack03(bool _isOk)
        {
            if (_isOk)
            {
                int liveness = biz.GetDailyLiveness();
                UpdateLiveness(liveness, biz.GotLivenessPoint);
                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect03.gameObject, "E_Win_Quest_2");
            }
        }

        /// <summary>
        /// Chest 4 version of LivenessAwardCallBack01.
        /// </summary>
        private void LivenessAwardCallBack04(bool _isOk)
        {
            if (_isOk)
            {
                int liveness = biz.GetDailyLiveness();
                UpdateLiveness(liveness, biz.GotLivenessPoint);
                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect04.gameObject, "E_Win_Quest_2");
            }
        }

        /// <summary>
        /// Chest 5 version of LivenessAwardCallBack01.
        /// </summary>
        private void LivenessAwardCallBack05(bool _isOk)
        {
            if (_isOk)
            {
                int liveness = biz.GetDailyLiveness();
                UpdateLiveness(liveness, biz.GotLivenessPoint);
                Singleton<SFXPlay>.Instance.PlayUIEffect(imgEffect05.gameObject, "E_Win_Quest_2");
            }
        }

        /// <summary>
        /// The glow is stopped first, so a chest that is no longer claimable does not keep it
        /// across redraws. A claimed chest is grayed and made non-interactable, so it can no longer
        /// be clicked for a preview.
        /// </summary>
        private void DrawChestState(ImageEffect _imageEffect, Button _button, bool _alreadyAward, bool _awardable) 
        {
            Singleton<SFXPlay>.Instance.Stop(_imageEffect.gameObject, "E_Win_Quest_1");
            if (_alreadyAward)
            {
                _imageEffect.BeginGray();
                _button.interactable = false;
            }
            else
            {
                _imageEffect.EndGray();
                _button.interactable = true;
            }
            if (_awardable)
            {
                Singleton<SFXPlay>.Instance.PlayUIEffect(_imageEffect.gameObject, "E_Win_Quest_1");
            }
        }

        /// <summary>
        /// 预览奖励
        /// </summary>
        private void PreviewAward(int _index)
        {
            // rewardId and rewardNum are paired by index, so rewardNum needs at least as many
            // entries as rewardId. Each Reward gets 0 as its middle argument, and the list goes to
            // a new preview biz for QuestRewardPreviewWin.
            RefDailyPointReward refData = RefDailyPointReward.GetRefData(_index);
            Reward rw = null;
            List<Reward> rwList = new List<Reward>();
            for (int i = 0; i < refData.rewardId.Count; i++)
			{
                rw = new Reward(refData.rewardId[i],0, refData.rewardNum[i]);
                rwList.Add(rw);
			}
            QuestRewardPreviewBiz biz = new QuestRewardPreviewBiz(rwList);
            Singleton<UIWindowController>.Instance.OpenWindow("QuestRewardPreviewWin", biz, null);
        }
    }
}
