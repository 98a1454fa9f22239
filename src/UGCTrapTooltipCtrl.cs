/*
 * Fills a tooltip for one trap from its reference row: icon, level, localized name and
 * description, and size, plus how many more of the trap can be placed. InitCtrl binds the trap
 * item and UGCBiz and draws the static fields once. It then subscribes to the trap's placeable
 * count, so the shown number updates and the shared selection is cleared when the count reaches
 * zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

public class UGCTrapTooltipCtrl : MonoBehaviour
{
    // 收集信息
    private Image mImgIcon;
    private Text mTxtLevel;
    private Text mTxtName;
    private Text mTxtSize;
    private Text mTxtDesc;
    private Text mTxtSettingNum;
    // 绑定的消耗品
    private UGCItemTrap mBindTrapItem;
    private UGCBiz mBindUGCBiz;

    /// <summary>
    /// Cleared at each InitCtrl and on destroy, so rebinding leaves a single count subscription.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();

    #region GUI生命周期

    private void Awake()
    {
        var goTrapInfo = transform.Find("Go_TrapInfo").gameObject;
        // icon 信息
        var goIcon = goTrapInfo.transform.Find("Go_Icon").gameObject;
        mImgIcon = UGUITool.GetChildControl<Image>(goIcon, "Img_Icon");

        // 文本信息
        var goTxt = goTrapInfo.transform.Find("Go_Txt").gameObject;
        mTxtName = UGUITool.GetChildControl<Text>(goTxt, "Txt_Name");
        mTxtSize = UGUITool.GetChildControl<Text>(goTxt, "Txt_Size");
        mTxtSettingNum = UGUITool.GetChildControl<Text>(goTxt, "Txt_SettingTimes");
        mTxtLevel = UGUITool.GetChildControl<Text>(goTxt, "Txt_Level");

        // 描述信息
        mTxtDesc = UGUITool.GetChildControl<Text>(goTrapInfo, "Go_Interduce/Txt_Interduce");
    }
    #endregion

    #region 
    public void InitCtrl(UGCItemTrap trapItem, UGCBiz biz)
    {
        mBindTrapItem = trapItem;
        mBindUGCBiz = biz;

        ShowTrapInfo();

        UGUITool.DisposeSubscribeList(subscribe);
        subscribe.Add(ObservableExtensions.Subscribe<int>(trapItem.mCanSetNum, OnTrapNumChange));
    }
    #endregion

    private void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    #region 收集基本信息
    private void ShowTrapInfo()
    {
        RefUGCTrap refData = mBindTrapItem.GetRefData();

        // icon信息收集
        RefIcon.SetSprite(mImgIcon, refData.trapIcon);

        // Unlike the trap card, the level here has no localized prefix.
        mTxtLevel.text = refData.trapLvl.ToString();
        mTxtName.text = GameMessage.GetLang(refData.trapName);
        mTxtDesc.text = GameMessage.GetLang(refData.trapDesc);
        mTxtSettingNum.text = mBindTrapItem.mCanSetNum.ToString();
        // spaceType is shown as stored, with no language lookup.
        mTxtSize.text = refData.spaceType;
    }
    #endregion

    private void OnTrapNumChange(int trapNum)
    {
        mTxtSettingNum.text = trapNum.ToString();
        // With zero placements left, the selected trap is set to -1; trap cards subscribed to the
        // same UGCBiz treat this as no match and lower themselves.
        if (trapNum == 0)
        {
            mBindUGCBiz.SetCurSelectedTrap(-1);
        }
    }
}
