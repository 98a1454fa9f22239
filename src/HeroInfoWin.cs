/*
 * Drives a hero detail screen. It finds its controls by child path, binds the buttons and pointer
 * drags, and shows a 3D model of the currently selected hero on a shared exhibition stage. It also
 * decides which feature sub-window to open for that hero. AddSubscribe and the previous/next
 * arrows both go through RefreshUI, which drops the old reactive subscriptions, picks a
 * sub-window, rebinds the hero's level, power, toggle and red-point streams, and restarts the
 * DoLoadActor coroutine. That coroutine sets isActorLoadFinished, which gates hero switching, and
 * the static Showactor it fills is exposed through GetShowHero. OnPreClose reverses the bindings,
 * closes the sub-windows and destroys the model.
 */
using System;
using System.Collections;
using static HeroModule;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 英雄详细信息面板
/// </summary>
public class HeroInfoWin : UIBaseWindow, IEscapeClickHandler
{
    #region 界面组件

    /// <summary>
    /// Reparented under the shared normal canvas in OnPreOpen and moved back under this window in
    /// OnPreClose; AddSubscribe stretches its anchors to fill the parent.
    /// </summary>
    private Image imgBg;
    private Text txtHeroName; //英雄名字
    private Text txtBreakLevel; //英雄突破等级
    private StarLevelControl starLv; //英雄星级

    /// <summary>
    /// Instance of the hero model created by DoLoadActor; RefreshUI, OnPreClose and
    /// DoDestroyHeroGameObjec destroy it and null the field.
    /// </summary>
    private GameObject heroGameObject;
    private Animator heroAnimator;
    /// <summary>
    /// Found under the scene object "HeroExhibition" on the first AddSubscribe only and then
    /// cached; the model is parented here, and drags rotate it together with heroDragPanel.
    /// </summary>
    private Transform heroShowPosition;
    private Transform heroDragPanel;
    /// <summary>
    /// Pointer down, drag and up events come from this handler; the callbacks are added in
    /// AddSubscribe and removed in OnPreClose.
    /// </summary>
    private CPDHandler cpdHandler;
    private Button btnBack;
    private Button btnPreHero;
    private Button btnNextHero;
    private Button btnHeroBreak;
    private Button btnHeroTrain;

    /// <summary>
    /// 功能TOG按钮
    /// </summary>
    private Toggle togRune;

    private Toggle togEquip;
    private Toggle togHeroAttribute;
    private Toggle togUniqueWeapon;
    private Toggle togSkillTrain;
    /// <summary>
    /// Name of the last toggle OnToggleValueChanged acted on; a repeat event from the same toggle
    /// is ignored.
    /// </summary>
    private string prevToggleName;

    /// <summary>
    /// 各个功能TOG的红点
    /// </summary>
    private Image imgEquipRedPoint;

    private Image imgRuneRedPoint;
    private Image imgInfoRedPoint;
    private Image imgHeroBreakRedPoint;
    private Image imgTrainRedPoint;
    private Image imgSkillTrainRedPoint;
    private Image imgUniqueWeaponsRedPoint;

    #endregion

    #region 战力变化类型标记位

    private GameObject goPowerChangeShowPoint1; //这个界面的战力变动飞出点（英雄总览界面）
    private GameObject goPowerChangeShowPoint2; //这个界面的战力变动飞出点（装备部分）
    private GameObject goPowerChangeShowPoint3; //这个界面的战力变动飞出点（觉醒、培养部分）

    #endregion

    //当前英雄信息
    private HeroModule.BoHeroInfo hero;

    /// <summary>
    /// windowBiz cast on each AddSubscribe; its Type decides between the recommendation scan and a
    /// direct jump in OpenRecommendedWindow.
    /// </summary>
    private HeroInfoWinBiz biz;
    /// <summary>
    /// False while RefreshUI subscribes to fightPower, so a value delivered during Subscribe only
    /// records oldPower and shows no power-change popup.
    /// </summary>
    private bool isChange;
    /// <summary>
    /// Last fight power seen; used as the starting value of the next power-change popup.
    /// </summary>
    private int oldPower;

    private bool isStartDrag; //是否拖拽中
    private bool isActorLoadFinished; //英雄是否加载完成并初始化完毕

    /// <summary>
    /// Static so other code can reach the shown model through GetShowHero without a window
    /// reference; cleared in OnPreClose.
    /// </summary>
    private static Actor Showactor;

    #region UI初始化

    /// <summary>
    /// Caches each control by its path in the prefab hierarchy; GetChildControl is used for most,
    /// while the three power points use transform.Find directly, so a missing child there throws
    /// when .gameObject is read.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        imgBg = UGUITool.GetChildControl<Image>(gameObject, "Image_BG");
        txtHeroName = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroInfo/Go_BaseInfo/Text_HeroName");
        txtBreakLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroInfo/Go_BaseInfo/Text_RankLevel");
        starLv = UGUITool.GetChildControl<StarLevelControl>(gameObject, "Go_HeroInfo/Go_StarLvl/Go_Stars");
        cpdHandler = UGUITool.GetChildControl<CPDHandler>(gameObject, "Go_HeroInfo/Image_BG");
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Title/Btn_Back");
        // The rune toggle is the child named Tog_Hero, and imgRuneRedPoint below is read from the
        // same toggle.
        togRune = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_Hero");
        togEquip = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_Equip");
        togHeroAttribute = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_HeroAttribute");
        togUniqueWeapon = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_UniqueEquip");
        togSkillTrain = UGUITool.GetChildControl<Toggle>(gameObject, "Go_ToggleList/Tog_SkillTrain");
        btnPreHero = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroInfo/Btn_Arrow_0");
        btnNextHero = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroInfo/Btn_Arrow_1");
        btnHeroBreak = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroInfo/Go_BtnList/Btn_HeroBreak");
        btnHeroTrain = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroInfo/Go_BtnList/Btn_HeroTrain");
        goPowerChangeShowPoint1 = transform.Find("Go_PowerChangeShowPoint1").gameObject;
        goPowerChangeShowPoint2 = transform.Find("Go_PowerChangeShowPoint2").gameObject;
        goPowerChangeShowPoint3 = transform.Find("Go_PowerChangeShowPoint3").gameObject;

        imgEquipRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_Equip/Img_RedPoint");
        imgRuneRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_Hero/Img_RedPoint");
        imgInfoRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_HeroAttribute/Img_RedPoint");
        imgHeroBreakRedPoint =
            UGUITool.GetChildControl<Image>(gameObject, "Go_HeroInfo/Go_BtnList/Btn_HeroBreak/Img_RedPoint");
        imgTrainRedPoint =
            UGUITool.GetChildControl<Image>(gameObject, "Go_HeroInfo/Go_BtnList/Btn_HeroTrain/Img_RedPoint");
        imgSkillTrainRedPoint =
            UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_SkillTrain/Img_RedPoint");
        imgUniqueWeaponsRedPoint =
            UGUITool.GetChildControl<Image>(gameObject, "Go_ToggleList/Tog_UniqueEquip/Img_RedPoint");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // While the window is open the background lives under the 3D UI root's normal canvas;
        // OnPreClose puts it back under this window.
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, imgBg.transform);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        #region 功能按钮绑定

        // Back leaves for HeroListWin by opening it before closing this window with the true flag;
        // OnEscapeClick does the same.
        btnBack.onClick.AddListener(delegate()
        {
            Singleton<UIWindowController>.Instance.OpenWindow("HeroListWin");
            Singleton<UIWindowController>.Instance.CloseWindow("HeroInfoWin", true);
        });
        btnPreHero.onClick.AddListener(OnPrevHeroClick);
        btnNextHero.onClick.AddListener(OnNextHeroClick);
        btnHeroBreak.onClick.AddListener(BtnHeroBreak_OnClick);
        btnHeroTrain.onClick.AddListener(BtnHeroTrain_OnClick);

        #endregion

        // OnHeroShow takes the animation name as its first message argument.
        MsgSender.RegisterMsg(SendType.GradualePlayAnimation, OnHeroShow); //注册按时间播放英雄动画消息
        WinMsg.RegisterMsg(WinMsgType.HeroStarLevelUp, OnHeroStarLevelUp);

        // Home camera input is disabled while this window is open and re-enabled in OnAfterClose.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    #endregion

    /// <summary>
    /// Prepares the hero and the exhibition stage, then calls RefreshUI, and only after that
    /// applies feature visibility and the toggle and pointer wiring.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as HeroInfoWinBiz;
        togRune.isOn = true;
        int currentHeroId = BizHero.GetCurrentHero();
        // RefreshUI fetches the current hero again, so this value is replaced at once; the earlier
        // fetch gives RefreshUI a non-null hero to dispose.
        hero = BizHero.GetHeroInfo(currentHeroId);

        imgBg.rectTransform.anchorMin = Vector2.zero;
        imgBg.rectTransform.anchorMax = Vector2.one;

        // GameObject.Find runs only while the stage transforms are uncached; the scene must
        // contain "HeroExhibition" or the next line throws.
        if (heroDragPanel == null)
        {
            GameObject heroExhibition = GameObject.Find("HeroExhibition");
            heroDragPanel = heroExhibition.transform.Find("UI_Model_Stage");
            heroShowPosition = heroExhibition.transform.Find("Hero_Position");
        }

        heroDragPanel.gameObject.SetActive(true);
        CameraManager.HeroExhibitiomCamera.enabled = true;
        // Main and resource windows are closed while the hero stage is shown.
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
        RefreshUI();

        //功能是否开启判断
        togUniqueWeapon.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >=
                                             RefFunctionOpen.GetRefData(37).TeamLevelNeed);
        togSkillTrain.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >=
                                           RefFunctionOpen.GetRefData(34).TeamLevelNeed);
        togRune.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >=
                                     RefFunctionOpen.GetRefData(3).TeamLevelNeed);
        btnHeroBreak.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >=
                                          RefFunctionOpen.GetRefData(19).TeamLevelNeed);
        btnHeroTrain.gameObject.SetActive(Singleton<CharacterMgr>.Instance.TeamLevel.Value >=
                                          RefFunctionOpen.GetRefData(33).TeamLevelNeed);

        // After this, a value change from the attribute toggle is ignored by OnToggleValueChanged
        // until a different toggle has been handled.
        prevToggleName = togHeroAttribute.name;
        cpdHandler.PointDownHandler.Add(OnPointerDown);
        cpdHandler.PointDragHandler.Add(OnDrag);
        cpdHandler.PointUpHandler.Add(OnPointerUp);
    }

    /// <summary>
    /// Closes the child windows first with the false flag, restores the background, unbinds every
    /// handler and message, then releases the hero and its model.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        #region 子窗口全部隐藏（提前预处理）

        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroBreakWin", false);

        #endregion

        UGUITool.SetParentEx(gameObject.transform, imgBg.transform);
        #region 功能按钮事件解绑

        btnPreHero.onClick.RemoveAllListeners();
        btnNextHero.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        btnHeroBreak.onClick.RemoveAllListeners();
        btnHeroTrain.onClick.RemoveAllListeners();

        #endregion

        cpdHandler.PointDownHandler.Del(OnPointerDown);
        cpdHandler.PointDragHandler.Del(OnDrag);
        cpdHandler.PointUpHandler.Del(OnPointerUp);

        MsgSender.UnregisterMsg(SendType.GradualePlayAnimation, OnHeroShow);
        WinMsg.UnregisterMsg(WinMsgType.HeroStarLevelUp, OnHeroStarLevelUp);

        heroDragPanel.gameObject.SetActive(false);
        CameraManager.HeroExhibitiomCamera.enabled = false;

        hero.DisposeAll();
        // Called for its effect on the hero's power; the returned value is not used here.
        BizHero.GetFightPower(hero.id);
        // Stops a DoLoadActor running on this component; one started through DoLoadActor1 runs on
        // CoDelegator and is not stopped by this.
        StopAllCoroutines();

        // Sound on the model is stopped before the model is destroyed.
        if (heroGameObject != null)
        {
            Singleton<SFXPlay>.Instance.Stop(heroGameObject);
            UnityEngineExtends.Destroy(heroGameObject);
            heroGameObject = null;
        }
        Showactor = null;
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        SingletonMonoBehaviour <HomeCameraMgr>.Instance.IsAcceptOperation = true;
    }

    #region 英雄切换(前一个和后一个)

    /// <summary>
    /// 上一个英雄
    /// </summary>
    private void OnPrevHeroClick()
    {
        // Clicks are dropped from DoLoadActor's first step until the model is placed.
        if (!isActorLoadFinished) return;
        BizHero.GetFightPower(hero.id);
        // GetNeighbor is given an offset of -1 here and +1 in OnNextHeroClick; the new id is
        // stored as current before RefreshUI reads it back.
        int prevHeroId = BizHero.GetNeighbor(BizHero.GetCurrentHero(), -1);
        BizHero.SetCurrentHero(prevHeroId);
        // Sound on the outgoing model is stopped; RefreshUI then destroys that model.
        Singleton<SFXPlay>.Instance.Stop(heroGameObject);
        RefreshUI();
    }

    /// <summary>
    /// 下一个英雄
    /// </summary>
    private void OnNextHeroClick()
    {
        if (!isActorLoadFinished) return;
        int nextHeroId = BizHero.GetNeighbor(BizHero.GetCurrentHero(), 1);
        BizHero.SetCurrentHero(nextHeroId);
        Singleton<SFXPlay>.Instance.Stop(heroGameObject);
        RefreshUI();
    }

    #endregion

    private void BtnHeroBreak_OnClick()
    {
        // Both the break and train windows get a fresh biz object on each click.
        HeroBreakBiz _bm = new HeroBreakBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroBreakWin", _bm);
    }
    private void BtnHeroTrain_OnClick()
    {
        HeroTrainBiz _bm = new HeroTrainBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroTrainWin", _bm);
    }

    /// <summary>
    /// Dispatches by GameObject name, so the five toggles need distinct names; e.g. two events from
    /// the Equip toggle in a row open HeroEquipWin only once.
    /// </summary>
    private void OnToggleValueChanged(Toggle _toggle)
    {
        if (prevToggleName != null && prevToggleName.Equals(_toggle.name))
        {
            return;
        }

        prevToggleName = _toggle.name;

        if (prevToggleName.Equals(togRune.name))
        {
            DoOpenRuneWindow();
        }
        else if (prevToggleName.Equals(togEquip.name))
        {
            DoOpenEquipWindow();
        }
        else if (prevToggleName.Equals(togHeroAttribute.name))
        {
            DoOpenAttributeWindow();
        }
        else if (prevToggleName.Equals(togUniqueWeapon.name))
        {
            DoOpenUniqueEquipTrainWindow();
        }
        else if (prevToggleName.Equals(togSkillTrain.name))
        {
            DoOpenSkillTrainWindow();
        }
    }

    #region 数据变化响应函数

    /// <summary>
    /// Clamps the level into 0..HeroBreakMaxLevel, e.g. with a max of 10 a value of 12 shows " +10"
    /// and 0 hides the label. Color comes from the quality of the hero's current rank in
    /// hero.rankLevel, not from a parameter.
    /// </summary>
    private void OnHeroBreakLevelChange(int _breakLevel, int _actorId)
    {
        _breakLevel = Mathf.Clamp(_breakLevel, 0, RefGeneral.GetIntValue("HeroBreakMaxLevel"));
        RefActor refActor = RefActor.GetRefData(_actorId);
        RefRankInfo refRank = RefRankInfo.GetRefData(_actorId, hero.rankLevel.Value);
        txtHeroName.text = GameMessage.GetLang(refActor.Name);
        // QualityColor is indexed by the rank's Quality value, so it must hold an entry for each
        // quality used in the config.
        txtHeroName.color = Constant.QualityColor[refRank.Quality];

        if (_breakLevel > 0)
        {
            txtBreakLevel.gameObject.SetActive(true);
            txtBreakLevel.text = StringUtil.StringBuild(" +", _breakLevel);
            txtBreakLevel.color = Constant.QualityColor[refRank.Quality];
        }
        else
        {
            txtBreakLevel.gameObject.SetActive(false);
        }
    }

    private void OnHeroRankLevelChange(int _rankLevel, int _actorId)
    {
        RefActor refActor = RefActor.GetRefData(_actorId);
        RefRankInfo refRank = RefRankInfo.GetRefData(_actorId, _rankLevel);
        // A rank change recolors both the name and the break label with the new rank's quality
        // color.
        txtHeroName.color = txtBreakLevel.color = Constant.QualityColor[refRank.Quality];
    }

    private void OnHeroStarLvChange(int _starLv)
    {
        starLv.SetStarLevel(_starLv);
    }

    /// <summary>
    /// Picks the origin of the power-change popup from the windows that are open: equipment-related
    /// windows use point 2, break or train use point 3, otherwise point 1. E.g. with EquipRefineWin
    /// open, a change from 1000 to 1200 flies from point 2. oldPower is updated even when no popup
    /// is shown.
    /// </summary>
    private void OnHeroFightPowerChange(int _value)
    {
        if (isChange)
        {
            if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipToolTipWin")
                || Singleton<UIWindowController>.Instance.IsWindowOpened("EquipRefineWin")
                || Singleton<UIWindowController>.Instance.IsWindowOpened("EquipGlyphsWin")
                || Singleton<UIWindowController>.Instance.IsWindowOpened("EquipStrengthenWin")
                || Singleton<UIWindowController>.Instance.IsWindowOpened("EquipUpgradeWin")
                || Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftBreakWin")
                || Singleton<UIWindowController>.Instance.IsWindowOpened("SoulCraftStrengthWin"))
            {
                GameMessage.CombatPowerChangeNotify(oldPower, _value,
                    goPowerChangeShowPoint2.transform.position, false);
            }
            else if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroBreakWin")
                     || Singleton<UIWindowController>.Instance.IsWindowOpened("HeroTrainWin"))
            {
                GameMessage.CombatPowerChangeNotify(oldPower, _value,
                    goPowerChangeShowPoint3.transform.position, false);
            }
            else
            {
                GameMessage.CombatPowerChangeNotify(oldPower, _value,
                    goPowerChangeShowPoint1.transform.position, false);
            }
        }

        oldPower = _value;
    }

    #endregion

    /// <summary>
    /// In Normal mode it checks reasons in a fixed priority, and the first hit opens its tab and
    /// returns: star-up or exp book, then equipment slots, runes, skills and unique weapon, with
    /// attributes as the fallback. Other types jump straight to a tab, and a type with no case
    /// opens nothing.
    /// </summary>
    private void OpenRecommendedWindow()
    {
        if (biz.Type == HeroInfoWinBiz.FunctionType.Normal) //如果是普通查看类型
        {
            //判断觉醒
            if ((hero.shardCount.Value >= BizHero.GetUpgradeStarCost(-1) &&
                 hero.starLevel.Value < RefGeneral.GetIntValue("MaxHeroStarLevel")) ||
                BizHero.CheckDataHeroCanUseExpBook(hero.id))
            {
                //界面跳转
                togHeroAttribute.isOn = true;
                DoOpenAttributeWindow();
                return;
            }

            #region 装备界面

            // Walks every enum value whose integer lies between Shoes and Cloth inclusive, so slot
            // order here is the enum's numeric order.
            for (int i = (int)EquipmentType.Shoes; i <= (int)EquipmentType.Cloth; i++)
            {
                HeroEquipSlot heroEquipSlot = Singleton<ItemManager>.Instance.GetEquipSlotByType((EquipmentType)i);

                //布阵上装备不存在，且背包里有同类型卡牌；界面调整为装备界面
                if ((heroEquipSlot.Equip.Value == null) &&
                     Singleton<ItemManager>.Instance.BackIsHasThisTypeEquip(heroEquipSlot.type))
                {
                    //界面跳转
                    togEquip.isOn = true;
                    DoOpenEquipWindow();
                    return;
                }

                
                // The slot's current equip, which may be null, is passed in; a non-null result
                // means a better piece is available.
                HeroEquip newHeroEquip = Singleton<ItemManager>.Instance.GetRecommendEquip((EquipmentType)i,
                    heroEquipSlot.Equip.Value);
                //如果存在更好装备
                if (newHeroEquip != null)
                {
                    //界面跳转
                    togEquip.isOn = true;
                    DoOpenEquipWindow();
                    return;
                }

                //自身装备是否感悟、淬炼等
                if (heroEquipSlot.Equip.Value != null)
                {
                    // Pyx slots, identified by the config Slot value, use their own upgrade and
                    // break checks instead of the four general ones.
                    if (heroEquipSlot.Equip.Value.refEquipData.Slot == (int)EquipmentType.Pyx01 ||
                        heroEquipSlot.Equip.Value.refEquipData.Slot == (int)EquipmentType.Pyx02)
                    {
                        if (heroEquipSlot.Equip.Value.CheckPyxCanUpgrade() ||
                            heroEquipSlot.Equip.Value.CheckPyxCanBreak())
                        {
                            //界面跳转
                            togEquip.isOn = true;
                            DoOpenEquipWindow();
                            return;
                        }
                    }
                    else
                    {
                        if (heroEquipSlot.Equip.Value.CheckCanUpgrade() ||
                            heroEquipSlot.Equip.Value.CheckCanRefine() ||
                            heroEquipSlot.Equip.Value.CheckequipUpStar() ||
                            heroEquipSlot.Equip.Value.CheckequipGly())
                        {
                            //界面跳转
                            togEquip.isOn = true;
                            DoOpenEquipWindow();
                            return;
                        }
                    }
                        
                }
            }

            //是否开放开启了符文系统
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(3).TeamLevelNeed)
            {
                #region 符文界面

                // Rune ids come from the current rank's config, and list index i is used as the
                // slot index. E.g. with list [a, b], if slot 1 is empty (id 0) and rune b is owned
                // and can be inlaid, the rune tab opens.
                RefRankInfo refRank = RefRankInfo.GetRefData(hero.id, hero.rankLevel.Value);
                for (int i = 0; i < refRank.RuneID.Count; i++)
                {
                    int runeId = refRank.RuneID[i];

                    if ((BizRune.GetRuneIdAtSlot(i) == 0) && BizRune.HasRune(runeId) &&
                        BizRune.IsRuneCanInlay(runeId))
                    {
                        //界面跳转
                        togRune.isOn = true;
                        DoOpenRuneWindow();
                        return;
                    }
                }

                #endregion
            }

            #endregion

            //英雄技能是否可升级
            if (HeroSkillTrainBiz.IsHeroHasSomeSkillUpable(hero.id))
            {
                //界面跳转
                DoOpenSkillTrainWindow();
                togSkillTrain.isOn = true;
                return;
            }

            //专武是否可以激活或升级
            if (BizHero.CheckUniqueWeapon(hero.id))
            {
                //界面跳转
                DoOpenUniqueEquipTrainWindow();
                togUniqueWeapon.isOn = true;
                return;
            }
            //以上都为否则默认为属性界面 
            togHeroAttribute.isOn = true;
            DoOpenAttributeWindow();
        }
        else
        {
            //按功能指引进入界面
            switch (biz.Type)
            {
                case HeroInfoWinBiz.FunctionType.HeroDetail:
                    togHeroAttribute.isOn = true;
                    DoOpenAttributeWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.HeroEquip:
                    togEquip.isOn = true;
                    DoOpenEquipWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.HeroSkill:
                    togSkillTrain.isOn = true;
                    DoOpenSkillTrainWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.HeroRune:
                    togRune.isOn = true;
                    DoOpenRuneWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.UniqueEquip:
                    togUniqueWeapon.isOn = true;
                    DoOpenUniqueEquipTrainWindow();
                    break;
                case HeroInfoWinBiz.FunctionType.HeroBreak:
                    // HeroBreak opens the attribute tab and then HeroBreakWin with a fresh biz on
                    // top of it.
                    togHeroAttribute.isOn = true;
                    DoOpenAttributeWindow();
                    var breakBiz = new HeroBreakBiz();
                    Singleton<UIWindowController>.Instance.OpenWindow("HeroBreakWin", breakBiz);
                    break;
            }
        }
    }

    /// <summary>
    /// Each DoOpen method opens one tab window and closes the other four tab windows with the false
    /// flag; none of them closes HeroBreakWin.
    /// </summary>
    private void DoOpenRuneWindow()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("RunePromoteWin");
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
    }

    private void DoOpenEquipWindow()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipWin");
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);

        // The equipment tab also closes the equipment tooltip, refine, upgrade and strengthen
        // windows.
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", false);
    }

    private void DoOpenAttributeWindow()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("HeroAttributeWin");
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
    }

    private void DoOpenUniqueEquipTrainWindow()
    {
        // Unique weapon and skill windows get a new biz object on each open.
        UniqueEquipBiz _bm = new UniqueEquipBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("UniqueEquipTrainWin", _bm);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
    }

    private void DoOpenSkillTrainWindow()
    {

        HeroSkillTrainBiz _skillTrainBiz = new HeroSkillTrainBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroSkillTrainWin", _skillTrainBiz);
        Singleton<UIWindowController>.Instance.CloseWindow("UniqueEquipTrainWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("RunePromoteWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
    }

    //窗体交互响应部分
    private void OnPointerDown(PointerEventData eventData)
    {
        // Marks that a press started on the stage; OnDrag rotates only while this is set.
        isStartDrag = true;
    }

    private void OnPointerUp(PointerEventData eventData)
    {
        // Releasing the pointer replays "Show", and the drag flag is cleared after that.
        OnHeroShow("Show");
        isStartDrag = false;
    }

    private void OnDrag(PointerEventData eventData)
    {
        if (isStartDrag)
        {
            // Horizontal pointer movement turns the stage and the hero mount by the same negated
            // angle around Y, e.g. a delta.x of 10 lowers both Y angles by 10 degrees, so the
            // model stays aligned with the stage.
            heroDragPanel.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
            heroShowPosition.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
        }
    }

    /// <summary>
    /// 播放展示动画（动画名由外部传入）
    /// </summary>
    /// <param name="_objs"></param>
    private void OnHeroShow(params object[] _objs)
    {
        // Expects at least one argument; the first is turned into the state name to play.
        string aniName = _objs[0].ToString();

        // The animator is null until the first model has loaded, and then nothing plays.
        if (heroAnimator != null)
        {
            heroAnimator.Play(aniName);
        }
    }

    private void OnHeroStarLevelUp(params object[] _objs)
    {
        // Reads the hero's current star level instead of the message arguments.
        OnHeroStarLvChange(hero.starLevel.Value);
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void RefreshUI()
    {
        // Rebuilds the whole screen for the current hero: release the old hero and model, fetch
        // the new hero, choose a tab, rebind every stream, and start loading the model.
        if (hero != null)
        {
            hero.DisposeAll();
        }

        if (heroGameObject != null)
        {
            // Only the instance is destroyed; Showactor keeps pointing at it until DoLoadActor
            // assigns the next one.
            UnityEngineExtends.Destroy(heroGameObject);
            heroGameObject = null;
        }

        int currentHeroId = BizHero.GetCurrentHero();
        hero = BizHero.GetHeroInfo(currentHeroId);

        // Looked up here and passed into DoLoadActor for the model id, scale and animation setup.
        RefActor refActor = RefActor.GetRefData(hero.id);

        starLv.SetStarLevel(hero.starLevel.Value);

        // The previous hero's subscriptions are disposed so its streams stop writing into these
        // labels and images.
        DisposeSubscribe();
        // Runs after the old subscriptions are gone and before the toggle streams are subscribed
        // again, so its isOn changes are not routed to OnToggleValueChanged by this window's
        // subscriptions.
        OpenRecommendedWindow();
        // The callbacks read hero.id from the field when they run, so they follow whatever hero
        // the field holds.
        subscribe.Add(hero.breakLevel.Subscribe(x =>
        {
            OnHeroBreakLevelChange(x, hero.id);
        }));
        subscribe.Add(hero.rankLevel.Subscribe(x =>
        {
            OnHeroRankLevelChange(x, hero.id);
        }));
        // isChange is false only around this one subscription; any value delivered during
        // Subscribe just sets oldPower, and later changes raise popups.
        isChange = false;
        subscribe.Add(hero.fightPower.Subscribe(x =>
        {
            OnHeroFightPowerChange(x);
        }));
        isChange = true;
            
        

        // Every toggle funnels into OnToggleValueChanged, which tells them apart by name.
        subscribe.Add(togRune.OnValueChangedAsObservable2().Subscribe(x=>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(togEquip.OnValueChangedAsObservable2().Subscribe(x=>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(togHeroAttribute.OnValueChangedAsObservable2().Subscribe(x=>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(togUniqueWeapon.OnValueChangedAsObservable2().Subscribe(x=>
        {
            OnToggleValueChanged(x);
        }));
        subscribe.Add(togSkillTrain.OnValueChangedAsObservable2().Subscribe(x =>
        {
            OnToggleValueChanged(x);
        }));

        //各功能泡泡绑定数据
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // Red points are bound only when the hero has a red-point entry; otherwise each image
        // keeps the active state it had before.
        if (mainStage.HeroRedPoint.GetHeroRedPoint(hero.id) != null)
        {
            subscribe.Add(mainStage.HeroRedPoint.GetHeroRedPoint(hero.id).InfoRedPointState.Subscribe(x =>
            {
                imgInfoRedPoint.gameObject.SetActive(x);
            }));
                             
            subscribe.Add(mainStage.HeroRedPoint.GetHeroRedPoint(hero.id).RuneRedPointState.Subscribe(x =>
            {
                imgRuneRedPoint.gameObject.SetActive(x);
            }));
            subscribe.Add(mainStage.HeroRedPoint.GetHeroRedPoint(hero.id).EquipRedPointState.Subscribe(x =>
            {
                imgEquipRedPoint.gameObject.SetActive(x);
            }));
            subscribe.Add(mainStage.HeroRedPoint.GetHeroRedPoint(hero.id).SkillRedPointState.Subscribe(x =>
            {
                imgSkillTrainRedPoint.gameObject.SetActive(x);
            }));
            subscribe.Add(mainStage.HeroRedPoint.GetHeroRedPoint(hero.id).UniqueWeaponsRedPointState.Subscribe(x =>
            {
                imgUniqueWeaponsRedPoint.gameObject.SetActive(x);
            }));
            subscribe.Add(mainStage.HeroRedPoint.GetHeroRedPoint(hero.id).HeroTrainRedPointState.Subscribe(x =>
            {
                imgTrainRedPoint.gameObject.SetActive(x);
            }));
            subscribe.Add(mainStage.HeroRedPoint.GetHeroRedPoint(hero.id).HeroBreakRedPointState.Subscribe(x =>
            {
                imgHeroBreakRedPoint.gameObject.SetActive(x);
            }));
        }
              

        // Uses the string form because StopCoroutine(string) stops only coroutines started by
        // name; this keeps at most one DoLoadActor per window running on this component.
        StopCoroutine("DoLoadActor");
        StartCoroutine("DoLoadActor", refActor);
    }

    /// <summary>
    /// 动态设置英雄模型并播放出场动画
    /// </summary>
    /// <param name="refActor"></param>
    /// <returns></returns>
    private IEnumerator DoLoadActor(RefActor refActor)
    {
        // Blocks hero switching, waits half a second, loads the prefab, waits two frames, then
        // instantiates and sets up the model.
        isActorLoadFinished = false;
        yield return new WaitForSeconds(0.5f);
        var prefab = Singleton<LocalAssetMgr>.Instance.Load_Actor(refActor.ModelId);

        yield return null;

        yield return null;
        // Instantiated at the world origin; the "as" cast leaves null if the result is not a
        // GameObject, and setup is then skipped.
        heroGameObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        if (heroGameObject != null)
        {
            Actor actor = heroGameObject.GetComponent<Actor>();
            // Showactor is published before the exhibition and animation setup below.
            Showactor = actor;

            heroAnimator = heroGameObject.GetComponent<Animator>();
            actor.Exhibition(true, refActor, ActorMatType.InGame);
            // The animator controller is swapped for the one ChangeAnimation returns for this
            // actor, built from the two given state names.
            heroAnimator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(refActor.Id, heroAnimator, "NoneShow",
                "Victory_1");
            heroGameObject.SetActive(true);
            actor.Animator.Play("Show");
            // The model is parented to the show position with zero local offset, and scale is
            // HeroInfoWinActorScale times 0.025; e.g. a config scale of 40 gives a uniform scale
            // of 1.
            heroGameObject.transform.SetParent(heroShowPosition);
            heroGameObject.transform.localPosition = Vector3.zero;
            heroGameObject.transform.localScale = Vector3.one * (refActor.HeroInfoWinActorScale * 0.025f);
        }

        // Set even when instantiation gave null, so hero switching is never left blocked.
        isActorLoadFinished = true;
    }

    /// <summary>
    /// Returns null before the first model loads and after the window closes.
    /// </summary>
    public static Actor GetShowHero()
    {
        return Showactor;
    }

    /// <summary>
    /// 处理 Escape 按键事件。
    /// </summary>
    public bool OnEscapeClick()
    {
        // Only an opened window handles Escape; true reports the key as handled.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("HeroListWin");
            Singleton<UIWindowController>.Instance.CloseWindow("HeroInfoWin", true);
            return true;
        }

        return false;
    }

    #region 技能升级界面流程英雄动画处理

    /// <summary>
    /// Runs DoLoadActor on the CoDelegator instance, so this window's StopCoroutine and
    /// StopAllCoroutines do not stop it, and a load already running here is not cancelled.
    /// </summary>
    public void DoLoadActor1(RefActor _refActor)
    {
        SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(DoLoadActor(_refActor));
    }

    /// <summary>
    /// Lets the skill-upgrade flow poll until the model started by DoLoadActor1 is ready.
    /// </summary>
    public bool GetIsActorLoadFinished()
    {
        return isActorLoadFinished;
    }

    /// <summary>
    /// Destroys the model and nulls the field, but leaves Showactor and heroAnimator pointing at
    /// the old instance.
    /// </summary>
    public void DoDestroyHeroGameObjec()
    {
        if (heroGameObject != null)
        {
            UnityEngineExtends.Destroy(heroGameObject);
            heroGameObject = null;
        }
    }

    #endregion
}
