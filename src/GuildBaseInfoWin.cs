/*
 * A guild info window that shows the guild's header data, its announcement and the member list,
 * plus a popup menu of actions on one member. AddSubscribe fills every part from the biz object
 * and binds the menu to it. OnAfterOpen wires the buttons, a press-and-hold tooltip and the biz
 * events, and OnPreClose undoes each of these. Each biz event redraws only the part it concerns.
 * When the biz raises SetOperatePlayerEvent, the window looks up the jobs of the local player and
 * the target member, asks for the allowed operations, and opens the menu at the pointer. Each
 * confirmed menu action sends a request and closes the menu on success.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildBaseInfoWin : UIBaseWindow, IEscapeClickHandler
{
    private Image imgGuildIcon;
    private Text txtGuildName;
    private Text txtGuildId;
    private Text txtGuildLevel;
    private Text txtGuildExp;
    private Text txtMemberCount;
    private Text txtAnnouncement;

    /// <summary>
    /// Hidden on every open, this tooltip is shown only while the contribution header is pressed.
    /// </summary>
    private GameObject goContributionToolTip;
    private ImageAction imgActionContribution;

    private Button btnManager;          // 管理按钮
    private Button btnClose;            // 关闭按钮

    private PlayerOperationMenu playerOperationMenu;        // 操作菜单
    private GuildMemberScrollRect guildMemberScrollRect;    // 成员列表

    private GuildBaseInfoBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        imgGuildIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_GuildInfo/Go_GuildIcon/Img_Icon");
        txtGuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_GuildBaseInfo/Go_Name/Txt_Name");
        txtGuildId = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_GuildBaseInfo/Go_Id/Txt_Name");
        txtGuildLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_GuildBaseInfo/Go_Level/Txt_Level");
        txtGuildExp = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_GuildBaseInfo/Go_Exp/Txt_Exp");
        txtMemberCount = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_GuildBaseInfo/Go_Number/Txt_LevelLimit");
        txtAnnouncement = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildInfo/Go_Announcement/Txt_Declaration");

        goContributionToolTip = transform.Find("Go_MemberList/Go_Header/Go_Contribution/Go_Tooltip").gameObject;
        imgActionContribution = UGUITool.GetChildControl<ImageAction>(gameObject, "Go_MemberList/Go_Header/Go_Contribution");

        btnManager = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildInfo/Btn_Edit");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");

        guildMemberScrollRect = UGUITool.GetChildControl<GuildMemberScrollRect>(gameObject, "Go_MemberList/Go_MemberList");

        // The menu binds its controls here, but Init runs later in AddSubscribe once the biz
        // exists. Init ends with Close, which writes biz.operationPlayerId, so it cannot run
        // before the biz is set.
        playerOperationMenu = new PlayerOperationMenu();
        playerOperationMenu.BindController(transform.Find("Go_PlayerMenu").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // ui设置
        goContributionToolTip.SetActive(false);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // This is a direct cast, so a windowBiz of another type throws InvalidCastException here
        // instead of leaving biz null.
        biz = (GuildBaseInfoBiz)windowBiz;
        InitInfo();
        playerOperationMenu.Init(biz, this);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnManager.onClick.AddListener(BtnManagement_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);

        // A delay of 0 means the tooltip appears as soon as the header is pressed and hides when
        // it is released.
        imgActionContribution.SetPressEvent(0f, () =>
        {
            goContributionToolTip.SetActive(true);
        },
        () =>
        {
            goContributionToolTip.SetActive(false);
        });

        // A change to the name or to the icon redraws the whole header block, including the level,
        // experience and member count.
        biz.GuildNameChangedEvent += RefreshGuildBaseInfo;
        biz.GuildIconChangedEvent += RefreshGuildBaseInfo;
        biz.GuildNoticeChangedEvent += RefreshGuildAnno;
        biz.GuildJobNameChangeEvent += RefreshGuildMember;
        // A change of president can change whether the local player may manage, so it has its own
        // handler.
        biz.DemisePresidentEvent += OnDemisePresident;
        biz.SetOperatePlayerEvent += OnOperatePlayer;
    }

    public bool OnEscapeClick()
    {
        if (this.windowState == UIBaseWindow.WindowState.Opened)
        {
            // The escape key goes through the same navigation helper as the close button, so both
            // close the window the same way.
            GuildNavigationWin.CloseGuildInfoWin();
            return true;
        }
        return false;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnManager.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        imgActionContribution.RemovePressEvent();

        biz.GuildNameChangedEvent -= RefreshGuildBaseInfo;
        biz.GuildIconChangedEvent -= RefreshGuildBaseInfo;
        biz.GuildNoticeChangedEvent -= RefreshGuildAnno;
        biz.GuildJobNameChangeEvent -= RefreshGuildMember;
        biz.DemisePresidentEvent -= OnDemisePresident;
        biz.SetOperatePlayerEvent -= OnOperatePlayer;

        // Dispose removes the menu's listeners and hides it. The next AddSubscribe calls Init
        // again, which adds the listeners back, so they are not stacked across reopenings.
        playerOperationMenu.Dispose();
        guildMemberScrollRect.Dispose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void BtnManagement_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz());
    }

    private void BtnClose_OnClick()
    {
        GuildNavigationWin.CloseGuildInfoWin();
    }

    private void InitInfo()
    {
        // The management button appears only for managers. It is checked again in
        // OnDemisePresident.
        btnManager.gameObject.SetActiveEx(biz.IsManager());
        RefreshGuildBaseInfo();
        RefreshGuildAnno();
        RefreshGuildMember();
    }

    // 设置基本信息
    private void RefreshGuildBaseInfo()
    {
        RefGuildLevel refGuildLevel = null;

        // At or above the maximum level, the maximum level's row supplies the member cap, and both
        // level and experience read "Max". With a maximum of 10, a guild at level 10 shows "Max"
        // and its cap comes from the level-10 row. Below that, level 4 with 350 experience and a
        // row exp of 500 shows "4" and "350/500".
        if (biz.guildLevel >= Singleton<GeneralDefine>.Instance.GuildMaxLevel)
        {
            refGuildLevel = RefGuildLevel.GetRefData(Singleton<GeneralDefine>.Instance.GuildMaxLevel);
            txtGuildLevel.text = GameMessage.GetLang("Max");
            txtGuildExp.text = GameMessage.GetLang("Max");
        }
        else
        {
            refGuildLevel = RefGuildLevel.GetRefData(biz.guildLevel);
            txtGuildLevel.text = biz.guildLevel.ToString();
            txtGuildExp.text = StringUtil.StringBuild(biz.guildExp, "/", refGuildLevel.exp);
        }

        RefIcon.SetSprite(imgGuildIcon, biz.guildIcon);
        txtGuildName.text = biz.guildName;
        txtGuildId.text = biz.guildId.ToString();
        txtMemberCount.text = StringUtil.StringBuild(biz.GetGuildMemberCount(), "/", refGuildLevel.maxMember);
    }

    private void RefreshGuildAnno()
    {
        // An empty notice is replaced by a localized placeholder text.
        txtAnnouncement.text = biz.guildNotice == "" ? GameMessage.GetLang("$Win_GuildBaseInfo_17") : biz.guildNotice;
    }

    private void RefreshGuildMember()
    {
        guildMemberScrollRect.RefreshContent(biz, biz.GetGuildMemberList());
    }

    private void OnOperatePlayer()
    {
        // The biz sets this id before raising the event. The menu's Close resets it to 0.
        int playerId = biz.operationPlayerId;
        GuildMember ownData = biz.GetGuildMember(Singleton<CharacterMgr>.Instance.PlayerId.Value);
        GuildMember operateData = biz.GetGuildMember(playerId);
        List<GuildMemberOperation> functionList = GuildBaseInfoBiz.GetMemberOperationFunctionList(ownData.Job, operateData.Job, false);
        playerOperationMenu.Open(functionList);
    }

    private void OnDemisePresident()
    {
        // After a handover the local player may no longer be a manager, so the button visibility
        // is checked again along with the member list.
        btnManager.gameObject.SetActiveEx(biz.IsManager());
        RefreshGuildMember();
    }

    /// <summary>
    /// A popup of per-member actions that lives inside the window. BindController caches its
    /// controls, Init attaches its handlers and hides it, Open shows only the permitted buttons
    /// near the pointer, and Close hides it and clears the target id.
    /// </summary>
    public class PlayerOperationMenu
    {
        private GameObject parent;
        private RectTransform rectMenu;
        private Button btnClose;

        private Button btnAddFriend;
        private Button btnKickOut;
        private Button btnDemise;
        private Button btnSetViceLeader;
        private Button btnSetElite;
        private Button btnSetNormal;

        private bool interactable;

        private GuildBaseInfoWin win;
        private GuildBaseInfoBiz biz;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            rectMenu = parent.transform.Find("Go_OperationMenu") as RectTransform;
            btnClose = UGUITool.GetChildControl<Button>(parent, "Btn_Close");

            btnAddFriend = UGUITool.GetChildControl<Button>(parent, "Go_OperationMenu/Btn_AddFriend");
            btnKickOut = UGUITool.GetChildControl<Button>(parent, "Go_OperationMenu/Btn_KickOut");
            btnDemise = UGUITool.GetChildControl<Button>(parent, "Go_OperationMenu/Btn_Demise");
            btnSetViceLeader = UGUITool.GetChildControl<Button>(parent, "Go_OperationMenu/Btn_SetViceLeader");
            btnSetElite = UGUITool.GetChildControl<Button>(parent, "Go_OperationMenu/Btn_SetElite");
            btnSetNormal = UGUITool.GetChildControl<Button>(parent, "Go_OperationMenu/Btn_Normal");
        }

        public void Init(GuildBaseInfoBiz _biz, GuildBaseInfoWin _win)
        {
            biz = _biz;
            win = _win;

            btnClose.onClick.AddListener(BtnClose_OnClick);
            btnAddFriend.onClick.AddListener(BtnAddFriend_OnClick);
            btnKickOut.onClick.AddListener(BtnKickOut_OnClick);
            btnDemise.onClick.AddListener(BtnDemise_OnClick);
            btnSetViceLeader.onClick.AddListener(BtnSetViceLeader_OnClick);
            btnSetElite.onClick.AddListener(BtnSetElite_OnClick);
            btnSetNormal.onClick.AddListener(BtnSetNormal_OnClick);

            // The menu starts hidden with no target member.
            Close();
        }

        public void Dispose()
        {
            btnClose.onClick.RemoveAllListeners();
            btnAddFriend.onClick.RemoveAllListeners();
            btnKickOut.onClick.RemoveAllListeners();
            btnDemise.onClick.RemoveAllListeners();
            btnSetViceLeader.onClick.RemoveAllListeners();
            btnSetElite.onClick.RemoveAllListeners();
            btnSetNormal.onClick.RemoveAllListeners();

            parent.SetActiveEx(false);
            interactable = false;
        }

        public void Open(List<GuildMemberOperation> _functionList)
        {
            parent.SetActiveEx(true);
            interactable = true;

            // Each button is shown only when its operation is in the list. An empty list shows
            // only the menu's close button.
            btnAddFriend.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.AddFriend));
            btnKickOut.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.KickOut));
            btnDemise.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.Demise));
            btnSetViceLeader.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.AppointVicePresident));
            btnSetElite.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.AppointElite));
            btnSetNormal.gameObject.SetActive(_functionList.Contains(GuildMemberOperation.AppointNormal));

            // The position comes from the pointer at the moment Open is called.
            CalShowPos(Input.mousePosition, rectMenu);
        }

        public void Close()
        {
            parent.SetActiveEx(false);
            interactable = false;
            // A target id of 0 means no member is selected for an action.
            biz.operationPlayerId = 0;
        }

        private void BtnClose_OnClick()
        {
            Close();
        }

        private void BtnAddFriend_OnClick()
        {
            int playerId = biz.operationPlayerId;
            biz.RequestAddFriend(playerId, AddFriendCallBack);
        }

        private void BtnKickOut_OnClick()
        {
            // The id is read before the confirmation box opens, so the request targets the member
            // chosen at click time even if operationPlayerId changes or is reset to 0 before the
            // box is answered.
            int playerId = biz.operationPlayerId;
            // The first callback does nothing, and the second sends the kick request.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildKickOut"),
            GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"),
            () =>
            {

            },
            () =>
            {
                biz.RequestKickMember(playerId, KickOutCallBack);
            });
        }

        private void BtnDemise_OnClick()
        {
            int playerId = biz.operationPlayerId;
            // The prompt is filled with the guild's name for the president job.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildSetJob", biz.GetGuildJobName(GuildJob.President)),
            GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"),
            () =>
            {

            },
            () =>
            {
                biz.RequestDemisePresident(playerId, DemiseCallBack);
            });
        }

        private void BtnSetViceLeader_OnClick()
        {
            int playerId = biz.operationPlayerId;
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildSetJob", biz.GetGuildJobName(GuildJob.VicePresident)),
            GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"),
            () =>
            {

            },
            () =>
            {
                biz.RequestAppointJob(playerId, GuildJob.VicePresident, SetViceLeaderCallBack);
            });
        }

        private void BtnSetElite_OnClick()
        {
            int playerId = biz.operationPlayerId;
            // sendData is looked up but not passed on, and the request uses only the id and the
            // job.
            GuildMember sendData = biz.GetGuildMember(playerId);
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildSetJob", biz.GetGuildJobName(GuildJob.Elite)),
            GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"),
            () =>
            {
            },
            () =>
            {
                biz.RequestAppointJob(playerId, GuildJob.Elite, SetEliteCallBack);
            });
        }

        private void BtnSetNormal_OnClick()
        {
            int playerId = biz.operationPlayerId;
            GuildMember sendData = biz.GetGuildMember(playerId);
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildSetJob", biz.GetGuildJobName(GuildJob.Normal)),
            GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"),
            () =>
            {
            },
            () =>
            {
                biz.RequestAppointJob(playerId, GuildJob.Normal, SetNormalCallBack);
            });
        }

        private void AddFriendCallBack(bool _ok)
        {
            if (_ok)
            {
                Close();
            }
        }

        private void KickOutCallBack(bool _ok)
        {
            if (_ok)
            {
                Close();
                // Only the kick callback redraws the member list here. The other callbacks only
                // close the menu.
                win.RefreshGuildMember();
            }
        }

        private void DemiseCallBack(bool _ok)
        {
            if (_ok)
            {
                Close();
            }
        }

        private void SetViceLeaderCallBack(bool _ok)
        {
            if (_ok)
            {
                Close();
            }
        }

        private void SetEliteCallBack(bool _ok)
        {
            if (_ok)
            {
                Close();
            }
        }

        private void SetNormalCallBack(bool _ok)
        {
            if (_ok)
            {
                Close();
            }
        }

        /// <summary>
        /// This places the menu at the pointer, then shifts it by half its width or height away
        /// from any screen edge it would cross. The pointer is turned into a viewport point from 0
        /// to 1, and the menu's size is expressed as a fraction of a 1920x1080 reference. Corners
        /// are checked first, then single edges, so a pointer near a corner gets the corner
        /// offsets.
        /// </summary>
        private void CalShowPos(Vector3 _pressScreenPos, RectTransform _rectT)
        {
            float m_UIWidth = 1920f;
            float m_UIHeight = 1080f;
            // For example, a 384x540 menu gives a width of 0.2 and a height of 0.5.
            float height = _rectT.rect.height / m_UIHeight; //高度的相对百分数 0.1~1
            float width = _rectT.rect.width / m_UIWidth;   //宽度的相对百分数 0.1~1

            //当前屏幕坐标转换
            Vector3 checkPostion = CameraManager.UGUICamera.ScreenToViewportPoint(_pressScreenPos);

            float tipOffset_x = 0f;
            float tipOffset_y = 0f;

            // With that example, a pointer counts as near the top when y > 0.5 and near the left
            // when x < 0.1. The top-left corner shifts the menu right and down.
            if (checkPostion.y > 1f - height && checkPostion.x < width * 0.5f)
            {
                tipOffset_x = _rectT.rect.width * 0.5f;
                tipOffset_y = -_rectT.rect.height * 0.5f;
            }
            else if (checkPostion.y > 1f - height && checkPostion.x > 1f - width * 0.5f)
            {
                tipOffset_x = -_rectT.rect.width * 0.5f;
                tipOffset_y = -_rectT.rect.height * 0.5f;
            }
            else if (checkPostion.y < height * 0.5f && checkPostion.x < width * 0.5f)           //在左下角
            {
                tipOffset_x = _rectT.rect.width * 0.5f;
                tipOffset_y = _rectT.rect.height * 0.5f;
            }
            else if (checkPostion.y < height * 0.5f && checkPostion.x > 1f - width * 0.5f)       //在右下角
            {
                tipOffset_x = -_rectT.rect.width * 0.5f;
                tipOffset_y = _rectT.rect.height * 0.5f;
            }
            else if (checkPostion.y > 1f - height)
            {
                tipOffset_x = 0f;
                tipOffset_y = -_rectT.rect.height * 0.5f;
            }
            else if (checkPostion.y < height * 0.5f)                                            //在下面
            {
                tipOffset_x = _rectT.rect.width * 0.5f;
                tipOffset_y = _rectT.rect.height * 0.5f;
            }
            else if (checkPostion.x < width * 0.5f)                                              //在左边
            {
                tipOffset_x = _rectT.rect.width * 0.5f;
                tipOffset_y = 0f;
            }
            else if (checkPostion.x > 1f - width * 0.5f)                                         //在右边 
            {
                tipOffset_x = -_rectT.rect.width * 0.5f;
                tipOffset_y = 0f;
            }
            else
            {
                tipOffset_x = _rectT.rect.width * 0.5f;
                tipOffset_y = 0f;
            }

            // The menu is first put at the world point of the pointer, and then the offset is
            // added in local units. Subtracting the current local z sets the local z to 0.
            _rectT.position = CameraManager.UGUICamera.ViewportToWorldPoint(checkPostion);
            _rectT.localPosition += new Vector3(tipOffset_x, tipOffset_y, -_rectT.localPosition.z);
        }
    }
}
