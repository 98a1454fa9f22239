/*
 * Shows a preview of what a hero's next rank grants: five rank skill rows and six rune slots. Each
 * published current hero id swaps in that hero's business object and a fresh subscription to its
 * rank level. Each rank level value then redraws the max-level tip, the skill rows and the rune
 * slots. Skill rows come from every rank whose table entry carries an uncommon attribute, and rune
 * slots come from the table entry for the next rank.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class HeroUpgradePreviewWin : UIBaseWindow,IEscapeClickHandler
{

    /// <summary>
    /// Drives one rune slot found under a Go_RuneView child, keeping the slot's rune id so a click
    /// can open that rune; DrawRuneSlot switches it between a locked and an unlocked look.
    /// </summary>
    private class RuneControl
    {
        private int runeId;
        private Button btnView;
        private Image imgIcon;
        private Image imgIconBg;
        private Image imgIconFrame;
        private Image imgLock;
        public RuneControl()
        {

        }

        /// <summary>
        /// Must run before any other call, since the state setters and the click handler use the
        /// controls found here.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            btnView = UGUITool.GetChildControl<Button>(_parent, "Go_RuneView");
            imgIcon = UGUITool.GetChildControl<Image>(_parent, "Go_RuneView/Img_Rune");
            imgIconBg = UGUITool.GetChildControl<Image>(_parent, "Go_RuneView/Img_RuneBg");
            imgIconFrame = UGUITool.GetChildControl<Image>(_parent, "Go_RuneView/Img_Quality");
            imgLock = UGUITool.GetChildControl<Image>(_parent, "Go_RuneView/Img_Lock");
            btnView.onClick.AddListener(BtnRuneView_OnClick);
        }

        public void SetRuneId(int _runeId)
        {
            runeId = _runeId;
        }

        /// <summary>
        /// Used for slots beyond the next rank's runes: the button stops taking clicks, the rune
        /// icon is hidden and the lock image is shown.
        /// </summary>
        public void SetLockState()
        {
            btnView.interactable = false;
            if (imgIcon.gameObject.activeInHierarchy)
            {
                imgIcon.gameObject.SetActive(false);
            }
            if (imgIconBg.gameObject.activeInHierarchy)
            {
                imgIconBg.gameObject.SetActive(true);
            }
            if (imgIconFrame.gameObject.activeInHierarchy)
            {
                imgIconFrame.gameObject.SetActive(true);
            }
            if (!imgLock.gameObject.activeInHierarchy)
            {
                imgLock.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Activates icon, background and frame before assigning their sprites by key, then hides
        /// the lock, and makes the button clickable again so the stored rune id can be opened.
        /// </summary>
        public void SetUnLockState(string _iconKey,string _iconBgKey,string _frameKey)
        {
            btnView.interactable = true;
            if (!imgIcon.gameObject.activeInHierarchy)
            {
                imgIcon.gameObject.SetActive(true);
            }
            if (!imgIconBg.gameObject.activeInHierarchy)
            {
                imgIconBg.gameObject.SetActive(true);
            }
            if (!imgIconFrame.gameObject.activeInHierarchy)
            {
                imgIconFrame.gameObject.SetActive(true);
            }
            RefIcon.SetSprite(imgIcon, _iconKey);
            RefIcon.SetSprite(imgIconBg, _iconBgKey);
            RefIcon.SetSprite(imgIconFrame, _frameKey);
            if (imgLock.gameObject.activeInHierarchy)
            {
                imgLock.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The static operation type and rune id are set before the window is opened, so
        /// RuneOperationWin holds this slot's rune in preview mode when it opens.
        /// </summary>
        private void BtnRuneView_OnClick()
        {
            RuneOperationWin.OperationType = RuneOperationType.Preview;
            RuneOperationWin.RuneId = runeId;
            Singleton<UIWindowController>.Instance.OpenWindow("RuneOperationWin", null, null);
        }
    }

    /// <summary>
    /// Counts of skill rows and rune slots in the prefab; OnInitGUI builds child paths from the
    /// indices below them.
    /// </summary>
    private const int UPGRADERECIEVESKILL_COUNT = 5;
    private const int RUNEPREVIEW_COUNT = 6;
    private Text[] txtUpgradeRecieveSkillTitleArray;
    private Text[] txtUpgrageRecieveSkillDescArray;
    private Image[] imgSkillIndex;
    private Image[] imgSkillIndexGray;
    private RuneControl[] runeSlotArray;
    private Text txtNextLevelTitle;
    private Text txtMaxLevelTip;

    /// <summary>
    /// Business object of the hero on show, replaced on each hero change; heroRankLevelSubscribe is
    /// the live subscription to its rank level.
    /// </summary>
    private HeroModule.BoHero hero;
    private RefRankInfo nextRankInfo;
    private System.IDisposable heroRankLevelSubscribe;

    protected override void  OnInitGUI()
    {
        base.OnInitGUI();
        txtUpgrageRecieveSkillDescArray = new Text[UPGRADERECIEVESKILL_COUNT];
        txtUpgradeRecieveSkillTitleArray = new Text[UPGRADERECIEVESKILL_COUNT];
        imgSkillIndex = new Image[UPGRADERECIEVESKILL_COUNT];
        imgSkillIndexGray = new Image[UPGRADERECIEVESKILL_COUNT];
        // Paths take the row index, so row 2 resolves
        // Go_Preview/Go_UpgradeSkill/Go_UpgradeSkill_2/Txt_Skill.
        for (int i = 0; i < UPGRADERECIEVESKILL_COUNT; i++)
        {
            txtUpgradeRecieveSkillTitleArray[i] = UGUITool.GetChildControl<Text>(gameObject, StringUtil.StringBuild("Go_Preview/Go_UpgradeSkill/Go_UpgradeSkill_", i, "/Txt_Skill"));
            txtUpgrageRecieveSkillDescArray[i] = UGUITool.GetChildControl<Text>(gameObject, StringUtil.StringBuild("Go_Preview/Go_UpgradeSkill/Go_UpgradeSkill_", i, "/Txt_Effect"));
            imgSkillIndex[i] = UGUITool.GetChildControl<Image>(gameObject, StringUtil.StringBuild("Go_Preview/Go_UpgradeSkill/Go_UpgradeSkill_", i, "/Img_Sequence"));
            imgSkillIndexGray[i] = UGUITool.GetChildControl<Image>(gameObject, StringUtil.StringBuild("Go_Preview/Go_UpgradeSkill/Go_UpgradeSkill_", i, "/Img_Sequence_Null"));
        }
        runeSlotArray = new RuneControl[RUNEPREVIEW_COUNT];
        for (int i = 0; i < RUNEPREVIEW_COUNT; i++)
        {
            runeSlotArray[i] = new RuneControl();
            runeSlotArray[i].BindController(base.transform.Find(StringUtil.StringBuild("Go_Preview/Go_After/Go_RuneAfter_", i)).gameObject);
        }
        txtNextLevelTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_Preview/Txt_QualityAfter");
        txtMaxLevelTip = UGUITool.GetChildControl<Text>(gameObject, "Go_Preview/Txt_MaxLevelTip");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        subscribe.Add(HeroModule.BizHero.SubscribeCurrentHeroId(OnHeroChange));
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Releases the hero object and the rank level subscription so no redraw reaches a closed
        // window.
        hero.DisposeAll();
        hero = null;
        if (heroRankLevelSubscribe != null)
        {
            heroRankLevelSubscribe.Dispose();
        }
    }

    private void OnHeroChange(int _heroId)
    {
        // Disposing the old subscription first keeps only one hero's rank level wired to the view.
        if (heroRankLevelSubscribe != null)
        {
            heroRankLevelSubscribe.Dispose();
        }
        hero = HeroModule.BizHero.GetBoHero(HeroModule.BizHero.GetCurrentHero(), true);
        heroRankLevelSubscribe = hero.rankLevel.Subscribe(x => { OnHeroRankLevelChange(x); });
    }

    private void OnHeroRankLevelChange(int _level)
    {
        // At or above MaxHeroRankLevel the max-level tip replaces the next-level title; skills and
        // runes are drawn in both cases.
        bool isMaxLevel = _level >= RefGeneral.GetIntValue("MaxHeroRankLevel");
        txtMaxLevelTip.gameObject.SetActive(isMaxLevel);
        txtNextLevelTitle.gameObject.SetActive(!isMaxLevel);
        DrawRecievedSkill(_level);
        DrawRuneSlot(_level);
    }

    /// <summary>
    /// Collects ranks that unlock an uncommon attribute, in order from rank 0 up to
    /// MaxHeroRankLevel minus 1, then fills the five rows from the first five entries, so the table
    /// needs at least five such ranks.
    /// </summary>
    private void DrawRecievedSkill(int _level)
    {
        List<RefRankInfo> skillList = new List<RefRankInfo>();
        int count = RefGeneral.GetIntValue("MaxHeroRankLevel");
        RefRankInfo rankInfo = null;
        for (int i = 0; i < count; i++)
        {
            rankInfo = RefRankInfo.GetRefData(hero.id, i);
            if (rankInfo.UnCommonAttributeType.Count > 0)
            {
                skillList.Add(rankInfo);
            }
        }

        for (int i = 0; i < UPGRADERECIEVESKILL_COUNT; i++)
        {
            // The stored value is scaled by 0.01 and shown as a percent, so 250 reads as the
            // attribute name followed by +2.5%.
            txtUpgrageRecieveSkillDescArray[i].text = StringUtil.StringBuild(GameMessage.GetLang(skillList[i].UnCommonAttributeType[0].ToString()), "+", skillList[i].UnCommonAttributeValue * 0.01f,"%");
            // A row counts as received only when its rank is below the current level: at level 3 a
            // rank 2 row turns green with the filled index image, while a rank 3 row stays gray.
            if (skillList[i].RankLevel < _level)
            {
                imgSkillIndexGray[i].gameObject.SetActive(false);
                imgSkillIndex[i].gameObject.SetActive(true);
                txtUpgradeRecieveSkillTitleArray[i].color = Constant.CatColorGreen;
                txtUpgrageRecieveSkillDescArray[i].color = Constant.CatColorGreen;
            }
            else
            {
                imgSkillIndexGray[i].gameObject.SetActive(true);
                imgSkillIndex[i].gameObject.SetActive(false);
                txtUpgradeRecieveSkillTitleArray[i].color = Constant.CatColorGray;
                txtUpgrageRecieveSkillDescArray[i].color = Constant.CatColorGray;
            }
        }
    }

    private void DrawRuneSlot(int _level)
    {
        // The next rank is clamped to 1 through MaxHeroRankLevel minus 1; if that maximum were 10,
        // level 3 reads rank 4, level 9 or more reads rank 9 and level 0 reads rank 1.
        int index = Mathf.Clamp(_level + 1, 1, RefGeneral.GetIntValue("MaxHeroRankLevel") - 1);
        nextRankInfo = RefRankInfo.GetRefData(hero.id, index);
        RefUniformItem uniformItem;
        for (int i = 0; i < RUNEPREVIEW_COUNT; i++)
        {
            // Slots up to the next rank's rune count are unlocked with its runes in order; the
            // rest are locked.
            if (i < nextRankInfo.RuneID.Count)
            {
                uniformItem = RefUniformItem.GetRefdata(nextRankInfo.RuneID[i]);
                string iconKey = uniformItem.Icon;
                // Sprite keys come from item quality, e.g. quality 3 gives equipQualityBG_3 and
                // equipQualityFrame_3.
                string iconBgKey = StringUtil.StringBuild("equipQualityBG_",uniformItem.Quality);
                string iconFrameKey = StringUtil.StringBuild("equipQualityFrame_", uniformItem.Quality);
                runeSlotArray[i].SetRuneId(nextRankInfo.RuneID[i]);
                runeSlotArray[i].SetUnLockState(iconKey,iconBgKey,iconFrameKey);
            }
            else
            {
                runeSlotArray[i].SetLockState();
            }
        }
    }
    public bool OnEscapeClick()
    {
        // Escape closes the window only while it is fully opened; returning true reports the key
        // as handled.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }
        return false;
    }
}
