/*
 * Lets the player type a guild name and ask for a guild with it. The field is cleared on each
 * open. The create button runs the local checks, showing a tip for the first one that fails, then
 * requests creation through the IGuildCreat interface from PersistentMgr. A successful reply
 * closes the window and has CatGame enter the guild stage; any other reply leaves the window open.
 */
using UnityEngine.UI;

/// <summary>
/// A new guild: the name typed is checked here before the guild is asked for, with the first icon;
/// once made, the player goes to its hall.
/// </summary>
public class GuildCreateWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private Button btnCreate;
    private InputField ipfGuildName;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildCreate/Btn_Close");
        btnCreate = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildCreate/Btn_GuildCreate");
        ipfGuildName = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildCreate/Go_GuildInfo/Go_GuildName/Ipf_Account");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Clearing before each open keeps a name typed earlier from carrying over.
        ipfGuildName.text = string.Empty;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on open and all removed in OnPreClose, so repeated opens never stack
        // handlers.
        btnClose.onClick.AddListener(BtnCloseClick);
        btnCreate.onClick.AddListener(BtnCreateClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnCreate.onClick.RemoveAllListeners();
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
        Singleton<UIWindowController>.Instance.CloseWindow("GuildCreateWin");
    }

    /// <summary>
    /// The name is checked as a rename checks it, save the price.
    /// </summary>
    private bool LocalCheck(string _guildName)
    {
        // Checks run in order and stop at the first failure, so an empty name only ever shows the
        // empty-name tip.
        if (string.IsNullOrEmpty(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure08"));
            return false;
        }

        if (StringUtil.IsInBlockedWords(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure07"));
            return false;
        }

        // The length rule is the one GuildRenameWin applies.
        if (!GuildRenameWin.CheckGuildNameLength(_guildName))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildCreateFailure06"));
            return false;
        }

        return true;
    }

    private void BtnCreateClick()
    {
        if (!LocalCheck(ipfGuildName.text))
        {
            return;
        }

        IGuildCreat guildCreat = Singleton<PersistentMgr>.Instance.GetInterface<IGuildCreat>();
        // The text is sent as typed, untrimmed, with 1 as the icon id.
        guildCreat.RequestGuildCreate(ipfGuildName.text, 1, CreateCallBack);
    }

    private void CreateCallBack(int _error, bool _ok)
    {
        // The error code is not read; only success acts, closing this window before entering the
        // guild stage.
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("GuildCreateWin");
            SingletonMonoBehaviour<CatGame>.Instance.EnterGuildStage();
        }
    }
}
