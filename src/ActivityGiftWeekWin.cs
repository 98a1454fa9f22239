/*
 * Runs a seven-day gift window with a row of seven day buttons and four tab buttons per day. Tabs
 * 0 to 2 show a task list and tab 3 shows a discounted purchase panel. OnInitGUI finds the
 * controls and builds ten list rows once. AddSubscribe binds the day and tab buttons, starts the
 * countdown, greys out days after biz.curDay and shows tab 0 of the current day. Every selection
 * change, whether from cached data or a server callback, ends in SetUiInfo, which redraws red
 * dots, highlights and content from biz. curDayIndex and curTableIndex hold the selection that
 * RefreshUi replays after a reward or a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using UniRx;

//7日礼包界面
public class ActivityGiftWeekWin : UIBaseWindow,IEscapeClickHandler
{
    Button Btn_Close;
    /// <summary>
    /// Index i is day i + 1, because OnInitGUI binds these to the children named Tog_Day1 to
    /// Tog_Day7.
    /// </summary>
    Button[] Btn_DayList = new Button[7];
    Image[] Img_DayBgList = new Image[7];
    Image[] Img_DayRedPointList = new Image[7];
    Text Txt_Time;
    /// <summary>
    /// Tab arrays run from Btn_Table0 to Btn_Table3, and index 3 is always the discount tab.
    /// </summary>
    Button[] Btn_TableList = new Button[4];
    Image[] Img_TableBgList = new Image[4];
    Image[] Img_TableRedPointList = new Image[4];
    Text[] Text_TableList = new Text[4];
    /// <summary>
    /// Only tabs 0 to 2 get names from activity config in SetUiInfo, so the discount tab keeps the
    /// label from its prefab.
    /// </summary>
    Text[] Txt_TableNameList = new Text[3];
    GameObject Go_GiftItem;
    GameObject Go_List;
    /// <summary>
    /// A pool of ten reusable rows. SetUiInfo shows one row per task, up to ten, and hides the
    /// rest.
    /// </summary>
    List<ActivityOpenServiceListItem> ItemList = new List<ActivityOpenServiceListItem>();
    GameObject Go_HalfOff;
    /// <summary>
    /// These are the four reward slots of the discount panel, found under Go_HalfOff in OnInitGUI.
    /// </summary>
    GameObject[] Go_RewardItemList = new GameObject[4];
    Text Txt_Num_PurchaseTimes;
    Text Txt_Num_LeftTimes;
    Text Txt_Num_OriginalPrice;
    Text Txt_Num_DiscountPrice;
    Button Btn_Purchase;
    Text Txt_Purchased;

    //curDay为索引加1
    int curDayIndex;
    //curTable第0到2位为1、2、打折活动数据，第3位是7日打折数据
    int curTableIndex;



    #region 初始化
    /// <summary>
    /// Assigned in AddSubscribe from windowBiz. It holds the day, activity and discount data and
    /// sends the server requests, and list rows reach it through their parent window.
    /// </summary>
    public ActivityGiftWeekBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        //第二层
        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_ActivityGiftWeek/Btn_Close");
        for (int i = 0; i < Btn_DayList.Length; i++)
        {
            Btn_DayList[i] = UGUITool.GetChildControl<Button>(gameObject, ("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day" + (i + 1)));
            Img_DayBgList[i] = UGUITool.GetChildControl<Image>(gameObject, ("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day" + (i + 1) + "/Checkmark"));
            Img_DayRedPointList[i] = UGUITool.GetChildControl<Image>(gameObject, ("Go_ActivityGiftWeek/Go_GiftWeek/Go_DaysToggleList/Go_ScrollRect/Go_ToggleGroup/Tog_Day" + (i + 1) + "/Img_Notice"));
        }
        Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_Time/Txt_Time");
        for (int i = 0; i < Btn_TableList.Length; i++)
        {
            Btn_TableList[i] = UGUITool.GetChildControl<Button>(gameObject, ("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table" + i));
            Img_TableBgList[i] = UGUITool.GetChildControl<Image>(gameObject, ("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table" + i + "/Checkmark"));
            Img_TableRedPointList[i] = UGUITool.GetChildControl<Image>(gameObject, ("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table" + i + "/Img_Notice"));
            Text_TableList[i] = UGUITool.GetChildControl<Text>(gameObject, ("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table" + i + "/Label"));
        }

        //第三层
        for (int i = 0; i < Txt_TableNameList.Length; i++)
        {
            Txt_TableNameList[i] = UGUITool.GetChildControl<Text>(gameObject, ("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftToggle/Go_ToggleGroup/Btn_Table" + i + "/Label"));
        }
        Go_GiftItem = transform.Find("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftWeek/Go_GiftItem").gameObject;
        Go_List = transform.Find("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftWeek/Go_GiftItem/Go_ScrollRect/Go_List").gameObject;
        Go_HalfOff = transform.Find("Go_ActivityGiftWeek/Go_GiftWeek/Go_GiftWeek/Go_HalfOff").gameObject;
        // The row prefab is loaded once and cloned ten times, and no more rows are created later.
        GameObject frefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_ActivityGiftWeekListItem", false, true);
        //行(10行，不够显示的隐藏多余行，超出的显示滚动条)
        for (int i = 0; i < 10; i++)
        {
            GameObject go = Instantiate(frefab) as GameObject;
            // Parenting under Go_List puts each row inside the scroll list that SetUiInfo
            // repositions.
            go.transform.SetParent(Go_List.transform);
            ItemList.Add(go.GetComponent<ActivityOpenServiceListItem>());
        }

        //第三层2
        for (int i = 0; i < Go_RewardItemList.Length; i++)
        {
            Go_RewardItemList[i] = Go_HalfOff.transform.Find("Go_Purchase/Go_ItemList/Go_Item" + i).gameObject;
        }
        Txt_Num_PurchaseTimes = UGUITool.GetChildControl<Text>(Go_HalfOff, "Go_Purchase/Go_PurchaseTimes/Txt_Num");
        Txt_Num_LeftTimes = UGUITool.GetChildControl<Text>(Go_HalfOff, "Go_Purchase/Go_LeftTimes/Txt_Num");
        Txt_Num_OriginalPrice = UGUITool.GetChildControl<Text>(Go_HalfOff, "Go_OriginalPirce/Txt_Num");
        Txt_Num_DiscountPrice = UGUITool.GetChildControl<Text>(Go_HalfOff, "Go_DiscountPrice/Txt_Num");
        Btn_Purchase = UGUITool.GetChildControl<Button>(Go_HalfOff, "Btn_Purchase");
        Txt_Purchased = UGUITool.GetChildControl<Text>(Go_HalfOff, "Txt_Purchased");

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The home camera ignores input while this window is up, and OnAfterClose turns it back
        // on.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }


    protected override void AddSubscribe()
    {
        // biz must be set first, because the countdown, the day greying and the first redraw below
        // all read it.
        biz = windowBiz as ActivityGiftWeekBiz;
        base.AddSubscribe();
        for (int i = 0; i < Btn_DayList.Length; i++)
        {
            // OnClickAsObservable2 hands the clicked Button to the handler, which finds its index
            // by comparing it with the array.
            this.subscribe.Add(Btn_DayList[i].OnClickAsObservable2().Subscribe(x => Btn_DayList_OnClick(x)));
        }
        for (int i = 0; i < Btn_TableList.Length; i++)
        {
            this.subscribe.Add(Btn_TableList[i].OnClickAsObservable2().Subscribe(x => Btn_TableList_OnClick(x)));
        }
        // The countdown runs to biz.endTime and calls biz.OnTimeOver at the end.
        // AddMissingComponent reuses the component from an earlier open.
        UGUITool.AddMissingComponent<LuaTextCountDownComponent>(Txt_Time.gameObject).Init(biz.endTime, biz.OnTimeOver);

        // biz.curDay is 1-based, so curDay 3 gives curDayIndex 2, the third button.
        curDayIndex = biz.curDay - 1;
        curTableIndex = 0;

        for (int i = 0; i < Btn_DayList.Length; i++)
        {
            // Days up to and including today stay in colour. With curDay 3, indexes 0 to 2 are
            // normal and 3 to 6 are grey.
            if (i < biz.curDay)
            {
                UGUITool.AddMissingComponent<ImageEffect>(Btn_DayList[i].transform.Find("Img_Base")).EndGray();
            }
            else
            {
                UGUITool.AddMissingComponent<ImageEffect>(Btn_DayList[i].transform.Find("Img_Base")).BeginGray();
            }
        }
        // SetUiInfo reads OpenServerActivityDataDict for tab 0 of this day without a ContainsKey
        // check.
        OpenRecommendTable();//根据当前天数进行计算显示
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added here and removed in OnPreClose, so each open cycle holds one of
        // each.
        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
        Btn_Purchase.onClick.AddListener(Btn_Purchase_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Close.onClick.RemoveAllListeners();
        Btn_Purchase.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
    }

    /// <summary>
    /// Returns true, consuming the escape press, only while the window is fully open.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
            return true;
        }
        return false;
    }
    #endregion

    #region OnClick
    void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
    }

    /// <summary>
    /// Only unlocked days (i &lt; biz.curDay) can be picked. Tab 0 of the chosen day is shown at
    /// once if its activity data is cached, and otherwise after the server callback.
    /// </summary>
    void Btn_DayList_OnClick(Button _button)
    {
        for (int i = 0; i < Btn_DayList.Length; i++)
        {
            if (Btn_DayList[i].Equals(_button))
            {
                if (i < biz.curDay)
                {
                    // ActivityIdList[0] is the activity behind tab 0 of day i, and it doubles as
                    // the dictionary key.
                    int tableId = biz.openServerActivityDayDataList[i].ActivityIdList[0];

                    if (biz.OpenServerActivityDataDict.ContainsKey(tableId))
                    {
                        curDayIndex = i;
                        curTableIndex = 0;
                        SetUiInfo(curDayIndex, curTableIndex);
                    }
                    else
                    {
                        // The selection stays unchanged until
                        // OnRequestOpenServerActivityDataCallBack receives day i and tab 0.
                        biz.RequestOpenServerActivityData(i, 0, tableId, OnRequestOpenServerActivityDataCallBack);
                    }
                }
                else
                {
                    // The tip is formatted with the 1-based day, so the fifth button shows 5.
                    GameMessage.TipsMessage(string.Format(GameMessage.GetLang("ActivityTimeTips"), i + 1), 200f, 1f);
                }
            }
        }
    }

    /// <summary>
    /// The discount tab is cached by day number in HalfDataDict. Tabs 0 to 2 are cached by activity
    /// id from the current day's ActivityIdList. Uncached data is requested, and the callback sets
    /// the selection.
    /// </summary>
    void Btn_TableList_OnClick(Button _button)
    {
        for (int i = 0; i < Btn_TableList.Length; i++)
        {
            if (Btn_TableList[i].Equals(_button))
            {
                if (i == 3)
                {
                    // HalfDataDict is keyed by 1-based day, so day index 1 checks key 2.
                    if (biz.HalfDataDict.ContainsKey(curDayIndex + 1))
                    {
                        curTableIndex = i;
                        SetUiInfo(curDayIndex, curTableIndex);
                    }
                    else
                    {
                        // The request takes the 0-based index, and OnRequestHalfDataCallBack then
                        // forces tab 3.
                        biz.RequestHalfData(curDayIndex, OnRequestHalfDataCallBack);
                    }
                }
                else
                {
                    int tableId = biz.openServerActivityDayDataList[curDayIndex].ActivityIdList[i];
                    if (biz.OpenServerActivityDataDict.ContainsKey(tableId))
                    {
                        curTableIndex = i;
                        SetUiInfo(curDayIndex, curTableIndex);
                    }
                    else
                    {
                        biz.RequestOpenServerActivityData(curDayIndex, i, tableId, OnRequestOpenServerActivityDataCallBack);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Checks run in order: diamonds against the day's salePrice, remaining count, backpack space,
    /// and then the purchase request. For example, 80 diamonds against a price of 100 opens the
    /// recharge prompt.
    /// </summary>
    void Btn_Purchase_OnClick()
    {
        if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < RefActivityOpenServiceSale.GetRefData(curDayIndex + 1).salePrice)
        {
            string DiamondTips = RefLanguage.GetLanguage("DiamondPurchaseTip").Content;
            // 钻石不足提示框
            GameMessage.ConfirmCancelBox(DiamondTips, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate ()
            {
                // 关闭返回
            }, delegate ()
            {
                // One dialog delegate is empty. This one opens the recharge screen and closes the
                // window.
                Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
                Singleton<UIWindowController>.Instance.CloseWindow("ActivityGiftWeekWin");
            }, GameMessage.GetLang("DiamondBuyWndTitle"), true);
        }
        else if (biz.HalfDataDict[curDayIndex + 1]._c == 0)
        {
            // _c is the remaining purchase count that SetUiInfo shows as left times, and zero here
            // ends the purchase with a tip.
            GameMessage.TipsMessage(GameMessage.GetLang("HalfPriceEmptyTips"), 200f, 1f);
        }
        else if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200f, 1f);
        }
        else
        {
            biz.GetHalfGift(curDayIndex, OnBuyHalfGiftCallBack);
        }
    }

    /// <summary>
    /// This is the entry point for list rows after a reward claim and for the purchase callback.
    /// </summary>
    public void RefreshUi()
    {
        SetUiInfo(curDayIndex, curTableIndex);
    }

    //整天整天打开信息
    void SetUiInfo(int _dayIndex, int _tabelIndex)
    {
        // Each day's red dot follows bit o of sevenDayFlag. A flag of 5 (binary 101) lights days 1
        // and 3.
        for (int o = 0; o < Img_DayRedPointList.Length; o++)
        {
            Img_DayRedPointList[o].gameObject.SetActive((biz.sevenDayFlag & (1 << o)) > 0);
        }

        for (int j = 0; j < Img_TableRedPointList.Length; j++)
        {
            if (j == 3)
            {
                // The discount tab's dot follows the selected day's bit in sevenHalfFlag. Tabs 0
                // to 2 use that day's f array.
                Img_TableRedPointList[j].gameObject.SetActive((biz.sevenHalfFlag & (1 << _dayIndex)) > 0);
            }
            else
            {
                Img_TableRedPointList[j].gameObject.SetActive(biz.openServerActivityDayDataList[_dayIndex].f[j]);
            }
        }

        // Only the selected tab's and selected day's Checkmark stay visible.
        for (int m = 0; m < Img_TableBgList.Length; m++)
        {
            Img_TableBgList[m].gameObject.SetActive(m == _tabelIndex);
        }

        for (int n = 0; n < Img_DayBgList.Length; n++)
        {
            Img_DayBgList[n].gameObject.SetActive(n == _dayIndex);
        }

        for (int k = 0; k < Txt_TableNameList.Length; k++)
        {
            // Missing name config clears the label rather than leaving the previous day's name.
            RefActivityOpenServiceName refData = RefActivityOpenServiceName.GetRefData(biz.openServerActivityDayDataList[_dayIndex].ActivityIdList[k]);
            if (refData != null)
            {
                Txt_TableNameList[k].text = GameMessage.GetLang(refData.activityName);
            }
            else
            {
                Txt_TableNameList[k].text = string.Empty;
            }
        }
        if (_tabelIndex == 3)
        {
            Go_HalfOff.SetActive(true);
            Go_GiftItem.SetActive(false);
            // Discount config is keyed by 1-based day, the same key as HalfDataDict.
            RefActivityOpenServiceSale refData = RefActivityOpenServiceSale.GetRefData(_dayIndex + 1);
            if (refData != null)
            {
                for (int i = 0; i < Go_RewardItemList.Length; i++)
                {
                    // activityItem and itemNum are read in parallel by index, and slots past the
                    // config's count are hidden.
                    if (i < refData.activityItem.Count)
                    {
                        Go_RewardItemList[i].SetActive(true);
                        SetRewardItem(Go_RewardItemList[i], refData.activityItem[i], refData.itemNum[i]);
                    }
                    else
                    {
                        Go_RewardItemList[i].SetActive(false);
                    }
                }
                Txt_Num_DiscountPrice.text = refData.salePrice.ToString();
                Txt_Num_OriginalPrice.text = refData.originalPrice.ToString();
                Txt_Num_PurchaseTimes.text = refData.limitBuyTime.ToString();
                Txt_Num_LeftTimes.text = biz.HalfDataDict[_dayIndex + 1]._c.ToString();
                // A _b value of 2 shows the purchase button, and any other value shows the
                // purchased text instead.
                if (biz.HalfDataDict[_dayIndex + 1]._b == 2)
                {
                    Btn_Purchase.gameObject.SetActive(true);
                    Txt_Purchased.gameObject.SetActive(false);
                    // The button is only greyed, not disabled, so a click still reaches
                    // Btn_Purchase_OnClick, which gives the matching tip.
                    if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value >= refData.salePrice && biz.HalfDataDict[_dayIndex + 1]._c > 0)
                    {
                        UGUITool.AddMissingComponent<ImageEffect>(Btn_Purchase.transform.Find("Img_Btn")).EndGray();
                    }
                    else
                    {
                        UGUITool.AddMissingComponent<ImageEffect>(Btn_Purchase.transform.Find("Img_Btn")).BeginGray();
                    }
                }
                else
                {
                    Btn_Purchase.gameObject.SetActive(false);
                    Txt_Purchased.gameObject.SetActive(true);
                }

            }
        }
        else//任务列表显示，需要服务器下发数据
        {
            Go_HalfOff.SetActive(false);
            Go_GiftItem.SetActive(true);
            // Resetting y to 355 on every redraw starts each task list from the same scroll
            // position.
            Go_List.transform.localPosition = new Vector3(Go_List.transform.localPosition.x, 355, Go_List.transform.localPosition.z);
            int tableId = biz.openServerActivityDayDataList[_dayIndex].ActivityIdList[_tabelIndex];

            // The limit of 10 matches the row pool built in OnInitGUI.
            for (int i = 0; i < 10; i++)
            {
                if (i < biz.OpenServerActivityDataDict[tableId].OpenServerTaskDataList.Count)
                {
                    ItemList[i].Init(biz.OpenServerActivityDataDict[tableId].OpenServerTaskDataList[i], this);
                    ItemList[i].gameObject.SetActive(true);
                }
                else
                {
                    ItemList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns without change when ItemID is 0 or _go is null. Background and frame sprites are
    /// named by quality, so quality 3 gives equipQualityBG_3. Frame types other than Normal and
    /// Shard keep the old frame. A press opens item tips, and the count label is hidden for a count
    /// of one.
    /// </summary>
    void SetRewardItem(GameObject _go, int _itemId, int _itemNum)
    {
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(_itemId);
        if (refUniformItem.ItemID != 0 && _go != null)
        {
            Image Img_Icon = UGUITool.GetChildControl<Image>(_go, "Img_Icon");
            if (Img_Icon != null)
                RefIcon.SetSprite(Img_Icon, refUniformItem.Icon);

            Image Img_Bg = UGUITool.GetChildControl<Image>(_go, "Img_Bg");
            if (Img_Bg != null)
                RefIcon.SetSprite(Img_Bg, "equipQualityBG_" + refUniformItem.Quality);

            Image Img_Frame = UGUITool.GetChildControl<Image>(_go, "Img_Frame");
            if (Img_Frame != null)
            {
                switch ((ItemFrameType)refUniformItem.FrameType)
                {
                    case ItemFrameType.Normal:
                        RefIcon.SetSprite(Img_Frame, "equipQualityFrame_" + refUniformItem.Quality);
                        break;
                    case ItemFrameType.Shard:
                        RefIcon.SetSprite(Img_Frame, "shardQualityFrame_" + refUniformItem.Quality);
                        break;
                }
                UGUITool.AddMissingComponent<ImageAction>(Img_Frame.gameObject).SetPressEvent(0f, delegate ()
                {
                    GameMessage.OpenPressTips(_itemId);
                }, delegate ()
                {
                    GameMessage.ClosePressTips();
                });
            }

            Text Txt_Num = UGUITool.GetChildControl<Text>(_go, "Txt_Num");
            if (Txt_Num != null)
            {
                if (_itemNum != 1)
                {
                    Txt_Num.gameObject.SetActive(true);
                    Txt_Num.text = _itemNum.ToString();
                }
                else
                {
                    Txt_Num.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Uses curDayIndex as already set, so it must run after AddSubscribe has read biz.curDay.
    /// </summary>
    void OpenRecommendTable()
    {
        curTableIndex = 0;
        RefreshUi();
    }
    #endregion

    #region CallBack
    /// <summary>
    /// The day and tab come back from the request arguments, so the view moves only after data
    /// arrives.
    /// </summary>
    void OnRequestOpenServerActivityDataCallBack(int _dayIndex, int _tableIndex)
    {
        curDayIndex = _dayIndex;
        curTableIndex = _tableIndex;
        SetUiInfo(curDayIndex, curTableIndex);
    }

    void OnRequestHalfDataCallBack(int _dayIndex)
    {
        curDayIndex = _dayIndex;
        curTableIndex = 3;
        SetUiInfo(curDayIndex, curTableIndex);
    }

    /// <summary>
    /// The redraw picks up the new remaining count and the button state from HalfDataDict.
    /// </summary>
    void OnBuyHalfGiftCallBack()
    {
        RefreshUi();
    }

    #endregion
}
