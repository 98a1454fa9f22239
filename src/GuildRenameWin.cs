/*
 * Runs the guild rename window. The cost label follows the diamond count through a subscription
 * and turns red when the player cannot pay. The rename button is shown only to members whose info
 * allows changing base info. A click runs local checks, then asks GuildOperationBiz to rename, and
 * disables the button until the callback or a reconnect re-enables it. Closing the window for any
 * reason reopens the guild management hinge window.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GuildRenameWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private Button btnModifyName;
    private Text txtGuildName;
    private Text txtCost;
    private GuildOperationBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildRename/Btn_Close");
        btnModifyName = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildRename/Btn_GuildRename");

        // The name is read from the Text child of the input field, which is the text the input
        // currently displays.
        txtGuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildRename/Go_GuildInfo/Go_GuildName/Ipf_Account/Text");
        txtCost = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildRename/Go_GuildInfo/Go_GuildRenameCost/Txt_Cost");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    #region 监听
    protected override void AddSubscribe()
    {
        base.AddSubscribe();        
        biz = (GuildOperationBiz)windowBiz;
        // The subscription recalculates the cost label whenever the diamond count is published.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => {
            InitInfo(x);
        }));       
    }
    #endregion


    private void InitInfo(int _count)
    {
        int cost = RefGeneral.GetIntValue("GuildRenameCost");
        txtCost.text = cost.ToString();
        // With a cost of 100, a count of 99 shows red and a count of 100 shows white.
        txtCost.color = _count < cost ? Color.red : Color.white;

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnCloseClick);
        btnModifyName.onClick.AddListener(BtnModifyNameClick);
        biz.OnReconnected += Reconnected;
        // Whether the member may rename is read once per open; the button stays hidden for members
        // who may not.
        btnModifyName.gameObject.SetActive(biz.MemberInfo.CanChangeBaseInfo());

    }

    /// <summary>
    /// Opening the hinge window here means it comes back after every close path, including Escape,
    /// the close button and a successful rename.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        //开启回到管理界面
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz());  
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        // Listeners and the reconnect handler are removed after the close rather than before it,
        // unlike the other guild windows.
        btnClose.onClick.RemoveAllListeners();
        btnModifyName.onClick.RemoveAllListeners();
        biz.OnReconnected -= Reconnected;
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnCloseClick();
            return true;
        }
        return false;
    }



    private void BtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildRenameWin");
    }
    /// <summary>
    /// 本地逻辑检查
    /// </summary>
    /// <param name="_guildName"></param>
    /// <returns></returns>
    private bool LocalCheck(string _guildName)
    {
        // The checks run in this order and stop at the first failure: empty name, blocked word,
        // diamonds, length. So a too-short name with too few diamonds opens the purchase tip, not
        // the length tip.
        if (string.IsNullOrEmpty(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure08"));
            return false;
        }

        if (IsInBlockedWords(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure07"));
            return false;
        }

        if (!IsDiamondEnough())
        {
            Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);         
            return false;
        }

        if (!CheckGuildNameLength(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure06"));
            return false;
        }

        return true;
    }

    public static bool CheckGuildNameLength(string _guildName)
    {
        int maxLength = RefGeneral.GetIntValue("GuildNameMaxLength");
        int minLength = RefGeneral.GetIntValue("GuildNameMinLength");

        // Both bounds are inclusive: with a minimum of 2 and a maximum of 12, lengths 2 and 12
        // pass and 13 fails. The length counts UTF-16 chars, not displayed glyphs.
        if (_guildName.Length > maxLength ||
            _guildName.Length < minLength)
        {
            return false;
        }

        return true;
    }

    private bool IsDiamondEnough()
    {
        int spendDiamond
            = RefGeneral.GetIntValue("GuildRenameCost");

        int diamond
            = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);

        // A balance equal to the cost is enough: 100 diamonds against a cost of 100 returns true.
        return spendDiamond > diamond ? false : true;
    }

    private bool IsInBlockedWords(string _guildName)
    {
        return StringUtil.IsInBlockedWords(_guildName);
    }

    private void BtnModifyNameClick()
    {
        if (!LocalCheck(txtGuildName.text))
        {
            return;
        }

        // The button is disabled only when ModifyGuildName reports that the request went out, so a
        // false return leaves it clickable.
        if (biz.ModifyGuildName(txtGuildName.text, ModifyNameCallback))
        {
            btnModifyName.enabled = false;
        }
    }

    private void ModifyNameCallback(bool _ok)
    {
        // The button is re-enabled on success and on failure; only success shows the tip and
        // closes the window.
        btnModifyName.enabled = true;

        if (_ok)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildReNameSucceed"));
            Singleton<UIWindowController>.Instance.CloseWindow("GuildRenameWin");
        }
    }
    private void Reconnected()
    {
        // A reconnect re-enables the button, so a request cut off by the reconnect does not leave
        // it disabled.
        btnModifyName.enabled = true;
    }
}
