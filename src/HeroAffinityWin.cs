/*
 * Shows a hero's five affinity bonuses and the details of whichever one is selected. On each open,
 * five HeroAffinitySelect items are bound to fixed grid slots. Each item gets the record whose id
 * is the current hero id times 100 plus the slot number from 1 to 5. Clicking an item writes its
 * slot index into the static curIndex property, whose subscription calls OnIndexChange.
 * OnIndexChange fills the description, the current and next bonus and the upgrade conditions, then
 * moves the highlight. OnIndexChange calls into every item, so it relies on them having been
 * built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class HeroAffinityWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Static so HeroAffinitySelect click handlers can set it without a window reference.
    /// ReactiveProperty notifies only when the value differs, so clicking the already selected item
    /// does not redraw the details.
    /// </summary>
    public static ReactiveProperty<int> curIndex = new ReactiveProperty<int>(0);

    private Text Txt_Details;
    private Text Txt_BaseValue;
    private Text Txt_NextValue;
    /// <summary>
    /// Three condition lines. When an affinity lists more entries than this, only the first three
    /// get a line.
    /// </summary>
    private Text[] Txt_LevelUPConditionsList = new Text[3];
    //Grid下的五个
    private GameObject[] HeroAffinityGoList = new GameObject[5];
    /// <summary>
    /// One item per grid slot, created anew on each open and indexed the same way as curIndex.
    /// </summary>
    private HeroAffinitySelect[] HeroAffinitySelectList = new HeroAffinitySelect[5];

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Txt_Details = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroSkill/Go_AffinityDetails/Go_Introduce/Txt_Details");
        Txt_BaseValue = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroSkill/Go_AffinityDetails/Go_BaseValue/Txt_Details");
        Txt_NextValue = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroSkill/Go_AffinityDetails/Go_NextValue/Txt_Details");
        for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
        {
            // Condition text paths are numbered 0 to 2, matching the array index.
            Txt_LevelUPConditionsList[i] = UGUITool.GetChildControl<Text>(gameObject, string.Format("Go_HeroSkill/Go_AffinityDetails/Go_LevelUPConditions{0}/Txt_Details", i));
        }
        for (int i = 0; i < HeroAffinityGoList.Length; i++)
        {
            // The prefab must contain slots numbered 0 to 4, since for a missing one Find returns
            // null before .gameObject is read.
            HeroAffinityGoList[i] = gameObject.transform.Find(string.Format("Go_HeroSkill/Go_AffinityList/Go_Scroll/Go_Grid/Go_AffinityGroup_For_HeroAffinity{0}", i)).gameObject;
        }


    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Returns the selection to the first affinity on each open. If the index was already 0,
        // this assignment raises no notification.
        curIndex.Value = 0;

        for (int i = 0; i < 5; i++)
        {
            // Example: current hero 12 gives record ids 1201 to 1205 for the five slots.
            int dataId = HeroModule.BizHero.GetCurrentHero() * 100 + (i + 1);
            HeroAffinitySelectList[i] = new HeroAffinitySelect();
            HeroAffinitySelectList[i].Init(HeroAffinityGoList[i], i, RefHeroAffinity.GetRefData(dataId));
        }

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
    protected override void AddSubscribe()
    {
        // UniRx pushes the current value on subscribing, so the details are drawn once straight
        // away and then on every index change.
        subscribe.Add(curIndex.Subscribe(x => OnIndexChange(x)));
    }

    public bool OnEscapeClick()
    {
        // Consumes the Escape press only while the window is fully open; otherwise it returns
        // false to report it was not consumed.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroAffinityWin", true);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reduces the selected affinity to one level, _maxMinStarlevel, with 0 meaning not active. For
    /// hero affinities it is the lowest star level among the heroes; for pyx affinities it is the
    /// lowest break level plus one. That level picks one of three displays: inactive, in progress
    /// with current and next value, or at the cap. A missing record leaves every text and the
    /// highlight as they were.
    /// </summary>
    private void OnIndexChange(int _index)
    {
        int dataId = HeroModule.BizHero.GetCurrentHero() * 100 + (_index + 1);
        RefHeroAffinity refData = RefHeroAffinity.GetRefData(dataId);
        if (refData != null)
        {
            Txt_Details.text = GameMessage.GetLang(refData.affinityDesKey);
            // Start value for the minimum search; the hero branch replaces it right away with the
            // current hero's star level.
            int _maxMinStarlevel = 99;
            int _maxStarlevel = 0;
            if (refData.type == HeroAffinityType.hero)
            {
                _maxMinStarlevel = HeroModule.BizHero.GetBoHero(HeroModule.BizHero.GetCurrentHero()).starLevel.Value;
                // Hero affinities cap at star level 6; pyx affinities cap at 8.
                _maxStarlevel = 6;

                List<int> tempHeroList = new List<int>();
                tempHeroList.Add(HeroModule.BizHero.GetCurrentHero());
                // The current hero takes part alongside its partners, so its own star level also
                // bounds the level and it gets the first condition line.
                tempHeroList.AddRange(refData.toId);

                //先找出亲和英雄中最小的星级
                for (int i = 0; i < tempHeroList.Count; i++)
                {
                    // Any hero not owned, or owned but not activated, forces the level to 0. Later
                    // heroes cannot raise it again, because no star level is below 0.
                    if (HeroModule.BizHero.GetBoHeroInList(tempHeroList[i]) != null)
                    {
                        if (HeroModule.BizHero.GetBoHeroInList(tempHeroList[i]).actived.Value)
                        {
                            if (_maxMinStarlevel > HeroModule.BizHero.GetBoHeroInList(tempHeroList[i]).starLevel.Value)
                            {
                                _maxMinStarlevel = HeroModule.BizHero.GetBoHeroInList(tempHeroList[i]).starLevel.Value;
                            }
                        }
                        else
                        {
                            _maxMinStarlevel = 0;
                        }
                    }
                    else
                    {
                        _maxMinStarlevel = 0;
                    }
                }
                if (_maxMinStarlevel == 0)
                {
                    Txt_BaseValue.text = GameMessage.GetLang("affinityInactive");
                    // Inactive: the next value shown is the base bonus as a truncated percentage,
                    // e.g. Base 0.05 gives 5.
                    int tempValue = (int)(refData.Base * 100f);
                    Txt_NextValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(refData.attributeType.ToString()), tempValue);
                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < tempHeroList.Count)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            // A RefActor record with Id 0 gets the generic team tip instead of a
                            // named one.
                            if (RefActor.GetRefData(tempHeroList[i]).Id != 0)
                            {
                                // Every listed hero is asked to reach star level 1, including
                                // heroes already past it.
                                Txt_LevelUPConditionsList[i].text = string.Format(GameMessage.GetLang("HeroUpgradeTips"), GameMessage.GetLang(RefActor.GetRefData(tempHeroList[i]).Name), 1);
                            }
                            else
                            {
                                Txt_LevelUPConditionsList[i].text = GameMessage.GetLang("TeamUpgradeTips_1");
                            }
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else if (_maxMinStarlevel > 0 && _maxMinStarlevel < _maxStarlevel)
                {
                    // Current bonus in percent is ((level - 1) * LvFix + Base) * 100, truncated;
                    // here the Clamp returns level - 1 unchanged. Example: level 3, Base 0.05,
                    // LvFix 0.02 gives (2 * 0.02 + 0.05) * 100 = 9.
                    int tempValue = (int)((Mathf.Clamp(_maxMinStarlevel - 1, 0, _maxMinStarlevel - 1) * refData.LvFix + refData.Base) * 100f);

                    Txt_BaseValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(refData.attributeType.ToString()), tempValue);

                    float lvFixPercent = refData.LvFix * 100f;
                    // The next level adds one LvFix step, truncated on its own: with the numbers
                    // above, 9 + 2 = 11.
                    int nextValue = tempValue + (int)lvFixPercent;
                    Txt_NextValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(refData.attributeType.ToString()), nextValue);

                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < tempHeroList.Count)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            // Each listed hero is asked to reach one star above the current
                            // minimum.
                            Txt_LevelUPConditionsList[i].text = string.Format(GameMessage.GetLang("HeroUpgradeTips"), GameMessage.GetLang(RefActor.GetRefData(tempHeroList[i]).Name), _maxMinStarlevel + 1);
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else if (_maxMinStarlevel == _maxStarlevel)
                {
                    // At the cap the same formula applies, so level 6 adds five LvFix steps to
                    // Base, and no next value is shown.
                    float tempValue = Mathf.Clamp(_maxMinStarlevel - 1, 0, _maxMinStarlevel - 1) * refData.LvFix + refData.Base;

                    Txt_BaseValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(refData.attributeType.ToString()), (int)(tempValue * 100f));
                    Txt_NextValue.text = GameMessage.GetLang("affinityReachMaxStarlv");
                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        // Only the first condition line stays visible, showing the max-level
                        // message.
                        if (i < 1)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            Txt_LevelUPConditionsList[i].text = GameMessage.GetLang("affinityReachMaxStarlv");
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (refData.type == HeroAffinityType.pyx)
            {
                _maxStarlevel = 8;
                // For each required pyx, the current hero's equip slots are searched. A match
                // counts as PyxBreakLv + 1, so break level 0 counts as level 1 and break level 7
                // reaches the cap of 8.
                for (int i = 0; i < refData.toId.Count; i++)
                {
                    // The slot list is fetched again for each required item, always for the
                    // current hero.
                    List<HeroEquipSlot> tempList = HeroModule.BizHero.GetDataHeroEquipSlotInList(HeroModule.BizHero.GetCurrentHero());
                    bool isExist = false;
                    for (int j = 0; j < tempList.Count; j++)
                    {
                        if (tempList[j].Equip.Value.Item.UniformRefdata.ItemID == refData.toId[i])
                        {
                            isExist = true;
                            if (_maxMinStarlevel > tempList[j].Equip.Value.PyxBreakLv.Value + 1)
                            {
                                _maxMinStarlevel = tempList[j].Equip.Value.PyxBreakLv.Value + 1;
                            }
                        }

                    }
                    // A required pyx that is not equipped makes the level 0, and later matches
                    // cannot raise it.
                    if (!isExist)
                    {
                        _maxMinStarlevel = 0;
                    }
                }
                if (_maxMinStarlevel == 0)
                {
                    Txt_BaseValue.text = GameMessage.GetLang("affinityInactive");

                    int tempValue = (int)(refData.Base * 100f);
                    Txt_NextValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(refData.attributeType.ToString()), tempValue);

                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < refData.toId.Count)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            // Each required pyx gets an obtain tip naming the item.
                            Txt_LevelUPConditionsList[i].text = string.Format(GameMessage.GetLang("PyxObtainTips"), GameMessage.GetLang(RefUniformItem.GetRefdata(refData.toId[i]).Name));
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else if (_maxMinStarlevel > 0 && _maxMinStarlevel < _maxStarlevel)
                {
                    int tempValue = (int)((Mathf.Clamp(_maxMinStarlevel - 1, 0, _maxMinStarlevel - 1) * refData.LvFix + refData.Base) * 100f);

                    Txt_BaseValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(refData.attributeType.ToString()), tempValue);

                    float lvFixPercent = refData.LvFix * 100f;
                    int nextValue = tempValue + (int)lvFixPercent;
                    Txt_NextValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(refData.attributeType.ToString()), nextValue);

                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < refData.toId.Count)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            // Unlike the hero branch, the tip is filled with the current level,
                            // not the next one.
                            Txt_LevelUPConditionsList[i].text = string.Format(GameMessage.GetLang("PyxUpgradeTips"), GameMessage.GetLang(RefUniformItem.GetRefdata(refData.toId[i]).Name), _maxMinStarlevel);
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
                else if (_maxMinStarlevel == _maxStarlevel)
                {
                    float tempValue = Mathf.Clamp(_maxMinStarlevel - 1, 0, _maxMinStarlevel - 1) * refData.LvFix + refData.Base;

                    Txt_BaseValue.text = string.Format(GameMessage.GetLang("heroBasisAttribute"), GameMessage.GetLang(refData.attributeType.ToString()), (int)(tempValue * 100f));
                    Txt_NextValue.text = GameMessage.GetLang("affinityReachMaxStarlv");
                    for (int i = 0; i < Txt_LevelUPConditionsList.Length; i++)
                    {
                        if (i < 1)
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(true);
                            Txt_LevelUPConditionsList[i].text = GameMessage.GetLang("affinityReachMaxStarlv");
                        }
                        else
                        {
                            Txt_LevelUPConditionsList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }

            // Only the slot matching the selected index shows its highlight; every other slot is
            // cleared.
            for (int i = 0; i < HeroAffinitySelectList.Length; i++)
            {
                if (i == _index)
                {
                    HeroAffinitySelectList[i].SetSelectedBG(true);

                }
                else
                {
                    HeroAffinitySelectList[i].SetSelectedBG(false);
                }
            }


        }


    }
}

/// <summary>
/// One clickable affinity entry in the grid. It shows the affinity name and up to three icons, the
/// current hero first and then its partners, and reports clicks through HeroAffinityWin.curIndex.
/// </summary>
public class HeroAffinitySelect
{
    private GameObject Img_Selected;
    //亲和名称
    private Text Txt_AffinitylName;
    private Button Btn_bg;

    /// <summary>
    /// Grid position of this entry, written to curIndex on click.
    /// </summary>
    private int index;
    private RefHeroAffinity HeroAffinityData;
    //主角和亲和队员
    private GameObject[] Go_PlayerList = new GameObject[3];

    /// <summary>
    /// Binds this entry to an existing grid object. The selection image starts hidden until
    /// SetSelectedBG turns it on.
    /// </summary>
    public void Init(GameObject _parent, int _index, RefHeroAffinity _data)
    {
        index = _index;
        HeroAffinityData = _data;
        Img_Selected = _parent.transform.Find("Img_Selected").gameObject;
        Img_Selected.SetActive(false);
        Txt_AffinitylName = UGUITool.GetChildControl<Text>(_parent, "Txt_AffinitylName");
        Txt_AffinitylName.text = GameMessage.GetLang(_data.affinityNameKey);
        Btn_bg = _parent.GetComponent<Button>();
        // The same grid object is bound again on every open, so old listeners are cleared first to
        // keep a single click handler.
        Btn_bg.onClick.RemoveAllListeners();
        Btn_bg.onClick.AddListener(Btn_bg_OnClick);
        for (int i = 0; i < Go_PlayerList.Length; i++)
        {
            // Icon slots are named Go_Player1 to Go_Player3.
            Go_PlayerList[i] = _parent.transform.Find(string.Format("Go_HeroIcon/Go_Player{0}", i + 1)).gameObject;
            // Slot 0 always shows the current hero. Slots 1 and 2 show toId entries 0 and 1 when
            // present and are hidden otherwise; e.g. one partner shows slots 0 and 1 and hides
            // slot 2.
            if (i == 0)
            {
                DrawHeroIcon(Go_PlayerList[i], HeroModule.BizHero.GetCurrentHero());
            }
            else if (i > 0 && i < _data.toId.Count + 1)
            {
                Go_PlayerList[i].SetActive(true);
                // Hero partners get hero icons and pyx partners get item icons; any other type
                // leaves the slot active without redrawing it.
                if (_data.type == HeroAffinityType.hero)
                {
                    DrawHeroIcon(Go_PlayerList[i], _data.toId[i - 1]);
                }
                else if (_data.type == HeroAffinityType.pyx)
                {
                    DrawPYXIcon(Go_PlayerList[i], _data.toId[i - 1]);
                }
            }
            else
            {
                Go_PlayerList[i].SetActive(false);
            }
        }
    }
    public void SetSelectedBG(bool _value)
    {
        // Img_Selected is set only by Init, so this guards calls made before Init.
        if (Img_Selected != null)
        {
            Img_Selected.SetActive(_value);
        }
    }
    //刷新头像
    private void DrawHeroIcon(GameObject _go, int _heroID)
    {
        // Picks one of three looks. A hero not owned shows a question mark with quality-1 frame
        // and background, grayed. An owned but inactive hero shows its head icon at quality 1,
        // grayed. An activated hero uses the rank's quality and removes the gray.
        Image HeroIcon = UGUITool.GetChildControl<Image>(_go, "Img_Mask/Img_HeroIcon");
        Image HeroBG = UGUITool.GetChildControl<Image>(_go, "Img_HeroBg");
        Image HeroFrame = UGUITool.GetChildControl<Image>(_go, "Img_HeroFrame");
        GameObject Go_HeroStar = _go.transform.Find("GroupBox_Star").gameObject;

        int starLv = 0;
        int rankLv = 0;

        // The gray effect lives on the head icon only; it is added once and reused on later draws.
        ImageEffect tempEffectFrame = UGUITool.AddMissingComponent<ImageEffect>(HeroIcon.gameObject);

        if (HeroModule.BizHero.GetBoHeroInList(_heroID) == null)
        {
            RefIcon.SetSprite(HeroIcon, "Icon_QuestionMark");
            RefIcon.SetSprite(HeroFrame, "heroQualityFrame_" + 1);
            RefIcon.SetSprite(HeroBG, "equipQualityBG_" + 1);
            tempEffectFrame.BeginGray();
        }
        else
        {
            if (HeroModule.BizHero.GetBoHeroInList(_heroID).actived.Value)
            {
                starLv = HeroModule.BizHero.GetBoHeroInList(_heroID).starLevel.Value;
                rankLv = HeroModule.BizHero.GetBoHeroInList(_heroID).rankLevel.Value;

                // Quality comes from the rank table, keyed by hero id and current rank level.
                RefRankInfo refData = RefRankInfo.GetRefData(_heroID, rankLv);
                RefIcon.SetSprite(HeroFrame, "heroQualityFrame_" + refData.Quality);
                RefIcon.SetSprite(HeroBG, "equipQualityBG_" + refData.Quality);
                RefIcon.SetSprite(HeroIcon, RefActor.GetRefData(_heroID).HeadIcon);
                tempEffectFrame.EndGray();
            }
            else
            {
                RefIcon.SetSprite(HeroIcon, RefActor.GetRefData(_heroID).HeadIcon);
                RefIcon.SetSprite(HeroFrame, "heroQualityFrame_" + 1);
                RefIcon.SetSprite(HeroBG, "equipQualityBG_" + 1);
                tempEffectFrame.BeginGray();
            }
        }
        // Star child i is shown only when i + 1 is at most starLv, so 3 stars shows children 0 to
        // 2. Unowned and inactive heroes keep starLv 0 and show none.
        for (int i = 0; i < Go_HeroStar.transform.childCount; i++)
        {
            if (i + 1 <= starLv)
            {
                Go_HeroStar.transform.GetChild(i).gameObject.SetActive(true);

            }
            else
            {
                Go_HeroStar.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Draws a pyx item icon with its quality frame and background and hides the star row. It grays
    /// frame and icon unless the current hero has that item equipped in some slot.
    /// </summary>
    private void DrawPYXIcon(GameObject _go, int pyxId)
    {
        Image PYXIcon = UGUITool.GetChildControl<Image>(_go, "Img_Mask/Img_HeroIcon");
        Image PYXBG = UGUITool.GetChildControl<Image>(_go, "Img_HeroBg");
        Image PYXFrame = UGUITool.GetChildControl<Image>(_go, "Img_HeroFrame");
        GameObject Go_HeroStar = _go.transform.Find("GroupBox_Star").gameObject;
        Go_HeroStar.gameObject.SetActive(false);
        RefUniformItem refData = RefUniformItem.GetRefdata(pyxId);
        // With no item record it stops after hiding the stars, leaving the sprites from the last
        // draw.
        if (refData == null) return;

        RefIcon.SetSprite(PYXIcon, refData.Icon);
        RefIcon.SetSprite(PYXFrame, "heroQualityFrame_" + refData.Quality);
        RefIcon.SetSprite(PYXBG, "equipQualityBG_" + refData.Quality);
        ImageEffect tempEffectFrame = UGUITool.AddMissingComponent<ImageEffect>(PYXFrame.gameObject);
        ImageEffect tempEffectBG = UGUITool.AddMissingComponent<ImageEffect>(PYXIcon.gameObject);
        List<HeroEquipSlot> heroEquip = HeroModule.BizHero.GetDataHeroEquipSlotInList(HeroModule.BizHero.GetCurrentHero());
        for (int i = 0; i < heroEquip.Count; i++)
        {
            // The first equipped match removes the gray and returns; reaching the end of the loop
            // means the item is not equipped.
            if (heroEquip[i].Equip.Value.Item.UniformRefdata.ItemID == pyxId)
            {
                tempEffectFrame.EndGray();
                tempEffectBG.EndGray();
                return;
            }
        }
        tempEffectFrame.BeginGray();
        tempEffectBG.BeginGray();
    }
    private void Btn_bg_OnClick()
    {
        // Writing the shared property triggers the window's OnIndexChange through its
        // subscription, unless this index is already selected.
        HeroAffinityWin.curIndex.Value = index;
    }
}
