/*
 * Presents the achievement data held in QuestModel to the UI. It filters the model's achievement
 * quest ids by category and sorts them for display. It also derives per-category "can award" flags
 * and point totals, and sends reward and data requests. Each request method stores the caller's
 * callback in a field and hands the model a private handler. On reward success that handler fires
 * GetAwardSuccessEvent, then forwards the result. Each callback field holds one delegate, so a
 * second request of the same kind made before the first answers replaces the earlier caller's
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementBiz : CatBizBase
{
	public delegate void AchievementHandler();
	public event AchievementHandler GetAwardSuccessEvent;


	private System.Action<bool> getAwardCallBack;
	private System.Action<bool, QuestCategory> getAchievementCallBack;
	private System.Action<bool> getAchievementPandectCallBack;
	private System.Action<bool> getAchievementPointRewardCallBack;
	
	/// <summary>
	/// Set to true only by a successful overview fetch. Once it is true, later
	/// GetAchievementPandect calls report success to the caller at once, before the new request is
	/// sent.
	/// </summary>
	private bool alreadyGetPandect;
	private bool alreadyGetAchievement;
	
	
	/// <summary>
	/// Category of the latest GetAchievementByPart call. It is handed back with the result because
	/// the model's handler only carries a bool.
	/// </summary>
	private QuestCategory part;
	private QuestModel model;

	/// <summary>
	/// True once the current points reach the threshold for the next point reward, the same test as
	/// CanGetAchievementPointReward. It logs both values on every read.
	/// </summary>
	public bool AchievementChest
	{
		get
		{
			Debug.Log(string.Format("当前点数: {0};需求点数: {1}", model.CurrentAchievementPoint, model.nextAchievementPoint));
			return model.CurrentAchievementPoint >= model.nextAchievementPoint;
		}
	}
	
	/// <summary>
	/// Each of these flags rebuilds and re-sorts the category's list on every read, then checks
	/// whether any quest in it has complete progress.
	/// </summary>
	public bool BattleCanAward
	{
		get{ return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.battle));}
	}
	
	public bool ExploreCanAward
	{
		get{return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.explore));}
	}
	
	public bool HeroCanAward
	{
		get{return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.hero));}
	}
	
	public bool EquipmentCanAward
	{
		get{return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.equipment));}
	}
	
	public bool SynthesisCanAward
	{
		get{return HasAnyAchievementCompleted(GetAchievementListByPart(QuestCategory.synthesis));}
	}
	
	public int CurrentAchievementPoint
	{
		get{ return model.CurrentAchievementPoint;}
	}
	
	public int NextAchievementAwardPoint
	{
		get{return model.nextAchievementPoint;}
	}
	
	/// <summary>
	/// Builds a fresh list on each read, with one entry per category in the fixed order battle,
	/// hero, equipment, explore, synthesis.
	/// </summary>
	public List<AchievementPoint> CategoryAchievementPoint
	{
		get {
			List<AchievementPoint> _list = new List<AchievementPoint>(); 
			
			int _point = model.GetAchievementPoint(QuestCategory.battle);
			_list.Add(new AchievementPoint(QuestCategory.battle, _point));
			
			_point = model.GetAchievementPoint(QuestCategory.hero);
			_list.Add(new AchievementPoint(QuestCategory.hero, _point));
			
			_point = model.GetAchievementPoint(QuestCategory.equipment);
			_list.Add(new AchievementPoint(QuestCategory.equipment, _point));
			
			_point = model.GetAchievementPoint(QuestCategory.explore);
			_list.Add(new AchievementPoint(QuestCategory.explore, _point));
			
			_point = model.GetAchievementPoint(QuestCategory.synthesis);
			_list.Add(new AchievementPoint(QuestCategory.synthesis, _point));
				
			return _list;	
		}
	}
			

    public AchievementBiz()
    {
        model = PersistentMgr.Instance.GetInterface<QuestModel>();
		alreadyGetPandect = false;
		alreadyGetAchievement = false;
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }
	
	public QuestProgress GetQuestProgress(int _id)
	{
		return model.GetQuestProgress(_id);
	}

	public int GetAchievementId(QuestContent _content)
	{
		return model.GetAchievementId(_content);
	}

	/// <summary>
	/// Copies the model's achievement quest ids and keeps those whose reference data belongs to
	/// _part. The result is sorted by SortQuestList. When nothing matches, it returns an empty
	/// list.
	/// </summary>
	public List<int> GetAchievementListByPart(QuestCategory _part)
	{
		List<int> _tempList = new List<int>();
		_tempList.AddRange(model.GetQuestList(QuestType.achievement));
		List<int> _targetList = new List<int>();
		RefQuest _tempQuest;
		for (int i = 0; i < _tempList.Count; i++)
		{
			_tempQuest = RefQuest.GetRefData(_tempList[i]);
			if (_tempQuest.category == _part)
			{
				_targetList.Add(_tempList[i]);
			}
		}

		if (_targetList.Count > 0)
		{
			SortQuestList(_targetList);
		}

		return _targetList;
	}
	
	/// <summary>
	/// Applies the same filtering to the completed achievement quests, keeping only those whose
	/// content IsOverCover reports as true. Every kept id passes IsOverCover, so the sort here
	/// falls through to progress, priority and id.
	/// </summary>
	public List<int> GetOverCoverAchievementListByPart(QuestCategory _part)
	{
		List<int> _tempList = new List<int>();
		_tempList.AddRange(model.GetCompletedList(QuestType.achievement));
		List<int> _targetList = new List<int>();
		RefQuest _tempQuest;
		for (int i = 0; i < _tempList.Count; i++)
		{
			_tempQuest = RefQuest.GetRefData(_tempList[i]);
			if (_tempQuest.category == _part && IsOverCover(_tempQuest.questContent))
			{
				_targetList.Add(_tempList[i]);
			}
		}

		if (_targetList.Count > 0)
		{
			SortQuestList(_targetList);
		}

		return _targetList;
	}
		
	public void GetReward(int _questId, System.Action<bool> _callBack)
	{
		getAwardCallBack = _callBack;
		model.RequestQuestReward(_questId, GetRewardCallBack);
	}
		
	public void GetAchievementByPart(QuestCategory _part, System.Action<bool, QuestCategory> _callBack)
	{
		if (alreadyGetAchievement && null != _callBack)
		{
			_callBack(true, _part);
		}	
		part = _part;
		this.getAchievementCallBack = _callBack;
		model.RequestAchievement(GetAchievementCallBack);
	}
	
	public void GetAchievementPandect(System.Action<bool> _callBack)
	{
		if (alreadyGetPandect && null != _callBack)
		{
			_callBack(true);
		}	
		this.getAchievementPandectCallBack = _callBack;
		model.RequestAchievementPandect(GetAchievementPandectCallBack);
	}
	
	public bool CanGetAchievementPointReward()
	{
		int _currentPoint =  model.CurrentAchievementPoint;
		int _nextPoint = model.nextAchievementPoint;
		
		return _currentPoint >= _nextPoint;
	}
		
	public void GetAchievementPointReward(System.Action<bool> _callBack)
	{
		getAchievementPointRewardCallBack = _callBack;
		model.RequestAchievementPointAward(GetAchievementPointRewardCallBack);
	}
	
	/// <summary>
	/// Asks the model whether the achievement for this content is completed. SortQuestList uses the
	/// answer as its first key.
	/// </summary>
	public bool IsOverCover(QuestContent _conent)
	{
		return model.IsAchievementCompleted(_conent);
	}
		
	/// <summary>
	/// Picks the category to open. It prefers the first category holding a completed achievement,
	/// checked in the order battle, equipment, explore, hero, synthesis. Failing that, it takes the
	/// first non-empty category in the order battle, hero, explore, equipment, synthesis. If
	/// neither exists, it passes None to the callback.
	/// </summary>
	public void GotoCompleteAchievement(System.Action<QuestCategory> _callBack)
	{
		QuestCategory _category = FindCompletedCategory();
		if (_category == QuestCategory.None)
		{
			_category = FindUnNullCategory();
		}
		
		if (null != _callBack)
		{
			_callBack(_category);
		}
	}
	
	/// <summary>
	/// On success, GetAwardSuccessEvent listeners run before the caller's own callback.
	/// </summary>
	private void GetRewardCallBack(bool _isOk)
	{
		if (_isOk)
		{
			if (null != GetAwardSuccessEvent)
			{
				GetAwardSuccessEvent();
			}
		}
		
		if (null != getAwardCallBack)
		{
			getAwardCallBack(_isOk);
		}
	}
	
	private void GetAchievementCallBack(bool _isOk)
	{
		if (_isOk)
		{
		}
		
		if (null != getAchievementCallBack)
		{
			getAchievementCallBack(_isOk, part);	
		}
	}	
	
	/// <summary>
	/// A failed overview fetch leaves alreadyGetPandect false.
	/// </summary>
	private void GetAchievementPandectCallBack(bool _isOk)
	{
		if (_isOk)
		{	
			alreadyGetPandect = true;		
		}
		
		if (null != getAchievementPandectCallBack)
		{
			getAchievementPandectCallBack(_isOk);
		}
	}	
	
	private void GetAchievementPointRewardCallBack(bool _isOk)
	{
		if (_isOk)
		{
			if (null != GetAwardSuccessEvent)
			{
				GetAwardSuccessEvent();
			}
		}
		
		if (null != getAchievementPointRewardCallBack)
		{
			getAchievementPointRewardCallBack(_isOk);
		}
	}

	private QuestCategory FindCompletedCategory()
	{
		List<int> _tempList = null;
		_tempList = GetAchievementListByPart(QuestCategory.battle);
		if (HasAnyAchievementCompleted(_tempList))
		{
			return QuestCategory.battle;
		}

		_tempList = GetAchievementListByPart(QuestCategory.equipment);
		if (HasAnyAchievementCompleted(_tempList))
		{
			return QuestCategory.equipment;
		}

		_tempList = GetAchievementListByPart(QuestCategory.explore);
		if (HasAnyAchievementCompleted(_tempList))
		{
			return QuestCategory.explore;
		}

		_tempList = GetAchievementListByPart(QuestCategory.hero);
		if (HasAnyAchievementCompleted(_tempList))
		{
			return QuestCategory.hero;
		}

		_tempList = GetAchievementListByPart(QuestCategory.synthesis);
		if (HasAnyAchievementCompleted(_tempList))
		{
			return QuestCategory.synthesis;
		}

		return QuestCategory.None;
	}
		
	private QuestCategory FindUnNullCategory()
	{
		List<int> _tempList = null;
		_tempList = GetAchievementListByPart(QuestCategory.battle);
		if (null != _tempList && _tempList.Count >= 1)
		{
			return QuestCategory.battle;
		}
		
		_tempList = GetAchievementListByPart(QuestCategory.hero);
		if (null != _tempList && _tempList.Count >= 1)
		{
			return QuestCategory.hero;
		}
		
		_tempList = GetAchievementListByPart(QuestCategory.explore);
		if (null != _tempList && _tempList.Count >= 1)
		{
			return QuestCategory.explore;
		}
		
		_tempList = GetAchievementListByPart(QuestCategory.equipment);
		if (null != _tempList && _tempList.Count >= 1)
		{
			return QuestCategory.equipment;
		}
		
		_tempList = GetAchievementListByPart(QuestCategory.synthesis);
		if (null != _tempList && _tempList.Count >= 1)
		{
			return QuestCategory.synthesis;
		}
		
		return QuestCategory.None;
	}
	
	/// <summary>
	/// Returns false for a null or empty list. It stops at the first id whose
	/// QuestProgress.IsCompleted holds.
	/// </summary>
	private bool HasAnyAchievementCompleted(List<int> _achievementList)
	{
		if (null == _achievementList)
		{
			return false;
		}

		for (int i = 0; i < _achievementList.Count; i++)
		{
			if (GetQuestProgress(_achievementList[i]).IsCompleted())
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Sort keys, in order: not IsOverCover before IsOverCover, completed progress before
	/// incomplete, lower achievementPriority first, then higher id first. Example: two unfinished
	/// entries, both priority 2, with ids 30 and 40 put 40 first. If only 30 has complete progress,
	/// 30 comes first instead.
	/// </summary>
	private void SortQuestList(List<int> _questList)
	{
		_questList.Sort(delegate(int a, int b)
		{
			RefQuest q1 = RefQuest.GetRefData(a);
			RefQuest q2 = RefQuest.GetRefData(b);
			
			QuestProgress p1 = GetQuestProgress(a);
			QuestProgress p2 = GetQuestProgress(b);
			
			bool o1 = IsOverCover(q1.questContent);
			bool o2 = IsOverCover(q2.questContent);
			
			if (o1 == false)
			{
				if (o2 == true)
				{
					return -1;
				}
			}
			
			if (o1 == true)
			{
				if (o2 == false)
				{
					return 1;
				}
			}
			
			if (p1.IsCompleted() == true && p2.IsCompleted() == false)
			{
				return -1;
			}
			if (p1.IsCompleted() == false && p2.IsCompleted() == true)
			{
				return 1;
			}

			if (q1.achievementPriority < q2.achievementPriority)
			{
				return -1;
			}
			if (q1.achievementPriority > q2.achievementPriority)
			{
				return 1;
			}

			if (q1.id > q2.id)
			{
				return -1;
			}
			if (q2.id > q1.id)
			{
				return 1;
			}
		
			return 0;
		}
		);
	}
}
