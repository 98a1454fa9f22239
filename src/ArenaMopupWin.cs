using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rounds of an arena sweep, opened as the sweep is asked: once the server's rounds come,
/// a row for each round in order, with its win or loss and its rewards. The confirm button closes it.
/// </summary>
public class ArenaMopupWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnConfirm;
    private Transform content;
    private GameObject rowTemplate;
    private readonly List<GameObject> rows = new List<GameObject>();
    private IAsyncArenaData arenaData;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_ArenaMopup/Btn_Confirm");
        content = transform.Find("Go_ArenaMopup/Go_ScrollRect/Content");
        rowTemplate = content.Find("Go_SwipeItem").gameObject;
        rowTemplate.SetActive(false);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnConfirm.onClick.AddListener(BtnConfirm_OnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The sweep was asked just before the window opened: the rounds of an earlier sweep are
        // not shown, only those the server answers now.
        arenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        arenaData.SubscribeAsyncArenaSwipeDataChange(OnSwipeDataChange);
        ClearRows();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnConfirm.onClick.RemoveAllListeners();
        if (arenaData != null)
        {
            arenaData.RemoveAsyncArenaSwipeDataChange(OnSwipeDataChange);
        }
        ClearRows();
    }

    private void OnSwipeDataChange()
    {
        ClearRows();
        List<SwipeData> rounds = arenaData.GetAsyncArenaSwipeDataList();
        for (int i = 0; i < rounds.Count; i++)
        {
            GameObject row = (GameObject)Object.Instantiate(rowTemplate);
            row.transform.SetParent(content, false);
            row.name = "Go_SwipeItem" + i;
            row.SetActive(true);
            row.GetComponent<AsyncArenaSwipeBonusItem>().InitWnd(rounds[i]);
            rows.Add(row);
        }
    }

    private void ClearRows()
    {
        foreach (GameObject row in rows)
        {
            Object.Destroy(row);
        }
        rows.Clear();
    }

    private void BtnConfirm_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ArenaMopupWin", true);
    }

    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            BtnConfirm_OnClick();
            return true;
        }
        return false;
    }
}
