/*
 * Fills a fixed set of rows with the rob records held by the RobBiz given to the window. OnInitGUI
 * caches each row's controls once. AddSubscribe then binds the rows in list order, hides any row
 * beyond the record count, and shows the empty hint when there are no records. The close button is
 * wired on open and cleared before close, and the escape key takes the same close path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Who came to rob the player's shards: each record's robber with head, name and level, the shard
/// and whether it was taken, and the day. Its close button goes back to the rob window.
/// </summary>
public class RobRecordWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Controls of one row, found once by child name so that rebinding does not search the
    /// hierarchy again.
    /// </summary>
    private class RecordRow
    {
        public GameObject go;
        public Image imgIcon;
        public Text txtName;
        public Text txtLevel;
        public Text txtShard;
        public GameObject goRobbed;
        public GameObject goKept;
        public Text txtTime;
    }

    private RobBiz winBiz;
    /// <summary>
    /// Holds one entry per child row. Its count caps how many records are shown, and records past
    /// it are not displayed.
    /// </summary>
    private List<RecordRow> rowList = new List<RecordRow>();
    private GameObject goEmpty;
    private Button btnClose;

    /// <summary>
    /// Escape closes the window the same way as the button and returns true, reporting the escape
    /// as handled.
    /// </summary>
    bool IEscapeClickHandler.OnEscapeClick()
    {
        OnBtnCloseClick();
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_RobRecord/Btn_Close");
        goEmpty = transform.Find("Go_RobRecord/Txt_Empty").gameObject;
        // One row per child of Go_RecordList, in sibling order: the newest records that fit.
        Transform list = transform.Find("Go_RobRecord/Go_RecordList");
        for (int i = 0; i < list.childCount; i++)
        {
            GameObject go = list.GetChild(i).gameObject;
            RecordRow row = new RecordRow();
            row.go = go;
            row.imgIcon = UGUITool.GetChildControl<Image>(go, "Img_Icon");
            row.txtName = UGUITool.GetChildControl<Text>(go, "Txt_Name");
            row.txtLevel = UGUITool.GetChildControl<Text>(go, "Txt_Level");
            row.txtShard = UGUITool.GetChildControl<Text>(go, "Txt_Shard");
            row.goRobbed = go.transform.Find("Img_Robbed").gameObject;
            row.goKept = go.transform.Find("Img_Kept").gameObject;
            row.txtTime = UGUITool.GetChildControl<Text>(go, "Txt_Time");
            rowList.Add(row);
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Assumes the window was opened with a RobBiz. Any other biz leaves winBiz null, and
        // reading recordList on the next line then throws.
        winBiz = windowBiz as RobBiz;
        List<RobRecordModel> records = winBiz.recordList;
        goEmpty.SetActive(records.Count == 0);
        for (int i = 0; i < rowList.Count; i++)
        {
            RecordRow row = rowList[i];
            // Example: with five rows and three records, rows 0 to 2 show records 0 to 2, and rows
            // 3 and 4 are hidden.
            if (i >= records.Count)
            {
                row.go.SetActive(false);
                continue;
            }
            RobRecordModel record = records[i];
            row.go.SetActive(true);
            RefIcon.SetSprite(row.imgIcon, record.GetIcon);
            row.txtName.text = record.GetName;
            row.txtLevel.text = record.GetLevel.ToString();
            row.txtShard.text = GameMessage.GetLang(RefUniformItem.GetRefdata(record.GetFragmentId).Name);
            // Exactly one of the robbed and kept marks is active for each shown row.
            row.goRobbed.SetActive(record.GetRobSuccess);
            row.goKept.SetActive(!record.GetRobSuccess);
            row.txtTime.text = TimeUtil.GetNormTimeFormat(TimeUtil.GetDataTime(record.GetTime));
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // The listener is added on open and removed in OnPreClose, so reopening the window does
        // not stack duplicate handlers.
        btnClose.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
    }

    private void OnBtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RobRecordWin", true);
    }
}
