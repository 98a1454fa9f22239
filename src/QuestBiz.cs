/*
 * Serves main-line and daily quest lists and rewards from QuestModel for a quest view of the given
 * ViewType. The list getters fetch the model's list, sort it and keep it in the field that the
 * matching property returns. Request methods store the caller's callback and pass the model a
 * private handler. On success that handler raises GetQuestAwardEvent, and for daily rewards and
 * liveness awards also DailyLivenessUpdateEvent, before forwarding the result. QuestProgress and
 * AchievementPoint are small value holders that AchievementBiz also uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestBiz : CatBizBase
{
    public enum ViewType
    {
        None,
        MainLine,
        Daily,
    }
	
    public delegate void QuestHandler();
    public event QuestHandler DailyLivenessUpdateEvent;
	public event QuestHandler GetQuestAwardEvent;

	private System.Action<bool> getAwardCallBack;
	private System.Action<bool> getMainLineQuestCallBack;
	private System.Action<bool> getDailyQuestCallBack;
	private System.Action<bool> getDailyLivenessAwardCallBack;
	
    private QuestModel model;
    private ViewType viewType;

    private List<int> mainLineQuestList;
    private List<int> dailyQuestList;

    public QuestBiz(ViewType _viewType)
    {
        model = PersistentMgr.Instance.GetInterface<QuestModel>();
        viewType = _viewType;
       
        mainLineQuestList = new List<int>();
        dailyQuestList = new List<int>();
    }

    public ViewType VType
    {
        get{return viewType;}
    }
	
    /// <summary>
    /// Holds whatever the last GetMainLineQuestList call stored, and is empty until that call runs.
    /// </summary>
    public List<int> MainLineQuestList
    {
        get { return mainLineQuestList; }
    }

    public List<int> DailyQuestList
    {
        get { return dailyQuestList; }
    }
    
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }
	
	public bool CanMainLineAward()
	{
		return model.CanMainLineAward();
	}
	
	public bool CanDailyAward()
	{
		return model.CanDailyAward();
	}

	public List<int> GetMainLineQuestList()
	{
		mainLineQuestList = model.GetQuestList(QuestType.mainLine);
		SortQuestList(mainLineQuestList);
		
		return mainLineQuestList;
	}

	public List<int> GetDailyQuestList()
	{
		dailyQuestList = model.GetQuestList(QuestType.daily);
		SortQuestList(dailyQuestList);
		
		return dailyQuestList;
	}
	
	
	/// <summary>
	/// For each completed daily quest, adds the vitality of every quest that shares its content, up
	/// to and including its own position in that content's list. Example: with content list
	/// [101,102,103] and 102 completed, it adds the vitality of 101 and 102. An id absent from the
	/// list gives IndexOf -1 and adds nothing.
	/// </summary>
	public int GetDailyLiveness()
	{
		int _liveness = 0;
		List<int> _questList = model.GetCompletedList(QuestType.daily);
		List<int> _everyQuestList = new List<int>();
		RefQuest _quest;
		for (int i = 0; i < _questList.Count; i++)
		{
			_quest = RefQuest.GetRefData(_questList[i]);
			_everyQuestList = RefQuest.GetQuestListByContent(_quest.questContent);
			for (int j = 0; j < _everyQuestList.Count; j++)
			{
				if (j <= _everyQuestList.IndexOf(_questList[i]))	
				{
					_quest = RefQuest.GetRefData(_everyQuestList[j]);
					_liveness += _quest.vitality;
				}
			}
		}	
		return _liveness;
	}

	public int GotLivenessPoint
	{
		get{ return model.GotDailyLivenessPoint; }
	}

	public void RequestInitMainLineQuest(System.Action<bool> _callBack)
	{
		this.getMainLineQuestCallBack = _callBack;
		model.RequestMainLineQuest(RequestMainLineQuestCallBack);
	}

	public void RequestInitDailyQuest(System.Action<bool> _callBack)
	{
		this.getDailyQuestCallBack = _callBack;
		model.RequestDailyQuest(RequestDailyQuestCallBack);
	}
	
	public int GetQuestId(QuestContent _content, QuestType _type)
	{
		return model.GetQuestId(_content, _type);
	}
	
	public QuestProgress GetQuestProgress(int _id)
	{
		return model.GetQuestProgress(_id);
	}
	
	/// <summary>
	/// Routes the request by quest type. For any other type no request is sent and the callback
	/// never runs, though it still replaces any stored callback.
	/// </summary>
	public void GetQuestReward(int _questId, System.Action<bool> _callBack)
	{
		this.getAwardCallBack = _callBack;
		RefQuest _refQuest = RefQuest.GetRefData(_questId);
		if (_refQuest.questType == QuestType.mainLine)
		{
			model.RequestQuestReward(_questId, GetMainLineRewardCallBack);
		}
		else if (_refQuest.questType == QuestType.daily)
		{
			model.RequestQuestReward(_questId, GetDailyRewardCallBack);
		}
	}
	
	public void GetLivenessReward(System.Action<bool> _callBack)
	{
		this.getDailyLivenessAwardCallBack = _callBack;
		model.RequestDailyLivenessAward(LivenessAwardCallBack);
	}
	
	private void GetMainLineRewardCallBack(bool _isOk)
	{
		if (_isOk)
		{
			if (null != GetQuestAwardEvent)
			{
				GetQuestAwardEvent();
			}
		}
		
		if (null != getAwardCallBack)
		{
			getAwardCallBack(_isOk);
		}
	}
	
	/// <summary>
	/// A successful daily reward raises both events, the award event first, then the liveness
	/// update.
	/// </summary>
	private void GetDailyRewardCallBack(bool _isOk)
	{
		if (_isOk)
		{
			if (null != GetQuestAwardEvent)
			{
				GetQuestAwardEvent();
			}

			if (null != DailyLivenessUpdateEvent)
			{
				DailyLivenessUpdateEvent();
			}
		}
		
		if (null != getAwardCallBack)
		{
			getAwardCallBack(_isOk);	
		}
	}
	
	private void RequestMainLineQuestCallBack(bool _isOk)
	{
		if (_isOk)
		{
		}
		
		if (null != getMainLineQuestCallBack)
		{
			getMainLineQuestCallBack(_isOk);	
		}
	}
	
	private void RequestDailyQuestCallBack(bool _isOk)
	{
		if (_isOk)
		{
		}
		
		if (null != getDailyQuestCallBack)
		{
			getDailyQuestCallBack(_isOk);	
		}
	}
	
	private void LivenessAwardCallBack(bool _isOk)
	{
		if (_isOk)
		{
			if (null != DailyLivenessUpdateEvent)
			{
				DailyLivenessUpdateEvent();
			}
		}
		
		if (null != getDailyLivenessAwardCallBack)
		{
			getDailyLivenessAwardCallBack(_isOk);
		}
	}
	
	/// <summary>
	/// Unlike AchievementBiz's sort, this has no IsOverCover key and puts higher
	/// achievementPriority first. Keys: completed progress first, then higher priority, then higher
	/// id. Example: incomplete quests with priority 1 and id 9, and priority 3 and id 5, put id 5
	/// first.
	/// </summary>
	private void SortQuestList(List<int> _questList)
	{
		_questList.Sort(delegate(int a, int b)
		{
			RefQuest q1 = RefQuest.GetRefData(a);
			RefQuest q2 = RefQuest.GetRefData(b);
			
			QuestProgress p1 = GetQuestProgress(a);
			QuestProgress p2 = GetQuestProgress(b);
			
			if (p1.IsCompleted() == true && p2.IsCompleted() == false)
			{
				return -1;
			}
			if (p1.IsCompleted() == false && p2.IsCompleted() == true)
			{
				return 1;
			}

			if (q1.achievementPriority > q2.achievementPriority)
			{
				return -1;
			}
			if (q1.achievementPriority < q2.achievementPriority)
			{
				return 1;
			}

			if (q1.id > q2.id)
			{
				return -1;
			}
			if (q1.id < q2.id)
			{
				return 1;
			}
		
			return 0;
		}
		);
	}
}

public class QuestProgress
{
	public int Current;
	
	public int Total;
	
	public QuestProgress(int _current, int _total)
	{
		this.Current = _current;
		this.Total = _total;
	}
	
	/// <summary>
	/// A Total of 0 or less counts as completed immediately, and Current above Total also counts.
	/// </summary>
	public bool IsCompleted()
	{
		return this.Current >= this.Total;
	}
}

public struct AchievementPoint
{
	public QuestCategory Category;
	
	public int Value;
    
    /// <summary>
    /// Built from the network TaskAchievement by casting its _type to QuestCategory and its _val to
    /// int.
    /// </summary>
    public AchievementPoint(NetClient.TaskAchievement _achievement)
    {
        this.Category = (QuestCategory)_achievement._type;
        this.Value = (int)_achievement._val;
    }
    
    public AchievementPoint(QuestCategory _category, int _value)
    {
        this.Category = _category;
        this.Value = _value;
    }
}
