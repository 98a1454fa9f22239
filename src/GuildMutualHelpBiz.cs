/*
 * Acts as the data and command layer that guild mutual-help windows use for hero shard and chest
 * help, wrapping GuildModel calls. Each request method stores the caller's callback in a field and
 * passes a private handler to the model. When the model answers, that handler refreshes the cached
 * lists or raises a refresh event, then forwards the result. The Refresh*Fun methods let other
 * code raise the matching events. Donate and help calls act on the hero or chest chosen earlier
 * through SetCurMutualHelpHero or SetCurMutualHelpChest.
 */
using System;
using System.Collections.Generic;

public class GuildMutualHelpBiz : CatBizBase
{
	public delegate void GuildMutualHelp(MutualHelpHero _info);

	public delegate void GuildMutualHeroHelp();

	public delegate void GuildMutualChest(MutualHelpChests _info);

	/// <summary>
	/// Filled from the model in the constructor and again after each hero list query.
	/// </summary>
	public List<MutualHelpHero> mutualHelpHeroList;

	/// <summary>
	/// Only assigned when a chest list query succeeds, so it stays unset until the first successful
	/// QueryMutualChestsHeroList.
	/// </summary>
	public List<MutualHelpChests> mutualHelpChestsList;

	private GuildModel mode;

	/// <summary>
	/// Each of these callback fields holds one pending caller per request kind. A second request
	/// issued before the reply replaces the first caller.
	/// </summary>
	private Action<bool> queryMutualHelpHeroListCallBack;

	private Action<bool> queryMutualHelpChestsListCallBack;

	private Action<bool> guildRequestHeroShardHelpCallBack;

	private Action<bool> guildDonateHeroShardCallBack;

	private Action<bool> guildRequestUgcBoxHelpCallBack;

	private Action<bool> guildHelpUgcBoxCallBack;

	private Action mActionClose;

	public MutualHelpHero curMutualHelpHero;

	/// <summary>
	/// Chest that GuildHelpUgcBox sends to the model; set it through SetCurMutualHelpChest
	/// beforehand.
	/// </summary>
	private MutualHelpChests curMutualHelpChest;

	public event GuildMutualHelp RefreshDonateHeroShard;

	public event GuildMutualChest RefreshDonateChest;

	public event GuildMutualHeroHelp RefreshHeroHelpList;

	public event GuildMutualHeroHelp RefreshRequestHeroShard;

	public event GuildMutualHeroHelp RefreshChestHelpList;

	public event GuildMutualHeroHelp RefreshRequestChest;

	public GuildMutualHelpBiz(GuildModel _mode, Action closeCallback = null)
	{
		mode = _mode;
		mutualHelpHeroList = mode.GetmutualHelpHeroList();
		// Combining a null delegate with closeCallback leaves just closeCallback, or null when
		// none was passed.
		mActionClose = (Action)Delegate.Combine(mActionClose, closeCallback);
	}

	public void GetHeroLog()
	{
		mode.GetHelpLogList();
	}

	public int GetGetHelpLogID()
	{
		return mode.GetHelpLogID();
	}

	public int GetHelpLogFinishNum()
	{
		return mode.GetHelpLogFinishNum();
	}

	public void RefreshChestHelpListFun()
	{
		if (this.RefreshChestHelpList != null)
		{
			this.RefreshChestHelpList();
		}
	}

	public void RefreshRequestChestFun()
	{
		if (this.RefreshRequestChest != null)
		{
			this.RefreshRequestChest();
		}
	}

	public void RefreshHeroHelpListFun()
	{
		if (this.RefreshHeroHelpList != null)
		{
			this.RefreshHeroHelpList();
		}
	}

	public void DeleteHeroHelpListFun()
	{
		mode.DeleteHeroList();
	}

	public void RefreshRequestHeroShardFun()
	{
		if (this.RefreshRequestHeroShard != null)
		{
			this.RefreshRequestHeroShard();
		}
	}

	public void ActionClose()
	{
		if (mActionClose != null)
		{
			mActionClose();
		}
	}

	public void SetCurMutualHelpHero(MutualHelpHero _hero)
	{
		curMutualHelpHero = _hero;
	}

	public void SetCurMutualHelpChest(MutualHelpChests _chest)
	{
		curMutualHelpChest = _chest;
	}

	public MutualHelpHero GetMutualHelpHero(int _helpID)
	{
		return mode.GetMutualHelpHero(_helpID);
	}

	public int GetHerodonate()
	{
		return mode.TodayHerodonate();
	}

	public int GetChestdonate()
	{
		return mode.TodayChestdonate();
	}

	public int HerohelpCDtime()
	{
		return mode.HerohelpCDtime();
	}

	public List<MutualHelpLog> GetHelpLogList()
	{
		return mode.GetHelpLogList();
	}

	public void QueryMutualHelpHeroList(Action<bool> _callBack)
	{
		queryMutualHelpHeroListCallBack = _callBack;
		mode.QueryMutualHelpHero(QueryMutualHelpHeroListCallBack);
	}

	private void QueryMutualHelpHeroListCallBack(bool _isOk)
	{
		mutualHelpHeroList = mode.GetmutualHelpHeroList();
		if (queryMutualHelpHeroListCallBack != null)
		{
			queryMutualHelpHeroListCallBack(_isOk);
		}
	}

	public void QueryMutualChestsHeroList(Action<bool> _callBack)
	{
		queryMutualHelpChestsListCallBack = _callBack;
		mode.GuildQueryUgcBoxHelpList(QueryMutualHelpChestsListCallBack);
	}

	/// <summary>
	/// On failure the cached chest list is left as it was and the caller is not called back at all.
	/// On success the caller always receives true.
	/// </summary>
	private void QueryMutualHelpChestsListCallBack(bool _isOk)
	{
		if (_isOk)
		{
			mutualHelpChestsList = mode.GetmutualHelpChestsList();
			if (queryMutualHelpChestsListCallBack != null)
			{
				queryMutualHelpChestsListCallBack(obj: true);
			}
		}
	}

	public void GuildRequestHeroShardHelp(int _heroID, Action<bool> _callBack)
	{
		guildRequestHeroShardHelpCallBack = _callBack;
		mode.GuildRequestHeroShardHelp(_heroID, GuildRequestHeroShardHelpCallBack);
	}

	/// <summary>
	/// The caller hears only about success; a failed request produces no callback.
	/// </summary>
	private void GuildRequestHeroShardHelpCallBack(bool _isOk)
	{
		if (_isOk && guildRequestHeroShardHelpCallBack != null)
		{
			guildRequestHeroShardHelpCallBack(obj: true);
		}
	}

	/// <summary>
	/// Raises RefreshDonateHeroShard with a MutualHelpHero built from 0, so listeners refresh
	/// without a real donation result.
	/// </summary>
	public void GetHeroLogChange()
	{
		if (this.RefreshDonateHeroShard != null)
		{
			this.RefreshDonateHeroShard(new MutualHelpHero(0));
		}
	}

	public void GuildDonateHeroShard(Action<bool> _callBack)
	{
		guildDonateHeroShardCallBack = _callBack;
		mode.GuildDonateHeroShard(curMutualHelpHero, GuildDonateHeroShardCallBack);
	}

	/// <summary>
	/// The donation event fires only for a nonzero heroID on the selected hero, while the caller
	/// still gets true on any success.
	/// </summary>
	private void GuildDonateHeroShardCallBack(bool _isOk)
	{
		if (_isOk)
		{
			if (this.RefreshDonateHeroShard != null && curMutualHelpHero.heroID != 0)
			{
				this.RefreshDonateHeroShard(mode.GetDonateHeroShard());
			}
			if (guildDonateHeroShardCallBack != null)
			{
				guildDonateHeroShardCallBack(obj: true);
			}
		}
	}

	public bool IsHaveHeroShard(int _heroID)
	{
		return HeroModule.BizHero.GetBoHeroShardCount(_heroID) > 0;
	}

	public void GuildRequestUgcBoxHelp(int _slot, int _boxID, Action<bool> _callBack)
	{
		guildRequestUgcBoxHelpCallBack = _callBack;
		mode.GuildRequestUgcBoxHelp(_slot, _boxID, GuildRequestUgcBoxHelpCallBack);
	}

	private void GuildRequestUgcBoxHelpCallBack(bool _isOk)
	{
		if (guildRequestUgcBoxHelpCallBack != null)
		{
			guildRequestUgcBoxHelpCallBack(_isOk);
		}
	}

	public void GuildHelpUgcBox(int _help_id, Action<bool> _callBack)
	{
		guildHelpUgcBoxCallBack = _callBack;
		mode.GuildHelpUgcBox(_help_id, curMutualHelpChest, GuildHelpUgcBoxCallBackCallBack);
	}

	/// <summary>
	/// Unlike the hero handlers, this one always forwards _isOk. RefreshDonateChest fires only on
	/// success and when the selected chest has a nonzero boxID.
	/// </summary>
	private void GuildHelpUgcBoxCallBackCallBack(bool _isOk)
	{
		if (_isOk && this.RefreshDonateChest != null && curMutualHelpChest.boxID != 0)
		{
			this.RefreshDonateChest(mode.GetHelpchests());
		}
		if (guildHelpUgcBoxCallBack != null)
		{
			guildHelpUgcBoxCallBack(_isOk);
		}
	}
}
