/*
 * The rows are built once from the children of the list object, and data is bound to them from the
 * biz's playerFragmentList. Binding happens when the window subscribes, and again whenever Update
 * finds that the biz holds a different list object. Rows beyond the list are hidden. Each row's
 * buttons know their row index and read the opponent from the list that is currently shown. The
 * change button only asks the biz for new opponents; the new list arrives through Update. Escape
 * closes the window like the close button does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The opponents who hold the shard chosen to rob: each one's head, name, level, power and chance
/// of taking the shard, with a rob button and a button that robs until the shard is taken. The
/// change button asks the server for other opponents; the list follows the biz's list.
/// </summary>
public class RobPlayerListWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Caches the controls of one row so that rebinding does not search the hierarchy again.
    /// </summary>
    private class PlayerRow
    {
        public GameObject go;
        public Image imgIcon;
        public Text txtName;
        public Text txtLevel;
        public Text txtPower;
        public Text txtProbability;
        public Button btnRob;
        public Button btnRobRepeat;
    }

    private RobBiz winBiz;
    private List<PlayerRow> rowList = new List<PlayerRow>();
    private Button btnChange;
    private Button btnClose;
    // The list shown; the biz makes a new one for each list the server sends.
    private List<RobPlayerListModel> shownList;

    bool IEscapeClickHandler.OnEscapeClick()
    {
        OnBtnCloseClick();
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnChange = UGUITool.GetChildControl<Button>(gameObject, "Go_RobPlayerList/Btn_Change");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_RobPlayerList/Btn_Close");
        // One row per child of Go_PlayerList, in sibling order.
        Transform list = transform.Find("Go_RobPlayerList/Go_PlayerList");
        for (int i = 0; i < list.childCount; i++)
        {
            GameObject go = list.GetChild(i).gameObject;
            PlayerRow row = new PlayerRow();
            row.go = go;
            row.imgIcon = UGUITool.GetChildControl<Image>(go, "Img_Icon");
            row.txtName = UGUITool.GetChildControl<Text>(go, "Txt_Name");
            row.txtLevel = UGUITool.GetChildControl<Text>(go, "Txt_Level");
            row.txtPower = UGUITool.GetChildControl<Text>(go, "Go_Power/Txt_Num");
            row.txtProbability = UGUITool.GetChildControl<Text>(go, "Go_Probability/Txt_Num");
            row.btnRob = UGUITool.GetChildControl<Button>(go, "Btn_Rob");
            row.btnRobRepeat = UGUITool.GetChildControl<Button>(go, "Btn_RobRepeat");
            rowList.Add(row);
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        winBiz = windowBiz as RobBiz;
        ShowPlayerList();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnChange.onClick.AddListener(OnBtnChangeClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
        for (int i = 0; i < rowList.Count; i++)
        {
            // Each lambda captures its own copy of the index. Capturing i itself would give every
            // button the final value, rowList.Count.
            int index = i;
            rowList[i].btnRob.onClick.AddListener(() => OnBtnRobClick(index));
            rowList[i].btnRobRepeat.onClick.AddListener(() => OnBtnRobRepeatClick(index));
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnChange.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        for (int i = 0; i < rowList.Count; i++)
        {
            rowList[i].btnRob.onClick.RemoveAllListeners();
            rowList[i].btnRobRepeat.onClick.RemoveAllListeners();
        }
    }

    protected override void Update()
    {
        base.Update();
        // The check compares list references, so edits made inside the same list object do not
        // trigger a redraw.
        if (winBiz != null && shownList != winBiz.playerFragmentList)
        {
            ShowPlayerList();
        }
    }

    private void ShowPlayerList()
    {
        shownList = winBiz.playerFragmentList;
        for (int i = 0; i < rowList.Count; i++)
        {
            PlayerRow row = rowList[i];
            // A null list hides every row. Opponents beyond the number of rows are never shown.
            if (shownList == null || i >= shownList.Count)
            {
                row.go.SetActive(false);
                continue;
            }
            RobPlayerListModel player = shownList[i];
            row.go.SetActive(true);
            RefIcon.SetSprite(row.imgIcon, player.GetIcon);
            row.txtName.text = player.GetName;
            row.txtLevel.text = player.GetLevel.ToString();
            row.txtPower.text = player.GetBattleValue.ToString();
            // For example, a chance of 35 is shown as "35%".
            row.txtProbability.text = string.Format("{0}%", player.GetProbability);
        }
    }

    // The shard's pyx, the shard's place in it and the shard, as the opponents were asked for.
    private void OnBtnRobClick(int _index)
    {
        RobComposeItemModel model = winBiz.GetRobFragmentModelWithItemId(winBiz.selCurrentID);
        // Reads from shownList, the same list the rows display, so the index matches the clicked
        // row.
        RobPlayerListModel player = shownList[_index];
        winBiz.QuickRobReq(player.GetHeroID, model.GetComposeID, model.GetIndexWithFragmentId(winBiz.selCurrentFragmentID), winBiz.selCurrentFragmentID, player.GetIndex);
    }

    private void OnBtnRobRepeatClick(int _index)
    {
        RobComposeItemModel model = winBiz.GetRobFragmentModelWithItemId(winBiz.selCurrentID);
        RobPlayerListModel player = shownList[_index];
        // Unlike a single rob, this request does not send the opponent's slot index.
        winBiz.RepeatRobReq(player.GetHeroID, model.GetComposeID, model.GetIndexWithFragmentId(winBiz.selCurrentFragmentID), winBiz.selCurrentFragmentID);
    }

    private void OnBtnChangeClick()
    {
        // The list is not redrawn here; Update redraws it once the biz replaces
        // playerFragmentList.
        winBiz.ChangePlayerOrOpenPlayerWin(true);
    }

    private void OnBtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RobPlayerListWin", true);
    }
}
