/*
 * Shows one entry of a recycled guild-application list and turns its two buttons into requests.
 * Awake caches the child widgets, casts the inherited scrollRect to GuildApplyScrollView and wires
 * the click handlers. The scroll view's Winbiz supplies icons and guild lookups. InitInfo then
 * fills the row from a GuildSpecificInfo and the paging biz. It must run before either click
 * handler or a recycle call, because those read info and Biz. When the row is recycled,
 * DoFirstToLast and DoLastToFirst pull the next or previous entry from the scroll view and refill
 * the row in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildListGroup : InfiniteItem
{
    private Image imgFlag;

    private Text txtRank;

    // icon
    private Image imgBg;
    private Image imgTeamIcon;

    private Text txtName;

    private Text txtLevel;

    private Image imgApplyed;

    private Button selectBtn;

    protected GuildApplyScrollView guildApplyScrollView;

    // 前面记录的高度
    private float recorderHeight;

    // 用于标记位置
    private int rankID;

    // 公会信息
    private GuildSpecificInfo info;

    private Button goMoreApply;

    private GuildApplyListBiz Biz;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        imgFlag         = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_Rank/Img_Flag");
        txtRank         = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Go_Rank/Txt_Rank");
        imgBg           = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_GuildIcon/Img_Bg");
        imgTeamIcon     = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Go_GuildIcon/Img_TeamIcon");
        txtName         = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Name");
        txtLevel        = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Txt_Level");
        imgApplyed      = UGUITool.GetChildControl<Image>(gameObject, "Go_Group/Img_Applyed");

        recorderHeight = mRect.rect.height;

        // A direct cast is used, so a non-null scroll rect of any other type throws here; the row
        // must sit inside a GuildApplyScrollView.
        guildApplyScrollView = (GuildApplyScrollView)scrollRect;
        // The Button is on the row's own GameObject, so a click anywhere on the row starts the
        // guild detail query.
        selectBtn = gameObject.GetComponent<Button>();
        selectBtn.onClick.AddListener(SelectBtnOnClick);

        goMoreApply     = UGUITool.GetChildControl<Button>(gameObject, "Go_MoreApply");
        goMoreApply.onClick.AddListener(GoMoreApplyOnClick);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Listeners are added once per instance in Awake and removed only here, so recycling the
        // row never stacks handlers.
        selectBtn.onClick.RemoveAllListeners();
        goMoreApply.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Runs after the detail query; on failure nothing opens, on success the info window receives a
    /// GuildInfoBiz built around this row.
    /// </summary>
    void QueryGuildInfoCallBack(bool _isOk)
    {
        if (_isOk)
        {
            GuildInfoBiz infoBiz = new GuildInfoBiz(this);
            Singleton<UIWindowController>.Instance.OpenWindow("GuildInfoWin", infoBiz);
        }
    }

    void SelectBtnOnClick()
    {
        guildApplyScrollView.Winbiz().QueryGuildSpecificInfo(info, QueryGuildInfoCallBack);
    }

    void GoMoreApplyOnClick()
    {
        Biz.QueryNextGuildApplyList(QueryGuildApplyListCallBack);
    }

    /// <summary>
    /// Success means another page arrived, so the scroll view rebuilds with the extra entries. On
    /// failure a no-more-guilds tip appears, and the load-more button is hidden only on the row
    /// whose rank matches the last loaded entry.
    /// </summary>
    void QueryGuildApplyListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            guildApplyScrollView.NextRefreshList();
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildNoMoreGuild"), 200f, 1f);

            if(Biz.LastGuildSpecificInfo.rank == info.rank)
            {
                goMoreApply.gameObject.SetActive(false);
            }
        }
    }

    // 初始化信息
    public void InitInfo(GuildSpecificInfo _info, GuildApplyListBiz _biz)
    {
        // Biz must be stored first, because the load-more check below and later recycle calls read
        // it.
        Biz = _biz;

        rankID = _info.rank;
        info = _info;

        txtRank.text = _info.rank.ToString();
        // The icon id is resolved through the window biz, so the scroll view's Winbiz must be
        // ready before any row is filled.
        RefIcon.SetSprite(imgTeamIcon, guildApplyScrollView.Winbiz().GetCurGuildIcon(_info.icon));
        txtName.text = _info.name;
        txtLevel.text = GameMessage.GetLang("GuildLevel", _info.level);
        imgApplyed.gameObject.SetActive(_info.isCompleteApply);

        // 是否可以显示更多button
        if(Biz.LastGuildSpecificInfo.rank != 0)
        {
            // Rank acts as the row key: the load-more button shows only on the row matching the
            // last fetched entry. For example, with ranks 1 to 20 loaded, only the rank-20 row
            // shows it. A last rank of 0 means no entry, so the button is hidden everywhere.
            goMoreApply.gameObject.SetActive(Biz.LastGuildSpecificInfo.rank == info.rank);
        }
        else
        {
            goMoreApply.gameObject.SetActive(false);
        }
    }

    public void ApplyChange(bool _isCompleteApply)
    {
        // Changes only the applied marker and leaves the other fields as InitInfo set them.
        imgApplyed.gameObject.SetActive(_isCompleteApply);
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        // A rank of 0 from the scroll view means there is no further entry, so the row hides
        // instead of showing stale data. The current Biz is passed again because recycling brings
        // no new one.
        GuildSpecificInfo data = guildApplyScrollView.GetNextItem();

        if (data.rank != 0)
        {
            InitInfo(data, Biz);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();

        // Same rank-0 rule as DoFirstToLast, applied when scrolling back toward earlier entries.
        GuildSpecificInfo data = guildApplyScrollView.GetLastItem();

        if (data.rank != 0)
        {
            InitInfo(data, Biz);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
