/*
 * Shows the activation cost of the current spirit weapon: each value pushed by
 * SpiritWeaponsMgr.CurrentSpiritWeapons is rendered by OnShowInfo, and the activate listener is
 * added after opening and removed before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpiritWeaponActionWin : UIBaseWindow
{
    private Text txtChipNum;

    private Text txtJewelNum;

    private Button btnActivate;

    private Image imgChip;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnActivate = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Activate");
        imgChip = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Chip/Img_Chip");
        txtChipNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Chip/Txt_ChipNum");
        txtJewelNum = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Jewel/Txt_JewelNum");

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnActivate.onClick.AddListener(On_BtnActivate);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Every new spirit weapon value redraws both cost texts.
        subscribe.Add(Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Subscribe(x =>
        {
            OnShowInfo(x);
        }));
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnActivate.onClick.RemoveAllListeners();
    }


    /// <summary>
    /// 显示面板信息.
    /// </summary>
    private void OnShowInfo(ClientSpiritWeapons _Info)
    {
        if (_Info == null) { return; }

        // The chip count always shows 0 over the first activation cost value.
        txtChipNum.text = string.Format("0/{0}", _Info.RefCraftEssence.ActivateCostValue[0]);

        // Diamonds owned over the second activation cost value; with 120 owned and 50 needed this
        // reads 120/50.
        txtJewelNum.text = string.Format("{0}/{1}", Singleton<CurrencyMgr>.Instance.DiamondCount, _Info.RefCraftEssence.ActivateCostValue[1]);
    }

    /// <summary>
    /// 灵物点击完成激活.
    /// </summary>
    private void On_BtnActivate()
    {

    }        
}
