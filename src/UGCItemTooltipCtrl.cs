/*
 * Shows a tooltip for a UGC item, with one panel for monster cards and one for global skills.
 * OnInitGUI caches every child control by hierarchy path and must run before InitCtrl, which
 * stores the item and redraws. ShowItemInfo hides both panels, then shows the one matching the
 * item's runtime type; a null item shows the card panel in its empty state. Each panel fills name,
 * level, rarity colors and score, then fills a fixed set of six attribute row controls from
 * reference stats.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCItemTooltipCtrl : MonoBehaviour
{
	/// <summary>
	/// Size of both attribute arrays and the number of children named Go_Attribute1 to
	/// Go_Attribute6 each panel must contain.
	/// </summary>
	private const int ATTRIB_NUM = 6;

	private GameObject mGoCardInfo;
	private GameObject mGoInnerCardInfo;
	private Image mImgCardIcon;
	private Text mTxtCostNum;
	private Text mTxtCardName;
	private Text mTxtCardItemLevel;
	private Text mTxtCardDesc;
	private Text mTxtCardType;
	private Text mTxtCardGradeNum;
	private Image mImgCardLevelBg;
	private Image mImgCardFrame;

	private GameObject mGoSkillInfo;
	private GameObject mGoInnerSkillInfo;
	private Image mImgSkillIcon;
	private Text mTxtSkillName;
	private Text mTxtSkillDesc;
	private Text mTxtSkillItemLevel;
	private Text mTxtSkillType;
	private Text mTxtSkillGradeNum;
	private Image mImgSkillLevelBg;
	private Image mImgSkillFrame;

	private GameObject mGoCardAttrib;

    /// <summary>
    /// Item being shown; null means the card panel is drawn in its empty state.
    /// </summary>
    private UGCItem mBindUGCItem;

	private GoCardAttribCtrl[] mCardAttribArr = new GoCardAttribCtrl[ATTRIB_NUM];
	private GoCardAttribCtrl[] mSkillAttribArr = new GoCardAttribCtrl[ATTRIB_NUM];

    public void OnInitGUI()
    {
		mGoCardInfo = transform.Find("Go_CardInfo").gameObject;
		// The card panel nests a child with the same name, which holds the icon, name, type and
		// grade; the description sits directly under the outer panel.
		mGoInnerCardInfo = mGoCardInfo.transform.Find("Go_CardInfo").gameObject;
		mImgCardIcon = UGUITool.GetChildControl<Image>(mGoInnerCardInfo, "Go_Icon/Img_Icon");
		mTxtCostNum = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Icon/Txt_TurnNum");
		mTxtCardName = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Name/Txt_Name");
		mTxtCardItemLevel = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Icon/Txt_Level");
		mTxtCardDesc = UGUITool.GetChildControl<Text>(mGoCardInfo, "Go_Interduce/Txt_Interduce");
		mTxtCardType = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Type/Txt_TypeName");
		mTxtCardGradeNum = UGUITool.GetChildControl<Text>(mGoInnerCardInfo, "Go_Grade/Txt_GradeNum");
		mImgCardLevelBg = UGUITool.GetChildControl<Image>(mGoInnerCardInfo, "Go_Icon/Img_Bg");
        mImgCardFrame = UGUITool.GetChildControl<Image>(mGoInnerCardInfo, "Go_Icon/Img_Frame");

		mGoSkillInfo = transform.Find("Go_SkillInfo").gameObject;
		mGoInnerSkillInfo = mGoSkillInfo.transform.Find("Go_SkillInfo").gameObject;
		mImgSkillIcon = UGUITool.GetChildControl<Image>(mGoInnerSkillInfo, "Go_Icon/Img_Icon");
		mTxtSkillName = UGUITool.GetChildControl<Text>(mGoInnerSkillInfo, "Go_Name/Txt_Name");
		mTxtSkillDesc = UGUITool.GetChildControl<Text>(mGoSkillInfo, "Go_Interduce/Txt_Interduce");
		mTxtSkillItemLevel = UGUITool.GetChildControl<Text>(mGoInnerSkillInfo, "Go_Icon/Txt_Level");
		mTxtSkillType = UGUITool.GetChildControl<Text>(mGoInnerSkillInfo, "Go_Type/Txt_TypeName");
		mTxtSkillGradeNum = UGUITool.GetChildControl<Text>(mGoInnerSkillInfo, "Go_Grade/Txt_GradeNum");
		mImgSkillLevelBg = UGUITool.GetChildControl<Image>(mGoInnerSkillInfo, "Go_Icon/Img_Bg");
        mImgSkillFrame = UGUITool.GetChildControl<Image>(mGoInnerSkillInfo, "Go_Icon/Img_Frame");

		mGoCardAttrib = transform.Find("Go_CardInfo/Go_Attribute").gameObject;

        // Row controls are found by 1-based child names, so index 0 maps to Go_Attribute1, and
        // each gets its own OnInitGUI before use.
        for (int i = 0; i < ATTRIB_NUM; ++i)
        {
			mCardAttribArr[i] = UGUITool.GetChildControl<GoCardAttribCtrl>(mGoCardAttrib, "Go_Attribute" + (i + 1));
			mCardAttribArr[i].OnInitGUI();
        }

		for (int i = 0; i < ATTRIB_NUM; ++i)
		{
			// Skill rows are found under Go_Attribute inside the skill panel, while card rows come
			// from the Go_Attribute object cached above.
			mSkillAttribArr[i] = UGUITool.GetChildControl<GoCardAttribCtrl>(mGoSkillInfo, "Go_Attribute/Go_Attribute" + (i + 1));
			mSkillAttribArr[i].OnInitGUI();
		}

    }

	public void InitCtrl(UGCItem item)
	{
        mBindUGCItem = item;
		ShowItemInfo();
	}

    /// <summary>
    /// Both panels are hidden first so a switch from card to skill, or back, leaves only one
    /// visible; an item of neither type leaves both hidden.
    /// </summary>
    void ShowItemInfo()
    {
        mGoCardInfo.SetActive(false);
		mGoSkillInfo.SetActive(false);

        if (mBindUGCItem == null)
        {
			mGoCardInfo.SetActive(true);
			ShowCardFrame(null);
        }
		else
		{
			if (mBindUGCItem is UGCItemCard)
			{
				mGoCardInfo.SetActive(true);
				ShowCardFrame(mBindUGCItem as UGCItemCard);
			}
			else if (mBindUGCItem is UGCItemGlobalSkill)
			{
				mGoSkillInfo.SetActive(true);
				ShowSkillFrame(mBindUGCItem as UGCItemGlobalSkill);
			}
		}
    }

	void ShowCardFrame(UGCItemCard card)
	{
		// The inner info and description start hidden and are shown again only once there is an
		// item to fill them.
		mGoInnerCardInfo.SetActive(false);
		mTxtCardDesc.gameObject.SetActive(false);

        // 为空时显示叉号
		if (mBindUGCItem == null)
        {
            mGoCardAttrib.SetActive(false);
			return;
        }

		mGoInnerCardInfo.SetActive(true);
		mTxtCardDesc.gameObject.SetActive(true);

		// Rarity from the reference card indexes both quality color arrays, so it must be within
		// their bounds.
		RefMosterCard refCard = card.GetRefData();
		RefIcon.SetSprite(mImgCardIcon, refCard.cardIcon);
		mTxtCardName.text = GameMessage.GetLang(refCard.cardName);
		mTxtCardItemLevel.text = GameMessage.GetLang("LvKey") + refCard.cardLv;
		mTxtCardItemLevel.color = Constant.CardFontQualityColor[refCard.cardRare];
		mImgCardLevelBg.color = Constant.CardQualityColor[refCard.cardRare];

		mTxtCostNum.text = refCard.cardRound.ToString();
		mTxtCardDesc.text = GameMessage.GetLang(refCard.cardDes);
		mTxtCardType.text = GameMessage.GetLang(refCard.monTypeKey);
		// The grade shows the item's own score, not a value from the reference card.
		mTxtCardGradeNum.text = card.mItemScore.ToString();

		mGoCardAttrib.SetActive(true);

		// With no actor data the header is filled and the attribute panel is shown, but no row is
		// updated.
		RefActor refActor = RefActor.GetRefData(refCard.actorId);
		if (refActor == null)
        {
			return;
        }

        UGCCardAttribData[] arrAttribData = new UGCCardAttribData[ATTRIB_NUM];

		// Each stat is scaled by one plus the card's growth factor and truncated: MaxHP 1000 with
		// growFix 0.25 gives 1250, PhysAtk 99 with growFix 0.1 gives 108.9, shown as 108.
		int hp = (int)(refActor.MaxHP * (1.0f + refCard.growFix));
		int physAtk = (int)(refActor.PhysAtk * (1.0f + refCard.growFix));
		int magAtk = (int)(refActor.MagicAtk * (1.0f + refCard.growFix));
		int physDef = (int)(refActor.PhysDef * (1.0f + refCard.growFix));
		int magDef = (int)(refActor.MagicDef * (1.0f + refCard.growFix));
		string speed = GameMessage.GetLang(refCard.speedKey[0]); // 使用与卡牌界面的 卡牌 - 攻击方式 显示一致（显示文本型变量）

		// Row names come from the property table keyed by actor property ids; only the speed row
		// takes a language key directly.
		RefProperties properties = RefProperties.GetRefData((int)EActorProperty.MaxHp);
        arrAttribData[0] = new UGCCardAttribData("UGC_MaxHp", hp.ToString(), properties.Name);
		properties = RefProperties.GetRefData((int)EActorProperty.P_Attack);
        arrAttribData[1] = new UGCCardAttribData("UGC_PhyAttackIcon", physAtk.ToString(), properties.Name);
		properties = RefProperties.GetRefData((int)EActorProperty.M_Attack);
		arrAttribData[2] = new UGCCardAttribData("UGC_MagAttackIcon", magAtk.ToString(), properties.Name);
		properties = RefProperties.GetRefData((int)EActorProperty.P_Defend);
		arrAttribData[3] = new UGCCardAttribData("UGC_PhyDefendIcon", physDef.ToString(), properties.Name);
		properties = RefProperties.GetRefData((int)EActorProperty.M_Defend);
		arrAttribData[4] = new UGCCardAttribData("UGC_MagDefendIcon", magDef.ToString(), properties.Name);

		arrAttribData[5] = new UGCCardAttribData("UGC_SpeedIcon", speed, GameMessage.GetLang("MoveAttackSpeed"));

		// All six rows are filled in fixed order: HP, physical attack, magic attack, physical
		// defense, magic defense, speed.
		for (int i = 0; i < ATTRIB_NUM; ++i)
		{
			mCardAttribArr[i].InitCtrl(arrAttribData[i]);
		}
	}

    void ShowSkillFrame(UGCItemGlobalSkill skill)
    {
		mGoInnerSkillInfo.SetActive(false);
		mTxtSkillDesc.gameObject.SetActive(false);

		// 为空时显示叉号
		if (mBindUGCItem == null)
		{
			return;
		}

		mGoInnerSkillInfo.SetActive(true);
		mTxtSkillDesc.gameObject.SetActive(true);

		RefUGCGlobalSkill refSkill = skill.GetRefData();
		RefIcon.SetSprite(mImgSkillIcon, refSkill.Icon);
		mTxtSkillName.text = GameMessage.GetLang(refSkill.NameKey);
		mTxtSkillDesc.text = GameMessage.GetLang(refSkill.Describe);
		mTxtSkillItemLevel.text = GameMessage.GetLang("LvKey") + refSkill.skillLv;
		mTxtSkillGradeNum.text = skill.mItemScore.ToString();
		mTxtSkillItemLevel.color = Constant.CardFontQualityColor[refSkill.skillRare];
		mImgSkillLevelBg.color = Constant.CardQualityColor[refSkill.skillRare];

		// 获取技能属性 i.e. 基础伤害、攻击范围、持续时间
		if (refSkill.Damage > 0)
		{
			RefProperties properties;
			// Damage uses the same growth scaling as card stats: 200 with growFix 0.5 gives 300;
			// radius and duration below are shown unscaled.
			int damage = (int)(refSkill.Damage * (1.0f + refSkill.growFix));
			properties = RefProperties.GetRefData((int)EActorProperty.P_Attack);
			UGCCardAttribData daname = new UGCCardAttribData("UGC_PhyAttackIcon", damage.ToString(), properties.Name);
			mSkillAttribArr[0].gameObject.SetActive(true);
			mSkillAttribArr[0].InitCtrl(daname);
		}
        else
        {
			mSkillAttribArr[0].gameObject.SetActive(false);
        }

		if (refSkill.Radius > 0)
		{
			UGCCardAttribData radname = new UGCCardAttribData("UGC_AttackRange", refSkill.Radius.ToString(), GameMessage.GetLang("AttackRange"));
			mSkillAttribArr[1].gameObject.SetActive(true);
			mSkillAttribArr[1].InitCtrl(radname);
		}
		else
		{
			mSkillAttribArr[1].gameObject.SetActive(false);
		}

		if (refSkill.EffectTime > 0)
		{
			UGCCardAttribData etname = new UGCCardAttribData("UGC_DurationIcon", refSkill.EffectTime.ToString(), GameMessage.GetLang("Duration"));
			mSkillAttribArr[2].gameObject.SetActive(true);
			mSkillAttribArr[2].InitCtrl(etname);
		}
		else
		{
			mSkillAttribArr[2].gameObject.SetActive(false);
		}

		// Skills use only three rows, so rows 3 to 5 are always hidden.
		mSkillAttribArr[3].gameObject.SetActive(false);
		mSkillAttribArr[4].gameObject.SetActive(false);
		mSkillAttribArr[5].gameObject.SetActive(false);
        
    }
}
