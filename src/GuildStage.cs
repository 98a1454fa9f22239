/*
 * Runs the guild scene. On logical load it reads navigation data and the environment, creates a
 * fixed set of buildings, spawns up to ten guild members as wandering actors with name tags, then
 * builds the camera and the main player. Each Update first ticks those members. Then, only when
 * the main hero has moved, it finds which building's response radius the hero is inside and sends
 * enter and leave messages. It also opens a building's window when a walk started by
 * StartTracingStand reaches that building. GuildStageBuilding holds a building's scene object,
 * label and squared radius. GuildStagePlayer is a two-state stand/move wanderer that walks between
 * random building stand points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NetClient;

public class GuildStage : DungeonStage
{
    /// <summary>
    /// Guild members keyed by actor instance id. The list holds the same objects for per-frame
    /// iteration.
    /// </summary>
    Dictionary<int, GuildStagePlayer> m_InstanceIdToGuildPlayer = new Dictionary<int, GuildStagePlayer>();
    private List<GuildStagePlayer> m_GuildPlayerList = new List<GuildStagePlayer>(); //为了在update效率上,方便遍历.

    Dictionary<int, GuildStageBuilding> m_IdToGuildBuilding = new Dictionary<int, GuildStageBuilding>();
    private List<GuildStageBuilding> m_GuildBuildingList = new List<GuildStageBuilding>();
    /// <summary>
    /// Id of the building whose range the hero is inside, or -1 for none. Messages fire only when
    /// this value changes.
    /// </summary>
    private int m_CurrentCloseToBuidlingId = -1;
    /// <summary>
    /// The building ids created in DoLoadStage. Each one must have a RefGuildBuilding row.
    /// </summary>
    private int[] m_buildingId = new int[] { 1000, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008 };

    private Vector3 m_RecordPlayerPosition = new Vector3();//用来当自己角色位置改变时候,响应一些触发点.

    private bool m_StartTracingStand = false;//是否开启下一阶段:寻路完成时候,开启站立.
    /// <summary>
    /// Target stand point and building id recorded by StartTracingStand. They are only read while
    /// m_StartTracingStand is true.
    /// </summary>
    private Vector3 m_TracingStandPosition = new Vector3();
    private int m_TracingBuildId = 0;
    IGuildData _guildData = null;
    //缓存对象
    private object[] m_CacheParam = new object[1];

    /// <summary>
    /// The name-tag pool is created here so that it exists before DoLoadStage requests tags for
    /// members.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        {
            m_NameGoPool = new exObjectPool<GameObject>(OnNameGoGet, OnNameGoRelease);
            m_InstanceIdToGuildPlayer.Clear();
            m_GuildPlayerList.Clear();
            m_IdToGuildBuilding.Clear();
            m_GuildBuildingList.Clear();
        }

    }

    protected override void Update()
    {

        // Nothing is updated, not even the wandering members, until a main hero exists.
        Player player = PlayerMgr.Instance.GetMainHero();
        if (player == null)
        {
            return;
        }

        for (int i = m_GuildPlayerList.Count - 1; i >= 0; i--)
        {
            m_GuildPlayerList[i].Update();
        }

        int cloestBuidlingId = -1;
        // Building and arrival checks run only on frames where the hero's position differs from
        // the last recorded one.
        if (PlayerMgr.Instance.GetMainHero().Position != m_RecordPlayerPosition)
        {
            m_RecordPlayerPosition = PlayerMgr.Instance.GetMainHero().Position;

            //这边是为了方便做开发,不影响主要流程,毕竟没有建筑相关功能,为了打开界面,暂时这么处理.
            for (int i = 0; i < m_GuildBuildingList.Count; i++)
            {
                // Squared distance is compared with the squared range. With a range of 3 (9
                // squared), a hero 2.5 away gives 6.25 and counts as inside.
                float dis = Vector3.SqrMagnitude((m_GuildBuildingList[i].BuildPosition - m_RecordPlayerPosition));
                if (dis < m_GuildBuildingList[i].SqrtResponRange)
                {
                    cloestBuidlingId = m_GuildBuildingList[i].BuildingId;
                    break;//这边直接跳出,因为默认规定,建筑范围不相交.
                }
            }

            //是第一个进入触发范围,抛消息:近距离建筑物.
            if (cloestBuidlingId != -1)
            {
                // Staying inside the same building sends nothing further. Moving straight into
                // another building's range sends a new enter message without a leave message.
                if (m_CurrentCloseToBuidlingId != cloestBuidlingId)
                {
                    m_CurrentCloseToBuidlingId = cloestBuidlingId;
                    m_CacheParam[0] = m_CurrentCloseToBuidlingId;
                    MsgSender.SendMsg(SendType.GuildSceneCloseToBuilding, m_CacheParam);

                    //首次判定是否为点击建筑物引起:再一次确定:当最终进入触发范围,并且进入的建筑是目标建筑时,打开界面.
                    if (m_StartTracingStand && m_TracingBuildId == m_CurrentCloseToBuidlingId)
                    {
                        MsgSender.SendMsg(SendType.GuildSceneCloseToBuildingOpen, m_CacheParam);
                    }
                }
            }
            //离开任何建筑触发范围,并且当前已经有触发建筑:不考虑前面的判定:最小化判定
            else if (m_CurrentCloseToBuidlingId != -1)
            {
                m_CurrentCloseToBuidlingId = -1;
                // Sent once, when the hero leaves the last building's range.
                MsgSender.SendMsg(SendType.GuildSceneLeaveBuilding, null);
            }


            //如果开启寻路完成后站立表现.
            if (m_StartTracingStand == true)
            {

                float dis = Vector3.SqrMagnitude((m_TracingStandPosition - player.Position));
                // A squared distance below 0.05 means the hero is within about 0.22 units of the
                // stand point.
                if (dis < 0.05f)
                {
                    player.PushAct(ActionCmd.Stand());
                    m_StartTracingStand = false;
                }

                //要是处于寻路中,角色的使用寻路状态为false时候,表示已经完成位置变更.
                if (player.UsePathFinding == false)
                {
                    m_StartTracingStand = false;
                }
            }
        }
    }

    /// <summary>
    /// Runs after movement so each member's ground height matches where it ended the frame.
    /// </summary>
    void LateUpdate()
    {
        for (int i = m_GuildPlayerList.Count - 1; i >= 0; i--)
        {
            m_GuildPlayerList[i].LateUpdate();
        }
    }

    protected override void DoPreLoad(OnProgress onProgress)
    {
        base.DoPreLoad(onProgress);
        // Pre-creates the guild window so that DoLoadStage can open it.
        UIWindowController.Instance.PreCreateWins("GuildSceneWin");
    }

    /// <summary>
    /// The order matters: stage content and members first, then the player manager, camera,
    /// joystick and player. The load-finished and enter-stage messages go out last.
    /// </summary>
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        //缺帧:等加载界面ui初始化完成.
        yield return null;

        DoLoadStage();

		PlayerMgr.Instance.Init();

		// The orbit camera is instantiated from Resources only when no instance exists yet. Its
		// "(Clone)" suffix is stripped below.
		if (OrbitFollowCameraCtrl.Instance == null)
		{
			GameObject.Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
		}

		// Camera distance and angles are applied only if this stage id has a RefSceneCamera row.
		RefSceneCamera sceneCamera = RefSceneCamera.GetRefData(stageData.Id);

		if (sceneCamera != null)
		{
			OrbitFollowCameraCtrl.Instance.destDistance = sceneCamera.Distance;
			OrbitFollowCameraCtrl.Instance.destCameraRotUp = sceneCamera.RotUp;
			OrbitFollowCameraCtrl.Instance.destCameraRotSide = sceneCamera.RotSide;
			OrbitFollowCameraCtrl.Instance.name = OrbitFollowCameraCtrl.Instance.name.Replace("(Clone)",string.Empty);
		}

		LoadJoyStick();
        DoLoadPlayer();
		DoDungeonCameraRoam();
		MsgSender.SendMsg(SendType.DungeonLoadFinished);

		Player player = PlayerMgr.Instance.GetMainHero();
		// Input is bound to the hero that DoLoadPlayer just created.
		InputCtr.MainPlayer = player;
		JoyStick.Enable();

        MsgSender.SendMsg(SendType.EnterStage, DungeonStage.challenge);
    }

    void DoLoadStage()
    {
        // A non-empty guideDataName replaces the scene name when looking up navigation data.
        string sceneName = DungeonStage.stageData.sceneName;
        if (!string.IsNullOrEmpty(DungeonStage.stageData.guideDataName))
        {
            sceneName = DungeonStage.stageData.guideDataName;
        }

        PathFinderData navdata = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavData(sceneName);
        if (navdata != null)
        {
            Singleton<PF.PathFinder>.Instance.Load_ScriptableObject(navdata);
            navdata = null;
        }
        else
        {
            // Missing navigation data only logs a warning, and loading continues without it.
            CatDebugger.LogWarning(sceneName + "寻路数据不存在！");
        }

        //环境盒子加载, 当前环境盒子为默认选项无需寻路数据.
        if (!string.IsNullOrEmpty(DungeonStage.stageData.EnvironmentAreaName))
        {
            // The environment instance is placed at the origin with unit scale and no rotation.
            GameObject envPrefab = Singleton<LocalAssetMgr>.Instance.Load_EnvironmentArea(DungeonStage.stageData.EnvironmentAreaName);
            GameObject envOb = envPrefab != null ? Instantiate(envPrefab) as GameObject : null;
            if (envOb == null)
            {
                CatDebugger.LogWarning("环境盒子预制体不存在！");
            }
            else
            {
                envOb.name = DungeonStage.stageData.EnvironmentAreaName;
                envOb.transform.localPosition = Vector3.zero;
                envOb.transform.localScale = Vector3.one;
                envOb.transform.localEulerAngles = Vector3.zero;
            }
        }

        //公会场景建筑创建
        for (int i = 0; i < m_buildingId.Length; i++)
        {
            // Buildings must exist before the members below, because GuildStagePlayer picks its
            // start point through RequestTestPosition. Dictionary.Add throws if an id repeats.
            GuildStageBuilding guildBuilding = new GuildStageBuilding(m_buildingId[i]);
            m_GuildBuildingList.Add(guildBuilding);
            m_IdToGuildBuilding.Add(m_buildingId[i], guildBuilding);
        }

        //公会场景人物创建
        _guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
        List<int> guildMemberls = _guildData.GetAllGuildMember();
        GuildMember member;
        int curCount = 0;
        for (int i = 0; i < guildMemberls.Count; i++)
        {
            // The check happens before each candidate. Once ten members have spawned, curCount is
            // 10 and the loop stops.
            if (curCount > 9)
            {
                break;
            }
            member = _guildData.GetGuildMemberData(guildMemberls[i]);
            // The local player is never spawned as a wanderer.
            if (member.PlayerId == CharacterMgr.Instance.PlayerId.Value)
            {
                continue;
            }
            // Only members whose LastOnLineTime is 0 are spawned.
            if (member.LastOnLineTime != 0)
            {
                continue;
            }

            // Members without a positive HeroId are skipped and do not count toward the limit of
            // ten.
            if (member.HeroId > 0)
            {
                GuildStagePlayer guildPlayer = new GuildStagePlayer(this, member.HeroId);
                m_InstanceIdToGuildPlayer.Add(guildPlayer.instanceId, guildPlayer);
                m_GuildPlayerList.Add(guildPlayer);

                //创建名字.
                GameObject newNameGo = RequestNameGo();
                // The tag follows the member's head mount point, raised 1 unit, and is parented
                // under the 3D widget root.
                FollowGameObject followGameObject = UGUITool.AddMissingComponent<FollowGameObject>(newNameGo);
                followGameObject.followObj = guildPlayer.HeadMountPoint;
                followGameObject.offset = new Vector3(0.0f, 1.0f, 0.0f);
                Transform parent = UI3DWidgetManager.GetRoot(newNameGo).transform;
                newNameGo.transform.SetParent(parent);
                newNameGo.transform.localScale = Vector3.one;

                UnityEngine.UI.Text txt_Level =        UGUITool.GetChildControl<UnityEngine.UI.Text>(newNameGo, "Txt_Level");
                UnityEngine.UI.Text txt_Name =        UGUITool.GetChildControl<UnityEngine.UI.Text>(newNameGo, "Txt_Name");
                //添加级别以及名字
                txt_Level.text = member.Level.ToString();
                txt_Name.text = member.PlayerName;

                newNameGo.SetActive(true);

                curCount++;
            }
        }

        //打开公会场景界面.
        UIWindowController.Instance.OpenWindow("GuildSceneWin");

        // Building name labels are shown only after all buildings have been created above.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();

        EnvironmentMgr.Instance.Init();
    }

    protected void DoLoadPlayer()
    {
        //构建主角信息
        BattleTeamBiz battleTeamBiz = BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
        // Uses the first hero of the level-challenge attacker team. If the team is empty or the id
        // is not positive, it falls back to actor 111.
        int actorId = battleTeamBiz.HeroList.Count <= 0 ? 0 : battleTeamBiz.HeroList[0];

        if (actorId <= 0)
        {
            actorId = 111;
        }

        PlayerInfo playerInfo = PlayerMgr.Instance.PlayerInfo;
        RefActor refActor = RefActor.GetRefData(actorId);

        int instId = GenerateActorInstId();
        // A fresh instance id is used, so this hero cannot collide with the member instances.
        ActorInfo player = ActorInfo.CreateActor(instId, actorId, true, false, 1.0f, ActorMatType.InGame);
        player.InitBattleProperties();

        player.Position = DungeonStage.stageData.playerPosition;
        player.Actor.EnableAIControl(false);
        player.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);

        player.GroupID = 1;
        player.FighterType = EFighterType.Attacker;

        MsgSender.SendMsg(SendType.ActorCreate, player);

        // The new actor is registered as a team hero and then made leader.
        playerInfo.AddTeamHero(new TeamMateInfo(player));
        playerInfo.SetLeaderHero(instId);
    }

    public Vector3 RequestTestPosition()
    {
        // Integer Random.Range excludes its maximum, so with 9 buildings this returns stand points
        // of indices 0 to 7.
        return m_GuildBuildingList[UnityEngine.Random.Range(0, m_GuildBuildingList.Count - 1)].StandPosition;
    }


    /// <summary>
    /// 执行:点击行为
    /// </summary>
    public void StartTracingStand(int buildingId, Vector3 position)
    {

        //考虑处于距离相交,状态还未判定,更容易操作的思路:如果处于建筑范围距离内的情况下,直接判定.
        if (m_CurrentCloseToBuidlingId != -1)
        {
            if (buildingId == m_CurrentCloseToBuidlingId)
            {
                m_CacheParam[0] = m_CurrentCloseToBuidlingId;
                MsgSender.SendMsg(SendType.GuildSceneCloseToBuildingOpen, m_CacheParam);
                PlayerMgr.Instance.GetMainHero().PushAct(ActionCmd.Stand());
                m_StartTracingStand = false;
                return;
            }
        }

        m_StartTracingStand = true;
        m_TracingStandPosition = position;
        m_TracingBuildId = buildingId;
    }

    //切换角色
    public void SwitchMainPlayer(int actorId)
    {
        Player old = PlayerMgr.Instance.GetMainHero();
        Vector3 oldPos = old.Position;
        PlayerInfo playerInfo = PlayerMgr.Instance.PlayerInfo;
        // The dead message is sent while the old actor still exists, before it is removed from the
        // team and destroyed.
        MsgSender.SendMsg(SendType.ActorDead, old.ActorData);

        playerInfo.DelTeamHero(old.InstId);
        old.DestroyObject();

        RefActor refActor = RefActor.GetRefData(actorId);

        int instId = GenerateActorInstId();
        ActorInfo player = ActorInfo.CreateActor(instId, actorId, true, false, 1.0f, ActorMatType.InGame);
        player.InitBattleProperties();

        player.Position = oldPos;
        player.Actor.EnableAIControl(false);
        player.Actor.InitActorLayer(Layer.PlayerLayer, Layer.MobLayer);

        player.GroupID = 1;
        player.FighterType = EFighterType.Attacker;

        MsgSender.SendMsg(SendType.ActorCreate, player);

        playerInfo.AddTeamHero(new TeamMateInfo(player));
        playerInfo.SetLeaderHero(instId);
        InputCtr.MainPlayer = player.Actor;
        CharacterMgr.Instance.ChangeTeamHeadIcon(actorId);
        UIWindowController.Instance.CloseWindow("TeamIconChangeWin");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // After the base teardown, the joystick is disabled and each building's name label is
        // removed.
        _JoyStick.Disable();

        for (int i = 0; i < m_GuildBuildingList.Count; i++)
        {
            m_GuildBuildingList[i].Destroy();
        }
    }

    #region Gameobject For Actor Name Widget

    private exObjectPool<GameObject> m_NameGoPool;

    //请求
    public GameObject RequestNameGo()
    {
        // When no inactive tag remains, a new one is instantiated and handed to the pool, so Get
        // always has one to return.
        if (m_NameGoPool.countInactive == 0)
        {
            GameObject go = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("PlayerName", false, true)) as GameObject;
            m_NameGoPool.DirectCreate(go);
        }

        return m_NameGoPool.Get();
    }

    //释放
    public void ReleaseNameGo(GameObject go)
    {
        m_NameGoPool.Release(go);
    }

    private void OnNameGoGet(GameObject go)
    {
    }

    private void OnNameGoRelease(GameObject go)
    {
    }
    #endregion//Actor Name Widget

    private void OnDrawGizmos()
    {
        //draw bulid ring.
        for (int i = 0; i < m_GuildBuildingList.Count; i++)
        {
            // Draws the actual radius, not the squared value used in Update.
            exStaticDebugger.DrawCircle(Quaternion.identity, m_GuildBuildingList[i].BuildPosition, m_GuildBuildingList[i].RespondRange, Color.yellow);
        }

    }
}

/// <summary>
/// Builds one guild building from its RefGuildBuilding row. It uses the prefab when one is named
/// and a 2-unit cube otherwise, then adds a screen label that follows the building.
/// </summary>
public class GuildStageBuilding
{

    private Vector3 m_StandPosition;
    private Vector3 m_BuildingPosition;
    private float m_RespondRange = 0f;
    private float m_SqrtResponRange;
    public float RespondRangeSqrt;
    private int m_BuildingId;

    private GameObject m_Performer;
    private FollowGameObject m_FollowGameObject;
    UnityEngine.UI.Text m_TxtBuildingName;
    UnityEngine.UI.Image m_ImgRedPoint;

    public GuildStageBuilding(int buildingId)
    {
        m_BuildingId = buildingId;
        RefGuildBuilding refGuildBuilding = RefGuildBuilding.GetRefData(m_BuildingId);



        //有预制体
        if (!string.IsNullOrEmpty(refGuildBuilding.prefabName))
        {
            //创建建筑表现.
            m_Performer = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Guild(refGuildBuilding.prefabName, false, true)) as GameObject;
            m_Performer.transform.position = refGuildBuilding.buildingPos;
            m_Performer.SetActive(true);

            GameObject go = m_Performer.transform.Find(refGuildBuilding.ChildGoName).gameObject;
            // Plays the row's effect on the named child of the prefab instance.
            SFXPlay.Instance.Play(go, refGuildBuilding.Effect);
        }
        else
        {
            //默认替代方案,缺省建筑物预制体.
            m_Performer = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // The fallback cube is only scaled. Range checks still use buildingPos from the table.
            m_Performer.transform.localScale = Vector3.one * 2;
        }


        //属性赋予
        m_StandPosition = refGuildBuilding.standPos;
        m_RespondRange = refGuildBuilding.buildRespondRange;
        m_BuildingPosition = refGuildBuilding.buildingPos;
        // Stores the squared range for Update's distance test, so a range of 4 becomes 16.
        m_SqrtResponRange = m_RespondRange * m_RespondRange;

        //请求头顶的建筑名字.
        GameObject guildBuildingName = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("GuildBuildingNameCtrl", false, true)) as GameObject;

        // The label prefab must contain Go_Name/Txt_Name and Go_Name/Img_RedPoint.
        m_TxtBuildingName = UGUITool.GetChildControl<UnityEngine.UI.Text>(guildBuildingName, "Go_Name/Txt_Name");

        m_ImgRedPoint = UGUITool.GetChildControl<UnityEngine.UI.Image>(guildBuildingName, "Go_Name/Img_RedPoint");

        m_TxtBuildingName.text = GameMessage.GetLang(refGuildBuilding.buildName);

        // The label lives under the 2D UI root's building container, not under the building
        // itself.
        guildBuildingName.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform);
        guildBuildingName.transform.localScale = Vector3.one;

        //显示活动的ui界面
        guildBuildingName.SetActive(true);

        //创建跟随,跟随着目标建筑.
        m_FollowGameObject = guildBuildingName.GetComponent<FollowGameObject>();

        Transform trans = m_Performer.transform.Find("MountPoint");

        // The label tracks the building's MountPoint child through FollowGameObject.
        m_FollowGameObject.followObj = trans;

    }

    #region Function


    /// <summary>
    /// Only the label object is destroyed. Nulling the field makes repeated calls do nothing.
    /// </summary>
    public void Destroy()
    {
        if (m_FollowGameObject != null)
        {
            Object.Destroy(m_FollowGameObject.gameObject);
            m_FollowGameObject = null;
        }
    }
    #endregion//Function



    #region Property

    public Vector3 StandPosition
    {
        get { return m_StandPosition; }
    }

    public Vector3 BuildPosition
    {
        get { return m_BuildingPosition; }
    }

    public float RespondRange
    {
        get { return m_RespondRange; }
    }

    public float SqrtResponRange
    {
        get { return m_SqrtResponRange; }
    }


    public int BuildingId
    {
        get { return m_BuildingId;}
    }
    #endregion//Property


}


/// <summary>
/// Drives one spawned guild member. It stands for a random 2 to 5 seconds, runs to a random
/// building stand point, and stands again on arrival.
/// </summary>
public class GuildStagePlayer
{
    enum ThinkStep
    {
        Moving,       
        Standing,     
    }

    private ThinkStep m_ThinkStep;
    GuildStage m_GuildStage;
    private Actor m_Player;

    private float m_StandTime = 0f;
    private float m_StartThinkTime = 0f;
    private Vector3 m_PrevRequestPosition;

    public GuildStagePlayer(GuildStage guildStage, int actorId)
    {
        m_GuildStage = guildStage;

        //创建角色.
        GameObject go = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(actorId, false)) as GameObject;
        m_Player = go.GetComponent<Actor>();
        // The id comes from the stage, so it stays unique as a dictionary key in GuildStage.
        m_Player.InstId = m_GuildStage.GenerateActorInstId();

        if (m_Player.ActionController)
        {
            m_Player.ActionController.enabled = true;
        }

        //赶紧开启寻路组件.寻路.
        if (m_Player.PathFindingAI)
        {
            m_Player.PathFindingAI.enabled = true;
        }

        m_Player.Exhibition(true, RefActor.GetRefData(actorId), ActorMatType.InGame);

        // Starts at a random building stand point. It is placed before activation so it appears
        // there.
        m_Player.Position = m_GuildStage.RequestTestPosition();
        m_Player.gameObject.SetActive(true);

        //开启寻路控制.
        m_Player.UsePathFinding = true;

        //修改.为了适应高度,需要修改行走高度动态获取
        m_Player.RefreshGroundHeight();

        m_StartThinkTime = Time.time;
        // Float Random.Range gives a wait between 2 and 5 seconds.
        m_StandTime = UnityEngine.Random.Range(2f, 5f);

        m_ThinkStep = ThinkStep.Standing;

        if (m_Player.Animator != null)
        {
            m_Player.Animator.SetInteger("BaseLayerAction", (int)UnitActionType.eIdle);
            m_Player.Animator.SetFloat("Move_Speed", 1.0f);
        }
    }
    #region Property

    public int instanceId
    {
        get
        {
            // Unity's object bool check makes this 0 once the actor has been destroyed.
            return m_Player ? m_Player.InstId : 0;
        }
    }

    public Transform HeadMountPoint
    {
        get
        {
            return m_Player ? m_Player.MountPoint : null;
        }
    }
    #endregion//Property



    //针对角色,进行位置变化!
    public void Update()
    {
        switch (m_ThinkStep)
        {
            case ThinkStep.Standing:
                {
                    // Once the wait passes, a new target is chosen and pathfinding starts toward
                    // it.
                    if (Time.time - m_StartThinkTime > m_StandTime)
                    {
                        m_PrevRequestPosition = m_GuildStage.RequestTestPosition();
                        m_Player.TrackingTargetPosition(m_PrevRequestPosition);//执行寻路.
                        
                        m_ThinkStep = ThinkStep.Moving;

                        if (m_Player.Animator != null)
                        {
                            m_Player.Animator.SetInteger("BaseLayerAction", (int)UnitActionType.eRun);
                        }

                     }
                }
                break;
            case ThinkStep.Moving:
                {
                    // The squared distance is compared with the radius itself. A radius of 0.5
                    // therefore means arrival within about 0.71 units.
                    float mag = Vector3.SqrMagnitude(m_PrevRequestPosition - m_Player.Position);
                    //判定是否到达位置.
                    if (mag <= m_Player.GetRadius())
                    {
                        m_StandTime = UnityEngine.Random.Range(2f, 5f);
                        m_StartThinkTime = Time.time;
                        //修改为站立状态.
                        m_ThinkStep = ThinkStep.Standing;

                        //播放动作.
                        if (m_Player.Animator != null)
                        {
                            m_Player.Animator.SetInteger("BaseLayerAction", (int)UnitActionType.eIdle);
                        }


                    }
                    //未到达且已不再寻路时,重新寻路.
                    else if (m_Player.PathFindingAI.MovingState == PF.MovingState.Stop)
                    {
                        m_Player.TrackingTargetPosition(m_PrevRequestPosition);
                    }
                }
                break;

        }
    }

    public void LateUpdate()
    {
        if (m_Player)
        {
            // Called every frame to keep the actor on the ground as it moves.
            m_Player.RefreshGroundHeight();
        }
    }
}
