/*
 * Shows and drives the upgrade panel for the UGC item that the window's business object has
 * selected. That item is a monster card, a trap or a global skill. The panel fills the fixed slots
 * for resistances, costs and attributes with the current values and the gain at the next level.
 * Selection changes reach the panel through a UniRx subscription, which calls InitInfo. The
 * upgrade button calls the item's own Upgrade method. A UgcCardUpgrade window message then starts
 * a coroutine that plays highlight effects on the rows flagged in LightEffectList, then calls
 * InitInfo again so the rows show the new level.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UniRx;
using System.Runtime;

/// <summary>
/// Implements IEscapeClickHandler so the escape key can close the window through OnEscapeClick.
/// </summary>
public class UGCUpgradeWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// 属性抗性最大数量初始4
    /// </summary>
    const int MaxResistance = 4;
    /// <summary>
    /// 消耗物最大数量初始2
    /// </summary>
    const int MaxCosnt = 2;
    /// <summary>
    /// 属性最大数量 6
    /// </summary>
    const int MaxAttribute = 6;
    /// <summary>
    /// 卡牌等级文本
    /// </summary>
    Text Txt_GradeNum;
    /// <summary>
    /// 卡牌gameObject
    /// </summary>
    GameObject Go_CardItem;
    /// <summary>
    /// 卡牌icon
    /// </summary>
    Image Img_Icon;
    /// <summary>
    /// ugc卡牌
    /// </summary>
    Go_UGCBuildingCardItem UGCCardItem;
    /// <summary>
    /// 信息gameObject
    /// </summary>
    GameObject Go_ItemInfo;
    /// <summary>
    /// 等级文本
    /// </summary>
    Text Txt_Level;
    /// <summary>
    /// 名字文本
    /// </summary>
    Text Txt_Name;
    /// <summary>
    /// 类型文本
    /// </summary>
    Text Txt_TypeName;
    /// <summary>
    /// 描述文本
    /// </summary>
    Text Txt_Interduce;
    /// <summary>
    /// 抗性gameobject
    /// </summary>
    GameObject Go_Resistance;
    /// <summary>
    /// 列表gameobject
    /// </summary>
    GameObject Go_IconList;
    /// <summary>
    /// 建筑gameObject
    /// </summary>
    GameObject Go_Building;
    /// <summary>
    /// 建筑等级文本
    /// </summary>
    Text Txt_BuildingLevel;
    /// <summary>
    /// 升级按钮
    /// </summary>
    Button Btn_Upgrade;
    /// <summary>
    /// 按钮loop特效
    /// </summary>
    ImageEffect UpgradeEffect;
    /// <summary>
    /// 满级提示文本
    /// </summary>
    Text Txt_MaxTip;
    /// <summary>
    /// ugc业务逻辑类
    /// </summary>
    UGCBuildingCardBiz Biz;
    /// <summary>
    /// UGC陷阱业务逻辑类
    /// </summary>
    UGCBuildingTrapBiz TrapBiz;
    /// <summary>
    /// 当前卡牌信息
    /// </summary>
    UGCItem CurItem;

    /// <summary>
    /// 属性抗性信息列表
    /// </summary>
    List<ResistanceInfo> ResistanceInfoList = new List<ResistanceInfo>();
    /// <summary>
    /// 消耗信息列表
    /// </summary>
    List<CostInfo> CostInfoList = new List<CostInfo>();
    /// <summary>
    /// 主要属性列表
    /// </summary>
    List<AttributeInfo> AttributeInfoList = new List<AttributeInfo>();
    /// <summary>
    /// 需要特效的下标列表
    /// </summary>
    List<int> LightEffectList = new List<int>();

    /// <summary>
    /// Finds every child control by a fixed hierarchy path once, when the GUI is built, so all
    /// later refreshes only write to cached references. If a path does not match the prefab, the
    /// Find result is null and the chained .gameObject throws here.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_ItemInfo = transform.Find("Go_UGCUpgrade/Go_LayoutList/Go_ItemInfo").gameObject;
        UGCCardItem = Go_ItemInfo.transform.Find("Go_UGCBuildingItem").gameObject.GetComponent<Go_UGCBuildingCardItem>();
        Txt_GradeNum = UGUITool.GetChildControl<Text>(Go_ItemInfo, "Go_Grade/Txt_GradeNum");
        Txt_Level = UGUITool.GetChildControl<Text>(Go_ItemInfo, "Go_Info/Txt_Level");
        Txt_Name = UGUITool.GetChildControl<Text>(Go_ItemInfo, "Go_Info/Txt_Name");
        Txt_TypeName = UGUITool.GetChildControl<Text>(Go_ItemInfo, "Go_Info/Txt_TypeName");
        Txt_Interduce = UGUITool.GetChildControl<Text>(Go_ItemInfo, "Txt_Interduce");
        Go_Resistance = transform.Find("Go_UGCUpgrade/Go_LayoutList/Go_DetailList/Go_Resistance").gameObject;
        // The three slot lists are cleared before filling so that running init again does not add
        // the slots twice. InitInfo reads the slots by fixed index (resistances 0-3, costs 0-1,
        // attributes 0-5), so the list sizes must match those indices.
        ResistanceInfoList.Clear();
        for (int i = 0; i < MaxResistance; i++)
        {
            // Child names carry a numeric suffix that runs from 0 up to the count minus one, for
            // example Go_Icon0 to Go_Icon3 for the four resistance slots.
            ResistanceInfo tmpInfo = new ResistanceInfo(Go_Resistance.transform.Find(string.Format("Go_IconList/Go_Icon{0}", i)).gameObject);
            ResistanceInfoList.Add(tmpInfo);
        }
        CostInfoList.Clear();
        for (int i = 0; i < MaxCosnt; i++)
        {
            CostInfo tmpInfo = new CostInfo(transform.Find(string.Format("Go_UGCUpgrade/Go_Cost/Go_Coin{0}", i)).gameObject);
            CostInfoList.Add(tmpInfo);
        }
        AttributeInfoList.Clear();
        for (int i = 0; i < MaxAttribute; i++)
        {
            AttributeInfo tmpInfo = new AttributeInfo(transform.Find(string.Format("Go_UGCUpgrade/Go_LayoutList/Go_DetailList/Go_AttributeList/Go_UGCUpgradeAttributeItem{0}", i)).gameObject);
            AttributeInfoList.Add(tmpInfo);
        }
        // The building row sits under the cost area. Only the trap branch of InitInfo turns it on,
        // to show the floating island level that the trap needs.
        Go_Building = transform.Find("Go_UGCUpgrade/Go_Cost/Go_Building").gameObject;
        Txt_BuildingLevel = UGUITool.GetChildControl<Text>(Go_Building, "Txt_BuildingLevel");
        Btn_Upgrade = UGUITool.GetChildControl<Button>(gameObject, "Go_UGCUpgrade/Btn_Upgrade");
        UpgradeEffect = UGUITool.GetChildControl<ImageEffect>(Btn_Upgrade.gameObject, "Img_Btn");
        Txt_MaxTip = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCUpgrade/Txt_MaxTip");
        Img_Icon = UGUITool.GetChildControl<Image>(Go_ItemInfo, "Go_UGCBuildingItem/Go_CardItem/Img_Icon");
    }

    /// <summary>
    /// The button listener and the message handler are added on every open and removed in
    /// OnPreClose. Without that pairing, reopening the window would stack duplicate listeners and
    /// one click would upgrade more than once.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Upgrade.onClick.AddListener(OnBtnUpgrade);
        // UpfateInfo runs when a UgcCardUpgrade message is sent, which is what starts the
        // post-upgrade effects and the refresh.
        WinMsg.RegisterMsg(WinMsgType.UgcCardUpgrade, UpfateInfo);
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// Undoes exactly what OnAfterOpen registered. RemoveAllListeners also clears any other
    /// listener that was attached to this button.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Upgrade.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.UgcCardUpgrade, UpfateInfo);
    }

    /// <summary>
    /// Picks the business object by its runtime type and subscribes to its CurItemCard stream. Each
    /// selected item is pushed into SelectRefresh. The subscription goes into the base class's
    /// subscribe collection, which owns its lifetime.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Only Biz or TrapBiz is assigned, never both. windowBiz must be one of these two types,
        // because any other type makes the as-cast below give null.
        if (windowBiz is UGCBuildingCardBiz)
        {
            Biz = (windowBiz as UGCBuildingCardBiz);
            subscribe.Add(Biz.CurItemCard.Subscribe(x =>
            {
                SelectRefresh(x);
            }));
        }
        else
        {
            // Any windowBiz that is not a UGCBuildingCardBiz is taken to be the trap business
            // object, and the subscription is added on that basis.
            TrapBiz = (windowBiz as UGCBuildingTrapBiz);
            subscribe.Add(TrapBiz.CurItemCard.Subscribe(x =>
            {
                SelectRefresh(x);
            }));
        }
    }

    /// <summary>
    /// 改变特效
    /// </summary>
    private void ChangeEffect(bool _isCan)
    {
        if (!_isCan)
        {
            UpgradeEffect.BeginGray();
        }
        else
        {
            UpgradeEffect.EndGray();
        }
    }

    /// <summary>
    /// 选择刷新ui
    /// </summary>
    private void SelectRefresh(UGCItem _iteminfo)
    {
        // Stops the card-icon upgrade effect that UpfateInfo may have started, so a new selection
        // does not keep showing the previous item's effect.
        Singleton<SFXPlay>.Instance.Stop(Img_Icon.gameObject, "E_UI_UGC_CardUpgrade_2");
        InitInfo(_iteminfo);
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    private void UpfateInfo(params object[] _objs)
    {
        // Does nothing until InitInfo has stored at least one item. That keeps DelayEffect from
        // running with a null CurItem.
        if (CurItem != null)
        {
            if (windowBiz is UGCBuildingCardBiz)
            {
                // The icon effect plays only under the card business object. DelayEffect makes the
                // same type check, so the one-second wait is used only in the case where this
                // effect is playing.
                Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Icon.gameObject, "E_UI_UGC_CardUpgrade_2", 1f, true, winInfo.windowType, 0);
            }
            // Starts the coroutine by its method name as a string. Renaming DelayEffect without
            // changing this string would stop the effect from running.
            StartCoroutine("DelayEffect");
        }
    }

    /// <summary>
    /// 延迟特效显示
    /// </summary>
    IEnumerator DelayEffect()
    {
        // Under the card business object, the row highlights wait one second so they come after
        // the icon effect. The trap flow starts the highlights at once.
        if (windowBiz is UGCBuildingCardBiz)
        {
            yield return new WaitForSeconds(1);
        }
        // LightEffectList still holds the rows that the previous InitInfo flagged as growing at
        // the next level. Those are the rows whose values this upgrade changes, so they are the
        // ones that get the effect.
        for (int i = 0; i < LightEffectList.Count; i++)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(AttributeInfoList[LightEffectList[i]].Go_UGCUpgradeAttributeItem, "E_UI_UGC_CardUpgrade_3", 1f, true, winInfo.windowType, 0);
        }
        // After 0.8 seconds each flagged base value is set to 1.8 times its scale and tweened back
        // to normal scale over 0.6 seconds, a pop before the text is rewritten.
        yield return new WaitForSeconds(0.8f);
        for (int i = 0; i < LightEffectList.Count; i++)
        {
            AttributeInfoList[LightEffectList[i]].Txt_Basic.gameObject.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
            iTween.ScaleTo(AttributeInfoList[LightEffectList[i]].Txt_Basic.gameObject, Vector3.one, 0.6f);
        }
        // Runs last because InitInfo clears LightEffectList and rebuilds it for the next level.
        // Calling it earlier would change which rows the loops above touch. It redraws CurItem, so
        // the panel shows whatever the item object now holds.
        InitInfo(CurItem);
    }

    /// <summary>
    /// 初始化卡牌界面
    /// </summary>
    /// <param name="_iteminfo"></param>
    private void InitInfo(UGCItem _iteminfo)
    {
        // A null item leaves the panel and CurItem as they are.
        if (_iteminfo == null)
        {
            return;
        }
        // CurItem is the item that OnBtnUpgrade acts on and that DelayEffect redraws.
        CurItem = _iteminfo;
        // The list is rebuilt from scratch below. Each row index is added only when that row's
        // value rises at the next level.
        LightEffectList.Clear();
        // The team-level scaling used by every growth-based value. For example, team level 20 with
        // a configured factor of 0.5 gives 20 × 0.01 × 0.5 = 0.1, so values are multiplied by 1.1.
        float tmpTeamFactor = ((Singleton<CharacterMgr>.Instance.TeamLevel.Value) * 0.01f) * RefGeneral.GetFloatValue("UGCDifficultyTeamLevelFactor");
        // The type checks run in the order card, then trap. Any other item falls through to the
        // global-skill branch.
        if (_iteminfo is UGCItemCard)
        {
            UGCItemCard tmpCard = (_iteminfo as UGCItemCard);
            RefMosterCard tmpRefData = tmpCard.GetRefData();
            // Score, level, name and description are filled in the same way in all three branches.
            // Only the source of the reference data differs.
            Txt_GradeNum.text = _iteminfo.mItemScore.ToString();
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _iteminfo.mLevel.Value);
            Txt_Name.text = GameMessage.GetLang(tmpRefData.cardName);
            Txt_Interduce.text = GameMessage.GetLang(tmpRefData.cardDes);
            Txt_TypeName.text = GameMessage.GetLang(tmpRefData.monTypeKey);
            UGCCardItem.InitInfo(tmpCard);
            Go_Resistance.SetActive(true);
            RefActor tmpActor = RefActor.GetRefData(tmpRefData.actorId);
            // Each raw resistance is multiplied by 0.001 before the percent sign is added. For
            // example, a raw 250 is shown as "0.25 %". The four slots are always poison, burn,
            // bleed and plague, in that order.
            ResistanceInfoList[0].Txt_Level.text = string.Format("{0} %", tmpActor.poisonReduce* 0.001);
            ResistanceInfoList[1].Txt_Level.text = string.Format("{0} %", tmpActor.burnReduce* 0.001);
            ResistanceInfoList[2].Txt_Level.text = string.Format("{0} %", tmpActor.bleedReduce* 0.001);
            ResistanceInfoList[3].Txt_Level.text = string.Format("{0} %", tmpActor.plagueReduce* 0.001);
            Go_Building.SetActive(false);
            // Cards use a single cost. Slot 0 shows it only while the card can still gain a level,
            // and every other slot is hidden.
            for (int i = 0; i < CostInfoList.Count; i++)
            {
                if (i == 0)
                {
                    CostInfoList[i].Go_Coin.SetActive(tmpCard.CanAddItemLevel());
                    if (tmpCard.CanAddItemLevel())
                    {
                        RefUniformItem tmpCostRefData = RefUniformItem.GetRefdata(tmpRefData.costId);
                        CostInfoList[i].Go_Coin.SetActive(true);
                        RefIcon.SetSprite(CostInfoList[i].Img_Icon, tmpCostRefData.Icon);
                        CostInfoList[i].Txt_CoinNum.text = tmpRefData.costNum.ToString();
                        // The cost turns green when the owned count is at least costNum and red
                        // otherwise. For example, costNum 50 with 49 owned shows red.
                        CostInfoList[i].Txt_CoinNum.color = tmpRefData.costNum <= Singleton<ItemManager>.Instance.GetItemNum(tmpRefData.costId) ? Color.green : Color.red;
                    }
                }
                else
                {
                    CostInfoList[i].Go_Coin.SetActive(false);
                }
            }
            // A card that can gain no more levels swaps the upgrade button for the max-level tip.
            // The button goes gray through ChangeEffect when the card can gain a level but
            // CanUpgrade is false.
            Btn_Upgrade.gameObject.SetActive(tmpCard.CanAddItemLevel());
            Txt_MaxTip.gameObject.SetActive(!tmpCard.CanAddItemLevel());
            if (tmpCard.CanAddItemLevel())
            {
                ChangeEffect(tmpCard.CanUpgrade());
            }
            // Next-level data is fetched only when CanUpgrade is true. Otherwise it stays null,
            // and the null checks below hide every "+" value.
            RefMosterCard tmpNextData = null;
            if (tmpCard.CanUpgrade())
            {
                tmpNextData = tmpCard.GetNextData();
            }
            AttributeInfoList[0].Go_UGCUpgradeAttributeItem.SetActive(true);
            RefProperties tmpPro = RefProperties.GetRefData((int)EActorProperty.MaxHp);
            AttributeInfoList[0].Txt_Name.text = GameMessage.GetLang(tmpPro.Name);
            // Base value = raw × (1 + growFix) × (1 + team factor), then cut to an int. For
            // example, MaxHP 1000, growFix 0.2 and team factor 0.1 give 1000 × 1.2 × 1.1 = 1320.
            AttributeInfoList[0].Txt_Basic.text = ((int)(tmpActor.MaxHP * (1 + tmpRefData.growFix) * (1 + tmpTeamFactor))).ToString();
            RefIcon.SetSprite(AttributeInfoList[0].Img_Icon, "UGC_MaxHp");
            // A row grows only if the next level's growFix times the raw stat is positive. That
            // also hides the gain for a stat whose raw value is 0.
            bool tmpIsGrow = tmpCard.CanUpgrade() && tmpNextData != null && tmpActor.MaxHP * tmpNextData.growFix > 0;
            AttributeInfoList[0].Txt_Increased.gameObject.SetActive(tmpIsGrow);
            if (tmpIsGrow)
            {
                LightEffectList.Add(0);
                // The gain uses the growFix difference. With next growFix 0.3 in the example
                // above, it is 1000 × (0.3 − 0.2) × 1.1 = 110, shown as "+ 110".
                AttributeInfoList[0].Txt_Increased.text = string.Format("+ {0}", (int)(tmpActor.MaxHP * (tmpNextData.growFix - tmpRefData.growFix) * (1 + tmpTeamFactor)));
            }

            tmpPro = RefProperties.GetRefData((int)EActorProperty.P_Attack);
            AttributeInfoList[1].Go_UGCUpgradeAttributeItem.SetActive(true);
            AttributeInfoList[1].Txt_Name.text = GameMessage.GetLang(tmpPro.Name);
            AttributeInfoList[1].Txt_Basic.text = ((int)(tmpActor.PhysAtk * (1 + tmpRefData.growFix) * (1 + tmpTeamFactor))).ToString();
            RefIcon.SetSprite(AttributeInfoList[1].Img_Icon, "UGC_PhyAttackIcon");
            tmpIsGrow = tmpCard.CanUpgrade() && tmpNextData != null && tmpActor.PhysAtk * tmpNextData.growFix > 0;
            AttributeInfoList[1].Txt_Increased.gameObject.SetActive(tmpIsGrow);
            if (tmpIsGrow)
            {
                LightEffectList.Add(1);
                AttributeInfoList[1].Txt_Increased.text = string.Format("+ {0}", (int)(tmpActor.PhysAtk * (tmpNextData.growFix - tmpRefData.growFix) * (1 + tmpTeamFactor)));
            }

            AttributeInfoList[2].Go_UGCUpgradeAttributeItem.SetActive(true);
            tmpPro = RefProperties.GetRefData((int)EActorProperty.M_Attack);
            AttributeInfoList[2].Txt_Name.text = GameMessage.GetLang(tmpPro.Name);
            AttributeInfoList[2].Txt_Basic.text = ((int)(tmpActor.MagicAtk * (1 + tmpRefData.growFix) * (1 + tmpTeamFactor))).ToString();
            RefIcon.SetSprite(AttributeInfoList[2].Img_Icon, "UGC_MagAttackIcon");
            tmpIsGrow = tmpCard.CanUpgrade() && tmpNextData != null && tmpActor.MagicAtk * tmpNextData.growFix > 0;
            AttributeInfoList[2].Txt_Increased.gameObject.SetActive(tmpIsGrow);
            if (tmpIsGrow)
            {
                LightEffectList.Add(2);
                AttributeInfoList[2].Txt_Increased.text = string.Format("+ {0}", (int)(tmpActor.MagicAtk * (tmpNextData.growFix - tmpRefData.growFix) * (1 + tmpTeamFactor)));
            }

            AttributeInfoList[3].Go_UGCUpgradeAttributeItem.SetActive(true);
            tmpPro = RefProperties.GetRefData((int)EActorProperty.P_Defend);
            AttributeInfoList[3].Txt_Name.text = GameMessage.GetLang(tmpPro.Name);
            AttributeInfoList[3].Txt_Basic.text = ((int)(tmpActor.PhysDef * (1 + tmpRefData.growFix) * (1 + tmpTeamFactor))).ToString();
            RefIcon.SetSprite(AttributeInfoList[3].Img_Icon, "UGC_PhyDefendIcon");
            tmpIsGrow = tmpCard.CanUpgrade() && tmpNextData != null && tmpActor.PhysDef * tmpNextData.growFix > 0;
            AttributeInfoList[3].Txt_Increased.gameObject.SetActive(tmpIsGrow);
            if (tmpIsGrow)
            {
                LightEffectList.Add(3);
                AttributeInfoList[3].Txt_Increased.text = string.Format("+ {0}", (int)(tmpActor.PhysDef * (tmpNextData.growFix - tmpRefData.growFix) * (1 + tmpTeamFactor)));
            }

            AttributeInfoList[4].Go_UGCUpgradeAttributeItem.SetActive(true);
            tmpPro = RefProperties.GetRefData((int)EActorProperty.M_Defend);
            AttributeInfoList[4].Txt_Name.text = GameMessage.GetLang(tmpPro.Name);
            AttributeInfoList[4].Txt_Basic.text = ((int)(tmpActor.MagicDef * (1 + tmpRefData.growFix) * (1 + tmpTeamFactor))).ToString();
            RefIcon.SetSprite(AttributeInfoList[4].Img_Icon, "UGC_MagDefendIcon");
            tmpIsGrow = tmpCard.CanUpgrade() && tmpNextData != null && tmpActor.MagicDef * tmpNextData.growFix > 0;
            AttributeInfoList[4].Txt_Increased.gameObject.SetActive(tmpIsGrow);
            if (tmpIsGrow)
            {
                LightEffectList.Add(4);
                AttributeInfoList[4].Txt_Increased.text = string.Format("+ {0}", (int)(tmpActor.MagicDef * (tmpNextData.growFix - tmpRefData.growFix) * (1 + tmpTeamFactor)));
            }

            AttributeInfoList[5].Go_UGCUpgradeAttributeItem.SetActive(true);
            RefIcon.SetSprite(AttributeInfoList[5].Img_Icon, "UGC_SpeedIcon");
            AttributeInfoList[5].Txt_Name.text = GameMessage.GetLang("MoveAttackSpeed");
            // The speed row shows two localized keys, one for move speed and one for attack speed.
            // speedKey must hold at least two entries, and this row never grows, so it is never
            // added to LightEffectList.
            AttributeInfoList[5].Txt_Basic.text = string.Format("{0} / {1}", GameMessage.GetLang(tmpRefData.speedKey[0]), GameMessage.GetLang(tmpRefData.speedKey[1]));
            AttributeInfoList[5].Txt_Increased.gameObject.SetActive(false);
        }
        else if (_iteminfo is UGCItemTrap)
        {
            UGCItemTrap tmpTrap = (_iteminfo as UGCItemTrap);
            RefUGCTrap tmpRefData = tmpTrap.GetRefData();
            UGCCardItem.InitInfo(tmpTrap);
            Txt_GradeNum.text = _iteminfo.mItemScore.ToString();
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _iteminfo.mLevel.Value);
            Txt_Name.text = GameMessage.GetLang(tmpRefData.trapName);
            Txt_Interduce.text = GameMessage.GetLang(tmpRefData.trapDesc);
            Go_Resistance.SetActive(false);
            // For traps the building row, the cost slots and the upgrade button appear only when
            // IsMaxLevel is true. When it is false, the max-level tip is shown instead.
            Go_Building.SetActive(tmpTrap.IsMaxLevel());
            // Next-level data for traps is fetched when either check passes. Unlike cards and
            // skills, this branch does not depend on CanUpgrade.
            bool tmpIsCanUp = tmpTrap.CanAddItemLevel() || tmpTrap.IsMaxLevel();
            if (tmpTrap.IsMaxLevel())
            {
                IMainCityData tmpMainCityBiz = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
                BuildingData tmpBuilding = tmpMainCityBiz.GetBuildingData(BuildingType.FloatIsland);
                RefFloatIslandRank tmpRefFloatIsland = RefFloatIslandRank.GetRefData(tmpBuilding.level.Value);
                // When the island rank's trap level limit has been reached, the required island
                // level is the current one plus 1, shown in red. Otherwise it is the current
                // level, shown in green. For example, island level 3, limit 10 and trap level 10
                // show level 4 in red.
                int tmpLevel = (tmpRefFloatIsland.TrapLevelLimit <= _iteminfo.mLevel.Value) ? (tmpBuilding.level.Value + 1) : tmpBuilding.level.Value;
                Txt_BuildingLevel.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), tmpLevel);
                Txt_BuildingLevel.color = (tmpRefFloatIsland.TrapLevelLimit <= _iteminfo.mLevel.Value) ? Color.red : Color.green;
            }
            // Traps can list several costs, one per slot up to the two slots. Costs beyond
            // costId.Count leave their slots hidden, and costNum is read at the same index as
            // costId.
            for (int i = 0; i < CostInfoList.Count; i++)
            {
                if (i < tmpRefData.costId.Count)
                {
                    CostInfoList[i].Go_Coin.SetActive(tmpTrap.IsMaxLevel());
                    if (tmpTrap.IsMaxLevel())
                    {
                        RefUniformItem tmpCostRefData = RefUniformItem.GetRefdata(tmpRefData.costId[i]);
                        RefIcon.SetSprite(CostInfoList[i].Img_Icon, tmpCostRefData.Icon);
                        CostInfoList[i].Txt_CoinNum.text = tmpRefData.costNum[i].ToString();
                        CostInfoList[i].Txt_CoinNum.color = tmpRefData.costNum[i] <= Singleton<ItemManager>.Instance.GetItemNum(tmpRefData.costId[i]) ? Color.green : Color.red;
                    }
                }
                else
                {
                    CostInfoList[i].Go_Coin.SetActive(false);
                }
            }
            Btn_Upgrade.gameObject.SetActive(tmpTrap.IsMaxLevel());
            Txt_MaxTip.gameObject.SetActive(!tmpTrap.IsMaxLevel());
            if (tmpTrap.IsMaxLevel())
            {
                ChangeEffect(tmpTrap.CanUpgrade());
            }
            RefActor tmpActor = RefActor.GetRefData(tmpRefData.actorID);
            RefUGCTrap tmpNextData = null;
            // When tmpIsCanUp is false, tmpNextData stays null, so no trap row shows a "+" value
            // or enters LightEffectList.
            if (tmpIsCanUp)
            {
                tmpNextData = tmpTrap.GetNextData();
            }
            // Each trap row is shown only when its source value is positive. A row that stays
            // hidden keeps whatever text it had from an earlier item.
            AttributeInfoList[0].Go_UGCUpgradeAttributeItem.SetActive(tmpActor.PhysAtk > 0);
            if (tmpActor.PhysAtk > 0)
            {
                RefProperties tmpPro = RefProperties.GetRefData((int)EActorProperty.P_Attack);
                RefIcon.SetSprite(AttributeInfoList[0].Img_Icon, "UGC_PhyAttackIcon");
                AttributeInfoList[0].Txt_Name.text = GameMessage.GetLang(tmpPro.Name);
                AttributeInfoList[0].Txt_Basic.text = ((int)(tmpActor.PhysAtk * (1 + tmpRefData.growFix) * (1 + tmpTeamFactor))).ToString();
                bool tmpIsGrow = tmpIsCanUp && tmpNextData != null && tmpActor.PhysAtk * tmpNextData.growFix > 0;
                AttributeInfoList[0].Txt_Increased.gameObject.SetActive(tmpIsGrow);
                if (tmpIsGrow)
                {
                    LightEffectList.Add(0);
                    AttributeInfoList[0].Txt_Increased.text = string.Format("+ {0}", (int)(tmpActor.PhysAtk * (tmpNextData.growFix - tmpRefData.growFix) * (1 + tmpTeamFactor)));
                }
            }
            AttributeInfoList[1].Go_UGCUpgradeAttributeItem.SetActive(tmpActor.MagicAtk > 0);
            if (tmpActor.MagicAtk > 0)
            {
                RefProperties tmpPro = RefProperties.GetRefData((int)EActorProperty.M_Attack);
                RefIcon.SetSprite(AttributeInfoList[1].Img_Icon, "UGC_MagAttackIcon");
                AttributeInfoList[1].Txt_Name.text = GameMessage.GetLang(tmpPro.Name);
                AttributeInfoList[1].Txt_Basic.text = ((int)(tmpActor.MagicAtk * (1 + tmpRefData.growFix) * (1 + tmpTeamFactor))).ToString();
                bool tmpIsGrow = tmpIsCanUp && tmpNextData != null && tmpActor.MagicAtk * tmpNextData.growFix > 0;
                AttributeInfoList[1].Txt_Increased.gameObject.SetActive(tmpIsGrow);
                if (tmpIsGrow)
                {
                    LightEffectList.Add(1);
                    AttributeInfoList[1].Txt_Increased.text = string.Format("+ {0}", (int)(tmpActor.MagicAtk * (tmpNextData.growFix - tmpRefData.growFix) * (1 + tmpTeamFactor)));
                }
            }
            // The damage-over-time row picks its icon by appending dotEffectType to "Icon_Dot".
            // Its value is dotDmgPer × 0.001 with a percent sign, so a raw 2000 is shown as "2 %".
            AttributeInfoList[2].Go_UGCUpgradeAttributeItem.SetActive(tmpRefData.dotEffectType > 0);
            if (tmpRefData.dotEffectType > 0)
            {
                AttributeInfoList[2].Txt_Name.text = GameMessage.GetLang("DotDamage");
                RefIcon.SetSprite(AttributeInfoList[2].Img_Icon, string.Format("Icon_Dot{0}", tmpRefData.dotEffectType));
                AttributeInfoList[2].Txt_Basic.text = string.Format("{0} %", tmpRefData.dotDmgPer * 0.001);
                // The damage-over-time row never shows a gain and is never flagged for the upgrade
                // effect.
                AttributeInfoList[2].Txt_Increased.gameObject.SetActive(false);
            }
            // Duration and interval are multiplied by 0.001 before display. For example,
            // effectTime 3000 is shown as 3. A next-level value of 4000 gives "+ 1".
            double tmpValue = tmpRefData.effectTime * 0.001;
            AttributeInfoList[3].Go_UGCUpgradeAttributeItem.SetActive(tmpValue > 0);
            if (tmpValue > 0)
            {
                AttributeInfoList[3].Txt_Name.text = GameMessage.GetLang("Duration");
                RefIcon.SetSprite(AttributeInfoList[3].Img_Icon, "UGC_DurationIcon");
                AttributeInfoList[3].Txt_Basic.text = (tmpRefData.effectTime * 0.001).ToString();
                // Only a strictly positive difference counts as growth, so an equal or lower next
                // value hides the "+" text.
                bool tmpIsGrow = tmpIsCanUp && tmpNextData != null && (tmpNextData.effectTime * 0.001 - tmpValue) > 0;
                AttributeInfoList[3].Txt_Increased.gameObject.SetActive(tmpIsGrow);
                if (tmpIsGrow)
                {
                    LightEffectList.Add(3);
                    AttributeInfoList[3].Txt_Increased.text = string.Format("+ {0}", tmpNextData.effectTime * 0.001 - tmpValue);
                }
            }
            tmpValue = tmpRefData.intervalTime * 0.001;
            AttributeInfoList[4].Go_UGCUpgradeAttributeItem.SetActive(tmpValue > 0);
            if (tmpValue > 0)
            {
                AttributeInfoList[4].Txt_Name.text = GameMessage.GetLang("Interval");
                RefIcon.SetSprite(AttributeInfoList[4].Img_Icon, "UGC_IntervalIcon");
                AttributeInfoList[4].Txt_Basic.text = (tmpRefData.intervalTime * 0.001).ToString();
                bool tmpIsGrow = tmpIsCanUp && tmpNextData != null && (tmpNextData.intervalTime * 0.001 - tmpValue) > 0;
                AttributeInfoList[4].Txt_Increased.gameObject.SetActive(tmpIsGrow);
                if (tmpIsGrow)
                {
                    LightEffectList.Add(4);
                    AttributeInfoList[4].Txt_Increased.text = string.Format("+ {0}", tmpNextData.intervalTime * 0.001 - tmpValue);
                }
            }
            // The set-count row compares whole numbers. For example, setNum 2 moving to 3 shows "+
            // 1" and flags row 5.
            AttributeInfoList[5].Go_UGCUpgradeAttributeItem.SetActive(tmpRefData.setNum > 0);
            if (tmpRefData.setNum > 0)
            {
                AttributeInfoList[5].Txt_Name.text = GameMessage.GetLang("SetTimes");
                AttributeInfoList[5].Txt_Basic.text = tmpRefData.setNum.ToString();
                RefIcon.SetSprite(AttributeInfoList[5].Img_Icon, "UGC_SetNumIcon");
                bool tmpIsGrow = tmpIsCanUp && tmpNextData != null && (tmpNextData.setNum - tmpRefData.setNum) > 0;
                AttributeInfoList[5].Txt_Increased.gameObject.SetActive(tmpIsGrow);
                if (tmpIsGrow)
                {
                    LightEffectList.Add(5);
                    AttributeInfoList[5].Txt_Increased.text = string.Format("+ {0}", tmpNextData.setNum - tmpRefData.setNum);
                }
            }
        }
        else
        {
            // Global skills reuse the card layout: one cost in slot 0, the button shown while
            // CanAddItemLevel is true, and next-level data only when CanUpgrade is true.
            UGCItemGlobalSkill tmpSkill = (_iteminfo as UGCItemGlobalSkill);
            RefUGCGlobalSkill tmpRefData = tmpSkill.GetRefData();
            UGCCardItem.InitInfo(tmpSkill);
            Txt_GradeNum.text = _iteminfo.mItemScore.ToString();
            Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _iteminfo.mLevel.Value);
            Txt_Name.text = GameMessage.GetLang(tmpRefData.NameKey);
            Txt_Interduce.text = GameMessage.GetLang(tmpRefData.Describe);
            Go_Resistance.SetActive(false);
            Go_Building.SetActive(false);
            for (int i = 0; i < CostInfoList.Count; i++)
            {
                if (i == 0)
                {
                    CostInfoList[i].Go_Coin.SetActive(tmpSkill.CanAddItemLevel());
                    if (tmpSkill.CanAddItemLevel())
                    {
                        RefUniformItem tmpCostRefData = RefUniformItem.GetRefdata(tmpRefData.costId);
                        RefIcon.SetSprite(CostInfoList[i].Img_Icon, tmpCostRefData.Icon);
                        CostInfoList[i].Txt_CoinNum.text = tmpRefData.costNum.ToString();
                        CostInfoList[i].Txt_CoinNum.color = tmpRefData.costNum <= Singleton<ItemManager>.Instance.GetItemNum(tmpRefData.costId) ? Color.green : Color.red;
                    }
                }
                else
                {
                    CostInfoList[i].Go_Coin.SetActive(false);
                }
            }
            Btn_Upgrade.gameObject.SetActive(tmpSkill.CanAddItemLevel());
            Txt_MaxTip.gameObject.SetActive(!tmpSkill.CanAddItemLevel());
            if (tmpSkill.CanAddItemLevel())
            {
                ChangeEffect(tmpSkill.CanUpgrade());
            }
            RefUGCGlobalSkill tmpNextData = null;
            if (tmpSkill.CanUpgrade())
            {
                tmpNextData = tmpSkill.GetNextData();
            }
            AttributeInfoList[0].Go_UGCUpgradeAttributeItem.SetActive(tmpRefData.Damage > 0);
            if (tmpRefData.Damage > 0)
            {
                // The damage row borrows the physical-attack name and icon. Its value uses the
                // same growth formula as the card stats, with Damage as the raw value.
                RefProperties tmpPro = RefProperties.GetRefData((int)EActorProperty.P_Attack);
                AttributeInfoList[0].Txt_Name.text = GameMessage.GetLang(tmpPro.Name);
                AttributeInfoList[0].Txt_Basic.text = ((int)(tmpRefData.Damage * (1 + tmpRefData.growFix) * (1 + tmpTeamFactor))).ToString();
                RefIcon.SetSprite(AttributeInfoList[0].Img_Icon, "UGC_PhyAttackIcon");
                bool tmpIsGrow = tmpSkill.CanUpgrade() && tmpNextData != null && tmpRefData.Damage * tmpNextData.growFix > 0;
                AttributeInfoList[0].Txt_Increased.gameObject.SetActive(tmpIsGrow);
                if (tmpIsGrow)
                {
                    LightEffectList.Add(0);
                    AttributeInfoList[0].Txt_Increased.text = string.Format("+ {0}", (int)(tmpRefData.Damage * (tmpNextData.growFix - tmpRefData.growFix) * (1 + tmpTeamFactor)));
                }
            }
            AttributeInfoList[1].Go_UGCUpgradeAttributeItem.SetActive(tmpRefData.Radius > 0);
            if (tmpRefData.Radius > 0)
            {
                AttributeInfoList[1].Txt_Name.text = GameMessage.GetLang("AttackRange");
                // Radius and duration are shown raw and compared as raw differences, with no 0.001
                // factor and no team scaling.
                AttributeInfoList[1].Txt_Basic.text = tmpRefData.Radius.ToString();
                RefIcon.SetSprite(AttributeInfoList[1].Img_Icon, "UGC_AttackRange");
                bool tmpIsGrow = tmpSkill.CanUpgrade() && tmpNextData != null && (tmpNextData.Radius - tmpRefData.Radius) > 0;
                AttributeInfoList[1].Txt_Increased.gameObject.SetActive(tmpIsGrow);
                if (tmpIsGrow)
                {
                    LightEffectList.Add(1);
                    AttributeInfoList[1].Txt_Increased.text = string.Format("+ {0}", tmpNextData.Radius - tmpRefData.Radius);
                }
            }
            AttributeInfoList[2].Go_UGCUpgradeAttributeItem.SetActive(tmpRefData.EffectTime > 0);
            if (tmpRefData.EffectTime > 0)
            {
                AttributeInfoList[2].Txt_Name.text = GameMessage.GetLang("Duration");
                AttributeInfoList[2].Txt_Basic.text = tmpRefData.EffectTime.ToString();
                RefIcon.SetSprite(AttributeInfoList[2].Img_Icon, "UGC_DurationIcon");
                bool tmpIsGrow = tmpSkill.CanUpgrade() && tmpNextData != null && (tmpNextData.EffectTime - tmpRefData.EffectTime) > 0;
                AttributeInfoList[2].Txt_Increased.gameObject.SetActive(tmpIsGrow);
                if (tmpIsGrow)
                {
                    LightEffectList.Add(2);
                    AttributeInfoList[2].Txt_Increased.text = string.Format("+ {0}", tmpNextData.EffectTime - tmpRefData.EffectTime);
                }
            }
            // Global skills use only the first three rows, so rows 3 to 5 are hidden explicitly.
            // Otherwise rows left over from an earlier card or trap would stay visible.
            AttributeInfoList[3].Go_UGCUpgradeAttributeItem.SetActive(false);
            AttributeInfoList[4].Go_UGCUpgradeAttributeItem.SetActive(false);
            AttributeInfoList[5].Go_UGCUpgradeAttributeItem.SetActive(false);
        }
    }

    /// <summary>
    /// Handles the upgrade click for CurItem by its runtime type, in the same card, trap,
    /// global-skill order as InitInfo. Each branch calls Upgrade only when the item's CanUpgradeTip
    /// returns true.
    /// </summary>
    private void OnBtnUpgrade()
    {
        UGUITool.IgnoreRaycast(Btn_Upgrade.gameObject);
        if (CurItem is UGCItemCard)
        {
            UGCItemCard tmpCard = (CurItem as UGCItemCard);
            if (tmpCard.CanUpgradeTip())
            {
                tmpCard.Upgrade();
            }
        }
        else if (CurItem is UGCItemTrap)
        {
            UGCItemTrap tmpCard = (CurItem as UGCItemTrap);
            // A trap that cannot gain a level shows the TrapUpgradeTips message and returns before
            // CanUpgradeTip is checked.
            if (!tmpCard.CanAddItemLevel())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("TrapUpgradeTips"));
                return;
            }
            if (tmpCard.CanUpgradeTip())
            {
                tmpCard.Upgrade();
            }
        }
        else
        {
            UGCItemGlobalSkill tmpCard = (CurItem as UGCItemGlobalSkill);
            if(tmpCard.CanUpgradeTip())
            {
                tmpCard.Upgrade();
            }
        }
    }

    #region 退出窗口
    /// <summary>
    /// Returns true when it closes an opened window, so the escape press is consumed. It returns
    /// false in any other window state.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            // Closes the window by its runtime class name through the window controller.
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
    #endregion
}
