/*
 * Renders one entry of the combat-power guide list and sends the player to the matching upgrade
 * screen when its button is pressed. Awake finds the controls of three panels once. Init shows one
 * panel according to the entry's first-level type and fills it from reference tables. For
 * quantified entries, SetSliderValue compares summed levels of the top three heroes, or the
 * player's map scores, with a requirement for the current team level. The click handler reads the
 * entry stored by Init, and while scrolling DoFirstToLast and DoLastToFirst fetch the next or
 * previous entry and either re-run Init or hide the item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Recycled list cell built on PowerUpEquipInfiniteItem; its only per-entry state is the data
/// field, which every Init replaces.
/// </summary>
public class Go_PowerUpListItem : PowerUpEquipInfiniteItem
{
    /// <summary>
    /// 跳转按钮
    /// </summary>
    private Button Btn_Go;

    /// <summary>
    /// 模板节点 - 角色相关的
    /// </summary>
    private GameObject Go_LevelUp;
    /// <summary>
    /// 模板节点 - 装备相关的
    /// </summary>
    private GameObject Go_Equip;
    /// <summary>
    /// 模板节点 - 成就相关的
    /// </summary>
    private GameObject Go_Other;

    #region 参数 - 装备
    /// <summary>
    /// 装备背景图片
    /// </summary>
    private Image Img_Bg_Equip;
    /// <summary>
    /// 装备图标
    /// </summary>
    private Image Img_Icon_Equip;
    /// <summary>
    /// 装备边框
    /// </summary>
    private Image Img_Frame_Equip;
    /// <summary>
    /// 装备 名字
    /// </summary>
    private Text Txt_Name_Equip;
    /// <summary>
    /// 装备 描述
    /// </summary>
    private Text Txt_Description_Equip;
    #endregion


    #region 参数 - 角色升级
    /// <summary>
    /// 图标
    /// </summary>
    private Image Img_Icon_LevelUp;
    /// <summary>
    /// 名字
    /// </summary>
    private Text Txt_Name_LevelUp;
    /// <summary>
    /// 描述
    /// </summary>
    private Text Txt_Description_LevelUp;
    #endregion


    #region 参数 - 进度条
    /// <summary>
    /// 图标
    /// </summary>
    private Image Img_Icon_Other;
    /// <summary>
    /// 进度条
    /// </summary>
    private Slider Pgb_Schedule_Other;
    /// <summary>
    /// 名字
    /// </summary>
    private Text Txt_Name_Other;
    /// <summary>
    /// 描述
    /// </summary>
    private Text Txt_Description_Other;
    /// <summary>
    /// 进度百分比值
    /// </summary>
    private Text Txt_ProgressPercent;
    #endregion
    /// <summary>
    /// 数据
    /// </summary>
    private CombatPowerSecondGuideData data;
    

    /// <summary>
    /// Looks up each child control by path once; no later method re-checks these fields for null,
    /// so every lookup here must succeed.
    /// </summary>
    protected override void Awake()
    {
        // Runs the base item's setup before this class reads its own children.
        base.Awake();

        Btn_Go = UGUITool.GetChildControl<Button>(gameObject, "Btn_Go");

        // The three panel roots must be direct children with these exact names; Init toggles them
        // so that one panel is visible per entry.
        Go_LevelUp = transform.Find("Go_LevelUp").gameObject;
        Go_Equip = transform.Find("Go_Equip").gameObject;
        Go_Other = transform.Find("Go_Other").gameObject;

        //装备
        Img_Bg_Equip = UGUITool.GetChildControl<Image>(Go_Equip, "Go_EquipIcon/Img_Bg");
        Img_Icon_Equip = UGUITool.GetChildControl<Image>(Go_Equip, "Go_EquipIcon/Img_Icon");
        Img_Frame_Equip = UGUITool.GetChildControl<Image>(Go_Equip, "Go_EquipIcon/Img_Frame");
        // Name and description sit directly under Go_Equip, while the three images are reached
        // through the Go_EquipIcon node.
        Txt_Name_Equip = UGUITool.GetChildControl<Text>(Go_Equip, "Txt_Name");
        Txt_Description_Equip = UGUITool.GetChildControl<Text>(Go_Equip, "Txt_Description");
        //角色升级
        Img_Icon_LevelUp = UGUITool.GetChildControl<Image>(Go_LevelUp, "Img_Icon");
        // The level-up and progress panels reuse the same child names (Img_Icon, Txt_Name,
        // Txt_Description), so each lookup is given its own panel root rather than the item's
        // root.
        Txt_Name_LevelUp = UGUITool.GetChildControl<Text>(Go_LevelUp, "Txt_Name");
        Txt_Description_LevelUp = UGUITool.GetChildControl<Text>(Go_LevelUp, "Txt_Description");
        //进度条
        Img_Icon_Other = UGUITool.GetChildControl<Image>(Go_Other, "Img_Icon");
        // The slider and its percent label belong to the progress panel only; Init shows or hides
        // the two together.
        Pgb_Schedule_Other = UGUITool.GetChildControl<Slider>(Go_Other, "Pgb_Schedule");
        Txt_Name_Other = UGUITool.GetChildControl<Text>(Go_Other, "Txt_Name");
        Txt_Description_Other = UGUITool.GetChildControl<Text>(Go_Other, "Txt_Description");
        Txt_ProgressPercent = UGUITool.GetChildControl<Text>(Go_Other, "Txt_ProgressPercent");



    }

    /// <summary>
    /// Drops the Go button's listeners when the item is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        Btn_Go.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Binds this cell to one guide entry; the scroll view calls it repeatedly on the same instance
    /// as entries move through the cell.
    /// </summary>
    public void Init(CombatPowerSecondGuideData _data)
    {
        // Stored so that SetSliderValue and the click handler can read both guide types and the id
        // after Init returns.
        data = _data;

        // Clearing first keeps a single click listener even though recycled cells run Init many
        // times; without it each rebind would add another call to Btn_Go_OnClick.
        Btn_Go.onClick.RemoveAllListeners();
        Btn_Go.onClick.AddListener(Btn_Go_OnClick);
        // The first-level type picks the panel; a value not covered by these cases leaves the
        // panels' visibility and contents as the previous entry left them.
        switch (data.fristGuideType)
        {
            case CombatPowerFristGuideType.LevelUp:
                {
                    // Each case turns its own panel on and the other two off, so a reused cell
                    // never shows two panels at once.
                    Go_LevelUp.SetActive(true);
                    Go_Equip.SetActive(false);
                    Go_Other.SetActive(false);

                    // For level-up entries the id is a key into RefPowerSubDic, which supplies the
                    // icon and the language keys for name and description.
                    RefPowerSubDic subDic = RefPowerSubDic.GetRefData(data.id);
                    RefIcon.SetSprite(Img_Icon_LevelUp, subDic.icon);
                    // guideName and guideDes are language keys that GameMessage.GetLang turns into
                    // display text.
                    Txt_Name_LevelUp.text = GameMessage.GetLang(subDic.guideName);
                    Txt_Description_LevelUp.text = GameMessage.GetLang(subDic.guideDes);
                }
                break;
            case CombatPowerFristGuideType.Equip:
                {
                    Go_LevelUp.SetActive(false);
                    Go_Equip.SetActive(true);
                    Go_Other.SetActive(false);

                    //装备
                    RefEquip equipData = RefEquip.GetRefData(data.id);
                    // For equipment entries the id is a RefEquip key, and its ItemID points into
                    // RefUniformItem for icon, quality, name and description. Quality picks the
                    // sprites by name, e.g. Quality 3 gives equipQualityBG_3 and
                    // equipQualityFrame_3.
                    RefIcon.SetSprite(Img_Bg_Equip, "equipQualityBG_" + RefUniformItem.GetRefdata(equipData.ItemID).Quality);
                    RefIcon.SetSprite(Img_Icon_Equip, RefUniformItem.GetRefdata(equipData.ItemID).Icon);
                    RefIcon.SetSprite(Img_Frame_Equip, "equipQualityFrame_" + RefUniformItem.GetRefdata(equipData.ItemID).Quality);
                    Txt_Name_Equip.text = GameMessage.GetLang(RefUniformItem.GetRefdata(equipData.ItemID).Name);
                    Txt_Description_Equip.text = GameMessage.GetLang(RefUniformItem.GetRefdata(equipData.ItemID).Description);
                }
                break;
            case CombatPowerFristGuideType.Other:
                {
                    Go_LevelUp.SetActive(false);
                    Go_Equip.SetActive(false);
                    Go_Other.SetActive(true);

                    // Other entries read RefPowerSubDic as level-up entries do, but may add a
                    // progress bar.
                    RefPowerSubDic subDic = RefPowerSubDic.GetRefData(data.id);
                    RefIcon.SetSprite(Img_Icon_Other, subDic.icon);
                    Txt_Name_Other.text = GameMessage.GetLang(subDic.guideName);
                    Txt_Description_Other.text = GameMessage.GetLang(subDic.guideDes);

                    //当数据是量化的时候显示进度条
                    Pgb_Schedule_Other.gameObject.SetActive(subDic.isQuantify);
                    // The bar and the percent text share the same flag, so they are always shown
                    // or hidden together.
                    Txt_ProgressPercent.gameObject.SetActive(subDic.isQuantify);
                    // Only quantified entries compute progress; for the rest the hidden bar keeps
                    // whatever value an earlier entry gave it.
                    if (subDic.isQuantify)
                    {
                        SetSliderValue();
                    }
                }
                break;
        }
       
    }

    /// <summary>
    /// Clears the Go button's listeners; a cell cleared here does nothing on click until Init binds
    /// it again.
    /// </summary>
    public void UnInit()
    {
        Btn_Go.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 计算百分比
    /// </summary>
    /// <param name="_numerator"></param>
    /// <param name="_denominator"></param>
    /// <returns></returns>
    private float CalculatePercent(float _numerator, float _denominator)
    {
        // Returns a plain ratio, not a percentage, and callers multiply by 100 for the label. For
        // example, 45 over 60 gives 0.75, and since nothing is clamped here, 90 over 60 gives 1.5.
        float percent = 0;
        // A denominator within 0.00001 of zero yields 0 instead of a division, so a zero
        // requirement shows an empty bar and 0%.
        if (Mathf.Abs(_denominator) < 0.00001f)
        {
            percent = 0;
        }
        else
        {
            percent = _numerator / _denominator;
        }
        return percent;
    }

    /// <summary>
    /// 设置百分比条
    /// </summary>
    private void SetSliderValue()
    {
        // value accumulates the current total for the entry's second-level type. Every case
        // divides it by a field of the RefPlayerExp row for the current team level, so the target
        // grows with team level. Types without a case leave the bar and label unchanged.
        int value = 0;
        switch (data.secondGuideType)
        {
            //装备相关
            case CombatPowerSecondGuideType.EquipStrengthening:
                {
                    // Copies the equipment dictionary's values into a list so they can be walked
                    // by index.
                    List<HeroEquip> nList = new List<HeroEquip>(Singleton<ItemManager>.Instance.HeroEquipDict.Values);
                    for (int i = 0; i < nList.Count; i++)
                    {
                        // Only equipment worn by one of the top three heroes counts; indexes 0 to
                        // 2 are read directly, so this path needs the list to hold at least three
                        // ids.
                        if (nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[0] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[1] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[2])
                        {
                            // Of those pieces, only the two hand slots and the two stone slots
                            // count here; the crystal slots are summed separately under
                            // PyxStrengthening.
                            if (nList[i].refEquipData.Slot == (int)EquipSlot.HAND_R ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.HAND_L ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.Stone_R ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.Stone_L)
                            {
                                // Enchant levels add up across heroes and slots, e.g. three heroes
                                // with four qualifying pieces at level 5 give 60.
                                value += nList[i].EnchantLvl.Value;
                            }
                        }
                    }

                    // The label recomputes the same ratio and truncates it, so 40 over 60 shows
                    // 66%; the label has no cap, so a total above the requirement shows more than
                    // 100%.
                    Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).equipUpReq);
                    Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipUpReq) * 100));
                }
                break;
            case CombatPowerSecondGuideType.EquipStarUp:
                {
                    List<HeroEquip> nList = new List<HeroEquip>(Singleton<ItemManager>.Instance.HeroEquipDict.Values);
                    for (int i = 0; i < nList.Count; i++)
                    {
                        if (nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[0] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[1] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[2])
                        {
                            if (nList[i].refEquipData.Slot == (int)EquipSlot.HAND_R ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.HAND_L ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.Stone_R ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.Stone_L)
                            {
                                // Uses the same hero and slot filter as strengthening but sums
                                // star levels, measured against equipStReq.
                                value += nList[i].StarLv.Value;
                            }
                        }
                    }
                    Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).equipStReq);
                    Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipStReq) * 100));
                }
                break;
            case CombatPowerSecondGuideType.EquipRefine:
                {
                    List<HeroEquip> nList = new List<HeroEquip>(Singleton<ItemManager>.Instance.HeroEquipDict.Values);
                    for (int i = 0; i < nList.Count; i++)
                    {
                        if (nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[0] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[1] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[2])
                        {
                            if (nList[i].refEquipData.Slot == (int)EquipSlot.HAND_R ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.HAND_L ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.Stone_R ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.Stone_L)
                            {
                                // Sums refine levels of the same pieces, measured against
                                // equipReReq.
                                value += nList[i].RefineLv.Value;
                            }
                        }
                    }

                    Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).equipReReq);
                    Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipReReq) * 100));
                }
                break;
            case CombatPowerSecondGuideType.EquipGly:
                {
                    List<HeroEquip> nList = new List<HeroEquip>(Singleton<ItemManager>.Instance.HeroEquipDict.Values);
                    for (int i = 0; i < nList.Count; i++)
                    {
                        if (nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[0] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[1] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[2])
                        {
                            if (nList[i].refEquipData.Slot == (int)EquipSlot.HAND_R ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.HAND_L ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.Stone_R ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.Stone_L)
                            {
                                // Adds the level of every glyph on each qualifying piece, so two
                                // glyphs at levels 3 and 4 contribute 7.
                                for (int j = 0; j < nList[i].EquipGlyphs.Count; j++)
                                {
                                    value += nList[i].EquipGlyphs[j].Level;
                                }
                            }
                        }
                    }

                    Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).equipGlReq);
                    Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipGlReq) * 100));
                }
                break;
            case CombatPowerSecondGuideType.PyxStrengthening:
                {
                    List<HeroEquip> nList = new List<HeroEquip>(Singleton<ItemManager>.Instance.HeroEquipDict.Values);
                    for (int i = 0; i < nList.Count; i++)
                    {
                        if (nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[0] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[1] ||
                            nList[i].ActorID == HeroModule.BizHero.GetTopThreeHeroIdList()[2])
                        {
                            // Crystal strengthening counts only slots PyxS1 and PyxS2 and sums
                            // their enchant levels against equipPyReq.
                            if (nList[i].refEquipData.Slot == (int)EquipSlot.PyxS1 ||
                                nList[i].refEquipData.Slot == (int)EquipSlot.PyxS2)
                            {
                                value += nList[i].EnchantLvl.Value;
                            }
                        }
                    }

                    Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).equipPyReq);
                    Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).equipPyReq) * 100));
                }
                break;


            //英雄相关
            case CombatPowerSecondGuideType.HeroLevel:
                // Hero cases loop over however many ids the list returns, whereas the equipment
                // cases read exactly three.
                for (int i = 0; i < HeroModule.BizHero.GetTopThreeHeroIdList().Count; i++)
                {
                    HeroModule.BoHeroInList boHero = HeroModule.BizHero.GetBoHeroInList(HeroModule.BizHero.GetTopThreeHeroIdList()[i], false);

                    // A hero id with no list entry adds nothing to the total.
                    if (boHero != null)
                    {
                        value += boHero.level.Value;
                    }
                }

                Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).heroLeReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLeReq) * 100));
                break;
            case CombatPowerSecondGuideType.HeroStarLevel:
                for (int i = 0; i < HeroModule.BizHero.GetTopThreeHeroIdList().Count; i++)
                {
                    HeroModule.BoHeroInList boHero = HeroModule.BizHero.GetBoHeroInList(HeroModule.BizHero.GetTopThreeHeroIdList()[i], false);

                    if (boHero != null)
                    {
                        // Star levels of the top heroes are summed against heroStReq.
                        value += boHero.starLevel.Value;
                    }
                }

                Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).heroStReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroStReq) * 100));
                break;
            case CombatPowerSecondGuideType.HeroRun:
                for (int i = 0; i < HeroModule.BizHero.GetTopThreeHeroIdList().Count; i++)
                {
                    HeroModule.BoHeroInList boHero = HeroModule.BizHero.GetBoHeroInList(HeroModule.BizHero.GetTopThreeHeroIdList()[i], false);

                    if (boHero != null)
                    {
                        // Rank levels are summed against heroRuReq; clicking a HeroRun entry opens
                        // the rune screen.
                        value += boHero.rankLevel.Value;
                    }
                }

                Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).heroRuReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroRuReq) * 100));
                break;
            case CombatPowerSecondGuideType.HeroSkill:
                for (int i = 0; i < HeroModule.BizHero.GetTopThreeHeroIdList().Count; i++)
                {
                    // Skill progress adds all six trained skill levels per hero, so three heroes
                    // with every skill at level 2 give 36.
                    SkillTrainData boHero = HeroModule.BizHero.GetHeroSkillTrainData(HeroModule.BizHero.GetTopThreeHeroIdList()[i]);
                    value += boHero.mobaLevel01;
                    value += boHero.mobaLevel02;
                    value += boHero.rageLevel01;
                    value += boHero.rageLevel02;
                    value += boHero.rageLevel03;
                    value += boHero.specialLevel;
                }
                Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).heroSkReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroSkReq) * 100));
                break;
            case CombatPowerSecondGuideType.HeroTrain:
                for (int i = 0; i < HeroModule.BizHero.GetTopThreeHeroIdList().Count; i++)
                {
                    HeroTrainResultData boHero = HeroModule.BizHero.GetHeroTrainData(HeroModule.BizHero.GetTopThreeHeroIdList()[i]);

                    // Training stats are weighted before summing: max HP counts one point per 20
                    // and each defence one point per 4, with integer division dropping remainders.
                    // For example, MaxHp 1010, PhyAtt 30, MagicAtt 20, PhyDef 130 and MagicDef 90
                    // give 50 + 30 + 20 + 32 + 22 = 154.
                    value += boHero.MaxHp / 20;
                    value += boHero.PhyAtt;
                    value += boHero.MagicAtt;
                    value += boHero.PhyDef / 4;
                    value += boHero.MagicDef / 4;
                }
                Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).herTrReq);
                Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).herTrReq) * 100));
                break;
            //地图相关
            case CombatPowerSecondGuideType.UgcCard:
                {
                    // Map entries take the player's own UGC record (BoUGCItemType.ME) and use its
                    // current card score directly as the total, not a sum.
                    UGCMapModel ugcModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
                    BoUGCItem boUgcItem = ugcModel.GetBoUGCItem(BoUGCItemType.ME);
                    value = boUgcItem.mCurCardScore.Value;
                    Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).ugcCaReq);
                    Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).ugcCaReq) * 100));
                }
                break;
            case CombatPowerSecondGuideType.UgcTrap:
                {
                    UGCMapModel ugcModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
                    BoUGCItem boUgcItem = ugcModel.GetBoUGCItem(BoUGCItemType.ME);
                    // Trap progress reads the trap score from the same record, measured against
                    // ugcTrReq.
                    value = boUgcItem.mCurTrapScore.Value;
                    Pgb_Schedule_Other.value = CalculatePercent(value, (RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value)).ugcTrReq);
                    Txt_ProgressPercent.text = string.Format("{0}%", (int)(CalculatePercent(value, RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).ugcTrReq) * 100));
                }
                break;
        }
    }


    /// <summary>
    /// 点击跳转按钮
    /// </summary>
    private void Btn_Go_OnClick()
    {
        // With no entry bound yet, the click is ignored.
        if (data == null)
        {
            return;
        }

        // Navigation depends only on the second-level type; types without a case here do nothing
        // on click.
        switch (data.secondGuideType)
        {
            case CombatPowerSecondGuideType.Equip:
                {
                    // The entry id reaches the window through the static ItemId field, so it is
                    // set before OpenWindow.
                    ItemAcquiringWayWin.ItemId = data.id;
                    Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
                }
                break;
            // Stage entries jump to the normal single-player challenge, not the elite one.
            case CombatPowerSecondGuideType.Stage:
                {
                    //跳转到普通副本
                    QuicklySkipProcessor.GotoSinglePlayerChallenge(NormalOrElite.Normal);
                }
                break;
            case CombatPowerSecondGuideType.EquipStarUp:
                {
                    //装备升星
                    QuicklySkipProcessor.GotoHeroEquipStarUp();
                }
                break;
            case CombatPowerSecondGuideType.EquipRefine:
                {
                    //精炼
                    QuicklySkipProcessor.GotoHeroEquipRefine();
                }
                break;
            case CombatPowerSecondGuideType.EquipGly:
                {
                    //雕刻
                    QuicklySkipProcessor.GotoHeroEquipGlyphs();
                }
                break;
            case CombatPowerSecondGuideType.PyxStrengthening:
                {
                    //水晶强化
                    QuicklySkipProcessor.GotoHeroEquipPyxUpgrade();
                }
                break;
            case CombatPowerSecondGuideType.EquipStrengthening:
                {
                    //装备强化
                    QuicklySkipProcessor.GotoHeroEquipStrengthen();
                }
                break;
            case CombatPowerSecondGuideType.HeroLevel:
                {
                    //英雄升级
                    QuicklySkipProcessor.GotoHeroLevelUp();
                }
                break;
            case CombatPowerSecondGuideType.HeroRun:
                {
                    //英雄升阶
                    QuicklySkipProcessor.GotoHeroRune();
                }
                break;
            case CombatPowerSecondGuideType.HeroSkill:
                {
                    //英雄技能
                    QuicklySkipProcessor.GotoHeroSkillTrain();
                }
                break;
            case CombatPowerSecondGuideType.HeroStarLevel:
                {
                    //英雄升星
                    QuicklySkipProcessor.GotoHeroStarUp();
                }
                break;
            case CombatPowerSecondGuideType.HeroTrain:
                {
                    //英雄培养
                    QuicklySkipProcessor.GotoHeroTrain();
                }
                break;
            case CombatPowerSecondGuideType.UgcCard:
                {
                    //地图- -卡牌升级
                    QuicklySkipProcessor.GotoUGCCultivateCardLevelUp();
                }
                break;
            case CombatPowerSecondGuideType.UgcTrap:
                {
                    //地图- -陷阱升级
                    QuicklySkipProcessor.GotoUGCCultivateTrapLevelUp();
                }
                break;

        }
    }

    /// <summary>
    /// Runs when the scroll view moves this cell from the first position to the last; the cell is
    /// rebound to the next entry, or hidden when GetNextItem returns null.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // This local shadows the data field; Init copies it into the field.
        CombatPowerSecondGuideData data = powerUpEquipScrollView.GetNextItem();
        if(data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        // Reactivated before Init, so a cell hidden earlier at a list end shows again once there
        // is data for it.
        gameObject.SetActive(true);
        Init(data);
    }

    /// <summary>
    /// Mirror of DoFirstToLast for scrolling the other way; it uses GetLastItem and hides the cell
    /// on null.
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        CombatPowerSecondGuideData data = powerUpEquipScrollView.GetLastItem();
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        Init(data);
    }
}
