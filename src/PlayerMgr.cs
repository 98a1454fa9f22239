/*
 * Singleton holding the local player's session state. This covers the fight server address, port,
 * token and ids, and the PlayerInfo with leader, second and third hero. It also holds the assist
 * players, the async enemy teams and the leader-swap positions. Init must run before PlayerInfo is
 * used: it clears old state, builds a fresh PlayerInfo and forwards its leader changes to
 * OnSetMainPlayer. The Set...Actor methods forward to the current dungeon stage's BattleMgr. The
 * CheckChane methods poll each frame until the swapped actors reach their targets.
 */
using System.Collections.Generic;
using UnityEngine;
using NetClient;

public class PlayerMgr : Singleton<PlayerMgr>
{
    public List<Player> AsyncEnemyTeam = new List<Player>();
    public ActionCallBack<Player> OnSetMainPlayer;
    public bool switchTeamMemberAllowable = true; //  切换助战玩家开关, 剧情要求此时不能切换助战玩家,剧情结束后打开

    public PlayerMgr()
    {
        AssisterPlayers = new List<PlayerInfo>(); 
        OnSetMainPlayer = new ActionCallBack<Player>();
    }

    public string FightServerAddr
    { 
        get;
        set;
    }

    public ushort FightServerPort
    {
        get;
        set;
    }

    public string FightToken
    {
        get;
        set;
    }

    public uint FightId
    {
        get;
        set;
    }

    public byte IdInFight
    { 
        get;
        set;
    }

    public PlayerInfo PlayerInfo
    { 
        get;
        set; 
    }

    public List<PlayerInfo> AssisterPlayers
    {
        get;
        protected set;
    }

    public void AddAssisterPlayer(PlayerInfo _playerInfo)
    {
        AssisterPlayers.Add(_playerInfo);
    }

    public void DelAssisterPlayer(PlayerInfo _playerInfo)
    {
        AssisterPlayers.Remove(_playerInfo);
    }

    /// <summary>
    /// Returns null when there is no PlayerInfo or leader hero, or when the leader's ActorObj is
    /// not a Player.
    /// </summary>
    public Player GetMainHero()
    {
        Player mainPlayer = null;
        if (null != PlayerInfo && null != PlayerInfo.LeaderHero) {
            mainPlayer = PlayerInfo.LeaderHero.ActorObj as Player;
        }
        return mainPlayer;
    }

    public Player GetSecondHero()
    {
        Player secondPlayer = null;
        PlayerInfo playerInfo = PlayerMgr.Instance.PlayerInfo;
        if (null != playerInfo && null != playerInfo.SecondHero) {
            secondPlayer = playerInfo.SecondHero.ActorObj as Player;
        }
        return secondPlayer;
    }

    public Player GetThirdHero()
    {
        Player thirdPlayer = null;
        PlayerInfo playerInfo = PlayerMgr.Instance.PlayerInfo;
        if (null != playerInfo && null != playerInfo.ThirdHero) {
            thirdPlayer = playerInfo.ThirdHero.ActorObj as Player;
        }
        return thirdPlayer;
    }

    /// <summary>
    /// Ignored while switching is disallowed or when there is no current dungeon stage. Of the
    /// three setters, only the captain change sets IsChangeLeader.
    /// </summary>
    public void SetCaptainActor(Actor _actor)
    {
        if (!switchTeamMemberAllowable) return;

        DungeonStage dSatge = DungeonMgr.Instance.GetCurrentDungeonStage();
        if (null == dSatge) return;
        
        dSatge.BattleMgr.SetCaptainActor(_actor);
        IsChangeLeader = true;
    }

    public void SetSecondActor(Actor _actor)
    {
        if (!switchTeamMemberAllowable) return;
    
        DungeonStage dSatge = DungeonMgr.Instance.GetCurrentDungeonStage();
        if (null == dSatge) return;
        
        dSatge.BattleMgr.SetSecondActor(_actor);
    }

    public void SetThirdActor(Actor _actor)
    {
        if (!switchTeamMemberAllowable) return;
        
        DungeonStage dSatge = DungeonMgr.Instance.GetCurrentDungeonStage();
        if (null == dSatge) return;
        
        dSatge.BattleMgr.SetThirdActor(_actor);

    }

    /// <summary>
    /// _team is one-based, so team 1 reads index 0. A number above the count returns null.
    /// </summary>
    public Player GetAsyncEnemyTeam(int _team)
    {
        if (_team > AsyncEnemyTeam.Count)
        {
            return null;   
        }
        return AsyncEnemyTeam[_team - 1];
    }

    //老首领
    public Actor OldLeader
    {
        get;
        set;
    }
    //首领变化
    public bool IsChangeLeader
    {
        get;
        set;
    }
    //老的首领目标位置
    public Vector3 OldLeaderPos
    {
        get;
        set;
    }
    //新的首领目标位置
    public Vector3 NowLeaderPos
    {
        get;
        set;
    }

    /// <summary>
    /// GameTimer update callback for the new leader. Once the main hero reaches OldLeaderPos, it
    /// turns off path finding, makes the hero stand and removes itself. It also removes itself when
    /// there is no main hero.
    /// </summary>
    public void CheckChaneNow(float _deltaTimie)
    {
        Actor _tempActor = GetMainHero();
        if (_tempActor == null)
        {
            GameTimer.Instance.UpdateCallBack.Del(CheckChaneNow);
            return;
        }
        if (_tempActor.IsArrivePosition(PlayerMgr.Instance.OldLeaderPos))
        {
            _tempActor.UsePathFinding = false;
            _tempActor.PushAct(ActionCmd.Stand());
            GameTimer.Instance.UpdateCallBack.Del(CheckChaneNow);
        }
    }

    /// <summary>
    /// Counterpart for the old leader walking to NowLeaderPos. When OldLeader is null, it removes
    /// itself without issuing a stand.
    /// </summary>
    public void CheckChaneOld(float _deltaTimie)
    {
        if (OldLeader == null)
        {
            GameTimer.Instance.UpdateCallBack.Del(CheckChaneOld);
            return;
        }
        if (OldLeader.IsArrivePosition(PlayerMgr.Instance.NowLeaderPos))
        {
            OldLeader.PushAct(ActionCmd.Stand());
            GameTimer.Instance.UpdateCallBack.Del(CheckChaneOld);
        }
    }

    /// <summary>
    /// Compares _actorID with the reference-data Id of the leader, second and third hero, skipping
    /// any hero that is missing.
    /// </summary>
    public bool IsTeamPlayer(int _actorID)
    {
        if (null != PlayerInfo && null != PlayerInfo.LeaderHero && PlayerInfo.LeaderHero.Refdata.Id == _actorID)
        {
            return true;
        }
  
        if (null != PlayerInfo && null != PlayerInfo.SecondHero && PlayerInfo.SecondHero.Refdata.Id == _actorID)
        {
            return true;
        }
  
        if (null != PlayerInfo && null != PlayerInfo.ThirdHero && PlayerInfo.ThirdHero.Refdata.Id == _actorID)
        {
            return true;
        }
  
        return false;
    }

    /// <summary>
    /// Clear runs first, so the previous PlayerInfo and OnSetMainPlayer are cleared before the new
    /// leader handler is added. The handler passes null when the new leader's actor is missing or
    /// is not a Player. Init also re-enables team switching.
    /// </summary>
    public virtual void Init()
    {
        Clear();
        PlayerInfo = new PlayerInfo(0, "Init");
        PlayerInfo.OnSetLeaderHero.Add((ActorInfo _actorInfo)=>{
            Player player = _actorInfo.Actor ? _actorInfo.Actor as Player : null;
            OnSetMainPlayer.Call(player);
        });
        switchTeamMemberAllowable = true;
    }

    public virtual void Clear()
    {
        if(null!=AssisterPlayers)AssisterPlayers.Clear();
        if (PlayerInfo != null)
        {
            this.PlayerInfo.Clear();
        }
        OnSetMainPlayer.Clear();    
    }
}
