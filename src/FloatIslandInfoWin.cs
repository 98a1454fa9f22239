/*
 * Shows a floating-island building's card and trap limits and its description from the window's
 * FloatIslandInfoBiz, refreshing every text whenever the building's level changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class FloatIslandInfoWin : UIBaseWindow
{
    private Text txtDescription;
    private Text txtCardCostLimit;
    private Text txtTrapCostLimit;
    private Text txtCardCountLimit;
    private Text txtTrapCountLimit;
    private FloatIslandInfoBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject go = transform.Find("Go_info/Go_InfoList").gameObject;
        txtCardCostLimit = UGUITool.GetChildControl<Text>(go, "Go_Info0/Txt_Num");
        txtTrapCostLimit = UGUITool.GetChildControl<Text>(go, "Go_Info1/Txt_Num");
        txtCardCountLimit = UGUITool.GetChildControl<Text>(go, "Go_Info2/Txt_Num");
        txtTrapCountLimit = UGUITool.GetChildControl<Text>(go, "Go_Info3/Txt_Num");
        txtDescription = UGUITool.GetChildControl<Text>(gameObject, "Go_info/Go_Interduce/Text_Info");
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

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The window's biz must be a FloatIslandInfoBiz, or the cast throws.
        biz = (FloatIslandInfoBiz)windowBiz;
        subscribe.Add(biz.buildingData.level.Subscribe(x =>
        {
            OnBuildingLevelChange(x);
        }));
    }
    /// <summary>
    /// Reads every value from biz rather than from the level argument, so biz's unlock counts, rank
    /// info and tips must already match the new level when it emits.
    /// </summary>
    private void OnBuildingLevelChange(int _level)
    {
        txtCardCountLimit.text = biz.cardUnLockCount.ToString();
        txtTrapCountLimit.text = biz.trapUnLockCount.ToString();
        txtCardCostLimit.text = biz.floatIslandRankInfo.cardCostLimit.ToString();
        txtTrapCostLimit.text = biz.floatIslandRankInfo.trapCostLimit.ToString();
        // Tips is a language key, looked up through GameMessage.GetLang.
        txtDescription.text = GameMessage.GetLang(biz.buildingRankInfo.Tips);
    }
}
