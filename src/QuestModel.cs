/*
 * Keeps the client's quest state for the main-line, daily and achievement quests. It fills that
 * state from server replies to the Request methods and from global count notifications, and raises
 * the refresh events. Each quest's progress is read from countDict, keyed by the quest's content.
 * Init must run first, because it clears all state and registers the notification handler.
 * Claiming a reward moves the quest from the unclaimed lists to the completed lists and adds any
 * follow-up quest. Achievements that are done but not yet shown wait in a queue until
 * AddShowedAchievementToServer records them.
 */
using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 任务数据：主线、日常、成就的任务列表，全局计数（任务进度），任务指引，成就积分与活跃度宝箱
/// </summary>
public class QuestModel : IPersistent, IQuest
{
    /// <summary>
    /// The events carry no arguments, so listeners must read the new state back from the model.
    /// Raise skips an event that has no subscribers.
    /// </summary>
    public event Action MainLineQuestRefreshEvent;
    public event Action DailyQuestRefreshEvent;
    public event Action AchievementRefreshEvent;
    public event Action QuestGuideRefreshEvent;
    public event Action NewAchievementGetEvent;

    /// <summary>
    /// 各类型未领取的任务
    /// </summary>
    private Dictionary<QuestType, List<int>> questDict = new Dictionary<QuestType, List<int>>();
    /// <summary>
    /// 各类型已领取的任务
    /// </summary>
    private Dictionary<QuestType, List<int>> completedDict = new Dictionary<QuestType, List<int>>();
    /// <summary>
    /// 全局计数 类型-数量
    /// </summary>
    private Dictionary<int, int> countDict = new Dictionary<int, int>();
    /// <summary>
    /// 成就各类别积分
    /// </summary>
    private Dictionary<QuestCategory, int> pointDict = new Dictionary<QuestCategory, int>();
    /// <summary>
    /// 已展示过的成就
    /// </summary>
    private List<int> showedAchievementList = new List<int>();
    /// <summary>
    /// 等待展示的新成就
    /// </summary>
    private List<int> waitForShowAchievementList = new List<int>();

    /// <summary>
    /// A value of 0 means there is no guide quest. That happens when the login guide string is
    /// empty or does not parse, and the guide can also move to a finished quest's postQuest, which
    /// may be 0.
    /// </summary>
    private int guideQuestId;
    /// <summary>
    /// The points of the last achievement point chest claimed. It is passed to
    /// RefAchievementPointReward.GetNextAchievementPoint to find the next chest.
    /// </summary>
    private int gotAchievementPoint;
    /// <summary>
    /// The points of the last liveness chest claimed. It is passed to
    /// RefDailyPointReward.GetNextDailyAwardPoint when the next chest is claimed.
    /// </summary>
    private int gotDailyLivenessPoint;
    /// <summary>
    /// This becomes false only after the first successful main-line reply.
    /// </summary>
    private bool neverRequestMainLineQuestList = true;
    /// <summary>
    /// Set after the first successful achievement reply. Until then, global count notifications do
    /// not look for new achievements.
    /// </summary>
    private bool achievementReceived;

    public void Init()
    {
        // Everything is reset here, so a second Init starts from an empty state, just like the
        // first one.
        questDict.Clear();
        completedDict.Clear();
        countDict.Clear();
        pointDict.Clear();
        showedAchievementList.Clear();
        waitForShowAchievementList.Clear();
        guideQuestId = 0;
        gotAchievementPoint = 0;
        gotDailyLivenessPoint = 0;
        neverRequestMainLineQuestList = true;
        achievementReceived = false;

        LogicSession.Instance.RegNotifyHandler(InCodes.TaskGlobalCountNotify, OnRecvGlobalCountNotify);
    }

    public bool NeverRequestMainLineQuestList
    {
        get { return neverRequestMainLineQuestList; }
    }

    /// <summary>
    /// 已获得的成就总积分
    /// </summary>
    public int CurrentAchievementPoint
    {
        get
        {
            // Adds the points of every category. With no categories the total is 0; with
            // categories worth 30 and 20 it is 50.
            int point = 0;
            foreach (int value in pointDict.Values)
            {
                point += value;
            }
            return point;
        }
    }

    /// <summary>
    /// 下一个成就积分宝箱所需积分，全部领完时为 int.MaxValue
    /// </summary>
    public int nextAchievementPoint
    {
        get
        {
            return RefAchievementPointReward.GetNextAchievementPoint(gotAchievementPoint);
        }
    }

    /// <summary>
    /// 已领取的最后一个活跃度宝箱的积分
    /// </summary>
    public int GotDailyLivenessPoint
    {
        get { return gotDailyLivenessPoint; }
    }

    /// <summary>
    /// 登录时的全局计数与任务指引
    /// </summary>
    public void SetQuestData(List<GlobalCount> _counts, string _taskGuide)
    {
        // The login snapshot replaces all counts. Later notifications overwrite only the count
        // types they carry.
        countDict.Clear();
        SetCounts(_counts);

        // guideId stays 0 when the string is null or empty. int.TryParse also leaves 0 when the
        // string does not parse. SetGuideQuest raises QuestGuideRefreshEvent even when the id is
        // 0.
        int guideId = 0;
        if (!string.IsNullOrEmpty(_taskGuide))
        {
            int.TryParse(_taskGuide, out guideId);
        }
        SetGuideQuest(guideId);
    }

    /// <summary>
    /// Returns the live list held in questDict, created on first use. Changing the returned list
    /// changes the model.
    /// </summary>
    public List<int> GetQuestList(QuestType _type)
    {
        return GetList(questDict, _type);
    }

    public List<int> GetCompletedList(QuestType _type)
    {
        return GetList(completedDict, _type);
    }

    /// <summary>
    /// 进度取任务内容对应的全局计数（战队等级取当前等级），总数为任务需求数量
    /// </summary>
    public QuestProgress GetQuestProgress(int _id)
    {
        RefQuest refQuest = RefQuest.GetRefData(_id);
        if (refQuest == null)
        {
            // An unknown quest id gives a progress of 0 out of 0.
            return new QuestProgress(0, 0);
        }
        int current;
        if (refQuest.questContent == QuestContent.MLTeamLevel)
        {
            // Team-level quests read the current team level, not a global count.
            current = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        }
        else
        {
            // The quest content, cast to int, is the count type. A type with no count gives 0. For
            // example, count 12 with requireNum 10 gives progress 12/10.
            countDict.TryGetValue((int)refQuest.questContent, out current);
        }
        return new QuestProgress(current, refQuest.requireNum);
    }

    public int GetAchievementPoint(QuestCategory _category)
    {
        int point;
        // A category with no entry gives 0.
        pointDict.TryGetValue(_category, out point);
        return point;
    }

    public bool CanMainLineAward()
    {
        return HasCompleted(GetQuestList(QuestType.mainLine));
    }

    public bool CanDailyAward()
    {
        return HasCompleted(GetQuestList(QuestType.daily));
    }

    public bool CanAchievementAward()
    {
        // This is also true when the total points reach the next chest. For example, 50 points
        // against a next chest of 40 gives true. Once every chest is claimed the threshold is
        // int.MaxValue, so only the quest check counts.
        return HasCompleted(GetQuestList(QuestType.achievement)) || CurrentAchievementPoint >= nextAchievementPoint;
    }

    public int GetGuideQuestId()
    {
        return guideQuestId;
    }

    /// <summary>
    /// 某内容当前可做的任务Id，没有时为0
    /// </summary>
    public int GetQuestId(QuestContent _content, QuestType _type)
    {
        List<int> list = GetQuestList(_type);
        // Returns the first match in list order.
        for (int i = 0; i < list.Count; i++)
        {
            RefQuest refQuest = RefQuest.GetRefData(list[i]);
            if (refQuest != null && refQuest.questContent == _content)
            {
                return list[i];
            }
        }
        return 0;
    }

    public int GetAchievementId(QuestContent _content)
    {
        return GetQuestId(_content, QuestType.achievement);
    }

    /// <summary>
    /// 该内容的成就已全部领取（没有未领取的，且领取过）
    /// </summary>
    public bool IsAchievementCompleted(QuestContent _content)
    {
        // Any unclaimed achievement with this content means the content is not finished.
        if (GetAchievementId(_content) != 0)
        {
            return false;
        }
        // With nothing left unclaimed, the result is true only if some claimed achievement has
        // this content. A content that has no achievements at all gives false.
        List<int> completed = GetCompletedList(QuestType.achievement);
        for (int i = 0; i < completed.Count; i++)
        {
            RefQuest refQuest = RefQuest.GetRefData(completed[i]);
            if (refQuest != null && refQuest.questContent == _content)
            {
                return true;
            }
        }
        return false;
    }

    public List<int> GetWaitForShowAchievementList()
    {
        // Returns the live queue. Removing entries from it directly does not add them to the shown
        // list.
        return waitForShowAchievementList;
    }

    /// <summary>
    /// 成就展示完后记录，并把已展示的成就存到服务器
    /// </summary>
    public void AddShowedAchievementToServer(int _id)
    {
        waitForShowAchievementList.Remove(_id);
        if (!showedAchievementList.Contains(_id))
        {
            showedAchievementList.Add(_id);
        }
        // Sends the whole shown list, not just this id, joined with commas. For example, [3, 7] is
        // sent as "3,7", which is the format RequestAchievement parses back.
        ProtoSender.Send_StoreAhievementShow(string.Join(",", showedAchievementList.ConvertAll(id => id.ToString()).ToArray()), null);
    }

    #region 请求

    public void RequestMainLineQuest(Action<bool> _callBack)
    {
        // The callback always runs with the result. On a failed reply the state is left as it was.
        ProtoSender.Send_RequestMainLineQuest((ProtoSend _ps, ProtoRecv _pr) =>
        {
            bool ok = _pr.InCode == InCodes.TaskQueryMainLineOk;
            if (ok)
            {
                TaskQueryMainLineOk recv = new TaskQueryMainLineOk();
                _pr.UnPack(recv);
                // Each reply replaces the list object, so a list obtained earlier from
                // GetQuestList no longer reflects the model.
                questDict[QuestType.mainLine] = ToIdList(recv._task_set);
                neverRequestMainLineQuestList = false;
                Raise(MainLineQuestRefreshEvent);
            }
            Call(_callBack, ok);
        });
    }

    public void RequestDailyQuest(Action<bool> _callBack)
    {
        ProtoSender.Send_RequestDailyQuest((ProtoSend _ps, ProtoRecv _pr) =>
        {
            bool ok = _pr.InCode == InCodes.TaskQueryDailyOk;
            if (ok)
            {
                TaskQueryDailyOk recv = new TaskQueryDailyOk();
                _pr.UnPack(recv);
                // The daily reply also replaces the completed list and the claimed liveness
                // points.
                questDict[QuestType.daily] = ToIdList(recv._task_set);
                completedDict[QuestType.daily] = ToIdList(recv._completed_set);
                gotDailyLivenessPoint = (int)recv._got_vitality;
                Raise(DailyQuestRefreshEvent);
            }
            Call(_callBack, ok);
        });
    }

    public void RequestAchievement(Action<bool> _callBack = null)
    {
        ProtoSender.Send_RequestAchievement((ProtoSend _ps, ProtoRecv _pr) =>
        {
            bool ok = _pr.InCode == InCodes.TaskQueryAchievementOk;
            if (ok)
            {
                TaskQueryAchievementOk recv = new TaskQueryAchievementOk();
                _pr.UnPack(recv);
                questDict[QuestType.achievement] = ToIdList(recv._task_set);
                completedDict[QuestType.achievement] = ToIdList(recv._completed_set);
                // Rebuilds the shown list from the server string. Entries that do not parse are
                // skipped, so "3,,7" gives [3, 7].
                showedAchievementList.Clear();
                if (!string.IsNullOrEmpty(recv._show_info))
                {
                    foreach (string idStr in recv._show_info.Split(','))
                    {
                        int id;
                        if (int.TryParse(idStr, out id))
                        {
                            showedAchievementList.Add(id);
                        }
                    }
                }
                // The new-achievement check runs before AchievementRefreshEvent. So
                // NewAchievementGetEvent fires first, and refresh listeners already see the filled
                // queue.
                achievementReceived = true;
                CheckNewAchievement();
                Raise(AchievementRefreshEvent);
            }
            Call(_callBack, ok);
        });
    }

    public void RequestAchievementPandect(Action<bool> _callBack)
    {
        ProtoSender.Send_RequestAchievementPandect((ProtoSend _ps, ProtoRecv _pr) =>
        {
            bool ok = _pr.InCode == InCodes.TaskQueryAchievementPandectOk;
            if (ok)
            {
                TaskQueryAchievementPandectOk recv = new TaskQueryAchievementPandectOk();
                _pr.UnPack(recv);
                // Rebuilds the points for each category. A later entry with the same category
                // overwrites an earlier one. No event is raised here.
                pointDict.Clear();
                for (int i = 0; i < recv._achievement_set.Count; i++)
                {
                    AchievementPoint point = new AchievementPoint(recv._achievement_set[i]);
                    pointDict[point.Category] = point.Value;
                }
                gotAchievementPoint = (int)recv._got_score;
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// 领取任务奖励：从未领取列表移到已领取列表，主线/成就接上后续任务；指引中的任务完成后指引到后续任务
    /// </summary>
    public void RequestQuestReward(int _questId, Action<bool> _callBack)
    {
        ProtoSender.Send_RequestQuestComplete(_questId, (ProtoSend _ps, ProtoRecv _pr) =>
        {
            bool ok = _pr.InCode == InCodes.TaskQueryCompleteOk;
            if (ok)
            {
                // For an unknown quest id, the callback still gets true but nothing changes.
                RefQuest refQuest = RefQuest.GetRefData(_questId);
                if (refQuest != null)
                {
                    List<int> list = GetQuestList(refQuest.questType);
                    // This removes the quest from the live unclaimed list itself.
                    list.Remove(_questId);
                    if (!GetCompletedList(refQuest.questType).Contains(_questId))
                    {
                        GetCompletedList(refQuest.questType).Add(_questId);
                    }
                    // A follow-up quest is added for main-line and achievement quests but not for
                    // daily ones. It is skipped when postQuest is 0 or less, or when the quest is
                    // already in the list.
                    if (refQuest.postQuest > 0 && refQuest.questType != QuestType.daily && !list.Contains(refQuest.postQuest))
                    {
                        list.Add(refQuest.postQuest);
                    }
                    if (refQuest.questType == QuestType.achievement)
                    {
                        // Adds the points locally, without asking for the pandect again. For
                        // example, a category at 30 with a quest worth 10 becomes 40.
                        pointDict[refQuest.category] = GetAchievementPoint(refQuest.category) + refQuest.achievementPoint;
                    }
                    // The type's refresh event fires before the guide changes, so
                    // QuestGuideRefreshEvent comes after it.
                    RaiseRefresh(refQuest.questType);
                    if (_questId == guideQuestId)
                    {
                        SetGuideQuest(refQuest.postQuest);
                    }
                }
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// 领取下一个活跃度宝箱
    /// </summary>
    public void RequestDailyLivenessAward(Action<bool> _callBack)
    {
        ProtoSender.Send_RequestTaskQueryDailyVitalityRewards((ProtoSend _ps, ProtoRecv _pr) =>
        {
            bool ok = _pr.InCode == InCodes.TaskQueryDailyVitalityRewardsOk2;
            if (ok)
            {
                TaskQueryDailyVitalityRewardsOk2 recv = new TaskQueryDailyVitalityRewardsOk2();
                _pr.UnPack(recv);
                // The next chest is worked out from the old value before it is overwritten. A
                // positive value from the server wins; otherwise the model moves on one chest
                // locally. For example, claimed 40, next 60 and a reply of 0 give 60. No event is
                // raised here.
                int next = RefDailyPointReward.GetNextDailyAwardPoint(gotDailyLivenessPoint);
                gotDailyLivenessPoint = recv._got_vitality > 0 ? (int)recv._got_vitality : next;
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// 领取下一个成就积分宝箱
    /// </summary>
    public void RequestAchievementPointAward(Action<bool> _callBack)
    {
        ProtoSender.Send_RequestAchievementPointAward((ProtoSend _ps, ProtoRecv _pr) =>
        {
            bool ok = _pr.InCode == InCodes.TaskQueryAchievementScoreRewardsOk2;
            if (ok)
            {
                TaskQueryAchievementScoreRewardsOk2 recv = new TaskQueryAchievementScoreRewardsOk2();
                _pr.UnPack(recv);
                // Read before gotAchievementPoint changes, in the same way as for the liveness
                // chest.
                int next = nextAchievementPoint;
                gotAchievementPoint = recv._got_score > 0 ? (int)recv._got_score : next;
                Raise(AchievementRefreshEvent);
            }
            Call(_callBack, ok);
        });
    }

    #endregion

    /// <summary>
    /// 全局计数变化：刷新各类任务，成就新达成时通知展示
    /// </summary>
    private void OnRecvGlobalCountNotify(ProtoRecv _protoRecv)
    {
        TaskGlobalCountNotify notify = new TaskGlobalCountNotify();
        _protoRecv.UnPack(notify);
        // A notification overwrites only the count types it carries and keeps the others.
        SetCounts(notify._count_set);

        // All four events fire whatever counts changed, because any of them can move any quest's
        // progress.
        Raise(MainLineQuestRefreshEvent);
        Raise(DailyQuestRefreshEvent);
        Raise(AchievementRefreshEvent);
        Raise(QuestGuideRefreshEvent);
        if (achievementReceived)
        {
            CheckNewAchievement();
        }
    }

    private void SetCounts(List<GlobalCount> _counts)
    {
        // A null list leaves the counts unchanged.
        if (_counts == null)
        {
            return;
        }
        for (int i = 0; i < _counts.Count; i++)
        {
            // When a type appears twice, the later entry wins. The uint count is cast to int.
            countDict[_counts[i]._type] = (int)_counts[i]._count;
        }
    }

    private void SetGuideQuest(int _id)
    {
        guideQuestId = _id;
        Raise(QuestGuideRefreshEvent);
    }

    /// <summary>
    /// 新达成且未展示过的成就加入等待展示列表
    /// </summary>
    private void CheckNewAchievement()
    {
        bool added = false;
        // Only unclaimed achievements are checked. Once claimed, an achievement leaves this list
        // and is never queued again.
        List<int> list = GetQuestList(QuestType.achievement);
        for (int i = 0; i < list.Count; i++)
        {
            int id = list[i];
            // Ids already shown or already waiting are skipped, so repeated checks do not queue an
            // id twice. The event fires once for each batch of new ids.
            if (GetQuestProgress(id).IsCompleted() && !showedAchievementList.Contains(id) && !waitForShowAchievementList.Contains(id))
            {
                waitForShowAchievementList.Add(id);
                added = true;
            }
        }
        if (added)
        {
            Raise(NewAchievementGetEvent);
        }
    }

    private bool HasCompleted(List<int> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (GetQuestProgress(_list[i]).IsCompleted())
            {
                return true;
            }
        }
        return false;
    }

    private void RaiseRefresh(QuestType _type)
    {
        // Any other quest type raises no event.
        switch (_type)
        {
            case QuestType.mainLine:
                Raise(MainLineQuestRefreshEvent);
                break;
            case QuestType.daily:
                Raise(DailyQuestRefreshEvent);
                break;
            case QuestType.achievement:
                Raise(AchievementRefreshEvent);
                break;
        }
    }

    private static List<int> GetList(Dictionary<QuestType, List<int>> _dict, QuestType _type)
    {
        List<int> list;
        // A missing entry is created and stored, so later calls return the same list.
        if (!_dict.TryGetValue(_type, out list))
        {
            list = new List<int>();
            _dict[_type] = list;
        }
        return list;
    }

    private static List<int> ToIdList(List<uint> _ids)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < _ids.Count; i++)
        {
            list.Add((int)_ids[i]);
        }
        return list;
    }

    private static void Raise(Action _event)
    {
        if (_event != null)
        {
            _event();
        }
    }

    private static void Call(Action<bool> _callBack, bool _ok)
    {
        if (_callBack != null)
        {
            _callBack(_ok);
        }
    }
}
