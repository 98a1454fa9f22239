/*
 * Shows the rob-protection choices and the time left on the active protection. OnInitGUI attaches
 * a RobAvoidWarItem to every child of Go_WarFreeType, AddSubscribe hands each item its model from
 * the RobBiz list, and Update shows or hides the countdown each frame from the static
 * RobBiz.avoidWarTime.
 */
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 抢夺规避战争
/// </summary>
public class RobAvoidWarWin : UIBaseWindow, IEscapeClickHandler
{
    private RobBiz winBiz;
    //时间
    private GameObject timeGo;
    private Text remainingTimeText;

    private Button closeBtn;
    private List<RobAvoidWarItem> itemList=new List<RobAvoidWarItem>();
  
    /// <summary>
    /// 实现ESC接口
    /// </summary>
    /// <returns></returns>
    bool IEscapeClickHandler.OnEscapeClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RobAvoidWarWin", true);
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject view = transform.Find("Go_RobWarFree/Go_WarFreeType").gameObject;
        remainingTimeText = UGUITool.GetChildControl<Text>(gameObject, "Go_RobWarFree/Go_TimeLeft/Txt_Num");
        closeBtn = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
        timeGo= transform.Find("Go_RobWarFree/Go_TimeLeft").gameObject;

        // The number of items is fixed by the prefab's children, not by the data list.
        for (int i = 0; i < view.transform.childCount; i++)
        {
            GameObject go= view.transform.GetChild(i).gameObject;
            RobAvoidWarItem item = UGUITool.AddMissingComponent<RobAvoidWarItem>(go.transform);
            itemList.Add(item);
        }                                                                  
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        winBiz = windowBiz as RobBiz;
        InitItem(winBiz.aviodWarList);
        closeBtn.onClick.AddListener(OnBtnCloseClick);
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        closeBtn.onClick.RemoveAllListeners();
    }
    private void InitItem(List<RobAvoidWarModel> _list)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            RobAvoidWarItem _item = itemList[i];
            // The list is indexed by item position, so it needs at least as many entries as there
            // are items; extra entries are ignored.
            _item.Init(_list[i],winBiz);
        }
    }
    /// <summary>
    /// true hides the timer row and false shows it, calling SetActive only when the state changes;
    /// the argument is returned so Update can stop early.
    /// </summary>
    private bool SetVisiable(bool isVisiable)
    {
        if (isVisiable)
        {
            if (timeGo.activeSelf )
                timeGo.SetActive(false);
        }
        else
        {
            if (timeGo.activeSelf == false)
               timeGo.SetActive(true);
        }
        return isVisiable;
    }

    protected override void Update()
    {
        // When no protection time is left the timer is hidden and the text is left as it was;
        // otherwise a value of 3725.6 is cut to 3725 seconds before formatting.
        if (winBiz ==null|| SetVisiable(RobBiz.avoidWarTime <= 0) ) return;
        remainingTimeText.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)RobBiz.avoidWarTime);
    }
    private void OnBtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("RobAvoidWarWin", true);
    }
}
