/*
 * Draws the rage skill block: three skill slots plus one shared upgrade button that raises all
 * three together. Init hands the three ids to the slots. ShowSkillInfo redraws each slot, then
 * combines the three skill states into one layout for the button and tip. RefreshCost sums the
 * cost of all three for the shared cost panels. The upgrade callback receives a copy of the id
 * list, and Dispose clears the button, cost and slot listeners so OnAfterOpen can attach them
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class HeroSkillTrainWin : UIBaseWindow
{

    private class SkillUpgradePanelStyle02
    {
        private List<int> skillIdList;
        private HeroSkillTrainBiz biz;

        /// <summary>
        /// The constructor fixes this at three slots, and BindController, Init and ShowSkillInfo
        /// all rely on that count.
        /// </summary>
        private RageSkillBehavior[] rageSkillArray;

        private ContinuousButton btnUpgrade;
        private GameObject goCost;
        private CostItemPanel costPanel01;
        private CostItemPanel costPanel02;
        private Text txtTip;

        public SkillUpgradePanelStyle02()
        {
            this.rageSkillArray = new RageSkillBehavior[3];
        }

        public void BindController(GameObject _parent)
        {
            this.btnUpgrade = UGUITool.GetChildControl<ContinuousButton>(_parent, "Go_Upgrade/Btn_Upgrade");
            this.goCost = _parent.transform.Find("Go_Upgrade/Go_Cost").gameObject;
            this.costPanel01 = new CostItemPanel();
            this.costPanel01.BindController(_parent.transform.Find("Go_Upgrade/Go_Cost/Go_ItemCost0").gameObject);
            this.costPanel02 = new CostItemPanel();
            this.costPanel02.BindController(_parent.transform.Find("Go_Upgrade/Go_Cost/Go_ItemCost1").gameObject);
            this.txtTip = UGUITool.GetChildControl<Text>(_parent, "Go_Upgrade/Txt_UnlockTip");
            for (int i = 0; i < this.rageSkillArray.Length; i++)
            {
                this.rageSkillArray[i] = new RageSkillBehavior();
                // Each slot binds to a Go_RageSkill child under Go_RageSkillList whose name is
                // built from the slot index.
                this.rageSkillArray[i].BindController(_parent.transform.Find(StringUtil.StringBuild("Go_RageSkillList/Go_RageSkill", i)).gameObject);
            }
        }

        public void Init(List<int> _skillIdList, HeroSkillTrainBiz _biz)
        {
            // The list is kept as given and must hold at least three ids, because the slot loop
            // and ShowSkillInfo index 0 to 2.
            this.skillIdList = _skillIdList;
            this.biz = _biz;
            for (int i = 0; i < this.rageSkillArray.Length; i++)
            {
                this.rageSkillArray[i].Init(_skillIdList[i], _biz);
            }
        }

        public void AddUpgradeEvent(Action<List<int>> _callBack)
        {
            this.btnUpgrade.AddListener(() =>
                {
                    if (_callBack != null)
                    {
                        // A copy is sent, so whatever the receiver does with the list leaves this
                        // panel's ids unchanged.
                        _callBack(new List<int>(this.skillIdList));
                    }
                }).SetInterval(0.3f);
        }

        public void AddViewSkillInfoEvent(Action<int> _callBack)
        {
            foreach (var rageSkill in this.rageSkillArray)
            {
                // Each slot reports its own id, so the detail popup opens for the slot that was
                // clicked.
                rageSkill.AddClickEvent(_callBack);
            }
        }

        public void Dispose()
        {
            this.costPanel01.Dispose();
            this.costPanel02.Dispose();
            this.btnUpgrade.RemoveListener();
            foreach (var rageSkill in this.rageSkillArray)
            {
                rageSkill.DisposeOnWindowClose();
            }
        }

        public void ShowSkillInfo(bool _showEffect)
        {
            // The slots are redrawn first and each one plays the frame effect when the flag is
            // set. The shared button layout follows.
            foreach (var rageSkill in this.rageSkillArray)
            {
                rageSkill.ShowSkillInfo(_showEffect);
            }
            var outbreakSkillId = this.skillIdList[0];
            var lingeringSkillId = this.skillIdList[1];
            var rallySkillId = this.skillIdList[2];
            var outbreakSkillState = HeroSkillTrainBiz.QuerySkillState(this.biz.ActorId, outbreakSkillId, this.biz.QuerySkillLevel(outbreakSkillId));
            var lingeringSkillState = HeroSkillTrainBiz.QuerySkillState(this.biz.ActorId, lingeringSkillId, this.biz.QuerySkillLevel(lingeringSkillId));
            var rallySkillNextLevel = this.biz.QuerySkillLevel(rallySkillId) + 1;
            var rallySkillState = HeroSkillTrainBiz.QuerySkillState(this.biz.ActorId, rallySkillId, this.biz.QuerySkillLevel(rallySkillId));

            // The checks run in priority order: max, then lock, then limit, then upgradable. The
            // max tip needs all three skills at max, while a single locked or level-limited skill
            // is enough to hide the button. For example, the states MaxLevel, Lock and Upable show
            // the lock tip.
            var showMaxLabel = outbreakSkillState == HeroSkillTrainBiz.SkillState.MaxLevel && lingeringSkillState == HeroSkillTrainBiz.SkillState.MaxLevel && rallySkillState == HeroSkillTrainBiz.SkillState.MaxLevel;
            var showLockLabel = outbreakSkillState == HeroSkillTrainBiz.SkillState.Lock || lingeringSkillState == HeroSkillTrainBiz.SkillState.Lock || rallySkillState == HeroSkillTrainBiz.SkillState.Lock;
            var showLimitLabel = outbreakSkillState == HeroSkillTrainBiz.SkillState.LevelLimit || lingeringSkillState == HeroSkillTrainBiz.SkillState.LevelLimit || rallySkillState == HeroSkillTrainBiz.SkillState.LevelLimit;

            if (showMaxLabel)
            {
                this.goCost.SetActive(false);
                this.btnUpgrade.gameObject.SetActive(false);
                this.txtTip.gameObject.SetActive(true);
                this.txtTip.text = GameMessage.GetLang("HeroSkillMaxLevelTip");
            }
            else if (showLockLabel)
            {
                this.goCost.SetActive(false);
                this.btnUpgrade.gameObject.SetActive(false);
                this.txtTip.gameObject.SetActive(true);
                this.txtTip.text = GameMessage.GetLang("RageSkillUnLockTip");
            }
            else if (showLimitLabel)
            {
                this.goCost.SetActive(false);
                this.btnUpgrade.gameObject.SetActive(false);
                this.txtTip.gameObject.SetActive(true);
                // The tip uses the requirement for the third skill's next level, whichever skill
                // caused the limit.
                var skillLevelRequire = HeroSkillTrainBiz.QuerySkillUpgradeLevelRequire(this.skillIdList[2], rallySkillNextLevel);
                this.txtTip.text = string.Format(GameMessage.GetLang("HeroSkillUpgradeTip"), skillLevelRequire);
            }
            else
            {
                // Reached when no skill is locked or level-limited and not all three are at max,
                // so the cost area and button appear.
                this.goCost.SetActive(true);
                this.btnUpgrade.gameObject.SetActive(true);
                this.txtTip.gameObject.SetActive(false);
                this.RefreshCost();
            }
        }

        private void RefreshCost()
        {
            int costCount = 0;
            int costId01;
            int costId02;
            // The next level and both cost ids come from the first skill and are applied to all
            // three. This ties the three skills to one shared level for costing.
            var skillNextLevelRef = this.biz.QuerySkillLevel(this.skillIdList[0]) + 1;
            costId01 = HeroSkillTrainBiz.QueryCostId(this.skillIdList[0], skillNextLevelRef, 0);
            if (costId01 > 0)
            {
                this.costPanel01.SetActive(true);
                for (int i = 0; i < this.skillIdList.Count; i++)
                {
                    // Each skill's need is summed into one amount. For example, needs of 10, 12
                    // and 15 show 37 on the first cost panel.
                    costCount += HeroSkillTrainBiz.CalculateItemNeed(this.skillIdList[i], skillNextLevelRef, 0);
                }
                this.costPanel01.SetCost(costId01, costCount);
            }
            else
            {
                this.costPanel01.SetActive(false);
            }

            // The total is reset so that the second slot's total does not include the first
            // slot's.
            costCount = 0;
            costId02 = HeroSkillTrainBiz.QueryCostId(this.skillIdList[0], skillNextLevelRef, 1);
            if (costId02 > 0)
            {
                this.costPanel02.SetActive(true);
                int currentNeedCost = HeroSkillTrainBiz.QueryItemQuantity(this.skillIdList[0], skillNextLevelRef, 1);
                for (int i = 0; i < this.skillIdList.Count; i++)
                {
                    costCount += HeroSkillTrainBiz.CalculateItemNeed(this.skillIdList[i], skillNextLevelRef, 1);
                }
                this.costPanel02.SetCost(costId02, costCount);
            }
            else
            {
                this.costPanel02.SetActive(false);
            }
        }

        /// <summary>
        /// One rage skill slot. It shows the icon, level and name, or a lock icon with the hero
        /// level needed to unlock it, and reports its id when clicked.
        /// </summary>
        private class RageSkillBehavior
        {
            /// <summary>
            /// Init replaces this before any draw.
            /// </summary>
            private int skillId = 1;
            private HeroSkillTrainBiz biz;

            private Image imgIcon;
            private Image imgFrame;
            private Button btnViewSkillInfo;
            private GameObject goUnLock;
            private Text txtName;
            private Text txtLevel;
            private Text txtUnLockTip;

            public void BindController(GameObject _parent)
            {
                this.imgIcon = UGUITool.GetChildControl<Image>(_parent, "Go_SkillIcon/Img_Icon");
                this.imgFrame = UGUITool.GetChildControl<Image>(_parent, "Go_SkillIcon/Img_Frame");
                this.btnViewSkillInfo = UGUITool.GetChildControl<Button>(_parent, "Btn_Click");
                this.txtName = UGUITool.GetChildControl<Text>(_parent, "Txt_SkillName");
                this.goUnLock = _parent.transform.Find("Go_SkillIcon/Go_Lock").gameObject;
                this.txtLevel = UGUITool.GetChildControl<Text>(_parent, "Go_SkillIcon/Txt_Level");
                this.txtUnLockTip = UGUITool.GetChildControl<Text>(_parent, "Txt_UnlockLevel");
            }

            public void Init(int _skillId,HeroSkillTrainBiz _biz)
            {
                this.skillId = _skillId;
                this.biz = _biz;
            }

            public void ShowSkillInfo(bool _showEffect)
            {
                var iconName = RefSkill.GetRefData(this.skillId).Icon;
                RefIcon.SetSprite(this.imgIcon, iconName);
                var need = HeroSkillTrainBiz.QuerySkillUnLockLevel(this.skillId);
                var current = this.biz.QueryCurrentHeroLevel();
                var level = this.biz.QuerySkillLevel(this.skillId);
                this.txtLevel.text = level.ToString();
                // Unlocking is judged here by the hero level against the skill's unlock level, not
                // by the biz skill state that the shared button uses.
                if (current >= need)
                {
                    this.txtName.gameObject.SetActive(true);
                    this.txtName.text = GameMessage.GetLang(RefSkillLevel.GetRefData(this.skillId).NameKey);
                    this.goUnLock.SetActive(false);
                    this.txtUnLockTip.gameObject.SetActive(false);
                }
                else
                {
                    this.txtName.gameObject.SetActive(false);
                    this.goUnLock.SetActive(true);
                    this.txtUnLockTip.gameObject.SetActive(true);
                    // A locked slot shows the required hero level in place of the name.
                    this.txtUnLockTip.text = string.Format(GameMessage.GetLang("HeroSkillUnLockTip_01"), need);
                }

                if (_showEffect)
                {
                    // Stopping the effect first restarts the frame effect instead of stacking a
                    // second copy.
                    Singleton<SFXPlay>.Instance.Stop(this.imgFrame.gameObject);
                    Singleton<SFXPlay>.Instance.PlayUIEffect(this.imgFrame.gameObject, "UI_HeroSkillTrain_1",1f,true,WindowType.Normal,0);
                }
            }

            public void AddClickEvent(Action<int> _callBack)
            {
                this.btnViewSkillInfo.onClick.AddListener(() =>
                {
                    if (_callBack != null)
                    {
                        _callBack(this.skillId);
                    }
                });
            }

            public void DisposeOnWindowClose()
            {
                // Clears the click listener and stops the frame effect. The bound controls stay in
                // place for reuse on the next open.
                this.btnViewSkillInfo.onClick.RemoveAllListeners();
                Singleton<SFXPlay>.Instance.Stop(this.imgFrame.gameObject);
            }
        }
    }

}
