/*
 * Backs the guild management editors: rename, icon, notice, declaration and join requirement. It
 * also handles join-request approval. Each instance takes the guild interfaces from PersistentMgr
 * and snapshots the local player's member record once, at construction. The Modify* methods check
 * permissions on that snapshot and, if allowed, pass the change to IGuildOperation, which reports
 * the outcome through the callback. The static OpenWin* helpers close GuildManagementHingeWin and
 * open the matching editor window with a fresh biz.
 */
using System;

public class GuildOperationBiz : CatBizBase
{
	private Action<bool> requestJoinListCallBack;

	private IGuildOperation guildOperation;

	private IGuildData guildData;

	private GuildMember myGuildMemberInfo;

	/// <summary>
	/// The notice opener passes true and the declaration opener passes false, both to the same
	/// GuildTextEditWin.
	/// </summary>
	private bool isInNotice;

	public IGuildData GuildData
	{
		get
		{
			return guildData;
		}
	}

	public GuildMember MemberInfo
	{
		get
		{
			return myGuildMemberInfo;
		}
	}

	public IGuildOperation GuildOperation
	{
		get
		{
			return guildOperation;
		}
	}

	public bool IsInNotice
	{
		get
		{
			return isInNotice;
		}
	}

	/// <summary>
	/// The member record is read once here, so later job changes are not seen by this instance.
	/// </summary>
	public GuildOperationBiz()
	{
		guildOperation = Singleton<PersistentMgr>.Instance.GetInterface<IGuildOperation>();
		int value = Singleton<CharacterMgr>.Instance.PlayerId.Value;
		guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
		myGuildMemberInfo = guildData.GetGuildMemberData(value);
	}

	public GuildOperationBiz(bool _isInNotice)
	{
		guildOperation = Singleton<PersistentMgr>.Instance.GetInterface<IGuildOperation>();
		int value = Singleton<CharacterMgr>.Instance.PlayerId.Value;
		guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
		myGuildMemberInfo = guildData.GetGuildMemberData(value);
		isInNotice = _isInNotice;
	}

	public int GetCurGuildIconId()
	{
		return guildData.GetGuildBaseData().Icon;
	}

	public string GetNotice()
	{
		return guildData.GetGuildBaseData().Notice;
	}

	public string GetDeclaration()
	{
		return guildData.GetGuildBaseData().Declaration;
	}

	/// <summary>
	/// The same-name and diamond-cost checks return at once with their own prompt. The length and
	/// blocked-word checks each show a tip and only clear the result, so both tips can appear
	/// together. Permission from CanChangeBaseInfo is the starting value.
	/// </summary>
	private bool CanModifyGuildName(string _guildName)
	{
		int guildRenameCost = Singleton<GeneralDefine>.Instance.GuildRenameCost;
		int currency = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
		if (guildData.GetGuildBaseData().Name == _guildName)
		{
			GameMessage.TipsMessage("名字不能与原来的相同");
			return false;
		}
		if (guildRenameCost > currency)
		{
			Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Diamond);
			return false;
		}
		bool canModify = myGuildMemberInfo.CanChangeBaseInfo();
		// Length is measured in bytes by StringUtil and compared against both the GeneralDefine
		// maximum and minimum.
		int nameByteLength = StringUtil.CalculateStringByteLength(_guildName);
		if (nameByteLength > Singleton<GeneralDefine>.Instance.GuildNameByteMaxLimit || Singleton<GeneralDefine>.Instance.GuildNameByteMinLimit > nameByteLength)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("GuildNameLengthError"));
			canModify = false;
		}
		if (StringUtil.IsInBlockedWords(_guildName))
		{
			GameMessage.TipsMessage(GameMessage.GetLang("GuildNameInvalidate"));
			canModify = false;
		}
		return canModify;
	}

	/// <summary>
	/// These Modify methods return false in every case. Whether the change happened is only
	/// reported through _callback, and that is never called when the check fails.
	/// </summary>
	public bool ModifyGuildName(string _name, Action<bool> _callback)
	{
		if (CanModifyGuildName(_name))
		{
			GuildOperation.SetGuildName(_name, _callback);
		}
		return false;
	}

	public bool ModifyGuildIcon(int _id, Action<bool> _callback)
	{
		if (myGuildMemberInfo.CanChangeBaseInfo())
		{
			GuildOperation.SetGuildIcon(_id, _callback);
		}
		return false;
	}

	public bool ModifyGuildNotice(string _notice, Action<bool> _callback)
	{
		if (myGuildMemberInfo.CanEditGuildNotice())
		{
			GuildOperation.SetGuildNotice(_notice, _callback);
		}
		return false;
	}

	public bool ModifyGuildDeclaration(string _declaration, Action<bool> _callback)
	{
		if (myGuildMemberInfo.CanEditGuildDeclaration())
		{
			GuildOperation.SetGuildDeclaration(_declaration, _callback);
		}
		return false;
	}

	public bool ModifyGuildRequirement(JoinRequirement _requirement, Action<bool> _callback)
	{
		if (myGuildMemberInfo.CanEditRequirement())
		{
			GuildOperation.SetJoinRequirement(_requirement.level, _requirement.power, _callback);
		}
		return false;
	}

	/// <summary>
	/// Stores a single UI callback; a repeat call before the reply replaces it.
	/// </summary>
	public void RequestJoinList(Action<bool> _uiCallback)
	{
		requestJoinListCallBack = _uiCallback;
		GuildOperation.RequestJoinRequest(QueryJoinListCallback);
	}

	private void QueryJoinListCallback(bool _ok)
	{
		if (requestJoinListCallBack != null)
		{
			requestJoinListCallBack(_ok);
		}
	}

	/// <summary>
	/// Accept, refuse and batch refuse hand the UI callback straight to IGuildOperation.
	/// </summary>
	public void PassJoinRequest(int _playerInstId, Action<bool> _uiCallback)
	{
		GuildOperation.AcceptJoin(_playerInstId, _uiCallback);
	}

	public void RefuseJoinRequest(int _playerInstId, Action<bool> _uiCallback)
	{
		GuildOperation.RefuseJoin(_playerInstId, _uiCallback);
	}

	public void BatchRefuseJoinRequest(Action<bool> _uiCallback)
	{
		GuildOperation.BatchRefuseJoin(_uiCallback);
	}

	public static void OpenWinModifyGuildName()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin");
		GuildOperationBiz data = new GuildOperationBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("GuildRenameWin", data);
	}

	public static void OpenWinModifyGuildJobName()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin");
		GuildJobRenameBiz data = new GuildJobRenameBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("GuildJobRenameWin", data);
	}

	public static void OpenWinModifyGuildIcon()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin");
		GuildOperationBiz data = new GuildOperationBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("GuildIconChangeWin", data);
	}

	public static void OpenWinModifyGuildNotice()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin");
		GuildOperationBiz data = new GuildOperationBiz(_isInNotice: true);
		Singleton<UIWindowController>.Instance.OpenWindow("GuildTextEditWin", data);
	}

	public static void OpenWinJoinGuildList()
	{
	}

	public static void OpenWinJoinRequirement()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin");
		GuildOperationBiz data = new GuildOperationBiz();
		Singleton<UIWindowController>.Instance.OpenWindow("GuildlimitEditWin", data);
	}

	public static void OpenWinGuildDecleration()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("GuildManagementHingeWin");
		GuildOperationBiz data = new GuildOperationBiz(_isInNotice: false);
		Singleton<UIWindowController>.Instance.OpenWindow("GuildTextEditWin", data);
	}
}
