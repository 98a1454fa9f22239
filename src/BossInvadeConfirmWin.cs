using UnityEngine.UI;

/// <summary>
/// A boss comes to invade: the box asks whether to raise a team against it now. Each button runs
/// what the biz was handed for it; the way each goes on closes the box.
/// </summary>
public class BossInvadeConfirmWin : UIBaseWindow
{
    private Text txtContent;
    private Button btnConfirm;
    private Button btnCancel;
    private BossInvadeConfirmBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Content");
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Cancel");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as BossInvadeConfirmBiz;
        txtContent.text = GameMessage.GetLang("BossInvadeConfirmTip");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnConfirm.onClick.AddListener(BtnConfirm_OnClick);
        btnCancel.onClick.AddListener(BtnCancel_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnConfirm.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
    }

    private void BtnConfirm_OnClick()
    {
        UGUITool.IgnoreRaycast(btnConfirm.gameObject, 1f);
        biz.ExcuteConfirm();
    }

    private void BtnCancel_OnClick()
    {
        UGUITool.IgnoreRaycast(btnCancel.gameObject, 1f);
        biz.ExcuteCancel();
    }
}
