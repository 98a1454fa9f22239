/*
 * Backs the guild navigation window. It fetches the guild model, data and operation interfaces
 * from PersistentMgr and caches the local player's member record. Each Request* method stores one
 * caller callback and relays the interface's reply to it. When the model reports a job change, the
 * member record is reloaded before GuildJobChangeEvent is raised. The constructor subscribes to
 * MyJobChangeEvent, and OnDispose removes that subscription.
 */
using System;

public class GuildNavigationBiz : CatBizBase
{
	/// <summary>
	/// Page the window was opened on; fixed at construction.
	/// </summary>
	public enum ViewType
	{
		BaseInfo,
		Log,
		ApplyInfo
	}

	public delegate void GuildJobChangeHandler(GuildJob _job);

	private GuildModel guildModel;

	private IGuildData guildData;

	private IGuildOperation guildOperation;

	private GuildMember myGuildMember;

	private Action<bool> guildBackInfoCallBack;

	private Action<bool> guildLogCallBack;

	private Action<bool> guildManagerInfoCallBack;

	private Action<bool> guildGuildApplyCallBack;

	private Action mActionClose;

	private Action<bool> mActionOpen;

	public ViewType viewType
	{
		get;
		private set;
	}

	public event GuildJobChangeHandler GuildJobChangeEvent;

	/// <summary>
	/// dataReady and closeCallback are kept to be invoked later by ActionOpen and ActionClose.
	/// </summary>
	public GuildNavigationBiz(ViewType _type, Action<bool> dataReady = null, Action closeCallback = null)
	{
		viewType = _type;
		guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
		guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
		guildOperation = Singleton<PersistentMgr>.Instance.GetInterface<IGuildOperation>();
		guildModel.MyJobChangeEvent += OnMyGuildJobChange;
		myGuildMember = guildData.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);
		mActionClose = (Action)Delegate.Combine(mActionClose, closeCallback);
		mActionOpen = (Action<bool>)Delegate.Combine(mActionOpen, dataReady);
	}

	public void ActionClose()
	{
		if (mActionClose != null)
		{
			mActionClose();
		}
	}

	public void ActionOpen(bool _isOk)
	{
		if (mActionOpen != null)
		{
			mActionOpen(_isOk);
		}
	}

	protected override void OnDispose()
	{
		guildModel.MyJobChangeEvent -= OnMyGuildJobChange;
		base.OnDispose();
	}

	/// <summary>
	/// True only for President or VicePresident in the cached member record.
	/// </summary>
	public bool CanViewJoinApplyInfo()
	{
		return myGuildMember.Job == GuildJob.President || myGuildMember.Job == GuildJob.VicePresident;
	}

	/// <summary>
	/// Each request kind keeps one caller; a repeat request before the reply overwrites the earlier
	/// callback.
	/// </summary>
	public void RequestGuildBaseInfo(Action<bool> _callBack)
	{
		guildBackInfoCallBack = _callBack;
		guildData.RequestQueryGuildInfo(RequestGuildBaseInfoCallBack);
	}

	public void RequestGuildLog(Action<bool> _callBack)
	{
		guildLogCallBack = _callBack;
		guildOperation.RequestGuildLog(RequestGuildLogCallBack);
	}

	public void RequestGuildApplyInfo(Action<bool> _callBack)
	{
		guildGuildApplyCallBack = _callBack;
		guildOperation.RequestJoinRequest(RequestGuildApplyInfoCallBack);
	}

	public void RequestGuildManagerInfo(Action<bool> _callBack)
	{
		guildManagerInfoCallBack = _callBack;
		guildOperation.RequestManageInfo(RequestGuildManagerInfoCallback);
	}

	private void RequestGuildManagerInfoCallback(bool _ok)
	{
		if (guildManagerInfoCallBack != null)
		{
			guildManagerInfoCallBack(_ok);
		}
	}

	private void RequestGuildBaseInfoCallBack(bool _ok)
	{
		if (guildBackInfoCallBack != null)
		{
			guildBackInfoCallBack(_ok);
		}
	}

	private void RequestGuildLogCallBack(bool _ok)
	{
		if (guildLogCallBack != null)
		{
			guildLogCallBack(_ok);
		}
	}

	private void RequestGuildApplyInfoCallBack(bool _ok)
	{
		if (guildGuildApplyCallBack != null)
		{
			guildGuildApplyCallBack(_ok);
		}
	}

	/// <summary>
	/// The member record is refreshed first, so handlers that call CanViewJoinApplyInfo already see
	/// the new job.
	/// </summary>
	private void OnMyGuildJobChange(GuildJob _job)
	{
		myGuildMember = guildData.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value);
		if (this.GuildJobChangeEvent != null)
		{
			this.GuildJobChangeEvent(_job);
		}
	}
}
