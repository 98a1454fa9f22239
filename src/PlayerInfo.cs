/*
 * Keeps one player's heroes in three places: a dictionary by instance ID, a list of all heroes,
 * and a list of members other than the leader. AddTeamHero fills all three and parents the
 * newcomer to the current leader. SetLeaderHero moves a hero from the member list into the leader
 * slot and reparents every member to it. DelTeamHero removes a hero from all three collections.
 * OnSetLeaderHero listeners hear about each successful leader change.
 */
using System.Collections.Generic;

public class PlayerInfo
{
    /// <summary>
    /// Called with the new leader's ActorData after each successful SetLeaderHero; Clear drops
    /// every listener.
    /// </summary>
    public ActionCallBack<ActorInfo> OnSetLeaderHero;

    private TeamMateInfo leaderHero;
    private TeamMateInfo secondHero;
    private TeamMateInfo thirdHero;
    protected Dictionary<long, TeamMateInfo> allRoleInfoDict;

    #region Public Properties

    public byte PlayerId { get; protected set; }

    public string Name { get; protected set; }

    // 队长
    public TeamMateInfo LeaderHero
    {
        get
        {
            return leaderHero;
        }
        // The value must be non-null and have ActorData, because both are dereferenced to set the
        // captain flag and send AppointCaptain.
        protected set 
        {
            leaderHero = value;
            leaderHero.ActorData.IsCaptain.Value = true;
            MsgSender.SendMsg(SendType.AppointCaptain, leaderHero.ActorData);
        }
    }


    // 队伍成员2
    public TeamMateInfo SecondHero { get { return secondHero; } set { secondHero = value; secondHero.ActorData.IsCaptain.Value = false; } }

    // 队伍成员3
    public TeamMateInfo ThirdHero { get { return thirdHero; } set { thirdHero = value; thirdHero.ActorData.IsCaptain.Value = false; } }

    // 所有英雄（队长+队员）
    public List<TeamMateInfo> AllHeroList { get; protected set; }

    //所有队员（队长除外）
    public List<TeamMateInfo> TeamMateInfoList { get; protected set; }

    #endregion

    #region Constructor

    // 构造函数
    public PlayerInfo(byte playerId, string name)
    {
        PlayerId = playerId;
        Name = name;
        AllHeroList = new List<TeamMateInfo>();
        TeamMateInfoList = new List<TeamMateInfo>();
        allRoleInfoDict = new Dictionary<long, TeamMateInfo>();
        OnSetLeaderHero = new ActionCallBack<ActorInfo>();
    }

    #endregion

    #region Public Method

    /// <summary>
    /// Empties the dictionary, lists and listeners, but leaves the leader, second and third hero
    /// fields and the stored leader ID unchanged.
    /// </summary>
    public void Clear()
    {
        allRoleInfoDict.Clear();
        AllHeroList.Clear();
        TeamMateInfoList.Clear();
        OnSetLeaderHero.Clear();
    }

    // 创建一个新的队长
    public bool SetLeaderHero(long _instId)
    {
        // Example: with leader L and members [A, B], SetLeaderHero(A.InstID) leaves members [B, L]
        // and leader A, and parents both B and L to A. An ID that was not added through
        // AddTeamHero returns false and changes nothing.
        if (allRoleInfoDict.ContainsKey(_instId))
        {
            // The old leader loses its captain flag and, if still in the team, goes back to the
            // member list with no parent, and the loop below then parents it to the new leader.
            if (LeaderHero != null)
            {
                LeaderHero.ActorData.Parent = null;
                LeaderHero.ActorData.IsCaptain.Value = false;
                if (allRoleInfoDict.ContainsKey(LeaderHero.InstID))
                    TeamMateInfoList.Add(LeaderHero);
            }
            // The new leader is taken out of the member list before the loop below runs, so it is
            // never parented to itself.
            TeamMateInfoList.Remove(allRoleInfoDict[_instId]);
            LeaderHero = allRoleInfoDict[_instId];
            if (OnSetLeaderHero.Count > 0)
            {
                OnSetLeaderHero.Call(LeaderHero.ActorData);
            }
            for (int i = 0; i < TeamMateInfoList.Count; i++)
            {
                TeamMateInfoList[i].ActorData.Parent = LeaderHero.ActorData;
            }
            // Stored for IsLeaderHero.
            leaderHeroInstId = _instId;
            return true;
        }
        return false;
    }

    private long leaderHeroInstId;
    // 是否队长
    public bool IsLeaderHero(long _instId)
    {
        // An ID of 0 never counts as the leader, so every ID returns false before the first
        // SetLeaderHero.
        return leaderHeroInstId != 0 && leaderHeroInstId == _instId;
    }

    // 添加队员
    public bool AddTeamHero(TeamMateInfo _teamMateInfo)
    {
        // A duplicate instance ID is rejected with false, and nothing is added twice.
        if (allRoleInfoDict.ContainsKey(_teamMateInfo.InstID))
        {
            return false;
        }
        allRoleInfoDict.Add(_teamMateInfo.InstID, _teamMateInfo);
        AllHeroList.Add(_teamMateInfo);
        TeamMateInfoList.Add(_teamMateInfo);
        // A member added before any leader exists stays unparented until SetLeaderHero's loop
        // parents it.
        if(LeaderHero != null)
            _teamMateInfo.ActorData.Parent = LeaderHero.ActorData;
        return true;
    }

    // 删除队员
    public TeamMateInfo DelTeamHero(long _instId)
    {
        TeamMateInfo teamMateInfo = null;
        // An unknown ID returns null. A removed leader stays in LeaderHero, but the next
        // SetLeaderHero does not return it to the member list because the dictionary no longer
        // holds it.
        if (allRoleInfoDict.TryGetValue(_instId, out teamMateInfo))
        {
            allRoleInfoDict.Remove(_instId);
            AllHeroList.Remove(teamMateInfo);
            TeamMateInfoList.Remove(teamMateInfo);
        }
        return teamMateInfo;
    }

    // 是否全部死亡
    public bool IsAllDead()
    {
        // An empty hero list counts as all dead and returns true.
        for (int i = 0; i < AllHeroList.Count; i++)
        {
            if (!AllHeroList[i].ActorData.IsDead())
            {
                return false;
            }
        }
        return true;
    }

    #endregion
}
