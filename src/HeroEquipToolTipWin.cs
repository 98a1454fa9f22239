/*
 * Shows details of the selected equipment, with replace and unequip buttons and a red marker when
 * the item manager returns a recommended item for the same slot. The static Environment, read on
 * open and on close, picks the animator clips and, for Smithy, hides both buttons. Content follows
 * CurShowEquip through a subscription. Button clicks only forward to the item manager, which opens
 * the replace list or unequips the item.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 装备信息界面:此窗口为装备信息界面,点击装备跳出显示
/// </summary>
public class HeroEquipToolTipWin : UIBaseWindow, IEscapeClickHandler
{  
    /// <summary>
    /// Because Environment is static, one value applies to every instance and holds until it is
    /// changed.
    /// </summary>
    public enum ApplicationEnvironment
    {
        HeroEquip,
        Smithy
    }

    public static ApplicationEnvironment Environment;

    #region 控件
    
    private Button btnReplace;
    private Button btnDemount;
    private GameObject redTag;

    private Animator anim;
    #endregion

    //信息模块 
    EquipInfoGroup equipInfo = new EquipInfoGroup();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        equipInfo.OnInitGUI(transform.Find("Go_Main").gameObject);

        btnReplace = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Replace");
        redTag = UGUITool.GetChildControl<Transform>(gameObject, "Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Replace/Img_RedPoint").gameObject;
        btnDemount = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Go_PropertyAndButton/Go_FunctionalButton/Btn_Demount");

        btnReplace.onClick.AddListener(BtnReplace_OnClick);
        btnDemount.onClick.AddListener(BtnDemount_OnClick);

        anim = GetComponent<Animator>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin"))
        {
            this.gameObject.transform.SetSiblingIndex(HeroEquipWin.Transform.GetSiblingIndex());
        }

        // CurShowEquip must already hold an equipment when the window opens, because its slot is
        // read right away.
        HeroEquip _equip = Singleton<ItemManager>.Instance.CurShowEquip.Value;
        HeroEquip recommendEquip = Singleton<ItemManager>.Instance.GetRecommendEquip((EquipmentType)_equip.refEquipData.Slot, _equip);
        // The red marker shows when a recommendation exists for this slot; OnCurShowEquipChange
        // repeats the check on each later change.
        redTag.SetActive(recommendEquip != null);

        if (Environment == ApplicationEnvironment.Smithy)
        {
            anim.Play("For_Win_SmithyOpen");
            btnReplace.gameObject.SetActive(false);
            btnDemount.gameObject.SetActive(false);
        }
        else
        {
            anim.Play("For_Win_HeroEquipOpen");
            btnReplace.gameObject.SetActive(true);
            btnDemount.gameObject.SetActive(true);
        }
    }

    protected override void OnPreClose()
    {
        // The close clip matches the open clip chosen by the same Environment value.
        // OnHeroEquipWinClose is sent before the base close runs.
        if (Environment == ApplicationEnvironment.Smithy)
        {
            anim.Play("For_Win_SmithyClose");
        }
        else
        {
            anim.Play("For_Win_HeroEquipClose");
        }
        WinMsg.SendMsg(WinMsgType.OnHeroEquipWinClose);

        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x =>
        {
            OnCurShowEquipChange(x);
        }));
    }

    public bool OnEscapeClick()
    {
        if (this.windowState == UIBaseWindow.WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);

            WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);

            return true;
        }

        return false;
    }

    /// <summary>
    /// 按“选定装备改变”事件 显示装备信息
    /// </summary>
    private void OnCurShowEquipChange(HeroEquip _equip)
    {
        equipInfo.OnShowEquipment(_equip);
        // Same recommendation lookup as on open: ShowRedPoint shows the marker for a non-null
        // result and hides it for null.
        ShowRedPoint(Singleton<ItemManager>.Instance.GetRecommendEquip((EquipmentType)_equip.refEquipData.Slot, _equip));
    }

    /// <summary>按钮替换响应方法</summary>
    private void BtnReplace_OnClick()
    {
        // The manager opens the replace list; this window does not close itself here.
        Singleton<ItemManager>.Instance.DoOpenReplaceEquipList();        
    }

    /// <summary>按钮卸下响应方法</summary>
    private void BtnDemount_OnClick()
    {         
        Singleton<ItemManager>.Instance.DoUnfixEquip();         
    }


    private void ShowRedPoint(HeroEquip _equip)
    {
        if (_equip != null)
        {
            redTag.SetActive(true);
        }
        else
        {
            redTag.SetActive(false);
        }
    }
}
