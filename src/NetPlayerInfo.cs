/// <summary>
///
/// 玩家信息
///
/// </summary>
using System.Collections.Generic;
using System;
using UniRx;

/// <summary>
/// Holds one player's id, group, name, level and main-player flag, all fixed at construction, plus
/// a settable loading progress, an observable score and the player's hero list.
/// </summary>
public class NetPlayerInfo
{

    /// <summary>
    /// Read-only record of one hero's id, level, star and power, all set by the constructor.
    /// </summary>
    public class NetHeroInfo
    {
        private int i_heroId;

        private int b_level;

        private int b_star;

        private int i_power = 0;

        public NetHeroInfo(int _heroId, int _level, int _star, int _power)
        {
            i_heroId = _heroId;
            b_level = _level;
            b_star = _star;
            i_power = _power;
        }

        public int HeroId
        {
            get { return i_heroId; }
        }

        public int Level
        {
            get { return b_level; }
        }

        public int Star
        {
            get { return b_star; }
        }

        public int Power
        {
            get
            {
                return i_power;
            }
        }
    }


    private bool b_mainPlayer;

    private byte b_playerId;

    private byte b_loadingProgress;

    private int i_groupId;

    private string s_name;

    private byte b_level;

    /// <summary>
    /// A UniRx reactive value, so subscribers are notified when the score changes.
    /// </summary>
    public ReactiveProperty<int> Score = new ReactiveProperty<int>();

    /// <summary>
    /// Filled only through AddNetHeroInfo, in call order, with no duplicate check.
    /// </summary>
    private List<NetHeroInfo> l_netHeroInfos = new List<NetPlayerInfo.NetHeroInfo>();

    public NetPlayerInfo(byte _loadingProgress,bool _mainPlayer, byte _playerId, int _groupId, string _name, byte _level)
    {
        b_loadingProgress = _loadingProgress;
        b_mainPlayer = _mainPlayer;
        b_playerId = _playerId;
        i_groupId = _groupId;
        s_name = _name;
        b_level = _level;     
    }
  
    public byte LoadingProgress
    {
        get { return b_loadingProgress; }
        // The only constructor value that can change after construction.
        set { this.b_loadingProgress = value; }
    }

    public bool MainPlayer
    {
        get { return b_mainPlayer; }
    }

    public byte PlayerId
    {
        get { return b_playerId; }
    }

    public int GroupId
    {
        get { return i_groupId; }
    }

    public string Name
    {
        get { return s_name; }
    }

    public byte Level
    {
        get { return b_level; }
    }

    public void AddNetHeroInfo(NetHeroInfo _netHeroInfo)
    {
        l_netHeroInfos.Add(_netHeroInfo);
    }

    /// <summary>
    /// Calls the callback for each non-null hero in insertion order. Count is re-read on every
    /// pass, so heroes added from inside the callback are visited too.
    /// </summary>
    public void ForeachNetHeroInfos(Action<NetHeroInfo> _cb)
    {
        for (int i = 0; i < l_netHeroInfos.Count; i++)
        {
            NetHeroInfo netHeroInfo = l_netHeroInfos[i];
     

            if (null == netHeroInfo)
            {
                continue;
            }

            _cb(netHeroInfo);
        }
    }
    /// <summary>
    /// Builds a new list on every read, skipping null entries and keeping duplicates; changing the
    /// returned list does not affect the stored heroes.
    /// </summary>
    public List<int> HeroIds
    {
        get
        {
            List<int> heroids = new List<int>();
            for (int i = 0; i < l_netHeroInfos.Count; i++)
            {
                NetHeroInfo netHeroInfo = l_netHeroInfos[i];

                if (null == netHeroInfo)
                {
                    continue;
                }

                heroids.Add(netHeroInfo.HeroId);
            }

            return heroids;
        }
    }
}
