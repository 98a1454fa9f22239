/*
 * Runs the hero break (level-up) window: it shows the current and next break level, the five base
 * attributes before and after, the talent list, and what the next break costs, then sends a break
 * request when the break button is clicked. Every refresh reads the hero id and break level from
 * the HeroBreakBiz taken from windowBiz in AddSubscribe, so refreshing only works after that
 * assignment. On a click, the five attribute values are saved first. If the break succeeds, the
 * callback refreshes both sections, saves the new values and opens HeroUpgradeSuccessWin with the
 * before and after pairs. If the request is refused, the result code is turned into a tip message,
 * and for missing items an acquisition window is opened.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

/// <summary>
/// 英雄Breach
/// </summary>
public class HeroBreakWin : UIBaseWindow, IEscapeClickHandler {
    #region 内部类
    /// <summary>
    /// Shows one attribute as an old and a new number in its Txt_Num0 and Txt_Num1 children; the
    /// window keeps five of them, filled in the order MaxHp, PhysAtk, MagicAtk, PhysDef, MagicDef.
    /// </summary>
    public class BasePropertyShowPanel {
        GameObject parent;
         //基础属性
        Text txtOld;
        Text txtNew;

        /// <summary>
        /// Must be called before SetActive or DisplayProperty, since both use the parent and the
        /// texts stored here.
        /// </summary>
        public void BindController(GameObject _parent) {
            parent = _parent;
            txtOld = UGUITool.GetChildControl<Text>(parent, "Txt_Num0");
            txtNew = UGUITool.GetChildControl<Text>(parent, "Txt_Num1");
        }

        public void SetActive(bool _active) {
            parent.SetActiveEx(_active);
        }

        public void DisplayProperty(int _value01, int _value02) {
            txtOld.text = _value01.ToString();
            txtNew.text = _value02.ToString();
        }
    }

    /// <summary>
    /// Lists every talent row of a hero and greys out those its current break level has not
    /// unlocked.
    /// </summary>
    public class TalentPropertyShowPanel {
        GameObject parent;
        Text[] txtTalentArray;
        /// <summary>
        /// Fixed at 18 because the layout holds Go_Preview0 to Go_Preview17; for a hero with fewer
        /// than 18 talent rows DisplayTalent leaves the extra texts empty.
        /// </summary>
        const int MaxBreakLevel = 18;

        public void BindController(GameObject _parent) {
            parent = _parent;
            txtTalentArray = new Text[MaxBreakLevel];
            for(int i = 0; i < MaxBreakLevel; i++) {
                // Each slot i binds the Txt_Attribute under Go_Preview{i}, so slot i always shows
                // the hero's i-th talent entry.
                txtTalentArray[i] = UGUITool.GetChildControl<Text>(parent, string.Format("Go_Preview{0}/Txt_Attribute", i));
            }
        }

        /// <summary>
        /// Rows are matched to talents by index; with break level 3, rows 0 to 2 are white and rows
        /// from 3 on are grey.
        /// </summary>
        public void DisplayTalent(int _heroId, int _breakLevel) {
            List<RefHeroTalentSet> _talentList = RefHeroTalentSet.GetAllRefDataByHeroId(_heroId);
            for (int i = 0; i < txtTalentArray.Length; i++) {
                // Slots beyond the hero's talent count are cleared and keep whatever color they
                // last had.
                if (i >= _talentList.Count) { txtTalentArray[i].text = string.Empty; continue; }
                txtTalentArray[i].text = MakeTalentDescription(_talentList[i]);
                // 不解锁的Color为GRAY，解锁的为white
                txtTalentArray[i].color = (i >= _breakLevel) ? Constant.CatColorGray : Constant.CatColorWhite;
            }
        }

        /// <summary>
        /// Builds one line: the activation header with the talent's breakId, followed by the
        /// attribute changes; only one of three sources is used.
        /// </summary>
        string MakeTalentDescription(RefHeroTalentSet _talent) {
            string _out = string.Empty;

            string _modifyDesc = GameMessage.GetLang("HeroBreakAdd");
            string _header = StringUtil.StringBuild(GameMessage.GetLang("HeroBreakActivate"), GameMessage.GetLang("HeroBreakNo", _talent.breakId));
            string _modifyStr = string.Empty;
            // 判断属性显示
            if (_talent.varValue.Count > 0) {
                // Flat varValue entries win over varPer, and the team buff is used only when both
                // lists are empty; varValueList[i] supplies the language key paired with
                // varValue[i].
                for (int i = 0; i < _talent.varValue.Count; i++) {
                    if (_talent.isPercent == 0) {
                        // 非万分比
                        _modifyStr += StringUtil.StringBuild(GameMessage.GetLang(_talent.varValueList[i].ToString()), _modifyDesc, _talent.varValue[i]);
                    } else {
                        // Values are stored in ten-thousandths, so 1500 * 0.0001 * 100 gives
                        // "15.0" and is shown as 15.0%.
                        _modifyStr += StringUtil.StringBuild(GameMessage.GetLang(_talent.varValueList[i].ToString()), _modifyDesc, (_talent.varValue[i] * 0.0001f * 100f).ToString("f1"), "%");
                    }
                }
            } else if (_talent.varPer.Count > 0) {
                // varPerList[i] gives the attribute key for varPer[i]; these are always shown as
                // percent, for example 250 becomes 2.5%.
                for (int i = 0; i < _talent.varPer.Count; i++) {
                    _modifyStr += StringUtil.StringBuild(GameMessage.GetLang(_talent.varPerList[i].ToString()), _modifyDesc, (_talent.varPer[i] * 0.0001f * 100f).ToString("f1"), "%");
                }
            } else {
                //团队效果
                RefBuffInfo _refBuffInfo = RefBuffInfo.GetRefData(_talent.teamBuffId);
                string _modifyValue = string.Empty;
                // A positive flat Val is shown as it is; otherwise ValPer is printed with no
                // decimals and no percent sign.
                if (_refBuffInfo.Val > 0) {
                    _modifyValue = _refBuffInfo.Val.ToString();
                } else {
                    _modifyValue = _refBuffInfo.ValPer.ToString("f0");
                }
                _modifyStr = StringUtil.StringBuild(GameMessage.GetLang("HeroBreakAll"), GameMessage.GetLang(_refBuffInfo.ChangeProperty.ToString()), _modifyDesc, _modifyValue);
            }
            // With an empty change string, the line is only the activation header.
            _out = StringUtil.StringBuild(_header, _modifyStr);

            return _out;
        }
    }
    /// <summary>
    /// Shows one item the next break needs, as "have/need", and keeps that count current through
    /// ItemManager stack-change events.
    /// </summary>
    public class BreakRequireItemPanel {
        GameObject parent;
        // 当前显示的itemId
        int itemId;
        // 突破需要的数量
        int requireNum;
        HeroBreakBiz biz;

        Image imgIcon;
        Image imgFrame;
        Text txtCount;
        ImageEffect imageEffect;
        Button btnAcquire;

        public void BindController(GameObject _parent) {
            parent = _parent;
            imgIcon = UGUITool.GetChildControl<Image>(parent, "Img_Icon");
            imageEffect = UGUITool.GetChildControl<ImageEffect>(parent, "Img_Icon");
            imgFrame = UGUITool.GetChildControl<Image>(parent, "Img_Frame");
            txtCount = UGUITool.GetChildControl<Text>(parent, "Txt_Num");
            btnAcquire = UGUITool.GetChildControl<Button>(parent, "Btn_Add");
        }

        /// <summary>
        /// Adds a listener to a singleton event, so each Init must be paired with Dispose, or this
        /// panel keeps getting updates after the window closes.
        /// </summary>
        public void Init() {
            btnAcquire.onClick.AddListener(BtnAcquire_OnClick);

            Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemNumChange;
        }

        /// <summary>
        /// RemoveAllListeners also drops any other click handlers on Btn_Add.
        /// </summary>
        public void Dispose() {
            btnAcquire.onClick.RemoveAllListeners();

            Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemNumChange;
        }

        public void SetActive(bool _active) {
            parent.SetActiveEx(_active);
        }

        /// <summary>
        /// Stores itemId and requireNum so OnItemNumChange can filter later stack changes and
        /// redraw with the same required amount.
        /// </summary>
        public void DisplayInfo(int _itemId, int _requireNum) {
            this.itemId = _itemId;
            requireNum = _requireNum;

            int _currentHaveNum = Singleton<ItemManager>.Instance.GetItemNum(itemId);
            RefUniformItem _reUniformItem = RefUniformItem.GetRefdata(itemId);
            RefIcon.SetSprite(imgIcon, _reUniformItem.Icon);
            // Only Normal and Shard frame types set a frame sprite; any other type keeps the
            // previously shown frame.
            switch ((ItemFrameType)_reUniformItem.FrameType) {
                case ItemFrameType.Normal: {
                    RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_{0}", _reUniformItem.Quality));
                }
                break;
                case ItemFrameType.Shard: {
                    RefIcon.SetSprite(imgFrame, string.Format("shardQualityFrame_{0}", _reUniformItem.Quality));
                }
                break;
            }
            txtCount.text = StringUtil.StringBuild(_currentHaveNum, "/", requireNum);
            // Having too few turns the count red, shows the acquire button and greys the icon; for
            // example, 3 held against 5 needed shows "3/5" in red.
            txtCount.color = (_currentHaveNum < requireNum) ? Constant.CatColorRed : Constant.CatColorWhite;
            btnAcquire.gameObject.SetActiveEx(_currentHaveNum < requireNum);
            if (_currentHaveNum < requireNum) {
                imageEffect.BeginGray();
            } else {
                imageEffect.EndGray();
            }
        }

        /// <summary>
        /// Sets the static ItemAcquiringWayWin.ItemId before opening that window, which then knows
        /// which item to show sources for.
        /// </summary>
        void BtnAcquire_OnClick() {
            ItemAcquiringWayWin.ItemId = itemId;
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
        }

        /// <summary>
        /// Ignores changes to other items, then repeats the count, color, button and grey logic of
        /// DisplayInfo using the stored requireNum.
        /// </summary>
        void OnItemNumChange(ItemStack _itemStack) {
            if (_itemStack.Item.UniformRefdata.ItemID == itemId) {
                int _currentHaveNum = Singleton<ItemManager>.Instance.GetItemNum(itemId);
                txtCount.text = StringUtil.StringBuild(_currentHaveNum, "/", requireNum);
                txtCount.color = (_currentHaveNum < requireNum) ? Constant.CatColorRed : Constant.CatColorWhite;
                btnAcquire.gameObject.SetActiveEx(_currentHaveNum < requireNum);
                if (_currentHaveNum < requireNum) {
                    imageEffect.BeginGray();
                } else {
                    imageEffect.EndGray();
                }
            }
        }
    }
    #endregion

    #region 控件
    Text txtTalent;
    Text txtBreakLevelNow;
    Text txtBreakLevelNext;
    Text txtLevelRequirement;
    Text txtCurrencyRequirement;
    Image imgCurrencyRequirement;
    GameObject goOperate;
    GameObject goMaxBreakLevel;
    /// <summary>
    /// Five panels, indexed in the order RefreshBreakEarnings and BtnBreak_OnClick use for the
    /// attributes.
    /// </summary>
    BasePropertyShowPanel[] basePropertyPanelSet;
    TalentPropertyShowPanel talentPropertyPanel;
    /// <summary>
    /// Shown only when the next break needs hero shards; breakStonePanel always shows the second
    /// required item.
    /// </summary>
    BreakRequireItemPanel heroShardPanel;
    BreakRequireItemPanel breakStonePanel;

    ScrollRect scrollRectTalent;
    Button btnBreak;
    Image imgBreak;
    Text txtBreakLevelTip;
    Button btnClose;
    #endregion

    /// <summary>
    /// Holds the before values saved on the click and the now values written in the success
    /// callback, for all five attributes.
    /// </summary>
    HeroUpgradeSuccessBiz.PromoteProperty[] promotePropertyArray;
    /// <summary>
    /// Follows gold or diamond for the next break's cost; it is disposed before each new
    /// subscription and when the max level is reached, so only one is active at a time.
    /// </summary>
    private IDisposable currencySubscribe;
    HeroBreakBiz biz;
    protected override void OnInitGUI() {

        base.OnInitGUI();

        this.txtBreakLevelNow = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroBreak/Go_Attribute/Go_Before/Txt_Before");
        this.txtBreakLevelNext = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroBreak/Go_Attribute/Go_After/Txt_After");

        this.txtLevelRequirement = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroBreak/Go_Operate/Txt_Unlock");
        this.txtCurrencyRequirement = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroBreak/Go_Operate/Go_Cost/Txt_Num");
        this.imgCurrencyRequirement = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroBreak/Go_Operate/Go_Cost/Img_Icon");
       
        this.goOperate = transform.Find("Go_HeroBreak/Go_Operate").gameObject;
        this.goMaxBreakLevel = transform.Find("Go_HeroBreak/Go_BreakMax").gameObject;
        
        // The five entries are bound to Go_Attribute0 to Go_Attribute4 in order.
        this.basePropertyPanelSet = new BasePropertyShowPanel[5];
        for(int i = 0; i < basePropertyPanelSet.Length; i++) {
            basePropertyPanelSet[i] = new BasePropertyShowPanel();
            string _goName = string.Empty;
            _goName = StringUtil.StringBuild("Go_HeroBreak/Go_Attribute/Go_AttributeList/Go_Attribute", i);
            basePropertyPanelSet[i].BindController(transform.Find(_goName).gameObject);
        }

        talentPropertyPanel = new TalentPropertyShowPanel();
        talentPropertyPanel.BindController(transform.Find("Go_HeroBreak/Go_Preview/Go_ScrollRect/Go_Layout").gameObject);

        this.scrollRectTalent = UGUITool.GetChildControl<ScrollRect>(gameObject, "Go_HeroBreak/Go_Preview/Go_ScrollRect");

        // Go_Item0 holds the break stone and Go_Item1 the hero shard, matching itemId[1] and
        // heroShard in RefreshBreakRequirement.
        breakStonePanel = new BreakRequireItemPanel();
        breakStonePanel.BindController(transform.Find("Go_HeroBreak/Go_Operate/Go_ItemList/Go_Item0").gameObject);
        heroShardPanel = new BreakRequireItemPanel();
        heroShardPanel.BindController(transform.Find("Go_HeroBreak/Go_Operate/Go_ItemList/Go_Item1").gameObject);

        this.btnBreak = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroBreak/Go_Operate/Btn_Break");
        this.imgBreak = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroBreak/Go_Operate/Btn_Break/Img_Add");
        this.txtBreakLevelTip = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroBreak/Go_Operate/Btn_Break/Text");

        this.btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroBreak/Btn_Close");

        promotePropertyArray = new HeroUpgradeSuccessBiz.PromoteProperty[5];
    }
    protected override void OnPreOpen() {
        base.OnPreOpen();
        // Keeps the horizontal position and scrolls the talent list back to the top each time the
        // window opens.
        scrollRectTalent.normalizedPosition = new Vector2(scrollRectTalent.normalizedPosition.x, 1f);
    }
    protected override void AddSubscribe() {
        base.AddSubscribe();
        // biz must be set before InitInfo, because both refresh methods read HeroId and the break
        // level from it.
        biz = windowBiz as HeroBreakBiz;
        InitInfo();
    }
    protected override void OnAfterOpen() {
        base.OnAfterOpen();

        // These listeners and the item panels' event hooks are undone in OnPreClose, so opening
        // and closing repeatedly does not stack handlers.
        btnBreak.onClick.AddListener(BtnBreak_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        heroShardPanel.Init();
        breakStonePanel.Init();
    }
    protected override void OnPreClose() {
        heroShardPanel.Dispose();
        breakStonePanel.Dispose();
        btnBreak.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        base.OnPreClose();
    }
    protected override void OnAfterClose() {
        base.OnAfterClose();
    }

    /// <summary>
    /// Saves the five attribute values before the request, so the success callback can pair them
    /// with the values after the break.
    /// </summary>
    void BtnBreak_OnClick() {
        int _heroId = biz.HeroId;

        int _resultCode = 0;

        // ** CAT: 为了弹出英雄突破成功的面板
        promotePropertyArray[0].Type = ActorPropertyType.MaxHp;
        promotePropertyArray[0].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.MaxHp);
        promotePropertyArray[1].Type = ActorPropertyType.PhysAtk;
        promotePropertyArray[1].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.PhysAtk);
        promotePropertyArray[2].Type = ActorPropertyType.MagicAtk;
        promotePropertyArray[2].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.MagicAtk);
        promotePropertyArray[3].Type = ActorPropertyType.PhysDef;
        promotePropertyArray[3].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.PhysDef);
        promotePropertyArray[4].Type = ActorPropertyType.MagicDef;
        promotePropertyArray[4].ValueBefore = biz.QueryHeroAttributeValue(ActorPropertyType.MagicDef);


        // A false return means the request was refused locally with a code and no callback is
        // expected; otherwise HeroBreakCallBack reports the outcome.
        if (!biz.RequestHeroBreak(_heroId, HeroBreakCallBack, out _resultCode)) {
            ProcessorError(_resultCode);
        }
    }

    void BtnClose_OnClick() {
        // Closes by class name, so the window must be registered under "HeroBreakWin".
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    /// <summary> 英雄突破成功的回调 </summary>
    void HeroBreakCallBack(bool _ok) {
        // The requirement and earnings panels are refreshed first, so they show the new level
        // under the success window.
        if (_ok) {
            RefreshBreakRequirement();
            RefreshBreakEarnings();
            #region ** CAT: 创建突破成功的数据，并进行跳跃
            // ** CAT: 组装一个数据以进行跳转到英雄突破成功的界面
            promotePropertyArray[0].ValueNow = biz.QueryHeroAttributeValue(ActorPropertyType.MaxHp);
            promotePropertyArray[1].ValueNow = biz.QueryHeroAttributeValue(ActorPropertyType.PhysAtk);
            promotePropertyArray[2].ValueNow = biz.QueryHeroAttributeValue(ActorPropertyType.MagicAtk);
            promotePropertyArray[3].ValueNow = biz.QueryHeroAttributeValue(ActorPropertyType.PhysDef);
            promotePropertyArray[4].ValueNow = biz.QueryHeroAttributeValue(ActorPropertyType.MagicDef);
            // The array is passed as a reference, so the success window sees the values filled in
            // here.
            HeroUpgradeSuccessBiz _m_biz = new HeroUpgradeSuccessBiz(biz.HeroId, UpgradeSuccessType.BreakLevel, promotePropertyArray);
            // ** CAT: 开启突破成功的面板，并传送数据
            Singleton<UIWindowController>.Instance.OpenWindow("HeroUpgradeSuccessWin", _m_biz);
            #endregion
        } else {
            CatDebugger.Log("突破失败!");
        }
    }

    /// <summary> 初始化面板信息 </summary>
    void InitInfo() {
        // Requirement first and then earnings; the two read the same break level but update
        // separate parts of the window.
        RefreshBreakRequirement();
        RefreshBreakEarnings();
    }

    /// <summary> 处理金币数量变化 </summary>
    void OnGoldChange(int _count) {
        //突破需要金币
        int _heroId = biz.HeroId;
        // Reads the next level's row, so the cost shown is for the break that would follow the
        // current one.
        int _breakLevel = biz.GetHeroBreakLevel(_heroId) + 1;
        RefHeroBreachSet _breachNextRef = RefHeroBreachSet.GetRefData(_breakLevel);
        // itemNum[0] is the currency cost paired with itemId[0]; the text turns red when the
        // current count is below it.
        int curCoinRequire = _breachNextRef.itemNum[0];
        txtCurrencyRequirement.text = curCoinRequire.ToString();
        txtCurrencyRequirement.color = (_count < curCoinRequire) ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    /// <summary> 处理钻石数量变化 </summary>
    void OnDiamondChange(int _count) {
        //突破需要钻石
        int _heroId = biz.HeroId;
        int _breakLevel = biz.GetHeroBreakLevel(_heroId) + 1;
        RefHeroBreachSet _breachNextRef = RefHeroBreachSet.GetRefData(_breakLevel);
        // Same as the gold handler, but driven by the diamond count; the amount still comes from
        // itemNum[0].
        int curDiamondRequire = _breachNextRef.itemNum[0];
        txtCurrencyRequirement.text = curDiamondRequire.ToString();
        txtCurrencyRequirement.color = (_count < curDiamondRequire) ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    /// <summary> 刷新突破的条件 </summary>
    void RefreshBreakRequirement() {
        // Chooses between the max-level panel and the cost panel, and fills the cost panel from
        // the next level's RefHeroBreachSet row.
        int _heroId = biz.HeroId;
        // 英雄突破等级
        int _breakLevel = biz.GetHeroBreakLevel(_heroId);

        RefHeroBreachSet _breachRef = null;
        RefHeroBreachSet _breachNextRef = null;
        // 当前的突破等级
        if (_breakLevel > 0) {
            // Level 0 has no current row, so _breachRef stays null.
            _breachRef = RefHeroBreachSet.GetRefData(_breakLevel);
        }

        // At max level the current row stands in for the next one, so no row beyond the max is
        // read.
        if (_breakLevel >= this.biz.MaxHeroBreakLevel) {
            _breachNextRef = RefHeroBreachSet.GetRefData(_breakLevel);
        } else {
            _breachNextRef = RefHeroBreachSet.GetRefData(_breakLevel + 1);
        }

        if (_breakLevel >= this.biz.MaxHeroBreakLevel) {
            if (currencySubscribe != null) {
                currencySubscribe.Dispose();
            }
            // At max level only goMaxBreakLevel is shown, and the cost texts and item panels are
            // no longer updated.
            goOperate.SetActive(false);
            goMaxBreakLevel.SetActive(true);
        } else {
            goOperate.SetActive(true);
            goMaxBreakLevel.SetActive(false);
            // The item type of itemId[0] decides which currency to follow; itemNum[0] gives the
            // amount.
            RefUniformItem _refUniformItem = RefUniformItem.GetRefdata(_breachNextRef.itemId[0]);
            if (currencySubscribe != null) {
                // Dropping the old subscription first stops a second currency handler from being
                // added on every refresh.
                currencySubscribe.Dispose();
            }
            // For item types other than Gold or Diamond, no subscription is made and the cost text
            // is not updated here.
            switch (_refUniformItem.ItemType) {
                case ItemType.Gold:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.GoldCount
                        .Subscribe(x => OnGoldChange(x));
                    break;
                case ItemType.Diamond:
                    currencySubscribe = Singleton<CurrencyMgr>.Instance.DiamondCount
                        .Subscribe(x => OnDiamondChange(x));
                    break;
            }

            // 等级要求
            int _currentLevel = HeroModule.BizHero.GetBoHero(_heroId).level.Value;
            // Too low a level only changes the tip text and button sprite; btnBreak stays
            // clickable, and the refusal is handled in ProcessorError.
            int _requireLevel = _breachNextRef.needLv;
            if (_currentLevel < _requireLevel) {
                txtBreakLevelTip.text = GameMessage.GetLang("HeroBreakUnlockLevel", _requireLevel);
                RefIcon.SetSprite(imgBreak, "Btn_02_Gray_H");
            } else {
                txtBreakLevelTip.text = GameMessage.GetLang("$Win_HeroBreak_06");
                RefIcon.SetSprite(imgBreak, "Btn_02_blue_H");
            }
            // Index 1 of itemId and itemNum is the break stone; ProcessorError uses the same index
            // for the missing-stone case.
            breakStonePanel.DisplayInfo(_breachNextRef.itemId[1], _breachNextRef.itemNum[1]);
            // Shards are required only when heroShard is positive; the shard item id is looked up
            // from the hero id.
            if (_breachNextRef.heroShard > 0) {
                heroShardPanel.SetActive(true);
                int _itemId = RefCardShard.GetItemIdFromHeroId(_heroId);
                heroShardPanel.DisplayInfo(_itemId, _breachNextRef.heroShard);
            } else {
                heroShardPanel.SetActive(false);
            }
        }
    }

    /// <summary> 处理英雄突破属性变化 </summary>
    void RefreshBreakEarnings() {
        // Shows each attribute now and after the next break, adding the difference between the
        // next and current break rows.
        int _heroId = biz.HeroId;

        // 当前的突破等级
        int _breakLevel = biz.GetHeroBreakLevel(_heroId);
        // The next level is capped at HeroBreakMaxLevel, so at max both labels show the same level
        // and every increase works out to zero.
        int _nextBreakLevel = Mathf.Clamp(_breakLevel + 1, 0, RefGeneral.GetIntValue("HeroBreakMaxLevel", 0));

        // 名称
        RefActor _refActor = RefActor.GetRefData(_heroId);
        string _name = GameMessage.GetLang(_refActor.Name);

        // 练级突破
        RefHeroBreachSet _now = null;
        // At level 0 there is no current row, so the formulas below use 0 for the current percent
        // and flat values.
        if (_breakLevel > 0) {
            _now = RefHeroBreachSet.GetRefData(_breakLevel);
        }
        RefHeroBreachSet _next = RefHeroBreachSet.GetRefData(_nextBreakLevel);

        // Shows, for example, "Name +2" now and "Name +3" next.
        txtBreakLevelNow.text = StringUtil.StringBuild(_name, " +", _breakLevel);
        txtBreakLevelNext.text = StringUtil.StringBuild(_name, " +", _nextBreakLevel);

        // 英雄属性
        // 最大生命
        int _nowHp = biz.QueryHeroAttributeValue(ActorPropertyType.MaxHp);
        // Increase = basic * (next percent - current percent) * 0.0001, truncated, plus (next flat
        // - current flat); basic 1000, percents 500 and 300, flats 50 and 30 give 20 + 20 = 40.
        int _addHp = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.MaxHp) * (_next.maxHpPer - (_now != null ? _now.maxHpPer : 0)) * 0.0001f) + (_next.maxHpBase - (_now != null ? _now.maxHpBase : 0));

        // 物理攻击
        int _nowPhysAtk = biz.QueryHeroAttributeValue(ActorPropertyType.PhysAtk);
        int _addPhysAtk = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.PhysAtk) * (_next.physAtkPer - (_now != null ? _now.physAtkPer : 0)) * 0.0001f) + (_next.physAtkBase - (_now != null ? _now.physAtkBase : 0));

        // 法术强度
        int _nowMagicAtk = biz.QueryHeroAttributeValue(ActorPropertyType.MagicAtk);
        int _addMagicAtk = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.MagicAtk) * (_next.magicAtkPer - (_now != null ? _now.magicAtkPer : 0)) * 0.0001f) + (_next.magicAtkBase - (_now != null ? _now.magicAtkBase : 0));

        // 物防
        int _nowPhysDef = biz.QueryHeroAttributeValue(ActorPropertyType.PhysDef);
        int _addPhysDef = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.PhysDef) * (_next.physDefPer - (_now != null ? _now.physDefPer : 0)) * 0.0001f) + (_next.physDefBase - (_now != null ? _now.physDefBase : 0));

        // 法防
        int _nowMagicDef = biz.QueryHeroAttributeValue(ActorPropertyType.MagicDef);
        int _addMagicDef = (int)(biz.QueryHeroBasicAttribute(ActorPropertyType.MagicDef) * (_next.magicDefPer - (_now != null ? _now.magicDefPer : 0)) * 0.0001f) + (_next.magicDefBase - (_now != null ? _now.magicDefBase : 0));

        // The new value is the current total plus the increase, not a value recomputed from the
        // next row alone.
        basePropertyPanelSet[0].DisplayProperty(_nowHp, _nowHp + _addHp);
        basePropertyPanelSet[1].DisplayProperty(_nowPhysAtk, _nowPhysAtk + _addPhysAtk);
        basePropertyPanelSet[2].DisplayProperty(_nowMagicAtk, _nowMagicAtk + _addMagicAtk);
        basePropertyPanelSet[3].DisplayProperty(_nowPhysDef, _nowPhysDef + _addPhysDef);
        basePropertyPanelSet[4].DisplayProperty(_nowMagicDef, _nowMagicDef + _addMagicDef);

        // 天赋属性
        talentPropertyPanel.DisplayTalent(_heroId, _breakLevel);
    }

    /// \brief 处理突破时发生的错误
    void ProcessorError(int _error) {
        // Maps the local refusal code to a tip; codes 4 and 5 also open the acquisition window for
        // the missing item.
        int _heroId = biz.HeroId;
        int _breakLevel = biz.GetHeroBreakLevel(_heroId);
        RefHeroBreachSet _breachNextRef = null;
        // 当前的突破等级
        int heroItemId = RefCardShard.GetItemIdFromHeroId(_heroId);
        // Uses the same next-row choice as RefreshBreakRequirement, so case 4 points at the same
        // stone item that panel shows.
        if (_breakLevel >= this.biz.MaxHeroBreakLevel) {
            _breachNextRef = RefHeroBreachSet.GetRefData(_breakLevel);
        } else {
            _breachNextRef = RefHeroBreachSet.GetRefData(_breakLevel + 1);
        }

        // Codes outside 1 to 6 show nothing.
        switch (_error) {
            case 1: {
                    GameMessage.TipsMessage(GameMessage.GetLang("HeroBreakNoLV"));
                }
                break;
            case 2: {
                    GameMessage.TipsMessage(GameMessage.GetLang("HeroBreakNoGold"));
                }
                break;
            case 3: {
                    GameMessage.TipsMessage(GameMessage.GetLang("HeroBreakNoDiamond"));
                }
                break;
            case 4: {
                    GameMessage.TipsMessage(GameMessage.GetLang("HeroBreakNoStone"));
                    // itemId[1] is the break stone; the shard case uses the hero's shard item id
                    // instead.
                    ItemAcquiringWayWin.ItemId = _breachNextRef.itemId[1];
                    Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
                }
                break;
            case 5: {
                    GameMessage.TipsMessage(GameMessage.GetLang("HeroBreakNoShard"));
                    ItemAcquiringWayWin.ItemId = heroItemId;
                    Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
                }
                break;
            case 6: {
                    GameMessage.TipsMessage("Max Level");
                }
                break;
        }
    }

    /// <summary>
    /// Returns true only when it handled the escape by closing; in any other window state it
    /// returns false.
    /// </summary>
    public bool OnEscapeClick() {
        // 只有开启状态下才关闭
        if (windowState == WindowState.Opened) {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
