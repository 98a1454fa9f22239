/*
 * Gates and launches the game modes offered by the selection window. OpenPlayMode first asks
 * IsOpen, which compares the team level with TeamLevelNeed from a RefFunctionOpen row chosen per
 * mode. A locked mode gets a tip from ShowMessage, built from the same row, so the row ids in both
 * switches have to stay in step. An unlocked mode either closes all windows and opens its screen
 * at once, or sends a request whose callback opens the screen only on success. CheckRedPoingt
 * derives each card's red dot from the relevant model or stage state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayModeSelectionBiz {
	
	/// <summary>
	/// A locked mode only shows its unlock tip and returns before any window is closed.
	/// </summary>
	public void OpenPlayMode(PlayModeType _type)
	{
		if (!IsOpen(_type))
		{
			ShowMessage(_type);
			return;
		}

		switch (_type)
		{
			// The opponent list is requested without waiting for a reply, and ArenaBgWin opens
			// straight away.
			case PlayModeType.asyncArena:
				Singleton<UIWindowController>.Instance.CloseAllWindow();
				var interArena	= Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
				interArena.RequestOpponentList();
				Singleton<UIWindowController>.Instance.OpenWindow("ArenaBgWin");
				break;
			case PlayModeType.boss:
				// The boss window is opened later, in QueryBossProgressCallBack, once the progress
				// query answers.
				Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>().RequestQueryBossProgress(QueryBossProgressCallBack);
				break;
			case PlayModeType.trial:
				Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>().RequestTrialDailyActivity(RequestTrialDailyCallBack);
				break;
			case PlayModeType.rob:
				RobBiz robBiz = new RobBiz();
				// The same RobBiz instance that fetched the shard owner list is handed to RobWin.
				// On failure nothing is closed or opened.
				robBiz.GetShardOwnerListReq((bool _ok) =>
				{
					if (_ok)
					{
						Singleton<UIWindowController>.Instance.CloseAllWindow();
						Singleton<UIWindowController>.Instance.OpenWindow("RobWin", _windowBiz:robBiz);
					}
				});
				break;
			case PlayModeType.tower:
				Singleton<UIWindowController>.Instance.CloseAllWindow();
				TowerBiz.OpenTowerWin();
				break;
            case PlayModeType.duelist:
                // Here the closing of all windows is passed as a callback, so it happens whenever
                // DuelistMainBiz invokes it rather than before the call.
                DuelistMainBiz.OpenDuelistMainWin(() =>
                {
                    Singleton<UIWindowController>.Instance.CloseAllWindow();
                });
                break;
		}
	}

	/// <summary>
	/// 某个游戏模式是否解锁
	/// </summary>
	/// <returns><c>true</c> if this instance is open the specified _type; otherwise, <c>false</c>.</returns>
	/// <param name="_type">Type.</param>
	public bool IsOpen(PlayModeType _type)
	{
		// Each mode unlocks once the team level reaches the row's TeamLevelNeed; a value below it
		// returns false. For example, with TeamLevelNeed 20, level 19 is locked and level 20 is
		// open. A type not listed falls to default and counts as unlocked.
		switch (_type)
		{
			case PlayModeType.asyncArena:
				if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(13).TeamLevelNeed)
				{
					return false;
				}

				break;
			case PlayModeType.boss:
				if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(28).TeamLevelNeed)
				{
					return false;
				}

				break;
			case PlayModeType.trial:
				if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(36).TeamLevelNeed)
				{
					return false;
				}

				break;
			case PlayModeType.rob:
				if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(45).TeamLevelNeed)
				{
					return false;
				}
				break;
			case PlayModeType.tower:
				if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(35).TeamLevelNeed)
				{
					return false;
				}
				break;
            case PlayModeType.duelist:
                if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(44).TeamLevelNeed)
                {
                    return false;
                }
                break;
			default:
				break;
		}
		return true;
	}

	private void ShowMessage(PlayModeType _type)
	{
		switch (_type)
		{
			// Only the arena uses its own language key. The other modes share
			// GamePlayModeUnlockLevel, each formatted with its own row's required level.
			case PlayModeType.asyncArena:
				GameMessage.TipsMessage(string.Format(GameMessage.GetLang("AsyncArenaUnlockTips"), RefFunctionOpen.GetRefData(13).TeamLevelNeed), 200f, 1f);
				break;
			case PlayModeType.boss:
				GameMessage.TipsMessage(string.Format(GameMessage.GetLang("GamePlayModeUnlockLevel"), RefFunctionOpen.GetRefData(28).TeamLevelNeed), 200f, 1f);
				break;
			case PlayModeType.trial:
				GameMessage.TipsMessage(string.Format(GameMessage.GetLang("GamePlayModeUnlockLevel"), RefFunctionOpen.GetRefData(36).TeamLevelNeed), 200f, 1f);
				break;
			case PlayModeType.rob:
				GameMessage.TipsMessage(string.Format(GameMessage.GetLang("GamePlayModeUnlockLevel"), RefFunctionOpen.GetRefData(45).TeamLevelNeed), 200f, 1f);
				break;
			case PlayModeType.tower:
				GameMessage.TipsMessage(string.Format(GameMessage.GetLang("GamePlayModeUnlockLevel"), RefFunctionOpen.GetRefData(35).TeamLevelNeed), 200f, 1f);
				break;
            case PlayModeType.duelist:
                GameMessage.TipsMessage(string.Format(GameMessage.GetLang("GamePlayModeUnlockLevel"), RefFunctionOpen.GetRefData(44).TeamLevelNeed), 200f, 1f);
                break;
			default:
				break;
		}
	}

	public bool CheckRedPoingt(PlayModeType _type)
	{
		// The arena, rob and duelist modes never light a red dot; they fall through with result
		// still false.
		bool result = false;

		switch (_type)
		{
			case PlayModeType.asyncArena:
				break;
			case PlayModeType.boss:
				// The boss dot is lit while the model's bossRankAwardFlag is above zero.
				result = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>().bossRankAwardFlag > 0;
				break;
			case PlayModeType.trial:
				ITrialModel _model = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
				result = _model.GetRedPointFlag();
			break;
			case PlayModeType.rob:
				break;
			case PlayModeType.tower:
				// The tower dot reads the current stage as a MainStage. Either sweeping or a stars
				// reward being available lights it.
				MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
				bool isCanSweepTower = stage.TowerRedPoint.TowerRedPointSweep.Value;
				bool isCanRewardOfStars = stage.TowerRedPoint.TowerRedPointStarsReward.Value;
				if(isCanSweepTower || isCanRewardOfStars){
					result = true;
				}
				break;
			case PlayModeType.duelist:
				break;
		}
		return result;
	}

	private void QueryBossProgressCallBack(bool _isOK,List<BIProgress> _progressList)
	{
		// On success all windows close and BossInvadeInfoWin opens with a BossInvadeInfoBiz built
		// from the returned progress list. On failure only a tip is shown and the current windows
		// stay.
		if (_isOK)
		{
			Singleton<UIWindowController>.Instance.CloseAllWindow();
			BossInvadeModel bossModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
			BossInvadeInfoBiz infoBiz = new BossInvadeInfoBiz(_progressList);
			Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeInfoWin", _windowBiz:infoBiz);
		}
		else
		{
			GameMessage.TipsMessage("请求BOSS进度失败!", 200f, 1f);
		}
	}

	private void RequestTrialDailyCallBack( bool _isOK)
	{
		// If the request fails, no tip is shown and the selection window stays open.
		if( _isOK )
		{
			Singleton<UIWindowController>.Instance.CloseAllWindow();
			Singleton<UIWindowController>.Instance.OpenWindow("TrialsSelectionWin");
		}
	}
}
