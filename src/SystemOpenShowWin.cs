using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The features a team level-up has just unlocked, one at a time, after the level-up window: the
/// feature's icon, name and description. A tap on the screen shows the next one; after the last
/// the window closes.
/// </summary>
public class SystemOpenShowWin : UIBaseWindow
{
    private Image imgIcon;
    private Text txtName;
    private Text txtDescription;
    private Button btnScreenClick;

    private SystemOpenShowBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_SystemOpen/Img_Icon");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_SystemOpen/Txt_Name");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_SystemOpen/Txt_Description");
        btnScreenClick = UGUITool.GetChildControl<Button>(gameObject, "Btn_Click");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as SystemOpenShowBiz;
        ShowNext();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnScreenClick.onClick.AddListener(ScreenClickResponser);
    }

    protected override void OnPreClose()
    {
        btnScreenClick.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    /// <summary>
    /// Shows the next feature the biz holds; false once none is left.
    /// </summary>
    private bool ShowNext()
    {
        if (biz == null || !biz.ExistSystemOpenId())
        {
            return false;
        }
        RefFunctionOpen function = RefFunctionOpen.GetRefData(biz.GetSystemOpenId());
        if (function == null)
        {
            return ShowNext();
        }
        RefIcon.SetSprite(imgIcon, function.SystemIcon);
        txtName.text = GameMessage.GetLang(function.Name);
        txtDescription.text = GameMessage.GetLang(function.Description);
        return true;
    }

    private void ScreenClickResponser()
    {
        if (!ShowNext())
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        }
    }
}
