/*
 * Connects boss-invade model events and server notifies to the UI. It passes model events on to
 * its own subscribers, answers team, kick and end events with dialogs, and runs the move into a
 * networked boss fight. The constructor fetches the model before calling RegEvent, because
 * RegEvent first unhooks everything from the current model. Team creation is a chain of three
 * steps: create the team, set the formation from the level-challenge attacker team, then open the
 * prepare window. Every path out of a room ends in ProcessQuitRoom, which restores windows or
 * quits the stage according to the current scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetClient;

public class BossInvadeMsgProcessor : Singleton<BossInvadeMsgProcessor>
{
    private BossInvadeModel model;

    public BossInvadeMsgProcessor()
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        RegEvent();
    }

    /// <summary>
    /// Runs UnRegEvent on whatever model is held at that moment, so the model and the session stop
    /// calling into this instance.
    /// </summary>
    ~BossInvadeMsgProcessor()
    {
        UnRegEvent();
    }
   
    /// <summary>
    /// A signal with no parameters, shared by the four relay events below; subscribers read state
    /// back through HasInvitation or HasBossInavde.
    /// </summary>
    public delegate void BossInvadeOverViewHandler();

    public event BossInvadeOverViewHandler BossInvadeBeginEvent;

    public event BossInvadeOverViewHandler BossInvadeEndEvent;

    public event BossInvadeOverViewHandler BossInvadeInviteJoinNotifyEvent;

    public event BossInvadeOverViewHandler BossInvadeRefuseInvitationEvent;

    public bool HasInvitation
    {
        get { return model.HasInvitation; }
    }

    /// <summary>
    /// True only while a boss is set and has not expired: BossId must be above zero and EndTime
    /// later than the local clock. Example: BossId 5 with EndTime a minute ahead gives true; BossId
    /// 0 gives false whatever EndTime is.
    /// </summary>
    public bool HasBossInavde
    {
        get
        {
            BIData biData = model.ownBIData;
            return biData.BossId > 0 && model.ownBIData.EndTime > System.DateTime.Now;
        }
    }

    public void RegEvent()
    {
        // Each login has a model of its own: the one before is let go of.
        UnRegEvent();
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // OnEnterBattleFieldNotify receives every enter-battlefield notify and itself ignores any
        // dungeon type but BossInvade.
        LogicSession.Instance.RegNotifyHandler(InCodes.EnterBattleFieldNotify, OnEnterBattleFieldNotify);

        // After each rebuilt session, OnAfterReconnected checks whether a room was open.
        LogicSession.Instance.RegSessionBuiltEvent(OnAfterReconnected);

        model.BossInvadeBeginEvent += OnBossInvadeBegin;
        model.DestroyTeamEvent += ProcessDestroyTeamNotify;
        model.KickTeammateEvent += ProcessBossInvdeKickMateEvent;
        model.BossInvadeEndEvent += ProcessBossInvadeEndEvent;
        model.BeginFightEvent += ProcessBeginFightEvent;
        model.CancelFightEvent += ProcessCancelFightEvent;

        // BossInvadeEndEvent gets two handlers: the room dialog above and the relay to this
        // class's own subscribers.
        model.BossInvadeEndEvent += OnBossInvadeEnd;
        model.BossInvadeInviteJoinEvent += OnReceiveInvitation;
        model.BossInvadeRefuseJoinEvent += OnRefuseInvitation;
    }

    /// <summary>
    /// Undoes RegEvent. RegEvent also calls it before adding any handler, so it must run on a model
    /// with nothing attached, which removing a handler from a C# event allows.
    /// </summary>
    public void UnRegEvent()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, OnEnterBattleFieldNotify);

        LogicSession.Instance.UnRegSessionBuiltEvent(OnAfterReconnected);

        model.BossInvadeBeginEvent -= OnBossInvadeBegin;
        model.DestroyTeamEvent -= ProcessDestroyTeamNotify;
        model.BossInvadeEndEvent -= ProcessBossInvadeEndEvent;
        model.KickTeammateEvent -= ProcessBossInvdeKickMateEvent;
        model.BeginFightEvent -= ProcessBeginFightEvent;
        model.CancelFightEvent -= ProcessCancelFightEvent;

        model.BossInvadeEndEvent -= OnBossInvadeEnd;
        model.BossInvadeBeginEvent -= OnBossInvadeBegin;
        model.BossInvadeInviteJoinEvent -= OnReceiveInvitation;
        model.BossInvadeRefuseJoinEvent -= OnRefuseInvitation;
    }

    /// <summary>
    /// Starts the create-team, set-form, open-prepare-window chain. No result comes back to the
    /// caller, and a failed create ends the chain without notice.
    /// </summary>
    public void CreateTeam()
    {
        model.RequestCreateTeam(CreateTeamCallBack);
    }

    private void ProcessDestroyTeamNotify()
    {
        // Shown when the team is disbanded; confirming runs ProcessQuitRoom.
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeTeamDestroyNotify"),
                                     GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), null,
                                     () => ProcessQuitRoom(), string.Empty, false);
    }

    private void ProcessBossInvdeKickMateEvent(int _index)
    {
        // Kicks only matter while the player is in a room.
        if (!model.isInRoom)
        {
            return;
        }
        // When the kicked slot equals model.assistorIndex, the player is asked to leave. Otherwise
        // a tip names the teammate who was removed.
        if (_index == model.assistorIndex)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossKickTeammateNotify"),
                                         GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), null,
                                         () => ProcessQuitRoom(), string.Empty, false);
        }
        else
        {
            string mateName = string.Empty;
            // Only slots 1 and 2 map to a teammate; any other index leaves the name empty.
            // Example: index 2 formats teammate02.Name into the tip text.
            if (_index == 1)
            {
                BITeammate mate = model.teammate01;
                mateName = mate.Name;
            }
            else if (_index == 2)
            {
                mateName = model.teammate02.Name;
            }

            string text = string.Format(GameMessage.GetLang("BossKickTeammateTip"), mateName);
            GameMessage.TipsMessage(text, 200f, 1f);
        }
    }

    private void ProcessBossInvadeEndEvent()
    {
        // Runs only while in a room. On confirm the leader destroys the team and anyone else
        // leaves it. ProcessQuitRoom follows only when the request reports success, so a failed
        // request leaves the player where they are.
        if (!model.isInRoom)
        {
            return;
        }
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeEndNotify"), GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"), null,
            () =>
            {
                if (model.isLeader)
                {
                    model.RequestDestroyTeam(_ok => { if (_ok) { ProcessQuitRoom(); } });
                }
                else
                {
                    model.RequestLeaveTeam(_ok =>
                    { if (_ok) 
                      { ProcessQuitRoom(); } 
                    });
                }
            }, string.Empty, false);
    }

    /// <summary>
    /// Begin-fight and cancel-fight are hooked in RegEvent but do nothing here.
    /// </summary>
    private void ProcessBeginFightEvent()
    { }

    private void ProcessCancelFightEvent()
    { }
    
    private void OnAfterReconnected()
    {
        if (model.isInRoom)
        {
            // The flag is cleared before the dialog, so a further reconnect does not raise a
            // second box for the same room.
            model.isInRoom = false;
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeEndNotify"), GameMessage.GetLang("Cancel"),
                                         GameMessage.GetLang("Confirm"), null,
                                         () => ProcessQuitRoom(), string.Empty, false);
        }
    }

    private void CreateTeamCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // The formation sent is the hero list of the level-challenge attacker team, reused for
            // the boss team.
            int teamId = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
            List<int> formHeroList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId).HeroList;
            model.RequestSetForm(formHeroList, 0, SetFormCallBack);
        }
    }

    private void SetFormCallBack(bool _ok, int _power)
    {
        // _power is not read; only success matters. Every open window closes before the prepare
        // window opens with a leader biz built over the same model.
        if (_ok)
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            BITeamLeaderBiz biz = new BITeamLeaderBiz(model);
            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadePrepareWin", biz, null);
        }
    }

    private void OnEnterBattleFieldNotify(ProtoRecv _notify)
    {
        // The same notify code arrives for other dungeon types, so anything but BossInvade returns
        // without being unpacked.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.BossInvade)
        {
            return;
        }

        //解析数据
        EnterBattleFieldNotify notify = new EnterBattleFieldNotify();
        _notify.UnPack(notify);
        // Both flags drop at once because the player leaves the room for the fight. The reconnect
        // and end-event dialogs, which test isInRoom, no longer fire.
        model.isWaitingFight = false;
        model.isInRoom = false;
        //战斗服务器的数据
        string serverIP = notify._fight_server_addr;
        ushort port = notify._fight_server_port;
        uint fightId = notify._fight_id;
        string token = notify._token;
        byte playerId = notify._player_id;

        // NetBattleMgr is reset before the fight-session hooks are added and the connection is
        // opened.
        Singleton<NetBattleMgr>.Instance.Init();

        // Once the fight client is bound, city windows and overlays are hidden; the same is done
        // when the fight finishes.
        FightSession.Instance.OnBindClientOk += (_1, _2, _3, _4, _5, _6) =>
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        };
        // A failed bind closes any confirm box and clears the battle manager, undoing the Init
        // above.
        FightSession.Instance.OnBindClientOpNg += () =>
        {
            Singleton<UIWindowController>.Instance.CloseWindow("ConfirmCancelWin", true);
            Singleton<NetBattleMgr>.Instance.Clear();
        };
        FightSession.Instance.OnBindClientFSFightFinishedEvent += _1 =>
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
        };
        Singleton<NetBattleMgr>.Instance.EnterBattleField(serverIP, port, fightId, token, playerId,
                                                    (_win, _protoRecv) =>
        {
            // Rewards in the result go into the inventory before the win/lose branch, so they are
            // kept in both cases.
            BossFightResult fightResultNet = new BossFightResult();
            _protoRecv.UnPack(fightResultNet);
            BIFightResult fightResult = new BIFightResult(fightResultNet);
            Singleton<ItemManager>.Instance.AddHeroList(fightResultNet._rewards._hero_set);
            Singleton<ItemManager>.Instance.AddEquipList(fightResultNet._rewards._equip_set);

            if (_win)
            {
                // The victory window waits for the stage's victory show. If the stage is not a
                // MultiDungeonStage, no victory window opens, but the model is still told of the
                // win.
                MultiDungeonStage stage = Singleton<StageMgr>.Instance.Stage as MultiDungeonStage;
                if (stage != null)
                {
                    stage.ProcessVictoryShow(() =>
                    {
                        BIFightVictoryBiz victoryBiz = new BIFightVictoryBiz(fightResult,EDungeonType.BossInvade);
                        Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeVictoryWin", victoryBiz, null);
                    }); //触发显示一帧之后弹出结算界面;
                }

                model.ProcessBossFightWin(fightResult);
                CatDebugger.Log("BossInvade Win");
            }
            else
            {
                // A loss opens the failure window, broadcasts BossInvadeFail and updates the
                // model.
                Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin", null, null);
                MsgSender.SendMsg(SendType.BossInvadeFail);

                model.ProcessBossFightFail();
                CatDebugger.Log("BossInvade Failed");
            }
        });
    }
    /// <summary>
    /// This method and the three below it pass model events on to this class's subscribers; the
    /// null check covers an event that has none.
    /// </summary>
    private void OnBossInvadeBegin()
    {
        if (BossInvadeBeginEvent != null)
        {
            BossInvadeBeginEvent();
        }
    }

    private void OnBossInvadeEnd()
    {
        if (BossInvadeEndEvent != null)
        {
            BossInvadeEndEvent();
        }
    }

    private void OnReceiveInvitation()
    {
        if (BossInvadeInviteJoinNotifyEvent != null)
        {
            BossInvadeInviteJoinNotifyEvent();
        }
    }

    private void OnRefuseInvitation()
    {
        if (BossInvadeRefuseInvitationEvent != null)
        {
            BossInvadeRefuseInvitationEvent();
        }
    }

    private void ProcessQuitRoom()
    {
        // Picks the return path by current scene. In the main city it resets to MainWin and adds
        // the window for the area the player was in.
        if (Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity)
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
            if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.Tower)
            {
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
            }
            if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.ChapterMap)
            {
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin", null, null);
            }
        }
        else if (Singleton<StageMgr>.Instance.GameScene == GameStage.Dungeon)
        {
            // In a dungeon, an online battle connection is cleared first. Guild dungeons return to
            // the guild scene window; all others send QuitStage.
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                Singleton<NetBattleMgr>.Instance.Clear();
            }
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Guild)
            {
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("GuildSceneWin", null, null);
            }
            else
            {
                MsgSender.SendMsg(SendType.QuitStage);
            }
        }
        else
        {
            CatDebugger.Log("未知情况！");
        }
    }
}
