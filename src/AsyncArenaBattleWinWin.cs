/*
 * Runs the victory screen for three battle modes, chosen by the runtime type of windowBiz:
 * AsyncBattleVictoryBiz, DuelistBattleResBiz or NewUGCBattleResBiz. OnInitGUI caches child widgets
 * by path. AddSubscribe then runs InitInfo, which picks the mode, fills in names, icons and
 * current values, blocks UI raycasts, hides the exit buttons and starts that mode's opening
 * animator state. The public Start*Show methods start count-up coroutines, and StartPrestigeShow
 * also starts OpenReward, which plays the grade, title or chest reveal. The three biz fields, gap
 * and initialNum are the state these steps share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// //==================================================================
// //视图层，比较傻瓜化（个人设想）。只提供播放接口和视图绑定方法
// //==================================================================
public class AsyncArenaBattleWinWin : UIBaseWindow
{
    GameObject Go_Wings_Comm;                   //翅膀图片
    GameObject Go_BoomEffect_Comm;              //放烟花的地方
    Button Btn_Quit_Comm;                       //退出按钮
    Button Btn_DataStatistics_Comm;             //数据统计按钮
    Text Txt_Coin_Comm;                         //金币

    GameObject Go_Reputation_AArena;            //声望
    Text Txt_Reputation_AArena;                 //名誉
    Text Txt_CloudIron;                         //战魂矿石

    GameObject Go_RankUp_Arena;                 //排名
    Image Img_GradeIcon_Arena;                  //段位图标
    GameObject Go_ExtraRankUp_Arena;            //额外排名
    Text Txt_CurrentRankNum_Arena;              //当前排名Text
    Text Txt_RankUpNum_Arena;                   //排名

    Text Txt_UGCCurrentRankNum_Arena;              //当前排名Text
    Text Txt_UGCRankUpNum_Arena;                   //排名

    //新加UGC箱子
    Button Go_UGCChestReward;
    GameObject Go_Chest;
    Image Img_Chest;
    Text Txt_ChestTip;

    GameObject Go_PeakBattleScoreUp_Duelist;    //巅峰赛分数提升
    Text Txt_CurrentScoreNum_Duelist;           //当前分数
    GameObject Go_ExtraScore_Duelist;           //额外分数
    Text Txt_ExtraScoreNum_Duelist;             //加成分数Text
    Text Txt_NextTitleScoreNum_Duelist;         //下一称号分数

    GameObject Go_ImgMask_AArena;               //背景遮罩
    Image Img_PeriodNumberIcon_AArena;          //段位图片
    GameObject Go_PeakBattleName_Duelist;       //巅峰称号
    Button Btn_PeakBattleName_Duelist;          //巅峰称号-点击放大
    Image Img_Title_Duelist;                    //称号
    Image Img_Star0_Duelist;                    //星星0
    Image Img_Star1_Duelist;                    //星星1
    Image Img_Star2_Duelist;                    //星星2
    Image Img_Star3_Duelist;                    //星星3
    Image Img_Star4_Duelist;                    //星星4
    GameObject Go_Reward_Duelist;               //巅峰奖励
    Text Txt_Num0_Duelist;                      //金币
    Text Txt_Num1_Duelist;                      //钻石

    Image Img_PlayerIcon_Comm;                  //玩家头像
    Text Txt_SelfName_Comm;                     //玩家名称
    Image Img_EnemyIcon_Comm;                   //对手头像
    Text Txt_EnemyName_Comm;                    //对手名称

    private AsyncBattleVictoryBiz asyncArenaBattleResBiz;//获取数据的Biz
    /// <summary>
    /// True only when InitInfo's as-cast of windowBiz to AsyncBattleVictoryBiz succeeded; the UGC
    /// mode has no such flag and is tested with windowBiz is NewUGCBattleResBiz throughout.
    /// </summary>
    private bool IsAsyncArena { get { return asyncArenaBattleResBiz != null; } }
    private DuelistBattleResBiz duelistBattleResBiz;//获取数据的Biz
    private bool IsDuelist { get { return duelistBattleResBiz != null; } }
    private NewUGCBattleResBiz ugcBattleResBiz;
    /// <summary>
    /// Size of the mode's gain, set in InitInfo: the rank rise in async arena, the added score in
    /// duelist, the cup count in UGC; StartRankShow counts up to it.
    /// </summary>
    private float gap;
    /// <summary>
    /// Start text for every count-up; InitInfo sets it to 0, which matches the 0 that
    /// CO_EnarningValuceAnim lerps from, so the text does not jump when counting begins.
    /// </summary>
    private int initialNum;//开始值


    //界面初始化
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        //基础UI
        Go_Wings_Comm = transform.Find("Go_Vic/Go_Wings").gameObject;
        Go_BoomEffect_Comm = transform.Find("Go_Vic/Go_BoomEffect").gameObject;
        Btn_Quit_Comm = UGUITool.GetChildControl<Button>(gameObject, "Btn_Quit");
        Btn_DataStatistics_Comm = UGUITool.GetChildControl<Button>(gameObject, "Btn_DataStatistics");
        Txt_Coin_Comm = UGUITool.GetChildControl<Text>(gameObject, "Go_Coin/Txt_Coin");
        Txt_CloudIron = UGUITool.GetChildControl<Text>(gameObject, "Go_CloudIron/Txt_CloudIron");

        //声望UI
        Go_Reputation_AArena = transform.Find("Go_Reputation").gameObject;
        Txt_Reputation_AArena = UGUITool.GetChildControl<Text>(gameObject, "Go_Reputation/Txt_Reputation");

        //排名UI
        Img_GradeIcon_Arena = UGUITool.GetChildControl<Image>(gameObject, "Go_RankUp/Img_GradeIcon");
        Go_RankUp_Arena = transform.Find("Go_RankUp").gameObject;
        Go_ExtraRankUp_Arena = Go_RankUp_Arena.transform.Find("Go_ExtraRankUp").gameObject;
        Txt_CurrentRankNum_Arena = UGUITool.GetChildControl<Text>(Go_RankUp_Arena, "Go_CurrentRank/Txt_CurrentRankNum");
        Txt_RankUpNum_Arena = UGUITool.GetChildControl<Text>(Go_RankUp_Arena, "Go_ExtraRankUp/Txt_RankUpNum");

        //巅峰赛提升UI
        Go_PeakBattleScoreUp_Duelist = transform.Find("Go_PeakBattleScoreUp").gameObject;
        Txt_CurrentScoreNum_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleScoreUp_Duelist, "Go_Current/Txt_CurrentNum");
        Go_ExtraScore_Duelist = Go_PeakBattleScoreUp_Duelist.transform.FindChild("Go_ExtraScore").gameObject;
        Txt_ExtraScoreNum_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleScoreUp_Duelist, "Go_ExtraScore/Txt_Num");
        Txt_NextTitleScoreNum_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleScoreUp_Duelist, "Go_NextScore/Txt_NextRankNum");

        //段位动画UI
        Go_ImgMask_AArena = transform.Find("Go_ImgMask").gameObject;
        Img_PeriodNumberIcon_AArena = UGUITool.GetChildControl<Image>(Go_ImgMask_AArena, "Img_PeriodNumberIcon");

        // 宣言杯 
        Txt_UGCCurrentRankNum_Arena = UGUITool.GetChildControl<Text>(gameObject, "Go_CupUp/Go_CurrentCup/Txt_CurrentCupNum");
        Txt_UGCRankUpNum_Arena = UGUITool.GetChildControl<Text>(gameObject, "Go_CupUp/Go_ExtraCupUp/Txt_CupUpNum");


        // UGC箱子奖励
        Go_Chest = transform.Find("Go_UGCChestReward").gameObject;
        // Go_Chest and this button resolve the same child, so hiding Go_Chest in OnBtnChestClicked
        // also hides this button.
        Go_UGCChestReward = UGUITool.GetChildControl<Button>(gameObject, "Go_UGCChestReward");
        Img_Chest = UGUITool.GetChildControl<Image>(Go_Chest, "Img_Chest");
        Txt_ChestTip = UGUITool.GetChildControl<Text>(Go_Chest, "Txt_Tip");
        

        //巅峰称号UI
        Go_PeakBattleName_Duelist = transform.Find("Go_PeakBattleName").gameObject;
        Btn_PeakBattleName_Duelist = Go_PeakBattleName_Duelist.GetComponent<Button>();
        Img_Title_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Img_Grade");
        // Each star image sits under a parent of the same name, so the path repeats it; OpenReward
        // turns these Image components on and off, not their GameObjects.
        Img_Star0_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star0/Img_Star0");
        Img_Star1_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star1/Img_Star1");
        Img_Star2_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star2/Img_Star2");
        Img_Star3_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star3/Img_Star3");
        Img_Star4_Duelist = UGUITool.GetChildControl<Image>(Go_PeakBattleName_Duelist, "Go_Star/Img_Star4/Img_Star4");
        Go_Reward_Duelist = transform.Find("Go_PeakBattleName/Go_Reward").gameObject;
        Txt_Num0_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleName_Duelist, "Go_Reward/Txt_Num0");
        Txt_Num1_Duelist = UGUITool.GetChildControl<Text>(Go_PeakBattleName_Duelist, "Go_Reward/Txt_Num1");

        //玩家信息
        Img_PlayerIcon_Comm = UGUITool.GetChildControl<Image>(gameObject, "Go_PeakBattle/Go_Player/Img_PlayerIcon");
        Txt_SelfName_Comm = UGUITool.GetChildControl<Text>(gameObject, "Go_PeakBattle/Go_Player/Go_PlayerName/Txt_SelfName");
        Img_EnemyIcon_Comm = UGUITool.GetChildControl<Image>(gameObject, "Go_PeakBattle/Go_Enemy/Img_EnemyIcon");
        Txt_EnemyName_Comm = UGUITool.GetChildControl<Text>(gameObject, "Go_PeakBattle/Go_Enemy/Go_EnemyName/Txt_EnemyName");
    }

    //窗体打开完成后回调
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Every listener added here is removed in OnPreClose; without that, opening the window
        // again would stack a second handler on each button.
        Btn_Quit_Comm.onClick.AddListener(On_ClickBtnQuit);
        Btn_DataStatistics_Comm.onClick.AddListener(On_ClickBtnDataStatistics);
        // IsDuelist reads the field that InitInfo sets, so this branch relies on InitInfo having
        // run already.
        if (IsDuelist)
        {
            Btn_PeakBattleName_Duelist.onClick.AddListener(On_ClickTitleShow);
        }
        else if (windowBiz is NewUGCBattleResBiz)
        {
            Go_UGCChestReward.onClick.AddListener(OnBtnChestClicked);
        }
        // The same method must be passed to UnregisterMsg in OnPreClose, or PvpShowBtn keeps
        // receiving PvpGetItem after the window closes.
        WinMsg.RegisterMsg(WinMsgType.PvpGetItem, PvpShowBtn);
    }

    /// <summary>
    /// Handles the PvpGetItem message by showing again the two buttons that InitInfo hid; the
    /// message arguments are ignored.
    /// </summary>
    private void PvpShowBtn(params object[] _objs)
    {
        Btn_Quit_Comm.gameObject.SetActive(true);
        Btn_DataStatistics_Comm.gameObject.SetActive(true);
    }

    //预处理窗体关闭前事件
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Quit_Comm.onClick.RemoveAllListeners();
        Btn_DataStatistics_Comm.onClick.RemoveAllListeners();
        // The chest button is cleared on every close, even though OnAfterOpen only adds its
        // listener in UGC mode.
        Go_UGCChestReward.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.PvpGetItem, PvpShowBtn);
    }

    //窗体添加订阅
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // InitInfo runs on subscribe, so the mode fields and the hidden or shown panels are set
        // before any Start*Show call reads them.
        InitInfo();
    }

    //初始化
    private void InitInfo()
    {
        // Each as-cast gives null unless windowBiz is of that type, so in practice one field is
        // set and the rest stay null.
        asyncArenaBattleResBiz = windowBiz as AsyncBattleVictoryBiz;
        duelistBattleResBiz = windowBiz as DuelistBattleResBiz;
        ugcBattleResBiz = windowBiz as NewUGCBattleResBiz;
        initialNum = 0;
        gap = 0;

        // All mode-specific panels are hidden first and only the current mode's panels are shown
        // again, so no panel keeps its state from an earlier mode.
        Go_Reputation_AArena.SetActive(false);
        Go_RankUp_Arena.SetActive(false);
        Go_PeakBattleScoreUp_Duelist.SetActive(false);
        Go_ImgMask_AArena.SetActive(false);
        Go_PeakBattleName_Duelist.SetActive(false);
        Go_Reward_Duelist.SetActive(false);

        if (IsAsyncArena)
        {
            Go_Reputation_AArena.SetActive(true);
            Go_RankUp_Arena.SetActive(true);
        }
        else if (IsDuelist)
        {
            Go_PeakBattleScoreUp_Duelist.SetActive(true);
        }
        else if (windowBiz is NewUGCBattleResBiz)
        {
            // 宣言杯胜利
        }
        else
        {
            // An unknown biz type only logs; the window stays open with no mode panel, no names
            // and no opening animation.
            CatDebugger.LogError("AsyncArenaBattleWinWin err");
        }

        #region 头像段位称号等信息初始化

        string selfName = string.Empty;
        string enemyName = string.Empty;
        int selfIconId = 0;
        int enemyIconId = 0;
        if (IsAsyncArena)
        {
            selfName = asyncArenaBattleResBiz.PlayerName;
            enemyName = asyncArenaBattleResBiz.enemyAsyncTeamInfo.OpponentName;
            selfIconId = asyncArenaBattleResBiz.PlayerCaptainID;
            // Async arena shows the opponent by the first hero in HeroList; an empty list would
            // throw here.
            enemyIconId = asyncArenaBattleResBiz.enemyAsyncTeamInfo.HeroList[0];
        }
        else if (IsDuelist)
        {
            selfName = duelistBattleResBiz.MyName;
            enemyName = duelistBattleResBiz.EnemyName;
            selfIconId = duelistBattleResBiz.MyIcon;
            enemyIconId = duelistBattleResBiz.EnemyIcon;
        }
        else if (windowBiz is NewUGCBattleResBiz)
        {
            selfName = ugcBattleResBiz.MyName;
            selfIconId = ugcBattleResBiz.MyIcon;
            enemyName = ugcBattleResBiz.EnemyName;
            enemyIconId = ugcBattleResBiz.EnemyIcon;
        }
        Txt_SelfName_Comm.text = selfName;
        Txt_EnemyName_Comm.text = enemyName;
        // When no actor record exists, GetRefData's null falls back to an empty sprite name, so
        // the avatar is still set rather than left at its prefab image.
        RefActor selfData = RefActor.GetRefData(selfIconId);
        RefIcon.SetSprite(Img_PlayerIcon_Comm, selfData == null ? string.Empty : selfData.HeadIcon);
        RefActor enemyData = RefActor.GetRefData(enemyIconId);
        RefIcon.SetSprite(Img_EnemyIcon_Comm, enemyData == null ? string.Empty : enemyData.HeadIcon);

        string gradeIconName = string.Empty;
        if (IsAsyncArena)
        {
            // The sprite name is built from the period number, e.g. OldPeriodNumber 3 gives
            // "Icon_Grade_3"; the old grade is shown first and OpenReward swaps in the new one.
            gradeIconName = string.Format("Icon_Grade_{0}", asyncArenaBattleResBiz.OldPeriodNumber);
            RefIcon.SetSprite(Img_GradeIcon_Arena, gradeIconName);

            Txt_CurrentRankNum_Arena.text = asyncArenaBattleResBiz.newrank.ToString();

            // The extra-rank badge shows only for a positive rise; with a rise of 0 the count-up
            // in StartRankShow still runs, but inside a hidden object.
            gap = asyncArenaBattleResBiz.RankUp;
            Go_ExtraRankUp_Arena.gameObject.SetActive(gap > 0);
        }
        else if (IsDuelist)
        {
            Txt_CurrentScoreNum_Duelist.text = duelistBattleResBiz.Score.ToString();
            Txt_NextTitleScoreNum_Duelist.text = duelistBattleResBiz.NextTitleScore.ToString();
            gap = duelistBattleResBiz.AddScore;
            Go_ExtraScore_Duelist.SetActive(gap > 0);
        }
        else if (windowBiz is NewUGCBattleResBiz)
        {
            // The UGC current cup value is read from the CharacterMgr singleton, not from the biz.
            Txt_UGCCurrentRankNum_Arena.text = Singleton<CharacterMgr>.Instance.UgcScore.Value.ToString();
            gap = ugcBattleResBiz.CupNum;
        }
        #endregion
        // Exit buttons stay hidden and UI raycasts stay blocked until the reveal finishes;
        // OpenReward, CO_DelayShowChest or the PvpGetItem message bring the buttons back.
        Btn_Quit_Comm.gameObject.SetActive(false);
        Btn_DataStatistics_Comm.gameObject.SetActive(false);
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();

        #region 动画初始化设置
        // OpenReward disables the animator while it shows the grade mask, so it is enabled again
        // here before the opening state plays.
        animator.enabled = true;
        if (IsAsyncArena)
        {
            animator.Play(Animator.StringToHash("AsyncArenaBattleOpen"));
        }
        else if (IsDuelist)
        {
            animator.Play(Animator.StringToHash("DuelistBattleOpen"));
        }
        else if(windowBiz is NewUGCBattleResBiz)
        {
            animator.Play(Animator.StringToHash("UGCBattleOpen"));
        }
        #endregion

    }

    #region 数值递增动画
    //排名递增动画
    public void StartRankShow()
    {
        // The check admits 0, so a zero gain still shows the 1.5x pop and a count-up to "0"; a
        // negative gap skips the rank animation entirely.
        if (gap >= 0)
        {
            if (IsAsyncArena)
            {
                TextInfo info = new TextInfo(gap, Txt_RankUpNum_Arena);
                // Coroutines are started by method name so one object argument can be passed;
                // renaming CO_EnarningShrink breaks this lookup only at run time.
                StartCoroutine("CO_EnarningShrink", info);
            }
            else if (IsDuelist)
            {
                TextInfo info = new TextInfo(gap, Txt_ExtraScoreNum_Duelist);
                StartCoroutine("CO_EnarningShrink", info);
            }
            else if (windowBiz is NewUGCBattleResBiz)
            {
                TextInfo info = new TextInfo(gap, Txt_UGCRankUpNum_Arena);
                StartCoroutine("CO_EnarningShrink", info);
            }

        }
    }



    //金币递增动画
    public void StartGlodShow()
    {
        if (IsAsyncArena)
        {
            TextInfo info = new TextInfo(asyncArenaBattleResBiz.coin, Txt_Coin_Comm);
            StartCoroutine("CO_EnarningShrink", info);
        }
        else if (IsDuelist)
        {
            TextInfo info = new TextInfo(duelistBattleResBiz.RewardGold, Txt_Coin_Comm);
            StartCoroutine("CO_EnarningShrink", info);
        }
        else if (windowBiz is NewUGCBattleResBiz)
        {
            // UGC mode animates two totals, gold and iron, as two coroutines that run at the same
            // time.
            TextInfo info = new TextInfo(ugcBattleResBiz.Gold, Txt_Coin_Comm);
            StartCoroutine("CO_EnarningShrink", info);
            info = new TextInfo(ugcBattleResBiz.GainIron, Txt_CloudIron);
            StartCoroutine("CO_EnarningShrink", info);
        }
    }

    //名誉递增动画
    public void StartPrestigeShow()
    {
        // Only async arena has a prestige count-up, but OpenReward is started for every mode, so
        // this call begins the reveal that ends the sequence.
        if (IsAsyncArena)
        {
            TextInfo info = new TextInfo(asyncArenaBattleResBiz.prestige, Txt_Reputation_AArena);
            StartCoroutine("CO_EnarningShrink", info);
        }
        //动画：段位提升或降低改变-服务器直接返回结果
        StartCoroutine("OpenReward");
    }
    #endregion

    #region 段位，称号
    /// <summary>
    /// Plays the mode's reveal after the counters: the grade change in async arena, the title and
    /// star change in duelist, the chest in UGC. The duelist and UGC paths then re-enable raycasts
    /// and the exit buttons here; the async arena path opens BattleDrawWin instead.
    /// </summary>
    private IEnumerator OpenReward()
    {
        Go_ImgMask_AArena.SetActive(false);
        Go_PeakBattleName_Duelist.SetActive(false);
        if (IsAsyncArena)
        {
            // With a grade change the async path waits 2.5 + 1.8 + 2.5 = 6.8 seconds before
            // opening the draw window; without one it waits only the final 2.5 seconds.
            if (asyncArenaBattleResBiz.OldPeriodNumber != asyncArenaBattleResBiz.NewPeriodNumber)
            {
                yield return new WaitForSeconds(2.5f);
                // The animator is turned off first so that it does not override the mask and icon
                // changes made from this coroutine.
                animator.enabled = false;
                Go_ImgMask_AArena.SetActive(true);
                RefIcon.SetSprite(Img_PeriodNumberIcon_AArena, string.Format("Icon_Grade_{0}", asyncArenaBattleResBiz.OldPeriodNumber));
                Singleton<SFXPlay>.Instance.PlayUIEffect(Img_PeriodNumberIcon_AArena.gameObject, "E_AsyncArenaBattleWin_1", 1.0f, true, winInfo.windowType);

                yield return new WaitForSeconds(1.8f);
                // The new grade is set both on the mask and on the rank panel's icon, so the panel
                // matches once the mask hides.
                RefIcon.SetSprite(Img_PeriodNumberIcon_AArena, string.Format("Icon_Grade_{0}", asyncArenaBattleResBiz.NewPeriodNumber));
                RefIcon.SetSprite(Img_GradeIcon_Arena, string.Format("Icon_Grade_{0}", asyncArenaBattleResBiz.NewPeriodNumber));
            }
            yield return new WaitForSeconds(2.5f);
            Go_ImgMask_AArena.SetActive(false);
            // The draw window gets its item data from the persistent IAsyncBattleResultData
            // interface, not from asyncArenaBattleResBiz.
            IAsyncBattleResultData interfaceData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
            BattleDrawBiz biz = new BattleDrawBiz(interfaceData.GetItemDraw());
            Singleton<UIWindowController>.Instance.OpenWindow("BattleDrawWin", biz);
        }
        else if (IsDuelist)
        {
            // The title panel is revealed only when the title or the star count changed; otherwise
            // the duelist path goes straight to reopening input.
            if (duelistBattleResBiz.OldTitle != duelistBattleResBiz.NewTitle || duelistBattleResBiz.OldStar != duelistBattleResBiz.NewStar)
            {
                yield return new WaitForSeconds(2.5f);
                Go_PeakBattleName_Duelist.SetActive(true);
                // A positive starChg is the number of stars to animate in; a zero or negative
                // change animates none.
                int starChg = duelistBattleResBiz.NewStar - duelistBattleResBiz.OldStar;
                int oldStar = duelistBattleResBiz.OldStar;

                #region 星级显示初始化
                // All five stars are cleared, then the first oldStar of them are lit: oldStar 2
                // lights Star0 and Star1. Values outside 1 to 5 leave every star off.
                Img_Star0_Duelist.enabled = false;
                Img_Star1_Duelist.enabled = false;
                Img_Star2_Duelist.enabled = false;
                Img_Star3_Duelist.enabled = false;
                Img_Star4_Duelist.enabled = false;
                if (oldStar == 1)
                {
                    Img_Star0_Duelist.enabled = true;
                }
                else if (oldStar == 2)
                {
                    Img_Star0_Duelist.enabled = true;
                    Img_Star1_Duelist.enabled = true;
                }
                else if (oldStar == 3)
                {
                    Img_Star0_Duelist.enabled = true;
                    Img_Star1_Duelist.enabled = true;
                    Img_Star2_Duelist.enabled = true;
                }
                else if (oldStar == 4)
                {
                    Img_Star0_Duelist.enabled = true;
                    Img_Star1_Duelist.enabled = true;
                    Img_Star2_Duelist.enabled = true;
                    Img_Star3_Duelist.enabled = true;
                }
                else if (oldStar == 5)
                {
                    Img_Star0_Duelist.enabled = true;
                    Img_Star1_Duelist.enabled = true;
                    Img_Star2_Duelist.enabled = true;
                    Img_Star3_Duelist.enabled = true;
                    Img_Star4_Duelist.enabled = true;
                }
                #endregion

                // On a title change the old title is shown with the effect for 1.3 seconds before
                // the new one replaces it; a change only in stars sets the new title at once.
                if (duelistBattleResBiz.OldTitle != duelistBattleResBiz.NewTitle)
                {
                    RefIcon.SetSprite(Img_Title_Duelist, duelistBattleResBiz.OldTitle);
                    Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Title_Duelist.gameObject, "E_AsyncArenaBattleWin_1", 1.0f, true, winInfo.windowType);
                    yield return new WaitForSeconds(1.3f);
                }

                RefIcon.SetSprite(Img_Title_Duelist, duelistBattleResBiz.NewTitle);
                if (starChg > 0)
                {
                    int upgradeCount = starChg;
                    // Each pass plays an effect on the star at index oldStar, waits a second,
                    // lights it and moves on. For example OldStar 2 and NewStar 4 animate Star2,
                    // then Star3, taking two seconds.
                    while (upgradeCount > 0)
                    {
                        GameObject go = null;
                        if (oldStar == 0)
                        {
                            go = Img_Star0_Duelist.gameObject;
                        }
                        else if (oldStar == 1)
                        {
                            go = Img_Star1_Duelist.gameObject;
                        }
                        else if (oldStar == 2)
                        {
                            go = Img_Star2_Duelist.gameObject;
                        }
                        else if (oldStar == 3)
                        {
                            go = Img_Star3_Duelist.gameObject;
                        }
                        else if (oldStar == 4)
                        {
                            go = Img_Star4_Duelist.gameObject;
                        }
                        else
                        {
                            // Only indexes 0 to 4 map to a star; any other value logs an error and
                            // leaves go null for the effect call.
                            CatDebugger.LogError("oldStar2 err");
                        }
                        Singleton<SFXPlay>.Instance.PlayUIEffect(go, "E_HeroAttribute_5", 1.0f, true, winInfo.windowType);
                        yield return new WaitForSeconds(1.0f);
                        if (oldStar == 0)
                        {
                            Img_Star0_Duelist.enabled = true;
                        }
                        else if (oldStar == 1)
                        {
                            Img_Star1_Duelist.enabled = true;
                        }
                        else if (oldStar == 2)
                        {
                            Img_Star2_Duelist.enabled = true;
                        }
                        else if (oldStar == 3)
                        {
                            Img_Star3_Duelist.enabled = true;
                        }
                        else if (oldStar == 4)
                        {
                            Img_Star4_Duelist.enabled = true;
                        }
                        oldStar++;
                        upgradeCount--;
                    }
                }
                // The reward row shows only when the biz reports a title reward, and its values
                // come from DuelistCoin and DuelistDiamond.
                if (duelistBattleResBiz.TitleReward)
                {
                    Go_Reward_Duelist.SetActive(true);
                    Txt_Num0_Duelist.text = duelistBattleResBiz.DuelistCoin.ToString();
                    Txt_Num1_Duelist.text = duelistBattleResBiz.DuelistDiamond.ToString();
                }
                else
                {
                    Go_Reward_Duelist.SetActive(false);
                }
            }
            // Input and the exit buttons come back only after the whole title and star sequence
            // has run.
            SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
            Btn_Quit_Comm.gameObject.SetActive(true);
            Btn_DataStatistics_Comm.gameObject.SetActive(true);
        }
        else if (windowBiz is NewUGCBattleResBiz)
        {
            // The UGC reveal continues in CO_DelayShowChest, which reopens input itself.
            StartCoroutine("CO_DelayShowChest");
        }
    }
    /// <summary>
    /// Tapping the chest hides it and does nothing else.
    /// </summary>
    private void OnBtnChestClicked()
    {
        Go_Chest.SetActive(false);
    }
    #endregion

    //btn退出
    void On_ClickBtnQuit()
    {
        // Duelist leaves the stage through the stage object so that the duelist main window opens;
        // every other mode only sends the QuitStage message.
        if (IsDuelist)
        {
            DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (stage)
            {
                // Inside the quit callback, the duelist main window is opened first; ResourceWin
                // and MainWin are closed and _cb is called only once that open completes, so the
                // stage quit finishes last.
                stage.QuitStage(-1, (_cb) =>
                {
                    DuelistMainBiz.OpenDuelistMainWin(() =>
                    {

                        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
                        _cb();
                    });
                });
            }
        }
        else
        {
            MsgSender.SendMsg(SendType.QuitStage);
        }
    }

    //btn数据统计
    void On_ClickBtnDataStatistics()
    {
        UGUITool.IgnoreRaycast(Btn_DataStatistics_Comm.gameObject, 0.5f);
        Singleton<UIWindowController>.Instance.OpenWindow("BattleDateInfoWin", duelistBattleResBiz);
    }

    private void On_ClickTitleShow()
    {
        Go_PeakBattleName_Duelist.SetActive(false);
    }

    //播放爆炸特效
    void PlayBoomEffect(int _index)
    {
        // Any running effect on the burst object is stopped before replaying, so repeated calls do
        // not pile up effects.
        Singleton<SFXPlay>.Instance.Stop(Go_BoomEffect_Comm);
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_BoomEffect_Comm, "E_UI_BattleSettlement_1", 1.0f, true, winInfo.windowType);
        // An index of 1 plays only the first burst; any other value plays both, e.g. 2 plays _1
        // and _2.
        if (_index != 1)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_BoomEffect_Comm, "E_UI_BattleSettlement_2", 1.0f, true, winInfo.windowType);
        }
    }

    //播放翅膀光
    void PlayWingEffect()
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Wings_Comm, "E_UI_BattleSettlement_Wing", 1.0f, true, winInfo.windowType);
    }


    #region 数值增加减少动效
    private IEnumerator CO_EnarningShrink(TextInfo _info)
    {
        // Resets the text to initialNum and scales it to 1.5x, then shrinks it back to 1x over 0.3
        // seconds before the count-up starts.
        _info.ShowText.text = initialNum.ToString();

        float startScale = 1.5f;
        _info.ShowText.transform.localScale = Vector3.one * startScale;

        float duration = 0.3f;
        float timer = 0;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            // Clamping makes the last frame land exactly on duration, so the scale ends at exactly
            // 1 even when deltaTime overshoots.
            timer = Mathf.Clamp(timer, 0, duration);
            _info.ShowText.transform.localScale = Vector3.Lerp(Vector3.one * startScale, Vector3.one, timer / duration);
            yield return null;
        }

        // The count-up is chained from here, so it always starts after the pop has finished.
        StartCoroutine("CO_EnarningValuceAnim", _info);
    }

    private IEnumerator CO_EnarningValuceAnim(TextInfo _info)
    {
        float value = 0;
        float duration = 1.0f;
        float timer = 0;

       while (timer < duration)
        {
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0, duration);
            // The value runs from 0 to EndValue over one second and is truncated for display;
            // EndValue 250 at timer 0.5 shows 125.
            value = Mathf.Lerp(0, _info.EndValue, timer / duration);
            _info.ShowText.text = ((int)value).ToString();
            yield return null;
        }
        // Sets the exact end value after the loop, so the display never stops at a truncated
        // in-between number.
        _info.ShowText.text = ((int)_info.EndValue).ToString();
    }
    #endregion

    private IEnumerator CO_DelayShowChest()
    {
        yield return new WaitForSeconds(1);
        // A boxId of 0 means no chest was won, and the chest stays hidden; the quit button and
        // raycasts still return below.
        if (ugcBattleResBiz.boxId != 0)
        {
            Go_UGCChestReward.gameObject.SetActive(true);
            RefcdBox cdbox = RefcdBox.GetRefData(ugcBattleResBiz.boxId);
            RefIcon.SetSprite(Img_Chest, cdbox.closeIcon);
            // The tip text is the localized "UGCGainBoxTips" line with the localized box name
            // inserted.
            Txt_ChestTip.text = GameMessage.GetLang("UGCGainBoxTips", GameMessage.GetLang(cdbox.BoxName));
            // The field takes the drop effect's returned object, so after this PlayBoomEffect
            // stops and plays effects on that object and not on the original Go_BoomEffect child.
            Go_BoomEffect_Comm = Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BuildingItemDrop_1", 1.0f, true, winInfo.windowType);

        }
        // The UGC path shows the quit button only; the data statistics button stays hidden unless
        // PvpGetItem arrives.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        Btn_Quit_Comm.gameObject.SetActive(true);
    }

}
