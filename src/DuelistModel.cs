/*
 * Keeps the player's duelist standing (best score, score, rank, title, stars) in reactive
 * properties, and runs the match flow from queueing to showing the fight result. Title thresholds
 * come from RefDuelistTitle and are cached once, sorted ascending, in the static ScoreRanks list
 * that every instance shares. JoinFightQueue registers handlers and sends the begin-fight request.
 * The server's enter-battlefield notify stores the fight server details and starts a per-frame
 * countdown. Either that countdown or an EnterMultipPlayerBattle message then connects to the
 * fight exactly once, guarded by enterBattle. The two Req methods refresh the reactive state from
 * server replies, and Init must run first because it creates those properties.
 */
using LitJson;
using NetClient;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DuelistModel : IDuelistModel, IDuelistRankModel, IPersistent
{
    private string serverIp;

    private ushort serverPort;

    private string token;

    private byte playerId;

    private uint fightId;

    private float countDownTime;

    private bool enterBattle;

    private ReactiveProperty<int> HighestDuelistScore;

    private ReactiveProperty<int> DuelistScore;

    private ReactiveProperty<int> DuelistRank;

    private ReactiveProperty<string> DuelistTitleName;

    private ReactiveProperty<string> DuelistTitleIcon;

    private ReactiveProperty<int> DuelistStar;

    private List<DuelistRankInfo> DuelistRankInfos;

    private float LastReqDuelistRankTime;

    private int ScoreRank;

    /// <summary>
    /// Ascending title thresholds, shared by all instances and filled only while empty, either by
    /// Init or by GetScoreRankByScore.
    /// </summary>
    private static List<int> ScoreRanks = new List<int>();
    /// <summary>
    /// Returns the highest threshold that is less than or equal to _score, or 0 when _score is
    /// below every threshold. For example, with thresholds 0, 100 and 300, a score of 250 gives 100
    /// and 320 gives 300. The loop can stop at the first threshold above the score only because the
    /// list is sorted.
    /// </summary>
    public int GetScoreRankByScore(int _score)
    {
        if (ScoreRanks.Count == 0)
        {
            RefDuelistTitle.Foreach(delegate(RefDuelistTitle _r)
            {
                ScoreRanks.Add(_r.Score);
                return false;
            });
            ScoreRanks.Sort();
        }
        int result = 0;
        for (int i = 0; i < ScoreRanks.Count; i++)
        {
            if (_score >= ScoreRanks[i])
            {
                result = ScoreRanks[i];
            }
            else
            {
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// Every reactive property and the rank list start empty here, so the getters and Req methods
    /// dereference null if this has not run.
    /// </summary>
    public void Init()
    {
        this.HighestDuelistScore = new ReactiveProperty<int>(0);
        this.DuelistScore = new ReactiveProperty<int>(0);
        this.DuelistRank = new ReactiveProperty<int>(0);
        this.DuelistTitleName = new ReactiveProperty<string>(string.Empty);
        this.DuelistTitleIcon = new ReactiveProperty<string>(string.Empty);
        this.DuelistStar = new ReactiveProperty<int>(0);
        this.DuelistRankInfos = new List<DuelistRankInfo>();
        // Same lazy fill as in GetScoreRankByScore; ReqDuelistInfo reads ScoreRanks[0], which
        // depends on the list being filled.
        if (DuelistModel.ScoreRanks.Count == 0)
        {
            RefDuelistTitle.Foreach(delegate(RefDuelistTitle _r)
            {
                DuelistModel.ScoreRanks.Add(_r.Score);
                return false;
            });
            DuelistModel.ScoreRanks.Sort();
        }
    }
    /// <summary>
    /// Each handler is first unregistered and then registered again with the same method on this
    /// instance, so calling this again before leaving the queue is meant to leave a single
    /// registration rather than two.
    /// </summary>
    public void JoinFightQueue()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, new Action<ProtoRecv>(this.OnRecv_EnterBattleFieldNotify));
        LogicSession.Instance.RegNotifyHandler(InCodes.EnterBattleFieldNotify, new Action<ProtoRecv>(this.OnRecv_EnterBattleFieldNotify));
        WinMsg.UnregisterMsg(WinMsgType.EnterMultipPlayerBattle, new BroadcastCallBack(this.OnRecv_EnterBattleFieldMsg));
        WinMsg.RegisterMsg(WinMsgType.EnterMultipPlayerBattle, new BroadcastCallBack(this.OnRecv_EnterBattleFieldMsg));
        MsgSender.UnregisterMsg(SendType.CancleNetFightMatch, new BroadcastCallBack(this.OnRecv_LeaveFightQueueMsg));
        MsgSender.RegisterMsg(SendType.CancleNetFightMatch, new BroadcastCallBack(this.OnRecv_LeaveFightQueueMsg));
        // Delay drained by CountDown2enterBattle from frame deltas once the server notify arrives.
        // Clearing enterBattle lets OnRecv_EnterBattleFieldMsg run again for this match.
        this.countDownTime = 1.91f;
        this.enterBattle = false;
        Singleton<NetBattleMgr>.Instance.Init();
        // On success the team editor is swapped for the waiting window. OpNg2 with error code 1
        // shows the localized OpeningTips text, any other OpNg2 code a generic failure, and other
        // reply codes do nothing.
        ProtoSender.Send_DuelistBeginFight(delegate(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            switch (_protoRecv.InCode)
            {
                case InCodes.OpOk:
                    Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true);
                    Singleton<UIWindowController>.Instance.OpenWindow("WaitingmatchWin", null, null);
                    break;
                case InCodes.OpNg:
                    GameMessage.TipsMessage("Match failure", 200f, 1f);
                    break;
                case InCodes.OpNg2:
                    {
                        OpNg2 opNg = new OpNg2();
                        _protoRecv.UnPack<OpNg2>(opNg);
                        if (opNg._err_code == 1u)
                        {
                            GameMessage.TipsMessage(GameMessage.GetLang("OpeningTips"), 200f, 1f);
                        }
                        else
                        {
                            GameMessage.TipsMessage("Match failure!", 200f, 1f);
                        }
                        break;
                    }
            }
        });
    }
    /// <summary>
    /// Only acts inside the Duelist dungeon type. While the cancel request is pending,
    /// Back2TeamEditWin is also bound to the session-built event, and the reply removes that
    /// binding before checking the result.
    /// </summary>
    public void OnRecv_LeaveFightQueueMsg(params object[] _objs)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Duelist)
        {
            return;
        }
        LogicSession.Instance.RegSessionBuiltEvent(new Action(this.Back2TeamEditWin));
        ProtoSender.Send_DuelistCancelFight(delegate(ProtoSend _protoSend, ProtoRecv _protoRecv)
        {
            LogicSession.Instance.UnRegSessionBuiltEvent(new Action(this.Back2TeamEditWin));
            InCodes inCode = _protoRecv.InCode;
            if (inCode == InCodes.OpOk)
            {
                this.Back2TeamEditWin();
            }
        });
    }
    /// <summary>
    /// Undoes the queue UI: the waiting window is replaced by a fresh duelist attacker team editor,
    /// and NetBattleMgr is cleared after the Init done in JoinFightQueue.
    /// </summary>
    private void Back2TeamEditWin()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("WaitingmatchWin", true);
        TeamEditBiz biz = new TeamEditBiz(true, EDungeonType.Duelist, EDungeonTeamType.Attacker, TeamEditType.Duelist, 0);
        TeamEditWin.WindowNames.Clear();
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", biz, null);
        Singleton<NetBattleMgr>.Instance.Clear();
    }
    /// <summary>
    /// Stores the fight server address, port, token, player id and fight id for
    /// OnRecv_EnterBattleFieldMsg. It then stops the waiting UI and adds the countdown to the
    /// per-frame callbacks instead of connecting at once.
    /// </summary>
    private void OnRecv_EnterBattleFieldNotify(ProtoRecv _protoRecv)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Duelist)
        {
            return;
        }
        EnterBattleFieldNotify enterBattleFieldNotify = new EnterBattleFieldNotify();
        _protoRecv.UnPack<EnterBattleFieldNotify>(enterBattleFieldNotify);
        this.serverIp = enterBattleFieldNotify._fight_server_addr;
        this.serverPort = enterBattleFieldNotify._fight_server_port;
        this.token = enterBattleFieldNotify._token;
        this.playerId = enterBattleFieldNotify._player_id;
        this.fightId = enterBattleFieldNotify._fight_id;
        Singleton<UIWindowController>.Instance.CloseWindow("LevelSelectWin", true);
        Singleton<WaitingmatchWinProxy>.Instance.StopWaitingmatch();
        GameTimer.Instance.UpdateCallBack.Add(new Action<float>(this.CountDown2enterBattle), false);
    }
    /// <summary>
    /// Once the delay is used up, it tries to enter every frame until enterBattle becomes true, and
    /// only then removes itself. If the dungeon type is no longer Duelist, the enter call returns
    /// early, enterBattle stays false, and the callback keeps running.
    /// </summary>
    private void CountDown2enterBattle(float _delta)
    {
        this.countDownTime -= _delta;
        if (this.countDownTime <= 0f)
        {
            this.OnRecv_EnterBattleFieldMsg(null);
        }
        if (this.enterBattle)
        {
            GameTimer.Instance.UpdateCallBack.Del(new Action<float>(this.CountDown2enterBattle));
        }
    }
    /// <summary>
    /// Whichever of the countdown or the EnterMultipPlayerBattle message arrives first does the
    /// work. The enterBattle flag makes any later call a no-op.
    /// </summary>
    private void OnRecv_EnterBattleFieldMsg(params object[] _objs)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Duelist)
        {
            return;
        }
        if (this.enterBattle)
        {
            return;
        }
        this.enterBattle = true;
        FightSession instance = FightSession.Instance;
        // Delegate.Combine appends these handlers to whatever FightSession already holds rather
        // than replacing it. On a successful bind and on fight finish, the team editor and the
        // city overlays are hidden.
        instance.OnBindClientOk = (Action<ushort, uint, bool, bool, List<FSPlayerInfoForLoading>, List<FSDuelistPlayerInfoForLoading>>)Delegate.Combine(instance.OnBindClientOk, new Action<ushort, uint, bool, bool, List<FSPlayerInfoForLoading>, List<FSDuelistPlayerInfoForLoading>>(delegate(ushort _1, uint _2, bool _3, bool _4, List<FSPlayerInfoForLoading> _5, List<FSDuelistPlayerInfoForLoading> _6)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true);
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        }));
        FightSession instance2 = FightSession.Instance;
        // A bind failure restores the same screen as Back2TeamEditWin.
        instance2.OnBindClientOpNg = (Action)Delegate.Combine(instance2.OnBindClientOpNg, new Action(delegate
        {
            Singleton<UIWindowController>.Instance.CloseWindow("WaitingmatchWin", true);
            TeamEditBiz biz = new TeamEditBiz(true, EDungeonType.Duelist, EDungeonTeamType.Attacker, TeamEditType.Duelist, 0);
            TeamEditWin.WindowNames.Clear();
            Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", biz, null);
            Singleton<NetBattleMgr>.Instance.Clear();
        }));
        FightSession instance3 = FightSession.Instance;
        instance3.OnBindClientFSFightFinishedEvent = (Action<FSFightFinished>)Delegate.Combine(instance3.OnBindClientFSFightFinishedEvent, new Action<FSFightFinished>(delegate
        {
            Singleton<UIWindowController>.Instance.CloseWindow("TeamEditWin", true);
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        }));
        // Connects with the values stored by the notify handler. The result callback acts only on
        // a DuelistFightResult reply and ignores any other code.
        Singleton<NetBattleMgr>.Instance.EnterBattleField(this.serverIp, this.serverPort, this.fightId, this.token, this.playerId, delegate(bool _win, ProtoRecv _protoRecv)
        {
            DuelistFightResult duelistFightResult;
            int oldRankScore;
            int newRankScore;
            int nextRankScore;
            int i;
            int j;
            RefDuelistTitle oldTitle;
            RefDuelistTitle newTitle;
            RefDuelistTitle nextTitle;
            int myIndex;
            int enemyIndex;
            MultiDungeonStage multiDungeonStage;
            switch (_protoRecv.InCode)
            {
                case InCodes.DuelistFightResult:
                    duelistFightResult = new DuelistFightResult();
                    _protoRecv.UnPack<DuelistFightResult>(duelistFightResult);
                {
                    DuelistBattleResBiz biz = new DuelistBattleResBiz();
                    biz.Win = _win;
                    biz.MyName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    biz.MyIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
                    biz.RewardGold = (int)duelistFightResult._gold;
                    biz.Score = duelistFightResult._score;
                    biz.AddScore = duelistFightResult._add_score;
                    // The defaults hold when no threshold is at or below the new score, including
                    // an empty ScoreRanks; nextRankScore then stays -1.
                    oldRankScore = 0;
                    newRankScore = 0;
                    nextRankScore = -1;
                    // Walks the ascending thresholds and stops at the first one above the new
                    // score, so the values left from the last reached threshold stand. For
                    // example, with thresholds 0, 100 and 300, a score of 150 gives a new
                    // threshold of 100 and a next threshold of 300.
                    for (i = 0; i < ScoreRanks.Count; i++)
                    {
                        if (ScoreRanks[i] <= biz.Score)
                        {
                            newRankScore = ScoreRanks[i];
                            if (i > 0)
                            {
                                // The score before the fight is Score minus AddScore. If it was
                                // already at or above this threshold, the old threshold is the
                                // highest one it reached, which may be above this one after a loss.
                                // Otherwise the code searches downward for the threshold it used
                                // to reach. Example: with thresholds 0, 100 and 300, a score of
                                // 320 with AddScore 40 means a pre-fight score of 280, so the new
                                // threshold is 300 and the old one is 100.
                                if (biz.Score - biz.AddScore >= ScoreRanks[i])
                                {
                                    oldRankScore = this.GetScoreRankByScore(biz.Score - biz.AddScore);
                                }
                                else
                                {
                                    for (j = i; j >= 0; j--)
                                    {
                                        if (biz.Score - biz.AddScore >= ScoreRanks[j])
                                        {
                                            oldRankScore = ScoreRanks[j];
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // At the lowest threshold the old threshold is looked up over the
                                // whole list, so after a loss it can come out higher than the new
                                // one.
                                oldRankScore = this.GetScoreRankByScore(biz.Score - biz.AddScore);
                            }
                            if (i + 1 < ScoreRanks.Count)
                            {
                                nextRankScore = ScoreRanks[i + 1];
                            }
                            else
                            {
                                // At the top threshold there is no higher one, so the next title
                                // is the current one. A score of 320 with thresholds 0, 100 and
                                // 300 gives next = new = 300.
                                nextRankScore = newRankScore;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    oldTitle = RefDuelistTitle.GetRefdata(oldRankScore);
                    newTitle = RefDuelistTitle.GetRefdata(newRankScore);
                    nextTitle = RefDuelistTitle.GetRefdata(nextRankScore);
                    biz.OldTitle = oldTitle.TitleIcon;
                    biz.NewTitle = newTitle.TitleIcon;
                    biz.NextTitleScore = nextTitle.Score;
                    // Stars are whole PreStar steps above the title's threshold, using integer
                    // division and with no cap of 5 here. If the title changed, the old count is
                    // 0. Otherwise, with threshold 100, PreStar 20, score 150 and AddScore 10,
                    // OldStar is (140-100)/20 = 2 and NewStar is 50/20 = 2.
                    if (oldTitle != newTitle)
                    {
                        biz.OldStar = 0;
                        biz.NewStar = (biz.Score - newRankScore) / newTitle.PreStar;
                    }
                    else
                    {
                        biz.OldStar = (biz.Score - biz.AddScore - oldTitle.Score) / oldTitle.PreStar;
                        biz.NewStar = (biz.Score - newTitle.Score) / newTitle.PreStar;
                    }
                    biz.TitleReward = duelistFightResult._extra_reward;
                    if (duelistFightResult._extra_reward)
                    {
                        biz.DuelistCoin = (int)duelistFightResult._extra_coin;
                        biz.DuelistDiamond = (int)duelistFightResult._extra_diamond;
                    }
                    // Works out which of the first two stat entries is this player. When both gids
                    // match the player's ServerId check is useless, so the team name decides;
                    // otherwise the entry whose gid equals ServerId is taken. With fewer than two
                    // entries, the enemy and damage fields stay unset.
                    if (duelistFightResult._player_stats.Count >= 2)
                    {
                        myIndex = 0;
                        enemyIndex = 0;
                        if (duelistFightResult._player_stats[0]._gid == duelistFightResult._player_stats[1]._gid)
                        {
                            if (duelistFightResult._player_stats[0]._name.Equals(biz.MyName))
                            {
                                myIndex = 0;
                                enemyIndex = 1;
                            }
                            else
                            {
                                myIndex = 1;
                                enemyIndex = 0;
                            }
                        }
                        else if ((int)duelistFightResult._player_stats[0]._gid == Singleton<CharacterMgr>.Instance.ServerId.Value)
                        {
                            myIndex = 0;
                            enemyIndex = 1;
                        }
                        else
                        {
                            myIndex = 1;
                            enemyIndex = 0;
                        }
                        biz.EnemyName = duelistFightResult._player_stats[enemyIndex]._name;
                        biz.EnemyIcon = duelistFightResult._player_stats[enemyIndex]._icon;
                        biz.MyHerosDemageData = duelistFightResult._player_stats[myIndex]._hero_stats;
                        biz.EnemyHerosDemageData = duelistFightResult._player_stats[enemyIndex]._hero_stats;
                    }
                    // A win opens its window only after the stage's victory show, and only when
                    // the current stage is a MultiDungeonStage; otherwise no result window opens.
                    // A loss opens the failure window at once.
                    if (_win)
                    {
                        multiDungeonStage = (Singleton<StageMgr>.Instance.Stage as MultiDungeonStage);
                        if (multiDungeonStage != null)
                        {
                            multiDungeonStage.ProcessVictoryShow(delegate
                            {
                                Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaBattleWinWin", biz, null);
                            });
                        }
                    }
                    else
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("DuelistBattleWin", true);
                        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaBattleFailureWin", biz, null);
                    }
                    break;
                }
            }
        });
    }
    /// <summary>
    /// Reports true for OpOk and false for OpNg. For any other reply code _cb is never called.
    /// </summary>
    public void QueryInChallengeDur(Action<bool> _cb)
    {
        ProtoSender.Send_DuelistQueryOpen(delegate(ProtoSend _ps, ProtoRecv _pr)
        {
            switch (_pr.InCode)
            {
                case InCodes.OpOk:
                    _cb(true);
                    break;
                case InCodes.OpNg:
                    _cb(false);
                    break;
            }
        });
    }
    /// <summary>
    /// The threshold cached by the last successful ReqDuelistInfo or ReqDuelistRankInfo; it is 0
    /// before either has succeeded.
    /// </summary>
    public int GetScoreRank()
    {
        return this.ScoreRank;
    }
    public ReactiveProperty<int> GetRpHighestDuelistScore()
    {
        return this.HighestDuelistScore;
    }
    public ReactiveProperty<int> GetRpDuelistScore()
    {
        return this.DuelistScore;
    }
    public ReactiveProperty<int> GetRpDuelistRank()
    {
        return this.DuelistRank;
    }
    public ReactiveProperty<string> GetRpDuelistTitleName()
    {
        return this.DuelistTitleName;
    }
    public ReactiveProperty<string> GetRpDuelistTitleIcon()
    {
        return this.DuelistTitleIcon;
    }
    public ReactiveProperty<int> GetRpDuelistStar()
    {
        return this.DuelistStar;
    }
    public List<DuelistRankInfo> GetDuelistRankInfos()
    {
        return this.DuelistRankInfos;
    }
    public void ReqDuelistInfo(Action<bool> _callBack)
    {
        ProtoSender.Send_DuelistQueryScene(delegate(ProtoSend _ps, ProtoRecv _pr)
        {
            switch (_pr.InCode)
            {
                case InCodes.DuelistQuerySceneOk:
                    {
                        DuelistQuerySceneOk duelistQuerySceneOk = new DuelistQuerySceneOk();
                        _pr.UnPack<DuelistQuerySceneOk>(duelistQuerySceneOk);
                        Singleton<CurrencyMgr>.Instance.DuelistCoin.Value = (int)duelistQuerySceneOk._duelist_coin;
                        // A best score of 0 is shown as the lowest threshold, which needs
                        // ScoreRanks to be non-empty.
                        this.HighestDuelistScore.Value = ((duelistQuerySceneOk._duelist_max_score != 0) ? duelistQuerySceneOk._duelist_max_score : DuelistModel.ScoreRanks[0]);
                        this.DuelistScore.Value = duelistQuerySceneOk._duelist_score;
                        this.DuelistRank.Value = duelistQuerySceneOk._my_rank;
                        int value = this.DuelistScore.Value;
                        // Same search as GetScoreRankByScore, but it writes to the field without
                        // resetting it first, so a score below every threshold keeps the previous
                        // ScoreRank.
                        for (int i = 0; i < DuelistModel.ScoreRanks.Count; i++)
                        {
                            if (value >= DuelistModel.ScoreRanks[i])
                            {
                                this.ScoreRank = DuelistModel.ScoreRanks[i];
                            }
                            else
                            {
                                break;
                            }
                        }
                        RefDuelistTitle refdata = RefDuelistTitle.GetRefdata(this.ScoreRank);
                        this.DuelistTitleName.Value = refdata.TitleName;
                        this.DuelistTitleIcon.Value = refdata.TitleIcon;
                        // The star count is capped at 5. For example, with threshold 300, PreStar
                        // 50 and score 620, (620-300)/50 = 6, so 5 is shown.
                        int star = (value - this.ScoreRank) / refdata.PreStar;
                        this.DuelistStar.Value = ((star > 5) ? 5 : star);
                        break;
                    }
                case InCodes.OpNg:
                    break;
            }
            // The callback may be null here. It runs for every reply code and gets true only for
            // DuelistQuerySceneOk.
            if (_callBack != null)
            {
                _callBack(_pr.InCode == InCodes.DuelistQuerySceneOk);
            }
        });
    }
    /// <summary>
    /// Replies from the cached list without a request if rows are held and the last request began
    /// under 20 seconds ago by Time.time. The timestamp is set before sending, so a failed refresh
    /// of a non-empty list is still throttled. _callBack is invoked without a null check and is
    /// never called for reply codes other than the two handled.
    /// </summary>
    public void ReqDuelistRankInfo(Action<bool> _callBack)
    {
        if (DuelistRankInfos.Count > 0 && Time.time - this.LastReqDuelistRankTime < 20f)
        {
            _callBack(true);
            return;
        }
        this.LastReqDuelistRankTime = Time.time;
        ProtoSender.Send_DuelistQueryRankList(delegate(ProtoSend _ps, ProtoRecv _pr)
        {
            switch (_pr.InCode)
            {
                case InCodes.DuelistQueryRankListOk:
                    {
                        DuelistQueryRankListOk duelistQueryRankListOk = new DuelistQueryRankListOk();
                        _pr.UnPack<DuelistQueryRankListOk>(duelistQueryRankListOk);
                        // Unlike ReqDuelistInfo, this path updates rank, score, threshold and
                        // stars but not the title name or icon.
                        this.DuelistRank.Value = duelistQueryRankListOk._my_rank;
                        this.DuelistRankInfos = duelistQueryRankListOk._rank_infos;
                        this.DuelistScore.Value = duelistQueryRankListOk._my_score;
                        int value = this.DuelistScore.Value;
                        for (int i = 0; i < DuelistModel.ScoreRanks.Count; i++)
                        {
                            if (value >= DuelistModel.ScoreRanks[i])
                            {
                                this.ScoreRank = DuelistModel.ScoreRanks[i];
                            }
                            else
                            {
                                break;
                            }
                        }
                        RefDuelistTitle refdata = RefDuelistTitle.GetRefdata(this.ScoreRank);
                        int star = (this.DuelistScore.Value - this.ScoreRank) / refdata.PreStar;
                        this.DuelistStar.Value = ((star > 5) ? 5 : star);
                        _callBack(true);
                        break;
                    }
                case InCodes.OpNg:
                    _callBack(false);
                    break;
            }
        });
    }
}
