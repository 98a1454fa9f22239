/*
 * Shows one damage row for each hero battle record the biz holds, and reuses row instances each
 * time the list is drawn. AddSubscribe casts the biz and draws the list. The close button and the
 * Escape handler both close the window by its type's full name. The button listener exists only
 * from OnAfterOpen to OnPreClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiPVEDataWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;
    private GameObject goRecorderContainer;
    private MultiPVEStatisticsBiz biz;
    private List<MultiHeroBattleRecorderCtrl> recorderCtrlList = new List<MultiHeroBattleRecorderCtrl>();

    /// <summary>
    /// 窗口初始化
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_DateInfo/Btn_close");
        goRecorderContainer = transform.Find("Go_DateInfo/Go_PlayerHero/Go_HeroList").gameObject;
    }

    /// <summary>
    /// 窗口打开之后执行的动作
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    /// <summary>
    /// 窗口关闭之前执行的动作 
    /// </summary>
    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    /// <summary>
    /// 添加订阅
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // This is a direct cast, so a biz of another type throws here instead of giving null.
        biz = (MultiPVEStatisticsBiz)windowBiz;
        DrawHeroRecorderList();
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName);
    }

    // 按ESC退出界面 
    public bool OnEscapeClick()
    {
        // Escape is consumed (true) only while the window is fully opened; in any other state this
        // window returns false and leaves it unhandled.
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    // 绘制玩家伤害列表
    private void DrawHeroRecorderList()
    {
        List<HeroBattleRecorder> recorderList = biz.HeroBattleRecorderList;
        // Only the shortfall is instantiated, and the row list never shrinks. Example: 5 records
        // and 3 existing rows create 2 rows; 2 records and 5 rows create none.
        int Num = recorderList.Count - recorderCtrlList.Count;
        if (Num > 0)
        {
            MultiHeroBattleRecorderCtrl recorderCtrl = null;
            GameObject cacheGO = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_HeroInfo_Win_MultiPVEData", false, true);

            GameObject recorderGO = null;
            for (int i = 0; i < Num; i++)
            {
                recorderGO = Instantiate(cacheGO) as GameObject;
                recorderCtrl = recorderGO.GetComponent<MultiHeroBattleRecorderCtrl>();
                recorderCtrlList.Add(recorderCtrl);
                recorderCtrl.transform.SetParentEx(goRecorderContainer.transform, Vector3.zero, Quaternion.identity, Vector3.one);
            }

        }
        // Rows beyond the record count are hidden, not destroyed, so a later draw can reuse them.
        // Each shown row receives its record together with biz.TotalHurt.
        for (int i = 0; i < recorderCtrlList.Count; i++)
        {
            if (i < recorderList.Count)
            {
                recorderCtrlList[i].gameObject.SetActive(true);
                recorderCtrlList[i].Init(recorderList[i], biz.TotalHurt);
            }
            else
            {
                recorderCtrlList[i].gameObject.SetActive(false);
            }
        }
    }
}
