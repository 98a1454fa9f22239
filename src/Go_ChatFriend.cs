using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Friend list entry with online state, a selection mark and an unread marker for private chat.
/// </summary>
public class Go_ChatFriend : InfiniteItem
{
    private Text Txt_PlayerName;
    private Image Img_TeamIcon;
    private Image Img_RedPoint;
    private Button Btn_Select;
    private Image Img_Online;
    private Image Img_Outline;
    private Image Img_CheckMark;
    private Text Txt_online;
    private Text Txt_offline;

    private ImageEffect TeamIconImageEffect;

    private float recorderHeight;
    protected ChatFriendScrollView ChatFriendScrollRect;

    public ChatScrollView ChatScrollRect;

    private int playID;


    /// <summary>
    /// Tracks whether the handlers are subscribed to the biz events, so that each entry subscribes
    /// only once.
    /// </summary>
    private bool IsBinding;
   
    private ChatFriendData CurData;
    protected override void Awake()
    {
        base.Awake();
        recorderHeight = mRect.rect.height;
        ChatFriendScrollRect = (ChatFriendScrollView)scrollRect;
        Txt_PlayerName = UGUITool.GetChildControl<Text>(gameObject, "Txt_PlayerName");
        Img_RedPoint = UGUITool.GetChildControl<Image>(gameObject, "Img_RedPoint");
        Btn_Select = UGUITool.GetChildControl<Button>(gameObject, "Btn_Select");
        Img_CheckMark = UGUITool.GetChildControl<Image>(gameObject, "Img_CheckMark");
        Img_Outline = UGUITool.GetChildControl<Image>(gameObject, "Img_Outline");
        Img_Online = UGUITool.GetChildControl<Image>(gameObject, "Img_Online");
        Img_TeamIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_TeamIconMask/Img_TeamIcon");
        TeamIconImageEffect = Img_TeamIcon.GetComponent<ImageEffect>();
        Txt_online = UGUITool.GetChildControl<Text>(gameObject,"Txt_online");
        Txt_offline = UGUITool.GetChildControl<Text>(gameObject, "Txt_offline");
        Btn_Select.onClick.AddListener(OnBtnSelect);
        IsBinding = false;
    }

    /// <summary>
    /// Sets the flag back to false only, so the next InitInfo subscribes again without removing the
    /// earlier handlers.
    /// </summary>
    public void SetBinding() {
        IsBinding = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Btn_Select.onClick.RemoveAllListeners();
        ChatFriendScrollRect.GetBiz().ChatFreindChannel -= SelectedChange;
        ChatFriendScrollRect.GetBiz().FreindRedPoint -= RedPoint;
    }

    private void OnBtnSelect()
    {
        // Reselecting the current friend does nothing, which avoids refreshing the chat list.
        if (ChatFriendScrollRect.GetBiz().GetSelectedPrivateID() != playID)
        {
            ChatFriendScrollRect.GetBiz().SetCurPrivateID(playID);
            ChatScrollRect.RefreshInfo(ChatFriendScrollRect.GetBiz().GetCurDataList());
            Img_RedPoint.gameObject.SetActive(false);
        }
    }
    private void SelectedChange()
    {
       bool isselected = ChatFriendScrollRect.GetBiz().GetSelectedPrivateID() == playID  ;
       Img_CheckMark.gameObject.SetActive(isselected);
       // The check mark replaces the online and offline markers while the entry is selected.
       Img_Outline.gameObject.SetActive(!CurData.IsOnline && !isselected);
       Img_Online.gameObject.SetActive(CurData.IsOnline && !isselected);
    }

    private void RedPoint(int _playID)
    {
        // The marker is shown only for this friend's ID, and only while the friend isn't selected.
        if (Img_RedPoint.IsActive() == false && ChatFriendScrollRect.GetBiz().GetSelectedPrivateID() != playID && _playID == playID) {
            Img_RedPoint.gameObject.SetActive(true);
        }
    }
    public void InitInfo(ChatFriendData _data)
    {
        // Awake is called by hand when InitInfo runs before Unity has called it.
        if (!IsBinding) {
            if (ChatFriendScrollRect == null)
                Awake();
            ChatFriendScrollRect.GetBiz().ChatFreindChannel += SelectedChange;
            ChatFriendScrollRect.GetBiz().FreindRedPoint += RedPoint;
            IsBinding = true;
        }
        playID = _data.PlayerId;
        Txt_PlayerName.text = _data.PlayName;
        RefActor refdata = RefActor.GetRefData(_data.PlayIcon);
        RefIcon.SetSprite(Img_TeamIcon, refdata.HeadIcon);
        Txt_online.gameObject.SetActive(_data.IsOnline);
        Txt_offline.gameObject.SetActive(!_data.IsOnline);
        if (!_data.IsOnline)
        {
            TeamIconImageEffect.BeginGray();
        }
        else {
            TeamIconImageEffect.EndGray();
        }
        // CurData must be set before SelectedChange reads IsOnline.
        CurData = _data;
        SelectedChange();
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        ChatFriendData _data = ChatFriendScrollRect.GetNextItem();
        // A PlayerId of 0 or less marks that there is no data, so the entry is hidden.
        if (_data.PlayerId > 0)
        {
            InitInfo(_data);
            gameObject.SetActive(true);
        }
        else
            gameObject.SetActive(false);

    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        ChatFriendData _data = ChatFriendScrollRect.GetLastItem();
        if (_data.PlayerId > 0)
        {
            InitInfo(_data);
            gameObject.SetActive(true);
        }
        else
            gameObject.SetActive(false);
    }
}
