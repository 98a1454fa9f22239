/*
 * Holds the state of the current personal stage and handles entry checks, sweeps, buying extra
 * attempts and starting a fight. Init must run first, since stageID drives the checks, sweeps and
 * count updates. Each Send method sends a request with a matching response handler, and the
 * handlers update the reward lists, hero experience, equipment and the daily attempt counts kept
 * in ChapterModel. chanllengeData and vanquishTimes are reactive, so views bound to them refresh
 * when the checks or handlers write new values.
 */
using System.Collections.Generic;
using NetClient;
using UniRx;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 个人副本  
/// Role : Model 副本相关信息
/// </summary>
public class StageInfoMgr : Singleton<StageInfoMgr>
{

    /// <summary>
    /// Read by the sweep response handler to add to today's count and subtract from vanquishTimes.
    /// </summary>
    public int lastVanquishTimes; //上次扫荡次数


    private int stageID; //副本ID
    /// <summary>
    /// 副本ID
    /// </summary>
    public int StageID
    {
        get
        {
            return stageID;
        }
    }
    public List<OtherItem2> Mob_Reward = new List<OtherItem2>();//副本奖励
    public List<OtherItem2> Boss_Reward = new List<OtherItem2>();//副本奖励

    public ReactiveProperty<RefChallenge> chanllengeData = new ReactiveProperty<RefChallenge>();//副本数据 
    public ReactiveProperty<int> vanquishTimes = new ReactiveProperty<int>();
    private List<GainItemBatch> rewardList = new List<GainItemBatch>(); // 扫荡奖励列表


    /// <summary>
    /// 初始化副本
    /// </summary>
    public void Init(int _stageID)
    {
        // Marks the dungeon as a level challenge so later team lookups use the matching team.
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.LevelChallenge;
        stageID = _stageID;
        //根据副本ID获取mode
        chanllengeData.Value = RefChallenge.GetRefdata(_stageID);
    }

    /// <summary>
    /// 是否能进入副本
    /// </summary>
    public bool IsCanEnterStage(int _chanllengeID = -1)
    {
        // Passing -1 checks the stored stageID; either way chanllengeData is overwritten, and its
        // subscribers are notified.
        if(_chanllengeID != -1)
        {
            chanllengeData.Value = RefChallenge.GetRefdata(_chanllengeID);
        }
        else
        {
            chanllengeData.Value = RefChallenge.GetRefdata(stageID);
        }

        // Checks run in order (energy, then level, then unlock), so only the first failing check
        // shows its tip.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) < chanllengeData.Value.costActivity)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyLack").Content);
     
            IShopData _shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            // On too little energy it also opens the resource purchase window before refusing
            // entry.
            ItemPurchaseBiz _data = new ItemPurchaseBiz(_shopData, 4001);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _data);
            return false;
        }

        // Both bounds are inclusive: a team level equal to lvMin or lvMax passes.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value > chanllengeData.Value.lvMax)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("LvlTooMuch").Content);
            return false;
        }
        else if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < chanllengeData.Value.lvMin)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("LvlTooLow").Content);
            return false;
        }


        ChapterModel _csChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        if (!_csChapterData.CheckChallengeUnlock(chanllengeData.Value.id))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("StageUnlock"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// 是否能扫荡
    /// </summary>
    /// <param name="_times">扫荡次数</param>
    public bool IsCanVanquish(int _times)
    {
        // Called with no argument, so chanllengeData is reset to stageID even after an earlier
        // check on another id.
        if (!IsCanEnterStage())
        {
            return false;
        }
        // Zero or negative counts are refused without showing a tip.
        if (_times <= 0)
        {
            return false;
        }
        ChapterModel _csChallengeData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        int _star = _csChallengeData.GetChallengeStarData(stageID);
        // Sweeping needs exactly three stars on this stage.
        if (_star != 3)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("StageStarsTip").Content);
            return false;
        }

        RefChallenge _refData = RefChallenge.GetRefdata(stageID);

        // Energy must cover every run together: cost 6 with 5 sweeps needs at least 30.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) < _refData.costActivity * _times)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyLack").Content);      
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获取剩余次数（扫荡）
    /// </summary>
    public int GetRushNum(int _times)
    {
        ChapterModel _csChallengeData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        // enterTimes 0 returns the argument unchanged; otherwise with enterTimes 5 and 2 used
        // today it returns 3.
        if (chanllengeData.Value.enterTimes != 0)
        {
            _times = chanllengeData.Value.enterTimes - _csChallengeData.GetDailyChallengeTimes(chanllengeData.Value.id);
        }
        return _times;
    }


    /// <summary>
    /// 发送副本扫荡
    /// </summary>
    public void SendVanquish(int _times)
    {
        // The handler updates counts with lastVanquishTimes, not _times, so that field should hold
        // this sweep's count before sending.
        Stage_ProtoSender.Send_CustomPassSweep(true, OnResp_CustomPassSweep, stageID, _times);
    }


    /// <summary>
    /// 发送补充扫荡
    /// </summary>
    public void SendRestVanquish(int challengeId, int times)
    {
        Stage_ProtoSender.Send_CustomPassBuyTimes(challengeId, times, OnResp_CustomPassBuyTimes);
    }


    /// <summary>
    /// 发送副本挑战
    /// </summary>
    /// <param name="_stageID"></param>
    /// <param name="heroList"></param>
    public void SenPassFight(int _stageID, List<int> heroList)
    {
        Stage_ProtoSender.Send_CustomPassFight(true, OnResp_CustomPassFight, _stageID, heroList);
    }

    /// <summary>
    /// 获取副本扫荡奖励
    /// </summary>
    public List<GainItemBatch> GetVanquishReward()
    {
        return rewardList;
    }

    /// <summary>
    /// 扫荡回调
    /// </summary>
    private void OnResp_CustomPassSweep(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.CustomPassSweepOk:
                CustomPassSweepOk _sweepOkMsg = new CustomPassSweepOk();
                _protoRecv.UnPack<CustomPassSweepOk>(_sweepOkMsg);
                rewardList.Clear();
                // rewardList was cleared above, so GetVanquishReward returns only this sweep's
                // batches.
                for (int i = 0; i < _sweepOkMsg._rewards.Count; i++)
                {
                    rewardList.Add(_sweepOkMsg._rewards[i]);
                    for (int j = 0; j < _sweepOkMsg._rewards[i]._item_set.Count; j++)
                    {
                        // Reward item id 5 is treated as experience: its quantity goes to every
                        // hero in the level challenge attacker team, once per matching entry.
                        if (_sweepOkMsg._rewards[i]._item_set[j]._item_id == 5) //如果增加经验，则增加英雄经验
                        {
                            BattleTeamBiz _biz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
                            for (int h = 0; h < _biz.HeroList.Count; h++)
                            {
                                HeroModule.BizHero.AddHeroExp(_biz.HeroList[h], (int)_sweepOkMsg._rewards[i]._item_set[j]._quantity);
                            }
                        }
                    }
                    Singleton<ItemManager>.Instance.AddEquipList(_sweepOkMsg._rewards[i]._equip_set);
                }


                if (rewardList != null)
                {
                    // If the result window is already open it gets a message to refresh; otherwise
                    // it is opened.
                    if (Singleton<UIWindowController>.Instance.IsWindowOpened("StageRushResultWin"))
                    {
                        MsgSender.SendMsg(SendType.StageReVanquish);
                    }
                    else
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("StageRushResultWin");
                    }
                }



                //有新boss入侵时，弹出提示去挑战
                if (Singleton<BossInvadeObserver>.Instance.Model.hasNewBossInvade)
                {
                    BossInvadeConfirmBiz _boss = new BossInvadeConfirmBiz(() =>
                        {
                            Singleton<BossInvadeMsgProcessor>.Instance.CreateTeam();
                        }, () =>
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeConfirmWin");
                        });
                    Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeConfirmWin", _boss);
                    // The flag is cleared after the prompt opens, so one new invasion prompts
                    // once.
                    Singleton<BossInvadeObserver>.Instance.Model.hasNewBossInvade = false;
                }


                ChapterModel _csChallengeData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                // The daily count grows by lastVanquishTimes: 2 used plus a 3-run sweep stores 5.
                int _EnterFightTimes = _csChallengeData.GetDailyChallengeTimes(StageID) + lastVanquishTimes;
                if (chanllengeData.Value.enterTimes != 0)
                {
                    // Remaining attempts drop only when the stage has an entry limit.
                    vanquishTimes.Value = vanquishTimes.Value - lastVanquishTimes;
                }
                _csChallengeData.SetDailyChallengeTimes(StageID, _EnterFightTimes);
                break;
            case InCodes.OpNg:
                break;
        }
    }

    private void OnResp_CustomPassBuyTimes(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.CustomPassBuyTimesOk:

                ChapterModel _csChallengeData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                //重置挑战次数
                vanquishTimes.Value = chanllengeData.Value.enterTimes;

                //保存已购买次数
                int _buyTimes = _csChallengeData.GetChallengeDailyBuyTimes(StageID) + 1;
                _csChallengeData.SetChallengeDailyBuyTimes(StageID, _buyTimes);
                _csChallengeData.SetDailyChallengeTimes(StageID, 0);
                break;
        }
    }

    /// <summary>
    /// 挑战回调
    /// </summary>
    private void OnResp_CustomPassFight(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.CustomPassFightOk:
                CustomPassFightOk _fightOk = new CustomPassFightOk();
                _protoRecv.UnPack<CustomPassFightOk>(_fightOk);
                // BattleWin is destroyed before the reward lists are replaced and the dungeon
                // loads.
                Singleton<UIWindowController>.Instance.DestroyWin("BattleWin");
                Mob_Reward.Clear();
                Boss_Reward.Clear();

                Mob_Reward.AddRange(_fightOk._spawns_reward);
                Boss_Reward.AddRange(_fightOk._bosses_reward);

                // Loads the stage from the current chanllengeData, not the _stageID sent with the
                // request.
                DungeonStage.LoadDungeon(chanllengeData.Value.stageID,null,null);
                break;
            case InCodes.OpNg:
                break;
        }
    }
}
