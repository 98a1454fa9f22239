/*
 * Runs the window shown to a player with no guild, offering create and join buttons. GuildModel
 * can report a delay before the player may join again; while that delay counts down, both buttons
 * show a localized tip instead of acting. Joining goes through two GuildModel queries, first the
 * player's own join requests and then the recommend list, before this window closes and
 * GuildApplyListWin opens. Creating closes this window and opens GuildCreateWin at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GuildNotJoinWin : UIBaseWindow, IEscapeClickHandler
{
    #region Member


    private Button btnCreateGuild;

    private Button btnJoinGuild;

    private Button btnClose;

    //倒计时
    private GameObject goTime;
    private  Text txtTime;
    /// <summary>
    /// Seconds left before create or join are allowed. AddSubscribe sets it and ShowCountDown
    /// lowers it by one per second.
    /// </summary>
    private float CdTime;
    #endregion

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnCreateGuild = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildNotJoin/Go_Btn/Btn_GuildCreate");
        btnJoinGuild = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildNotJoin/Go_Btn/Btn_GuildJoin");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildNotJoin/Btn_Close");
        //倒计时
        goTime= transform.Find("Go_GuildNotJoin/Go_Time").gameObject;
        txtTime = UGUITool.GetChildControl<Text>(goTime, "Txt_Time");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen(); 
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        GuildModel guildModel = PersistentMgr.Instance.GetInterface<GuildModel>();
        //倒计时

        CdTime = 0;
        // A value of zero or less hides the timer and starts no countdown, so both buttons work at
        // once.
        CdTime = guildModel.GetEnableJoinDelay();
        goTime.SetActive(CdTime > 0);
        if (CdTime>0)
        {
            StopCoroutine("ShowCountDown");
            // Started by name so that the string StopCoroutine above can stop an earlier run and
            // only one countdown lowers CdTime.
            StartCoroutine("ShowCountDown");
        }

    }

    /// <summary>
    /// 遍历倒计时
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowCountDown()
    {
        while (CdTime>0)
        {
            // Starting at 2, the text shows 2 and then 1 a second apart. CdTime then reaches 0,
            // the loop ends and the timer is hidden.
            txtTime.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)CdTime);
            yield return new WaitForSeconds(1); ;
           CdTime--;
        }
        goTime.SetActive(false);
        yield break;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnCreateGuild.onClick.AddListener(BtnCreateGuild_OnClick);
        btnJoinGuild.onClick.AddListener(BtnJoinGuild_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnCreateGuild.onClick.RemoveAllListeners();
        btnJoinGuild.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            // Closes by the runtime type name, which matches the "GuildNotJoinWin" name used by
            // the buttons.
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }

    private void BtnCreateGuild_OnClick()
    {
       // Create and join check the same CdTime but show different localized tips.
       if(CdTime>0)
        {
            string _des = GameMessage.GetLang("GuildCreateFailure01");
            GameMessage.TipsMessage(_des);
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GuildNotJoinWin");
            Singleton<UIWindowController>.Instance.OpenWindow("GuildCreateWin");
        }
    }
    
    private void BtnJoinGuild_OnClick()
    {
        if (CdTime > 0)
        {
            string _des = GameMessage.GetLang("GuildJoinFailure03");
            GameMessage.TipsMessage(_des);
        }
        else
        {
            GuildModel guildModel = PersistentMgr.Instance.GetInterface<GuildModel>();
            // Failure at either query stops the chain quietly: this window stays open and no error
            // is shown here.
            guildModel.GuildQueryMyJoinRequestList(GuildQueryMyJoinRequestList);
        }
    }

    private void GuildQueryMyJoinRequestList(bool _isOK)
    {
        if (_isOK)
        {
            GuildModel guildModel = PersistentMgr.Instance.GetInterface<GuildModel>();
            // The recommend list is requested only after the join-request query succeeds, so
            // GuildApplyListWin opens with both loaded.
            guildModel.GuildQueryRecommendList(0, QueryRecommendCallBack);
        }
    }

    private void QueryRecommendCallBack(bool _isOK)
    {
        if (_isOK)
        {
            // This window is closed before the apply list opens. The new biz is built around the
            // shared GuildModel that holds the query results.
            Singleton<UIWindowController>.Instance.CloseWindow("GuildNotJoinWin");
            GuildModel guildModel = PersistentMgr.Instance.GetInterface<GuildModel>();
            GuildApplyListBiz guildApplyListBiz = new GuildApplyListBiz(guildModel);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildApplyListWin", guildApplyListBiz);
        }
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildNotJoinWin");
    }
}
