/*
 * Draws one recyclable row of the guild join-request list and lets the user approve or refuse it.
 * Init gets the child controls once, guarded by inited, then stores the biz and request and shows
 * the player's icon, level, name, power and request time. Pass and refuse send the request's
 * PlayerInstId through GuildOperationBiz, and their callbacks reload the whole list through the
 * owning scroll rect. OnDisable and OnDestroy remove the button listeners and clear inited, so the
 * next Init runs InitGUI again. When the row recycles, the scroll rect's GetNext and GetLast
 * supply new data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 加入请求无限滚动子项
/// </summary>
public class GuildJoinRequestInfiniteItem : InfiniteItem
{
    Image imgIcon;
    Text txtTeamLevel;
    Text txtTeamName;
    Text txtPower;
    Text txtTime;
    Button btnPass;
    Button btnRefuse;

    JoinRequestInfo data;
    GuildOperationBiz biz;

    bool inited;

    private GuildJoinRequestScrollRect GuildJoinRequestScrollRect
    {
        get
        {
            return scrollRect as GuildJoinRequestScrollRect;
        }
    }

    protected override void OnDestroy()
    {
        UnInit();
    }

    void OnDisable()
    {
        UnInit();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_biz">业务逻辑类</param>
    /// <param name="_data">数据</param>
    public void Init(GuildOperationBiz _biz, JoinRequestInfo _data)
    {
        // UnInit clears inited when the row is disabled, so a row that is enabled again looks up
        // its controls and reattaches its listeners.
        if (!inited)
        {
            InitGUI();
        }
        biz = _biz;
        data = _data;
        RefreshInfo(_data);

        inited = true;
    }

    /// <summary>
    /// 解除初始化（释放资源）
    /// </summary>
    void UnInit()
    {
        if (inited)
        {
            if (btnPass != null)
            {
                btnPass.onClick.RemoveAllListeners();
            }
            if (btnRefuse != null)
            {
                btnRefuse.onClick.RemoveAllListeners();
            }

            inited = false;
        }
    }

    /// <summary>
    /// 初始化GUI
    /// </summary>
    void InitGUI()
    {
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        txtTeamLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Go_TeamIcon/Img_TeamLevelFrame/Txt_TeamLevel");
        txtTeamName = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Name");
        txtPower = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Power");
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Time");
        btnPass = UGUITool.GetChildControl<Button>(gameObject, "Go_Group/Go_Manage/Btn_Pass");
        btnRefuse = UGUITool.GetChildControl<Button>(gameObject, "Go_Group/Go_Manage/Btn_Refuse");

        if (btnPass != null)
        {
            // Clearing listeners before adding them keeps repeated InitGUI calls from stacking
            // handlers.
            btnPass.onClick.RemoveAllListeners();
            btnPass.onClick.AddListener(BtnPassOnClick);
        }
        if (btnRefuse != null)
        {
            btnRefuse.onClick.RemoveAllListeners();
            btnRefuse.onClick.AddListener(BtnRefuseOnClick);
        }
    }

    /// <summary>
    /// 刷新具体显示
    /// </summary>
    /// <param name="_data"></param>
    void RefreshInfo(JoinRequestInfo _data)
    {
        // The portrait is the HeadIcon of the RefActor entry that PlayerIcon selects.
        RefActor refActor = RefActor.GetRefData(_data.PlayerIcon);
        RefIcon.SetSprite(imgIcon, refActor.HeadIcon);
        txtTeamLevel.text = _data.PlayerLevel.ToString();
        txtTeamName.text = _data.PlayerName;
        txtPower.text = _data.PlayPower.ToString();
        // ToShortTimeString shows only the time of day, not the date.
        txtTime.text = _data.RequestDateTime.ToShortTimeString();
    }

    /// <summary>
    /// 通过按钮点击
    /// </summary>
    void BtnPassOnClick()
    {
        biz.PassJoinRequest(data.PlayerInstId, PassCallback);
    }

    /// <summary>
    /// 通过回调
    /// </summary>
    /// <param name="_ok"></param>
    void PassCallback(bool _ok)
    {
        if (_ok)
        {
            // Either result reloads the list from QueryJoinRequestList and rebinds every row.
            this.GuildJoinRequestScrollRect.RefreshContent(biz, biz.GuildOperation.QueryJoinRequestList());
        }
        else
        {
            this.GuildJoinRequestScrollRect.RefreshContent(biz, biz.GuildOperation.QueryJoinRequestList());
        }
    }

    /// <summary>
    /// 拒绝按钮点击
    /// </summary>
    void BtnRefuseOnClick()
    {
        biz.RefuseJoinRequest(data.PlayerInstId, RefuseCallback);
    }

    void RefuseCallback(bool _ok)
    {
        if (_ok)
        {
            // Unlike pass, refuse reloads the list only on success.
            this.GuildJoinRequestScrollRect.RefreshContent(biz, biz.GuildOperation.QueryJoinRequestList());
        }
    }

    /// <summary>
    /// 从第一个滚动到最后一个则触发
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        JoinRequestInfo next = this.GuildJoinRequestScrollRect.GetNext();

        // A record whose PlayerInstId is not positive is ignored, and the row keeps its current
        // data.
        if (next.PlayerInstId > 0)
        {
            data = next;
            RefreshInfo(data);
        }
    }

    /// <summary>
    /// 从最后滚到第一个则触发
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();

        JoinRequestInfo last = this.GuildJoinRequestScrollRect.GetLast();

        if (last.PlayerInstId > 0)
        {
            data = last;
            RefreshInfo(data);
        }
    }
}
