/*
 * Runs a movement test stage. LoadMovingTest sets the static stage data and challenge from a stage
 * id, then asks StageMgr to load that scene. DoLogicLoad then loads pathfinding, ground material,
 * cliff fall polygons and an optional environment area. After that it sets up the camera and
 * battle manager, creates one player actor and calls BattleBegin. The player is created inactive
 * and only activated in BattleBegin, together with the battle managers, the battle window and the
 * joystick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingTestStage : DungeonStage
{
    public MovingTestStage()
    {

    }

    protected override void OnInit()
    {
        Singleton<ActorGoFactory>.Instance.Initialize(); //初始化对象动态分配器
        m_TimeShiftManager = FindObjectOfType<TimeShiftManager>();
    }

    protected override void OnDestroy()
    {
        Singleton<ActorGoFactory>.Instance.Destroy();
    }

    protected override void DoOnSceneLoadEnd()
    {
        
    }

    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        // Nothing is loaded when LoadMovingTest did not find the stage data first.
        if (stageData == null)
        {
            yield break;
        }

        m_TimeShiftManager.TimeShift_Playing(stageData.DefaultSpaceTimeType, false);
        // The data asset base name falls back to the scene name when the stage has no guide data
        // name.
        string guideDataName = stageData.sceneName;
        if (!string.IsNullOrEmpty(stageData.guideDataName))
        {
            guideDataName = stageData.guideDataName;
        }
        //加载寻路s
        PathFinderData navData = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavData(guideDataName);
        if (navData != null)
        {
            Singleton<PF.PathFinder>.Instance.Load_ScriptableObject(navData);
            navData = null;
        }
        else
        {
            CatDebugger.LogWarning(guideDataName + "寻路数据不存在！");
        }


        //加载地表材质数据
        _material_graph = UGUITool.AddMissingComponent<PF.MaterialGraph>(transform);
        // Companion assets reuse the base name with suffixes, for example "Town" loads
        // "Town_material" and "Town_freefall".
        MaterialData materialData = Singleton<LocalAssetMgr>.Instance.Load_DungeonGroundMeterialData(guideDataName + "_material");
        if (materialData != null)
        {
            _material_graph.LoadSTO(materialData);
            materialData = null;
        }
        else
        {
            CatDebugger.LogWarning(guideDataName + "_material - 地表材质数据不存在！");
        }


        //加载悬崖相关多边形判定数据
        __free_fall_info = UGUITool.AddMissingComponent<FreeFallInfo>(transform);
        FreeFallData freefalldata = Singleton<LocalAssetMgr>.Instance.Load_DungeonFreeFallData(guideDataName + "_freefall");
        if (freefalldata != null)
        {
            __free_fall_info.LoadSTOForGame(freefalldata);
            freefalldata = null;
        }
        else
        {
            CatDebugger.LogWarning(guideDataName + "_freefall - 悬崖多边形判定数据不存在！");
        }

        //加载环境盒子

        if (!string.IsNullOrEmpty(stageData.EnvironmentAreaName))
        {
            // A failed load and a failed instantiate both end in the same warning; on success the
            // area is reset to origin, unit scale and no rotation.
            Object environmentAreaPrefab = Singleton<LocalAssetMgr>.Instance.Load_EnvironmentArea(stageData.EnvironmentAreaName);
            GameObject environmentAreaGO = environmentAreaPrefab != null ? Object.Instantiate(environmentAreaPrefab) as GameObject : null;
            if (environmentAreaGO == null)
            {
                CatDebugger.LogWarning("环境盒子预制体不存在！");
            }
            else
            {
                environmentAreaGO.name = stageData.EnvironmentAreaName;
                environmentAreaGO.transform.localPosition = Vector3.zero;
                environmentAreaGO.transform.localScale = Vector3.one;
                environmentAreaGO.transform.localEulerAngles = Vector3.zero;
            }
        }
        Singleton<EnvironmentMgr>.Instance.Init();
        // Progress is reported as 85 after scene data and 88 after the player loads.
        onProgress(85);

        yield return null;

        Singleton<PlayerMgr>.Instance.Init();

        //加载相机
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            Object.Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
        }

        // 从表中读取相机参数
        RefSceneCamera sceneCamera = RefSceneCamera.GetRefData(stageData.Id);
        if (sceneCamera != null)
        {
            OrbitFollowCameraCtrl.Instance.destDistance = sceneCamera.Distance;
            OrbitFollowCameraCtrl.Instance.destCameraRotUp = sceneCamera.RotUp;
            OrbitFollowCameraCtrl.Instance.destCameraRotSide = sceneCamera.RotSide;
            // Unity appends "(Clone)" to instantiated objects. Stripping it lets a lookup by the
            // plain name, such as GameObject.Find("OrbitCameraCtrl") in SkillEffectTester, match.
            // This happens only when a camera row exists.
            OrbitFollowCameraCtrl.Instance.name = OrbitFollowCameraCtrl.Instance.name.Replace("(Clone)", string.Empty);
        }

        BattleMgr = GetComponentInParent<BaseBattleManager>();
        Singleton<BulletObjectManager>.Instance.Initialize();
        LoadJoyStick();
        AdjustCameraDest();
        InitCameraSpeed();
       
        yield return StartCoroutine(DoLoadPlayer());

        onProgress(88);
        DoDungeonCameraRoam();
        
        MsgSender.SendMsg(SendType.DungeonLoadFinished);

        BattleBegin();
        yield return null;
    }

    IEnumerator DoLoadPlayer()
    {
        var heroList = new List<int>();
        var enumerator = RefActor.GetEnumerator();
        while (enumerator.MoveNext()) heroList.Add(enumerator.Current.Id);

        Singleton<PersistentMgr>.Instance.Init();
        HeroModule.BizHero.Initialize();
        yield return null;
        int actorId = 0;
        // TryParse leaves 0 on failure, so an empty or invalid DefaultPlayerId, like any value of
        // zero or less, falls back to actor 111.
        int.TryParse(DebugScene.DefaultPlayerId,out actorId);
        if (actorId <= 0)
        {
            actorId = 111;
        }
        DoLoadPlayer(actorId, EFighterType.Attacker);
    }

    void DoLoadPlayer(int _actorId, EFighterType _fightType)
    {
        // Spawn position and rotation come from the stage data rather than the actor table.
        Vector3 pos = stageData.playerPosition;

        var _playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (_playerInfo == null)
        {
            return;
        }

        //创建骑士
        int actorId = _actorId;
        var actor = RefActor.GetRefData(actorId);
        if (actor == null)
        {
            return;
        }
        int instId = GenerateActorInstId();

        ActorInfo newActor = ActorInfo.CreateActor(instId, actorId, false, true);
        if (newActor == null)
        {
            return;
        }
        BattleMgr.AddActor(newActor, (int)EFighterType.Attacker, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(newActor.InstId, newActor.Refdata.Id);

        // 重新初始化属性
        newActor.InitBattleProperties();

        newActor.Actor.Position = new Vector3(pos.x, pos.y, pos.z);
        newActor.Actor.transform.rotation = Quaternion.Euler(stageData.playerRotation);
        // Kept inactive and player-controlled until BattleBegin activates every team hero.
        newActor.Actor.gameObject.SetActive(false);
        newActor.Actor.EnableAIControl(false);
        UGUITool.AddMissingComponent<ControledActorAI>(newActor.Actor).InitAICtrl();
        _playerInfo.AddTeamHero(new TeamMateInfo(newActor));
        // The single created hero is both added to the team and made leader, so GetMainHero in
        // BattleBegin returns it.
        _playerInfo.SetLeaderHero(instId);

    }

    protected override void BattleBegin()
    {
        var hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        InputCtr.MainPlayer = hero;

        foreach (var info in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            var actor = BattleMgr.GetActor(info.InstID);
            if (actor != null)
            {
                actor.Actor.gameObject.SetActive(true);
            }
        }

        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = hero.transform;
        }
        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");

        MsgSender.SendMsg(SendType.HeroComeOnTheStage, hero.ActorData);
        JoyStick.Enable();
        // EnterStage here carries the challenge row set in LoadMovingTest rather than the stage
        // data.
        MsgSender.SendMsg(SendType.EnterStage, challenge);
    }

    public static void LoadMovingTest(int _id)
    {
        // stageData and challenge are set here before the scene loads so DoLogicLoad can read them
        // afterwards.
        stageData = StageData.GetRefData(_id);
        if (stageData == null)
        {
            CatDebugger.LogError("不存在的场景:" + _id);
            return;
        }
        challenge = RefChallenge.GetRefdata(stageData.Id_Server);
        CoDelegator.Coroutine(Singleton<StageMgr>.Instance.LoadMovingStage(stageData.sceneName));
    }
}
