/*
 * Runs a test dungeon stage. OnInit starts the DoLogicLoad coroutine. That coroutine sets up fixed
 * stage and camera table rows, pathfinding data from a fixed asset path and the knockback curves.
 * It then loads the player and finally runs BattleStart. BattleStart waits a configured delay,
 * activates the heroes, starts the battle managers, swaps to the battle window and enables the
 * joystick. A separate spawn path goes RefreshMonsterSpecialShow, then RefreshMonster by id, then
 * GenerateMonster, then RefreshMonster by actor. Update and OnDestroy tick and clear the SFX
 * motion frame manager used by the stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HaleTestStage : DungeonStage
{
    public HaleTestStage()
    {

    }

    protected override void OnInit()
    {
        base.OnInit();
        Singleton<ActorGoFactory>.Instance.Initialize(); //初始化对象动态分配器

        LoadStage();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Singleton<PlayerMgr>.Instance.Clear();
        Singleton<SFXMotionFrameMgr>.Instance.Clear();
    }

    public void LoadStage()
    {
        // Null progress callback is acceptable here because this DoLogicLoad override never
        // invokes onProgress.
        StartCoroutine(DoLogicLoad(null));
    }

    protected override void Update()
    {
        base.Update();
        // Ticked after the base update every frame; OnDestroy clears the same manager.
        Singleton<SFXMotionFrameMgr>.Instance.Update();
    }

    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        Singleton<BulletObjectManager>.Instance.Initialize();
        levelAdditiveProcessor = UGUITool.AddMissingComponent<AsyncLoadLevelAdditiveProcessor>(this);
        // The stage row is always id 2 whatever scene is loaded, and its dungeon type is then
        // forced to LevelChallenge.
        stageData = StageData.GetRefData(2);
        levelAdditiveProcessor = UGUITool.AddMissingComponent<AsyncLoadLevelAdditiveProcessor>(this);
        stageData.dungeonType = EDungeonType.LevelChallenge;
        Singleton<PlayerMgr>.Instance.Init();

        //加载相机
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            // The camera parameter writes below go through OrbitFollowCameraCtrl.Instance, so they
            // rely on an instance existing after this step.
            Object.Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
        }

        // 从表中读取相机参数
        RefSceneCamera sceneCamera = RefSceneCamera.GetRefData(7);
        // Camera row 7 is fixed; if it is missing the camera keeps whatever distance and rotations
        // it already has.
        if (sceneCamera != null)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = sceneCamera.Distance;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = sceneCamera.RotUp;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = sceneCamera.RotSide;
        }

        // Looked up on this object or its parents; BattleStart, AddActorToStage and RefreshMonster
        // all go through it.
        BattleMgr = GetComponentInParent<BaseBattleManager>();
        LoadJoyStick();
        yield return null;

        gameObject.AddComponent<DungeonDefine>();

        yield return null;
        // Runs a frame after DungeonDefine is added, because of the yield above.
        AdjustCameraDest();

        //加载寻路
        PathFinderData navData = Resources.LoadAssetAtPath<PathFinderData>("Assets/Scenes/Test/Hale/Hale.asset");
        // Missing navigation data only logs a warning; loading continues without pathfinding data.
        if (navData != null)
        {
            Singleton<PF.PathFinder>.Instance.Load_ScriptableObject(navData);
            navData = null;
        }
        else
        {
            CatDebugger.LogWarning("寻路数据不存在！");
        }

        // Resources.Load with "as" leaves a curve null if the asset is absent or of another type.
        KnockBackSpeedCurve = Resources.Load(@"Curves/KnockBackSpeedCurve_1", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockFlySpeedCurve = Resources.Load(@"Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        KnockDownSpeedCurve = Resources.Load(@"Curves/KnockFlySpeedCurve_202", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
        HitEffectCurve = Resources.Load(@"Curves/HitEffectCurve", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;

        // The player must be fully added before DungeonLoadFinished is sent and before BattleStart
        // looks up the main hero.
        yield return CoDelegator.Coroutine(DoLoadPlayer());
        MsgSender.SendMsg(SendType.DungeonLoadFinished);

        yield return StartCoroutine(BattleStart());
    }

    public IEnumerator BattleStart()
    {
        // Delay comes from the general table, defaulting to 0.5 seconds; zero or a negative value
        // skips the wait.
        float showHeroWaitForSecond = RefGeneral.GetFloatValue("ShowHeroWaitForSecond", 0.5f);
        if (showHeroWaitForSecond > 0f)
        {
            yield return new WaitForSeconds(showHeroWaitForSecond);
        }
        var hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        InputCtr.MainPlayer = hero;
        foreach (var info in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            // Team entries whose instance id has no actor in the battle manager are skipped rather
            // than activated.
            var actor = BattleMgr.GetActor(info.InstID);
            if (actor != null)
            {
                actor.Actor.gameObject.SetActive(true);
            }
            
        }

        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        // The light manager is only centered on the hero when one is valid in the scene.
        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = hero.transform;
        }

        // Non-dungeon windows are destroyed and the loading window closed before BattleWin opens
        // synchronously.
        Singleton<UIWindowController>.Instance.DestroyNonDungeonWin();
        Singleton<UIWindowController>.Instance.CloseLoadingWindow(LoadingWin.loadingWinName, true);
        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");

        MsgSender.SendMsg(SendType.HeroComeOnTheStage, hero.ActorData);
        // The joystick is enabled after HeroComeOnTheStage and before EnterStage is sent with the
        // stage data.
        _JoyStick.Enable();
        MsgSender.SendMsg(SendType.EnterStage, stageData);
    }
      
    public IEnumerator DoLoadPlayer()
    {
        var heroList = new List<int>();
        var enumerator = RefActor.GetEnumerator();
        while (enumerator.MoveNext()) heroList.Add(enumerator.Current.Id);
            
        Singleton<PersistentMgr>.Instance.Init();
        HeroModule.BizHero.Initialize();
        yield return null;

        // The test always adds actor 125 as an attacker after one frame.
        AddActorToStage(125, EFighterType.Attacker);
    }

    /// <summary>
    /// Player-type actors must first be accepted by the attacker battle team; if AddHero refuses, a
    /// warning is logged and nothing is created. Other actor types are always created. Actors with
    /// a combined part use CreateCombinedActor. Others use CreateActor, where sleepOff is false
    /// only for defend towers. Every created actor is placed at the origin with identity rotation,
    /// activated and given a ControledActorAI.
    /// </summary>
    public void AddActorToStage(int _actorId, EFighterType _fightType)
    {
        bool isAdd = true;
        var actor = RefActor.GetRefData(_actorId);
        if (actor.ActorType == EActorType.Player)
        {
            HeroModule.BizHero.CalculateProperties(_actorId, true);
            BattleTeamBiz battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker));
            isAdd = battleTeamBiz.AddHero(_actorId);
        }

        if (isAdd)
        {
            var _playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
            int instId = GenerateActorInstId();
            ActorInfo newActor;

            if (actor.CombinedPartId != 0)
            {
                newActor = ActorInfo.CreateCombinedActor(instId, _actorId, true);//意义不明
            }
            else
            {
                var sleepOff = actor.ActorType != EActorType.DefendTower; 
                newActor = ActorInfo.CreateActor(instId, _actorId, true, sleepOff);
            }

            BattleMgr.AddActor(newActor, (int)_fightType, _fightType);
            newActor.InitBattleProperties();
            if (actor.ActorType == EActorType.DefendTower)
            {
                newActor.Actor.EnableAIControl(true);
            }
            newActor.Actor.Position = Vector3.zero;
            newActor.Actor.transform.rotation = Quaternion.identity;
            newActor.Actor.gameObject.SetActive(true);

            UGUITool.AddMissingComponent<ControledActorAI>(newActor.Actor).InitAICtrl();
            newActor.Actor.GetComponent<SFXEventHelper>().DrawSweapPoint = true;
            // The team list is read after AddHero, so its count includes this hero. Example: the
            // first hero gives a count of 1 and becomes leader. The second and third get AI
            // control and fill SecondHero and ThirdHero.
            if (actor.ActorType == EActorType.Player && _fightType == EFighterType.Attacker)
            {
                _playerInfo.AddTeamHero(new TeamMateInfo(newActor));

                var heroList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).HeroList;
                if (heroList.Count == 1)
                {
                    _playerInfo.SetLeaderHero(instId);
                }
                else if (heroList.Count == 2)
                {
                    _playerInfo.SecondHero = new TeamMateInfo(newActor);
                    newActor.Actor.EnableAIControl(true);
                }
                else if (heroList.Count == 3)
                {
                    _playerInfo.ThirdHero = new TeamMateInfo(newActor);
                    newActor.Actor.EnableAIControl(true);
                }
            }
            else
            {
                // Non-player actors, and players added as defenders, get IsNonecaptain set on
                // their AI.
                newActor.Actor.AI.IsNonecaptain = true;
            }
        }
        else
        {
            CatDebugger.LogWarning("所添加的英雄数量已经超过限定数量，无法再添加！");
        }
    }

    public void RefreshMonsterSpecialShow()
    {
        // Spawns unit 1594 on the defending side.
        RefreshMonster(1594, EFighterType.Defencer);
    }

    private ActorInfo RefreshMonster(int _unitId, EFighterType _fighterType = EFighterType.Defencer, bool _active = true)
    {
        // No monster is spawned once the stage has completed, and none for an unknown unit id.
        if (IsCompleted.Value)
            return null;
        //创建npc
        var unitData = UnitData.GetRefData(_unitId);
        if (unitData == null)
            return null;
        // Builds the actor and places it, then registers it with the battle manager through the
        // other RefreshMonster overload.
        var mob = GenerateMonster(unitData, _active);
        if (RefreshMonster(mob, _fighterType))
            return mob;
        mob.Destroy();
        return null;
    }

    private ActorInfo GenerateMonster(UnitData _refGenerate, bool _active = true)
    {
        if (_refGenerate == null)
        {
            return null;
        }
        // Position and Euler angles are copied component by component from the unit data.
        Vector3 pos = new Vector3(_refGenerate.Position.x, _refGenerate.Position.y, _refGenerate.Position.z);
        Vector3 eulerAngles = new Vector3(_refGenerate.EulerAngles.x, _refGenerate.EulerAngles.y, _refGenerate.EulerAngles.z);
        var mob = CreateMob(_refGenerate, _active);
        if (mob == null)
        {
            return null;
        }
        // UserData must hold the UnitData because RefreshMonster reads the fighter type back from
        // it.
        mob.UserData = _refGenerate;//对关卡状态有影响
        mob.ActorType = _refGenerate.Actortype;
        var t = mob.Actor.transform;
        t.position = pos;
        // Transform.Rotate applies the angles relative to the current rotation by default, not as
        // an absolute set.
        t.Rotate(eulerAngles);
        return mob;
    }

    private bool RefreshMonster(ActorInfo _mob, EFighterType _fighterType = EFighterType.Defencer)
    {
        var refGenerate = _mob.UserData as UnitData;
        // Team and fighter type come from the UnitData stored in UserData, so the actor must come
        // from GenerateMonster.
        BattleMgr.AddActor(_mob, (int)refGenerate.FighterType, refGenerate.FighterType);
        _mob.InitBattleProperties();
        // Ensures the monster is visible even when GenerateMonster was asked for an inactive
        // actor.
        if (!_mob.Actor.gameObject.activeSelf)
        {
            _mob.Actor.gameObject.SetActive(true);
        }

        return true;
    }


}
