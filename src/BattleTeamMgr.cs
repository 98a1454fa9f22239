/*
 * Keeps a singleton registry of BattleTeamBiz rosters keyed by dungeon team id and creates each
 * roster on first lookup. It relays each roster's add and remove notices as AddHeroEvent and
 * RemoveHeroEvent. SetDungeonTeam turns a stored roster into ushort hero ids and sends it to the
 * server. The response handler then reports success or failure through one stored callback and
 * clears IsEditorTeam on success. UnInit drops every roster.
 */
using NetClient;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class BattleTeamMgr : Singleton<BattleTeamMgr>
{
    public delegate void BattleTeamEditHandler(int _dungeonTeamId, int actorId);
    public event BattleTeamEditHandler AddHeroEvent;
    public event BattleTeamEditHandler RemoveHeroEvent;
    
    const string MODEL_PREFIX = "Race_";

    List<BattleTeamBiz> battleTeamList = new List<BattleTeamBiz>();

    public bool IsEditorTeam = false;

    List<int> allHeroList = new List<int>();
    /// <summary>
    /// Rebuilt from HeroModule on every read and returns the same reused list instance, so a caller
    /// holding it will see it cleared and refilled by the next read.
    /// </summary>
    public List<int> AllHeroList
    {
        get
        {
            allHeroList.Clear();
            List<HeroModule.BoHero> boHeroList = HeroModule.BizHero.GetBoHeroList(true, false);

            for (int i = 0; i < boHeroList.Count; i++)
            {
                allHeroList.Add(boHeroList[i].id);
            }

            return allHeroList;
        }
    }

    /// <summary>
    /// true:组合技，右边栏组排序。false:主角，右侧栏组排序
    /// </summary>
    public bool isComboSet = false;
    /// <summary>
    /// 组合技或主角组合编号
    /// </summary>
    public int[] Curgrop;
    /// <summary>
    /// 组合技组别，若重组需刷新8个角色组合技
    /// </summary>
    public ReactiveProperty<int> CurComboGrop = new ReactiveProperty<int>();

    /// <summary>
    /// Looks up the team or creates it: an unknown id makes a new team bound to this manager. The
    /// method never returns null, and the list holds at most one team per id.
    /// </summary>
    public BattleTeamBiz GetBattleTeamBiz(int _dungeonTeamId)
    {
        for (int i = 0; i < battleTeamList.Count; i++)
        {
            if (battleTeamList[i].DungeonTeamId == _dungeonTeamId)
            {
                return battleTeamList[i];
            }
        }

        BattleTeamBiz _teamBiz = new BattleTeamBiz(this, _dungeonTeamId);
        battleTeamList.Add(_teamBiz);
        return _teamBiz;
    }

    /// <summary>
    /// 返回包含多个队伍的List，以用于队伍切换
    /// </summary>
    /// <returns></returns>
    public List<BattleTeamBiz> GetAllBattleTeamBiz()
    {
        return battleTeamList;
    }

    /// <summary>
    /// Called by BattleTeamBiz after it has changed its list; it does nothing when no handler is
    /// subscribed.
    /// </summary>
    public void BroadCastAddHeroMsg(int _dungeonTeamId, int _actorId)
    {
        if (AddHeroEvent != null)
        {
            AddHeroEvent(_dungeonTeamId, _actorId);
        }
    }

    public void BroadCastRemoveHeroMsg(int _dungeonTeamId, int _actorId)
    {
        if (RemoveHeroEvent != null)
        {
            RemoveHeroEvent(_dungeonTeamId, _actorId);
        }
    }

    System.Action<bool> setDungeonTeamCallBack;
    bool IsSave;
    public void SetDungeonTeam(EDungeonType _type, EDungeonTeamType _teamType, Action<bool> _callBack)
    {
        BattleTeamBiz _curDyn = GetBattleTeamBiz(DungeonTeamIds.Get(_type, _teamType));
        // IsSave is set before the empty check, so it changes even when no request is sent.
        IsSave = _teamType == EDungeonTeamType.Defender;
        // An empty team sends nothing, and the callback is never invoked, not even with false.
        if (_curDyn.HeroList.Count == 0)
        {
            return;
        }

        // Only one callback is kept; a second call before the response replaces it, and the
        // response invokes the latest one.
        setDungeonTeamCallBack = _callBack;

        List<ushort> _tmpHeroIds = new List<ushort>();
        for (int i = 0; i < _curDyn.HeroList.Count; i++)
        {
            // Hero ids are narrowed to ushort for the request.
            _tmpHeroIds.Add((ushort)_curDyn.HeroList[i]);
        }

        ProtoSender.Send_SetDungeonTeam(_type, _teamType, DungeonTeamIds.Get(_type, _teamType), _tmpHeroIds, OnResp_SetDungeonTeam);
    }

    //-------------------阵容设置模块------------------------//

    public void UnInit()
    {
        battleTeamList.Clear();
    }

    private void OnResp_SetDungeonTeam(ProtoSend _protoSend, ProtoRecv _protoRecv,
        EDungeonType _type, EDungeonTeamType teamType, int _dungeonTeamId, List<ushort> _tmpHeroIds)
    {
        // Any InCode other than OpOk or OpNg leaves the callback uncalled.
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                {
                    if (setDungeonTeamCallBack != null) setDungeonTeamCallBack(false);
                    CatDebugger.Log("队伍保存失败");
                    break;
                }
            case InCodes.OpOk:
                {
                    Singleton<BattleTeamMgr>.Instance.IsEditorTeam = false;

                    if (setDungeonTeamCallBack != null) setDungeonTeamCallBack(true);
                    break;
                }
            default:
                break;
        }
    }
}
