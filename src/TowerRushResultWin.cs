/*
 * Shows the tower rush results. The scroll list is filled from the window's TowerBiz, and the
 * confirm button closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerRushResultWin : UIBaseWindow
{
    private Button btnConfirm;
    private TowerRushResultScrollView towerRushResultScrollView;

    private TowerBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_TowerRushResult/Btn_Confirm");
        towerRushResultScrollView = UGUITool.GetChildControl<TowerRushResultScrollView>(gameObject, "Go_TowerRushResult/Go_RushResult/Go_ScrollList");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // The listener added on open is removed in OnPreClose, so repeated opens do not stack
        // handlers.
        btnConfirm.onClick.AddListener(BtnConfirm_OnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // windowBiz is cast with "as", so a non-TowerBiz value reaches the scroll view as null.
        biz = windowBiz as TowerBiz;
        towerRushResultScrollView.InitInfo(biz);
        towerRushResultScrollView.RefreshList();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
         btnConfirm.onClick.RemoveAllListeners();
    }

    void BtnConfirm_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("TowerRushResultWin");
    }
}
