/*
 * A popup showing one trap's card: icon, localized name, level, round cost, description, score and
 * up to six attribute rows. AddSubscribe takes the UGCTrapInfoBiz and draws its itemTrap once;
 * nothing refreshes the card after that. The attribute rows are fixed slots by index: physical
 * attack, magic attack, damage over time, duration, interval and set count. Each slot shows only
 * when its source value is above zero; attack values come from the trap's RefActor and the rest
 * from its RefUGCTrap row.
 */
using UnityEngine;
using UnityEngine.UI;
using Engine;
using Engine.Singleton;

/// <summary>
/// 窗口详细参数
/// #AutoGen 是否启用自动生成 true
/// #Layer 窗口所属层级 PopUp
/// #DestroyImmediate 窗口是否立即从内存移除 false
/// #PackagePath 窗口所属打包模块 UnityEngine.UI.Text
/// #Delay 关闭延迟 0
/// #ID 窗口ID UGCTrapInfoWin
/// </summary>
public class UGCTrapInfoWin : UIBaseWindow
{
    #region Window Autogen

    //----------此区域内的代码由工具自动生成，请勿修改----------
    //----------手动属性开始----------
    //----------手动属性结束----------

    //---------- AutoGen Define Begin ----------
    private GameObject mGoCardInfo;
    private Image imgIcon;
    private Image imgCardFrame;
    private Text txtCostNum;
    private Text txtLevel;
    private Text txtName;
    private Text txtType;
    private Text txtGrade;
    private Text txtDescription;
    private GameObject mGoCardAttrib;
    private AttributeInfoPanel[] attributePanelSet;
    //---------- AutoGen Define End ----------
    //----------手动方法开始----------
    private UGCTrapInfoBiz biz;

    /// <summary>
    /// Wraps one Go_AttributeN slot: the icon is set by key through RefIcon, and the name and value
    /// are set as given.
    /// </summary>
    public class AttributeInfoPanel
    {
        private GameObject parent;
        private Image imgIcon;
        private Text txtValue;
        private Text txtName;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            imgIcon = UGUITool.GetChildControl<Image>(parent, "Img_Icon");
            txtName = UGUITool.GetChildControl<Text>(parent, "Txt_Name");
            txtValue = UGUITool.GetChildControl<Text>(parent, "Txt_Value");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DrawAttributeInfo(string _iconKey, string _name, string _value)
        {
            RefIcon.SetSprite(imgIcon, _iconKey);
            txtValue.text = _value;
            txtName.text = _name;
        }
    }
    //----------手动方法结束----------

    /// <summary>
    /// 在界面开始初始化时触发
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        //---------- AutoGenCode Begin ----------
        mGoCardInfo = transform.Find("Go_Info/Go_LayoutList/Go_ItemInfo").gameObject;
        imgIcon = UGUITool.GetChildControl<Image>(mGoCardInfo, "Img_Icon");
        txtCostNum = UGUITool.GetChildControl<Text>(mGoCardInfo, "Img_RoundNumbase/Txt_RoundNum");
        txtName = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_Name");
        txtLevel = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_Level");
        txtDescription = UGUITool.GetChildControl<Text>(mGoCardInfo, "Txt_Interduce");
        txtType = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_TypeName");
        txtGrade = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Grade/Txt_GradeNum");
        imgCardFrame = UGUITool.GetChildControl<Image>(mGoCardInfo, "Go_Icon/Img_Frame");
        mGoCardAttrib = transform.Find("Go_Info/Go_LayoutList/Go_AttributeList").gameObject;
        // Six slots, Go_Attribute0 to Go_Attribute5. DrawTrapInfo writes to indexes 0 to 5
        // directly, so this count and that order must stay in step.
        attributePanelSet = new AttributeInfoPanel[6];
        for (int i = 0; i < attributePanelSet.Length; i++)
        {
            attributePanelSet[i] = new AttributeInfoPanel();
            attributePanelSet[i].BindController(mGoCardAttrib.transform.Find("Go_Attribute" + i).gameObject);
        }
        //---------- AutoGenCode End ----------
        //----------手动代码开始----------
        //----------手动代码结束----------
    }

    /// <summary>
    /// 在Open过程发生之前触发
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        //---------- AutoGenCode Begin ----------
        //---------- AutoGenCode End ----------
        //----------手动代码开始----------
        //----------手动代码结束----------
    }

    /// <summary>
    /// 当Window被打开时触发
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        //----------手动代码开始----------
        biz = (UGCTrapInfoBiz)windowBiz;
        InitWinInfo();
        //----------手动代码结束----------
    }

    /// <summary>
    /// 在Open过程完成后触发
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        //---------- AutoGenCode Begin ----------
        //---------- AutoGenCode End ----------
    }

    /// <summary>
    /// 在Close过程发生之前触发
    /// </summary>
    protected override void OnPreClose()
    {
        //---------- AutoGenCode Begin ----------
        base.OnPreClose();
        //---------- AutoGenCode End ----------
    }

    /// <summary>
    /// 在Close过程完成后触发
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    #endregion

    #region 实现
    private void InitWinInfo()
    {
        // Draws only the biz's itemTrap; the card is not updated after open.
        DrawTrapInfo(biz.itemTrap);
    }

    private void DrawTrapInfo(UGCItemTrap _trap)
    {
        // The static row holds icon, name, level, rounds, description and the timing fields; only
        // mItemScore is read from the trap instance itself.
        RefUGCTrap refUGCTrap = _trap.GetRefData();

        RefIcon.SetSprite(imgIcon, refUGCTrap.trapIcon);

        txtName.text = GameMessage.GetLang(refUGCTrap.trapName);
        // The localized LvKey text is joined directly to the number with no separator.
        txtLevel.text = GameMessage.GetLang("LvKey") + refUGCTrap.trapLvl;

        txtCostNum.text = refUGCTrap.trapRound.ToString();
        txtDescription.text = GameMessage.GetLang(refUGCTrap.trapDesc);

        //暂不支持陷阱类型
        txtType.text = GameMessage.GetLang("Card_Atk");
        txtGrade.text = _trap.mItemScore.ToString();

        //属性信息加载
        RefActor refActor = RefActor.GetRefData(refUGCTrap.actorID);

        // Each slot's visibility is set before it is drawn. A hidden slot keeps its old contents,
        // but they are not visible.
        attributePanelSet[0].SetActive(refActor.PhysAtk > 0);
        if (refActor.PhysAtk > 0)
        {
            string iconKey = "UGC_PhyAttackIcon";
            string name = RefProperties.GetRefData((int)PropertyType.PhysAtk).Name;
            string value = refActor.PhysAtk.ToString();
            attributePanelSet[0].DrawAttributeInfo(iconKey, name, value);
        }

        attributePanelSet[1].SetActive(refActor.MagicAtk > 0);
        if (refActor.MagicAtk > 0)
        {
            string iconKey = "UGC_MagAttackIcon";
            string name = RefProperties.GetRefData((int)PropertyType.MagAtk).Name;
            string value = refActor.MagicAtk.ToString();
            attributePanelSet[1].DrawAttributeInfo(iconKey, name, value);
        }

        attributePanelSet[2].SetActive(refUGCTrap.dotEffectType > 0);
        if (refUGCTrap.dotEffectType > 0)
        {
            // The icon key is built from the dot type, so type 2 gives "Icon_Dot2".
            string iconKey = string.Format("Icon_Dot{0}", refUGCTrap.dotEffectType);
            string name = GameMessage.GetLang("DotDamage");
            // dotDmgPer is scaled by 0.001 and printed with a space before the percent sign, so
            // 5000 reads "5 %".
            string value = string.Format("{0} %", refUGCTrap.dotDmgPer * 0.001);
            attributePanelSet[2].DrawAttributeInfo(iconKey, name, value);
        }

        attributePanelSet[3].SetActive(refUGCTrap.effectTime > 0);
        if (refUGCTrap.effectTime > 0)
        {
            string iconKey = "UGC_DurationIcon";
            string name = GameMessage.GetLang("Duration");
            // Scaled by 0.001 and shown with no unit, so 1500 reads "1.5"; the interval row uses
            // the same scaling.
            string value = (refUGCTrap.effectTime * 0.001f).ToString();
            attributePanelSet[3].DrawAttributeInfo(iconKey, name, value);
        }

        attributePanelSet[4].SetActive(refUGCTrap.intervalTime > 0);
        if (refUGCTrap.intervalTime > 0)
        {
            string iconKey = "UGC_IntervalIcon";
            string name = GameMessage.GetLang("Interval");
            string value = (refUGCTrap.intervalTime * 0.001f).ToString();
            attributePanelSet[4].DrawAttributeInfo(iconKey, name, value);
        }

        // The set count is shown as a plain integer, and the slot is hidden when it is zero or
        // negative.
        attributePanelSet[5].SetActive(refUGCTrap.setNum > 0);
        if (refUGCTrap.setNum > 0)
        {
            string iconKey = "UGC_SetNumIcon";
            string name = GameMessage.GetLang("SetTimes");
            string value = refUGCTrap.setNum.ToString();
            attributePanelSet[5].DrawAttributeInfo(iconKey, name, value);
        }
    }
    #endregion
    //----------手动方法结束----------
}
