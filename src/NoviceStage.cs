using System.Collections;
using System.Collections.Generic;
using LuaFramework;
using UnityEngine;

/// <summary>
/// The novice dungeon a new account plays before it has a role. A Lua script (the NoviceStage
/// module) directs it step by step through the calls below: each step ends by calling DoNext,
/// directly or once what it started is over (a story closed, a wait, the last mob dead). The
/// player then picks a hero, names the role, and EndNoviceGuild enters the world.
/// </summary>
public class NoviceStage : DungeonStage
{
    const string LuaModule = "NoviceStage";
    const string GuideModule = "NoviceGuide";
    const string AirShipName = "AirShip";
    const string SceneBreakName = "SceneBreak_";
    const string HeroineName = "Heroine";
    const int HeroGroup = 1;
    const int MobGroup = 2;

    /// <summary>
    /// Whether bullets hit actors; off while a scripted show should not be interrupted.
    /// </summary>
    [System.NonSerialized]
    public bool isCanBulletObjectHit = true;
    [System.NonSerialized]
    public bool isFirstHeroCanSwitchCaptain = false;
    [System.NonSerialized]
    public bool isSecondHeroCanSwitchCaptain = false;
    [System.NonSerialized]
    public bool isThirdHeroCanSwitchCaptain = false;

    private int selectHeroId = 111;
    private bool doNextInMobDeath = false;
    private bool ended = false;
    private ActorInfo heroine;
    private NoviceStageCameraMgr cameraMgr;
    private GameObject selectHeroShow;

    #region 加载

    protected sealed override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // The account has no role yet, so no heroes came from the server: the stage's heroes are
        // the configured ones at their first level.
        HeroModule.BizHero.Initialize();
        yield return StartCoroutine(DoDungeonLoad(onProgress));
        yield return StartCoroutine(base.DoLogicLoad(onProgress));
        PreLoadSceneDoor();
        onProgress(90);
        MsgSender.SendMsg(SendType.DungeonLoadFinished);
        UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10011);
        // A long hold in the screen's upper right offers to skip the stage, as in the city.
        gameObject.AddComponent<SkipGuide>();
        // The script takes over from here.
        Util.CallMethod(LuaModule, "Start");
    }

    /// <summary>
    /// Lets the script run its next step.
    /// </summary>
    public void DoNext()
    {
        if (!ended)
        {
            Util.CallMethod(LuaModule, "DoNext");
        }
    }

    public void DoNextWaitForTime(float _time)
    {
        StartCoroutine(CO_DoNextAfter(_time));
    }

    private IEnumerator CO_DoNextAfter(float _time)
    {
        yield return new WaitForSeconds(_time);
        DoNext();
    }

    #endregion

    #region 角色

    private ActorInfo AddActor(int _actorId, Vector3 _pos, Vector3 _rot, int _group, EFighterType _fighterType)
    {
        ActorInfo info = ActorInfo.CreateActor(GenerateActorInstId(), _actorId, true, true, 1f, ActorMatType.InGame);
        if (info == null)
        {
            return null;
        }
        BattleMgr.AddActor(info, _group, _fighterType);
        BattleMgr.CreatPlayerBattleData(info.InstId, info.Refdata.Id);
        info.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
        info.Actor.Position = _pos;
        info.Actor.transform.rotation = Quaternion.Euler(_rot);
        return info;
    }

    /// <summary>
    /// A hero of the player's side that the script moves; it takes no input and has no AI.
    /// </summary>
    public ActorInfo CreatActor(int _heroID, Vector3 _pos, Vector3 _rot)
    {
        ActorInfo info = AddActor(_heroID, _pos, _rot, HeroGroup, EFighterType.Attacker);
        info.Actor.EnableAIControl(false);
        return info;
    }

    /// <summary>
    /// The hero the player controls: it leads the team and the joystick drives it.
    /// </summary>
    public long CreatMainActor(int _heroID, Vector3 _pos, Vector3 _rot)
    {
        ActorInfo info = CreatActor(_heroID, _pos, _rot);
        UGUITool.AddMissingComponent<ControledActorAI>(info.Actor).InitAICtrl();
        PlayerInfo playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        playerInfo.AddTeamHero(new TeamMateInfo(info));
        playerInfo.SetLeaderHero(info.InstId);
        if (InputCtr != null)
        {
            InputCtr.MainPlayer = Singleton<PlayerMgr>.Instance.GetMainHero();
        }
        return info.InstId;
    }

    /// <summary>
    /// A teammate that fights by its own AI.
    /// </summary>
    public long CreatOtherActor(int _heroID, Vector3 _pos, Vector3 _rot)
    {
        ActorInfo info = AddActor(_heroID, _pos, _rot, HeroGroup, EFighterType.Attacker);
        Singleton<PlayerMgr>.Instance.PlayerInfo.AddTeamHero(new TeamMateInfo(info));
        info.Actor.EnableAIControl(true);
        return info.InstId;
    }

    public long CreatMob(int _mobID, Vector3 _pos, Vector3 _rot, bool _isAI)
    {
        ActorInfo info = AddActor(_mobID, _pos, _rot, MobGroup, EFighterType.Defencer);
        info.Actor.EnableAIControl(_isAI);
        return info.InstId;
    }

    /// <summary>
    /// A mob that enters by its show animation and cannot be hurt for _protectTime seconds.
    /// </summary>
    public void CreateMobWithSpecialShow(int _actorId, Vector3 _pos, Vector3 _rot, float _protectTime, string _animClipName)
    {
        ActorInfo info = AddActor(_actorId, _pos, _rot, MobGroup, EFighterType.Defencer);
        info.Actor.EnableAIControl(false);
        Animator animator = info.Actor.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.Play(_animClipName);
        }
        StartCoroutine(CO_EnableAI(info, _protectTime));
    }

    private IEnumerator CO_EnableAI(ActorInfo _info, float _time)
    {
        isCanBulletObjectHit = false;
        yield return new WaitForSeconds(_time);
        isCanBulletObjectHit = true;
        if (!_info.IsDead())
        {
            _info.Actor.EnableAIControl(true);
        }
    }

    /// <summary>
    /// The two mob waves and the big mob of the stage, from its unit table.
    /// </summary>
    public void CreateTeamMob1()
    {
        RefreshUnits(0, stageData.unitDataIds.Count / 2);
    }

    public void CreateTeamMob2()
    {
        RefreshUnits(stageData.unitDataIds.Count / 2, stageData.unitDataIds.Count);
    }

    private void RefreshUnits(int _from, int _to)
    {
        for (int i = _from; i < _to; i++)
        {
            RefreshMonster(stageData.unitDataIds[i], EFighterType.Defencer);
        }
    }

    public void CreateMob260(Vector3 _pos, Vector3 _rot)
    {
        CreatMob(260, _pos, _rot, true);
    }

    public void KillAllMob()
    {
        KillAllMonster();
    }

    /// <summary>
    /// With _value on, the script goes on once no mob is left.
    /// </summary>
    public void SetDoNextInMobDeath(bool _value)
    {
        doNextInMobDeath = _value;
    }

    protected override bool OnActorDead(ActorInfo _info)
    {
        bool result = base.OnActorDead(_info);
        if (doNextInMobDeath && _info.FighterType == EFighterType.Defencer && BattleMgr.GetGroupActorList(MobGroup).TrueForAll(a => a == _info || a.IsDead()))
        {
            doNextInMobDeath = false;
            DoNext();
        }
        return result;
    }

    public void SetAllActorActive(bool _value)
    {
        foreach (ActorInfo info in BattleMgr.GetAllActorList())
        {
            info.Actor.gameObject.SetActive(_value);
        }
    }

    public void SetAllActorAi(bool _value)
    {
        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        foreach (ActorInfo info in BattleMgr.GetAllActorList())
        {
            if (info.Actor != mainHero)
            {
                info.Actor.EnableAIControl(_value);
            }
        }
    }

    public void DoActorMoveTo(long _instId, Vector3 _pos)
    {
        ActorInfo info = BattleMgr.GetActor(_instId);
        if (info != null)
        {
            info.Actor.MoveTo(_pos);
        }
    }

    /// <summary>
    /// The actor is hit from the given direction and plays its hurt.
    /// </summary>
    public void DoActorHurt(long _instId, Vector3 _forward)
    {
        ActorInfo info = BattleMgr.GetActor(_instId);
        if (info != null)
        {
            info.Actor.transform.forward = -_forward;
            info.Actor.Hurt();
        }
    }

    /// <summary>
    /// The actor casts the skill of that id, whichever of its skill slots holds it.
    /// </summary>
    public void ActorCasterSkill(long _instId, int _skillId)
    {
        ActorInfo info = BattleMgr.GetActor(_instId);
        if (info == null)
        {
            return;
        }
        Actor actor = info.Actor;
        RefActor refData = info.Refdata;
        if (refData.mobaSkillIds.Contains(_skillId))
        {
            actor.DoCastMobaSkill(refData.mobaSkillIds.IndexOf(_skillId));
        }
        else if (refData.RageSkill_1_Ids.Contains(_skillId))
        {
            actor.DoRageSkill(refData.RageSkill_1_Ids.IndexOf(_skillId));
        }
        else if (refData.OffsettingSkillId == _skillId)
        {
            actor.DoCastSpecialSkill();
        }
        else
        {
            actor.DoCommonAttack();
        }
    }

    public void DoActorShow(string _content, bool _value, float _waitTime)
    {
        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        DialogueDbubbleMgr.RequireDialogueDbubble(mainHero, GameMessage.GetLang(_content));
        if (_value)
        {
            DoNextWaitForTime(_waitTime);
        }
    }

    #endregion

    #region 女主与笼子

    /// <summary>
    /// The captive the heroes free; she stays out of the fight until saved.
    /// </summary>
    public long CreateHeroine(int _actorId)
    {
        heroine = AddActor(_actorId, stageData.Destination, Vector3.zero, HeroGroup, EFighterType.Attacker);
        heroine.Actor.name = HeroineName;
        heroine.Actor.EnableAIControl(false);
        return heroine.InstId;
    }

    public void CreateCage(Vector3 _pos, Vector3 _rot)
    {
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_SceneDoor("Ironcage");
        GameObject cage = Instantiate(prefab) as GameObject;
        cage.transform.position = _pos;
        cage.transform.eulerAngles = _rot;
        if (heroine != null)
        {
            cage.GetComponent<Cage>().Init(heroine);
        }
    }

    public void SaveHeroine()
    {
        Cage cage = FindObjectOfType<Cage>();
        if (cage != null)
        {
            cage.DoSave();
        }
        if (heroine != null)
        {
            Singleton<PlayerMgr>.Instance.PlayerInfo.AddTeamHero(new TeamMateInfo(heroine));
            heroine.Actor.EnableAIControl(true);
        }
    }

    #endregion

    #region 门

    public void OpenDoor(int _doorId)
    {
        if (DoorDic.ContainsKey(_doorId))
        {
            DoorDic[_doorId].OpenDoor();
        }
    }

    public void CloseDoor(int _doorId)
    {
        if (DoorDic.ContainsKey(_doorId))
        {
            DoorDic[_doorId].CloseDoor();
        }
    }

    #endregion

    #region 镜头与场景动画

    public void PlayNoviceCameraAnim(string _aniName)
    {
        Singleton<CameraRoamMgr>.Instance.PlayCameraAnim(_aniName);
    }

    public void MoveCameraToActorWithTime(long _instId, float _time)
    {
        ActorInfo info = BattleMgr.GetActor(_instId);
        if (info != null && OrbitFollowCameraCtrl.Instance != null)
        {
            OrbitFollowCameraCtrl.Instance.ChangeMoveTime(_time);
            OrbitFollowCameraCtrl.Instance.SetTraceTarget(info.Actor.transform);
        }
    }

    public void PlayCameraShake(string _name)
    {
        SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(_name);
    }

    public void DO_TimeSlow(float _duration, float _amount)
    {
        SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(_duration, _amount);
    }

    public void DoRadialBlur(float _duration, float _amount)
    {
        SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(_duration, _amount);
    }

    /// <summary>
    /// Plays a state of the animator on a scene object, placed first when a place is given.
    /// </summary>
    private void PlaySceneAnim(string _objName, string _state, Vector3? _pos = null, Vector3? _rot = null)
    {
        GameObject go = GameObject.Find(_objName);
        if (go == null)
        {
            CatDebugger.LogWarning("新手关卡场景中没有 " + _objName);
            return;
        }
        go.SetActive(true);
        if (_pos.HasValue)
        {
            go.transform.position = _pos.Value;
            go.transform.eulerAngles = _rot.Value;
        }
        Animator animator = go.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.Play(_state);
        }
    }

    public void PlayAirShipShowAnim(Vector3 _pos, Vector3 _rot)
    {
        PlaySceneAnim(AirShipName, "Show", _pos, _rot);
    }

    public void PlayAirShipMoveAnim(Vector3 _pos, Vector3 _rot)
    {
        PlaySceneAnim(AirShipName, "Move", _pos, _rot);
    }

    public void PlayAirShipLeaveAnim()
    {
        PlaySceneAnim(AirShipName, "Leave");
    }

    public void PlaySceneBreak1104()
    {
        PlaySceneAnim(SceneBreakName + 1104, "Break");
    }

    public void PlaySceneBreak1105()
    {
        PlaySceneAnim(SceneBreakName + 1105, "Break");
    }

    public void ShowGuidanceArrow(int _index)
    {
        Util.CallMethod(GuideModule, "ShowArrow", _index);
    }

    public void HideGuidanceArrow()
    {
        Util.CallMethod(GuideModule, "HideArrow");
    }

    #endregion

    #region 剧情与战斗界面

    /// <summary>
    /// Shows the story dialogues of the ids in _content ("1,2,3"); with _isDoNext the script goes on
    /// when the story window closes.
    /// </summary>
    public void ShowStory(string _content, bool _isDoNext)
    {
        List<int> storyList = new List<int>();
        foreach (string id in _content.Split(','))
        {
            storyList.Add(int.Parse(id));
        }
        Singleton<UIWindowController>.Instance.OpenWindowSync("StoryModeWin", new StoryWinBiz(storyList));
        if (_isDoNext)
        {
            StartCoroutine(CO_DoNextWhenClosed("StoryModeWin"));
        }
    }

    private IEnumerator CO_DoNextWhenClosed(string _winName)
    {
        while (Singleton<UIWindowController>.Instance.IsWindowOpened(_winName))
        {
            yield return null;
        }
        DoNext();
    }

    /// <summary>
    /// The battle window and the joystick, and the battle itself, start here.
    /// </summary>
    public void OpenBattleWinAndJoy()
    {
        LoadJoyStick();
        BattleBegin();
    }

    public void ActiveHeroHeadIconButton()
    {
        isFirstHeroCanSwitchCaptain = true;
        isSecondHeroCanSwitchCaptain = true;
        isThirdHeroCanSwitchCaptain = true;
    }

    /// <summary>
    /// Which skill buttons of the battle window answer, as the script lists them ("1,2,3").
    /// </summary>
    public void ActiveSkillButton(string _state)
    {
        Util.CallMethod(GuideModule, "ActiveSkillButton", _state);
    }

    /// <summary>
    /// 引导只放开列出的技能按钮（1 普攻，2、3 技能，4 特殊技，5 怒气技，6 队伍技）。
    /// </summary>
    public void ActiveSkillButton(List<int> _state)
    {
        MsgSender.SendMsg(SendType.SetBattleWinSkillButtonActive, _state);
    }

    public void AddTeamSkillEnergyToFull()
    {
        NewTeamSkillMgr.Instance.TeamEnergyObserverable.Value = NewTeamSkillMgr.Instance.TeamEnergyUpperLimit;
    }

    public void DoVictory(Vector3 _pos)
    {
        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainHero != null)
        {
            mainHero.Position = _pos;
        }
        VicotyMode();
    }

    #endregion

    #region 引导

    public void StartGuild(int _guildId)
    {
        Util.CallMethod(GuideModule, "Start", _guildId);
    }

    public void StopGuild(int _guildId)
    {
        Util.CallMethod(GuideModule, "Stop", _guildId);
    }

    public void StartJoyGuild()
    {
        Util.CallMethod(GuideModule, "Start", "Joy");
    }

    public void StopJoyGuild()
    {
        Util.CallMethod(GuideModule, "Stop", "Joy");
    }

    public void StartCommonAttackGuild()
    {
        Util.CallMethod(GuideModule, "Start", "CommonAttack");
    }

    public void StartSpecialSkillGuild()
    {
        Util.CallMethod(GuideModule, "Start", "SpecialSkill");
    }

    public void StartHeroHeadIconGuild(bool _isSecondHero)
    {
        if (_isSecondHero)
        {
            isSecondHeroCanSwitchCaptain = true;
        }
        else
        {
            isThirdHeroCanSwitchCaptain = true;
        }
        Util.CallMethod(GuideModule, "Start", _isSecondHero ? "SecondHeroHeadIcon" : "ThirdHeroHeadIcon");
    }

    public void StartRageSkillGuild()
    {
        GuideSkill(GuideSkillType.RageSkill);
    }

    public void StartMoba1Guild()
    {
        GuideSkill(GuideSkillType.MobaSkill);
    }

    public void StartMoba2Guild()
    {
        GuideSkill(GuideSkillType.MobaSkill);
    }

    public void StartTeamSkillGuild()
    {
        GuideSkill(GuideSkillType.TeamSkill);
    }

    private void GuideSkill(GuideSkillType _type)
    {
        Singleton<GameGuideManager>.Instance.GuideSkill(BattleMgr.GetGroupActorList(MobGroup), Singleton<PlayerMgr>.Instance.GetMainHero(), _type);
    }

    #endregion

    #region 选人与创建角色

    public NoviceStageCameraMgr GetNoviceStageCameraMgr()
    {
        if (cameraMgr == null)
        {
            cameraMgr = FindObjectOfType<NoviceStageCameraMgr>();
        }
        return cameraMgr;
    }

    public int GetSelectHeroId()
    {
        return selectHeroId;
    }

    /// <summary>
    /// A pick, from the role window or a tap in the scene: the camera glides to the hero.
    /// </summary>
    public void SetSelectHeroId(int _heroId)
    {
        selectHeroId = _heroId;
        GetNoviceStageCameraMgr().LookHero(_heroId);
        MsgSender.SendMsg(SendType.NoviceStageSelectHero, _heroId);
    }

    /// <summary>
    /// Shows the hero picked in the role window at the given place, in place of the last one.
    /// </summary>
    public void PlaySelectHeroAnimation(int _heroId, Vector3 _pos, Vector3 _rot)
    {
        HideSelectHeroAnimation();
        selectHeroShow = Singleton<LocalAssetMgr>.Instance.Load_Actor(_heroId);
        if (selectHeroShow != null)
        {
            selectHeroShow = Instantiate(selectHeroShow, _pos, Quaternion.Euler(_rot)) as GameObject;
        }
    }

    public void HideSelectHeroAnimation()
    {
        if (selectHeroShow != null)
        {
            Destroy(selectHeroShow);
            selectHeroShow = null;
        }
    }

    public void OpenCreateNameWindow()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideNameWin");
    }

    /// <summary>
    /// Skips the rest of the script: only naming the role is left.
    /// </summary>
    public void FastPassNoviceStage()
    {
        ended = true;
        StopAllCoroutines();
        SetAllActorActive(false);
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        OpenCreateNameWindow();
    }

    /// <summary>
    /// The role exists: the novice part is over and the world is entered.
    /// </summary>
    public void EndNoviceGuild()
    {
        ended = true;
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideNameWin");
        Singleton<UIWindowController>.Instance.CloseWindow("NoviceCreateRoleWin");
        UtilGame.SendNoviceStageStepToPHP(UtilGame.GetPHPURL() + "/Guide/index", 10030);
        NetClient.LogicSession.Instance.EnterWorld();
    }

    #endregion
}
