/*
 * Item info window for the building shop. It resolves its content, name, owned-count and icon
 * controls, and its lifecycle overrides only call the base class.
 */
using UnityEngine.UI;

public class BuildShopItemInfoWin : UIBaseWindow
{
    Text txtContent, txtName, txtOwnNum;
    Image imgItemIcon;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // Each control is found by its child path under the window root.
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Txt_Content");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        txtOwnNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_OwnNum");
        imgItemIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Item/Img_ItemIcon");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }
}
