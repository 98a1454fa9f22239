/*
 * Shows a trial's difficulty list and, once a difficulty is picked, a detail panel with cost,
 * remaining attempts, rewards and either kill-record or star-goal info. AddSubscribe builds a
 * TrialBiz and fills up to ten difficulty slots; each slot is given this window and can call
 * SetTrialsInfo to switch to the detail panel. The Challenge and Rush handlers read the fields
 * data and times set by SetTrialsInfo, so they depend on a difficulty having been shown first.
 * Challenge hands off to team editing and closes both trial windows. Rush sends a sweep request
 * and updates the count in RushCallBack.
 */
using System.Collections.Generic;
using NetClient;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class TrialsInfoWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goDifficultySelect;

    private Button btnClose;

    private ScrollRect scrollRect;

    private GameObject goDetail;

    private Button btnDetailClose;

    private Button btnChallenge;

    private Button btnRush;

    private ImageEffect imageEffectRush;

    private Text txtNum;

    private Text txtTitle;

    private Text txtCostNum;

    private Text txtDescription;

    private Text txtFreeTimes;

    private GameObject goGoals;

    private GameObject goGoldReward;

    private Text txtReward;

    private GameObject goReward1;

    private Text txtKillNum;

    private Text txtNumPower;

    private Text txtLimit;

    private TrialBiz biz;

    private ITrialModel trialModel;

    /// <summary>
    /// Difficulty shown in the detail panel; null until SetTrialsInfo runs.
    /// </summary>
    private TrialData data;

    /// <summary>
    /// Remaining attempts for the shown trial type, read from the trial model's client list.
    /// </summary>
    private int times;

    /// <summary>
    /// Ten fixed difficulty slots; slots beyond the data count are hidden.
    /// </summary>
    private TrialDifficultyCtr[] DifficultyList = new TrialDifficultyCtr[10];

    private ItemSlotCtrl[] rewardList = new ItemSlotCtrl[3];

    private Text[] txtDescList = new Text[3];

    /// <summary>
    /// Mirrors the shown difficulty so subscribers can react when SetTrialsInfo changes it.
    /// </summary>
    public ReactiveProperty<int> curDifficulty = new ReactiveProperty<int>(0);

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goDifficultySelect = base.transform.Find("Go_DifficultyList").gameObject;
        btnClose = UGUITool.GetChildControl<Button>(goDifficultySelect, "Btn_Back");
        scrollRect = UGUITool.GetChildControl<ScrollRect>(goDifficultySelect, "Go_ScrollRect");
        // The slot index is appended to the path, giving Go_ScrollRect/Go_List/Go_Difficulty0
        // through Go_Difficulty9.
        for (int i = 0; i < DifficultyList.Length; i++)
        {
            DifficultyList[i] = UGUITool.GetChildControl<TrialDifficultyCtr>(goDifficultySelect,
                StringUtil.StringBuild(new object[]
                {
                    "Go_ScrollRect/Go_List/Go_Difficulty",
                    i
                }));
        }

        goDetail = base.transform.Find("Go_TrialsInfo").gameObject;
        btnDetailClose = UGUITool.GetChildControl<Button>(base.gameObject, "Go_TrialsInfo/Btn_Back");
        btnChallenge = UGUITool.GetChildControl<Button>(base.gameObject, "Go_TrialsInfo/Btn_Challenge");
        btnRush = UGUITool.GetChildControl<Button>(base.gameObject, "Go_TrialsInfo/Btn_Rush");
        // This ImageEffect on the Rush button is what SetTrialsInfo and RushCallBack gray out when
        // sweeping is not allowed.
        imageEffectRush = UGUITool.AddMissingComponent<ImageEffect>(btnRush.gameObject);
        txtNum = UGUITool.GetChildControl<Text>(base.gameObject, "Go_TrialsInfo/Go_Times/Txt_Num");
        txtTitle = UGUITool.GetChildControl<Text>(base.gameObject, "Go_TrialsInfo/Go_Title/Txt_Title");
        txtCostNum = UGUITool.GetChildControl<Text>(base.gameObject, "Go_TrialsInfo/Go_ItemCost/Txt_CostNum");
        txtDescription =
            UGUITool.GetChildControl<Text>(base.gameObject, "Go_TrialsInfo/Go_Info/Go_MobInfo/Txt_DesCription");
        for (int j = 0; j < rewardList.Length; j++)
        {
            rewardList[j] = UGUITool.GetChildControl<ItemSlotCtrl>(base.gameObject,
                string.Format("Go_TrialsInfo/Go_RewardList/Go_Reward{0}", j));
        }

        txtFreeTimes = UGUITool.GetChildControl<Text>(base.gameObject, "Go_TrialsInfo/Go_FreeTimes/Txt_Num");
        goGoals = base.transform.Find("Go_TrialsInfo/Go_Info/Go_Goals").gameObject;
        for (int k = 0; k < txtDescList.Length; k++)
        {
            // These lookups start from goGoals rather than from the window root.
            txtDescList[k] = UGUITool.GetChildControl<Text>(goGoals,
                string.Format("Go_Goals/Go_Goals{0}/Txt_Des", k));
        }

        goGoldReward = base.transform.Find("Go_TrialsInfo/Go_Info/Go_Reward").gameObject;
        txtReward = UGUITool.GetChildControl<Text>(goGoldReward, "Txt_Reward");
        goReward1 = base.transform.Find("Go_TrialsInfo/Go_Info/Go_RewardList1").gameObject;
        txtKillNum = UGUITool.GetChildControl<Text>(goReward1, "Go_Record/Txt_Num");
        txtNumPower = UGUITool.GetChildControl<Text>(goReward1, "Go_Power/Txt_Num");
        txtLimit = UGUITool.GetChildControl<Text>(goReward1, "Go_Record/Txt_Limit");
        // The window starts on the difficulty list with the detail panel hidden.
        goDifficultySelect.SetActive(true);
        goDetail.SetActive(false);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on open and removed in OnPreClose, so repeated open and close cycles
        // do not stack handlers.
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnDetailClose.onClick.AddListener(BtnDetailClose_OnClick);
        btnChallenge.onClick.AddListener(Btn_Challenge_OnClick);
        btnRush.onClick.AddListener(Btn_Rush_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnDetailClose.onClick.RemoveAllListeners();
        btnChallenge.onClick.RemoveAllListeners();
        btnRush.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A new TrialBiz is built on each subscribe, and InitWindowInfo reads its dataList right
        // away.
        biz = new TrialBiz();
        InitWindowInfo();
    }

    public bool OnEscapeClick()
    {
        // Escape first backs out of the detail panel to the list and returns false; only from the
        // list does it close the window and return true. Outside the Opened state it does nothing.
        if (windowState == WindowState.Opened)
        {
            if (goDetail.activeInHierarchy)
            {
                BtnDetailClose_OnClick();
                return false;
            }

            BtnClose_OnClick();
            return true;
        }

        return false;
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        // The red-point message is sent after closing so other UI can refresh its markers.
        WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint);
    }

    private void BtnDetailClose_OnClick()
    {
        goDifficultySelect.SetActive(true);
        goDetail.SetActive(false);
    }

    private void Btn_Challenge_OnClick()
    {
        // The click block with 0.5 runs before any check, so it applies even when a check below
        // rejects the click.
        UGUITool.IgnoreRaycast(btnChallenge.gameObject, 0.5f);
        // Checks run energy first, then attempts, then bag space; lacking energy opens the
        // purchase window as well as showing a tip.
        if (Singleton<CurrencyMgr>.Instance.Energy.Value < data.refData.energy)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyLack").Content);
            IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz biz = new ItemPurchaseBiz(shopData, 4001);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", biz);
            return;
        }

        if (times == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TrialNoChance"));
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }

        // The dungeon type is set to Trial before the team editor opens. TeamEditWin.WindowNames
        // is cleared before both trial windows close and TeamEditWin opens.
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Trial;
        TeamEditBiz teamEditBiz = new TeamEditBiz(true, EDungeonType.LevelChallenge, EDungeonTeamType.Attacker,
            TeamEditType.Trial);
        TeamEditWin.WindowNames.Clear();
        Singleton<UIWindowController>.Instance.CloseWindow("TrialsInfoWin");
        Singleton<UIWindowController>.Instance.CloseWindow("TrialsSelectionWin");
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", teamEditBiz);
    }

    private void Btn_Rush_OnClick()
    {
        UGUITool.IgnoreRaycast(btnRush.gameObject, 0.5f);
        // Sweeping needs a prior result. The kill-count types physOnly and magicOnly need at least
        // one recorded kill, and the four status types need all three stars; any other type skips
        // this check.
        switch (data.refData.type)
        {
            case ETrialType.physOnly:
            case ETrialType.magicOnly:
                if (data.killNum == 0)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("TrialsRushTip01"));
                    return;
                }

                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                if (data.star != 3)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("TrialsRushTip02"));
                    return;
                }

                break;
        }

        // Unlike Challenge, attempts are checked before energy here, so a player with no attempts
        // and low energy sees the attempts tip rather than the purchase window.
        if (times == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("TrialsRushTip03"));
            return;
        }

        if (Singleton<CurrencyMgr>.Instance.Energy.Value < data.refData.energy)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyLack").Content);
            IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz biz = new ItemPurchaseBiz(shopData, 4001);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", biz);
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }

        // Requests a single sweep of this difficulty, with its id narrowed to ushort; the result
        // arrives in RushCallBack.
        trialModel.SendTrialQuerySweep((ushort)data.refData.id, 1, RushCallBack);
    }

    private void RushCallBack(bool _isOK)
    {
        // On failure nothing changes. On success the count is re-read from the model, and the Rush
        // button is grayed once attempts reach zero.
        if (_isOK)
        {
            List<TrialClient> trialClientList = trialModel.GetTrialClientList();
            for (int i = 0; i < trialClientList.Count; i++)
            {
                if (trialClientList[i]._type == (byte)data.refData.type)
                {
                    // Only the raw count is shown here, matching the format SetTrialsInfo uses for
                    // txtNum.
                    txtNum.text = trialClientList[i]._times.ToString();
                    times = trialClientList[i]._times;
                    break;
                }
            }

            if (times == 0)
            {
                imageEffectRush.BeginGray();
            }
            else
            {
                imageEffectRush.EndGray();
            }
        }
    }

    public void SetTrialsInfo(TrialData _data)
    {
        goDifficultySelect.SetActive(false);
        goDetail.SetActive(true);
        data = _data;
        // Setting the reactive value notifies subscribers, and SetCurTrialId records the chosen
        // difficulty's id on the trial model.
        curDifficulty.Value = data.refData.difficulty;
        List<TrialClient> trialClientList = trialModel.GetTrialClientList();
        trialModel.SetCurTrialId(_data.refData.id);
        txtTitle.text = GameMessage.GetLang(_data.refData.name);
        txtCostNum.text = _data.refData.energy.ToString();
        // If the list has no entry of this type, times and txtNum keep whatever the previously
        // shown difficulty set.
        for (int i = 0; i < trialClientList.Count; i++)
        {
            if (trialClientList[i]._type == (byte)_data.refData.type)
            {
                txtNum.text = trialClientList[i]._times.ToString();
                times = trialClientList[i]._times;
                break;
            }
        }

        txtDescription.text = GameMessage.GetLang(data.refData.Tips);
        // Up to three rewards are shown. With two rewards, slots 0 and 1 are filled and slot 2 is
        // hidden; rewards past the third are not shown.
        for (int j = 0; j < rewardList.Length; j++)
        {
            if (j < _data.refData.rewardForClient.Count)
            {
                rewardList[j].gameObject.SetActive(true);
                rewardList[j].Init(_data.refData.rewardForClient[j], 0);
            }
            else
            {
                rewardList[j].gameObject.SetActive(false);
            }
        }

        // Kill-count types show the gold reward and kill record, and enable Rush once killNum is
        // above zero. The four status types show three star goals and enable Rush only at three
        // stars. Any other type leaves these panels and the Rush tint as they were.
        switch (_data.refData.type)
        {
            case ETrialType.physOnly:
            case ETrialType.magicOnly:
                if (data.killNum > 0)
                {
                    imageEffectRush.EndGray();
                }
                else
                {
                    imageEffectRush.BeginGray();
                }

                goGoals.SetActive(false);
                goGoldReward.SetActive(true);
                goReward1.SetActive(true);
                txtReward.text = GameMessage.GetLang(data.refData.RewardTips);
                // The kill count is capped at the limit, so 120 kills with a monsterMaxCount of
                // 100 shows 100 over 100.
                if (_data.killNum > _data.refData.monsterMaxCount)
                {
                    txtKillNum.text = _data.refData.monsterMaxCount.ToString();
                }
                else
                {
                    txtKillNum.text = _data.killNum.ToString();
                }

                txtLimit.text = _data.refData.monsterMaxCount.ToString();
                txtNumPower.text = _data.power.ToString();
                break;
            case ETrialType.poison:
            case ETrialType.burning:
            case ETrialType.bleeding:
            case ETrialType.plague:
                if (data.star == 3)
                {
                    imageEffectRush.EndGray();
                }
                else
                {
                    imageEffectRush.BeginGray();
                }

                goGoals.SetActive(true);
                goGoldReward.SetActive(false);
                goReward1.SetActive(false);
                txtDescList[0].text =
                    GameMessage.GetConditionString(_data.refData.Star_1_Type, _data.refData.Star_1_Condition);
                txtDescList[1].text =
                    GameMessage.GetConditionString(_data.refData.Star_2_Type, _data.refData.Star_2_Condition);
                txtDescList[2].text =
                    GameMessage.GetConditionString(_data.refData.Star_3_Type, _data.refData.Star_3_Condition);
                break;
        }
    }

    private void InitWindowInfo()
    {
        // Slots are filled in reverse: with three entries, slot 0 gets dataList[2], slot 1 gets
        // dataList[1], slot 2 gets dataList[0], and slots 3 to 9 are hidden. With more than ten
        // entries, only the last ten appear.
        int count = biz.dataList.Count;
        for (int i = 0; i < DifficultyList.Length; i++)
        {
            if (i < count)
            {
                DifficultyList[i].gameObject.SetActive(true);
                DifficultyList[i].Init(biz.dataList[count - i - 1], this);
            }
            else
            {
                DifficultyList[i].gameObject.SetActive(false);
            }
        }

        goDifficultySelect.SetActive(true);
        // The scroll position is reset on each fill, and horizontal scrolling is allowed only when
        // more than four difficulties are shown.
        scrollRect.normalizedPosition = new Vector2(0f, 0.5f);
        scrollRect.horizontal = count > 4;
        goDetail.SetActive(false);
    }
}
