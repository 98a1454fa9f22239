/*
 * Keeps the client-side state of the asynchronous arena and runs its request and reply exchanges
 * with the server. Each Request, Send or Do method hands ProtoSender a matching OnRecv_ handler.
 * That handler unpacks the reply by InCode, updates rank, grade, opponents, fight data or rewards,
 * and then notifies subscriber lists or opens UI windows. Several calls depend on earlier ones:
 * SetChallengerRank feeds RequestChallengerInformation and OpenAsyncBattleWin, and the match reply
 * fills ChallengermTeamInfo and fightDataList, which Send_GetResult and the skill lookups read. A
 * win sets isRefreshScore, which the next first-load opponent reply consumes, and getters return
 * the field references themselves, so callers share the lists.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using NetClient;
using UniRx;

/// <summary>
/// One object backs all five interfaces, so state written through one of them (rank, fight data,
/// rewards) is read back through the others.
/// </summary>
public class AsyncArenaModel : IAsyncArenaData, IAyncArenaTeam, IAsyncBattleHeroData, IAsyncBattleResultData, IPersistent
{
    /// <summary>
    /// Number of reward slots built into Curreward from each opponent-list reply; it indexes
    /// BonusItemId, so that array must hold at least this many entries.
    /// </summary>
    const int AwardBit = 2;

    /// <summary>
    /// Rank of the chosen opponent, set together with the id and grade below by SetChallengerRank
    /// and sent by RequestChallengerInformation.
    /// </summary>
    private int CurchallengeRank;

    private int CurchallengeID;

    private int CurchallengeGrade;

    /// <summary>
    /// Team power set by SetCurTeamPower and passed to AsyncBattleBiz by OpenAsyncBattleWin.
    /// </summary>
    private int CurTeamPower;

    /// <summary>
    /// Business object rebuilt on each successful first-load opponent reply; it stays null until
    /// then, which is why the refresh handler checks it before use.
    /// </summary>
    private AsyncArenaPvpBiz mBiz = null;

    /// <summary>
    /// Current opponents, replaced wholesale by SetOpponentList; after the first-load handler it
    /// refers to the same list object as oppList.
    /// </summary>
    List<OpponentInfo> mOpponentList = new List<OpponentInfo>();

    AsyncArenaTeamInfo mTeamInfo = new AsyncArenaTeamInfo();

    /// <summary>
    /// Opponent data from the last successful match reply; its FightID is what Send_GetResult
    /// reports back.
    /// </summary>
    PvpFightInfo ChallengermTeamInfo = new PvpFightInfo();

    /// <summary>
    /// Hero ids only, rebuilt from TeamViewHeroData by SetMyTeamList.
    /// </summary>
    List<int> mMyTeamList = new List<int>();

    /// <summary>
    /// Reactive so observers see rank changes; the server handlers write Value directly, while
    /// SetMyRank also runs the OnMyRankChange callbacks.
    /// </summary>
    public ReactiveProperty<int> mMyRank = new ReactiveProperty<int>();

    /// <summary>
    /// Stored and returned by reference as passed in, together with the count list below.
    /// </summary>
    List<int> mBonusIdList = new List<int>();

    List<int> mBonusNumList = new List<int>();

    List<SwipeData> mSwipeList = new List<SwipeData>();

    /// <summary>
    /// Subscriber lists, one per kind of change; each Subscribe method skips null but accepts the
    /// same delegate twice, and each Remove drops only the first match.
    /// </summary>
    List<OnOpponentListChange> mOnOpponentListChangeList = new List<OnOpponentListChange>();

    List<OnAsyncArenaTeamInfoChange> mOnAsyncArenaTeamInfoList = new List<OnAsyncArenaTeamInfoChange>();

    List<OnMyRankChange> mOnMyRankChangeList = new List<OnMyRankChange>();

    List<OnAsyncArenaSwipeDataChange> mOnAsyncArenaSwipeDataListChange = new List<OnAsyncArenaSwipeDataChange>();

    List<OnMyTeamListChange> mOnMyTeamListChange = new List<OnMyTeamListChange>();

    /// <summary>
    /// Battle records, ordered newest first once OnRecv_ArenaRecordList has sorted them.
    /// </summary>
    List<ArenaRecordData> mArenaRecordDataList = new List<ArenaRecordData>();

    List<OnArenaRecordChange> mOnArenaRecordChange = new List<OnArenaRecordChange>();

    /// <summary>
    /// Rank before the latest win, captured before mMyRank is overwritten.
    /// </summary>
    private int OldRank;

    /// <summary>
    /// Reference time for the challenge cooldown: set to now when the CD is cleared, and to now
    /// plus the server's cd_time after a fight result.
    /// </summary>
    private DateTime RecordTime;

    /// <summary>
    /// Separate timestamp read by GetButtonTime; it changes only through SetButtonTime.
    /// </summary>
    private DateTime ButtonTime;

    /// <summary>
    /// Group index from the server, refreshed by opponent-list replies and by a win.
    /// </summary>
    int MyGrade;

    int OldGrade;

    /// <summary>
    /// Rank gain reported with the latest win and passed on to the victory window.
    /// </summary>
    int RankUp;

    /// <summary>
    /// Set by IsRefreshScore after a win; the first-load opponent reply consumes it to open the
    /// record reward window and then clears it.
    /// </summary>
    bool isRefreshScore;

    /// <summary>
    /// Opponent heroes' full stats from the last match reply; cleared at the start of each
    /// successful reply and read by the skill lookups.
    /// </summary>
    public List<ArenaHeroFightData> fightDataList = new List<ArenaHeroFightData>();

    /// <summary>
    /// Equipment from the last win's flop reward, keyed by instance id.
    /// </summary>
    Dictionary<int, HeroEquip> heroEquipDict = new Dictionary<int, HeroEquip>();

    /// <summary>
    /// Items from the last win's flop reward, returned by GetItemDraw.
    /// </summary>
    List<ItemStack> DrawItem = new List<ItemStack>();

    /// <summary>
    /// Starts at 1 and is reset to 1 at each win.
    /// </summary>
    public ReactiveProperty<int> DrawNum = new ReactiveProperty<int>(1);

    public List<AsyncArenaSwipeBonusData> Curreward = new List<AsyncArenaSwipeBonusData>();

    /// <summary>
    /// Diamond amount of the last win, kept for GetExtraDiamond.
    /// </summary>
    int extraDiamond;

    /// <summary>
    /// Only the callback from the latest clear-CD request is kept; each new request overwrites it.
    /// </summary>
    Action<bool> requestArenaClearCDCallBack;

    Action<bool> requestArenaRecordCallBack;

    /// <summary>
    /// Nothing to set up; all fields start from their initializers.
    /// </summary>
    public void Init()
    {

    }

    public int GetGrade()
    {
        return MyGrade;
    }


    public void SetRefreshtime( DateTime _nowtime )
    {
        RecordTime = _nowtime;
    }

    /// <summary>
    /// Seconds between RecordTime and the given time, as computed by
    /// TimeUtil.GetDeltaTimeInSeconds.
    /// </summary>
    public double GetRefreshtime( DateTime _nowtime )
    {
        return TimeUtil.GetDeltaTimeInSeconds( RecordTime , _nowtime );
    }

    /// <summary>
    /// Prices each started minute at 5: 125 seconds gives 2 * 5 = 10, plus 5 for the leftover 5
    /// seconds, so 15; 120 gives exactly 10; 0 gives 0.
    /// </summary>
    public int GetRefreshCost( int _sec )
    {
        int _overseconds = _sec / 60;

        int totalyaunbao = _overseconds * 5;

        // Rounds a partial minute up; a negative input leaves a non-positive remainder and adds
        // nothing.
        if( _sec % 60 > 0  )
        {
            totalyaunbao += 5;
        }
        return totalyaunbao;
    }

    public void SetButtonTime( DateTime _nowtime )
    {
        ButtonTime = _nowtime;
    }

    public double GetButtonTime( DateTime _nowtime )
    {
        return TimeUtil.GetDeltaTimeInSeconds( ButtonTime , _nowtime );
    }

    /// <summary>
    /// Replaces the list reference rather than copying it, then tells each subscriber; callbacks
    /// read the new list through GetOpponentList.
    /// </summary>
    public void SetOpponentList( List<OpponentInfo> opponentInfoList )
    {
        mOpponentList = opponentInfoList;
        // foreach over a List throws if a callback adds or removes a subscription while the loop
        // runs.
        foreach( OnOpponentListChange _callback in mOnOpponentListChangeList )
        {
            if( _callback == null ) continue;
            _callback();
        }
    }

    public List<OpponentInfo> GetOpponentList()
    {
        return mOpponentList;
    }

    public void SubscribeOpponentListChange( OnOpponentListChange func )
    {
        if(func == null)
        {
            return;
        }
        mOnOpponentListChangeList.Add( func );
    }

    /// <summary>
    /// The IndexOf check is followed by Remove, which drops the first equal delegate only, so a
    /// delegate subscribed twice must be removed twice.
    /// </summary>
    public void RemoveOpponentListChange( OnOpponentListChange func )
    {
        if(mOnOpponentListChangeList.IndexOf(func) != -1)
        {
            mOnOpponentListChangeList.Remove( func );
        }
    }

    /// <summary>
    /// 英雄上阵
    /// </summary>
    /// <param name="myTeamList"></param>
    public void SetMyTeamList(List<TeamViewHeroData> myTeamList)
    {
        // Clears before copying so the list holds exactly the given heroes' ids in order;
        // subscribers receive this internal list, not a copy.
        mMyTeamList.Clear();
        for(int i = 0;i < myTeamList.Count;i++)
        {
            mMyTeamList.Add( myTeamList[i].heroId );
        }
        // Count is re-read on each pass, so a subscriber added during notification is also called
        // in the same pass.
        for(int i = 0;i < mOnMyTeamListChange.Count;i++)
        {
            if(mOnMyTeamListChange[i] != null)
            {
                mOnMyTeamListChange[i]( mMyTeamList );
            }
        }
    }

    public List<int> GetMyTeamList()
    {
        return mMyTeamList;
    }

    public void SubscribeMyTeamListChange( OnMyTeamListChange onMyTeamListChange )
    {
        if(onMyTeamListChange != null)
        {
            mOnMyTeamListChange.Add( onMyTeamListChange );
        }
    }

    public void RemoveMyTeamListChange( OnMyTeamListChange func )
    {
        if(mOnMyTeamListChange.IndexOf(func) != -1)
        {
            mOnMyTeamListChange.Remove( func );
        }
    }

    public void SetAsyncArenaTeamInfo( AsyncArenaTeamInfo info )
    {
        // The info object is stored by reference before the subscribers run, so they see the new
        // value through GetAsyncArenaTeamInfo.
        mTeamInfo = info;
        foreach(OnAsyncArenaTeamInfoChange func in mOnAsyncArenaTeamInfoList)
        {
            if(func == null) continue;
            func();
        }
    }

    public AsyncArenaTeamInfo GetAsyncArenaTeamInfo()
    {
        return mTeamInfo;
    }

    public void SubscribeAsyncArenaTeamInfoChange( OnAsyncArenaTeamInfoChange func )
    {
        if(func == null)
        {
            return;
        }
        mOnAsyncArenaTeamInfoList.Add( func );
    }

    public void RemoveAsyncArenaTeamInfoChange( OnAsyncArenaTeamInfoChange func )
    {
        if(mOnAsyncArenaTeamInfoList.IndexOf(func) != -1)
        {
            mOnAsyncArenaTeamInfoList.Remove( func );
        }
    }

    public void SetMyRank(int rank)
    {
        // Writes the reactive value first, so its observers run before the OnMyRankChange
        // callbacks.
        mMyRank.Value = rank;
        foreach(OnMyRankChange func in mOnMyRankChangeList)
        {
            if(func == null) continue;
            func();
        }
    }

    public int GetMyRank()
    {
        return mMyRank.Value;
    }

    public int GetOldRank()
    {
        return OldRank;
    }

    public int GetOldGrade()
    {
        return OldGrade;
    }

    public void SubscribeMyRankChange( OnMyRankChange func )
    {
        if(func == null)
        {
            return;
        }
        mOnMyRankChangeList.Add( func );
    }

    public void RemoveMyRankChange( OnMyRankChange func )
    {
        if(mOnMyRankChangeList.IndexOf(func) != -1)
        {
            mOnMyRankChangeList.Remove( func );
        }
    }

    public void SetBonusIdList( List<int> idList )
    {
        // Stored by reference, so later edits by the caller show through GetBonusIdList.
        mBonusIdList = idList;
    }

    public List<int> GetBonusIdList()
    {
        return mBonusIdList;
    }

    public void SetBonusNumList( List<int> numList )
    {
        mBonusNumList = numList;
    }

    public List<int> GetBonusNumList()
    {
        return mBonusNumList;
    }

    public void SetAsyncArenaSwipeData( List<SwipeData> swipeBonusList )
    {
        // Stored by reference before the subscribers run, so they read the new list through
        // GetAsyncArenaSwipeDataList.
        mSwipeList = swipeBonusList;
        for(int i = 0;i < mOnAsyncArenaSwipeDataListChange.Count;i++)
        {
            OnAsyncArenaSwipeDataChange func = mOnAsyncArenaSwipeDataListChange[i];
            if(func == null) continue;
            func();
        }
    }

    public List<SwipeData> GetAsyncArenaSwipeDataList()
    {
        return mSwipeList;
    }

    public void SubscribeAsyncArenaSwipeDataChange( OnAsyncArenaSwipeDataChange func )
    {
        if(func == null)
        {
            return;
        }
        mOnAsyncArenaSwipeDataListChange.Add( func );
    }

    public void RemoveAsyncArenaSwipeDataChange( OnAsyncArenaSwipeDataChange func )
    {
        if(mOnAsyncArenaSwipeDataListChange.IndexOf(func) != -1)
        {
            mOnAsyncArenaSwipeDataListChange.Remove( func );
        }
    }

    /// <summary>
    /// 根据排名得到类分组的基本信息 OpponentInfo
    /// </summary>
    /// <param name="rank">Rank.</param>
    public OpponentInfo GetOpponentInfoAtRank(int rank)
    {
        // Linear search for the first opponent whose rank equals the argument; with no match the
        // default OpponentInfo is returned, so callers get zero or null fields rather than an
        // error.
        OpponentInfo rsp = new OpponentInfo();

        for(int i = 0;i < mOpponentList.Count;i++)
        {
            OpponentInfo info = mOpponentList[i];
            if(info.rank != rank)
            {
                continue;
            }

            rsp = info;

            break;
        }

        return rsp;
    }

    /// <summary>
    /// 请求清除CD
    /// </summary>
    /// <param name="_callBack"></param>
    public void RequestArenaClearCD( Action<bool> _callBack )
    {
        // Stored before sending so the reply handler can reach it; it is called only with true on
        // success and not at all on OpNg.
        requestArenaClearCDCallBack = _callBack;
        ProtoSender.Send_ArenaClearCD( OnRecv_ArenaClearCD );
    }

    /// <summary>
    /// 请求对手列表，这个cmd会返回玩家的信息，包括之前选择的英雄队伍列表
    /// </summary>
    public void RequestOpponentList()
    {
        // Both request methods send the same message and differ only in the handler: this one
        // opens the arena windows, while AgainRequestOpponentList refreshes data in place.
        ProtoSender.Send_AsyncPvpOpponentList( OnRecv_AsyncArenaOpponentList );
    }

    public void AgainRequestOpponentList()
    {
        ProtoSender.Send_AsyncPvpOpponentList( OnRecv_AgainAsyncArenaOpponentList );
    }

    /// <summary>
    /// Reused by OnRecv_AsyncArenaOpponentList and handed to SetOpponentList, so mOpponentList
    /// shares it; the next first-load reply clears it in place before refilling.
    /// </summary>
    List<OpponentInfo> oppList = new List<OpponentInfo>();

    private void OnRecv_ArenaClearCD( ProtoSend _protoSend, ProtoRecv _protoRecv )
    {
        switch( _protoRecv.InCode )
        {
            case InCodes.OpOk:
                {
                    // Resets the cooldown reference to now before the caller is told of success.
                    SetRefreshtime( DateTime.Now );
                    if( requestArenaClearCDCallBack != null )
                    {
                        requestArenaClearCDCallBack( true );
                    }
                }
                break;
            case InCodes.OpNg:
                {
                    CatDebugger.Log( "清除CD失败" );
                }
                
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 回应请求对手列表，发送信息有以下几种：
    /// (1)对手的排名；
    /// (2)对手队伍信息：所拥有英雄的级别、星级和战力；
    /// (3)自己的排名；
    /// (4)自己的队伍信息：所拥有英雄的级别、星级和战力；
    /// (5)组队时间；
    /// </summary>
    /// <param name="_protoSend">Proto send.</param>
    /// <param name="_protoRecv">Proto recv.</param>
    private void OnRecv_AsyncArenaOpponentList( ProtoSend _protoSend, ProtoRecv _protoRecv )
    {
        switch( _protoRecv.InCode )
        {
            case InCodes.ArenaMatchListOk2:
                {
                    ArenaMatchListOk2 resp = new ArenaMatchListOk2();
                    _protoRecv.UnPack( resp );
                    // Rewards and the reused opponent list are cleared only on success, so an OpNg
                    // reply leaves the previous data intact.
                    Curreward.Clear();
                    oppList.Clear();
                    
                    // Writes Value directly: ReactiveProperty observers see the new rank, but
                    // OnMyRankChange callbacks do not run.
                    mMyRank.Value = (int)resp._rank;
                    MyGrade = resp._group_idx;
                   
                    // Item ids for the reward slots come from reference data entry 1, not from the
                    // reply; the reply only supplies quantities.
                    RefAsyncArenaRankBonus data = RefAsyncArenaRankBonus.GetRefData( 1 );
                    // Builds AwardBit entries in slot order; a slot whose item id is absent from
                    // _cur_reward keeps 0, and if the id appears more than once the last quantity
                    // wins. Example: ids [A, B] with reply [(B, 30)] give [(A, 0), (B, 30)].
                    for( int i = 0 ; i < AwardBit ; i++ )
                    {
                        AsyncArenaSwipeBonusData asybonus = new AsyncArenaSwipeBonusData();
                        asybonus.mItemId = data.BonusItemId[i];
                        asybonus.mItemNum = 0;
                        for( int j = 0 ; j < resp._cur_reward.Count ; j++ )
                        {
                            if( resp._cur_reward[j]._item_id == asybonus.mItemId )
                                asybonus.mItemNum = (int)resp._cur_reward[j]._quantity;

                        }
                        Curreward.Add( asybonus );
                    }

                    
                    List<ArenaMatch2> optionlist = resp._matchs;
                    for(int i = 0;i < optionlist.Count;i++)
                    {
                        ArenaMatch2 match = optionlist[i];
                        CatDebugger.Log("match._heros"+match._heros);
                        // The captain is the first parsed hero, so each match's hero string must
                        // yield at least one entry.
                        List<TeamViewHeroData> herolist = ParseHeroList( match._heros );
                        // OpponentInfo is a struct filled field by field; every field must be
                        // assigned before it can be added to the list.
                        OpponentInfo _info;
                        _info.combatPower = (int)match._power;
                        _info.captainId = herolist[0].heroId;
                        _info.name = match._name;
                        _info.rank = (int)match._rank;
                        _info.teamLevel = match._level;
                        _info.heroList = herolist;
                        _info.TeamViewID = (int)match._id;
                        _info.Periodnumber = match._group_idx;

                        oppList.Add( _info );

                    }
                    // Orders by Periodnumber descending, then by rank descending. Example: (period
                    // 2, rank 5), (period 2, rank 9), (period 1, rank 20) sort to rank 9, then
                    // rank 5, then the period-1 entry.
                    oppList.Sort( ( OpponentInfo left , OpponentInfo right ) =>
                    {
                        if(left.Periodnumber > right.Periodnumber)
                            return -1;
                        if(left.Periodnumber == right.Periodnumber)
                        {
                            if(left.rank > right.rank)
                                return -1;
                            if(left.rank == right.rank)
                                return 0;
                            else
                                return 1;
                        }
                        return 1;

                    } );


                    CatDebugger.LogFormat( "CombatPower:{0} , captainIcon:{1} , name: {2} , rank:{3} , teamLevel:{4}" , resp._power , resp._icon , resp._name , resp._rank , resp._level );

                    // 发送选择对手的列表
                    SetOpponentList( oppList );
                    // 设置战斗 DungeonStage 类型
                    Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.AsyncBattle;


                    // The business object takes these interfaces from the managers at reply time,
                    // and a new one replaces mBiz each time.
                    var asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                    var curRencyData = Singleton<CurrencyMgr>.Instance.Data;
                    var combatPowerCalc = Singleton<CharacterMgr>.Instance;

                    mBiz = new AsyncArenaPvpBiz( asyncArenaData , curRencyData , combatPowerCalc );

                    //加载异步竞技场主界面
                    Singleton<UIWindowController>.Instance.CloseNoSystemWindow();
                    // The background window is opened only when it is not already open;
                    // AsyncArenaWin is opened every time with the fresh mBiz.
                    if(!Singleton<UIWindowController>.Instance.IsWindowOpened( "ArenaBgWin" ))
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow( "ArenaBgWin" );
                    }
                    Singleton<UIWindowController>.Instance.OpenWindow( "AsyncArenaWin" , mBiz );
                    // Consumes the flag set after a win improved the best rank, then clears it so
                    // the reward window opens only once.
                    if (isRefreshScore)
                    {
                        Singleton<UIWindowController>.Instance.OpenWindow("ArenaRecordRewardWin", mBiz );
                        isRefreshScore = false;
                    }
                }
                break;
            case InCodes.OpNg:
                {
                    // Failure only shows a localized tip; no state has been changed at this point.
                    GameMessage.TipsMessage( RefLanguage.GetLanguage( "OpponentInfoLoadingFailed" ).Content );
                }
                break;
        }
    }
    /// <summary>
    /// 再次触发的接口
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    void OnRecv_AgainAsyncArenaOpponentList( ProtoSend _protoSend, ProtoRecv _protoRecv )
    {
        switch( _protoRecv.InCode )
        {
            case InCodes.ArenaMatchListOk2:
                {
                    ArenaMatchListOk2 resp = new ArenaMatchListOk2();
                    _protoRecv.UnPack( resp );
                    // Same reward rebuild as the first-load reply, from the same reference entry.
                    Curreward.Clear();

                    mMyRank.Value = (int)resp._rank;
                    MyGrade = resp._group_idx;

                    RefAsyncArenaRankBonus data = RefAsyncArenaRankBonus.GetRefData( 1 );
                    for( int i = 0 ; i < AwardBit ; i++ )
                    {
                        AsyncArenaSwipeBonusData asybonus = new AsyncArenaSwipeBonusData();
                        asybonus.mItemId = data.BonusItemId[i];
                        asybonus.mItemNum = 0;
                        for( int j = 0 ; j < resp._cur_reward.Count ; j++ )
                        {
                            if( resp._cur_reward[j]._item_id == asybonus.mItemId )
                                asybonus.mItemNum = (int)resp._cur_reward[j]._quantity;

                        }
                        Curreward.Add( asybonus );
                    }

                    List<ArenaMatch2> optionlist = resp._matchs;
                    // Unlike the first-load handler, this one builds a new list, so the list that
                    // SetOpponentList received earlier is left as it was.
                    List<OpponentInfo> opponentInfoList = new List<OpponentInfo>();
                    for(int i = 0;i < optionlist.Count;i++)
                    {
                        ArenaMatch2 match = optionlist[i];
                        CatDebugger.Log("match._heros"+match._heros);
                        List<TeamViewHeroData> herolist = ParseHeroList( match._heros );
                        OpponentInfo _info;
                        _info.combatPower = (int)match._power;
                        _info.captainId = herolist[0].heroId;
                        _info.name = match._name;
                        _info.rank = (int)match._rank;
                        _info.teamLevel = match._level;
                        _info.heroList = herolist;
                        _info.TeamViewID = (int)match._id;
                        _info.Periodnumber = match._group_idx;

                        opponentInfoList.Add( _info );

                    }
                    opponentInfoList.Sort( ( OpponentInfo left , OpponentInfo right ) =>
                    {
                        if(left.Periodnumber > right.Periodnumber)
                            return -1;
                        if(left.Periodnumber == right.Periodnumber)
                        {
                            if(left.rank > right.rank)
                                return -1;
                            if(left.rank == right.rank)
                                return 0;
                            else
                                return 1;
                        }
                        return 1;

                    } );

                    CatDebugger.LogFormat( "CombatPower:{0} , captainIcon:{1} , name: {2} , rank:{3} , teamLevel:{4}" , resp._power , resp._icon , resp._name , resp._rank , resp._level );

                    // 设置 mOpponentList
                    SetOpponentList( opponentInfoList );

                    // Only this refresh path closes TeamEditWin; the first-load path closes
                    // non-system windows instead.
                    if( Singleton<UIWindowController>.Instance.IsWindowOpened( "TeamEditWin" ))
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow( "TeamEditWin" , true );
                    }

                    // mBiz is null when no first-load reply has succeeded yet; then only the model
                    // data is updated.
                    if( mBiz != null )
                    {
                        mBiz.RefreshOpponentInfo();
                    }
                }
                break;
            case InCodes.OpNg:
                {
                }
                break;
        }
    }

    /// <summary>
    /// T - retH - 英雄列表字符串拆分
    /// </summary>
    /// <returns>The hero list.</returns>
    /// <param name="heroStr">Hero string.</param>
    List<TeamViewHeroData> ParseHeroList(string heroStr)
    {
        // Expected format: heroes separated by ';', each hero given as at least four ','-separated
        // integers: id, level, a value converted by CatMathUtil.CalcStarNum, and rank level.
        // Example "7,30,12,2;8,28,9,1" yields two heroes.
        string[] splitStr = heroStr.Split(new char[]{';'});

        if(splitStr == null)
        {
            return new List<TeamViewHeroData>();
        }

        List<TeamViewHeroData> heroList = new List<TeamViewHeroData>();

        for(int i = 0;i < splitStr.Length;i++)
        {
            TeamViewHeroData report = new TeamViewHeroData();

            // int.Parse throws on an empty or non-numeric field, and indexing throws with fewer
            // than four fields; nothing here catches either, so an empty string or a trailing ';'
            // ends the calling reply handler with an exception.
            string[] _tempStr = splitStr[i].Split(new char[]{','});

            report.heroId = int.Parse( _tempStr[0] );

            report.level = int.Parse( _tempStr[1] );

            report.starNum = CatMathUtil.CalcStarNum( int.Parse( _tempStr[2] ) );

            report.rankLevel = int.Parse( _tempStr[3] );

            heroList.Add( report );
        }

        return heroList;
    }

    public List<AsyncArenaSwipeBonusData> GetCurAward()
    {
        return Curreward;
    }

    public void BuyChallenge( int _time )
    {
        // The count is narrowed to ushort, so values above 65535 wrap.
        ProtoSender.Send_ArenaBuyFightTimes( (ushort)_time , OnRecv_RequestArenaBuyFightTimes );
    }

    void OnRecv_RequestArenaBuyFightTimes( ProtoSend _protoSend, ProtoRecv _protoRecv )
    {
        switch( _protoRecv.InCode )
        {
            case InCodes.ArenaBuyFightTimesOk:
                {
                    ArenaBuyFightTimesOk resp = new ArenaBuyFightTimesOk();
                    _protoRecv.UnPack( resp );
                    
                    // Success adds one to the available challenge count and one to the purchase
                    // counter, then closes the purchase window.
                    Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value += 1;
                    Singleton<CharacterMgr>.Instance.ArenaFightCountBuy += 1;
                    Singleton<UIWindowController>.Instance.CloseWindow( "AsyncArenaPurchaseWin" , true );

                    GameMessage.TipsMessage( GameMessage.GetLang( "PurchaseSucceeded" ) );
                }
                break;
            case InCodes.OpNg:
                {
                    
                }
                break;
        }
    }

    public void RequestChallengerInformation()
    {
        // Sends the values saved by SetChallengerRank, so that method must be called first; the
        // grade is narrowed to a byte.
        ProtoSender.Send_ArenaFightMatch( (uint)CurchallengeRank , (uint)CurchallengeID , (byte)CurchallengeGrade , OnRecv_RequestChallengerInformation );
    }

    /// <summary>
    /// UI层请求详细的稻城匹配对手的信息，此信息用于稻城战斗
    /// </summary>
    /// <returns>The export.</returns>
    public PvpFightInfo GetChallengerTeaminfo()
    {
        // Returns the struct from the last successful match reply as a copy; before any such reply
        // it holds default values.
        return ChallengermTeamInfo;
    }

    /// <summary>
    /// 获取 PVP 技能等级
    /// </summary>
    /// <returns>The pvp skill level.</returns>
    /// <param name="_actorId">Actor identifier.</param>
    /// <param name="_skillId">Skill identifier.</param>
    /// <param name="_type">Type.</param>
    public int GetPvpSkillLevel( int _actorId , int _skillId , EFighterType _type )
    {
        // -1 is what the caller gets when the hero or skill category is not found.
        int _result = -1;

        // Own heroes read their levels from HeroModule; the opponent side is looked up in
        // fightDataList from the last match reply.
        if( _type == EFighterType.Attacker )
        {
            _result = HeroModule.BizHero.GetSkillLevel( _actorId , _skillId );
            return _result;
        }

        ArenaHeroFightData _heroData = new ArenaHeroFightData();

        for( int i = 0 ; i < fightDataList.Count ; i++ )
        {
            if( fightDataList[i]._hero_id == _actorId )
            {
                _heroData = fightDataList[i];
                break;
            }
        }
        // With no match, _heroData stays default and its id of 0 falls under 100, so a missing
        // hero logs an error and returns -1.
        if( _heroData._hero_id < 100 )
        {
            CatDebugger.LogError( string.Format( "英雄 {0} 为空." , _actorId ) );
            return _result;
        }

        // The skill's category from reference data picks which stored level field applies;
        // categories not listed leave -1.
        SkillCategory _skillCategory = RefSkillLevel.GetRefData( _skillId ).Category;

        switch( _skillCategory )
        {
            case SkillCategory.MobaSkill01:
                _result = _heroData.moba1_level;
                break;
            case SkillCategory.MobaSkill02:
                _result = _heroData.moba2_level;
                break;
            case SkillCategory.RageSkill01:
                _result = _heroData.rage1_level;
                break;
            case SkillCategory.RageSkill02:
                _result = _heroData.rage2_level;
                break;
            case SkillCategory.RageSkill03:
                _result = _heroData.rage3_level;
                break;
            case SkillCategory.SpecialSkill:
                _result = _heroData.special_level;
                break;
            default:
                break;
        }
        return _result;
    }

    /// <summary>
    /// 竞技场类型的战斗中 ， UI界面获取当前战斗英雄的技能解锁情况
    /// </summary>
    /// <returns><c>true</c>, if hero level skill unlock was gotten, <c>false</c> otherwise.</returns>
    /// <param name="_actorId">Actor identifier.</param>
    public bool GetHeroLevelSkillUnlock( int _actorId , int _skillId )
    {
        // Same lookup as GetPvpSkillLevel, but only over opponent data; a missing hero returns
        // false.
        ArenaHeroFightData _heroData = new ArenaHeroFightData();

        for( int i = 0 ; i < fightDataList.Count ; i++ )
        {
            if( fightDataList[i]._hero_id == _actorId )
            {
                _heroData = fightDataList[i];
                break;
            }
        }
        if( _heroData._hero_id < 100 )
        {
            CatDebugger.LogError( string.Format( "英雄 {0} 为空." , _actorId ) );
            return false;
        }

        int _levelSkillUnlock = HeroSkillTrainBiz.QuerySkillUnLockLevel( _skillId );

        // Example: a hero at level 40 against an unlock level of 35 gives true, and at level 30
        // gives false.
        return _heroData._level >= _levelSkillUnlock ? true : false;
    }


    void OnRecv_RequestChallengerInformation( ProtoSend _protoSend, ProtoRecv _protoRecv )
    {
        switch( _protoRecv.InCode )
        {
            case InCodes.ArenaFightMatchOk:
                {
                    // BuyWay is only logged; the count change below is a fixed decrement of one.
                    int BuyWay = RefGeneral.GetIntValue( "SyncArenaChallengeCost" , 0 );

                    // One challenge is spent as soon as the match is accepted, before the fight
                    // result is known.
                    Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value -= 1;

                    CatDebugger.Log("挑战申请成功，扣除精力" + BuyWay);

                    // Cleared before unpacking so fightDataList ends up holding exactly this
                    // reply's heroes.
                    fightDataList.Clear();

                    ArenaFightMatchOk resp = new ArenaFightMatchOk();
                    _protoRecv.UnPack( resp );

                    // Built locally as a struct and stored whole at the end, so
                    // ChallengermTeamInfo changes only after all heroes are copied.
                    PvpFightInfo _info;
                    _info.FightID = (int)resp._fight_id; 
                    _info.OpponentLeven = resp._level;
                    _info.OpponentName = resp._name;
                    _info.Icon = resp._icon;
                    _info.HeroList = new List<int>();
                    List<ArenaHeroData> _herolist = resp._heros;
                    // Copies every stat for each hero; ids go both to _info.HeroList and, with the
                    // stats, to fightDataList in the same order.
                    for( int i = 0 ; i < _herolist.Count ; i++ )
                    {
                        ArenaHeroFightData HeroFightData = new ArenaHeroFightData();
                        HeroFightData.moba1_level = _herolist[i]._moba1_level;
                        HeroFightData.moba2_level = _herolist[i]._moba2_level;
                        HeroFightData.rage1_level = _herolist[i]._rage1_level;
                        HeroFightData.rage2_level = _herolist[i]._rage2_level;
                        HeroFightData.rage3_level = _herolist[i]._rage3_level;
                        HeroFightData.special_level = _herolist[i]._special_level;
                        HeroFightData._hero_id = _herolist[i]._hero_id;
                        HeroFightData._level = _herolist[i]._level;
                        HeroFightData._star = _herolist[i]._star;
                        HeroFightData._rank = _herolist[i]._rank;
                        HeroFightData._str = (int)_herolist[i]._str;
                        HeroFightData._int = (int)_herolist[i]._int;
                        HeroFightData._con = (int)_herolist[i]._con;
                        HeroFightData._dex = (int)_herolist[i]._dex;
                        HeroFightData._hp_max = (int)_herolist[i]._hp_max;
                        HeroFightData._sarm_max = _herolist[i]._sarm_max;
                        HeroFightData._phy_atk = (int)_herolist[i]._phy_atk;
                        HeroFightData._mag_atk = (int)_herolist[i]._mag_atk;
                        HeroFightData._phy_def = (int)_herolist[i]._phy_def;
                        HeroFightData._mag_def = (int)_herolist[i]._mag_def;
                        HeroFightData._mv_spd = _herolist[i]._mv_spd;
                        HeroFightData._crit = _herolist[i]._crit;
                        HeroFightData._crit_dmG = _herolist[i]._crit_dmg;
                        HeroFightData._phy_def_ignore = _herolist[i]._phy_def_ignore;
                        HeroFightData._mag_def_ignore = _herolist[i]._mag_def_ignore;
                        HeroFightData._atk_spd_bonus = _herolist[i]._atk_spd_bonus;
                        HeroFightData._mv_spd_bonus = _herolist[i]._mv_spd_bonus;
                        HeroFightData._cool_down = _herolist[i]._cool_down;
                        HeroFightData._natk_dmg_bonus = _herolist[i]._natk_dmg_bonus;
                        HeroFightData._sk_dmg_bonus = _herolist[i]._sk_dmg_bonus;
                        HeroFightData._phy_dmg_bonus = _herolist[i]._phy_dmg_bonus;
                        HeroFightData._mag_dmg_bonus = _herolist[i]._mag_dmg_bonus;
                        HeroFightData._sarm_dmg_bonuS = _herolist[i]._sarm_dmg_bonuS;
                        HeroFightData._team_sk_eng_bonus = _herolist[i]._team_sk_eng_bonus;
                        HeroFightData._cure_bonus = _herolist[i]._cure_bonus;
                        HeroFightData._natk_leech = _herolist[i]._natk_leech;
                        HeroFightData._sk_leech = _herolist[i]._sk_leech;
                        HeroFightData._crit_res = _herolist[i]._crit_res;
                        HeroFightData._crit_dmg_res = _herolist[i]._crit_dmg_res;
                        HeroFightData._hp_regen = _herolist[i]._hp_regen;
                        HeroFightData._dmg_rfl = _herolist[i]._dmg_rfl;
                        HeroFightData._natk_dmg_rdu = _herolist[i]._natk_dmg_rdu;
                        HeroFightData._sk_dmg_rdu = _herolist[i]._sk_dmg_rdu;
                        HeroFightData._phy_dmg_rdu = _herolist[i]._phy_dmg_rdu;
                        HeroFightData._mag_dmg_rdu = _herolist[i]._mag_dmg_rdu;
                        HeroFightData._sarm_dmg_rdu = _herolist[i]._sarm_dmg_rdu;

                        _info.HeroList.Add( HeroFightData._hero_id );
                        fightDataList.Add( HeroFightData );                    
                    }


                    // Stored before the dungeon load, so the fight stage can read it through
                    // GetChallengerTeaminfo.
                    ChallengermTeamInfo = _info;
                    // 派遣 得到的Pvp信息
                    DungeonStage.LoadDungeon( 22 );
                }
                break;
            case InCodes.OpNg:
                {
                    // The two failure codes map to two different localized tips; no state is
                    // changed and no challenge is spent.
                    GameMessage.TipsMessage( RefLanguage.GetLanguage( "ArenaChallengeTips_1" ).Content );
                }
                break;
            case InCodes.OpNg2:
                {
                    GameMessage.TipsMessage( RefLanguage.GetLanguage( "ArenaChallengeTips_2" ).Content );
                }
                break;
        }
    }

    /// <summary>
    /// 用于HeroModule,以显示敌方界面时的英雄
    /// </summary>
    /// <returns></returns>
    public List<ArenaHeroFightData> GetPVPFightDataList()
    {
        return fightDataList;
    }

    /// <summary>
    /// 向服务器请求扫荡
    /// </summary>
    public void DoAsyncArenaSwipe( int rank, int swipeTimes )
    {
        // swipeTimes is narrowed to a byte, so 256 would be sent as 0.
        ProtoSender.Send_ArenaSwipeRequest( (uint)rank , (byte)swipeTimes , OnRecv_AsyncArenaSwipe );
    }

    void OnRecv_AsyncArenaSwipe( ProtoSend _protoSend, ProtoRecv _protoRecv )
    {
        switch( _protoRecv.InCode )
        {
            case InCodes.OpNg:
                {
                    CatDebugger.Log( "扫荡失败" );
                }
                break;
            case InCodes.ArenaSweepMatchOk:
                {
                    var resp = new ArenaSweepMatchOk();

                    _protoRecv.UnPack( resp );

                    List<ArenaSweepSingleResult> swips = resp._result;
                    // A reply without results returns without notifying swipe subscribers, leaving
                    // the previous swipe list in place.
                    if( swips == null)
                        return;
                    List<SwipeData> systemRspList = new List<SwipeData>();
                    for(int i = 0;i < swips.Count;i++)
                    {
                        ArenaSweepSingleResult retPack = swips[i];

                        SwipeData report = new SwipeData();

                        // Order numbers start at 1 and follow the order of the results.
                        report.mOrder = i + 1;

                        report.mIsWin = retPack._win;

                        // Always a list, possibly empty, so readers need no null check even when
                        // the reply has no rewards.
                        report.mNormalBonusList = new List<AsyncArenaSwipeBonusData>();

                        List<OtherItem2> itemParser = retPack._reward;

                        // 当进来的结果不为空的时候
                        if( itemParser != null )
                        {
                            for(int j = 0;j < itemParser.Count;j++)
                            {
                                OtherItem2 bonusData = itemParser[j];

                                AsyncArenaSwipeBonusData bonus;

                                bonus.mItemId = bonusData._item_id;
                                bonus.mItemNum = (int)bonusData._quantity;

                                report.mNormalBonusList.Add( bonus );
                            }
                        }

                        systemRspList.Add( report );
                    }

                    // Subscribers are notified once, after all results are built.
                    SetAsyncArenaSwipeData( systemRspList );
                }
                break;
        }


    }

    /// <summary>
    /// Replaces the caller's variable with a new stack of the given item and count; the stack it
    /// referred to before is not changed.
    /// </summary>
    void SetInfoItem( ref ItemStack _itemstack, ushort _itemid, int _quantity )
    {
        _itemstack = new ItemStack();
        _itemstack.Item = new Item( _itemid );
        _itemstack.Count.Value = _quantity;



    }

    /// <summary>
    /// 对打完之后，从服务器请求战斗的结果
    /// </summary>
    public void Send_GetResult( PVPCompleteType _type , List<PlayerBattleData> _battleData )
    {
        // Reports the fight id from the last match reply and whether the attacker won; any
        // completion type other than AttackerWin is sent as a loss.
        ProtoSender.Send_ArenaFightResult( (uint)ChallengermTeamInfo.FightID , _type == PVPCompleteType.AttackerWin , OnRecv_GetResult, _battleData );
    }

    void OnRecv_GetResult( ProtoSend _protoSend, ProtoRecv _protoRecv )
    {
        switch( _protoRecv.InCode )
        {
            // OpNg only leaves the stage; no rank, reward or cooldown changes.
            case InCodes.OpNg:
                {
                    MsgSender.SendMsg( SendType.QuitStage );
                }
                break;
            case InCodes.ArenaFightResultFail:
                {
                    var resp = new NetClient.ArenaFightResultFail();
                    _protoRecv.UnPack( resp );
                    GetAsyFailInfo( resp );
                    // The cooldown reference is set to now plus the server's cd_time seconds, so
                    // it lies in the future.
                    SetRefreshtime( System.DateTime.Now + new System.TimeSpan( 0 , 0 , (int)resp._cd_time ) );
                }
                break;

            case InCodes.ArenaFightResultWin3:
                {
                    // 抽卡OneLess
                    DrawNum.Value = 1;
                    // DrawNum and DrawItem are reset before unpacking, so the draw state matches
                    // this win only.
                    this.DrawItem.Clear();
                    var resp = new NetClient.ArenaFightResultWin3();
                    _protoRecv.UnPack( resp );
                    // 替换名次 排序
                    OldGrade = MyGrade;
                    // The old rank and grade must be saved before the new ones overwrite them; the
                    // victory window receives both.
                    OldRank = mMyRank.Value;
                    mMyRank.Value = (int)resp._new_rank;
                    MyGrade = resp._group_idx;
                    RankUp = (int)resp._rank_up;
                    int prestige = 0;
                    int gold = 0;
                    int diamond = 0;

                    // Sorts rewards into three totals by item type from reference data; other
                    // types are ignored here, and a second entry of one type replaces the first
                    // rather than adding to it. Example: Gold 100 then Gold 50 leaves gold at 50.
                    for( int i = 0 ; i < resp._reward.Count ; i++ )
                    {
                        RefUniformItem _ref = RefUniformItem.GetRefdata( resp._reward[i]._item_id );
                        
                        switch( _ref.ItemType )
                        {                                                     
                             case ItemType.Diamond:
                                
                                    diamond = (int)resp._reward[i]._quantity;

                                    break;

                            case ItemType.Gold:
                        
                                    gold = (int)resp._reward[i]._quantity;

                                    break;

                            case ItemType.Reputation:
                               
                                    prestige = (int)resp._reward[i]._quantity;

                                    break;
                        
                        }

                    }



                    // Flop equipment is rebuilt from scratch each win and keyed by instance id, so
                    // a repeated id keeps the last entry.
                    List<EquipInfo1> equips = resp._flop_reward._equip_set;
                    heroEquipDict.Clear();
                    for( int i = 0 ; i < equips.Count ; i++ )
                    {
                        EquipInfo1 equip = equips[i];
                        heroEquipDict[(int)equip._inst_id] = new HeroEquip( (int)equip._inst_id , new Item( equip._item_id ) , 0 , 0 , 0 , 1 , 0 , 0 , 0 , 0 , null , false ,null, equip._rand_attr );
                        CatDebugger.Log( "添加装备：" + equip._item_id );
                    }
                    // ItemManager is called only when there is equipment to add.
                    if(equips.Count != 0)
                    {
                        Singleton<ItemManager>.Instance.AddEquipment( heroEquipDict );
                    }
                    // Flop items are only collected in DrawItem here; GetItemDraw hands them to
                    // callers.
                    List<OtherItem2> items = resp._flop_reward._item_set;
                    for(int i = 0;i < items.Count;i++)
                    {
                        OtherItem2 item = items[i];
                        CatDebugger.Log( string.Format( "获得 ID：{0} 的道具 {1} 个" , item._item_id , item._quantity ) );

                        ItemStack itemstack = new ItemStack( (int)item._quantity , new Item( (int)item._item_id ) );
                        DrawItem.Add( itemstack );
                    }

                    // The victory window opens before the cooldown and best-rank updates below.
                    GetAsyVictorInfo( prestige , gold , diamond , OldRank , mMyRank.Value , OldGrade ,MyGrade , RankUp );
                    SetRefreshtime( System.DateTime.Now + new System.TimeSpan( 0,0 ,(int)resp._cd_time ));
                    // Must follow the rank update, since it compares the new mMyRank with the best
                    // rank recorded so far.
                    IsRefreshScore();
                }
                break;
        }
    }
    void IsRefreshScore()
    {
        // A best rank of 0 counts as unset: the first win records the current rank and always sets
        // the flag.
        if(Singleton<CharacterMgr>.Instance.historyhighest.Value == 0)
        {
            Singleton<CharacterMgr>.Instance.historyhighest.Value = mMyRank.Value;
            isRefreshScore = true;
        }
        else
        {
            // Lower rank numbers are better. Example: best 50 and new 30 set the flag and store
            // 30; new 60 clears the flag and keeps 50.
            isRefreshScore = mMyRank.Value < Singleton<CharacterMgr>.Instance.historyhighest.Value;
            if( mMyRank.Value < Singleton<CharacterMgr>.Instance.historyhighest.Value)
            Singleton<CharacterMgr>.Instance.historyhighest.Value = mMyRank.Value;
        }
    }

    public int GetExtraDiamond()
    {
        return extraDiamond;
    }

    public bool GetIsRefreshScore()
    {
        return isRefreshScore;
    }

    public Dictionary<int , HeroEquip> GetEquiDraw()
    {
        return heroEquipDict;
    }

    public List<ItemStack> GetItemDraw()
    {
        return DrawItem;
    }

    public ReactiveProperty<int> GetDrawNum()
    {
        return DrawNum;
    }

    public void SetDrawNum( int _num )
    {
        DrawNum.Value = _num;
    }

    public void GetAsyVictorInfo( int _prestige, int _gold, int _diamond, int _oldrank, int _newrank, int _oldGrade, int _newGrade, int _rankUp )
    {

        var asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();

        var asyncBattleHeroData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();

        // Diamonds are kept in extraDiamond for GetExtraDiamond, and all values go to
        // AsyncBattleVictoryBiz, which the window receives.
        extraDiamond = _diamond;

        AsyncBattleVictoryBiz rewardBiz = new AsyncBattleVictoryBiz( asyncArenaData , asyncBattleHeroData , _prestige , _gold , _diamond , _oldrank , _newrank , _oldGrade , _newGrade , _rankUp );

        Singleton<UIWindowController>.Instance.OpenWindow( "AsyncArenaBattleWinWin" , rewardBiz );
    }

    public void GetAsyFailInfo( ArenaFightResultFail resp )
    {
        int gold = 0;
        // Only the first gold entry counts: it is added to the player's gold and the loop stops;
        // with none, 0 is shown.
        for (int k = 0 ; k < resp._reward.Count ; k++ )
        {
            NetClient.OtherItem2 bonusData = resp._reward[k];
            RefUniformItem _ref = RefUniformItem.GetRefdata( bonusData._item_id );

            if(_ref.ItemType == ItemType.Gold)
            {
                gold = (int)bonusData._quantity;

                Singleton<CurrencyMgr>.Instance.GoldCount.Value += gold;

                break;
            }
        }

        var asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();

        var asyncBattleHeroData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();

        // The failure window receives the current rank; this handler does not change it.
        AsyncBattleFailBiz rewardBiz = new AsyncBattleFailBiz( asyncArenaData , asyncBattleHeroData , gold, mMyRank.Value );

        Singleton<UIWindowController>.Instance.OpenWindow( "AsyncArenaBattleFailureWin" , rewardBiz );
    }

    public PlayerBattleData GetExport( long _heroid )
    {
        // Reads from the current dungeon stage's battle manager, so it only works while a stage is
        // loaded.
        return Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GatPlayerBattleData( _heroid );
    }

    /// <summary>
    /// 获取团队战斗中最大的伤害值
    /// </summary>
    /// <returns></returns>
    public int GetTeamAllInfo(List<AsyPlayInfo> _teaminfo , List<AsyPlayInfo> _myteaminfo )
    {
        // Highest single Damage over both teams, starting at 0. Example: damages 120 and 80
        // against 200 give 200; two empty teams give 0.
        int MaxNum = 0;
        for( int i = 0 ; i < _teaminfo.Count ; i++)
        {
            PlayerBattleData data = GetExport( _teaminfo[i].InstId );
            if( data.Damage > MaxNum )
            {
                MaxNum = data.Damage;
            }
        }

        for( int i = 0 ; i < _myteaminfo.Count ; i++ )
        {
            PlayerBattleData data = GetExport( _myteaminfo[i].InstId );
            if( data.Damage > MaxNum )
            {
                MaxNum = data.Damage;
            }
        }

        return MaxNum;
    }


    /// <summary>
    /// 获取异步竞技场数据
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public List<AsyPlayInfo> GetPvpActorInfo( EFighterType _type )
    {
        // Cast with as: the current stage must be an AsyncBattleDungeonStage, otherwise _stage is
        // null and the next line throws.
        AsyncBattleDungeonStage _stage = Singleton<StageMgr>.Instance.Stage as AsyncBattleDungeonStage;
        return _type == EFighterType.Attacker ? _stage.AttackerTeam : _stage.DefencerTeam;
    }


    /// <summary>
    /// 获取选择对手
    /// </summary>
    /// <returns></returns>
    public int GetGetChallengerRank()
    {
        return CurchallengeRank;
    }

    /// <summary>
    /// 保存选择对手的rank
    /// </summary>
    /// <param name="_curchallengeRank"></param>
    public void SetChallengerRank( int _curchallengeRank, int _curchallengeID, int _curchallengeGrade )
    {
        // All three are set together and must be set before RequestChallengerInformation or
        // OpenAsyncBattleWin, which read them.
        CurchallengeRank = _curchallengeRank;
        CurchallengeID = _curchallengeID;
        CurchallengeGrade = _curchallengeGrade;
    }

    /// <summary>
    /// 打开竞技场战斗窗口
    /// </summary>
    public void OpenAsyncBattleWin()
    {
        // Looks the opponent up by the saved rank; with no match, the battle window gets a default
        // OpponentInfo.
        OpponentInfo _info = GetOpponentInfoAtRank( CurchallengeRank );

        var asyncBattleData = new AsyncBattleBiz( _info , CurTeamPower );

        Singleton<UIWindowController>.Instance.OpenWindow( "AsyncBattleWin" , asyncBattleData );
    }
    /// <summary>
    /// 设置团队战力
    /// </summary>
    /// <param name="_power"></param>
    public void SetCurTeamPower( int _power)
    {
        CurTeamPower = _power;
    }

    public void RequestArenaRecord( Action<bool> _callBack)
    {
        // Only the latest callback is kept, and it runs only on success.
        requestArenaRecordCallBack = _callBack;
        ProtoSender.Send_RequestArenaRecord( OnRecv_ArenaRecordList );
    }

    public List<ArenaRecordData> GetArenaRecord()
    {
        return mArenaRecordDataList;
    }

    public void SetArenaRecord( List<ArenaRecordData> list )
    {
        // Stores the list by reference and passes that same list to each subscriber.
        mArenaRecordDataList = list;

        for(int i = 0; i < mOnArenaRecordChange.Count; i++)
        {
            if(mOnArenaRecordChange[i] != null)
            {
                mOnArenaRecordChange[i](mArenaRecordDataList);
            }
        }
    }

    public void SubscribeArenaRecordChange( OnArenaRecordChange func )
    {
        if(func != null)
        {
            mOnArenaRecordChange.Add( func );
        }
        
    }

    public void RemoveArenaRecordChange( OnArenaRecordChange func )
    {
        if(mOnArenaRecordChange.IndexOf(func) != -1)
        {
            mOnArenaRecordChange.Remove( func );
        }
    }

    void OnRecv_ArenaRecordList( ProtoSend protoSend, ProtoRecv protoRecv )
    {
        switch(protoRecv.InCode)
        {
            case InCodes.ArenaQueryFightRecordOk2:
                {
                    ArenaQueryFightRecordOk2 resp = new ArenaQueryFightRecordOk2();
                    protoRecv.UnPack( resp );

                    List<ArenaRecordData> arenaRecordList = new List<ArenaRecordData>();

                    for(int i = 0; i < resp._record.Count; i++)
                    {
                        ArenaFightRecord2 record = resp._record[i];

                        ArenaRecordData recordData;

                        recordData.mResult = record._win;

                        // The player's side is found by comparing the team name with the attacker
                        // name: when they match, the defender is shown as the opponent, otherwise
                        // the attacker is.
                        if(Singleton<CharacterMgr>.Instance.TeamName.Value == record._attacker_name)
                        {
                            recordData.mOpponentIconId = record._defender_icon;
                            recordData.mOpponentName = record._defender_name;
                            recordData.mOpponentTeamLevel = record._defender_level;
                        }
                        else
                        {
                            recordData.mOpponentIconId = record._attacker_icon;
                            recordData.mOpponentName = record._attacker_name;
                            recordData.mOpponentTeamLevel = record._attacker_level;
                        }

                        recordData.mRankChange = record._rank_up;
                        // The timestamp is narrowed to int and used as the sort key below.
                        recordData.mTime = (int)record._ts;

                        arenaRecordList.Add( recordData );
                    }

                    // Sorts by time descending, newest first. Example: times 100, 300, 200 become
                    // 300, 200, 100.
                    arenaRecordList.Sort( (ArenaRecordData data1, ArenaRecordData data2) =>
                    {
                        return data1.mTime <= data2.mTime ? 1 : -1;

                    } );

                    // Subscribers are told before the request callback runs.
                    SetArenaRecord( arenaRecordList );

                    if( requestArenaRecordCallBack != null )
                    {
                        requestArenaRecordCallBack( true );
                    }
                }
                break;
            case InCodes.OpNg:
                {
                    CatDebugger.Log( "获取战斗记录失败" );
                }
                break;
        }
    }
}
