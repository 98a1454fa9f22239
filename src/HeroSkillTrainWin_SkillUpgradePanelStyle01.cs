/*
 * Draws one single-skill upgrade slot: icon, level and name, plus either a cost area with an
 * upgrade button or a tip for lock, level limit or max level. BindController caches the child
 * controls and the two cost panels once. Init sets the skill id and biz on each refresh, and
 * ShowSkillInfo then reads the current level and skill state from the biz to decide what is
 * visible. The button callbacks read the skill id when clicked, so a later Init changes which id
 * they send without registering again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class HeroSkillTrainWin : UIBaseWindow
{

    private class SkillUpgradePanelStyle01
    {
        private HeroSkillTrainBiz biz;
        private int skillId;

        private Image imgIcon;
        private Image imgFrame;
        private Button btnViewSkillInfo;
        private Text txtLevel;
        private Text txtName;
        private ContinuousButton btnUpgrade;

        // (未解锁/解锁但技能至满级/角色等级不足) 三种情况
        private GameObject goLock;
        /// <summary>
        /// Reused for all three blocked states, with different text in each.
        /// </summary>
        private Text txtUnLockTip;

        //可升级时数据
        private GameObject goCost;
        private CostItemPanel costPanel01;
        private CostItemPanel costPanel02;

        public void BindController(GameObject _parent)
        {
            this.imgIcon = UGUITool.GetChildControl<Image>(_parent, "Go_SkillIcon/Img_Icon");
            this.imgFrame = UGUITool.GetChildControl<Image>(_parent, "Go_SkillIcon/Img_Frame");
            this.btnViewSkillInfo = UGUITool.GetChildControl<Button>(_parent, "Btn_Click");
            this.txtLevel = UGUITool.GetChildControl<Text>(_parent, "Go_SkillIcon/Txt_Level");
            this.txtName = UGUITool.GetChildControl<Text>(_parent, "Go_SkillInfo/Txt_SkillName");
            this.btnUpgrade = UGUITool.GetChildControl<ContinuousButton>(_parent, "Btn_Upgrade");
            this.txtUnLockTip = UGUITool.GetChildControl<Text>(_parent, "Go_SkillInfo/Txt_Tip");
            this.goLock = _parent.transform.Find("Go_SkillIcon/Go_Lock").gameObject;
            this.goCost = _parent.transform.Find("Go_SkillInfo/Go_Cost").gameObject;
            this.costPanel01 = new CostItemPanel();
            this.costPanel01.BindController(_parent.transform.Find("Go_SkillInfo/Go_Cost/Go_ItemCost0").gameObject);
            this.costPanel02 = new CostItemPanel();
            this.costPanel02.BindController(_parent.transform.Find("Go_SkillInfo/Go_Cost/Go_ItemCost1").gameObject);
        }

        public void Init(int _skillId, HeroSkillTrainBiz _biz)
        {
            this.skillId = _skillId;
            this.biz = _biz;
        }

        public void ShowSkillInfo(bool _showEffect)
        {
            //先停止按钮上的动效
            Singleton<SFXPlay>.Instance.Stop(this.btnUpgrade.gameObject, "E_Unfold_1");

            // Icon and name come from tables keyed only by skill id. The level label comes from
            // the biz.
            var refSkill = RefSkill.GetRefData(this.skillId);
            var refSkillLevel = RefSkillLevel.GetRefData(this.skillId);
            RefIcon.SetSprite(this.imgIcon, refSkill.Icon);
            this.txtLevel.text = this.biz.QuerySkillLevel(this.skillId).ToString();
            this.txtName.text = GameMessage.GetLang(refSkillLevel.NameKey);
            // The next level drives the level-limit tip. For example, at level 4 the requirement
            // for reaching level 5 is shown.
            var skillNextLevel = this.biz.QuerySkillLevel(this.skillId) + 1;
            
            // Each of the four states sets the visibility of the cost area, lock icon, button and
            // tip, so the redraw fully replaces the previous layout.
            switch (HeroSkillTrainBiz.QuerySkillState(this.biz.ActorId, this.skillId, this.biz.QuerySkillLevel(this.skillId)))
            {
                case HeroSkillTrainBiz.SkillState.MaxLevel:
                    this.goCost.SetActive(false);
                    this.goLock.SetActive(false);
                    this.btnUpgrade.gameObject.SetActive(false);
                    this.txtUnLockTip.gameObject.SetActive(true);
                    this.txtUnLockTip.text = GameMessage.GetLang("HeroSkillMaxLevelTip");
                    break;
                case HeroSkillTrainBiz.SkillState.Lock:
                    this.goCost.SetActive(false);
                    this.goLock.SetActive(true);
                    this.btnUpgrade.gameObject.SetActive(false);
                    // A locked slot shows the hero level that unlocks the skill.
                    var needHeroLevel = HeroSkillTrainBiz.QuerySkillUnLockLevel(this.skillId);
                    this.txtUnLockTip.gameObject.SetActive(true);
                    this.txtUnLockTip.text = string.Format(GameMessage.GetLang("HeroSkillUnLockTip_02"), needHeroLevel);
                    break;
                case HeroSkillTrainBiz.SkillState.LevelLimit:
                    this.goCost.SetActive(false);
                    this.goLock.SetActive(false);
                    this.btnUpgrade.gameObject.SetActive(false);
                    var needSkillLevel = HeroSkillTrainBiz.QuerySkillUpgradeLevelRequire(this.skillId,skillNextLevel);
                    this.txtUnLockTip.gameObject.SetActive(true);
                    this.txtUnLockTip.text = string.Format(GameMessage.GetLang("HeroSkillUpgradeTip"), needSkillLevel);
                    break;
                case HeroSkillTrainBiz.SkillState.Upable:
                    this.goCost.SetActive(true);
                    this.goLock.SetActive(false);
                    this.btnUpgrade.gameObject.SetActive(true);
                    this.txtUnLockTip.gameObject.SetActive(false);
                    // Costs are recalculated only when an upgrade is possible. This is also where
                    // the cost panels start watching item counts.
                    this.RefreshCost();
                    break;
            }
            
            // Stopping the effect first restarts the frame effect instead of stacking a second
            // copy.
            if (_showEffect)
            {
                Singleton<SFXPlay>.Instance.Stop(this.imgFrame.gameObject);
                Singleton<SFXPlay>.Instance.PlayUIEffect(this.imgFrame.gameObject, "UI_HeroSkillTrain_1",1f,true,WindowType.Normal,0);
            }
        }

        public void RefreshCost()
        {
            // Looks up both cost slots for the next level, and a cost id of 0 or below hides that
            // slot. Each shown slot calls SetCost, which keeps watching that item's count until
            // Dispose.
            var costCount = 0;
            int costId01;
            int costId02;

            var skillNextLevelRef = this.biz.QuerySkillLevel(this.skillId) + 1;
            costId01 = HeroSkillTrainBiz.QueryCostId(this.skillId, skillNextLevelRef, 0);
            costId02 = HeroSkillTrainBiz.QueryCostId(this.skillId, skillNextLevelRef, 1);
            if (costId01 > 0)
            {
                this.costPanel01.SetActive(true);
                costCount = HeroSkillTrainBiz.CalculateItemNeed(this.skillId, skillNextLevelRef, 0);
                this.costPanel01.SetCost(costId01, costCount);
            }
            else
            {
                this.costPanel01.SetActive(false);
            }

            if (costId02 > 0)
            {
                this.costPanel02.SetActive(true);
                costCount = HeroSkillTrainBiz.CalculateItemNeed(this.skillId, skillNextLevelRef, 1);
                this.costPanel02.SetCost(costId02, costCount);
            }
            else
            {
                this.costPanel02.SetActive(false);
            }
        }

        public void AddUpgradeEvent(Action<int> _callBack)
        {
            // OnAfterOpen attaches this once per open, and Dispose removes it. The lambda reads
            // skillId at click time, not at registration.
            this.btnUpgrade.AddListener(() =>
            {
                if (_callBack != null)
                {
                    _callBack(this.skillId);
                }
            }).SetInterval(0.3f);
        }

        public void AddViewSkillInfoEvent(Action<int> _callBack)
        {
            // The view button reports the current skill id, so the window can toggle the detail
            // popup for it.
            this.btnViewSkillInfo.onClick.AddListener(() =>
            {
                if (_callBack != null)
                {
                    _callBack(this.skillId);
                }
            });
        }

        public void Dispose()
        {
            // Releases the cost watchers, stops both effects and removes both listeners. The bound
            // controls stay in place, so the panel can be wired again on the next open.
            this.costPanel01.Dispose();
            this.costPanel02.Dispose();
            Singleton<SFXPlay>.Instance.Stop(this.imgFrame.gameObject);
            Singleton<SFXPlay>.Instance.Stop(this.btnUpgrade.gameObject);
            this.btnUpgrade.RemoveListener();
            this.btnViewSkillInfo.onClick.RemoveAllListeners();
        }
    }
}
