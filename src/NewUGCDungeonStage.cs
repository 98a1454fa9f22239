/*
 * Loads and runs the UGC castle stage. DoLogicLoad loads the dungeon, picks the player's own map
 * or the current opponent's, and has the battle manager lay out the field and buildings. In View
 * mode it stops there and opens the edit or view window. Otherwise it places the attacking hero,
 * sets up monster cards and global skills, opens the battle windows and starts the fight. The
 * battle manager's pass or fail message arrives through OnDungeonPass or OnDungeonFail, which
 * report the result to the server once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetClient;

/// <summary>
/// The dungeon stage of a UGC castle battle: a dungeon whose map, buildings and monster cards come
/// from the UGC map, run by NewUGCBattleManager.
/// </summary>
public class NewUGCDungeonStage : DungeonStage
{
    /// <summary>
    /// 进入UGC场景的方式：浏览基地，掠夺(与其他玩家对战)，或换完队伍回到已在打的对战
    /// </summary>
    public enum StageMode
    {
        View,
        Rob,
        PlayerBattle
    }

    public static class EMode
    {
        public const StageMode PlayerBattle = StageMode.PlayerBattle;
    }

    /// <summary>
    /// Static and read during DoLogicLoad, so it must be set before the stage loads. Any value
    /// other than View takes the battle path.
    /// </summary>
    public static StageMode Mode = StageMode.View;

    /// <summary>
    /// 新手引导进行到的阶段，引导地图按它加载
    /// </summary>
    public static int CurrentGuidePhase = 0;

    /// <summary>
    /// 换完队伍回到已开始的战斗
    /// </summary>
    public void ContinueFight()
    {
        NewUGCBattleManager battleMgr = BattleMgr as NewUGCBattleManager;
        // A battle already Over is not restarted.
        if (battleMgr != null && battleMgr.battlePhase != NewUGCBattleManager.BattlePhase.Over)
        {
            battleMgr.StartFight();
        }
    }

    // 战斗结果只上报一次
    private bool mIsResultSent = false;

    /// <summary>
    /// 先加载关卡和地图上的建筑；浏览模式到此为止，掠夺模式再放入进攻方英雄、怪物卡和全局技能后开战
    /// </summary>
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // Both loads must finish first, since BattleMgr and the map are used right after.
        yield return StartCoroutine(DoDungeonLoad(onProgress));
        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        NewUGCBattleManager battleMgr = BattleMgr as NewUGCBattleManager;
        UGCMapModel mapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        // An owner camp loads the player's own map; any other camp attribute loads the current
        // opponent's.
        UGCBuildingMapInfo mapInfo = Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr == UGCCampAttr.owner
            ? mapModel.GetMyBattleMapInfo() : mapModel.GetCurOpponentBattleMapInfo();
        battleMgr.InitUGCBattle(Singleton<LocalAssetMgr>.Instance.Load_UGCConfigs(), mapInfo);
        battleMgr.CreateBuildings();
        onProgress(80);

        if (Mode == StageMode.View)
        {
            MsgSender.SendMsg(SendType.DungeonLoadFinished);
            // 镜头从第一个视点看地图
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.ResetState();
            // 自己的基地进入编辑，别人的基地只能浏览
            UGCCastleEditMgr editMgr = Singleton<UGCCastleEditMgr>.Instance;
            string winName = editMgr.UgcCampAttr == UGCCampAttr.owner ? typeof(UGCPlayerEditWin).Name : typeof(UGCViewOpponentWin).Name;
            Singleton<UIWindowController>.Instance.OpenWindow(winName, editMgr.UgcBiz);
            // No hero, monster cards or fight are created in View mode.
            yield break;
        }

        // The hero is placed before the fight starts; it uses attackStrongHold, which
        // InitUGCBattle has just set.
        DoLoadPlayer();
        battleMgr.MonsterCardManager = new NewUGCMonsterCardManager(mapModel);
        battleMgr.MonsterCardManager.Initialize();
        Singleton<UGCGlobalSkillMgr>.Instance.Init(mapModel.GetAtkInUsedSkillRefDataIdList());
        onProgress(88);

        MsgSender.SendMsg(SendType.DungeonLoadFinished);
        BattleBegin();
        Singleton<UIWindowController>.Instance.OpenWindow(typeof(UGCBattleWin).Name, new UGCBattleBiz(battleMgr, battleMgr.MonsterCardManager, mapModel));
        Singleton<UIWindowController>.Instance.OpenWindow(typeof(UGCBattleMiniMapWin).Name, new UGCBattleMiniMapBiz());
        // Started last, after the windows open, so the countdown begins once everything is in
        // place.
        battleMgr.StartFight();
    }

    /// <summary>
    /// 进攻队伍的第一个英雄为主角，站在进攻方大本营
    /// </summary>
    public void DoLoadPlayer()
    {
        NewUGCBattleManager battleMgr = BattleMgr as NewUGCBattleManager;
        int teamId = DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker);
        List<int> unitList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId).HeroList;
        // With an empty attacking team, no hero is added and the battle runs without one.
        if (unitList.Count == 0)
        {
            return;
        }
        // Only the team's first hero becomes an actor.
        ActorInfo actorInfo = ActorInfo.CreateActor(GenerateActorInstId(), unitList[0], false, true);
        if (actorInfo == null)
        {
            return;
        }
        BattleMgr.AddActor(actorInfo, (int)EFighterType.Attacker, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(actorInfo.InstId, actorInfo.Refdata.Id);
        actorInfo.InitBattleProperties(-1, -1, -1, -1, false);
        actorInfo.Actor.Position = battleMgr.attackStrongHold;
        actorInfo.Actor.EnableAIControl(false);
        // 主角登记到玩家队伍，开战时由它接收输入
        Singleton<PlayerMgr>.Instance.PlayerInfo.AddTeamHero(new TeamMateInfo(actorInfo));
        Singleton<PlayerMgr>.Instance.PlayerInfo.SetLeaderHero(actorInfo.InstId);
        // Keyed by ref data id, not instance id, matching the battle manager's dictionaries.
        battleMgr.actorIdToIsRevive[actorInfo.Refdata.Id] = false;
        battleMgr.actorIdToReviviTime[actorInfo.Refdata.Id] = 0f;
    }

    protected override void OnDungeonPass(params object[] _objs)
    {
        IsCompleted.Value = true;
        SendUGCResult(true);
    }

    protected override void OnDungeonFail(params object[] _objs)
    {
        IsFailure.Value = true;
        SendUGCResult(false);
    }

    /// <summary>
    /// 上报掠夺结果，服务器确认后打开结算界面
    /// </summary>
    private void SendUGCResult(bool _isWin)
    {
        // Pass and fail both end up here; the flag stops a second report.
        if (mIsResultSent)
        {
            return;
        }
        mIsResultSent = true;
        string fightRecord = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().GetAtkOppStrZ();
        System.Action<ProtoSend, ProtoRecv> handler = (send, recv) =>
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            // Runs on the server's answer; every window closes before the result window opens.
            Singleton<UIWindowController>.Instance.OpenWindow(_isWin ? "UGCBattleWinWin" : "BattleFailureWin", null);
        };
        if (_isWin)
        {
            ProtoSender.Send_UGCAttackOpponentWin(fightRecord, handler);
        }
        else
        {
            ProtoSender.Send_UGCAttackOpponentLose(fightRecord, handler);
        }
    }
}
