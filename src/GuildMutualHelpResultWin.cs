/*
 * Shows the outcome of a guild mutual-help round: a title, the helper log rows and, for heroes,
 * the portrait and the shard progress toward the hero's required shard count. Everything is filled
 * once from GuildMutualHelpBiz when the window subscribes. Log rows are pooled in guildlogList and
 * reused across fills, and extra rows are hidden. When the shown progress has reached the required
 * count, isRefresh is set, and closing the window then asks the biz to delete and refresh the hero
 * help list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 陪打帮助结果窗口
/// </summary>
public class GuildMutualHelpResultWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// 确定按钮
    /// </summary>
    private Button btnConfirm;

    /// <summary>
    /// 标题文字
    /// </summary>
    private Text txtTitle;

    /// <summary>
    /// 英雄相关
    /// </summary>
    private GameObject goHero;

    /// <summary>
    /// 宝箱相关
    /// </summary>
    private GameObject goChest;

    /// <summary>
    /// 英雄头像
    /// </summary>
    HeroPortraitCtrlSimple headPortraitCtrlSimple;

    /// <summary>
    /// 英雄进度文字
    /// </summary>
    private Text txtHeroStatic;

    /// <summary>
    /// 英雄进度条
    /// </summary>
    private Slider sliderShard;

    /// <summary>
    /// 英雄碎片
    /// </summary>
    private Text txtHeroShard;

    /// <summary>
    /// log标题文字
    /// </summary>
    private Text txtLogTitle;

    /// <summary>
    /// 宝箱募集进度文字
    /// </summary>
    private Text txtChestsStatic;

    /// <summary>
    /// 宝箱募集进度条
    /// </summary>
    private Slider sliderChestsShard;

    /// <summary>
    /// 宝箱图标
    /// </summary>
    private Image imgChestIcon;

    /// <summary>
    /// logContent
    /// </summary>
    private GameObject goContent;

    /// <summary>
    /// Loaded once on first use in InitInfoList and reused for every new log row.
    /// </summary>
    private GameObject guildlogPrefab;

    /// <summary>
    /// 帮助陪打业务逻辑
    /// </summary>
    private GuildMutualHelpBiz Biz;

    /// <summary>
    /// 是否刷新
    /// </summary>
    private bool isRefresh;

    /// <summary>
    /// Pool of created log rows. It only grows; rows beyond the current log count are hidden
    /// instead of destroyed.
    /// </summary>
    private List<GuildMutualHelpResultLog> guildlogList = new List<GuildMutualHelpResultLog>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildMutualHelpResult/Btn_Confirm");
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildMutualHelpResult/Go_Title/Txt_Title");
        goHero = UGUITool.GetChildControl<Transform>(gameObject, "Go_GuildMutualHelpResult/Go_Result/Go_Info/Go_Hero").gameObject;
        goChest = UGUITool.GetChildControl<Transform>(gameObject, "Go_GuildMutualHelpResult/Go_Result/Go_Info/Go_Chest").gameObject;
        headPortraitCtrlSimple = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(goHero, "HeroHeadPortraitCtrlSimple");
        txtHeroStatic = UGUITool.GetChildControl<Text>(goHero, "Txt_HeroStatic");
        sliderShard = UGUITool.GetChildControl<Slider>(goHero, "Slider_Shard");
        txtHeroShard = UGUITool.GetChildControl<Text>(goHero, "Slider_Shard/Txt_HeroShard");
        txtLogTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildMutualHelpResult/Go_Result/Go_Log/Txt_LogTitle");
        txtChestsStatic = UGUITool.GetChildControl<Text>(goChest, "Txt_ChestsStatic");
        sliderChestsShard = UGUITool.GetChildControl<Slider>(goChest, "Slider_ChestsShard");
        imgChestIcon = UGUITool.GetChildControl<Image>(goHero, "ChestIcon/Img_ChestIcon");
        goContent = UGUITool.GetChildControl<Transform>(gameObject, "Go_GuildMutualHelpResult/Go_Result/Go_Log/Go_Content/Go_Content").gameObject;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnConfirm.onClick.AddListener(btnConfirmOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnConfirm.onClick.RemoveAllListeners();
        // The hero help list is cleared and refetched on close only when the shard goal was
        // reached, as recorded in InitInfoWin.
        if (isRefresh)
        {
            Biz.DeleteHeroHelpListFun();
            Biz.RefreshHeroHelpListFun();
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Biz = windowBiz as GuildMutualHelpBiz;

        // Called with the default argument, so the hero branch runs and the chest section stays
        // hidden.
        InitInfoWin();
    }

    /// <summary>
    /// 初始化页面
    /// </summary>
    /// <param name="_isHero">是否是英雄相关窗口</param>
    private void InitInfoWin(bool _isHero = true)
    {
        txtTitle.text = !_isHero ? GameMessage.GetLang("GuildMutualHelpChestTitle") : GameMessage.GetLang("GuildMutualHelpHeroTitle");
        txtLogTitle.text = !_isHero ? GameMessage.GetLang("GuildMutualHelpChestLogTitle") : GameMessage.GetLang("GuildMutualHelpHeroLogTitle");
        // Exactly one of the hero and chest sections is visible at a time.
        goHero.SetActive(_isHero);
        goChest.SetActive(!_isHero);
        //获取协助英雄的id
        int getHeroHelpID = Biz.GetGetHelpLogID();
        //获取协助英雄的进度
        int getHeroHelpNum = Biz.GetHelpLogFinishNum();
        if (_isHero)
        {
            //填充陪打log
            InitInfoList(Biz.GetHelpLogList());
            //设置英雄头像进度相关信息
            headPortraitCtrlSimple.SetHeroIcon(getHeroHelpID);
            // The required shard count comes from the guild hero shard table, looked up by the
            // helped hero's ID.
            int maxheroHelpNum = RefGuildHeroesShard.GetRefData(getHeroHelpID).shardNum;
            txtHeroShard.text = StringUtil.StringBuild(getHeroHelpNum, "/", maxheroHelpNum);
            txtHeroStatic.text = getHeroHelpNum < maxheroHelpNum ? GameMessage.GetLang("GuildMutualHelpHeroNotDone") : GameMessage.GetLang("GuildMutualHelpHeroDone");
            // The cast to float keeps the fraction: 3 of 10 shards gives 0.3, where integer
            // division would give 0.
            sliderShard.value = (float)getHeroHelpNum / maxheroHelpNum;
            // Reaching or passing the required count, for example 10 of 10, marks the list for
            // refresh when the window closes.
            isRefresh = getHeroHelpNum >= maxheroHelpNum;
        }
        // This runs for both branches, after the log and progress values have been read.
        Biz.GetHeroLogChange();
    }

	public bool OnEscapeClick()
	{
		if(windowState == WindowState.Opened)
		{
			// Escape acts like the confirm button while the window is opened.
			btnConfirmOnClick();
			return true;
		}
		return false;
	}

    /// <summary>
    /// 确定按钮
    /// </summary>
    private void btnConfirmOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildMutualHelpResultWin");
    }

    private void InitInfoList (List<MutualHelpLog> _logList)
    {
        // With no logs, the existing rows are left untouched and keep whatever a previous fill
        // showed.
        if (_logList == null || _logList.Count == 0)
        {
            return;
        }
        if (guildlogPrefab == null)
        {
            guildlogPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_GuildMutualHelpResultLog");
        }
        // Only the shortfall is created: with 5 logs and 3 pooled rows, 2 new rows are
        // instantiated and parented under goContent.
        if (_logList.Count > guildlogList.Count)
        {
            int limint = _logList.Count - guildlogList.Count;
            for (int i = 0; i < limint; i++)
            {
                GameObject goLog = Instantiate(guildlogPrefab) as GameObject;
                Transform myTransform = goLog.transform;
                goLog.transform.SetParent(goContent.transform);
                GuildMutualHelpResultLog guildMutualHelpResultLog = UGUITool.AddMissingComponent<GuildMutualHelpResultLog>(goLog);
                // After parenting, z is set to 0 and scale to one so the row sits flat in the
                // content at normal size.
                myTransform.localPosition = new Vector3(myTransform.localPosition.x, myTransform.localPosition.y, 0);
                myTransform.localScale = Vector3.one;
                guildlogList.Add(guildMutualHelpResultLog);
            }

        }
        // Each pooled row shows the log at its own index. A later fill with 2 logs shows rows 0
        // and 1 and hides rows 2 to 4.
        for (int i = 0; i < guildlogList.Count; i++)
        {
            if (i < _logList.Count)
            {
                guildlogList[i].gameObject.SetActive(true);
                guildlogList[i].InitInfo(_logList[i]);
            }
            else
            {
                guildlogList[i].gameObject.SetActive(false);
            }
        }
    }
}
