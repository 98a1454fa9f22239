/*
 * Runs the guild mutual-help window, which has a hero-shard tab and a chest tab. Each tab has its
 * own list, daily counters and request button. OnInitGUI finds the controls, and AddSubscribe
 * takes the Biz and GuildModel that OnAfterOpen and OnPreClose use later. Switching tabs sends a
 * query through Biz, and the query callbacks then refresh the list and the panels. The hero tab
 * has a request cooldown held in CdTime. The ShowCountDown coroutine counts it down once per
 * second, grays the request button while it runs, and blocks the request click until it ends.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GuildMutualHelpWin : UIBaseWindow, IEscapeClickHandler
{


    private Toggle toggleHero;

    private Image heroRedPoint;
    private Toggle toggleChests;
    /// <summary>
    /// Name of the toggle that was last acted on. OnToggleValueChanged compares each event against
    /// it, so a repeated event for the tab already shown returns before querying. InitInfoWin seeds
    /// it with the hero toggle.
    /// </summary>
    private string __prev_toggle_name= null;

    private Button btnClose;

    private Button btnNeedHelpHero;

    /// <summary>
    /// Gray effect on the hero request button, switched on and off by SetHelpHeroImageEffect
    /// whenever the cooldown is positive or has run out.
    /// </summary>
    private ImageEffect needHelpHeroImageEffect;

    private Button btnNeedHelpChest;

    /// <summary>
    /// Only one of goNeedHelpChest and goNeedHelpHero is active at a time; MutualListChanged sets
    /// them opposite to each other.
    /// </summary>
    private GameObject goNeedHelpChest;

    private GameObject goNeedHelpHero;


    private GameObject goHeroList;

    private GameObject goChestList;


    private GameObject goHero;

    private GameObject goChest;

    private GuildMutualHelpBiz Biz;

    private GuildMutualHelpScrollRect guildMutualHelpScrollRect;

    private GuildMutualChestsScrollRect guildMutualChestsScrollRect;

    private Text txtHeroDayNum;

    private Text txtHeroDayMax;

    private Text txtChestDayNum;
    private Text txtChestDayMax;
    private Text txtHeroTime;
    private GameObject goTime;

    private GuildModel guildModel;
    //冷却时间
    private float CdTime;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        toggleHero = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Content/Go_ToggleList/Toggle_Hero");
        heroRedPoint = UGUITool.GetChildControl<Image>(toggleHero.gameObject, "Img_RedPoint");
        toggleChests = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Content/Go_ToggleList/Toggle_Chests");

        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Close");

        goNeedHelpChest = transform.Find("Go_Content/Go_NeedHelp_Chest").gameObject;
        goNeedHelpHero = transform.Find("Go_Content/Go_NeedHelp_Hero").gameObject;

        btnNeedHelpHero = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_NeedHelp_Hero/Btn_NeedHelp_Hero");

        needHelpHeroImageEffect = btnNeedHelpHero.GetComponent<ImageEffect>();

        // The chest request button is looked up under the chest help group, at a child path named
        // Btn_NeedHelp_Hero.
        btnNeedHelpChest = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Go_NeedHelp_Chest/Btn_NeedHelp_Hero");

        goHeroList = transform.Find("Go_Content/Go_Hero/Go_HeroList").gameObject;
        guildMutualHelpScrollRect=goHeroList.GetComponent<GuildMutualHelpScrollRect>();
        goChestList = transform.Find("Go_Content/Go_Chest/Go_ChestList").gameObject;
        guildMutualChestsScrollRect=goChestList.GetComponent<GuildMutualChestsScrollRect>();
        goHero = transform.Find("Go_Content/Go_Hero").gameObject;
        goChest = transform.Find("Go_Content/Go_Chest").gameObject;

        txtHeroDayNum = UGUITool.GetChildControl<Text>(goHero, "Go_DailyInfo/Txt_HeroDayNum");
        txtHeroDayMax = UGUITool.GetChildControl<Text>(goHero, "Go_DailyInfo/Txt_HeroDayMax");

        txtChestDayNum = UGUITool.GetChildControl<Text>(goChest, "Go_DailyInfo/Txt_ChestDayNum");
        txtChestDayMax = UGUITool.GetChildControl<Text>(goChest, "Go_DailyInfo/Txt_ChestDayMax");

        txtHeroTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Content/Go_NeedHelp_Hero/Go_Time/Txt_HeroTime");
        goTime = transform.Find("Go_Content/Go_NeedHelp_Hero/Go_Time").gameObject;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // These listeners are added on every open and cleared with RemoveAllListeners in
        // OnPreClose, so each button holds one handler per open.
        btnClose.onClick.AddListener(btnCloseOnClick);
        btnNeedHelpHero.onClick.AddListener(btnNeedHelpHeroOnClick);
        btnNeedHelpChest.onClick.AddListener(btnNeedHelpChestOnClick);

        // Biz raises these events after a request; the handlers re-read the daily counts and, for
        // heroes, the cooldown. They are unsubscribed in OnPreClose.
        Biz.RefreshRequestHeroShard += RefreshRequestHeroShard;
        Biz.RefreshRequestChest += RefreshRequestChest;
        // Setting the flag to false is pushed to the heroShardHelp subscription made in
        // AddSubscribe, which hides heroRedPoint once the window opens.
        guildModel.heroShardHelp.Value = false;

    }

  

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnNeedHelpHero.onClick.RemoveAllListeners();
        btnNeedHelpChest.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        // StopCoroutine with a string stops only coroutines started by the same name, which is why
        // every StartCoroutine call here passes "ShowCountDown" as a string.
        StopCoroutine("ShowCountDown");

        //监听刷新
        Biz.RefreshRequestHeroShard -= RefreshRequestHeroShard;
        Biz.RefreshRequestChest -= RefreshRequestChest;
        //红点状态
        Biz.ActionClose();
    }

    #region ====================================监听区域==============================
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Biz must be assigned before the steps below, because InitInfo on the scroll rects and
        // MutualListChanged inside InitInfoWin both read it.
        Biz = windowBiz as GuildMutualHelpBiz;
         guildModel = PersistentMgr.Instance.GetInterface<GuildModel>();
        subscribe.Add(guildModel.heroShardHelp.Subscribe(x => {
            //请求英雄碎片固守协助 红点消息
            RefreshHelpRedPoint(x);
        }));
     
        guildMutualHelpScrollRect.InitInfo(Biz);
        guildMutualChestsScrollRect.InitInfo(Biz);
        InitInfoWin();
        // The hero list is refreshed directly here, because the first tab selection is set up so
        // that it sends no query.
        guildMutualHelpScrollRect.RefreshList();
    }


    /// <summary>
    /// 红点相应
    /// </summary>
    /// <param name="_isShow"></param>
    private void RefreshHelpRedPoint(bool _isShow)
    {
        // Shows or hides the hero tab's red point. The heroShardHelp subscription drives it, and
        // OnAfterOpen clears it.
        heroRedPoint.gameObject.SetActive(_isShow);
    }


    private void RefreshRequestChest()
    {
        // Only the chest count used today is re-read; the maximum and the panel visibility stay as
        // MutualListChanged left them.
        txtChestDayNum.text = Biz.GetChestdonate().ToString();
    }
    private void RefreshRequestHeroShard()
    {
        txtHeroDayNum.text = Biz.GetHerodonate().ToString();
        // Same cooldown steps as the hero branch of MutualListChanged, repeated after a hero
        // request so the button grays and the countdown restarts from the new value.
        CdTime = Biz.HerohelpCDtime();
        goTime.SetActive(CdTime > 0);
        SetHelpHeroImageEffect(CdTime);
        if (CdTime>0)
        {
            // Stopping first keeps a single countdown running; two running at once would lower
            // CdTime by two each second.
            StopCoroutine("ShowCountDown");
            StartCoroutine("ShowCountDown");
        }

    }
    #endregion
    private void InitInfoWin()
    {

        subscribe.Add(toggleHero.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
        subscribe.Add(toggleChests.OnValueChangedAsObservable2().Subscribe(x => OnToggleValueChanged(x)));
        //默认是英雄
        __prev_toggle_name = toggleHero.name;
        // __prev_toggle_name already holds the hero toggle's name, so any value-change event this
        // raises returns early in OnToggleValueChanged without a query.
        toggleHero.isOn = true;
        MutualListChanged(true);
       
    }

    /// <summary>
    /// 设置置灰
    /// </summary>
    /// <param name="_CdTime"></param>
    private void SetHelpHeroImageEffect(float _CdTime)
    {
        // Any positive cooldown grays the button; zero or less restores it. ShowCountDown passes 0
        // when it ends.
        if (_CdTime>0)
        {
            needHelpHeroImageEffect.BeginGray(); 
        }
        else
        {
             needHelpHeroImageEffect.EndGray();  
        }
    }


	/// <summary>
	/// 切换列表显示
	/// </summary>
	/// <param name="_isHeroList"></param>
	private void MutualListChanged(bool _isHeroList)
    {
        // Shows the list and request group of one tab and hides the other tab's: true shows the
        // hero side, false shows the chest side.
        goChest.gameObject.SetActive(!_isHeroList);
        goHero.gameObject.SetActive(_isHeroList);
        goNeedHelpHero.SetActive(_isHeroList);
        goNeedHelpChest.SetActive(!_isHeroList);

        if (_isHeroList)
        {
            txtHeroDayNum.text = Biz.GetHerodonate().ToString();
            // The daily maximum comes from the general config key, so it is re-read on every
            // switch to the hero tab.
            txtHeroDayMax.text = RefGeneral.GetIntValue("GuildHeroShardGiveTimesMax").ToString();

            CdTime = Biz.HerohelpCDtime();
            goTime.SetActive(CdTime > 0);
            SetHelpHeroImageEffect(CdTime);
            if (CdTime > 0)
            {
                StopCoroutine("ShowCountDown");
                StartCoroutine("ShowCountDown");
            }
        }
        else
        {
            txtChestDayNum.text = Biz.GetChestdonate().ToString();
            txtChestDayMax.text = RefGeneral.GetIntValue("GuildChestSpeedUpTimesMax").ToString();
        }
       

    }



    /// <summary>
    /// 遍历倒计时
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowCountDown()
    {
        while (CdTime > 0)
        {
            // With CdTime at 2.5, the text shows 2, then 1, then 0 a second apart. CdTime then
            // reaches -0.5 and the loop ends, so a fractional start shows an extra tick at 0.
            txtHeroTime.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)CdTime);
            yield return new WaitForSeconds(1); ;
            CdTime--;
        }
        // Once the countdown ends, the timer is hidden and the button returns to normal, and
        // btnNeedHelpHeroOnClick accepts requests again.
        goTime.SetActive(false);
        SetHelpHeroImageEffect(0);
    }


    private void QureyChestsListCallBack(bool _isOk)
    {
        // On failure nothing changes: the hero panels stay visible even though __prev_toggle_name
        // already names the chest toggle.
        if (_isOk)
        {
            guildMutualChestsScrollRect.RefreshList();
            MutualListChanged(false);
        }

    }

    private void QureyHeroListCallBack(bool _isOk)
    {
        // Unlike the chest callback, the list refresh and the switch to the hero panels run
        // whether or not the query succeeded. Only the result window depends on success.
        guildMutualHelpScrollRect.RefreshList();
        MutualListChanged(true);
        if (_isOk)
        {
            //请求成功 出提示
            Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpResultWin", Biz);
        }
    }

    private void OnToggleValueChanged(Toggle _toggle)
    {

        // A null previous name never matches, so any toggle passes; the same name returns before
        // the raycast block and the query.
        if (__prev_toggle_name != null 
            && __prev_toggle_name.Equals(_toggle.name))
        {
            return;
        }

        //防止快速点击
        UGUITool.IgnoreRaycast(_toggle.gameObject, 0.5f);

        // The name is recorded before the query is sent, so another event for the same toggle
        // while the request is pending returns early.
        __prev_toggle_name = _toggle.name;


        if (__prev_toggle_name.Equals(toggleHero.name))
        {
            // The panels switch only inside the query callbacks, not here.
            Biz.QueryMutualHelpHeroList(QureyHeroListCallBack);
        }
        else if (__prev_toggle_name.Equals(toggleChests.name))
        {
            Biz.QueryMutualChestsHeroList(QureyChestsListCallBack);
        }
    }

    #region ==============相关点击=====================
    /// <summary>
    /// 关闭
    /// </summary>
    public bool OnEscapeClick()
    {
        // Escape closes the window only when it is fully open and reports the key as handled; in
        // any other state it returns false.
        if (windowState == WindowState.Opened)
        {
            btnCloseOnClick();
            return true;
        }
        return false;
    }
    private void btnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildMutualHelpWin");
    }
    /// <summary>
    /// 请求驰援
    /// </summary>
    private void btnNeedHelpHeroOnClick()
    {
        // While the countdown runs, the click shows a localized tip instead of opening the hero
        // selection window.
        if (CdTime>0 )
        {
            string _des = GameMessage.GetLang("GuildMutualHelpHeroInCD");
            GameMessage.TipsMessage(_des);
        }
        else
        {
            // The selection window gets the same Biz, so a request made there reaches this window
            // through Biz's refresh events.
            Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpHeroSelectWin", Biz);
        }
    }

    private void btnNeedHelpChestOnClick()
    {
        // The chest request has no cooldown check and always opens the chest selection window with
        // the shared Biz.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpChestSelectWin", Biz);
    }

    #endregion
}
