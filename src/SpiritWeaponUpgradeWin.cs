/*
 * Looks up the controls of a spirit weapon upgrade window; its lifecycle overrides only call the
 * base class, so nothing is drawn or subscribed here.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpiritWeaponUpgradeWin : UIBaseWindow
{
    private Text txtSWName;

    private Text txtChipNum;

    private Text txtGlodNum;

    private Slider sliderExperience;

    private Image imgChip;

    private GameObject goSWExpendInfo;

    private GameObject goSWAttributeInfo;

    private Button btnUpgrade;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goSWExpendInfo = transform.Find("Go_SWExpendInfo").gameObject;
        goSWAttributeInfo = transform.Find("Go_SWAttributeInfo").gameObject;
        // Name, chip and gold texts are searched under Go_SWExpendInfo, so that child must be
        // found first.
        txtSWName = UGUITool.GetChildControl<Text>(this.goSWExpendInfo, "Txt_SWName");
        txtChipNum = UGUITool.GetChildControl<Text>(this.goSWExpendInfo, "Img_Chip/Txt_ChipNum");
        txtGlodNum = UGUITool.GetChildControl<Text>(this.goSWExpendInfo, "Img_Glod/Txt_GlodNum");

        // The slider and chip image are searched from the window root instead.
        sliderExperience = UGUITool.GetChildControl<Slider>(this.gameObject, "Slider_Experience");
        imgChip = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Chip");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
}
