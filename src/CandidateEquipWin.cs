/*
 * Shows the equipment that can replace the current piece and lets the player swap it in. Each time
 * subscriptions are added, the list is rebuilt with the recommended item first, if there is one,
 * followed by the manager's candidates. The first entry becomes the selected candidate, and the
 * info group redraws through its subscription to that selection. The replace button hands the swap
 * to the item manager and closes the window. Closing calls UnInit on each entry in
 * candidateTempList and resets the scroll content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CandidateEquipWin : UIBaseWindow, IEscapeClickHandler
{

    #region 控件

    private GameObject candidateEquipPrefab;   
    private GameObject gridEquipList;
    //scrollrect
    private RectTransform rectEquipList;
    private Button btnReplace;
    #endregion

    List<CandidateEquipControl> candidateTempList = new List<CandidateEquipControl>();
    //信息模块 
    EquipInfoGroup equipInfo = new EquipInfoGroup();
    //可更换装备列表
    private List<HeroEquip> equipList = new List<HeroEquip>();
    //推荐装备标识
    private bool isHaveRecommendEquip = false;   

    private CandidateEquipScrollRect candidateEquipScrollRect;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();   
        gridEquipList = transform.Find("Go_EquipList/Panel_AllEquip/AllEquip_Container").gameObject;
        rectEquipList = gridEquipList.transform as RectTransform;

        equipInfo.OnInitGUI(UGUITool.GetChildControl<Transform>(gameObject, "Go_Info").gameObject);

        btnReplace = UGUITool.GetChildControl<Button>(gameObject, "Go_Info/Go_PropertyAndButton/Go_FunctionalButton/Btn_Replace");
        btnReplace.onClick.AddListener(BtnReplace_OnClick);

        candidateEquipScrollRect = UGUITool.GetChildControl<CandidateEquipScrollRect>(gameObject, "Go_EquipList/Panel_AllEquip");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Cleared first so that a repeated call rebuilds the list instead of appending to the old
        // entries.
        equipList.Clear();
        // The recommendation goes at index 0, so OnShowCandidateEquip selects it by default:
        // recommendation R with candidates [A, B] gives [R, A, B] with R selected.
        if (Singleton<ItemManager>.Instance.RecommendEquip.Value != null)
        {
            equipList.Add(Singleton<ItemManager>.Instance.RecommendEquip.Value);
        }
        equipList.AddRange(Singleton<ItemManager>.Instance.CandidateEquipList.Value);

        OnShowCandidateEquip(equipList);

        // Subscribed after OnShowCandidateEquip has set the selection, so equipInfo follows each
        // later change of SelectedCandidateEquip.
        subscribe.Add(Singleton<ItemManager>.Instance.SelectedCandidateEquip.Subscribe(equipInfo.OnShowEquipment));        
    }
    
    public bool OnEscapeClick()
    { 
        // Returns false when the window is not in the Opened state, leaving the key press
        // unhandled here.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);

            return true;
        }
        return false;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        for (int i = 0; i < candidateTempList.Count; i++)
        {
            candidateTempList[i].UnInit();
        }
        candidateEquipScrollRect.ResetContentState();
    }

    private void BtnReplace_OnClick()
    {
        // The manager carries out the replacement from its own selection state; the window only
        // triggers it and then closes.
        Singleton<ItemManager>.Instance.DoReplaceEquip();
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
    }

    private void OnShowRecommendEquip(HeroEquip _equip)
    {
        Singleton<ItemManager>.Instance.SelectedCandidateEquip.Value = _equip;
    }

    /// <summary>
    /// 设置显示装备列表
    /// </summary>
    /// <param name="_equipList"></param>
    private void OnShowCandidateEquip(List<HeroEquip> _equipList)
    {
        // A null list leaves both the selection and the scroll content untouched. An empty list
        // still refreshes the content but keeps the previous selection.
        if (_equipList == null) return; 
        if (_equipList.Count > 0)
        {
            Singleton<ItemManager>.Instance.SelectedCandidateEquip.Value = _equipList[0];
        }
        candidateEquipScrollRect.RefreshContent(_equipList);
    }   
}
