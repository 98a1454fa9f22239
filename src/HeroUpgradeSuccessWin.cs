/*
 * Shows the result of a hero upgrade: a before and a now portrait panel, up to five property rows
 * and an optional tip for an uncommon attribute gain. Data comes from the HeroUpgradeSuccessBiz
 * attached as the window biz, and AddSubscribe draws everything once through BehaveUpgradeSuccess,
 * which picks the animation clip and the before data by upgrade type. A UI effect plays while the
 * window is open and is stopped on close, and a click on the window or the escape key closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeroUpgradeSuccessWin : UIBaseWindow, IPointerClickHandler,IEscapeClickHandler
{
    public static UpgradeSuccessType Win_Use_For;

    private HeroInfoPanel heroInfoPanelBefore;
    private HeroInfoPanel heroInfoPanelNow;
    private PropertyUpPanel[] propertyUpPanelArray;
    private GameObject goUnCommonSkillUnlockTip;
    private Text txtUnCommonSkillUnLockTip;

    private HeroUpgradeSuccessBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        heroInfoPanelBefore = new HeroInfoPanel();
        heroInfoPanelBefore.BindController(base.transform.Find("Go_HeroIcon/Go_HeroBefore").gameObject);
        heroInfoPanelNow = new HeroInfoPanel();
        heroInfoPanelNow.BindController(base.transform.Find("Go_HeroIcon/Go_HeroNow").gameObject);
        propertyUpPanelArray = new PropertyUpPanel[5];
        for (int i = 0; i < propertyUpPanelArray.Length; i++)
        {
            propertyUpPanelArray[i] = new PropertyUpPanel();
            propertyUpPanelArray[i].BindController(base.transform.Find(StringUtil.StringBuild("Go_HeroAttributeChange/Go_HeroAttribute_For_HeroUpgradeSuccess", i)).gameObject);
        }
        goUnCommonSkillUnlockTip = base.transform.Find("Go_SkillEffect").gameObject;
        txtUnCommonSkillUnLockTip = UGUITool.GetChildControl<Text>(goUnCommonSkillUnlockTip, "Txt_Effect");
    }

    protected override void  OnPreOpen()
    {
        base.OnPreOpen();
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_BuildingItemDrop_1", 1f, true, winInfo.windowType);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The window biz is cast to HeroUpgradeSuccessBiz, so this window must be opened with that
        // biz type.
        biz = (HeroUpgradeSuccessBiz)windowBiz;
        BehaveUpgradeSuccess(biz.SuccessType);
    }
    /// <summary>
    /// Only an opened window closes on escape; true tells the caller the key was used.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroUpgradeSuccessWin", true);
            return true;
        }
        return false;
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Singleton<SFXPlay>.Instance.Stop(gameObject, "E_UI_BuildingItemDrop_1");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Singleton<UIWindowController>.Instance.CloseWindow("HeroUpgradeSuccessWin", true);
    }

    /// <summary>
    /// Each upgrade type plays its clip from the start, HeroUpgradeSuccess4 for star level and
    /// HeroUpgradeSuccess5 for the others, and fills the before panel with its own pattern of
    /// GetHeroData flags, while the now panel always gets the all-false pattern. A type outside the
    /// four cases leaves the before panel and the animation untouched.
    /// </summary>
    private void BehaveUpgradeSuccess(UpgradeSuccessType _successType)
    {
        switch (_successType)
        {
            case UpgradeSuccessType.RankLevel:
                if(animator != null)
                {
                    animator.Play("HeroUpgradeSuccess5", 0, 0);
                }
                heroInfoPanelBefore.DisplayHeroInfo(_successType, biz.GetHeroData(true, false, false, false));
                break;
            case UpgradeSuccessType.BreakLevel:
                if (animator != null)
                {
                    animator.Play("HeroUpgradeSuccess5", 0, 0);
                }
                heroInfoPanelBefore.DisplayHeroInfo(_successType, biz.GetHeroData(true, false,false, true));
                break;
            case UpgradeSuccessType.StarLevel:
                if (animator != null)
                {
                    animator.Play("HeroUpgradeSuccess4", 0, 0);
                }
                heroInfoPanelBefore.DisplayHeroInfo(_successType, biz.GetHeroData(false, true,false, false));
                break;
            case UpgradeSuccessType.PhaseLevel:
                if (animator != null)
                {
                    animator.Play("HeroUpgradeSuccess5", 0, 0);
                }
                heroInfoPanelBefore.DisplayHeroInfo(_successType, biz.GetHeroData(false,false, true, false));
                break;
        }
        heroInfoPanelNow.DisplayHeroInfo(_successType, biz.GetHeroData(false, false, false, false));
        // The tip shows the gain, not the new total: before 100 and now 350 give +2.5% after the
        // 0.01 scale.
        if (biz.SpecialProperty.Type != ActorPropertyType.None)
        {
            goUnCommonSkillUnlockTip.SetActive(true);
            txtUnCommonSkillUnLockTip.text = StringUtil.StringBuild(GameMessage.GetLang(biz.SpecialProperty.Type.ToString()), "+", (biz.SpecialProperty.ValueNow - biz.SpecialProperty.ValueBefore) * 0.01f, "%");
        }
        else
        {
            goUnCommonSkillUnlockTip.SetActive(false);
        }
        // Only the first PropertyArray.Length of the five panels are filled and shown; the rest
        // are hidden, and properties beyond the fifth are not shown.
        for (int i = 0; i < propertyUpPanelArray.Length; i++)
        {
            if (i < biz.PropertyArray.Length)
            {
                propertyUpPanelArray[i].SetActive(true);
                propertyUpPanelArray[i].SetValue(biz.PropertyArray[i]);
            }
            else
            {
                propertyUpPanelArray[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// One portrait with an optional name row; BindController must run before DisplayHeroInfo.
    /// </summary>
    private class HeroInfoPanel
    {
        private HeroPortraitCtrl heroPortrait;
        private GameObject goName;
        private Text txtHeroName;
        private Text txtHeroBreakLevel;
        public HeroInfoPanel()
        {

        }
        public void BindController(GameObject _parent)
        {
            heroPortrait = UGUITool.GetChildControl<HeroPortraitCtrl>(_parent, "Go_HeroPortrait");
            goName =  _parent.transform.Find("Go_HeroName").gameObject;
            txtHeroName = UGUITool.GetChildControl<Text>(_parent, "Go_HeroName/Txt_HeroName");
            txtHeroBreakLevel = UGUITool.GetChildControl<Text>(_parent, "Go_HeroName/Txt_HeroLevel");
        }

        public void DisplayHeroInfo(UpgradeSuccessType _type,HeroUpgradeSuccessBiz.HeroData _heroData)
        {
            // The portrait always gets 0 as its third argument, and the name row with +break level
            // is shown only for a break level upgrade.
            heroPortrait.SetContent(_heroData.ActorId, _heroData.RankLevel, 0, _heroData.StarLv);
            switch (_type)
            {
                case UpgradeSuccessType.RankLevel:
                    goName.SetActive(false);
                    break;
                case UpgradeSuccessType.BreakLevel:
                    goName.SetActive(true);
                    txtHeroName.text = _heroData.Name;
                    txtHeroBreakLevel.text = StringUtil.StringBuild("+", _heroData.BreakLevel);
                    break;
                case UpgradeSuccessType.StarLevel:
                    goName.SetActive(false);
                    break;
                case UpgradeSuccessType.PhaseLevel:
                    goName.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// One before and now property row; SetActive toggles the whole row object bound in
    /// BindController.
    /// </summary>
    private class PropertyUpPanel
    {
        private GameObject parent;
        private Text txtTitleBefore;
        private Text txtValueBefore;
        private Text txtValueNow;
        public PropertyUpPanel()
        {

        }
        public void SetActive(bool _value)
        {
            parent.SetActive(_value);
        }
        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            txtTitleBefore = UGUITool.GetChildControl<Text>(_parent, "Txt_Property0");
            txtValueBefore = UGUITool.GetChildControl<Text>(_parent, "Txt_num0");
            txtValueNow = UGUITool.GetChildControl<Text>(_parent, "Txt_num1");
        }

        public void SetValue(HeroUpgradeSuccessBiz.PromoteProperty _promoteProperty)
        {
            txtTitleBefore.text = GameMessage.GetLang(_promoteProperty.Type.ToString());
            // A positive fractional part above 0.00001 selects two decimals, so 12.5 prints as
            // 12.50 and 12 prints as 12; a negative value such as -1.5 leaves a negative
            // difference and uses the default format.
            if (_promoteProperty.ValueBefore  - (int)_promoteProperty.ValueBefore > 0.00001f)
            {
                txtValueBefore.text = _promoteProperty.ValueBefore.ToString("F2");
            }
            else
            {
                txtValueBefore.text = _promoteProperty.ValueBefore.ToString();
            }
            if (_promoteProperty.ValueNow - (int)_promoteProperty.ValueNow > 0.00001f)
            {
                txtValueNow.text = _promoteProperty.ValueNow.ToString("F2");
            }
            else
            {
                txtValueNow.text = _promoteProperty.ValueNow.ToString();
            }
            // The new value is always tinted green.
            txtValueNow.color = Constant.CatColorGreen;
          
        }
    }
}
