/*
 * Shows one challenge stage's details and starts either a battle or a sweep for it. OnInitGUI
 * finds the widgets, and OnPreOpen fills them from StageInfoMgr.chanllengeData. AddSubscribe wires
 * currency, team level and remaining sweep times to label and grey-state refreshes. The remaining
 * count is stored in StageInfoMgr.vanquishTimes, which every button handler checks. Sweeps go
 * through Btn_Rush, which records the count in lastVanquishTimes before sending, and OnPreClose
 * undoes the listeners, the camera lock and the spawned children.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class StageInfoWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtStageName;
    private Text txtStageDescription;
    private Text txtActivity;
    private Text txtFreeVanquish;
    private Image imgStar01;
    private Image imgStar02;
    private Image imgStar03;
    private Button btnStartStage;
    private Button btnVanquish;
    private Button btnVanquishTen;
    private GameObject goGroupBoxMonster;
    private GameObject goGroupBoxItem;
    private GameObject goGroupBoxHero;
    private Text txtCondition1;
    private Text txtCondition2;
    private Text txtCondition3;
    private Text rushTimeText;
    private Text btnStarText;
    private Text txtPowerNum;
    private Text txtRecommandedPowerNum;

    /// <summary>
    /// Set to -1 when the window closes.
    /// </summary>
    private int dungeonStageId = -1;
    private int costEnergy;
    /// <summary>
    /// Item ids shown as rewards: the stage's pseudorandom ids followed by the reward table's
    /// items. Zero entries are kept but not displayed.
    /// </summary>
    private List<int> itemList = new List<int>();

    /// <summary>
    /// Greying effects for the two sweep buttons, toggled by OnTeamLevelChange and
    /// OnRushTimesChange to show whether a sweep is allowed.
    /// </summary>
    private ImageEffect IE_btnVanquishTen;
    private ImageEffect IE_btnVanquish;

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Blocks home camera input while the window is up; OnPreClose gives it back.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;

        SetStageInfo(Singleton<StageInfoMgr>.Instance.chanllengeData.Value);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added here and cleared in OnPreClose, so each open/close cycle leaves
        // exactly one listener per button.
        btnStartStage.onClick.AddListener(StartAdventure);
        btnVanquish.onClick.AddListener(Vanquish);
        btnVanquishTen.onClick.AddListener(VanquishTen);
        // Starts the level_4_2 guide only if no guide is already running and that step is the next
        // one due.
        if (!Singleton<GameGuideManager>.Instance.InGuiding && Singleton<GameGuideManager>.Instance.NextFuncGuideStep == GuideType.level_4_2)
        {
            
                Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.level_4_2, 4, true);
            
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        
        // Pairs with the registration in AddSubscribe; without it, reset messages would still
        // reach this window after it closes.
        MsgSender.UnregisterMsg(SendType.ResetChallangeNum,ResetTimeEvent);

        btnStartStage.onClick.RemoveAllListeners();
        btnVanquish.onClick.RemoveAllListeners();
        btnVanquishTen.onClick.RemoveAllListeners();
        // Camera input stays locked if PowerUpWin is still open on top.
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened("PowerUpWin"))
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        }

        dungeonStageId = -1;
        
        itemList.Clear();
        
        
        // The child count is read once, and each pass removes the current first child.
        int i = goGroupBoxMonster.transform.childCount;
        for (int j = 0; j < i; j++)
        {
            GameObject go = goGroupBoxMonster.transform.GetChild(0).gameObject;
            UnityEngineExtends.Destroy(go);
        }

        i = goGroupBoxItem.transform.childCount;
        for (int j = 0; j < i; j++)
        {
            GameObject go = goGroupBoxItem.transform.GetChild(0).gameObject;
            UnityEngineExtends.Destroy(go);
        }

        i = goGroupBoxHero.transform.childCount;
        for (int j = 0; j < i; j++)
        {
            GameObject go = goGroupBoxHero.transform.GetChild(0).gameObject;
            UnityEngineExtends.Destroy(go);
        }
        // Dismisses any press-and-hold tip still showing from this window.
        GameMessage.ClosePressTips();
    }

    /// <summary>
    /// Resolves every widget by hierarchy path once. If a path is renamed in the prefab, Find or
    /// GetChildControl here stops resolving it.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject goStageInfo = transform.Find("Go_StageInfo").gameObject;
        GameObject goStageinfo = goStageInfo.transform.Find("Go_Stageinfo").gameObject;
        GameObject goTeam = goStageInfo.transform.Find("Go_Team").gameObject;
        GameObject goStart = goStageInfo.transform.Find("Go_Start").gameObject;

        txtStageName = UGUITool.GetChildControl<Text>(goStageinfo, "Img_title/Txt_stagename");
        txtStageDescription = UGUITool.GetChildControl<Text>(goStageinfo, "Txt_StageDescribe");
        txtActivity = UGUITool.GetChildControl<Text>(goStart, "Txt_Activity");
        txtFreeVanquish = UGUITool.GetChildControl<Text>(goStart, "Txt_FreeVanquish");
        goGroupBoxMonster = goStageinfo.transform.Find("GroupBox_Monster").gameObject;
        goGroupBoxItem = goStageinfo.transform.Find("GroupBox_Item").gameObject;
        goGroupBoxHero = goTeam.transform.Find("GroupBox_Hero").gameObject;
        imgStar01 = UGUITool.GetChildControl<Image>(goStageinfo, "Img_Star1/Img_");
        imgStar02 = UGUITool.GetChildControl<Image>(goStageinfo, "Img_Star2/Img_");
        imgStar03 = UGUITool.GetChildControl<Image>(goStageinfo, "Img_Star3/Img_");
        btnStartStage = UGUITool.GetChildControl<Button>(goStart, "Btn_Start");
        btnVanquish = UGUITool.GetChildControl<Button>(goStart, "Btn_Vanquish");
        btnVanquishTen = UGUITool.GetChildControl<Button>(goStart, "Btn_VanquishTen");
        rushTimeText = UGUITool.GetChildControl<Text>(btnVanquishTen.gameObject, "Text");
        btnStarText = UGUITool.GetChildControl<Text>(btnStartStage.gameObject, "Text");
        // AddMissingComponent makes sure both sweep buttons carry an ImageEffect for greying.
        IE_btnVanquish = UGUITool.AddMissingComponent<ImageEffect>(btnVanquish.gameObject);
        IE_btnVanquishTen = UGUITool.AddMissingComponent<ImageEffect>(btnVanquishTen.gameObject);
        txtCondition1 = UGUITool.GetChildControl<Text>(goStageinfo, "Go_Condition1/Txt_Condition");
        txtCondition2 = UGUITool.GetChildControl<Text>(goStageinfo, "Go_Condition2/Txt_Condition");
        txtCondition3 = UGUITool.GetChildControl<Text>(goStageinfo, "Go_Condition3/Txt_Condition");
        txtPowerNum = UGUITool.GetChildControl<Text>(goTeam, "Txt_Num");
        txtRecommandedPowerNum = UGUITool.GetChildControl<Text>(goStart, "Img_Title/Txt_Num");
    }

    /// <summary>
    /// Fills the labels, reward icons and star display from one challenge record, and publishes the
    /// remaining sweep count to StageInfoMgr.vanquishTimes. A null record leaves everything but the
    /// condition texts untouched.
    /// </summary>
    private void SetStageInfo(RefChallenge data)
    {
        // SetCondition reads StageInfoMgr.chanllengeData.Value directly, not the data argument.
        SetCondition();
        if (data != null)
        {
            var chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();

            dungeonStageId = data.id;
            costEnergy = data.costActivity;
            txtRecommandedPowerNum.text = data.powerLimit.ToString();
            txtStageName.text = RefLanguage.GetLanguage(data.name).Content;
            txtStageDescription.text = RefLanguage.GetLanguage(data.description).Content;

            // An enterTimes of 0 gives a count of 10 and hides the free-sweep label. Otherwise the
            // count is enterTimes minus today's uses, floored at 0. For example, 3 allowed with 1
            // used gives 2, and 3 allowed with 5 used gives 0.
            int time = data.enterTimes;
            if (time == 0)
            {
                time = 10;
                txtFreeVanquish.gameObject.SetActive(false);
            }
            if(data.enterTimes!=0)
            {
                time = data.enterTimes - chapterModel.GetDailyChallengeTimes(data.id);
            }
            time = time > 0 ? time : 0;

            rushTimeText.text = String.Format(GameMessage.GetLang("$Win_StageInfo_05"), time);
            // Writing vanquishTimes feeds the subscription from AddSubscribe, and it is what
            // StartAdventure and Btn_Rush check.
            Singleton<StageInfoMgr>.Instance.vanquishTimes.Value = time;
            txtFreeVanquish.text = String.Format(GameMessage.GetLang("TodayChallengeTimes"), time);

            RefReward refReward = RefReward.GetRefData(data.rewardId);
            itemList.Clear();
            itemList.AddRange(data.pseudorandomId);
            itemList.AddRange(refReward.ItemList);

            // The prefab is loaded once and cloned for each non-zero item id.
            GameObject go = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Img_Item", false, true);
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i] != 0)
                {
                    GameObject item = Instantiate(go) as GameObject;
                    item.SetActive(true);
                    Img_ItemControl imConrtol = UGUITool.AddMissingComponent<Img_ItemControl>(item);
                    imConrtol.Init(itemList[i], 1, false);
                    // Each clone is parented under GroupBox_Item with unit scale and z = 0, so it
                    // sits flat in the layout group. OnPreClose destroys these clones.
                    item.transform.SetParent(goGroupBoxItem.transform);
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = new Vector3(item.transform.localPosition.x,
                        item.transform.localPosition.y, 0);
                }
            }

            // Each star image is shown when the earned count reaches its rank. For example, 2
            // stars shows the first two images and hides the third.
            int starsCount = chapterModel.GetChallengeStarData(data.id);
            imgStar01.gameObject.SetActive(starsCount >= 1);
            imgStar02.gameObject.SetActive(starsCount >= 2);
            imgStar03.gameObject.SetActive(starsCount >= 3);
        }
    }

    /// <summary>
    /// Writes the three star-condition descriptions from the type and condition pairs of the
    /// current challenge.
    /// </summary>
    private void SetCondition()
    {
        txtCondition1.text = GameMessage.GetConditionString(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_1_Type,Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_1_Condition);
        txtCondition2.text = GameMessage.GetConditionString(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_2_Type,Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_2_Condition);
        txtCondition3.text = GameMessage.GetConditionString(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_3_Type,Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_3_Condition);
    }

    /// <summary>
    /// The registration is undone in OnPreClose, and the three subscriptions are kept in the base
    /// class's subscribe collection.
    /// </summary>
    protected override void AddSubscribe()
    {
        MsgSender.RegisterMsg(SendType.ResetChallangeNum, ResetTimeEvent);
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Energy.Subscribe(x => { OnEnergyChange(x); }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => { OnTeamLevelChange(); }));
        subscribe.Add(Singleton<StageInfoMgr>.Instance.vanquishTimes.Subscribe(x => { OnRushTimesChange(); }));
    }


    /// <summary>
    /// Goes through three checks before opening team editing: stage entry, remaining times and
    /// backpack space. With no times left, it opens the reset-times window instead of showing a
    /// tip. When all checks pass, it closes every window and opens TeamEditWin for a LevelChallenge
    /// attacker team.
    /// </summary>
    private void StartAdventure()
    {
        if (!Singleton<StageInfoMgr>.Instance.IsCanEnterStage())
        {
            return;
        }
        if (Singleton<StageInfoMgr>.Instance.vanquishTimes.Value <= 0)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralResetTimesWin");
            return;
        }

        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        TeamEditBiz biz = new TeamEditBiz(true, EDungeonType.LevelChallenge, EDungeonTeamType.Attacker,
            TeamEditType.Dungeon);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", biz);
    }

    /// <summary>
    /// The ten-times sweep is refused only when the team level is below SweepTenTimesLevel and the
    /// VIP level is below VIPPrivilege_Sweep. Reaching either threshold is enough.
    /// </summary>
    private void VanquishTen()
    {

        // These checks match the greying in OnTeamLevelChange.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefGeneral.GetIntValue("SweepTenTimesLevel"))
        {
            if (Singleton<CharacterMgr>.Instance.VipLevel.Value <
                RefGeneral.GetIntValue("VIPPrivilege_Sweep"))
            {
                GameMessage.TipsMessage(
                    GameMessage.GetLang("SweepLimitTips",
                        new object[]
                        {
                            RefGeneral.GetIntValue("SweepTenTimesLevel"),
                            GameMessage.GetLang(
                                string.Format("vipName{0}", RefGeneral.GetIntValue("VIPPrivilege_Sweep")))
                        }), 200f, 1f);
                return;
            }
        }
        Btn_Rush(10);
    }

    /// <summary>
    /// The single sweep needs only the team level to reach SweepOneTimeLevel. It then passes
    /// oneRush so the count is forced to 1.
    /// </summary>
    private void Vanquish()
    {
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value <
            RefGeneral.GetIntValue("SweepOneTimeLevel"))
        {
            GameMessage.TipsMessage(
                string.Format(GameMessage.GetLang("SweepLevelLimit"), RefGeneral.GetIntValue("SweepOneTimeLevel")),
                200f,
                1f);
            return;
        }
        Btn_Rush(1, true);
    }

    /// <summary>
    /// StageInfoMgr decides how many sweeps a request for num actually runs.
    /// </summary>
    private int GetRushNum(int num)
    {
        num = Singleton<StageInfoMgr>.Instance.GetRushNum(num);

        return num;
    }


    /// <summary>
    /// Shared path for both sweep buttons. It checks remaining times, then backpack space, then
    /// works out the count, then asks StageInfoMgr.IsCanVanquish for that count before sending.
    /// </summary>
    private void Btn_Rush(int num, bool oneRush = false)
    {
        if (Singleton<StageInfoMgr>.Instance.vanquishTimes.Value <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("Elite_Challenges_NoTimes"), 200f, 1f);

            return;
        }
        
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
            return;
        }

        if (oneRush)
        {
            num = 1;
        }
        else
        {
            num = GetRushNum(num);
        }

        if (!Singleton<StageInfoMgr>.Instance.IsCanVanquish(num))
        {
            return;
        }

        // StageRushResultWin reads lastVanquishTimes for its repeat button and label, so it must
        // be set before the request goes out.
        Singleton<StageInfoMgr>.Instance.lastVanquishTimes = num;
        Singleton<StageInfoMgr>.Instance.SendVanquish(num);
    }

    /// <summary>
    /// Shows cost and current energy. The colour argument turns red when current energy is below
    /// costEnergy. For example, cost 6 with 5 energy is shown in red.
    /// </summary>
    private void OnEnergyChange(int _value)
    {
        if (_value >= costEnergy)
        {
            txtActivity.text = string.Format(GameMessage.GetLang("EnergyCost"), Constant.CatColorStringWhite, costEnergy,
                _value);
        }
        else
        {
            txtActivity.text = string.Format(GameMessage.GetLang("EnergyCost"), Constant.CatColorStringRed, costEnergy,
                _value);
        }
    }

    /// <summary>
    /// Greys the single-sweep button below SweepOneTimeLevel. The ten-times button is greyed only
    /// when both the team level and the VIP level are under their thresholds, matching the click
    /// checks.
    /// </summary>
    private void OnTeamLevelChange()
    {
        
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value <
            RefGeneral.GetIntValue("SweepOneTimeLevel"))
        {
            IE_btnVanquish.BeginGray();
        }
        else
        {
            IE_btnVanquish.EndGray();
        }

        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefGeneral.GetIntValue("SweepTenTimesLevel"))
        {
            if (Singleton<CharacterMgr>.Instance.VipLevel.Value <
                RefGeneral.GetIntValue("VIPPrivilege_Sweep"))
            {
                IE_btnVanquishTen.BeginGray();
            }
            else
            {
                IE_btnVanquishTen.EndGray();
            }
        }
        else
        {
            IE_btnVanquishTen.EndGray();
        }
    }

    /// <summary>
    /// Recomputes the remaining count after a reset message, using the same rule as SetStageInfo.
    /// Unlike SetStageInfo, it does not touch the free-sweep label's visibility.
    /// </summary>
    private void ResetTimeEvent(params object[] _objs)
    {
        var chapterModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        RefChallenge data = Singleton<StageInfoMgr>.Instance.chanllengeData.Value;
        int time = data.enterTimes;
        if (time == 0)
        {
            time = 10;
        }
        if(data.enterTimes!=0)
        {
            time = data.enterTimes - chapterModel.GetDailyChallengeTimes(data.id);
        }
        time = time > 0 ? time : 0;
        Singleton<StageInfoMgr>.Instance.vanquishTimes.Value = time;
        // Called directly as well, so the labels and button states refresh even if the
        // subscription does not fire.
        OnRushTimesChange();
    }

    /// <summary>
    /// With no times left, both sweep buttons are greyed and the start button shows the no-times
    /// text. Otherwise the grey state is rebuilt from the level rules, so the buttons are not left
    /// grey.
    /// </summary>
    private void OnRushTimesChange()
    {
        if (Singleton<StageInfoMgr>.Instance.vanquishTimes.Value <= 0)
        {
            IE_btnVanquishTen.BeginGray();
            IE_btnVanquish.BeginGray();
            btnStarText.text = GameMessage.GetLang("$Win_StageInfo_08");
        }
        else
        {
            OnTeamLevelChange();
            btnStarText.text = GameMessage.GetLang("$Win_StageInfo_07");
        }

        rushTimeText.text = String.Format(GameMessage.GetLang("$Win_StageInfo_05"),
            Singleton<StageInfoMgr>.Instance.vanquishTimes.Value);
        txtFreeVanquish.text = String.Format(GameMessage.GetLang("TodayChallengeTimes"),
            Singleton<StageInfoMgr>.Instance.vanquishTimes.Value);
    }

    /// <summary>
    /// Returns true only when the window was open and has been closed by its type name. Otherwise
    /// the escape press is left for other handlers.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }

        return false;
    }
}
