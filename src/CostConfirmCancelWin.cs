/*
 * Confirmation dialog that also lists the items a choice costs. OnInitGUI builds one CostPanel per
 * child of Go_CostList. ShowMessageBox stores the callbacks and cost lists, and DrawCost fills as
 * many panels as there are complete id/count pairs, hiding the rest. On confirm, the held amount
 * of each cost is checked again before the confirm callback runs, and a shortfall shows a purchase
 * tip instead. Both buttons close the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using FMODUnity;

/// <summary>
/// 询问框
/// </summary>
public class CostConfirmCancelWin : UIBaseWindow, IEscapeClickHandler
{
    #region 消耗面板

    /// <summary>
    /// Wraps one cost slot. BindController must run before SetActive or DrawCostInfo, since both
    /// use the controls it finds.
    /// </summary>
    public class CostPanel
    {
        private GameObject parent;
        private Image imgIcon;
        private Text txtNum;

        public CostPanel()
        {
        }

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = parent.GetChildControl<Image>("Img_ItemIcon");
            txtNum = parent.GetChildControl<Text>("Txt_Num");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }


        public void DrawCostInfo(int _id, int _num)
        {
            RefUniformItem refItem = RefUniformItem.GetRefdata(_id);
            RefIcon.SetSprite(imgIcon, refItem.Icon);
            txtNum.text = _num.ToString();
            int nHasNum = Singleton<ItemManager>.Instance.GetItemNum(_id);
            // For example, needing 50 with 30 held shows "50" in red; with 50 or more held it
            // shows white.
            txtNum.color = nHasNum >= _num ? Constant.CatColorWhite : Constant.CatColorRed;     // 消耗足够显示白色，否则红色
        }
    }

    #endregion

    #region 模块变量

    private Button btnEnsure;
    private Button btnCancel;
    private Text txtEnsure;
    private Text txtCancel;
    private Text txtTitle;
    private Text txtContent;

    private CostPanel[] costPanel;

    private System.Action ensureEvent;
    private System.Action cancelEvent;

    private List<int> costIdList;
    private List<int> costNumList;

    #endregion

    #region 系统函数

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Cancel");
        btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
        txtEnsure = UGUITool.GetChildControl<Text>(btnEnsure.gameObject, "Txt_ButtonTitle");
        txtCancel = UGUITool.GetChildControl<Text>(btnCancel.gameObject, "Txt_ButtonTitle");
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Content");

        var costList = transform.Find("Go_MessageBox/Go_CostList").gameObject;
        // The panel count is fixed at init by the prefab's children; costs beyond it are never
        // drawn.
        costPanel = new CostPanel[costList.transform.childCount];
        for (int i = 0; i < costPanel.Length; i++)
        {
            costPanel[i] = new CostPanel();
            costPanel[i].BindController(costList.transform.GetChild(i).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEnsure.onClick.AddListener(OnBtnEnsure_OnClick);
        btnCancel.onClick.AddListener(OnBtnCancel_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnEnsure.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
    }

    #endregion

    #region 按钮回调函数
    /// <summary>
    /// 显示询问框
    /// </summary>
    /// <param name="_content">询问的内容</param>
    /// <param name="_cancelEvent">取消按钮的回调</param>
    /// <param name="_ensureEvent">确认按钮的回调</param>
    /// <param name="_costIdlist">消耗的ID列表</param>
    /// <param name="_costNumList">消耗数量列表</param>
    public void ShowMessageBox(string _content, System.Action _cancelEvent, System.Action _ensureEvent, List<int> _costIdlist, List<int> _costNumList)
    {
        // Unlike ConfirmCancelWin, which ignores such a call, this closes the window when both
        // callbacks are null.
        if (_ensureEvent == null && _cancelEvent == null)
        {
            UIWindowController.Instance.CloseWindow(GetType().Name);
            return;
        }

        // Each button shows exactly when its callback is non-null. This method sets no label text,
        // so the buttons keep whatever text the prefab holds.
        txtContent.text = _content;

        //确认按钮
        btnEnsure.gameObject.SetActive(_ensureEvent != null);
        ensureEvent = _ensureEvent;

        //取消按钮
        btnCancel.gameObject.SetActive(_cancelEvent != null);
        cancelEvent = _cancelEvent;

        costIdList = _costIdlist;
        costNumList = _costNumList;
        DrawCost(costIdList, costNumList);
    }

    private void OnBtnEnsure_OnClick()
    {

        // Checks only the first min(ids, counts) pairs. For example, ids [a, b, c] with counts [5,
        // 2] checks two items.
        if (costIdList != null && costNumList != null)
        {
            int min = Mathf.Min(costIdList.Count, costNumList.Count);
            int curNum = 0;
            for (int i = 0; i < min; i++)       // 校验钱是否够
            {
                curNum = Singleton<ItemManager>.Instance.GetItemNum(costIdList[i]);
                if (curNum < costNumList[i])
                {
                    // The first short item gets a purchase tip and clears ensureEvent, so the
                    // confirm callback is skipped while the sound still plays and the window still
                    // closes. The next ShowMessageBox sets ensureEvent again.
                    Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(costIdList[i]);
                    ensureEvent = null;
                    break;
                }
            }
        }

        if (ensureEvent != null)
            ensureEvent();

        RuntimeManager.PlayOneShot("event:/ui/button/B_generic", Vector3.zero);
        UIWindowController.Instance.CloseWindow(GetType().Name);
    }

    private void OnBtnCancel_OnClick()
    {
        if (cancelEvent != null)
        {
            cancelEvent();
            RuntimeManager.PlayOneShot("event:/ui/button/B_generic", Vector3.zero);
        }
        UIWindowController.Instance.CloseWindow(GetType().Name);
    }


    private void DrawCost(List<int> _costIdList, List<int> _costNumList)
    {
        int costCount = _costIdList == null ? 0 : _costIdList.Count;
        int costNumCount = _costNumList == null ? 0 : _costNumList.Count;
        // For example, 4 panels, 3 ids and 2 counts give maxCost 2, so panels 0 and 1 are drawn
        // and panels 2 and 3 hidden. A null list counts as empty.
        int maxCost = Mathf.Min(costPanel.Length, costCount, costNumCount);
        for (int i = 0; i < costPanel.Length; i++)
        {
            if (i < maxCost)
            {
                costPanel[i].SetActive(true);
                costPanel[i].DrawCostInfo(_costIdList[i], _costNumList[i]);
            }
            else
            {
                costPanel[i].SetActive(false);
            }
        }
    }
    #endregion

    #region ESC

    public bool OnEscapeClick()
    {
        // Same Escape handling as ConfirmCancelWin: the window closes without running either
        // callback.
        if (windowState == WindowState.Opened)
        {
            UIWindowController.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }

    #endregion
}
