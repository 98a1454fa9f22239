/*
 * Shows the detail panel for one UGC item, either a monster card or a global skill, chosen by the
 * biz type. OnInitGUI caches the shared controls, four resistance texts and six attribute rows
 * wrapped in AttributeInfoPanel. AddSubscribe takes the biz and draws once. A monster card fills
 * the icon, name, level, round cost, type, score, resistances and six stats scaled by the card's
 * growth. A global skill hides the cost and resistances, shows only the damage, radius and
 * duration rows that are positive, and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCCardInfoWin : UIBaseWindow
{
    /// <summary>
    /// Sets the size of both the row wrappers and the per-draw data array; the prefab needs a
    /// matching row child for each index.
    /// </summary>
    private const int ATTRIB_NUM = 6;
    private GameObject mGoCardInfo;
    private Image imgIcon;
    private Image imgCardFrame;

    private GameObject goCost;
    private Text txtCostNum;
    private Text txtLevel;
    private Text txtName;
    private Text txtType;
    private Text txtGrade;
    private Text txtDescription;

    private GameObject goResistSet;
    /// <summary>
    /// Four entries, filled in the order poison, burn, bleed, plague by the monster draw.
    /// </summary>
    private Text[] txtResistSet;


    private GameObject mGoCardAttrib;//装备属性
    /// <summary>
    /// Each wrapper is bound once in OnInitGUI and then reused for every draw.
    /// </summary>
    private AttributeInfoPanel[] attributePanelSet;

    private UGCCardInfoBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mGoCardInfo = transform.Find("Go_Info/Go_LayoutList/Go_ItemInfo").gameObject;
        imgIcon = UGUITool.GetChildControl<Image>(mGoCardInfo, "Go_Icon/Img_Icon");
        goCost = mGoCardInfo.transform.Find("Go_Icon/Img_RoundNumbase").gameObject;
        txtCostNum = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Icon/Img_RoundNumbase/Txt_RoundNum");
        txtName = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_Name");
        txtLevel = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_Level");
        txtDescription = UGUITool.GetChildControl<Text>(mGoCardInfo, "Txt_Interduce");
        txtType = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Info/Txt_TypeName");
        txtGrade = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Grade/Txt_GradeNum");
        imgCardFrame = UGUITool.GetChildControl<Image>(mGoCardInfo, "Go_Icon/Img_Frame");

        goResistSet = transform.Find("Go_Info/Go_LayoutList/Go_DetailList/Go_Resistance").gameObject;
        txtResistSet = new Text[4];
        for (int i = 0; i < txtResistSet.Length; i++)
        {
            // Index i looks up Go_Icon{i}, so the text at index 0 sits under Go_Icon0.
            string strTextName = string.Format("Go_Info/Go_LayoutList/Go_DetailList/Go_Resistance/Go_IconList/Go_Icon{0}/Txt_Level", i);
            txtResistSet[i] = UGUITool.GetChildControl<Text>(gameObject, strTextName);
        }

        mGoCardAttrib = transform.Find("Go_Info/Go_LayoutList/Go_DetailList/Go_AttributeList").gameObject;
        attributePanelSet = new AttributeInfoPanel[ATTRIB_NUM];
        for (int i = 0; i < attributePanelSet.Length; i++)
        {
            attributePanelSet[i] = new AttributeInfoPanel();
            // The row child's name comes from StringUtil.StringBuild with the prefix and the
            // index.
            attributePanelSet[i].BindController(mGoCardAttrib.transform.Find(StringUtil.StringBuild("Go_UGCUpgradeAttributeItem", i)).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A direct cast, so a biz of another type throws here instead of giving null.
        biz = (UGCCardInfoBiz)windowBiz;
        InitWinInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 初始化界面数据
    /// </summary>
    private void InitWinInfo()
    {
        UGCCardInfoBiz.UGCCardType cardType = biz.type;
        // Any other type draws nothing, and the controls keep whatever they last showed.
        switch (cardType)
        {
            case UGCCardInfoBiz.UGCCardType.MonsterCard:
                DrawMonsterCardInfo(biz.itemCard);
                break;
            case UGCCardInfoBiz.UGCCardType.GlobalSkill:
                DrawGlobalSkillInfo(biz.itemSkill);
                break;
            default:
                break;
        }
    }

    //绘制怪物卡牌信息
    private void DrawMonsterCardInfo(UGCItemCard _monsterCard)
    {
        // All displayed card values come from the card's reference row, except the score, which
        // comes from the item itself.
        RefMosterCard refMonsterCard = _monsterCard.GetRefData();

        //Icon
        RefIcon.SetSprite(imgIcon, refMonsterCard.cardIcon);

        //base info 
        txtName.text = GameMessage.GetLang(refMonsterCard.cardName);
        // The localized level prefix is joined directly to the level number.
        txtLevel.text = GameMessage.GetLang("LvKey") + refMonsterCard.cardLv;

        // Both draw paths set the cost icon, because this one window serves both item types.
        goCost.SetActive(true);
        txtCostNum.text = refMonsterCard.cardRound.ToString();
        txtDescription.text = GameMessage.GetLang(refMonsterCard.cardDes);


        //怪物种类
        txtType.text = GameMessage.GetLang(refMonsterCard.monTypeKey);
        //积分
        txtGrade.text = _monsterCard.mItemScore.ToString();

        RefActor refActor = RefActor.GetRefData(refMonsterCard.actorId);
        // With no actor row, the method returns after the base info, leaving the resistance set
        // and the attribute rows unchanged.
        if (refActor == null)
        {
            return;
        }
        goResistSet.SetActive(true);

        // Stored values are scaled by 0.001 before the percent sign, so a stored 500 shows as
        // about "0.5 %".
        txtResistSet[0].text = string.Format("{0} %", refActor.poisonReduce * 0.001f);
        txtResistSet[1].text = string.Format("{0} %", refActor.burnReduce * 0.001f);
        txtResistSet[2].text = string.Format("{0} %", refActor.bleedReduce * 0.001f);
        txtResistSet[3].text = string.Format("{0} %", refActor.plagueReduce * 0.001f);

        UGCCardAttribData[] attribIconSet = new UGCCardAttribData[ATTRIB_NUM];

        // Each stat is multiplied by (1 + growFix), and the int cast drops any fraction.
        int heroMaxHp = (int)(refActor.MaxHP * (1 + refMonsterCard.growFix));
        int heroPATK = (int)(refActor.PhysAtk * (1 + refMonsterCard.growFix));
        int heroMATK = (int)(refActor.MagicAtk * (1 + refMonsterCard.growFix));
        int heroPDEF = (int)(refActor.PhysDef * (1 + refMonsterCard.growFix));
        int heroMDEF = (int)(refActor.MagicDef * (1 + refMonsterCard.growFix));
        // Only the first speed key is shown.
        string heroSpeed = GameMessage.GetLang(refMonsterCard.speedKey[0]);

        // The property rows of HP, physical attack, magic attack, physical defence and magic
        // defence give their localized names, in slot order.
        RefProperties refProp = RefProperties.GetRefData((int)EActorProperty.MaxHp);
        attribIconSet[0] = new UGCCardAttribData("UGC_MaxHp", heroMaxHp.ToString(), refProp.Name);
        refProp = RefProperties.GetRefData((int)EActorProperty.P_Attack);
        attribIconSet[1] = new UGCCardAttribData("UGC_PhyAttackIcon", heroPATK.ToString(), refProp.Name);
        refProp = RefProperties.GetRefData((int)EActorProperty.M_Attack);
        attribIconSet[2] = new UGCCardAttribData("UGC_MagAttackIcon", heroMATK.ToString(), refProp.Name);
        refProp = RefProperties.GetRefData((int)EActorProperty.P_Defend);
        attribIconSet[3] = new UGCCardAttribData("UGC_PhyDefendIcon", heroPDEF.ToString(), refProp.Name);
        refProp = RefProperties.GetRefData((int)EActorProperty.M_Defend);
        attribIconSet[4] = new UGCCardAttribData("UGC_MagDefendIcon", heroMDEF.ToString(), refProp.Name);
        // The speed row takes its name from a language key, not from the property table.
        attribIconSet[5] = new UGCCardAttribData("UGC_SpeedIcon", heroSpeed, GameMessage.GetLang("MoveAttackSpeed"));

        // All six rows are re-activated and drawn.
        for (int i = 0; i < ATTRIB_NUM; i++)
        {
            // Every row is switched on again, so rows that a global skill draw hid show once more.
            attributePanelSet[i].SetActive(true);
            attributePanelSet[i].DrawAttributeInfo(attribIconSet[i].AttribIcon, attribIconSet[i].AttribName, attribIconSet[i].AttribVal);
        }
    }

    //绘制光环技能信息
    private void DrawGlobalSkillInfo(UGCItemGlobalSkill _globalSkill)
    {
        RefUGCGlobalSkill refGlobalSkill = _globalSkill.GetRefData();
        //Icon
        RefIcon.SetSprite(imgIcon, refGlobalSkill.Icon);

        //base info 
        txtName.text = GameMessage.GetLang(refGlobalSkill.NameKey);
        txtLevel.text = GameMessage.GetLang("LvKey") + refGlobalSkill.skillLv;

        goCost.SetActive(false);
        txtDescription.text = GameMessage.GetLang(refGlobalSkill.Describe);


        txtType.text = GameMessage.GetLang("Card_Atk");
        //积分
        txtGrade.text = _globalSkill.mItemScore.ToString();

        goResistSet.SetActive(false);

        // Each row shows only when its value is positive; for example, Damage 0 hides row 0 and
        // skips drawing it.
        attributePanelSet[0].SetActive(refGlobalSkill.Damage > 0);
        if (refGlobalSkill.Damage > 0)
        {
            string iconKey = "UGC_PhyAttackIcon";
            string name = RefProperties.GetRefData((int)EActorProperty.P_Attack).Name;
            string val = refGlobalSkill.Damage.ToString();
            attributePanelSet[0].DrawAttributeInfo(iconKey, name, val);
        }

        attributePanelSet[1].SetActive(refGlobalSkill.Radius > 0f);
        if (refGlobalSkill.Radius > 0f)
        {
            string iconKey = "UGC_AttackRange";
            string name = GameMessage.GetLang("AttackRange");
            string val = refGlobalSkill.Radius.ToString();
            attributePanelSet[1].DrawAttributeInfo(iconKey, name, val);
        }

        attributePanelSet[2].SetActive(refGlobalSkill.EffectTime > 0f);
        if (refGlobalSkill.EffectTime > 0f)
        {
            string iconKey = "UGC_DurationIcon";
            string name = GameMessage.GetLang("Duration");
            string val = refGlobalSkill.EffectTime.ToString();
            attributePanelSet[2].DrawAttributeInfo(iconKey, name, val);
        }

        // The last three rows have no global skill data and are always hidden here.
        attributePanelSet[3].SetActive(false);
        attributePanelSet[4].SetActive(false);
        attributePanelSet[5].SetActive(false);
    }

    /// <summary>
    /// Wraps one attribute row; BindController must run before SetActive or DrawAttributeInfo,
    /// because they use the controls it finds.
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
            txtValue = UGUITool.GetChildControl<Text>(parent, "Go_Attribute/Txt_Basic");
        }

        public void SetActive(bool _active)
        {
            // Switches the whole row, icon and texts together.
            parent.SetActive(_active);
        }

        public void DrawAttributeInfo(string _iconKey, string _name, string _value)
        {
            // The icon is set by key through RefIcon; the value and name are plain text.
            RefIcon.SetSprite(imgIcon, _iconKey);
            txtValue.text = _value;
            txtName.text = _name;
        }
    }

}
