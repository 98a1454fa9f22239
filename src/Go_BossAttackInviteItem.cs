/*
 * Shows one candidate player in the recycled invite list for a boss invasion. Init fills the name,
 * level, power and head icon. It marks a missing friend or union relation with the unactivated
 * images, and shows either the invite button or an invited label depending on what the biz
 * reports. Clicking invite sends a request through the biz and re-runs Init on success. The scroll
 * callbacks pull the next or previous invitee and hide the row for an empty entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class Go_BossAttackInviteItem : BossInvadeInviteInfiniteItem
{
    private Text txtName;
    private Text txtLevel;
    private Text txtTime;
    private Text txtPower;
    private Text txtInvited;

    private Image imgBg;
    private Image imgIcon;
    private Image imgFrame;
    private Image imgUnUnion;
    private Image imgUnFriend;

    private Button btnInvite;

    private BossInvadeInviteBiz biz;
    private BIInviteeData data;
    /// <summary>
    /// Relation codes: 1 means friend, 2 means union, 3 means both. With Relation 3 both flags are
    /// true; with 0 neither is.
    /// </summary>
    private bool isFrend { get { return data.Relation == 1 || data.Relation == 3; } }
    private bool isUnion { get { return data.Relation == 2 || data.Relation == 3; } }

    protected override void Awake()
    {
        base.Awake();

        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Txt_Name");
        txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_PlayerInfo/Txt_Level");
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_History/Txt_Time");
        txtPower = UGUITool.GetChildControl<Text>(gameObject, "Go_Power/Txt_Power");
        txtInvited = UGUITool.GetChildControl<Text>(gameObject, "Txt_Invited");

        imgBg = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Bg");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Icon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Frame");
        imgUnUnion = UGUITool.GetChildControl<Image>(gameObject, "Go_Union/Img_Union_Unactivated");
        imgUnFriend = UGUITool.GetChildControl<Image>(gameObject, "Go_Friend/Img_Friend_Unactivated");

        btnInvite = UGUITool.GetChildControl<Button>(gameObject, "Btn_Invite");
    }

    void OnDisable()
    {

    }

    public void Init(BIInviteeData _data, BossInvadeInviteBiz _biz)
    {
        biz = _biz;
        data = _data;

        txtName.text = data.PlayerName;
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), data.Level);
        txtPower.text = data.Power.ToString();

        string headIconName = RefActor.GetRefData(data.HeadIconId).HeadIcon;
        RefIcon.SetSprite(imgIcon, headIconName);

        // Each unactivated image is shown when its relation is missing, so Relation 1 shows only
        // the union one.
        imgUnUnion.gameObject.SetActive(!isUnion);
        imgUnFriend.gameObject.SetActive(!isFrend);

        // Players the biz already lists as invited get the label instead of the button.
        bool isInvited = biz.IsAlreadyInviteed(data.PlayerId);
        if (isInvited)
        {
            btnInvite.gameObject.SetActive(false);
            txtInvited.gameObject.SetActive(true);
        }
        else
        {
            btnInvite.gameObject.SetActive(true);
            txtInvited.gameObject.SetActive(false);
            // Listeners are cleared before adding, so a recycled row keeps a single handler, and
            // that handler reads the row's current data.
            btnInvite.onClick.RemoveAllListeners();
            btnInvite.onClick.AddListener(BtnInvitee_OnClick);
        }
    }

    private void BtnInvitee_OnClick()
    {
        biz.RequestInviteJoin(data.PlayerId, InviteCallBack);
    }

    void InviteCallBack(bool _ok)
    {
        // On success, Init runs again with the same data, so the button and label reflect the
        // invite state held by the biz.
        if(_ok)
            Init(data, biz);
    }

    #region 父类事件

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // A PlayerId of 0 means no entry. Otherwise the row is refilled using the biz stored by an
        // earlier Init call, so one must have happened first.
        BIInviteeData inviteeData = bossInvadeInviteScrollView.GetNextItem();
        if (inviteeData.PlayerId == 0)
            gameObject.SetActive(false);
        else
        {
            gameObject.SetActive(true);
            Init(inviteeData, biz);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Same handling as DoFirstToLast, for the previous invitee.
        BIInviteeData inviteeData = bossInvadeInviteScrollView.GetLastItem();
        if (inviteeData.PlayerId == 0)
            gameObject.SetActive(false);
        else
        {
            gameObject.SetActive(true);
            Init(inviteeData, biz);
        }
    }

    #endregion
}
