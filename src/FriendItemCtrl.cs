/*
 * Drives one row of the friends list, showing a player's icon, level, name and online status plus
 * the button group that fits the list's current view. Awake caches child widgets by path, and
 * OnEnable wires up the buttons. InitCtrl binds the row to a FriendListBiz and a Friend, fills in
 * the widgets and subscribes to the list's view and edit-state events. Button clicks pass the
 * player's id to FriendListBiz with a callback, and the energy callbacks update the local flags
 * and buttons. OnDisable removes the listeners and unsubscribes, so a reused row must be
 * initialised again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FriendItemCtrl : MonoBehaviour
{
    private Image imgPlayer;
    private ImageEffect imgEffPlayer;
    private Text txtLevel;
    private Text txtName;
    private Text txtLastOnlineTime;

    private GameObject goBtnChat;
    private Button btnChat;
    private Button btnGainEnergy;
    private Button btnDonateEnergy;
    private ImageEffect imgEffDonateEnergy01;
    private ImageEffect imgEffDonateEnergy02;

    private GameObject goBtnEdit;
    private Button btnEditDelete;

    private GameObject goBtnApply;
    private Button btnApplyConfuse;
    private Button btnApplyAccept;

    private GameObject mGoBtnBlackList;
    private Button mBtnBlackListDelete;

    private GameObject goBtnSearchAdd;
    private Button btnSearchAdd;

    private FriendListBiz friendListBiz;
    private Friend friendData;
    /// <summary>
    /// True while this row is subscribed to friendListBiz events; it stops the row from subscribing
    /// twice.
    /// </summary>
    private bool isReg;

    void Awake()
    {
        //player icon
        var goPlayerIcon = transform.Find("Go_PlayerIcon").gameObject;
        // The avatar's grey state is switched through the ImageEffect on this same child.
        imgPlayer = goPlayerIcon.GetChildControl<Image>("Img_Mask/Img_Player");
        imgEffPlayer = goPlayerIcon.GetChildControl<ImageEffect>("Img_Mask/Img_Player");
        txtLevel = goPlayerIcon.GetChildControl<Text>("Txt_Level");
        //player name
        var goPlayerName = transform.Find("Go_PlayerName").gameObject;
        txtName = goPlayerName.GetChildControl<Text>("Txt_Name");
        txtLastOnlineTime = goPlayerName.GetChildControl<Text>("Txt_Status");
        //player function
        goBtnChat = transform.Find("Go_BtnContact").gameObject;
        btnChat = goBtnChat.GetChildControl<Button>("Btn_Chat");
        btnGainEnergy = goBtnChat.GetChildControl<Button>("Btn_Gain");
        btnDonateEnergy = goBtnChat.GetChildControl<Button>("Btn_Donate");
        imgEffDonateEnergy01 = goBtnChat.GetChildControl<ImageEffect>("Btn_Donate/Img_Btn");
        imgEffDonateEnergy02 = goBtnChat.GetChildControl<ImageEffect>("Btn_Donate/Img_Icon");
        //edit
        goBtnEdit = transform.Find("Go_BtnDelete").gameObject;
        btnEditDelete = goBtnEdit.GetChildControl<Button>("Btn_Delete");
        //apply
        goBtnApply = transform.Find("Go_BtnApply").gameObject;
        btnApplyAccept = goBtnApply.GetChildControl<Button>("Btn_Confirm");
        btnApplyConfuse = goBtnApply.GetChildControl<Button>("Btn_Confuse");
        //black list
        mGoBtnBlackList = transform.Find("Go_BtnBlackList").gameObject;
        mBtnBlackListDelete = mGoBtnBlackList.GetChildControl<Button>("Btn_BlackList");
        //search
        goBtnSearchAdd = transform.Find("Go_BtnAdd").gameObject;
        btnSearchAdd = goBtnSearchAdd.GetChildControl<Button>("Btn_Add");
    }

    private void OnEnable()
    {
        // Listeners are added on each enable and removed in OnDisable, so a row that is disabled
        // and re-enabled does not run a handler twice per click.
        btnChat.onClick.AddListener(BtnChat_OnClick);
        btnGainEnergy.onClick.AddListener(BtnGainEnergy_OnClick);
        btnDonateEnergy.onClick.AddListener(BtnDonateEnergy_OnClick);
        btnEditDelete.onClick.AddListener(BtnEditDelete_OnClick);
        btnApplyConfuse.onClick.AddListener(BtnApplyConfuse_OnClick);
        btnApplyAccept.onClick.AddListener(BtnApplyAccept_OnClick);
        mBtnBlackListDelete.onClick.AddListener(BtnBlackListDelete_OnClick);
        btnSearchAdd.onClick.AddListener(BtnSearchAdd_OnClick);
    }

    private void OnDisable()
    {
        // RemoveAllListeners clears every listener on these buttons, including any added by other
        // code.
        btnChat.onClick.RemoveAllListeners();
        btnGainEnergy.onClick.RemoveAllListeners();
        btnDonateEnergy.onClick.RemoveAllListeners();
        btnEditDelete.onClick.RemoveAllListeners();
        btnApplyConfuse.onClick.RemoveAllListeners();
        btnApplyAccept.onClick.RemoveAllListeners();
        mBtnBlackListDelete.onClick.RemoveAllListeners();
        btnSearchAdd.onClick.RemoveAllListeners();
        // After this unsubscribe, a re-enabled row ignores view changes until InitCtrl runs again.
        UnRegEvent();
    }

    public void InitCtrl(FriendListBiz friendListBiz, Friend friend)
    {
        this.friendListBiz = friendListBiz;
        friendData = friend;

        // Friend.Icon is the key for actor reference data, which supplies the head icon sprite
        // name.
        string headIcon = RefActor.GetRefData(friend.Icon).HeadIcon;
        RefIcon.SetSprite(imgPlayer, headIcon);
        txtLevel.text = friend.Level.ToString();
        txtName.text = friend.Name;
        //player status
        if (friend.LastOnlineTime != 0)
        {
            var lastDateTime = TimeUtil.GetDataTime(friend.LastOnlineTime);
            // The gap to the local clock is cut to whole seconds before it is formatted.
            var deltaSeconds = TimeUtil.GetDeltaTimeInSeconds(System.DateTime.Now, lastDateTime);
            var deltaTimeString = TimeUtil.ConvertOffLineTimeString((int)deltaSeconds);
            txtLastOnlineTime.text = deltaTimeString;
        }
        else
        {
            txtLastOnlineTime.text = GameMessage.GetLang("Online");
            imgEffPlayer.EndGray();
        }

        //控制显示
        SwitchControllerState(this.friendListBiz.FunctionType, this.friendListBiz.Editing);
        //注册页面变动事件
        RegEvent();
    }

    private void RegEvent()
    {
        // InitCtrl can run again on a row that is already bound; this flag prevents a second
        // subscription.
        if (isReg)
        {
            return;
        }
        if (friendListBiz != null)
        {
            friendListBiz.FunctionChangeEvent += OnFriendItemTypeChange;
            friendListBiz.EditStateEvent += OnFriendEditStateChange;
            isReg = true;
        }
    }

    private void UnRegEvent()
    {
        // Unsubscribes only when a list is bound; clearing isReg lets the next InitCtrl subscribe
        // again.
        if (friendListBiz != null)
        {
            friendListBiz.FunctionChangeEvent -= OnFriendItemTypeChange;
            friendListBiz.EditStateEvent -= OnFriendEditStateChange;
            isReg = false;
        }
    }

    //事件
    private void OnFriendItemTypeChange()
    {
        SwitchControllerState(friendListBiz.FunctionType, friendListBiz.Editing);
    }

    private void OnFriendEditStateChange()
    {
        SwitchControllerState(friendListBiz.FunctionType, friendListBiz.Editing);
    }
    /// <summary>
    /// 根据功能列表
    /// </summary>
    private void SwitchControllerState(FriendFunctionType _type, bool _editing)
    {
        // Visibility rules: the friends view shows chat, gain and donate outside edit mode and the
        // delete group in edit mode. The applications view shows accept and reject, the black-list
        // view shows the remove button, and the search view shows add and hides the status text.
        goBtnChat.SetActive(_type == FriendFunctionType.ViewFriend && !_editing);
        // The gain button appears only in the friends view, outside edit mode, and only while
        // ReceiveFlag is set.
        btnGainEnergy.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && !_editing && friendData.ReceiveFlag);
        btnDonateEnergy.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && !_editing);

        // A set SendFlag means energy was already sent to this friend, so both donate images are
        // shown grey.
        if (friendData.SendFlag)
        {
            imgEffDonateEnergy01.BeginGray();
            imgEffDonateEnergy02.BeginGray();
        }
        else
        {
            imgEffDonateEnergy01.EndGray();
            imgEffDonateEnergy02.EndGray();
        }

        // The avatar turns grey only for offline players in the friends view; every other view
        // shows it in colour.
        if (_type == FriendFunctionType.ViewFriend && friendData.LastOnlineTime != 0)
        {
            imgEffPlayer.BeginGray();
        }
        else
        {
            imgEffPlayer.EndGray();
        }

        goBtnEdit.SetActive(_type == FriendFunctionType.ViewFriend && _editing);
        goBtnApply.SetActive(_type == FriendFunctionType.ViewApplication);
        mGoBtnBlackList.SetActive(_type == FriendFunctionType.ViewBlack);
        goBtnSearchAdd.SetActive(_type == FriendFunctionType.SearchFriend);
        txtLastOnlineTime.gameObject.SetActive(_type != FriendFunctionType.SearchFriend);
    }

    #region Buttons function

    //点击聊天
    private void BtnChat_OnClick()
    {
        friendListBiz.FriendListToChat(friendData);
    }

    //删除按钮
    private void BtnEditDelete_OnClick()
    {
        var message = GameMessage.GetLang("DelFriend", friendData.Name);
        // The box takes the cancel label and an empty cancel action before the confirm label and
        // action, so the friend is deleted only after the player confirms.
        GameMessage.ConfirmCancelBox(message, RefLanguage.GetLanguage("Cancel").Content, RefLanguage.GetLanguage("Confirm").Content, () => { }, () =>
        {
            friendListBiz.DeleteFriend(friendData.PlayerId, DeleteFriendCallBack);
        });
    }

    //拒绝请求好友
    private void BtnApplyConfuse_OnClick()
    {
        friendListBiz.RejectApply(friendData.PlayerId, RejectApplyCallBack);
    }

    //同意请求好友
    private void BtnApplyAccept_OnClick()
    {
        friendListBiz.AcceptApply(friendData.PlayerId, AcceptApplyCallBack);
    }

    //解锁
    private void BtnBlackListDelete_OnClick()
    {
        // Same confirm pattern as deletion, with a title added; the player leaves the black list
        // only on confirm.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("DeleteBlackListTips"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () => { friendListBiz.RemoveBlackList(friendData.PlayerId, RemoveBlackCallBack); }, GameMessage.GetLang("DeleteBlackListTitle"));
    }

    //添加好友
    private void BtnSearchAdd_OnClick()
    {
        friendListBiz.AddFriend(friendData.PlayerId, AddFriendCallBack);
    }

    //领取能量
    private void BtnGainEnergy_OnClick()
    {
        // Claims the energy this friend sent; on success GainEnergyCallBack hides the button.
        friendListBiz.GainEnergy(friendData.PlayerId, GainEnergyCallBack);
    }

    //赠送能量
    private void BtnDonateEnergy_OnClick()
    {
        // Sends energy to this friend; on success DonateEnergyCallBack greys the button.
        friendListBiz.DonateEnergy(friendData.PlayerId, DonateEnergyCallBack);
    }
    #endregion

    #region CallBack functions

    private void DeleteFriendCallBack(bool _isOk)
    {
    }

    private void AcceptApplyCallBack(bool _isOk)
    {
    }

    private void RejectApplyCallBack(bool _isOk)
    {
    }

    private void RemoveBlackCallBack(bool _isOk)
    {
    }

    private void AddFriendCallBack(bool _isOk)
    {
    }

    private void GainEnergyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // Clearing the local flag keeps the gain button hidden when SwitchControllerState runs
            // again after a view change.
            friendData.ReceiveFlag = false;
            btnGainEnergy.gameObject.SetActive(false);
            GameMessage.TipsMessage(GameMessage.GetLang("ReceiveEnergyOk"), 200, 1f);
        }
        else
        {
            GameMessage.TipsMessage("Receive energy opng!", 200, 1f);
        }
    }

    private void DonateEnergyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // Setting the flag keeps the donate button grey through later view refreshes.
            friendData.SendFlag = true;
            imgEffDonateEnergy01.BeginGray();
            imgEffDonateEnergy02.BeginGray();
            GameMessage.TipsMessage(GameMessage.GetLang("SendEnergyOk"), 200, 1f);
        }
        else
        {
            GameMessage.TipsMessage("Send energy opng!", 200, 1f);
        }
    }
    #endregion
}
