/*
 * Runs the player profile panel and its rename sub-panel. Labels are filled from CharacterMgr and
 * CurrencyMgr subscriptions, and rename and random-name requests go out through a
 * CharacterInfoBiz. OnInitGUI caches child controls by hierarchy path, OnPreOpen loads the
 * experience row and resets the rename panel, OnAfterOpen wires the buttons and OnPreClose unwires
 * them. While the window is open, the home camera's IsAcceptOperation flag is held false, and
 * closing sets it back to true. Input is checked here for length, diamond cost and blocked words
 * before a rename is sent, and the biz shows the server's answer.
 */
using NetClient;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using LuaFramework;

public class CharacterInfoWin : UIBaseWindow, IPointerClickHandler, IEscapeClickHandler
{
    //Header
    private Image Img_HeadIcon;
    private Image Img_HeadFrame;
    private Text Txt_Level;
    private Button Btn_HeadPortraitChange;
    private Button Btn_Setting;
    private Button Btn_VIP;
    //Content
    private Text Txt_AccountID;
    private Text Txt_Name;
    private Button Btn_ChangeName;
    private Text Txt_TeamPower;
    private Button Btn_PowerUp;
    private Text Txt_TeamLevel;
    private Slider Pgb_Exp;
    private Text Txt_Exp;
    private Text Txt_GuildName;
    private Text Txt_EnergyCount;
    private Text Txt_Time;
    private Text Txt_Time_Vigor;
    private Text Txt_VigorCount;
    //ReName
    private GameObject Go_Rename;
    private Button Btn_Bg;
    private Button Btn_Confirm;
    private Button Btn_Cancel;
    private Button Btn_Random;
    private InputField Ipf_Account;
    private Text Placeholder;

    private Button Btn_Quit;
    private Button Btn_Close;

    private Image Img_Diamond;
    private Text Txt_Tips;
    private Text Txt_DiamondCost;

    private Text Txt_EnergyEveryTime;
    private Text Txt_VigorEveryTime;

    /// <summary>
    /// Created in AddSubscribe; it also owns the tips shown when a rename reply comes back.
    /// </summary>
    private CharacterInfoBiz biz;
    /// <summary>
    /// Experience row for the team level read in OnPreOpen; its PlayerExp is the divisor in
    /// OnTeamExpChange, and zero there selects the top-level display.
    /// </summary>
    private RefPlayerExp data;
    private string name;
    /// <summary>
    /// Seconds until energy is full, recomputed each time the recover countdown changes.
    /// </summary>
    private int time_EnergyMax;
    private int time_VigorMax;

    #region PatchKit

    private static Action blx;
    private static Action bly;

    #endregion

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Img_HeadIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_HeadPortrait/Img_HeadMask/Img_HeadIcon");
        Img_HeadFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_HeadPortrait/Img_HeadFrame");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_HeadPortrait/Txt_Level");
        Btn_HeadPortraitChange = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_HeadPortraitChange");
        Btn_Setting = UGUITool.GetChildControl<Button>(gameObject, "Btn_Setting");
        Btn_VIP = UGUITool.GetChildControl<Button>(gameObject, "Btn_VIP");

        Txt_AccountID = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Account/Go_AccountId/Txt_AccountID");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Name/Txt_Name");
        Btn_ChangeName = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_ChangeName");
        Txt_TeamPower = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Level/Go_TeamPower/Txt_TeamPower");
        Btn_PowerUp = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_PowerUp");
        Txt_TeamLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Level/Go_TeamLevel/Txt_TeamLevel");
        Pgb_Exp = UGUITool.GetChildControl<Slider>(gameObject, "Go_CharacterInfo/Go_Level/Go_TeamExp/Pgb_Exp");
        Txt_Exp = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Level/Go_TeamExp/Txt_Exp");
        Txt_GuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_UnionName/Txt_GuildName");
        Txt_EnergyCount = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_EnergyEveryTime/Txt_Time");
        Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_EnergyNext/Txt_Time");
        Txt_VigorCount = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_VigorEveryTime/Txt_Time");
        Txt_Time_Vigor = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_VigorNext/Txt_Time");

        // The rename controls below are looked up under this panel, so their paths are relative to
        // Go_Rename rather than the window root.
        Go_Rename = transform.Find("Go_Rename").gameObject;
        Btn_Bg = UGUITool.GetChildControl<Button>(Go_Rename, "Btn_Bg");
        Btn_Confirm = UGUITool.GetChildControl<Button>(Go_Rename, "Go_Rename/Btn_Confirm");
        Btn_Cancel = UGUITool.GetChildControl<Button>(Go_Rename, "Go_Rename/Btn_Cancel");
        Btn_Random = UGUITool.GetChildControl<Button>(Go_Rename, "Go_Rename/Btn_Random");
        Ipf_Account = UGUITool.GetChildControl<InputField>(Go_Rename, "Go_Rename/Ipf_Account");
        // Gives the input field the handler that greys its placeholder on press; OnPointerClick in
        // this class turns it white again.
        UGUITool.AddMissingComponent<CharacterInputCtr>(Ipf_Account.gameObject);
        Placeholder = UGUITool.GetChildControl<Text>(Ipf_Account.gameObject, "Placeholder");

        Btn_Quit = UGUITool.GetChildControl<Button>(gameObject, "Btn_Quit");
        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");

        Img_Diamond = UGUITool.GetChildControl<Image>(Go_Rename, "Go_Rename/Img_Btn");
        Txt_Tips = UGUITool.GetChildControl<Text>(Go_Rename, "Go_Rename/Txt_Tips");
        Txt_DiamondCost = UGUITool.GetChildControl<Text>(Go_Rename, "Go_Rename/Img_Btn/Txt_DiamondCost");

        Txt_EnergyEveryTime = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_EnergyEveryTime/Txt_Time");
        Txt_VigorEveryTime = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_VigorEveryTime/Txt_Time");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Blocks home-camera input while the panel is up; Update keeps it blocked and OnPreClose
        // restores it.
        HomeCameraMgr.Instance.IsAcceptOperation = false;
        Txt_AccountID.text = Singleton<CharacterMgr>.Instance.PlayerId.Value.ToString();
        // A GuildId of 0 is shown as the NotJoin text instead of a guild name.
        Txt_GuildName.text = Singleton<CharacterMgr>.Instance.GuildId.Value != 0 ? Singleton<CharacterMgr>.Instance.GuildName.Value.ToString() : GameMessage.GetLang("NotJoin");
        data = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        // Every open starts with the rename panel closed and the random-name button hidden.
        Go_Rename.SetActive(false);
        Btn_Random.gameObject.SetActive(false);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on every open and removed in OnPreClose; without that removal a
        // reopened window would stack handlers and each click would fire more than once.
        Btn_HeadPortraitChange.onClick.AddListener(Btn_HeadPortraitChange_OnClick);
        Btn_Setting.onClick.AddListener(Btn_Setting_OnClick);
        Btn_VIP.onClick.AddListener(Btn_VIP_OnClick);

        Btn_ChangeName.onClick.AddListener(Btn_ChangeName_OnClick);
        Btn_PowerUp.onClick.AddListener(Btn_PowerUp_OnClick);

        Btn_Bg.onClick.AddListener(Btn_Bg_OnClick);
        Btn_Confirm.onClick.AddListener(Btn_Confirm_OnClick);
        Btn_Cancel.onClick.AddListener(Btn_Cancel_OnClick);
        Btn_Random.onClick.AddListener(Btn_Random_OnClick);

        Btn_Quit.onClick.AddListener(Btn_Quit_OnClick);
        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
    }

    protected override void OnPreClose()
    {
        Btn_HeadPortraitChange.onClick.RemoveAllListeners();
        Btn_Setting.onClick.RemoveAllListeners();
        Btn_VIP.onClick.RemoveAllListeners();

        Btn_ChangeName.onClick.RemoveAllListeners();
        Btn_PowerUp.onClick.RemoveAllListeners();

        Btn_Bg.onClick.RemoveAllListeners();
        Btn_Confirm.onClick.RemoveAllListeners();
        Btn_Cancel.onClick.RemoveAllListeners();
        Btn_Random.onClick.RemoveAllListeners();

        Btn_Quit.onClick.RemoveAllListeners();
        Btn_Close.onClick.RemoveAllListeners();

        base.OnPreClose();
        // The camera flag is restored only after base.OnPreClose has run.
        HomeCameraMgr.Instance.IsAcceptOperation = true;
    }

    protected override void AddSubscribe()
    {
        biz = new CharacterInfoBiz();
        subscribe.Add(Singleton<CharacterMgr>.Instance.VipLevel.Subscribe(x =>
        {
            OnVipLevelChange(x);
        }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamName.Subscribe(x =>
        {
            Txt_Name.text = x;
        }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x =>
        {
            Txt_TeamLevel.text = x.ToString();
        }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamHeadIconId.Subscribe(x =>
        {
            OnTeamHeadIconChange(x);
        }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.CombatPower.Subscribe(x =>
        {
            Txt_TeamPower.text = x.ToString();
        }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.Exp.Subscribe(x =>
        {
            OnTeamExpChange(x);
        }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.EnergyRecoverTimeLeft.Subscribe(x =>
        {
            OnEnergyRecoverTimeLeftChange(x);
        }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.VigorRecoverTimeLeft.Subscribe(x =>
        {
            OnVigorRecoverTimeLeftChange(x);
        }));
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            // Escape with the rename panel showing only cancels the rename and returns false;
            // otherwise it closes the window and returns true. In any state other than Opened it
            // does nothing and returns false.
            if (Go_Rename.activeInHierarchy)
            {
                Btn_Cancel_OnClick();
                return false;
            }
            else
            {
                Singleton<UIWindowController>.Instance.CloseWindow("CharacterInfoWin");
                return true;
            }
        }
        return false;
    }

    protected override void Update()
    {
        // Re-cleared every frame, so the camera stays blocked for the whole time the window
        // updates even if the flag is set true elsewhere.
        if (HomeCameraMgr.Instance.IsAcceptOperation) HomeCameraMgr.Instance.IsAcceptOperation = false;
    }

    void Btn_HeadPortraitChange_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("TeamIconChangeWin");
    }

    private void Btn_Setting_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("SystemSettingWin");
    }

    private void Btn_VIP_OnClick()
    {
        // The VIP page is reached through an AppFacade message command rather than
        // UIWindowController.
        AppFacade.Instance.SendMessageCommand("UIMessage", "Privilege");
    }

    void Btn_ChangeName_OnClick()
    {
        Go_Rename.gameObject.SetActive(true);
        // While the first rename is still free, the cost icon is hidden and the tips text shown;
        // afterwards the TeamReName diamond cost is shown instead.
        if (Singleton<CharacterMgr>.Instance.isFristChangePlayerName)
        {
            Img_Diamond.gameObject.SetActive(false);
            Txt_Tips.gameObject.SetActive(true);
        }
        else
        {
            Img_Diamond.gameObject.SetActive(true);
            Txt_Tips.gameObject.SetActive(false);
            Txt_DiamondCost.text = RefGeneral.GetIntValue("TeamReName").ToString();
        }
    }

    void Btn_PowerUp_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("PowerUpWin");
    }

    void Btn_Bg_OnClick()
    {
        // Tapping the background discards the input the same way Cancel does.
        Go_Rename.gameObject.SetActive(false);
        Ipf_Account.text = string.Empty;
    }

    void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("CharacterInfoWin");
    }

    void Btn_Confirm_OnClick()
    {
        // Checks run in order: too long, too short, diamond cost, blocked words. With a maximum of
        // 12 and a minimum of 2, a 1-character name stops at the second check and never reaches
        // the cost check.
        if (Ipf_Account.text.Length > RefGeneral.GetIntValue("NameBitLmit"))
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("InputWordsTips"), RefGeneral.GetIntValue("NameBitLmit")), 200f, 1);
        }
        else if (Ipf_Account.text.Length < RefGeneral.GetIntValue("NameBitLmit_1"))
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("InputWordsTips_1"), RefGeneral.GetIntValue("NameBitLmit_1")), 200f, 1);
        }
        else
        {
            // Diamonds are checked only once the free first rename is used; with too few, the
            // purchase tip opens and the panel stays open with the typed text.
            if (!Singleton<CharacterMgr>.Instance.isFristChangePlayerName)
            {
                if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < RefGeneral.GetIntValue("TeamReName"))
                {
                    Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);
                    return;
                }
            }
            if (StringUtil.IsInBlockedWords(Ipf_Account.text))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("BlockWordTip"), 200f, 1);
                return;
            }
            // The panel closes and the input clears as soon as the request is sent; the success or
            // name-taken tip comes later from the biz, so a rejected name has to be typed again.
            biz.SetPlayerRoleName(Ipf_Account.text);
            Go_Rename.gameObject.SetActive(false);
            Ipf_Account.text = string.Empty;
        }
    }
    void Btn_Cancel_OnClick()
    {
        Go_Rename.gameObject.SetActive(false);
        Ipf_Account.text = string.Empty;
    }

    void Btn_Random_OnClick()
    {
        // The biz holds SetRandomNameCallBack until the server replies, and the reply fills the
        // input field.
        biz.GetRandomRoleName(SetRandomNameCallBack);
    }

    private void SetRandomNameCallBack(string _text)
    {
        Ipf_Account.text = _text;
    }

    void Btn_Quit_OnClick()
    {
        // A result of 0 opens a confirm box whose first delegate does nothing and whose second
        // calls ReLogin; any other result only logs a warning, and the player stays logged in.
        if (Singleton<ThirdPlatformManager>.Instance.processGameLogout() == 0)
        {
            string content = RefLanguage.GetLanguage("CancelAccount").Content;
            GameMessage.ConfirmCancelBox(content, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate
            {
            }, delegate
            {
                SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
            });
        }
        else
        {
            CatDebugger.LogWarning("第三方登录平台登出返回失败,无法重现登录!");
        }
    }

    void OnTeamHeadIconChange(int _key)
    {
        // An id with no actor row leaves the current icon in place.
        RefActor actorRefData = RefActor.GetRefData(_key);
        if (actorRefData == null)
        {
            return;
        }
        RefIcon.SetSprite(Img_HeadIcon, actorRefData.HeadIcon);
    }

    void OnTeamExpChange(int _exp)
    {
        if (data == null) return;
        if (data.PlayerExp == 0) //达到最大等级
        {
            Pgb_Exp.value = 1;
            Txt_Exp.text = GameMessage.GetLang("Max");
        }
        else
        {
            // The float cast keeps the division from truncating: 150 exp with PlayerExp 600 gives
            // a bar value of 0.25 and the text "150/600".
            Pgb_Exp.value = (float)Singleton<CharacterMgr>.Instance.Exp.Value / data.PlayerExp;
            Txt_Exp.text = string.Format("{0}/{1}", Singleton<CharacterMgr>.Instance.Exp.Value, data.PlayerExp);
        }
    }

    void OnEnergyRecoverTimeLeftChange(int _value)
    {
        if (Singleton<CurrencyMgr>.Instance.Energy.Value >= Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value)
        {
            Txt_Time.text = GameMessage.GetLang("EnergyFullTips");
            Txt_EnergyEveryTime.text = GameMessage.GetLang("EnergyFullTips");
        }
        else
        {
            // Time to full is the wait for the next point plus one full interval for each further
            // missing point. With 120 s left, an offset of 6 minutes, a limit of 100 and 97
            // energy, this gives 120 + 360 × 2 = 840 s.
            time_EnergyMax = _value + RefGeneral.GetIntValue("EnergyRecoverTimeOffset") * 60 * (Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value - Singleton<CurrencyMgr>.Instance.Energy.Value - 1);
            Txt_Time.text = TimeUtil.ConvertSecondsToFormatStringHMS(time_EnergyMax);
            // Txt_Time shows the time until energy is full, and this label shows the time until
            // the next point.
            Txt_EnergyEveryTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(_value);
        }
    }

    void OnVigorRecoverTimeLeftChange(int _value)
    {
        if (Singleton<CurrencyMgr>.Instance.Vigor.Value >= Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value)
        {
            Txt_Time_Vigor.text = GameMessage.GetLang("VigorFullTips");
            Txt_VigorEveryTime.text = GameMessage.GetLang("VigorFullTips");
        }
        else
        {
            // The same formula as energy, using the vigor offset, limit and count.
            time_VigorMax = _value + RefGeneral.GetIntValue("VigorRecoverTimeOffset") * 60 * (Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value - Singleton<CurrencyMgr>.Instance.Vigor.Value - 1);
            Txt_Time_Vigor.text = TimeUtil.ConvertSecondsToFormatStringHMS(time_VigorMax);
            Txt_VigorEveryTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(_value);
        }
    }

    void OnVipLevelChange(int value)
    {
        // Txt_Level shows the VIP level's localized name; a level with no row leaves the previous
        // text.
        RefVip refVip = RefVip.GetRefData(value);
        if (refVip == null) return;
        Txt_Level.text = GameMessage.GetLang(refVip.vipName);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // A click on the window turns the placeholder white again, undoing the grey set by
        // CharacterInputCtr when the input is pressed.
        Placeholder.color = Color.white;
    }
}
