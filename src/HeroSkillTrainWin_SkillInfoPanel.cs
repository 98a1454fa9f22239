/*
 * Shows the detail popup for one skill of one actor. It displays the icon with a normal or special
 * frame, the name, level, usage and requirement text, and the descriptions at the current and next
 * level. ShowSkillInfo fills every field and remembers the actor and skill, so RefreshSkillInfo
 * can redraw them after an upgrade. SetActive clears SkillId on every call, which is how the
 * window tells whether a skill is already displayed.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class HeroSkillTrainWin : UIBaseWindow
{
    private class SkillInfoPanel
    {
        /// <summary>
        /// Public so the window can check whether the popup is visible.
        /// </summary>
        public GameObject parent;

        private Image imgIcon;
        private Image imgFrame;
        private Image imgFrameSpecial;
        private Button btnClose;
        private Text txtName;
        private Text txtLevel;
        private Text txtSkillUseful;
        private Text txtRequirement;
        private Text txtDescriptionNow;
        private Text txtDescriptionNext;
        /// <summary>
        /// 0 means no skill is displayed. ShowSkillInfo sets it only after SetActive(true) has
        /// cleared it.
        /// </summary>
        public int SkillId { get; private set; }

        private int actorId;

        public void BindController(GameObject _parent)
        {
            this.parent = _parent;
            this.imgIcon = UGUITool.GetChildControl<Image>(_parent, "Go_SkilInfo/Go_Icon/Img_Skill");
            this.imgFrame = UGUITool.GetChildControl<Image>(_parent, "Go_SkilInfo/Go_Icon/Img_Frame");
            this.imgFrameSpecial = UGUITool.GetChildControl<Image>(_parent, "Go_SkilInfo/Go_Icon/Img_SpecialFrame");
            this.btnClose = UGUITool.GetChildControl<Button>(_parent, "Img_WindowMask");
            this.txtName = UGUITool.GetChildControl<Text>(_parent, "Go_SkilInfo/Go_Name/Txt_Name");
            this.txtLevel = UGUITool.GetChildControl<Text>(_parent, "Go_SkilInfo/Go_Name/Txt_Level");
            this.txtSkillUseful = UGUITool.GetChildControl<Text>(_parent, "Go_SkilInfo/Txt_Type");
            this.txtRequirement = UGUITool.GetChildControl<Text>(_parent, "Go_SkilInfo/Go_Cooldown/Txt_Cooldown");
            this.txtDescriptionNow = UGUITool.GetChildControl<Text>(_parent, "Go_CurrentLevel/Txt_Describe");
            this.txtDescriptionNext = UGUITool.GetChildControl<Text>(_parent, "Go_NextLevel/Txt_Describe");
            // The mask button closes the popup. This listener is added once, here.
            this.btnClose.onClick.AddListener(() =>
                {
                    this.SetActive(false);
                });
        }

        public void ShowSkillInfo(int _actorId, int _skillId, int _level)
        {
            // SetActive must run first because it resets SkillId, which is assigned just after.
            this.SetActive(true);

            this.actorId = _actorId;
            this.SkillId = _skillId;

            var refSkill = RefSkill.GetRefData(_skillId);
            // Both tables are keyed by the skill id alone. The level-specific text comes from the
            // biz helpers below.
            var refSkillLevel = RefSkillLevel.GetRefData(_skillId);

            RefIcon.SetSprite(this.imgIcon, refSkill.Icon);
            // Special skills use the special frame, and every other category uses the normal one.
            if (refSkillLevel.Category == SkillCategory.SpecialSkill)
            {
                this.imgFrame.gameObject.SetActive(false);
                this.imgFrameSpecial.gameObject.SetActive(true);
            }
            else
            {
                this.imgFrame.gameObject.SetActive(true);
                this.imgFrameSpecial.gameObject.SetActive(false);
            }
            this.txtName.text = GameMessage.GetLang(refSkillLevel.NameKey);
            this.txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _level);
            this.txtSkillUseful.text = HeroSkillTrainBiz.MaskSkillUseDescription(_skillId);
            this.txtRequirement.text = HeroSkillTrainBiz.GetSkillRequirementDescription(refSkillLevel.Category, _skillId);

            string strDescri = string.Empty;
            strDescri = HeroSkillTrainBiz.MakeSkillDescription(_actorId, _skillId, _level);
            this.txtDescriptionNow.text = strDescri;

            string strDescriNext = string.Empty;
            // Below max level the next column shows the description for the following level, so
            // level 4 shows level 5. At max level it shows the max-level tip instead.
            if (!HeroSkillTrainBiz.IsMaxLevel(_level, _skillId))
            {
                strDescriNext = HeroSkillTrainBiz.MakeSkillDescription(_actorId, _skillId, _level + 1);
            }
            else
            {
                strDescriNext = GameMessage.GetLang("HeroSkillMaxLevelTip");
            }
            this.txtDescriptionNext.text = strDescriNext;
        }

        //当技能面板打开并且解锁了技能详情面板的时候刷新数据
        public void RefreshSkillInfo()
        {
            // Skipped while the popup is hidden, because no skill is then on display.
            if (!this.parent.activeInHierarchy)
            {
                return;
            }
            // The level is read fresh so the popup shows the value after the upgrade.
            var level = HeroSkillTrainBiz.QuerySkillLevel(this.SkillId, this.actorId);

            this.ShowSkillInfo(this.actorId, this.SkillId, level);
        }

        public void SetActive(bool _value)
        {
            // Cleared on both show and hide, so after a hide the next click on the same skill
            // opens the popup again.
            this.SkillId = 0;
            this.parent.SetActive(_value);
        }
    }
}
