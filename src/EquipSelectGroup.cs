/*
 * Drives one equipment-slot row of a hero equipment window: it shows the equipped item's icon,
 * name, refine, enhancement and star levels, red-dot hints, and a button list that opens the info,
 * enhance, star-up, refine and inscription panels. InitComponent must run first to cache the child
 * UI elements by path, then Init binds the slot type, the parent window, the click listeners and
 * the message handlers, and UnInit removes them again. SetGroupValue is called whenever the slot's
 * equipment changes and redraws everything from it; a null equipment means an empty slot. Two
 * shared values tie the rows and panels together: the static HeroEquipWin.CurEquip marks which row
 * is expanded, and ItemManager.CurShowEquip tells the opened panel which equipment to show.
 * Broadcast messages for enhance, refine, star-up, inscription and window-close events update only
 * the affected labels, dots and button highlights.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// A plain class, not a MonoBehaviour, so it owns no Unity lifecycle; the owning window must call
/// InitComponent, Init, SetGroupValue and UnInit itself.
/// </summary>
public class EquipSelectGroup
{
    /// <summary>
    /// Owning window, set in Init; Btn_Bg_OnClick calls its HideAllButtonList when this row is
    /// emptied or selected.
    /// </summary>
    private HeroEquipWin ParentWin;

    private GameObject __Parent;//父物体
    private Button __EventBg;//背景按钮
    private Button __BtnAdd;//添加装备按钮

    //Image
    private Image __EquipIcon;//装备Icon
    private Image __EquipBg;//装备背景
    private Image imgQualityFrame;//品质框
    //Image Star
    private Image[] Img_StarList = new Image[5];
    //GameObject
    private GameObject __LevelRoot;//装备信息根节点
    //Text
    private Text Txt_RefineLvl;//精炼等级
    private Text __EquipName;//装备名称
    private Text Txt_StrengthLevel;//装备强化等级
    private Text Txt_EquipType;//装备类型
    //GameObject
    private GameObject __BtnRoot;//按钮根节点
    //GameObject
    private GameObject __BtnRootBg;
    //Button
    private Button __BtnInfo;//简介按钮
    private Button __BtnUpgrade;//强化按钮
    private Button Btn_Forging;//升星按钮
    private Button Btn_Refine;//精炼按钮
    private Button Btn_Glyphs;//铭刻按钮
    //数据引用
    private HeroEquip __HeroEquip;
    /// <summary>
    /// Slot type this row stands for, set once in Init; used to check the backpack for same-type
    /// items, to ask for a recommended replacement and to find the equip slot in DoEquip.
    /// </summary>
    private EquipmentType __Slot;
    //GameObject
    private GameObject __UpTip;//最佳装备提示
    //GameObject
    private GameObject __RedTag1;//此条装备红点提示
    //GameObject
    private GameObject __RedTag2;//有强化红点提示
    //GameObject
    private GameObject __RedTag3;//可装备红点提示
    //GameObject
    private GameObject Img_RedPoint_Refine;//精炼提示
    //GameObject
    private GameObject Img_RedPoint_StarUp;//升星提示
    //GameObject
    private GameObject Img_RedPoint_Gly;//铭刻提示
    //GameObject
    private GameObject __StarRoot;
    //Image
    private Image Img_Btn_Selected_Info;
    private Image Img_Icon_Info;
    private Image Img_Icon_Selected_Info;

    private Image Img_Btn_Selected_UpGrade;
    private Image Img_Icon_UpGrade;
    private Image Img_Icon_Selected_UpGrade;

    private Image Img_Icon_Refine;
    private Image Img_Icon_Selected_Refine;
    private Image Img_Btn_Selected_Refine;

    private Image Img_Icon_Selected_Forging;
    private Image Img_Icon_Forging;
    private Image Img_Btn_Selected_Forging;

    private Image Img_Icon_Selected_Glyphs;
    private Image Img_Icon_Glyphs;
    private Image Img_Btn_Selected_Glyphs;

    //Image
    private Image Img_Lock_Refine;
    private Image Img_Lock_Forging;
    private Image Img_Lock_Glyphs;

    /// <summary>
    /// Which operation button is drawn as highlighted; None leaves every button in its unselected
    /// look.
    /// </summary>
    private enum ButtonSelectType
    {
        None,
        Upgrade,
        Forging,
        Refine,
        Info,
        Glyphs,
    }

    //初始化
    public void InitComponent(GameObject _parent)
    {
        // Every lookup below is a path relative to _parent, so renaming or moving a node in the
        // prefab breaks the matching field.
        this.__Parent = _parent;
        // The slot background gets a Button added if it has none, so clicking anywhere on the row
        // can select it.
        __EventBg = UGUITool.AddMissingComponent<Button>(UGUITool.GetChildControl<Transform>(_parent, "Go_EquipSlot/Img_BG"));
        __BtnAdd = UGUITool.GetChildControl<Button>(_parent, "Go_EquipSlot/Btn_Add");
        __EquipIcon = UGUITool.GetChildControl<Image>(_parent, "Go_EquipSlot/Go_EquipIcon/Img_ItemIcon");
        __EquipBg = UGUITool.GetChildControl<Image>(_parent, "Go_EquipSlot/Go_EquipIcon/Img_ItemIBg");
        imgQualityFrame = UGUITool.GetChildControl<Image>(_parent, "Go_EquipSlot/Go_EquipIcon/Img_QualityFrame");
        __LevelRoot = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipSlot/Go_EquipBaseInfo").gameObject;
        Txt_RefineLvl = UGUITool.GetChildControl<Text>(_parent, "Go_EquipSlot/Go_EquipBaseInfo/Txt_RefineLvl");
        __EquipName = UGUITool.GetChildControl<Text>(_parent, "Go_EquipSlot/Go_EquipBaseInfo/Txt_EquipName");
        Txt_StrengthLevel = UGUITool.GetChildControl<Text>(_parent, "Go_EquipSlot/Go_EquipStrengthInfo/Txt_StrengthLevel");
        Txt_EquipType = UGUITool.GetChildControl<Text>(_parent, "Go_EquipSlot/Go_EquipStrengthInfo/Txt_EquipType");
        __BtnRoot = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipBtnList").gameObject;
        // Looked up with Transform.Find directly under the parent, which is a different node from
        // Go_EquipSlot/Img_BG used for clicks above.
        __BtnRootBg = _parent.transform.Find("Img_BG").gameObject;
        __BtnInfo = UGUITool.GetChildControl<Button>(_parent, "Go_EquipBtnList/Btn_Info");
        __BtnUpgrade = UGUITool.GetChildControl<Button>(_parent, "Go_EquipBtnList/Btn_UpGrade");
        Btn_Forging = UGUITool.GetChildControl<Button>(_parent, "Go_EquipBtnList/Btn_Forging");
        Btn_Refine = UGUITool.GetChildControl<Button>(_parent, "Go_EquipBtnList/Btn_Refine");
        Btn_Glyphs = UGUITool.GetChildControl<Button>(_parent, "Go_EquipBtnList/Btn_Glyphs");

        // Each button's child images are searched under the button objects fetched just above, so
        // those buttons must be assigned first.
        Img_Btn_Selected_Info = UGUITool.GetChildControl<Image>(__BtnInfo.gameObject, "Img_Btn_Selected");
        Img_Icon_Info = UGUITool.GetChildControl<Image>(__BtnInfo.gameObject, "Img_Icon");
        Img_Icon_Selected_Info = UGUITool.GetChildControl<Image>(__BtnInfo.gameObject, "Img_Icon_Selected");

        Img_Btn_Selected_UpGrade = UGUITool.GetChildControl<Image>(__BtnUpgrade.gameObject, "Img_Btn_Selected");
        Img_Icon_UpGrade = UGUITool.GetChildControl<Image>(__BtnUpgrade.gameObject, "Img_Icon");
        Img_Icon_Selected_UpGrade = UGUITool.GetChildControl<Image>(__BtnUpgrade.gameObject, "Img_Icon_Selected");

        Img_Btn_Selected_Refine = UGUITool.GetChildControl<Image>(Btn_Refine.gameObject, "Img_Btn_Selected");
        Img_Icon_Refine = UGUITool.GetChildControl<Image>(Btn_Refine.gameObject, "Img_Icon");
        Img_Icon_Selected_Refine = UGUITool.GetChildControl<Image>(Btn_Refine.gameObject, "Img_Icon_Selected");

        Img_Icon_Selected_Forging = UGUITool.GetChildControl<Image>(Btn_Forging.gameObject, "Img_Icon_Selected");
        Img_Icon_Forging = UGUITool.GetChildControl<Image>(Btn_Forging.gameObject, "Img_Icon");
        Img_Btn_Selected_Forging = UGUITool.GetChildControl<Image>(Btn_Forging.gameObject, "Img_Btn_Selected");

        Img_Icon_Selected_Glyphs = UGUITool.GetChildControl<Image>(Btn_Glyphs.gameObject, "Img_Icon_Selected");
        Img_Icon_Glyphs = UGUITool.GetChildControl<Image>(Btn_Glyphs.gameObject, "Img_Icon");
        Img_Btn_Selected_Glyphs = UGUITool.GetChildControl<Image>(Btn_Glyphs.gameObject, "Img_Btn_Selected");

        Img_Lock_Refine = UGUITool.GetChildControl<Image>(Btn_Refine.gameObject, "Img_Lock");
        Img_Lock_Forging = UGUITool.GetChildControl<Image>(Btn_Forging.gameObject, "Img_Lock");
        Img_Lock_Glyphs = UGUITool.GetChildControl<Image>(Btn_Glyphs.gameObject, "Img_Lock");

        __UpTip = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipSlot/Img_Notice").gameObject;
        __RedTag1 = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipSlot/Img_RedPoint").gameObject;
        __RedTag2 = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipBtnList/Btn_UpGrade/Img_RedPoint").gameObject;
        __RedTag3 = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipBtnList/Btn_Info/Img_RedPoint").gameObject;
        Img_RedPoint_Refine = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipBtnList/Btn_Refine/Img_RedPoint").gameObject;
        Img_RedPoint_StarUp = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipBtnList/Btn_Forging/Img_RedPoint").gameObject;
        Img_RedPoint_Gly = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipBtnList/Btn_Glyphs/Img_RedPoint").gameObject;
        __StarRoot = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipSlot/Go_Star").gameObject;

        // Children are named Img_Star1 to Img_Star5, so array index i maps to the name i + 1; the
        // array length of 5 must match the prefab.
        for (int i = 0; i < Img_StarList.Length; i++)
        {
            Img_StarList[i] = UGUITool.GetChildControl<Image>(__StarRoot, string.Format("Img_Star{0}", i + 1));
        }
    }

    //初始化
    public void Init(EquipmentType _slot, HeroEquipWin _parentWin)
    {
        // UnityEvent.AddListener adds a listener again on every call, so Init should run once per
        // UnInit or each click would fire its handler twice.
        ParentWin = _parentWin;
        __Slot = _slot;
        __EventBg.onClick.AddListener(Btn_Bg_OnClick);
        // The background and the add button share one handler, which decides between equipping,
        // collapsing and selecting from the current equipment.
        __BtnAdd.onClick.AddListener(Btn_Bg_OnClick);
        __BtnInfo.onClick.AddListener(OnClcikInfo);
        __BtnUpgrade.onClick.AddListener(ClickUpgrade);
        Btn_Forging.onClick.AddListener(ClickForging);
        Btn_Refine.onClick.AddListener(ClickRefine);
        Btn_Glyphs.onClick.AddListener(ClickGlyphs);

        WinMsg.RegisterMsg(WinMsgType.HideAllEquipButtonSelectState, OnHideAllEquipButtonSelectState);
        WinMsg.RegisterMsg(WinMsgType.onEquipUpgradeFinish, OnEquipUpgradeFinish);
        WinMsg.RegisterMsg(WinMsgType.OnHeroEquipWinClose, OnHeroEquipWinClose);
        // Closing the strengthen window reuses the same handler as closing the hero equipment
        // window: clear the highlight and refresh red dots.
        WinMsg.RegisterMsg(WinMsgType.OnEquipStrengthenWinClose, OnHeroEquipWinClose);
        WinMsg.RegisterMsg(WinMsgType.PutOnEquip, OnPlayEffect);
        WinMsg.RegisterMsg(WinMsgType.EquipStarLevelUpSuccess, OnStarLevelChange);
        WinMsg.RegisterMsg(WinMsgType.EquipRefineSuccess, OnRefineLevelChange);
        WinMsg.RegisterMsg(WinMsgType.OnRecv_HeroUpgrage, OnEquipLevelChange);
        // Inscription stage changes arrive through MsgSender instead of WinMsg, so they are
        // unregistered there as well.
        MsgSender.RegisterMsg(SendType.EquipGlyStageChange, OnEquipGlyStageChange);
    }

    public void UnInit()
    {
        // RemoveAllListeners clears every listener on these buttons, not just the ones added in
        // Init.
        __EventBg.onClick.RemoveAllListeners();
        __BtnAdd.onClick.RemoveAllListeners();
        __BtnInfo.onClick.RemoveAllListeners();
        __BtnUpgrade.onClick.RemoveAllListeners();
        Btn_Forging.onClick.RemoveAllListeners();
        Btn_Refine.onClick.RemoveAllListeners();
        Btn_Glyphs.onClick.RemoveAllListeners();
        // Unregisters the same nine handlers registered in Init, with the same message type and
        // callback pairs.
        WinMsg.UnregisterMsg(WinMsgType.HideAllEquipButtonSelectState, OnHideAllEquipButtonSelectState);
        WinMsg.UnregisterMsg(WinMsgType.onEquipUpgradeFinish, OnEquipUpgradeFinish);
        WinMsg.UnregisterMsg(WinMsgType.OnHeroEquipWinClose, OnHeroEquipWinClose);
        WinMsg.UnregisterMsg(WinMsgType.OnEquipStrengthenWinClose, OnHeroEquipWinClose);
        WinMsg.UnregisterMsg(WinMsgType.PutOnEquip, OnPlayEffect);
        WinMsg.UnregisterMsg(WinMsgType.EquipStarLevelUpSuccess, OnStarLevelChange);
        WinMsg.UnregisterMsg(WinMsgType.EquipRefineSuccess, OnRefineLevelChange);
        WinMsg.UnregisterMsg(WinMsgType.OnRecv_HeroUpgrage, OnEquipLevelChange);
        MsgSender.UnregisterMsg(SendType.EquipGlyStageChange, OnEquipGlyStageChange);
    }

    /// <summary>
    /// Shows a lock icon on each gated button while the given level is below its requirement:
    /// refine uses function-open row 25, star-up row 46, inscription the fixed level 40. For
    /// example, level 39 shows the inscription lock and level 40 hides it.
    /// </summary>
    public void IsCanUnLock(int _level)
    {
        Img_Lock_Refine.gameObject.SetActive(_level < RefFunctionOpen.GetRefData(25).TeamLevelNeed);
        Img_Lock_Forging.gameObject.SetActive(_level < RefFunctionOpen.GetRefData(46).TeamLevelNeed);
        Img_Lock_Glyphs.gameObject.SetActive(_level < 40);
    }
    //设置装备显示状态
    public void SetGroupValue(HeroEquip _equip)
    {
        // Stored before anything else because every refresh method below reads __HeroEquip rather
        // than the argument.
        __HeroEquip = _equip;
        //本条装备为空，则显示添加装备按钮
        if (_equip == null)
        {
            // An empty slot shows the add button only when ItemManager reports a backpack item of
            // this slot type; with nothing equipped the operation panels are closed.
            __BtnAdd.gameObject.SetActive(Singleton<ItemManager>.Instance.BackIsHasThisTypeEquip(__Slot));
            __BtnRoot.gameObject.SetActive(false);
            __BtnRootBg.gameObject.SetActive(false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", true);
        }
        else
        {
            __BtnAdd.gameObject.SetActive(false);
        }
        //图标
        __EquipIcon.gameObject.SetActive(_equip != null);
        __EquipBg.gameObject.SetActive(_equip != null);
        // The quality frame stays visible even for an empty slot and is first reset to the
        // quality-1 frame; the switch below replaces it only for Normal and Shard frame types, so
        // other frame types keep that reset frame.
        imgQualityFrame.gameObject.SetActive(true);
        RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", 1));
        __LevelRoot.SetActive(_equip != null);
        //装备类型
        Txt_EquipType.gameObject.SetActive(_equip != null);
        if (_equip != null)
        {
            RefUniformItem refBase = RefUniformItem.GetRefdata(_equip.refEquipData.ItemID);
            __EquipName.text = GameMessage.GetLang(refBase.Name);
            // Name colour is Constant.QualityColor indexed by the item's quality; the refine label
            // uses the same lookup.
            __EquipName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
            RefIcon.SetSprite(__EquipIcon, refBase.Icon);
            RefIcon.SetSprite(__EquipBg, string.Format("equipQualityBG_{0}", refBase.Quality));
            //按照类型设置边框样式
            switch ((ItemFrameType)refBase.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", refBase.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(imgQualityFrame, string.Format("shardQualityFrame_{0}", refBase.Quality));
                    break;
            }
            Txt_EquipType.text = GameMessage.GetLang(__HeroEquip.refEquipData.TypeName);
        }
        // Each refresh method checks for null equipment itself; StopAllEffect clears any effect
        // left on the icon from the previous equipment before the red dots are redrawn.
        RefreshRefineLevel();
        RefreshStrengthLevel();
        RefreshStarLevel();
        StopAllEffect();
        RefreshRedTag();
    }

    //刷新精炼等级
    private void RefreshRefineLevel()
    {
        // Empty slot hides the refine label; otherwise the label is shown, with empty text at
        // refine level 0 or below and "+3" for level 3.
        if (__HeroEquip == null)
        {
            Txt_RefineLvl.gameObject.SetActive(false);
            return;
        }
        int refineLv = __HeroEquip.RefineLv.Value;
        Txt_RefineLvl.gameObject.SetActive(true);
        Txt_RefineLvl.text = refineLv <= 0 ? string.Empty : "+" + refineLv;
        Txt_RefineLvl.color = Constant.QualityColor[__HeroEquip.Item.UniformRefdata.Quality];
    }

    //刷新强化等级
    private void RefreshStrengthLevel()
    {
        if (__HeroEquip == null)
        {
            Txt_StrengthLevel.gameObject.SetActive(false);
            return;
        }
        int lvl = __HeroEquip.EnchantLvl.Value;
        // Enhancement level 0 hides the label; any other level is written into the localized
        // "EquipUpgradeLevel" format.
        if (lvl == 0)
        {
            Txt_StrengthLevel.gameObject.SetActive(false);
        }
        else
        {
            Txt_StrengthLevel.gameObject.SetActive(true);
            Txt_StrengthLevel.text = string.Format(GameMessage.GetLang("EquipUpgradeLevel"), lvl);
        }
    }

    //刷新升星等级
    private void RefreshStarLevel()
    {
        if (__HeroEquip == null)
        {
            __StarRoot.SetActive(false);
            return;
        }

        // Stars stay hidden until the team level reaches function-open row 46, the same gate used
        // by ClickForging and the star-up lock.
        if(Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(46).TeamLevelNeed)
        {
            __StarRoot.SetActive(false);
            return;
        }

        __StarRoot.SetActive(true);
        int equLv = __HeroEquip.StarLv.Value;  //装备总星级
        // Total stars split into a sprite tier and a count of lit stars; for example 12 gives tier
        // 2 with 2 lit stars, and 5 gives tier 1 with 0 lit stars.
        int imgLevel = equLv / 5;              //图片级别
        int starNum = equLv % 5;               //需要点亮几个星
        
        for (int i = 0; i < 5; i++)
        {
            // The first starNum stars use the next tier, clamped to at most 3, and the rest use
            // the current tier; with 12 stars, stars 1 and 2 get Icon_Star_Lv_3 and stars 3 to 5
            // get Icon_Star_Lv_2.
            string sprite_Star_lv = i >= starNum ? (imgLevel).ToString() : Mathf.Clamp((imgLevel + 1), 0, 3).ToString();
            RefIcon.SetSprite(Img_StarList[i], string.Format("Icon_Star_Lv_{0}", sprite_Star_lv));
        }
    }

    //锻造
    private void ClickForging()
    {
        // Star-up needs equipment and a team level at least row 46's requirement; below it a tip
        // shows the required level and nothing opens.
        if (__HeroEquip == null)
        {
            return;
        }

        RefFunctionOpen _refOpendata = RefFunctionOpen.GetRefData(46);
        if (_refOpendata.TeamLevelNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            string _str = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), _refOpendata.TeamLevelNeed);
            GameMessage.TipsMessage(_str, 200f, 1f);
            return;
        }

        // CurShowEquip is set before the panel opens so the panel shows this row's equipment;
        // every click handler sets it the same way.
        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;

        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", true);
        // The Forging button opens EquipUpgradeWin, while the Upgrade button opens
        // EquipStrengthenWin; the window names and button names do not line up.
        Singleton<UIWindowController>.Instance.OpenWindow("EquipUpgradeWin");
        ChangeButtonSelect(ButtonSelectType.Forging);
    }

    //精炼
    private void ClickRefine()
    {
        if (__HeroEquip == null)
        {
            return;
        }
        // Refine is gated by function-open row 25, the same row IsCanUnLock uses for its lock
        // icon.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(25).TeamLevelNeed)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EquipRefineTip", RefFunctionOpen.GetRefData(25).TeamLevelNeed), 200f, 1f);
            return;
        }
        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
        
        Singleton<UIWindowController>.Instance.OpenWindow("EquipRefineWin");
        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", true);
        ChangeButtonSelect(ButtonSelectType.Refine);
    }
    //铭刻
    private void ClickGlyphs()
    {
        if (__HeroEquip == null)
        {
            return;
        }
        // Inscription needs team level 40, matching IsCanUnLock; the quality check below runs
        // after CurShowEquip is set, so a rejected click still changes the shown equipment.
        if(Singleton<CharacterMgr>.Instance.TeamLevel.Value < 40)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EquipGlyphsLock"), 200f, 1f);
            return;
        }
        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;

        // Items below quality 4 get a tip and no panel.
        if (__HeroEquip.Item.UniformRefdata.Quality < 4)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EquipGlyphsQualityReq"), 200f, 1f);
            return;
        }
        Singleton<UIWindowController>.Instance.OpenWindow("EquipGlyphsWin");
        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", true);
        ChangeButtonSelect(ButtonSelectType.Glyphs);
    }
    //点击强化
    private void ClickUpgrade()
    {
        // Enhancement has no level gate here; it opens the strengthen panel and closes the other
        // four.
        if (__HeroEquip == null)
        {
            return;
        }

        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;

        Singleton<UIWindowController>.Instance.OpenWindow("EquipStrengthenWin");
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
        ChangeButtonSelect(ButtonSelectType.Upgrade);
    }

    //点击简介
    private void OnClcikInfo()
    {
        // Opens the info tooltip for this equipment and closes the other four panels.
        if (__HeroEquip == null)
        {
            return;
        }
        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;

        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");
        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
        ChangeButtonSelect(ButtonSelectType.Info);
    }

    //选中这条装备
    private void Btn_Bg_OnClick()
    {
        //操作过程中禁用点击有关装备的全部UI元素
        UGUITool.IgnoreRaycast(__EventBg.gameObject, 0.5f);
        UGUITool.IgnoreRaycast(__BtnAdd.gameObject, 0.5f);
        // The highlight is cleared first; each branch below sets it again as needed.
        ChangeButtonSelect(ButtonSelectType.None);

        // Three cases: an empty slot tries to equip, the already expanded row collapses, and any
        // other row becomes the selected one.
        if (__HeroEquip == null)//如果这条装备为空的选中行为
        {
            // An empty slot tries to put on an item from the backpack through DoEquip, then asks
            // the parent window to collapse every row.
            HeroEquipWin.CurEquip = null;
            DoEquip();
            ParentWin.HideAllButtonList();
        }
        else if (HeroEquipWin.CurEquip == __HeroEquip)//点击的是已经展开的装备，应收起
        {
            // Clicking the expanded row again clears CurEquip, hides its buttons and closes all
            // five operation panels.
            HeroEquipWin.CurEquip = null;
            SetButtonList(false);
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
        }
        else //点击的是没有选中的情况，需要选中并打开
        {
            //关闭魂装界面
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);


            // Both shared values point at this equipment before the button lists change; the
            // parent hides every row's list first, then this row's list is shown.
            HeroEquipWin.CurEquip = __HeroEquip;
            Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
            ParentWin.HideAllButtonList();
            SetButtonList(true);
            // With no panel open, the first matching condition picks one in priority order: a
            // recommended replacement opens info, then enhance, refine, star-up and inscription;
            // each case returns at once.
            if (!Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin")
                && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipStrengthenWin")
                && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipRefineWin")
                && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipUpgradeWin")
                && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipGlyphsWin"))
            {
                if (Singleton<ItemManager>.Instance.GetRecommendEquip(__Slot, __HeroEquip) != null)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");

                    Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
                    ChangeButtonSelect(ButtonSelectType.Info);
                    return;
                }
                if (__HeroEquip.CheckCanUpgrade())
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("EquipStrengthenWin");
                    Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
                    ChangeButtonSelect(ButtonSelectType.Upgrade);
                    return;
                }
                if (__HeroEquip.CheckCanRefine())
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("EquipRefineWin");
                    Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
                    ChangeButtonSelect(ButtonSelectType.Refine);
                    return;
                }
                if (__HeroEquip.CheckequipUpStar())
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("EquipUpgradeWin");
                    Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
                    ChangeButtonSelect(ButtonSelectType.Forging);
                    return;
                }
                if (__HeroEquip.CheckequipGly())
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("EquipGlyphsWin");
                    Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
                    Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
                    ChangeButtonSelect(ButtonSelectType.Glyphs);
                    return;
                }
            }

            // Reached when a panel was already open or none of the checks matched; in the second
            // case the info tooltip opens by default.
            if (!Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin")
                && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipStrengthenWin")
                && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipRefineWin")
                && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipUpgradeWin")
                && !Singleton<UIWindowController>.Instance.IsWindowOpened("EquipGlyphsWin"))
            {
                Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");
            }

            //需要与任何窗体互斥  
            if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin"))
            {
                ChangeButtonSelect(ButtonSelectType.Info);
            }
            else if (Singleton<UIWindowController>.Instance.IsWindowOpened("EquipStrengthenWin"))
            {
                ChangeButtonSelect(ButtonSelectType.Upgrade);
            }
            else if (Singleton<UIWindowController>.Instance.IsWindowOpened("EquipRefineWin"))
            {
                ChangeButtonSelect(ButtonSelectType.Refine);
            }
            else if (Singleton<UIWindowController>.Instance.IsWindowOpened("EquipUpgradeWin"))
            {
                ChangeButtonSelect(ButtonSelectType.Forging);
            }
            else if (Singleton<UIWindowController>.Instance.IsWindowOpened("EquipGlyphsWin"))
            {
                ChangeButtonSelect(ButtonSelectType.Glyphs);
            }
        }
    }

    //对这条装备进行穿戴操作
    private void DoEquip()
    {
        // Asks ItemManager for this slot type's equip slot and tries to equip it; on failure a
        // "NoEquip" tip shows and all equipment and soul craft panels close.
        HeroEquipSlot _slot = Singleton<ItemManager>.Instance.GetEquipSlotByType(__Slot);
        bool equipped = Singleton<ItemManager>.Instance.DoEquip(_slot);
        if (!equipped)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("NoEquip"), 200f, 1f);
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
        }
    }

    //设置按钮组的显示开启
    public void SetButtonList(bool _display)
    {
        // Shows or hides this row's button list and its background together; hiding also closes
        // the strengthen, info, refine and star-up panels.
        __BtnRoot.SetActive(_display);
        __BtnRootBg.SetActive(_display);
        if (!_display)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
        }
    }

    //刷新红点提示
    public void RefreshRedTag()
    {
        // Empty slot hides all seven markers and skips the ItemManager and equipment checks.
        if (__HeroEquip == null)
        {
            __UpTip.SetActive(false);
            __RedTag3.SetActive(false);
            __RedTag1.SetActive(false);
            __RedTag2.SetActive(false);
            Img_RedPoint_Refine.SetActive(false);
            Img_RedPoint_StarUp.SetActive(false);
            Img_RedPoint_Gly.SetActive(false);
            return;
        }
        // A non-null recommended equipment means a replacement is available; it drives both the
        // arrow hint and the dot on the info button.
        HeroEquip _bestEquip = Singleton<ItemManager>.Instance.GetRecommendEquip(__Slot, __HeroEquip);
        bool _isCanUpgrade = false;
        bool canRefine = false;
        bool canStarUp = false;
        bool canGlyph = false;
        
        if (__HeroEquip != null)
        {
            _isCanUpgrade = __HeroEquip.CheckCanUpgrade();
            canRefine = __HeroEquip.CheckCanRefine();
            canStarUp = __HeroEquip.CheckequipUpStar();
            canGlyph = __HeroEquip.CheckequipGly();
        }
        //显示强化提示小箭头
        __UpTip.SetActive(_bestEquip != null);
        __RedTag3.SetActive(_bestEquip != null);
        // The row-level dot is lit when any one of the four operations is possible; each
        // operation's own dot follows only its check.
        __RedTag1.SetActive(_isCanUpgrade || canRefine || canStarUp || canGlyph);
        __RedTag2.SetActive(_isCanUpgrade);
        Img_RedPoint_Refine.SetActive(canRefine);
        Img_RedPoint_StarUp.SetActive(canStarUp);
        Img_RedPoint_Gly.SetActive(canGlyph);
    }

    //处理所有按钮取消选中
    private void OnHideAllEquipButtonSelectState(params object[] _objs)
    {
        // Rows without equipment ignore the broadcast, so their buttons keep their current look.
        if (__HeroEquip == null)
        {
            return;
        }
        ChangeButtonSelect(ButtonSelectType.None);
    }

    //强化成功
    private void OnEquipUpgradeFinish(params object[] _objs)
    {
        // Only the enhancement label and red dots change after enhancement; refine and star labels
        // are left as they are.
        if (__HeroEquip == null)
        {
            return;
        }
        RefreshStrengthLevel();
        RefreshRedTag();
    }

    //界面关闭的状态
    private void OnHeroEquipWinClose(params object[] _objs)
    {
        // Also registered for the strengthen window closing; clears this row's highlight and
        // redraws the dots, since the state may have changed while the panel was open.
        if (__HeroEquip == null)
        {
            return;
        }
        ChangeButtonSelect(ButtonSelectType.None);
        RefreshRedTag();
    }

    /// <summary>
    /// Every button is first reset to its unselected look and then the chosen one is switched; None
    /// keeps the reset. Info, Upgrade and Refine show Img_Icon_Selected while unselected and
    /// Img_Icon when chosen, whereas Forging and Glyphs use the opposite pairing, so prefab sprites
    /// must match.
    /// </summary>
    private void ChangeButtonSelect(ButtonSelectType _type)
    {
        Img_Btn_Selected_Info.gameObject.SetActive(false);
        Img_Icon_Info.gameObject.SetActive(false);
        Img_Icon_Selected_Info.gameObject.SetActive(true);

        Img_Btn_Selected_UpGrade.gameObject.SetActive(false);
        Img_Icon_UpGrade.gameObject.SetActive(false);
        Img_Icon_Selected_UpGrade.gameObject.SetActive(true);

        Img_Btn_Selected_Refine.gameObject.SetActive(false);
        Img_Icon_Refine.gameObject.SetActive(false);
        Img_Icon_Selected_Refine.gameObject.SetActive(true);

        Img_Btn_Selected_Forging.gameObject.SetActive(false);
        Img_Icon_Forging.gameObject.SetActive(true);
        Img_Icon_Selected_Forging.gameObject.SetActive(false);

        Img_Btn_Selected_Glyphs.gameObject.SetActive(false);
        Img_Icon_Glyphs.gameObject.SetActive(true);
        Img_Icon_Selected_Glyphs.gameObject.SetActive(false);

        switch (_type)
        {
            case ButtonSelectType.None:
                break;
            case ButtonSelectType.Refine:
                Img_Btn_Selected_Refine.gameObject.SetActive(true);
                Img_Icon_Refine.gameObject.SetActive(true);
                Img_Icon_Selected_Refine.gameObject.SetActive(false);
                break;
            case ButtonSelectType.Upgrade:
                Img_Btn_Selected_UpGrade.gameObject.SetActive(true);
                Img_Icon_UpGrade.gameObject.SetActive(true);
                Img_Icon_Selected_UpGrade.gameObject.SetActive(false);
                break;
            case ButtonSelectType.Info:
                Img_Btn_Selected_Info.gameObject.SetActive(true);
                Img_Icon_Info.gameObject.SetActive(true);
                Img_Icon_Selected_Info.gameObject.SetActive(false);
                break;
            case ButtonSelectType.Forging:
                Img_Btn_Selected_Forging.gameObject.SetActive(true);
                Img_Icon_Forging.gameObject.SetActive(false);
                Img_Icon_Selected_Forging.gameObject.SetActive(true);
                break;
            case ButtonSelectType.Glyphs:
                Img_Btn_Selected_Glyphs.gameObject.SetActive(true);
                Img_Icon_Glyphs.gameObject.SetActive(false);
                Img_Icon_Selected_Glyphs.gameObject.SetActive(true);
                break;
        }
    }

    //播放特效
    private void OnPlayEffect(params object[] _objs)
    {
        // The message carries an equipment instance id as its first argument, cast to int; only
        // the row holding that equipment plays the equip effect on its icon.
        if (_objs != null && _objs[0] != null && __HeroEquip != null && (int)_objs[0] == __HeroEquip.InstanceId)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(__EquipIcon.gameObject, "E_UI_HeroEquip", 1f, true);
        }
    }

    //处理状态改变
    private void OnHeroInfoWinEquipStateChange(params object[] _objs)
    {
        // Redraws only the red dots.
        RefreshRedTag();
    }

    //升星
    private void OnStarLevelChange(params object[] _objs)
    {
        // Stars are redrawn first, then the dots, since a star change can alter the star-up hint.
        RefreshStarLevel();
        RefreshRedTag();
    }

    //装备变化
    private void OnEquipLevelChange(params object[] _objs)
    {
        // Registered for the hero upgrade message; only the red dots are redrawn.
        RefreshRedTag();
    }

    //铭刻等阶发生变化
    private void OnEquipGlyStageChange(params object[] _objs)
    {
        // Arrives through MsgSender; only the red dots are redrawn.
        RefreshRedTag();
    }

    //精炼等级变化
    private void OnRefineLevelChange(params object[] _objs)
    {
        //发生精炼成功需要等待1秒再刷新出数值
        SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(RefreshRefineLevelWaitForSeconds());
        // Red dots update at once while the refine label waits one second; the coroutine runs on
        // the CoDelegator singleton because this class is not a MonoBehaviour and cannot start
        // coroutines itself.
        RefreshRedTag();
    }

    private IEnumerator RefreshRefineLevelWaitForSeconds()
    {
        // After the one-second wait the label is read again from __HeroEquip, whatever equipment
        // the row holds at that moment.
        yield return new WaitForSeconds(1f);
        RefreshRefineLevel();
    }

    //停止播放所有特效
    private void StopAllEffect()
    {
        // Stops effects on the icon object, such as the one OnPlayEffect starts; called from
        // SetGroupValue on every redraw.
        Singleton<SFXPlay>.Instance.Stop(__EquipIcon.gameObject);
    }
}
