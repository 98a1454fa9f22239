/*
 * Stands between the quest UI and QuestModel, which it fetches once from PersistentMgr when
 * constructed. Queries such as award availability, quest counts, guide id and progress are passed
 * straight to the model. After RegEvent, the model's refresh notifications are re-raised as this
 * class's own events, and UnRegEvent must undo them with the same handlers. Main-line and reward
 * requests keep the caller's callback in a field and relay the model's result through a private
 * method. A new-achievement notification opens the achievement display window directly instead of
 * raising an event.
 */
using System;
using System.Collections.Generic;

public class QuestMsgProcessor
{
    #region Event

    public delegate void QuestGlobalHandler();

    public event QuestGlobalHandler MainLineQuestRefreshEvent;

    public event QuestGlobalHandler BranchQuestRefreshEvent;

    public event QuestGlobalHandler DailyQuestRefreshEvent;

    public event QuestGlobalHandler AchievementRefreshEvent;

    public event QuestGlobalHandler QuestGuideRefreshEvent;

    #endregion

    #region member variable

    private Action<bool> getAwardCallBack;

    private Action<bool> requestMainLineQuestCallBack;

    private QuestModel model;

    #endregion

    public QuestMsgProcessor()
    {
        model = PersistentMgr.Instance.GetInterface<QuestModel>();
    }

    public bool NeverRequestMainLineQuestList
    {
        get { return model.NeverRequestMainLineQuestList; }
    }

    /// <summary>
    /// Each call adds another set of handlers to the model, so call it once per instance and pair
    /// it with UnRegEvent, or each model event fires the handlers repeatedly.
    /// </summary>
    public void RegEvent()
    {
        model.MainLineQuestRefreshEvent += OnMainLineRefresh;
        model.DailyQuestRefreshEvent += OnDailyRefresh;
        model.AchievementRefreshEvent += OnAchievementRefresh;
        model.QuestGuideRefreshEvent += OnQuestGuideRefresh;
        model.NewAchievementGetEvent += OnNewAchievementGet;
    }

    public void UnRegEvent()
    {
        model.MainLineQuestRefreshEvent -= OnMainLineRefresh;
        model.DailyQuestRefreshEvent -= OnDailyRefresh;
        model.AchievementRefreshEvent -= OnAchievementRefresh;
        model.QuestGuideRefreshEvent -= OnQuestGuideRefresh;
        model.NewAchievementGetEvent -= OnNewAchievementGet;
    }

    /// <summary>
    /// A null list from the model counts as zero quests instead of failing.
    /// </summary>
    public int QueryQuestCountByType(QuestType _type)
    {
        int count = 0;
        List<int> questList = model.GetQuestList(_type);
        if (questList != null)
            count = questList.Count;

        return count;
    }

    /// <summary>
    /// True when any of the three award kinds is claimable; CanQuestAward below leaves out
    /// achievements.
    /// </summary>
    public bool CanAward()
    {
        return CanMainLineAward() || CanDailyAward() || CanAchieveAward();
    }

    public bool CanQuestAward()
    {
        return CanMainLineAward() || CanDailyAward();
    }

    public bool CanMainLineAward()
    {
        return model.CanMainLineAward();
    }

    public bool CanDailyAward()
    {
        return model.CanDailyAward();
    }

    public bool CanAchieveAward()
    {
        return model.CanAchievementAward();
    }

    public int GetQuestGuideId()
    {
        return model.GetGuideQuestId();
    }

    public QuestProgress GetQuestProgress(int _id)
    {
        return model.GetQuestProgress(_id);
    }

    /// <summary>
    /// The callback is kept in a field, so a new request before the previous one answers replaces
    /// it and only the latest caller is told.
    /// </summary>
    public void RequestMainLineQuest(Action<bool> _callBack)
    {
        requestMainLineQuestCallBack = _callBack;
        model.RequestMainLineQuest(RequestMainLineQuestCallBack);
    }

    /// <summary>
    /// The guide quest id is read at call time, so the reward requested is for whichever quest is
    /// the guide quest at that moment.
    /// </summary>
    public void GetGuideQuestAward(Action<bool> _callBack)
    {
        getAwardCallBack = _callBack;
        model.RequestQuestReward(GetQuestGuideId(),GetQuestAwardCallBack);
    }


    public List<int> QueryWaitForShowAchievement()
    {
        return model.GetWaitForShowAchievementList();
    }

    private void RequestMainLineQuestCallBack(bool _ok)
    {
        if (requestMainLineQuestCallBack != null)
            requestMainLineQuestCallBack(_ok);
    }

    private void GetQuestAwardCallBack(bool ok)
    {
        if (getAwardCallBack != null)
            getAwardCallBack(ok);
    }
    private void OnMainLineRefresh()
    {
        if (MainLineQuestRefreshEvent != null)
            MainLineQuestRefreshEvent();
    }

    private void OnDailyRefresh()
    {
        if (DailyQuestRefreshEvent != null)
            DailyQuestRefreshEvent();
    }

    private void OnAchievementRefresh()
    {
        if (AchievementRefreshEvent != null)
            AchievementRefreshEvent();
    }

    private void OnQuestGuideRefresh()
    {
        if (QuestGuideRefreshEvent != null)
            QuestGuideRefreshEvent();
    }

    /// <summary>
    /// Each new-achievement notification opens AchievementShowWin with a fresh AchievementShowBiz.
    /// </summary>
    private void OnNewAchievementGet()
    {
        AchievementShowBiz biz = new AchievementShowBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("AchievementShowWin", biz, null);
    }
}
