/*
 * Runs the hero skill training window. It builds four upgrade panels and one skill detail popup
 * from fixed child paths, then fills them from the window's HeroSkillTrainBiz. AddSubscribe takes
 * the biz and draws every panel. OnAfterOpen wires the hero-change event and each panel's view and
 * upgrade buttons, and OnPreClose removes that wiring, so each open and close pair leaves one
 * listener per button. Upgrade clicks go to the biz with SkillUpgradeCallBack. On success it shows
 * a tip per skill and redraws with the upgraded ids, so the matching panel plays its frame effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class HeroSkillTrainWin : UIBaseWindow, IEscapeClickHandler
{
    private HeroSkillTrainBiz biz;
    private SkillInfoPanel skillInfoPanel;
    private SkillUpgradePanelStyle01 specialSkillPanel;
    private SkillUpgradePanelStyle01 mobaSkillPanel01;
    private SkillUpgradePanelStyle01 mobaSkillPanel02;
    private SkillUpgradePanelStyle02 rageSkillPanel;

    protected override void OnInitGUI()
    {
        // The panels are created and bound only once here, and later refreshes only re-Init them
        // with new skill ids. Every child path must exist, because Transform.Find returns null for
        // a missing child and the .gameObject access would then throw.
        base.OnInitGUI();
        this.specialSkillPanel = new SkillUpgradePanelStyle01();
        this.specialSkillPanel.BindController(this.transform.Find("Go_SkillTrain/Go_BasicSkill/Go_SpecialSkill").gameObject);
        this.mobaSkillPanel01 = new SkillUpgradePanelStyle01();
        this.mobaSkillPanel01.BindController(this.transform.Find("Go_SkillTrain/Go_BasicSkill/Go_MobaSkill1").gameObject);
        this.mobaSkillPanel02 = new SkillUpgradePanelStyle01();
        this.mobaSkillPanel02.BindController(this.transform.Find("Go_SkillTrain/Go_BasicSkill/Go_MobaSkill2").gameObject);
        this.rageSkillPanel = new SkillUpgradePanelStyle02();
        this.rageSkillPanel.BindController(this.transform.Find("Go_SkillTrain/Go_RageSkill").gameObject);
        this.skillInfoPanel = new SkillInfoPanel();
        this.skillInfoPanel.BindController(this.transform.Find("Go_SkillInfo").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The detail popup starts hidden on every open. Hiding also clears its SkillId, so the
        // first click on any skill shows it.
        this.skillInfoPanel.SetActive(false);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        this.biz.HeroChangeEvent += this.OnCurrentHeroChange;
        this.specialSkillPanel.AddViewSkillInfoEvent(this.VeiwSkillInfo);
        this.specialSkillPanel.AddUpgradeEvent(this.RequestSkillUpgrade);
        this.mobaSkillPanel01.AddViewSkillInfoEvent(this.VeiwSkillInfo);
        this.mobaSkillPanel01.AddUpgradeEvent(this.RequestSkillUpgrade);
        this.mobaSkillPanel02.AddViewSkillInfoEvent(this.VeiwSkillInfo);
        this.mobaSkillPanel02.AddUpgradeEvent(this.RequestSkillUpgrade);
        this.rageSkillPanel.AddViewSkillInfoEvent(this.VeiwSkillInfo);
        this.rageSkillPanel.AddUpgradeEvent(this.RequestSkillUpgrade);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // The biz releases its own subscriptions before the hero-change handler is detached. The
        // panels then drop their button listeners and cost watchers, which OnAfterOpen adds back
        // on the next open.
        this.biz.DisposeSubscribe();
        this.biz.HeroChangeEvent -= this.OnCurrentHeroChange;
        
        this.specialSkillPanel.Dispose();
        this.mobaSkillPanel01.Dispose();
        this.mobaSkillPanel02.Dispose();
        this.rageSkillPanel.Dispose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // windowBiz must be a HeroSkillTrainBiz. With any other type the cast yields null and the
        // refresh below throws.
        this.biz = this.windowBiz as HeroSkillTrainBiz;
        this.RefreshWindowInfo();
    }

    private void VeiwSkillInfo(int _skillId)
    {
        var skillLevel = this.biz.QuerySkillLevel(_skillId);
        // Clicking the skill already on display hides the popup, and clicking any other skill
        // replaces its content. After a hide SkillId is 0, so the next click on the same skill
        // shows it again.
        if (this.skillInfoPanel.SkillId == _skillId)
        {
            this.skillInfoPanel.SetActive(false);
            return;
        }
        this.skillInfoPanel.ShowSkillInfo(this.biz.ActorId, _skillId, skillLevel);
    }

    /// <summary>
    /// This overload serves the single-skill panels. Both overloads hand the biz the same callback.
    /// </summary>
    private void RequestSkillUpgrade(int _skillId)
    {
        this.biz.RequestSkillUpgrade(_skillId, this.SkillUpgradeCallBack);
    }

    /// <summary>
    /// This overload serves the rage panel, which sends all three of its skill ids in one request.
    /// </summary>
    private void RequestSkillUpgrade(List<int> _skillIdList)
    {
        this.biz.RequestSkillUpgrade(_skillIdList, this.SkillUpgradeCallBack);
    }

    private void SkillUpgradeCallBack(bool _isSuccess, int _actorId, List<int> _upSkillList)
    {
        // A failed upgrade leaves the screen unchanged.
        if (_isSuccess)
        {
            RefSkillLevel refSkillLevel = null;
            int nowSkillLevel = 0;
            string skillName = null;
            for (int i = 0; i < _upSkillList.Count; i++)
            {
                refSkillLevel = RefSkillLevel.GetRefData(_upSkillList[i]);
                // The level is read after success, so the tip shows the level the biz now holds
                // for each upgraded skill.
                nowSkillLevel = HeroSkillTrainBiz.QuerySkillLevel(_upSkillList[i], _actorId);
                skillName = GameMessage.GetLang(refSkillLevel.NameKey);
                GameMessage.TipsMessage(string.Format(GameMessage.GetLang("SkillUpSuccessTip"), skillName, nowSkillLevel), 200f, 1f);
            }
            // Passing the list lets RefreshWindowInfo choose which panel plays its frame effect.
            // The detail popup redraws only if it is visible.
            this.RefreshWindowInfo(_upSkillList);
            this.skillInfoPanel.RefreshSkillInfo();
        }
    }

    private void OnCurrentHeroChange()
    {
        this.RefreshWindowInfo();
    }

    private void RefreshWindowInfo(List<int> _upSkillIdList = null)
    {
        // The actor row supplies every id. mobaSkillIds needs at least two entries, and
        // RageSkill_1_Ids needs at least three because the rage panel indexes 0 to 2.
        RefActor refActor = RefActor.GetRefData(this.biz.ActorId);

        this.specialSkillPanel.Init(refActor.OffsettingSkillId, this.biz);
        this.mobaSkillPanel01.Init(refActor.mobaSkillIds[0], this.biz);
        this.mobaSkillPanel02.Init(refActor.mobaSkillIds[1], this.biz);
        this.rageSkillPanel.Init(refActor.RageSkill_1_Ids, this.biz);

        var isSpecialSkillUpgrade = false;
        var isMobaSkill01Upgrade = false;
        var isMobaSkill02Upgrade = false;
        var isRageSkillUpgrade = false;
        // Only the first upgraded id chooses the effect. A list that starts with the first rage id
        // selects the rage panel. With null, every flag stays false and no effect plays, as on a
        // hero change.
        if (_upSkillIdList != null)
        {
            refActor = RefActor.GetRefData(this.biz.ActorId);
            isSpecialSkillUpgrade = _upSkillIdList[0] == refActor.OffsettingSkillId;
            isMobaSkill01Upgrade = _upSkillIdList[0] == refActor.mobaSkillIds[0];
            isMobaSkill02Upgrade = _upSkillIdList[0] == refActor.mobaSkillIds[1];
            isRageSkillUpgrade = _upSkillIdList[0] == refActor.RageSkill_1_Ids[0];
        }
        this.specialSkillPanel.ShowSkillInfo(isSpecialSkillUpgrade);
        this.mobaSkillPanel01.ShowSkillInfo(isMobaSkill01Upgrade);
        this.mobaSkillPanel02.ShowSkillInfo(isMobaSkill02Upgrade);
        this.rageSkillPanel.ShowSkillInfo(isRageSkillUpgrade);
    }

    public bool OnEscapeClick()
    {
        // Returns true only when the window is open and the detail popup is hidden. If the popup
        // is showing, this press hides it and returns false.
        if (this.windowState == WindowState.Opened)
        {
            if (this.skillInfoPanel.parent.activeInHierarchy)
            {
                skillInfoPanel.SetActive(false);
                return false;
            }
            return true;
        }
        return false;
    }
}
