/*
 * Client-side store and network layer for trials. Each Request or Send method saves its callback
 * in the single requestCallBack field, builds a protocol message and sends it through
 * LogicSession. The matching reply handler unpacks the OK payload into the model, reports success
 * or failure to that callback, and then clears it. Daily activity replies fill trialClientList
 * with the remaining attempts for each trial type. Difficulty queries rebuild curTrialdataList for
 * curTrialType and open the info window. Win and sweep replies spend attempts and recompute the
 * red-point flag.
 */
using NetClient;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class TrialModel : IPersistent, ITrialModel
{
	/// <summary>
	/// Only one callback is held at a time. Starting a second request before the first reply
	/// arrives replaces it: the first reply is then reported to the newer caller, and the second
	/// reply finds null.
	/// </summary>
	private Action<bool> requestCallBack;

	private List<TrialClient> trialClientList = new List<TrialClient>();

	private List<TrialData> curTrialdataList = new List<TrialData>();

	private ETrialType curTrialType = ETrialType.bleeding;

	/// <summary>
	/// Set through SetCurTrialId. RequestTrialBeginFight sends it, and the win reply uses it to
	/// find the entry to update.
	/// </summary>
	private int currentFightTrialId;

	private ReactiveProperty<bool> redPointFlag = new ReactiveProperty<bool>();

	/// <summary>
	/// The total kills from the last SendTrialFightWinInfo call, which ProcessTrialFightWin reads.
	/// </summary>
	private int value;

	public TrialModel()
	{
	}

	public void Init()
	{
	}

	public ReactiveProperty<bool> GetRedPointFlagReactiveProperty()
	{
		return this.redPointFlag;
	}

	/// <summary>
	/// Writing the ReactiveProperty notifies its subscribers when the value changes.
	/// </summary>
	public void SetRedPointFlag(bool _value)
	{
		this.redPointFlag.Value = _value;
	}

	public bool GetRedPointFlag()
	{
		return this.redPointFlag.Value;
	}

	public int GetCurTrialId()
	{
		return this.currentFightTrialId;
	}

	public void SetCurTrialId(int _id)
	{
		this.currentFightTrialId = _id;
	}

	public List<TrialClient> GetTrialClientList()
	{
		// Returns a new list, so callers can add or remove entries without changing the model's
		// list.
		List<TrialClient> result = new List<TrialClient>();
		result.AddRange(this.trialClientList);
		return result;
	}

	public List<TrialData> GetCurTrialdataList()
	{
		List<TrialData> result = new List<TrialData>();
		result.AddRange(this.curTrialdataList);
		return result;
	}

	public int GetCanUseTrialId()
	{
		// Returns the type of the first trial that has attempts left. Returns 0 when none has any
		// or the list is empty.
		int trialType = 0;
		for (int i = 0; i < this.trialClientList.Count; i++)
		{
			if (this.trialClientList[i]._times > 0)
			{
				trialType = (int)this.trialClientList[i]._type;
				break;
			}
		}
		return trialType;
	}

	public void RequestTrialDailyActivity(Action<bool> _requestTrialDailyActivityCallBack)
	{
		this.requestCallBack = _requestTrialDailyActivityCallBack;
		TrialQueryDailyActivity protoBody = new TrialQueryDailyActivity();
		ProtoSend sendMsg = new ProtoSend(OutCodes.TrialQueryDailyActivity, MessageType.Request, 122, protoBody, true);
		LogicSession.Instance.Send(sendMsg, new Action<ProtoSend, ProtoRecv>(this.OnTrialDailyActivityCallBack), false);
	}

	private void OnTrialDailyActivityCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		bool success = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.TrialQueryDailyActivityOk:
		{
			TrialQueryDailyActivityOk trialQueryDailyActivityOk = new TrialQueryDailyActivityOk();
			_protoRecv.UnPack<TrialQueryDailyActivityOk>(trialQueryDailyActivityOk);
			// Any reply code other than the OK code or OpNg leaves success true, so the caller is told
			// the request succeeded.
			this.ProcessTrialDailyActivity(trialQueryDailyActivityOk._trials);
			break;
		}
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TrialQueryDailyActivityOk failure!", 200f, 1f);
			success = false;
			break;
		}
		if (this.requestCallBack != null)
		{
			this.requestCallBack(success);
		}
		this.requestCallBack = null;
	}

	public void RequestTrialQueryDifficultyInfo(byte triaType, Action<bool> _requestTrialQueryDifficultyInfoCallBack)
	{
		this.requestCallBack = _requestTrialQueryDifficultyInfoCallBack;
		// curTrialType is stored before sending so that CreateTrialData builds entries for this
		// type when the reply arrives. Any other type value sends nothing, and the callback stays
		// stored.
		this.curTrialType = (ETrialType)triaType;
		switch ((ETrialType)triaType)
		{
		case ETrialType.physOnly:
		case ETrialType.magicOnly:
		{
			TrialQueryGradeKillsProgress trialQueryGradeKillsProgress = new TrialQueryGradeKillsProgress();
			trialQueryGradeKillsProgress._type = triaType;
			ProtoSend sendMsg = new ProtoSend(OutCodes.TrialQueryGradeKillsProgress, MessageType.Request, 122, trialQueryGradeKillsProgress, true);
			LogicSession.Instance.Send(sendMsg, new Action<ProtoSend, ProtoRecv>(this.OnTrialQueryDifficultyGradeKillsInfoCallBack), false);
			break;
		}
		case ETrialType.poison:
		case ETrialType.burning:
		case ETrialType.bleeding:
		case ETrialType.plague:
		{
			TrialQueryGradeStarProgress trialQueryGradeStarProgress = new TrialQueryGradeStarProgress();
			trialQueryGradeStarProgress._type = triaType;
			ProtoSend sendMsg = new ProtoSend(OutCodes.TrialQueryGradeStarProgress, MessageType.Request, 122, trialQueryGradeStarProgress, true);
			LogicSession.Instance.Send(sendMsg, new Action<ProtoSend, ProtoRecv>(this.OnTrialQueryDifficultyGradeStarInfoCallBack), false);
			break;
		}
		}
	}

	private void OnTrialQueryDifficultyGradeKillsInfoCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		bool success = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.TrialQueryGradeKillsProgressOk:
		{
			TrialQueryGradeKillsProgressOk trialQueryGradeKillsProgressOk = new TrialQueryGradeKillsProgressOk();
			_protoRecv.UnPack<TrialQueryGradeKillsProgressOk>(trialQueryGradeKillsProgressOk);
			this.ProcessTrialQueryDifficultyGradeKillsInfo(trialQueryGradeKillsProgressOk._grades);
			break;
		}
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TrialQueryGradeKillsProgressOk failure!", 200f, 1f);
			success = false;
			break;
		}
		if (this.requestCallBack != null)
		{
			this.requestCallBack(success);
		}
		this.requestCallBack = null;
	}

	private void OnTrialQueryDifficultyGradeStarInfoCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		bool success = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.TrialQueryGradeStarProgressOk:
		{
			TrialQueryGradeStarProgressOk trialQueryGradeStarProgressOk = new TrialQueryGradeStarProgressOk();
			_protoRecv.UnPack<TrialQueryGradeStarProgressOk>(trialQueryGradeStarProgressOk);
			this.ProcessTrialQueryDifficultyGradeStarInfo(trialQueryGradeStarProgressOk._grades);
			break;
		}
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TrialQueryGradeStarProgressOk failure!", 200f, 1f);
			success = false;
			break;
		}
		if (this.requestCallBack != null)
		{
			this.requestCallBack(success);
		}
		this.requestCallBack = null;
	}

	public void RequestTrialBeginFight(Action<bool> _requestTrialBeginFight = null)
	{
		this.requestCallBack = _requestTrialBeginFight;
		TrialBeginFight trialBeginFight = new TrialBeginFight();
		// The id is cast to ushort, so it has to be set and fit in 0-65535 before this is called.
		trialBeginFight._trial_id = (ushort)this.currentFightTrialId;
		ProtoSend sendMsg = new ProtoSend(OutCodes.TrialBeginFight, MessageType.Request, 122, trialBeginFight, true);
		LogicSession.Instance.Send(sendMsg, new Action<ProtoSend, ProtoRecv>(this.OnTrialBeginFightCallBack), false);
	}

	public void OnTrialBeginFightCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		bool success = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.OpOk:
			// On OpOk, the dungeon for the current trial's level is loaded before the callback
			// runs.
			DungeonStage.LoadDungeon(RefTrial.GetRefdata(this.currentFightTrialId).levelID, null, null);
			break;
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TrialBeginFight failure!", 200f, 1f);
			success = false;
			break;
		}
		if (this.requestCallBack != null)
		{
			this.requestCallBack(success);
		}
		this.requestCallBack = null;
	}

	public void SendTrialFightWinInfo(int _kill_mob, int _kill_elite, int _kill_boss, Action<bool> _sendTrialFightWinInfoCallBack, bool _isStarLevel, List<PlayerBattleData> _battleData)
	{
		this.requestCallBack = _sendTrialFightWinInfoCallBack;
		TrialFightWin2 trialFightWin = new TrialFightWin2();
		// Star levels report only the mob count, under result type 11. Other levels report mobs,
		// elites and bosses as types 1, 2 and 3.
		if (_isStarLevel)
		{
			TriaResult triaResult = new TriaResult();
			triaResult._type = 11;
			// The byte cast keeps only the low eight bits, so a count of 300 is sent as 44.
			triaResult._num = (byte)_kill_mob;
			trialFightWin._res.Add(triaResult);
		}
		else
		{
			TriaResult mobResult = new TriaResult();
			mobResult._type = 1;
			mobResult._num = (byte)_kill_mob;
			TriaResult eliteResult = new TriaResult();
			eliteResult._type = 2;
			eliteResult._num = (byte)_kill_elite;
			TriaResult bossResult = new TriaResult();
			bossResult._type = 3;
			bossResult._num = (byte)_kill_boss;
			trialFightWin._res.Add(mobResult);
			trialFightWin._res.Add(eliteResult);
			trialFightWin._res.Add(bossResult);
		}
		// value is the sum of all three counts in both branches. ProcessTrialFightWin later stores
		// it as the entry's killNum or star.
		this.value = _kill_mob + _kill_elite + _kill_boss;
		int recordCount = Mathf.Min(_battleData.Count, 3);
		// Appends at most the first three entries as actorId,damage, with a semicolon between
		// entries. For example, (7, 120) and (9, 80) add 7,120;9,80.
		for (int i = 1; i <= recordCount; i++)
		{
			trialFightWin._record = trialFightWin._record + _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
			if (i != recordCount)
			{
				trialFightWin._record += ";";
			}
		}
		CatDebugger.LogWarning(string.Concat(new object[]
		{
			"试炼 : 普通",
			_kill_mob,
			"精英",
			_kill_elite,
			"Boss",
			_kill_boss
		}));
		CatDebugger.LogWarning("战斗数据 : " + trialFightWin._record);
		ProtoSend sendMsg = new ProtoSend(OutCodes.TrialFightWin2, MessageType.Request, 122, trialFightWin, true);
		LogicSession.Instance.Send(sendMsg, new Action<ProtoSend, ProtoRecv>(this.onTrialFightWinCallBack), false);
	}

	public void onTrialFightWinCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		bool success = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.TrialFightWin2Ok:
		{
			TrialFightWin2Ok trialFightWin2Ok = new TrialFightWin2Ok();
			_protoRecv.UnPack<TrialFightWin2Ok>(trialFightWin2Ok);
			this.ProcessTrialFightWin(trialFightWin2Ok._rewards, trialFightWin2Ok._left_time);
			// The settlement window is built from the full reply after the model has been updated.
			BattleSettlementWinbiz userData = new BattleSettlementWinbiz(trialFightWin2Ok);
			Singleton<UIWindowController>.Instance.OpenWindow("BattleSettlementWin", userData, null);
			break;
		}
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TrialFightWinOk failure!", 200f, 1f);
			success = false;
			break;
		}
		if (this.requestCallBack != null)
		{
			this.requestCallBack(success);
		}
		this.requestCallBack = null;
	}

	public void SendTrialFightLoseInfo(Action<bool> _sendTrialFightLoseInfoCallBack, List<PlayerBattleData> _battleData)
	{
		this.requestCallBack = _sendTrialFightLoseInfoCallBack;
		TrialFightLose2 trialFightLose = new TrialFightLose2();
		// Uses the same record format as the win report: up to three actorId,damage pairs
		// separated by semicolons.
		int recordCount = Mathf.Min(_battleData.Count, 3);
		for (int i = 1; i <= recordCount; i++)
		{
			trialFightLose._record = trialFightLose._record + _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
			if (i != recordCount)
			{
				trialFightLose._record += ";";
			}
		}
		CatDebugger.LogWarning("战斗数据 : " + trialFightLose._record);
		ProtoSend sendMsg = new ProtoSend(OutCodes.TrialFightLose2, MessageType.Request, 122, trialFightLose, true);
		LogicSession.Instance.Send(sendMsg, new Action<ProtoSend, ProtoRecv>(this.onTrialFightLoseCallBack), false);
	}

	public void onTrialFightLoseCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		bool success = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.OpOk:
			this.ProcessTrialFightLose();
			break;
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request onTrialFightLoseCallBack failure!", 200f, 1f);
			success = false;
			break;
		}
		if (this.requestCallBack != null)
		{
			this.requestCallBack(success);
		}
		this.requestCallBack = null;
	}

	public void SendTrialQuerySweep(ushort _trialId, byte times, Action<bool> _sendTrialQuerySweepCallBack)
	{
		this.requestCallBack = _sendTrialQuerySweepCallBack;
		TrialQuerySweep2 trialQuerySweep = new TrialQuerySweep2();
		trialQuerySweep._trial_id = _trialId;
		trialQuerySweep._times = times;
		ProtoSend sendMsg = new ProtoSend(OutCodes.TrialQuerySweep2, MessageType.Request, 122, trialQuerySweep, true);
		LogicSession.Instance.Send(sendMsg, new Action<ProtoSend, ProtoRecv>(this.onTrialQuerySweepCallBack), false);
	}

	public void onTrialQuerySweepCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
	{
		bool success = true;
		switch (_protoRecv.InCode)
		{
		case InCodes.TrialQuerySweepOk:
		{
			TrialQuerySweepOk trialQuerySweepOk = new TrialQuerySweepOk();
			_protoRecv.UnPack<TrialQuerySweepOk>(trialQuerySweepOk);
			this.ProcessTrialQuerySweep(trialQuerySweepOk._rewards, trialQuerySweepOk._times);
			// After the attempts are spent, the swept rewards are shown and a TrialRushSuccess
			// message is broadcast.
			AwardReceiveBiz userData = new AwardReceiveBiz(trialQuerySweepOk._rewards._hero_set, trialQuerySweepOk._rewards._equip_set, trialQuerySweepOk._rewards._item_set, null);
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", userData, null);
			MsgSender.SendMsg(SendType.TrialRushSuccess, new object[0]);
			break;
		}
		case InCodes.OpNg:
			GameMessage.TipsMessage("Request TrialQuerySweepOk failure!", 200f, 1f);
			success = false;
			break;
		}
		if (this.requestCallBack != null)
		{
			this.requestCallBack(success);
		}
		this.requestCallBack = null;
	}

	private void ProcessTrialDailyActivity(List<TrialClient> trialInfo)
	{
		// The received list replaces the old one, so GetCanUseTrialId and CheckRedPoint read the
		// server values from here on.
		this.trialClientList.Clear();
		this.trialClientList = trialInfo;
	}

	private void ProcessTrialQueryDifficultyGradeKillsInfo(List<TrialGradeKillsClient> gradeKillsInfo)
	{
		this.CreateTrialData();
		// Each reported grade updates the entry with the matching trial id. Grades with no entry
		// in the rebuilt list, such as those past the locked difficulty, are dropped.
		for (int i = 0; i < gradeKillsInfo.Count; i++)
		{
			for (int j = 0; j < this.curTrialdataList.Count; j++)
			{
				if ((int)gradeKillsInfo[i]._trial_id == this.curTrialdataList[j].refData.id)
				{
					this.curTrialdataList[j].killNum = (int)gradeKillsInfo[i]._kills;
					this.curTrialdataList[j].power = (int)gradeKillsInfo[i]._power;
					break;
				}
			}
		}
		// The info window opens only after the list has been rebuilt and filled.
		Singleton<UIWindowController>.Instance.OpenWindow("TrialsInfoWin", null, null);
	}

	private void ProcessTrialQueryDifficultyGradeStarInfo(List<TrialGradeStarClient> gradeStarInfo)
	{
		// Matches entries the same way as the kills handler, but copies only star.
		this.CreateTrialData();
		for (int i = 0; i < gradeStarInfo.Count; i++)
		{
			for (int j = 0; j < this.curTrialdataList.Count; j++)
			{
				if ((int)gradeStarInfo[i]._trial_id == this.curTrialdataList[j].refData.id)
				{
					this.curTrialdataList[j].star = (int)gradeStarInfo[i]._star;
					break;
				}
			}
		}
		Singleton<UIWindowController>.Instance.OpenWindow("TrialsInfoWin", null, null);
	}

	private void CreateTrialData()
	{
		RefTrial refData = null;
		List<TrialData> list = new List<TrialData>();
		int i = 1;
		// Ids are the type value times 100 plus the difficulty. Difficulties are added as unlocked
		// until one has no row or needs a higher team level than the player has.
		for (; i <= RefTrialType.GetRefdata((int)this.curTrialType).difficultyNum; i++)
		{
			refData = RefTrial.GetRefdata((int)this.curTrialType * 100 + i);
			if (refData == null || refData.teamLevel > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
			{
				break;
			}
			list.Add(new TrialData((int)this.curTrialType * 100 + i, 0, 0, 0, true));
		}
		// i now points at the difficulty that stopped the loop, and if its row exists it is added
		// once as locked. When every difficulty is open, i is past difficultyNum and no locked
		// entry is added.
		if (i <= RefTrialType.GetRefdata((int)this.curTrialType).difficultyNum)
		{
			refData = RefTrial.GetRefdata((int)this.curTrialType * 100 + i);
			if (refData != null)
			{
				list.Add(new TrialData((int)this.curTrialType * 100 + i, 0, 0, 0, false));
			}
		}
		this.curTrialdataList.Clear();
		// Entries are stored hardest first. Example: a type value of 3 with five difficulties and
		// enough team level for three gives 304 (locked), 303, 302, 301.
		for (int j = list.Count - 1; j >= 0; j--)
		{
			this.curTrialdataList.Add(list[j]);
		}
	}

	private void ProcessTrialFightWin(GainItemBatch _rewards, byte _left_time)
	{
		// One attempt is taken from the entry for curTrialType, and other types are left
		// untouched.
		for (int i = 0; i < this.trialClientList.Count; i++)
		{
			if (this.trialClientList[i]._type == (byte)this.curTrialType)
			{
				this.trialClientList[i]._times -= 1;
				break;
			}
		}
		// physOnly and magicOnly store value as killNum; the other types store it as star. Either
		// way it goes on the entry whose id is currentFightTrialId.
		switch (this.curTrialType)
		{
		case ETrialType.physOnly:
		case ETrialType.magicOnly:
			for (int j = 0; j < this.curTrialdataList.Count; j++)
			{
				if (this.curTrialdataList[j].refData.id == this.currentFightTrialId)
				{
					this.curTrialdataList[j].killNum = this.value;
					break;
				}
			}
			break;
		case ETrialType.poison:
		case ETrialType.burning:
		case ETrialType.bleeding:
		case ETrialType.plague:
			for (int k = 0; k < this.curTrialdataList.Count; k++)
			{
				if (this.curTrialdataList[k].refData.id == this.currentFightTrialId)
				{
					this.curTrialdataList[k].star = this.value;
					break;
				}
			}
			break;
		}
		this.CheckRedPoint();
	}

	private void CheckRedPoint()
	{
		bool value = false;
		// The flag turns on if any trial type has a number of attempts other than zero. It turns
		// off when all are zero or the list is empty.
		for (int i = 0; i < this.trialClientList.Count; i++)
		{
			if (this.trialClientList[i]._times != 0)
			{
				this.redPointFlag.Value = true;
				return;
			}
		}
		this.redPointFlag.Value = value;
	}

	private void ProcessTrialFightLose()
	{
	}

	private void ProcessTrialQuerySweep(GainItemBatch _rewards, byte _times)
	{
		for (int i = 0; i < this.trialClientList.Count; i++)
		{
			if (this.trialClientList[i]._type == (byte)this.curTrialType)
			{
				// Spends as many attempts as the server reports swept in its reply.
				this.trialClientList[i]._times -= _times;
				break;
			}
		}
		this.CheckRedPoint();
	}
}
