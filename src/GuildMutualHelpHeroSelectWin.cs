/*
 * Shows the player's heroes so one can be chosen for a guild mutual-help request. When the window
 * subscribes, it takes the hero list from HeroModule.BizHero and hands it, together with
 * GuildMutualHelpBiz, to the scroll rect that draws it. The close button and Escape both close the
 * window.
 */
using System.Collections.Generic;
using static HeroModule;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 陪打募集英雄选择窗口
/// </summary>
public class GuildMutualHelpHeroSelectWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// 返回按钮
    /// </summary>
    private Button btnClose;

    /// <summary>
    /// 英雄列表
    /// </summary>
    private GameObject goHeroList;

    private GuildHeroSelecScrollRect guildHeroSelecScrollRect;

    /// <summary>
    /// 陪打数据
    /// </summary>
    private GuildMutualHelpBiz Biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_Content/Btn_Close");
        // The scroll rect is read as a component of the hero list object itself instead of being
        // looked up by its own path.
        goHeroList = this.transform.Find("Go_Content/Go_Hero/Go_HeroList").gameObject;
        guildHeroSelecScrollRect = goHeroList.GetComponent<GuildHeroSelecScrollRect>();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(btnCloseOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
    }

    public bool OnEscapeClick()
    {
        // Escape only acts while the window is opened; it then closes the window and reports the
        // key as handled.
        if (windowState == WindowState.Opened)
        {
            btnCloseOnClick();
            return true;
        }
        return false;
    }
  
    /// <summary>
    /// 关闭窗口
    /// </summary>
    private void btnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildMutualHelpHeroSelectWin");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Biz is set before GetAllHeroInfo, which passes it on to the scroll rect.
        Biz = windowBiz as GuildMutualHelpBiz;
        GetAllHeroInfo();
    }

    /// <summary>
    /// 设置所有英雄信息
    /// </summary>
    private void GetAllHeroInfo()
    {
        List<BoHero> heroList = HeroModule.BizHero.GetBoHeroList(true, false);
        guildHeroSelecScrollRect.RefreshContent(heroList,Biz);
    }
}
