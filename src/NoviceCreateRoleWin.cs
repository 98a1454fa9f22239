/*
 * Runs the novice character-creation screen. The player picks one of three heroes, gets a random
 * name from the server, edits it and confirms to create the role. A hero can be picked by an icon
 * button, an arrow button, a horizontal drag on the background or a NoviceStageSelectHero message,
 * and each path reaches SetHero when the id changes. SetHero records curHeroId, passes it to the
 * current NoviceStage, restyles icons and arrows and fills the attribute panel through
 * SetHeroInfo. Controls are looked up once in OnInitGUI and reset in OnPreOpen; OnAfterOpen adds
 * listeners and OnPreClose removes them. Name allocation and role creation are network requests
 * whose replies arrive in OnRecv_AllocplayerRoleName and OnResp_CreatePlayerRole, and most steps
 * also report a numeric step code to the guide endpoint.
 */
using NetClient;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LuaFramework;

public class NoviceCreateRoleWin : UIBaseWindow
{
    private Button Btn_Confirm;

    private Button Btn_Hero_1;
    private Button Btn_Hero_2;
    private Button Btn_Hero_3;
    private Image Img_BG_1;
    private Image Img_BG_2;
    private Image Img_BG_3;

    private GameObject Go_HeroInfo;
    private GameObject Go_NewbieGuide;
    private GameObject Go_NoviceCreateRoleInfo;
    private Animator RoleInfoAnimator;

    private GameObject Go_HeroAttribute;
    private Text Txt_Name;
    private Image Img_Type;
    private Text Txt_Info0;
    private Text Txt_Info1;

    private GameObject Go_StarLevel1;
    private GameObject Go_StarLevel2;
    private GameObject Go_StarLevel3;
    private Text Txt_Introduce;

    private GameObject Go_Arrow;
    private Button Btn_ArrowL;
    private Button Btn_ArrowR;


    private GameObject Go_DragBg;
    private CPDHandler cpdHandler;

    private InputField Ipf_Account;
    private Button Btn_Random;
    

    private GameObject Go_NameChild;
    private GameObject Go_NoviceCreateRole;
    private Button Btn_bg;
    
    /// <summary>
    /// Id of the selected hero; 0 means none is chosen yet, which Btn_Confirm_OnClick rejects. Only
    /// the ids 111, 120 and 125 get their own icon and arrow styling in SetHero.
    /// </summary>
    private int curHeroId;
    /// <summary>
    /// Screen position saved by OnBeginDrag and read by OnEndDrag to measure the horizontal swipe.
    /// </summary>
    private Vector2 BeginDragPostion;
    /// <summary>
    /// Smallest horizontal swipe, in the screen pixels of PointerEventData.position, that OnEndDrag
    /// treats as a hero change; shorter drags do nothing.
    /// </summary>
    private float dragTolerance = 50f;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Every control is found by a fixed path under this window's root, so renaming or moving a
        // node in the prefab breaks the matching lookup, and the FindChild(...).gameObject calls
        // would throw on a missing node.
        Btn_Confirm = UGUITool.GetChildControl<Button>(this.gameObject, "Go_NoviceCreateRoleInfo/Btn_Confirm");

        Btn_Hero_1 = UGUITool.GetChildControl<Button>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_01/Img_Icon");
        Btn_Hero_2 = UGUITool.GetChildControl<Button>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_02/Img_Icon");
        Btn_Hero_3 = UGUITool.GetChildControl<Button>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_03/Img_Icon");
        Img_BG_1 = UGUITool.GetChildControl<Image>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_01/Img_BG");
        Img_BG_2 = UGUITool.GetChildControl<Image>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_02/Img_BG");
        Img_BG_3 = UGUITool.GetChildControl<Image>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroInfo/Go_Hero_03/Img_BG");

        Go_HeroInfo = this.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroInfo").gameObject;
        Go_NoviceCreateRole = this.transform.FindChild("Go_NoviceCreateRole").gameObject;
        

        Go_NewbieGuide = this.transform.FindChild("Go_NoviceCreateRole/Go_NewbieGuide").gameObject;
        Go_NoviceCreateRoleInfo = this.transform.FindChild("Go_NoviceCreateRoleInfo").gameObject;
        this.RoleInfoAnimator = this.Go_NoviceCreateRoleInfo.GetComponent<Animator>();

        Go_HeroAttribute = this.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroAttribute").gameObject;
        Txt_Name = UGUITool.GetChildControl<Text>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Name/Txt_Name");
        Img_Type = UGUITool.GetChildControl<Image>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Type/Img_Type");
        Txt_Info0 = UGUITool.GetChildControl<Text>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Type/Go_TypeInfo/Txt_Info0");
        Txt_Info1 = UGUITool.GetChildControl<Text>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Type/Go_TypeInfo/Txt_Info1");

        Go_StarLevel1 = this.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_BaseAttribute/Go_Attribute_0/Go_StarLevel").gameObject;
        Go_StarLevel2 = this.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_BaseAttribute/Go_Attribute_1/Go_StarLevel").gameObject;
        Go_StarLevel3 = this.transform.FindChild("Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_BaseAttribute/Go_Attribute_2/Go_StarLevel").gameObject;
        Txt_Introduce = UGUITool.GetChildControl<Text>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Introduce/Go_Introduce/Txt_Introduce");

        Go_Arrow = this.transform.FindChild("Go_NoviceCreateRoleInfo/Go_Arrow").gameObject;
        Btn_ArrowL = UGUITool.GetChildControl<Button>(Go_Arrow, "Btn_ArrowL");
        Btn_ArrowR = UGUITool.GetChildControl<Button>(Go_Arrow, "Btn_ArrowR");

        Go_DragBg = this.transform.FindChild("Go_NoviceCreateRoleInfo/BlankGraphic").gameObject;
        // The drag background supplies the CPDHandler whose begin and end drag lists OnAfterOpen
        // fills and OnPreClose empties.
        cpdHandler = Go_DragBg.AddMissingComponent<CPDHandler>();

        Ipf_Account = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_NameChild/Ipf_Account");
        Btn_Random = UGUITool.GetChildControl<Button>(this.gameObject, "Go_NoviceCreateRoleInfo/Go_NameChild/Btn_Random");

        Go_NameChild = this.transform.FindChild("Go_NoviceCreateRoleInfo/Go_NameChild").gameObject;
        Btn_bg = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_bg");

        // Two statistics strings are sent, each joining account id, server id and server name with
        // the ';_;_;' separator; they differ only in the leading code passed to StringBuild.
        Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(8, ";_;_;", ThirdPlatformConfig.AccountID, ";_;_;", ThirdPlatformConfig.ServerID, ";_;_;", ThirdPlatformConfig.ServerName));
        Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(9, ";_;_;", ThirdPlatformConfig.AccountID, ";_;_;", ThirdPlatformConfig.ServerID, ";_;_;", ThirdPlatformConfig.ServerName));
        // The flag is set as soon as the window is built, before any create request is sent.
        ThirdPlatformConfig.isCreatePlayerSuccess = true;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Every hero icon starts on the _01 background; SetHero later gives the chosen hero's icon
        // the _02 sprite.
        RefIcon.SetSprite(Img_BG_1, "Adorn_CreateRole_01");
        RefIcon.SetSprite(Img_BG_2, "Adorn_CreateRole_01");
        RefIcon.SetSprite(Img_BG_3, "Adorn_CreateRole_01");
        this.Go_NewbieGuide.SetActive(true);
        // The attribute panel, confirm button, name row and arrows stay hidden until a hero is
        // chosen, because SetHero and SetHeroInfo are what turn them on.
        this.Go_HeroAttribute.SetActive(false);
        Btn_Confirm.gameObject.SetActive(false);
        Go_NoviceCreateRoleInfo.SetActive(true);
        Go_NoviceCreateRole.SetActive(true);
        Go_NameChild.SetActive(false);
        this.RoleInfoAnimator.enabled = false;
        Go_Arrow.SetActive(false);
        Go_HeroInfo.transform.localPosition = new Vector3(0, -440.0f, 0.0f);
        // A random name is requested at once so the name field already holds one when SetHero
        // reveals the name row; the reply lands in OnRecv_AllocplayerRoleName.
        Send_AllocplayerRoleName((byte)Singleton<CharacterMgr>.Instance.Sex.Value, OnRecv_AllocplayerRoleName);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added here and removed in OnPreClose, so an open/close pair leaves no
        // duplicate handlers behind.
        Btn_Confirm.onClick.AddListener(Btn_Confirm_OnClick);

        Btn_Hero_1.onClick.AddListener(Btn_Hero_1_OnClick);
        Btn_Hero_2.onClick.AddListener(Btn_Hero_2_OnClick);
        Btn_Hero_3.onClick.AddListener(Btn_Hero_3_OnClick);

        Btn_ArrowL.onClick.AddListener(Btn_ArrowL_OnClick);
        Btn_ArrowR.onClick.AddListener(Btn_ArrowR_OnClick);

        cpdHandler.PointBeginDragHandler.Add(OnBeginDrag, false);
        cpdHandler.PointEndDragHandler.Add(OnEndDrag, false);

        // The input field's click handler is assigned, not added, so a reopen replaces it instead
        // of stacking another.
        EventTriggerListener.Set(Ipf_Account.gameObject).onClick = OnIpf_AccountClick;
        Btn_Random.onClick.AddListener(Btn_Random_OnClick);
        Btn_bg.onClick.AddListener(Btn_bg_OnClick);

        // While the window is open, the novice stage can pick a hero or show and hide the info
        // panel through these messages; OnPreClose unregisters them.
        MsgSender.RegisterMsg(SendType.NoviceStageSelectHero, OnSelectHero);
        MsgSender.RegisterMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, OnShowOrHideWin);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Confirm.onClick.RemoveAllListeners();

        Btn_Hero_1.onClick.RemoveAllListeners();
        Btn_Hero_2.onClick.RemoveAllListeners();
        Btn_Hero_3.onClick.RemoveAllListeners();

        Btn_ArrowL.onClick.RemoveAllListeners();
        Btn_ArrowR.onClick.RemoveAllListeners();

        cpdHandler.PointBeginDragHandler.Del(OnBeginDrag);
        cpdHandler.PointEndDragHandler.Del(OnEndDrag);

        Btn_Random.onClick.RemoveAllListeners();
        Btn_bg.onClick.RemoveAllListeners();

        MsgSender.UnregisterMsg(SendType.NoviceStageSelectHero, OnSelectHero);
        MsgSender.UnregisterMsg(SendType.NoviceStageCloseOrOpenCreateRoleWin, OnShowOrHideWin);
    }

    private void OnIpf_AccountClick(GameObject go)
    {
        // EventTriggerListener passes the clicked object, and the step is reported only when that
        // object is the name field itself.
        if (go == Ipf_Account.gameObject)
        {
            UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10016);
        }
    }

    private void Btn_bg_OnClick()
    {
        UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10025);
    }

    /// <summary>
    /// param[0] must be a boxed int, since the cast throws otherwise. A repeat of the current id is
    /// ignored, so SetHero runs only on a change.
    /// </summary>
    private void OnSelectHero(params object[] param)
    {
        if (null != param && param.Length > 0)
        {
            if (curHeroId == (int)param[0])
            {
                return;
            }
            curHeroId = (int)param[0];
            SetHero();
        }
    }

    /// <summary>
    /// A param[0] of 0 hides the info panel and disables its Animator; any other int shows the
    /// panel and enables the Animator.
    /// </summary>
    private void OnShowOrHideWin(params object[] param)
    {
        if (null != param && param.Length > 0)
        {
            int value = (int)param[0];
            if (0 == value)
            {
                Go_NoviceCreateRoleInfo.SetActive(false);
                RoleInfoAnimator.enabled = false;
            }
            else
            {
                Go_NoviceCreateRoleInfo.SetActive(true);
                RoleInfoAnimator.enabled = true;
            }
        }
    }

    /// <summary>
    /// Applies curHeroId to the stage and the UI. Passing the id to the stage here repeats what the
    /// button handlers already did, but it is the only pass when the choice comes by message. Each
    /// branch gives the chosen icon the _02 sprite and shows only the arrows that lead somewhere.
    /// The arrow order is 120, 111, 125, so 120 hides the left arrow and 125 hides the right one.
    /// Any other id leaves icons and arrows unchanged.
    /// </summary>
    private void SetHero()
    {
        NoviceStage noviceStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        if (null != noviceStage)
        {
            noviceStage.SetSelectHeroId(curHeroId);
        }
        if (111 == curHeroId)
        {
            RefIcon.SetSprite(Img_BG_1, "Adorn_CreateRole_02");
            RefIcon.SetSprite(Img_BG_2, "Adorn_CreateRole_01");
            RefIcon.SetSprite(Img_BG_3, "Adorn_CreateRole_01");
            Btn_ArrowL.gameObject.SetActive(true);
            Btn_ArrowR.gameObject.SetActive(true);
        }
        else if (120 == curHeroId)
        {
            RefIcon.SetSprite(Img_BG_1, "Adorn_CreateRole_01");
            RefIcon.SetSprite(Img_BG_2, "Adorn_CreateRole_02");
            RefIcon.SetSprite(Img_BG_3, "Adorn_CreateRole_01");
            Btn_ArrowL.gameObject.SetActive(false);
            Btn_ArrowR.gameObject.SetActive(true);
        }
        else if (125 == curHeroId)
        {
            RefIcon.SetSprite(Img_BG_1, "Adorn_CreateRole_01");
            RefIcon.SetSprite(Img_BG_2, "Adorn_CreateRole_01");
            RefIcon.SetSprite(Img_BG_3, "Adorn_CreateRole_02");
            Btn_ArrowL.gameObject.SetActive(true);
            Btn_ArrowR.gameObject.SetActive(false);
        }
        // These steps run for any id: the guide and intro layer make way for the name row and
        // arrows, and the background button is hidden.
        Go_NameChild.SetActive(true);
        Go_Arrow.SetActive(true);
        Go_NewbieGuide.SetActive(false);
        Go_NoviceCreateRole.SetActive(false);
        Btn_bg.gameObject.SetActive(false);
        SetHeroInfo(curHeroId);
    }

    /// <summary>
    /// Checks run in order, and the first failure shows a tip and returns without sending. A
    /// request fails when no hero is chosen, when the name is longer than NameBitLmit or shorter
    /// than NameBitLmit_1, when it equals the localized $Win_CharacterInfo_09 text, or when it
    /// contains a blocked word. Lengths count the UTF-16 chars of the text, so with a limit of 12 a
    /// 13-char name fails the first length check.
    /// </summary>
    private void Btn_Confirm_OnClick()
    {
        if (curHeroId == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("$NoviceTip1"), 200.0f, 1.0f);
            return;
        }
        if (Ipf_Account.text.Length > RefGeneral.GetIntValue("NameBitLmit", 0))
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("InputWordsTips"), RefGeneral.GetIntValue("NameBitLmit", 0)), 200.0f, 1.0f);
            return;
        }
        if (Ipf_Account.text.Length < RefGeneral.GetIntValue("NameBitLmit_1", 0))
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("InputWordsTips_1"), RefGeneral.GetIntValue("NameBitLmit_1", 0)), 200.0f, 1.0f);
            return;
        }
        if (Ipf_Account.text == GameMessage.GetLang("$Win_CharacterInfo_09"))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("InputNameTips"), 200.0f, 1.0f);
            return;
        }
        if (StringUtil.IsInBlockedWords(Ipf_Account.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BlockWordTip"), 200.0f, 1.0f);
            return;
        }
        UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10020);
        // curHeroId is narrowed to ushort for the packet; the reply goes to
        // OnResp_CreatePlayerRole.
        LogicSession.Instance.Send_CreatePlayerRole(11, 1, Ipf_Account.text, (ushort)curHeroId, OnResp_CreatePlayerRole);
    }

    /// <summary>
    /// Reports the click, then asks for a new name with the same sex value used at open; on success
    /// the reply overwrites whatever the player typed.
    /// </summary>
    private void Btn_Random_OnClick()
    {
        UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10017);
        Send_AllocplayerRoleName((byte)Singleton<CharacterMgr>.Instance.Sex.Value, OnRecv_AllocplayerRoleName);
    }

    /// <summary>
    /// Static, so it can be called without an instance. It builds an AllocPlayerRoleName request
    /// that carries only the sex byte and hands it to LogicSession along with the reply handler.
    /// </summary>
    public static void Send_AllocplayerRoleName(byte _sex, Action<ProtoSend, ProtoRecv> _handler)
    {
        AllocPlayerRoleName packet = new AllocPlayerRoleName();
        packet._sex = _sex;
        ProtoSend ps = new NetClient.ProtoSend(OutCodes.AllocPlayerRoleName, MessageType.Request, 109, packet, true);
        LogicSession.Instance.InteralSend(ps, _handler);
    }

    /// <summary>
    /// Handles three reply codes and ignores any other. Success unpacks the brief info, reports the
    /// step and ends the novice guide if the current stage is a NoviceStage. A taken name shows a
    /// tip, so the player can edit and confirm again. A generic failure logs an error and reports
    /// its own step code.
    /// </summary>
    private void OnResp_CreatePlayerRole(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.PlayerRoleBriefInfo:
                {
                    PlayerRoleBriefInfo bi = new PlayerRoleBriefInfo();
                    _protoRecv.UnPack(bi);
                    UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10021);
                    NoviceStage currentDungeonStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
                    if (null != currentDungeonStage)
                    {
                        currentDungeonStage.EndNoviceGuild();
                    }
                    break;
                }
            case InCodes.NameAlreadyExists:
                UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10023);
                GameMessage.TipsMessage(GameMessage.GetLang("PlayerNameExist"), 200.0f, 1.0f);
                break;
            case InCodes.OpNg:
                Debug.LogError("创建角色错误");
                UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10022);
                break;
        }
    }

    /// <summary>
    /// On success the allocated name replaces the name field's text. On failure the field keeps its
    /// text and only a step code is reported; other codes are ignored.
    /// </summary>
    private void OnRecv_AllocplayerRoleName(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.AllocPlayerRoleNameOk:
                AllocPlayerRoleNameOk _Ok = new AllocPlayerRoleNameOk();
                _protoRecv.UnPack(_Ok);
                this.Ipf_Account.text = _Ok._name;
                UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10018);
                break;
            case InCodes.OpNg:
                UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10019);
                break;
        }
    }

    /// <summary>
    /// Selection is refused while the stage camera is moving or when the current stage is not a
    /// NoviceStage. The stage gets the id even on a repeat click, but SetHero runs only when the id
    /// changes.
    /// </summary>
    private void Btn_Hero_1_OnClick()
    {
        NoviceStage noviceStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        if (null != noviceStage && noviceStage.GetNoviceStageCameraMgr().GetIsMoving() == false)
        {
            noviceStage.SetSelectHeroId(111);
            if (curHeroId != 111)
            {
                curHeroId = 111;
                SetHero();
            }
        }
    }

    /// <summary>
    /// Same as Btn_Hero_1_OnClick, for id 120.
    /// </summary>
    private void Btn_Hero_2_OnClick()
    {
        NoviceStage noviceStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        if (null != noviceStage && noviceStage.GetNoviceStageCameraMgr().GetIsMoving() == false)
        {
            noviceStage.SetSelectHeroId(120);
            if (curHeroId != 120)
            {
                curHeroId = 120;
                SetHero();
            }
        }
    }

    /// <summary>
    /// Same as Btn_Hero_1_OnClick, for id 125.
    /// </summary>
    private void Btn_Hero_3_OnClick()
    {
        NoviceStage noviceStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        if (null != noviceStage && noviceStage.GetNoviceStageCameraMgr().GetIsMoving() == false)
        {
            noviceStage.SetSelectHeroId(125);
            if (curHeroId != 125)
            {
                curHeroId = 125;
                SetHero();
            }
        }
    }

    /// <summary>
    /// Steps left in the order 120, 111, 125: from 125 to 111 and from 111 to 120. At 120 or with
    /// no hero chosen it does nothing. It goes through the hero button handlers, so the
    /// camera-moving check still applies.
    /// </summary>
    private void Btn_ArrowL_OnClick()
    {
        if (curHeroId == 125)
        {
            Btn_Hero_1_OnClick();
        }
        else if (curHeroId == 111)
        {
            Btn_Hero_2_OnClick();
        }
    }

    /// <summary>
    /// Mirror of Btn_ArrowL_OnClick: from 120 to 111 and from 111 to 125. At 125 or with no hero
    /// chosen it does nothing.
    /// </summary>
    private void Btn_ArrowR_OnClick()
    {
        if (curHeroId == 120)
        {
            Btn_Hero_1_OnClick();
        }
        else if (curHeroId == 111)
        {
            Btn_Hero_3_OnClick();
        }
    }

    /// <summary>
    /// Fills the attribute panel from the hero's RefheroIntro row and turns its text keys into
    /// localized strings. With no row it returns before showing anything, so after a first
    /// selection the panel and confirm button stay hidden. heroStyle must hold at least three
    /// entries for the three star rows.
    /// </summary>
    private void SetHeroInfo(int _heroId)
    {
        RefheroIntro refheroIntro = RefheroIntro.GetRefData(_heroId);
        if (null == refheroIntro)
        {
            return;
        }
        Go_HeroAttribute.SetActive(true);
        Btn_Confirm.gameObject.SetActive(true);
        Txt_Name.text = GameMessage.GetLang(refheroIntro.NameDes);
        RefIcon.SetSprite(Img_Type, refheroIntro.heroClassIcon);
        Txt_Info0.text = GameMessage.GetLang(refheroIntro.actorRange);
        Txt_Info1.text = GameMessage.GetLang(refheroIntro.heroClass);
        SetHeroInfoStarLevel(Go_StarLevel1, refheroIntro.heroStyle[0]);
        SetHeroInfoStarLevel(Go_StarLevel2, refheroIntro.heroStyle[1]);
        SetHeroInfoStarLevel(Go_StarLevel3, refheroIntro.heroStyle[2]);
        Txt_Introduce.text = GameMessage.GetLang(refheroIntro.heroDes);
    }

    /// <summary>
    /// Shows the first _starLevel children of _go and hides the rest. A level of 3 on five star
    /// children leaves children 0 to 2 visible and 3 and 4 hidden; a level of zero or less hides
    /// them all.
    /// </summary>
    private void SetHeroInfoStarLevel(GameObject _go, int _starLevel)
    {
        if (null != _go)
        {
            for (int i = 0; i < _go.transform.childCount; i++)
            {
                GameObject go = _go.transform.GetChild(i).gameObject;
                if (null != go)
                {
                    go.SetActive(i < _starLevel);
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        BeginDragPostion = eventData.position;
    }

    /// <summary>
    /// Only the x distance between the begin and end positions counts. Starting at 100 and ending
    /// at 170 gives +70, which is above the 50 tolerance, so the left-arrow handler runs. Ending at
    /// 20 gives -80, so the right-arrow handler runs. Anything within ±50 does nothing.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        Vector2 m_EndDragPostion = eventData.position;
        if (m_EndDragPostion.x - BeginDragPostion.x > dragTolerance)
        {
            Btn_ArrowL_OnClick();
        }
        else if (eventData.position.x - BeginDragPostion.x < -dragTolerance)
        {
            Btn_ArrowR_OnClick();
        }
    }
}
