/*
 * Shows one recycled row of a guild mutual-help chest list and keeps it current. InitInfo fills
 * the row from a MutualHelpChests value. Update counts the remaining time down each frame. The
 * Giving button sends help through the scroll rect's window biz. When the list scrolls,
 * DoFirstToLast and DoLastToFirst fetch the next or previous entry and refill the row, or hide it
 * when that entry's name is null. The RefreshDonateChest subscription is added on the first
 * InitInfo and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuildChestsInfiniteItem : InfiniteItem
{
    private Slider sliderChests;
    private Button btnGiving;
    private Text txtOtherPlay;
    private Text txtSelf;
    private Text txtTime;
    private Text txtSendTime;
    private Text txtShard;
    private Image imgIcon;
    /// <summary>
    /// Obtained by casting the base scrollRect, so this row only works inside a
    /// GuildMutualChestsScrollRect.
    /// </summary>
    protected GuildMutualChestsScrollRect guildMutualChestsScrollRect;

    private MutualHelpChests info;
    private float recorderHeight;

    /// <summary>
    /// Ensures the RefreshDonateChest handler is added once even though InitInfo runs each time the
    /// row is reused.
    /// </summary>
    private bool IsInit = false;
    private float CdTime = 0;
    /// <summary>
    /// Remaining seconds as a float, counted down by Update; CdTime holds the whole second last
    /// written to the label.
    /// </summary>
    private float timeTemp = 0;

    protected override void Awake()
    {
        sliderChests = UGUITool.GetChildControl<Slider>( gameObject, "Go_Group/Go_Get/Slider_Shard" );
        btnGiving = UGUITool.GetChildControl<Button>( gameObject, "Go_Group/Go_Time/Btn_Giving" );
        txtOtherPlay = UGUITool.GetChildControl<Text>( gameObject, "Go_Group/Go_Player/Txt_OtherPlay" );
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Group/Go_Time/Txt_Time");
        txtSendTime = UGUITool.GetChildControl<Text>( gameObject, "Go_Group/Go_Player/Txt_SendTime" );
        txtSelf = UGUITool.GetChildControl<Text>( gameObject, "Go_Group/Go_Player/Txt_Self" );
        imgIcon = UGUITool.GetChildControl<Image>( gameObject, "Go_Group/ChestIcon/Img_Icon" );
        txtShard = UGUITool.GetChildControl<Text>( gameObject, "Go_Group/Go_Get/Slider_Shard/Txt_Shard" );

        btnGiving.onClick.AddListener( btnGivingOn_Click );

        recorderHeight = mRect.rect.height;

        guildMutualChestsScrollRect = (GuildMutualChestsScrollRect)this.scrollRect;
        
        IsInit = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if( guildMutualChestsScrollRect.Winbiz() != null )
            guildMutualChestsScrollRect.Winbiz().RefreshDonateChest -= RefreshDonateChest;
        btnGiving.onClick.RemoveAllListeners();
    }

    private void btnGivingOn_Click()
    {
        // Records which chest is being helped before sending the help request for its helpID.
        guildMutualChestsScrollRect.Winbiz().SetCurMutualHelpChest(info);
        guildMutualChestsScrollRect.Winbiz().GuildHelpUgcBox( info.helpID, GuildHelpUgcBoxCallBack );
    }


    private void GuildHelpUgcBoxCallBack( bool _isOk )
    {
        if( _isOk )
        {
            GameMessage.TipsMessage( GameMessage.GetLang( "GuildMutualHelpChestSuccess" ), 200f, 1f );
        }
    }

    private void RefreshDonateChest( MutualHelpChests _info )
    {
        // Every row receives every update, so only the row whose helpID matches takes the new data
        // and redraws its progress.
        if( info.helpID == _info.helpID )
        {
            info = _info;
            RefcdBox boxData = RefcdBox.GetRefData(_info.boxID);
            int max = boxData.speedUpChance;
            txtShard.text = StringUtil.StringBuild(_info.helpTime, "/", max);
            // The float cast avoids integer division, e.g. 3 helps of 10 gives 0.3 rather than 0.
            sliderChests.value = _info.helpTime / (float)max;
        }
    }


    public void InitInfo( MutualHelpChests _info )
    {
        if( !IsInit )
        {
            guildMutualChestsScrollRect.Winbiz().RefreshDonateChest += RefreshDonateChest;
            IsInit = true;
        }
        info = _info;
        // The owner of the request sees the self label; other players see the requester's name and
        // the Giving button.
        bool isSelf = _info.playID == Singleton<CharacterMgr>.Instance.PlayerId.Value;
        btnGiving.gameObject.SetActive( !isSelf );
        txtOtherPlay.gameObject.SetActive( !isSelf );
        txtSelf.gameObject.SetActive( isSelf );
        if( !isSelf )
        {
            txtOtherPlay.text = _info.name;
        }
        RefcdBox boxData = RefcdBox.GetRefData(_info.boxID);
        RefIcon.SetSprite( imgIcon, boxData.closeIcon );
        int max = boxData.speedUpChance;
        txtShard.text = StringUtil.StringBuild( _info.helpTime, "/", max );
        sliderChests.value = _info.helpTime / ( float )max;
        txtSendTime.text = TimeUtil.GetNormTimeFormat( _info.SetTime );
        timeTemp = _info.boxSeconds;
        // Negative seconds are clamped to 0 and fractions dropped, so 65.8 seconds shows as 65.
        int startTime = Mathf.Max(0, Mathf.FloorToInt(timeTemp));
        txtTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(startTime);
        CdTime = startTime;
    }

    void Update()
    {
        if (timeTemp > 0)
        {
            // The label is rewritten only when the floored second changes. For example, going from
            // 64.9 to 64.2 leaves 64 shown, and dropping below 64 rewrites it as 63.
            timeTemp -= Time.deltaTime;
            int currTime = Mathf.Max(0, Mathf.FloorToInt(timeTemp));
            if (CdTime != currTime)
            {
                txtTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(currTime);
                CdTime = currTime;
            }
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        MutualHelpChests nl = guildMutualChestsScrollRect.GetNextItem();
        // An entry with a null name marks no further data, and the row is hidden instead of
        // filled.
        if (nl.name != null)
        {
            InitInfo(nl);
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

        MutualHelpChests nl = guildMutualChestsScrollRect.GetLastItem();
        if (nl.name != null)
        {
            InitInfo(nl);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }
}
