/*
 * Shows one guild member in a recycled list run by GuildMemberScrollRect and routes the row's
 * buttons to GuildBaseInfoBiz. SetContent binds the widgets on first use, rewires the button
 * handlers and subscribes to the biz's member-change event. Later, the recycle overrides draw
 * whatever member the scroll rect hands out. RefreshInfo picks the layout: the local player's row
 * shows an exit button, other rows show online status or time since logout. A member change pushed
 * by the biz redraws only the row showing that player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuildMemberInfiniteItem : InfiniteItem
{
    private bool isBindController = false;

    // 头像
    private Image imgIcon;

    // 等级
    private Text txtLevel;

    // 名字
    private Text txtName;

    // 职位
    private Text txtJob;

    // 战力
    private Text txtPower;

    // 贡献
    private Text txtContribution;

    // 在线时间
    private Text txtOnLine;

    // 最迟下线时间
    private Text txtLastOnLineTime;

    private Button btnOperation;

    private Button btnExitGuild;

    private GuildMember member;
    private GuildBaseInfoBiz biz;

    private GuildMemberScrollRect guildMemberScrollRect
    {
        get { return scrollRect as GuildMemberScrollRect; }
    }

    public void SetContent(GuildBaseInfoBiz _biz, GuildMember _member)
    {
        if (!isBindController)
        {
            // Widgets are looked up only on the first fill, so RefreshInfo and the recycle
            // overrides depend on SetContent having run once.
            BindController();

            isBindController = true;
        }

        biz = _biz;
        member = _member;

        // Clearing before adding keeps exactly one handler per button when the pooled row is
        // filled again with another member.
        btnOperation.onClick.RemoveAllListeners();
        btnOperation.onClick.AddListener(BtnOperation_OnClick);

        btnExitGuild.onClick.RemoveAllListeners();
        btnExitGuild.onClick.AddListener(BtnExit_OnClick);

        RefreshInfo(member);

        // Removing before adding keeps one subscription per row across refills; each filled row
        // hears every change, and OnMemberInfoChange filters by player id.
        biz.MemberInfoRefreshEvent -= OnMemberInfoChange;
        biz.MemberInfoRefreshEvent += OnMemberInfoChange;
    }

    public void Dispose()
    {

    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        member = guildMemberScrollRect.GetNext();

        // When nothing is queued, GetNext returns a blank GuildMember with PlayerId 0. The row
        // then keeps its previous display, though member now holds the blank record.
        if (member.PlayerId > 0)
        {
            RefreshInfo(member);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();

        member = guildMemberScrollRect.GetLast();

        // Same blank-member rule as DoFirstToLast, applied when scrolling back.
        if (member.PlayerId > 0)
        {
            RefreshInfo(member);
        }
    }

    void BtnOperation_OnClick()
    {
        biz.TryOperatePlayer(member.PlayerId);
    }

    void BtnExit_OnClick()
    {
        // Only the local player's row shows this button, so the exit request carries the local
        // player's id.
        biz.RequestExitGuild(member.PlayerId, this.ExitGuildCallBack);
    }

    void RefreshInfo(GuildMember _member)
    {
        RefActor refActor = RefActor.GetRefData(_member.Icon);
        RefIcon.SetSprite(imgIcon, refActor.HeadIcon);
        txtLevel.text = _member.Level.ToString();
        txtName.text = _member.PlayerName;
        // The job name is looked up through the biz rather than stored on the member record.
        txtJob.text = biz.GetGuildJobName(_member.Job);
        txtPower.text = _member.Power.ToString();
        // Shown as daily and weekly contribution joined by a slash, e.g. 30 and 120 give 30/120.
        txtContribution.text = StringUtil.StringBuild(_member.ContributionDay, "/", _member.ContributionWeek);

        bool isSelf = biz.IsSelf(_member.PlayerId);
        if (isSelf)
        {
            btnExitGuild.gameObject.SetActive(true);
            txtOnLine.gameObject.SetActive(false);
            txtLastOnLineTime.gameObject.SetActive(false);
        }
        else
        {
            btnExitGuild.gameObject.SetActive(false);
            // A LastOnLineTime of 0 or less counts as online; a positive value is a logout time,
            // shown as elapsed time.
            txtOnLine.gameObject.SetActive(_member.LastOnLineTime <= 0);
            txtLastOnLineTime.gameObject.SetActive(_member.LastOnLineTime > 0);

            if (_member.LastOnLineTime > 0)
            {
                DateTime onlineTime = TimeUtil.GetDataTime(_member.LastOnLineTime);

                // Seconds elapsed from the logout time to the local clock, truncated to int before
                // formatting.
                double onlineSeconds = TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, onlineTime);

                string timeStr = TimeUtil.ConvertOffLineTimeString((int)onlineSeconds);

                txtLastOnLineTime.text = timeStr;
            }
        }


    }

    void OnMemberInfoChange(int _playerId)
    {
        // Every subscribed row is notified of every change; only the row showing that player
        // reloads the record from the biz.
        if (_playerId != member.PlayerId)
            return;

        member = biz.GetGuildMember(_playerId);

        RefreshInfo(member);
    }

    void BindController()
    {
        imgIcon         = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        txtLevel        = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Go_TeamIcon/Img_TeamLevelFrame/Txt_TeamLevel");
        txtName         = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Name");
        txtJob          = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Job");
        txtPower        = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Power");
        txtContribution = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Contribution");
        txtOnLine       = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Go_State/Txt_Online");
        txtLastOnLineTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Go_State/Txt_Offline");
        btnExitGuild    = UGUITool.GetChildControl<Button>(gameObject, "Go_Group/Go_State/Btn_Quit");
        btnOperation    = UGUITool.GetChildControl<Button>(gameObject, "Go_Group/Go_TeamIcon/Btn_Operation");
    }

    void ExitGuildCallBack(bool _ok)
    {
        if(_ok)
        {
            // Success leaves the guild screens for the main stage; failure shows a fixed tip and
            // keeps the list open.
            SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
        }
        else
        {
            GameMessage.TipsMessage("退出公会失败", 200f, 1f);
        }
    }
}
