/*
 * Plays the team level-up sequence as a step machine driven by Update. First it reveals five
 * property bars one at a time. Next it swaps to the reward panel and pops each reward. Then it can
 * show up to three upcoming system unlocks, and finally it waits in Close. A full-screen button
 * skips whichever animation is running. In Close, a click closes the window and can open
 * SystemOpenShowWin. The timings given in the field initializers are replaced by config values in
 * OnInitGUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamLevelUPWin : UIBaseWindow
{
    private Text txtLevelUpTitle;

    private float propertyUpCOInterval = 0.2f;
    private float propertyUpCOTimer;
    private float propertyUpEndShowTime = 0.5f;
    private float propertyUpEndTimer;

    private float rewardCOInterval = 0.2f;
    private float rewardCOTimer;
    private float rewardEndShowTime = 0.5f;
    private float rewardEndTimer;

    private float systemOpenShowTime = 1;
    private float systemOpenTimer;

    private GameObject goReward;
    private ItemSlotCtrl[] itemSlotArray;

    private GameObject goPropertiesUp;
    private GameObject[] goPropertyBarArray = new GameObject[5];
    /// <summary>
    /// Indexes 0–4 hold team level, current energy, energy cap, current vigor and hero level cap,
    /// and every bar array follows this order.
    /// </summary>
    private Text[] txtTitle = new Text[5]; // 队伍等级、当前体力、体力上限、当前活力、英雄等级上限
    private Text[] txtValueOld = new Text[5]; // 旧值
    private Text[] txtValueNew = new Text[5]; // 新值

    private GameObject goSystemUnLock;
    private SystemOpenShowPanel[] functionPanelArray;
    private Text txtUnLockTile;

    private Button btnScreenClick;

    private TeamLevelUpBiz biz;
    /// <summary>
    /// Can exceed the three panels. It decides whether the unlock panel appears after the rewards.
    /// </summary>
    private int functionOpenCount;

    /// <summary>
    /// Set to PropertyUp_CO by InitWindowInfo. Update and ScreenClickResponser both dispatch on it.
    /// </summary>
    private Step step { get; set; }
    private int propertyShowIndex;
    private int rewardCount;
    private int rewardShowIndex;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // 等级提升窗口标题
        txtLevelUpTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_Title/Txt_Title");


        for (int i = 0; i < 5; i++)
        {
            // The bars are children named Go_TeamLevelUpInfo0 to Go_TeamLevelUpInfo4.
            goPropertyBarArray[i] = transform.Find("Go_Win/Go_LevelUPInfo/Go_TeamLevelUpInfo" + i).gameObject;
            txtTitle[i] = UGUITool.GetChildControl<Text>(goPropertyBarArray[i], "Txt_TeamLevel_Old");
            txtValueOld[i] = UGUITool.GetChildControl<Text>(goPropertyBarArray[i], "Txt_Num_Old");
            txtValueNew[i] = UGUITool.GetChildControl<Text>(goPropertyBarArray[i], "Txt_Num_New");
        }

        goReward = transform.Find("Go_Win/Go_Reward").gameObject;
        itemSlotArray = goReward.GetComponentsInChildren<ItemSlotCtrl>(true);
        goSystemUnLock = transform.Find("Go_Win/Go_SystemUnLockInfo").gameObject;
        goPropertiesUp = transform.Find("Go_Win/Go_LevelUPInfo").gameObject;


        functionPanelArray = new SystemOpenShowPanel[3];
        string path = string.Empty;
        for (int i = 0; i < functionPanelArray.Length; i++)
        {
            functionPanelArray[i] = new SystemOpenShowPanel();
            // Appends the index to build the path of each of the three Go_System panels.
            path = StringUtil.StringBuild("Go_Win/Go_SystemUnLockInfo/Go_SystemList/Go_System", i);
            functionPanelArray[i].BindController(transform.Find(path).gameObject);
        }

        txtUnLockTile = UGUITool.GetChildControl<Text>(gameObject, "Go_Win/Go_SystemUnLockInfo/Go_Title/Txt_Title");

        btnScreenClick = UGUITool.GetChildControl<Button>(gameObject, "Go_Win/Btn_Click");


        propertyUpCOInterval = RefGeneral.GetFloatValue("TeamLevelUpPropertyInterval");
        propertyUpEndShowTime = RefGeneral.GetFloatValue("TeamLevelUpPropertyShowTime");
        rewardCOInterval = RefGeneral.GetFloatValue("TeamLevelUpRewardUpInterval");
        rewardEndShowTime = RefGeneral.GetFloatValue("TeamLevelUpRewardShowTime");
        systemOpenShowTime = RefGeneral.GetFloatValue("TeamLevelSystemOpenShowTime");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Hides every section and resets indices and timers, so a reopened window replays from its
        // first bar and first reward.
        goReward.SetActive(false);
        goSystemUnLock.SetActive(false);
        goPropertiesUp.SetActive(false);

        btnScreenClick.gameObject.SetActive(true);

        for (int i = 0; i < itemSlotArray.Length; i++)
        {
            itemSlotArray[i].gameObject.SetActive(false);
        }

        for (int j = 0; j < 5; j++)
        {
            goPropertyBarArray[j].gameObject.SetActive(false);
        }

        rewardShowIndex = 0;
        propertyShowIndex = 0;

        propertyUpCOTimer = 0;
        propertyUpEndTimer = 0;
        rewardCOTimer = 0;
        rewardEndTimer = 0;
        systemOpenTimer = 0;
    }


    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Window data comes through windowBiz. InitWindowInfo needs biz for the reward list.
        biz = windowBiz as TeamLevelUpBiz;

        InitWindowInfo();
    }


    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // The listener added here is removed in OnPreClose, which stops handlers stacking when the
        // window reopens.
        btnScreenClick.onClick.AddListener(ScreenClickResponser);
    }


    protected override void OnPreClose()
    {
        btnScreenClick.onClick.RemoveAllListeners();

        base.OnPreClose();

        // Tells other code, through MsgSender, that the level-up window is closing.
        MsgSender.SendMsg(SendType.TeamLevelUpWinClose);
    }

    protected override void Update()
    {
        base.Update();

        switch (step)
        {
            case Step.None:
                break;
            case Step.PropertyUp_CO:
                PropertyUpAction();
                break;
            case Step.PropertyUp_End:
                PropertyEndAction();
                break;
            case Step.Reward_CO:
                RewardCoAction();
                break;
            case Step.Reward_End:
                RewardEndAction();
                break;
            case Step.SystemOpen:
                SystemOpenAction();
                break;
            case Step.Close:
                CloseAction();
                break;
        }
    }


    private void InitWindowInfo()
    {
        // 刷新属性面板
        InitPropertyUp(Singleton<CharacterMgr>.Instance.TeamLevel.Value - 1, Singleton<CharacterMgr>.Instance.TeamLevel.Value);

        // 刷新奖励
        InitTeamLevelAward();

        // 刷新系统开启
        InitSystemOpen(Singleton<CharacterMgr>.Instance.TeamLevel.Value);

        // 界面玩法
        goPropertiesUp.SetActive(true);
        txtLevelUpTitle.text = GameMessage.GetLang("$Levelup");

        step = Step.PropertyUp_CO;
    }


    //奖励
    private void InitTeamLevelAward()
    {
        // The reward count comes from the full list. Only as many slots as exist are filled, and
        // each starts at zero scale until PlayAnimation shows it.
        List<Reward> list = biz.GetPileUpAward();
        rewardCount = list.Count;

        for (int i = 0; i < itemSlotArray.Length; i++)
        {
            if (i < list.Count)
            {
                itemSlotArray[i].gameObject.SetActive(true);
                itemSlotArray[i].transform.localScale = Vector3.zero;
                itemSlotArray[i].Init(list[i].ItemId, list[i].Count);
            }
        }
    }

    //属性提升
    private void InitPropertyUp(int _oldLevel, int _newLevel)
    {
        RefPlayerExp oldLevelRefdata = RefPlayerExp.GetRefdata(_oldLevel);
        RefPlayerExp newLevelRefdata = RefPlayerExp.GetRefdata(_newLevel);
        // When ref data is missing for either level, the bar texts keep whatever they held before.
        if (oldLevelRefdata != null && newLevelRefdata != null)
        {
            // Pre-level values are derived by subtracting the new level's bonus. Example: energy
            // 120 with energyAdd 20 shows 100 as the old value. Vigor uses VigourAdd the same way,
            // though the local is named energyMax.
            int currentEnergyMax = Singleton<CurrencyMgr>.Instance.Energy.Value - newLevelRefdata.energyAdd;
            int energyMax = Singleton<CurrencyMgr>.Instance.Vigor.Value - newLevelRefdata.VigourAdd;

            txtTitle[0].text = GameMessage.GetLang("TeamLevel");
            txtTitle[1].text = GameMessage.GetLang("CurEnergy");
            txtTitle[2].text = GameMessage.GetLang("EnergyMax");
            txtTitle[3].text = GameMessage.GetLang("CurVigor");
            txtTitle[4].text = GameMessage.GetLang("HeroLevelLimit");

            txtValueOld[0].text = oldLevelRefdata.Level.ToString();
            txtValueOld[1].text = currentEnergyMax.ToString();
            txtValueOld[2].text = oldLevelRefdata.energyMax.ToString();
            txtValueOld[3].text = energyMax.ToString();
            txtValueOld[4].text = oldLevelRefdata.heroLv.ToString();

            txtValueNew[0].text = newLevelRefdata.Level.ToString();
            txtValueNew[1].text = Singleton<CurrencyMgr>.Instance.Energy.Value.ToString();
            txtValueNew[2].text = newLevelRefdata.energyMax.ToString();
            txtValueNew[3].text = Singleton<CurrencyMgr>.Instance.Vigor.Value.ToString();
            txtValueNew[4].text = newLevelRefdata.heroLv.ToString();
        }
    }

    //系统开启
    private void InitSystemOpen(int _level)
    {

        // The panels list functions coming at this level. The popup opened on close uses
        // GetFunctionOpenListByLevel instead.
        List<int> functionOpenList = RefFunctionOpen.GetComingFunctionListByLevel(_level);
        functionOpenCount = functionOpenList.Count;
        if (functionOpenCount > 0)
        {
            txtUnLockTile.text = GameMessage.GetLang("SystemTips_1");

            for (int i = 0; i < functionPanelArray.Length; i++)
            {
                if (i < functionOpenCount)
                {
                    functionPanelArray[i].SetActive(true);
                    functionPanelArray[i].DrawSystemOpenInfo(functionOpenList[i]);
                }
                else
                {
                    functionPanelArray[i].SetActive(false);
                }
            }
        }
    }

    // 属性提升滚动
    private void PropertyUpAction()
    {
        propertyUpCOTimer += Time.deltaTime;
        // One bar appears each time the timer passes the interval. After the fifth bar, at index
        // 4, the step moves to PropertyUp_End.
        if (propertyUpCOTimer > propertyUpCOInterval)
        {
            propertyUpCOTimer = 0;
            goPropertyBarArray[propertyShowIndex].SetActive(true);
            propertyShowIndex++;
            if (propertyShowIndex > 4)
            {
                step = Step.PropertyUp_End;
            }
        }
    }

    // 属性提升滚动结束
    private void PropertyEndAction()
    {
        propertyUpEndTimer += Time.deltaTime;
        // After the hold time the property panel is swapped for the reward panel and the title
        // changes to the bonus text.
        if (propertyUpEndTimer > propertyUpEndShowTime)
        {
            goPropertiesUp.SetActive(false);
            goReward.SetActive(true);//若停留属性提升界面的时间之后就能自动播放奖励
            txtLevelUpTitle.text = GameMessage.GetLang("$Levelupbouns");
            step = Step.Reward_CO;
        }
    }

    // 奖励提升滚动
    private void RewardCoAction()
    {
        rewardCOTimer += Time.deltaTime;
        if (rewardCOTimer > rewardCOInterval)
        {
            rewardCOTimer = 0;


            // Each tick plays one reward's animation with two UI effects. After the last reward,
            // at index rewardCount - 1, the step moves to Reward_End.
            itemSlotArray[rewardShowIndex].PlayAnimation();
            Singleton<SFXPlay>.Instance.PlayUIEffect(itemSlotArray[rewardShowIndex].gameObject, "E_UI_ItemLight_1", 1.0f, true, winInfo.windowType, 3999);
            Singleton<SFXPlay>.Instance.PlayUIEffect(itemSlotArray[rewardShowIndex].gameObject, "E_Chouka_Qiubaozha_2", 1.0f,false,winInfo.windowType,0);
            rewardShowIndex++;
            if (rewardShowIndex > rewardCount - 1)
            {
                step = Step.Reward_End;
            }
        }
    }

    // 奖励提升滚动结束 相关特效和音效的调用
    private void RewardEndAction()
    {
        rewardEndTimer += Time.deltaTime;
        if (rewardEndTimer > rewardEndShowTime)
        {
            // With no coming functions the unlock panel is skipped and the window goes straight to
            // Close.
            if (functionOpenCount > 0)
            {
                goSystemUnLock.SetActive(true);
                step = Step.SystemOpen;
            }
            else
            {
                step = Step.Close;
            }
        }
    }

    // 系统开启滚动
    private void SystemOpenAction()
    {
        systemOpenTimer += Time.deltaTime;
        if (systemOpenTimer > systemOpenShowTime)
        {
            step = Step.Close;
        }
    }

    //结束时确保点击按钮可见
    private void CloseAction()
    {
        // Runs every frame in Close and keeps the dismiss button active.
        if (!btnScreenClick.gameObject.activeInHierarchy)
        {
            btnScreenClick.gameObject.SetActive(true);
        }
    }

    // 直接展示属性提升内容
    private void ShowAllProperty()
    {
        // Starts from the current index, so bars already shown are not touched. The hold timer
        // then still runs before the rewards appear.
        for (int i = propertyShowIndex; i < 5; i++)
        {
            goPropertyBarArray[i].gameObject.SetActive(true);
        }

        step = Step.PropertyUp_End;
    }

    //点击按钮跳过动画
    private void ShowAllReward()
    {
        // Plays every remaining reward at once, with the same animation and effects as
        // RewardCoAction.
        while (rewardShowIndex < rewardCount)
        {


            itemSlotArray[rewardShowIndex].PlayAnimation();
            Singleton<SFXPlay>.Instance.PlayUIEffect(itemSlotArray[rewardShowIndex].gameObject, "E_UI_ItemLight_1", 1.0f, true, winInfo.windowType, 3999);
            Singleton<SFXPlay>.Instance.PlayUIEffect(itemSlotArray[rewardShowIndex].gameObject, "E_Chouka_Qiubaozha_2", 1.0f, false, winInfo.windowType, 0);
            rewardShowIndex++;
        }

        step = Step.Reward_End;
    }

    //响应按钮事件
    void ScreenClickResponser()
    {
        // Clicks during the hold steps and SystemOpen do nothing, so only the animations and the
        // final close react.
        switch (step)
        {
            case Step.None:
                break;
            case Step.PropertyUp_CO:
                ShowAllProperty();
                break;
            case Step.PropertyUp_End:
                break;
            case Step.Reward_CO:
                ShowAllReward();
                break;
            case Step.Reward_End:
                break;
            case Step.SystemOpen:
                break;
            case Step.Close:
                // The window is closed by its own type name. After that, if functions open at the
                // current level, they are passed to a new SystemOpenShowWin.
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
                // 弹出系统开启提示框
                List<int> functionOpenList = RefFunctionOpen.GetFunctionOpenListByLevel(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
                if (functionOpenList != null && functionOpenList.Count > 0)
                {
                    SystemOpenShowBiz systemOpenBiz = new SystemOpenShowBiz(functionOpenList);
                    Singleton<UIWindowController>.Instance.OpenWindow("SystemOpenShowWin", systemOpenBiz);
                }
                break;
        }
    }

    /// <summary>
    /// Binds one unlock entry's icon, name and level texts under a Go_System object and fills them
    /// from RefFunctionOpen data.
    /// </summary>
    public class SystemOpenShowPanel
    {
        private GameObject parent;

        private Image imgIcon;
        private Text txtUnLockTip;
        private Text txtDescription;
        private Text txtUnLockLevel;

        public SystemOpenShowPanel()
        {

        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = UGUITool.GetChildControl<Image>(parent, "Img_Icon");
            txtUnLockTip = UGUITool.GetChildControl<Text>(parent, "");
            txtDescription = UGUITool.GetChildControl<Text>(parent, "Txt_Name");
            txtUnLockLevel = UGUITool.GetChildControl<Text>(parent, "Txt_Level");
        }

        public void SetActive(bool _value)
        {
            parent.SetActive(_value);
        }

        public void DrawSystemOpenInfo(int _id)
        {
            RefFunctionOpen _refFunctionOpen = RefFunctionOpen.GetRefData(_id);
            RefIcon.SetSprite(imgIcon, _refFunctionOpen.SystemIcon);
            txtDescription.text = GameMessage.GetLang(_refFunctionOpen.Name);
            // The level line is the localized LvKey text built together with the function's
            // required team level.
            txtUnLockLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _refFunctionOpen.TeamLevelNeed);
        }
    }

    /// <summary>
    /// Steps run in declared order, except that Reward_End goes straight to Close when nothing
    /// unlocks.
    /// </summary>
    private enum Step
    {
        None,
        PropertyUp_CO,
        PropertyUp_End,
        Reward_CO,
        Reward_End,
        SystemOpen,
        Close,
    }
}
