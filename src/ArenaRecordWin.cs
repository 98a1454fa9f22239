/*
 * Works with either biz: rows are made for ArenaRecordBiz records if the window's biz is one, and
 * for UgcRecordBiz records if it is that; any other biz leaves the list empty. Each row is a clone
 * of the hidden template row, activated under the content node and tracked so OnPreClose can
 * destroy all of them, which keeps reopening from piling up old rows. The close listener is added
 * in OnPreOpen and removed in OnPreClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战报界面：竞技场的战报(ArenaRecordBiz)或浮岛被进攻的战报(UgcRecordBiz)，每条一行
/// </summary>
public class ArenaRecordWin : UIBaseWindow
{
    private Button btnClose;
    private Transform content;
    private GameObject goRecordItem;
    private List<GameObject> recordItems = new List<GameObject>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
        content = transform.Find("ScrollRect/Content");
        goRecordItem = transform.Find("ScrollRect/Content/Go_RecordItem").gameObject;
        // The template stays hidden so it never shows as a record itself; only the clones are
        // activated.
        goRecordItem.SetActive(false);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    // 窗口激活后再生成各行，行的控件在它们激活时绑定
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        ArenaRecordBiz arenaBiz = windowBiz as ArenaRecordBiz;
        if (arenaBiz != null)
        {
            for (int i = 0; i < arenaBiz.mArenaRecordList.Count; i++)
            {
                NewRecordItem().InitCtrl(arenaBiz.mArenaRecordList[i]);
            }
        }
        UgcRecordBiz ugcBiz = windowBiz as UgcRecordBiz;
        if (ugcBiz != null)
        {
            for (int i = 0; i < ugcBiz.ugcFightRecords.Count; i++)
            {
                NewRecordItem().InitCtrlUgc(ugcBiz.ugcFightRecords[i]);
            }
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        for (int i = 0; i < recordItems.Count; i++)
        {
            Object.Destroy(recordItems[i]);
        }
        recordItems.Clear();
    }

    private ArenaRecordItemCtrl NewRecordItem()
    {
        GameObject item = Object.Instantiate(goRecordItem) as GameObject;
        item.transform.SetParent(content, false);
        item.SetActive(true);
        recordItems.Add(item);
        return item.AddMissingComponent<ArenaRecordItemCtrl>();
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }
}
