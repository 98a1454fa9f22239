/*
 * Shows the result screen after a won boss-invade fight. The window binds its buttons and a nested
 * panel, then fills that panel from the fight result and reward list in its BIFightVictoryBiz.
 * BIFightWinPanel owns the text fields and a reusable pool of reward slots, and InitBossInvadeInfo
 * drives it through three Display calls. Button listeners are added in OnAfterOpen and removed in
 * OnPreClose. The quit button sends a QuitStage message, and the statistics button opens a
 * separate window built from the battle record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[WindowAttribute(DataType = typeof(BIFightVictoryBiz))]
public class BossInvadeVictoryWin : UIBaseWindow
{
    private Button btnDataStatistics;
    private UnityEngine.UI.Button btnQuit;
    private BIFightWinPanel bossInvadeVictoryPanel;
    private EDungeonType dungeonType;
    private BIFightVictoryBiz biFightVictoryBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnDataStatistics = UGUITool.GetChildControl<Button>(gameObject, "Btn_DataStatistics");
        btnQuit = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Btn_Quit");

        bossInvadeVictoryPanel = new BIFightWinPanel();
        // Every panel control is resolved under the Go_BossRaid child, so this binding has to
        // happen before any Display call can use those fields.
        bossInvadeVictoryPanel.BindController(transform.Find("Go_BossRaid").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on every open and cleared with RemoveAllListeners in OnPreClose;
        // without that clearing, a reopened window would fire each handler once per earlier open.
        btnQuit.onClick.AddListener(OnBtn_back);
        btnDataStatistics.onClick.AddListener(OnBtn_date);
        btnQuit.gameObject.SetActive(true);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnDataStatistics.onClick.RemoveAllListeners();
        btnQuit.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        dungeonType = EDungeonType.BossInvade;
        biFightVictoryBiz = this.windowBiz as BIFightVictoryBiz;
        InitBossInvadeInfo();
    }

    #region 事件
    void OnBtn_back()
    {
        MsgSender.SendMsg(SendType.QuitStage);
    }

    private void OnBtn_date()
    {
        // Each click wraps the current battle record in a new biz for the statistics window, so
        // nothing is cached between clicks.
        MultiPVEStatisticsBiz multiPVEStatisticsBiz = new MultiPVEStatisticsBiz(biFightVictoryBiz.QueryBattleRecord());
        Singleton<UIWindowController>.Instance.OpenWindow("MultiPVEDataWin", multiPVEStatisticsBiz);
    }
    #endregion

    private void InitBossInvadeInfo()
    {
        int bossId = biFightVictoryBiz.FightResult.BossId;
        int bossLevel = biFightVictoryBiz.FightResult.BossLevel;
        int bossNewLevel = biFightVictoryBiz.FightResult.BossNewLevel;
        int fightTime = biFightVictoryBiz.FightResult.FightTime;
        int damage = biFightVictoryBiz.FightResult.damage;
        bool isHistoryMax = biFightVictoryBiz.FightResult.isHistoryMax;
        bool isTodayMax = biFightVictoryBiz.FightResult.isTodayMax;

        // Reference data is keyed by the boss id and the pre-fight level, and the actor row
        // reached through its actorId supplies the localized boss name.
        RefbossRaid refRaidData = RefbossRaid.GetRefData(bossId, bossLevel);
        RefActor refActor = RefActor.GetRefData(refRaidData.actorId);
        string bossName = GameMessage.GetLang(refActor.Name);

        // The title uses the pre-fight level, and the level change is passed as a delta. For
        // example, level 4 before and 5 after gives 1, which turns the level-up tip on, while an
        // unchanged level gives 0.
        string title = GameMessage.GetLang("BossInvadeVictoryTip", bossLevel, bossName);
        bossInvadeVictoryPanel.DisplayBasicInfo(title, fightTime,(bossNewLevel - bossLevel));
        bossInvadeVictoryPanel.DisplayDamageInfo(damage, isHistoryMax, isTodayMax);

        bossInvadeVictoryPanel.DisplayAward(biFightVictoryBiz.QueryRewardList());
    }

    #region 子类
    /// <summary>
    /// Plain helper class that wraps the controls under one parent object and keeps created reward
    /// slots in rewardCtrl across calls, only ever growing that list.
    /// </summary>
    public class BIFightWinPanel
    {
        private GameObject parent;

        private Text txtBossBrief;
        private Text txtFightTime;
        private Text txtDamage;
        private Text txtRecord;
        private Text txtBossLvTip;
        private Text txtNullAwardTip;
        private ScrollRect scrollRect;
        private GameObject goAwardContent;
        private GameObject prefab;

        private List<ItemSlotCtrl> rewardCtrl;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtBossBrief = UGUITool.GetChildControl<Text>(parent, "Txt_BossInfo");
            txtFightTime = UGUITool.GetChildControl<Text>(parent, "Go_Time/Txt_TimeCost");
            txtDamage = UGUITool.GetChildControl<Text>(parent, "Go_KillInfo/Txt_Dmg");
            txtRecord = UGUITool.GetChildControl<Text>(parent, "Go_KillInfo/Txt_NewRecord");
            txtBossLvTip = UGUITool.GetChildControl<Text>(parent, "Txt_BossLvUp");
            txtNullAwardTip = UGUITool.GetChildControl<Text>(_parent, "Txt_BossDailyAssistChanceMax");

            scrollRect = UGUITool.GetChildControl<ScrollRect>(parent, "GroupBox_Item");
            goAwardContent = parent.transform.Find("GroupBox_Item/GroupBox_Item").gameObject;

            rewardCtrl = new List<ItemSlotCtrl>();
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DisplayAward(List<Reward> _reward)
        {
            // An empty or null list shows the no-reward tip and hides previously shown reward
            // slots.
            if (_reward == null || _reward.Count == 0)
            {
                //藏起奖励框
                txtNullAwardTip.gameObject.SetActive(true);
                for (int index = 0; index < rewardCtrl.Count; index++)
                {
                    rewardCtrl[index].gameObject.SetActive(false);
                }
                return;
            }
            // When rewards are present the tip is hidden, and the horizontal scroll position goes
            // back to the start while the vertical one is kept.
            txtNullAwardTip.gameObject.SetActive(false);
            //重置滑动条位置
            scrollRect.normalizedPosition = new Vector2(0, scrollRect.normalizedPosition.y);

            // The slot prefab is loaded on first use and then cached in this panel for later
            // calls.
            if (prefab == null)
            {
                prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_ItemDrop_Building", false);
            }
            // Only the shortfall is instantiated. With 3 pooled slots and 5 rewards, 2 are
            // created; with 5 slots and 2 rewards, none are created and the loop below hides slots
            // 2 to 4.
            int i = _reward.Count - rewardCtrl.Count;
            if (i > 0)
            {
                GameObject goItem = null;
                ItemSlotCtrl ctrl = null;
                for (int index = 0; index < i; index++)
                {
                    goItem = GameObject.Instantiate(prefab) as GameObject;
                    goItem.transform.SetParentEx(goAwardContent.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                    ctrl = goItem.GetComponent<ItemSlotCtrl>();
                    rewardCtrl.Add(ctrl);
                }
            }
            for (int index = 0; index < rewardCtrl.Count; index++)
            {
                if (index < _reward.Count)
                {
                    rewardCtrl[index].gameObject.SetActive(true);
                    rewardCtrl[index].Init(_reward[index],true,true);
                }
                else
                {
                    rewardCtrl[index].gameObject.SetActive(false);
                }
            }
        }

        public void DisplayBasicInfo(string _title, int _fightSecond, int _levelDelta)
        {
            txtBossBrief.text = _title;
            txtFightTime.text = TimeUtil.ConvertSecondsToFormatStringMS(_fightSecond);
            // The level-up tip shows only for a positive delta; a zero or negative delta hides it.
            txtBossLvTip.gameObject.SetActive(_levelDelta > 0 ? true : false);
        }

        public void DisplayDamageInfo(int _damage, bool _isHistoryMax, bool _isTodayMax)
        {
            txtDamage.text = _damage.ToString();

            // A history record takes precedence over a daily record, so when both flags are set
            // only the history text appears.
            if (_isHistoryMax)
            {
                txtRecord.gameObject.SetActive(true);
                txtRecord.text = GameMessage.GetLang("$Win_BossInvadeVictory_05");
            }
            else if (_isTodayMax)
            {
                txtRecord.gameObject.SetActive(true);
                txtRecord.text = GameMessage.GetLang("$Win_BossInvadeVictory_04");
            }
            else
            {
                txtRecord.gameObject.SetActive(false);
            }
        }

    }
    #endregion
}
