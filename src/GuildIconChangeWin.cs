/*
 * Lets a guild pick its icon from a list of buttons. AddSubscribe takes the GuildOperationBiz,
 * sets each button's sprite and marks the current icon. OnAfterOpen wires the buttons, and
 * selectedIcon holds the pick until confirm sends it through the biz, which closes the window on
 * success. Every close, by any route, reopens the guild management window from OnPreClose.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guild's icons to choose from: the n-th button of the list is icon n, the chosen one is
/// marked, and the confirm button sets it.
/// </summary>
public class GuildIconChangeWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private Button btnConfirm;
    private Transform iconList;

    private GuildOperationBiz biz;
    /// <summary>
    /// A 1-based icon id; it starts as the guild's current icon, so confirming without a click
    /// sends that icon again.
    /// </summary>
    private int selectedIcon;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildIconChange/Btn_Close");
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildIconChange/Btn_Confirm");
        iconList = transform.Find("Go_GuildIconChange/Go_IconList");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (GuildOperationBiz)windowBiz;
        for (int i = 0; i < iconList.childCount; i++)
        {
            // Child i shows icon i + 1, so the first child is icon 1.
            RefIcon.SetSprite(UGUITool.GetChildControl<Image>(iconList.GetChild(i).gameObject, "Img_Icon"), GuildBaseData.GetIconById(i + 1));
        }
        SelectIcon(biz.GetCurGuildIconId());
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnCloseClick);
        btnConfirm.onClick.AddListener(BtnConfirmClick);
        for (int i = 0; i < iconList.childCount; i++)
        {
            // Copied into a loop-local so each lambda keeps its own id; capturing i would give
            // every button the value i has after the loop ends.
            int icon = i + 1;
            iconList.GetChild(i).GetComponent<Button>().onClick.AddListener(() => SelectIcon(icon));
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnConfirm.onClick.RemoveAllListeners();
        for (int i = 0; i < iconList.childCount; i++)
        {
            // Removes the per-child selection listeners added in OnAfterOpen, so reopening does
            // not stack them.
            iconList.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
        }
        // As the guild's other edits do, closing returns to the management window.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz());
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

    private void SelectIcon(int _icon)
    {
        selectedIcon = _icon;
        for (int i = 0; i < iconList.childCount; i++)
        {
            // Exactly one mark shows when _icon is within 1..childCount; an id outside that range,
            // such as 0, clears every mark.
            iconList.GetChild(i).Find("Img_Selected").gameObject.SetActive(i + 1 == _icon);
        }
    }

    private void BtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildIconChangeWin");
    }

    private void BtnConfirmClick()
    {
        // On failure the callback does nothing, so the window stays open with the choice kept.
        biz.ModifyGuildIcon(selectedIcon, ModifyGuildIconCallBack);
    }

    private void ModifyGuildIconCallBack(bool _ok)
    {
        if (_ok)
        {
            BtnCloseClick();
        }
    }
}
