/*
 * Runs a stage built around one chosen hero. The static entry point stores that hero in the
 * attacker team and loads the dungeon. DoDungeonLoad and DoLogicLoad then spawn the hero hidden,
 * preload assets, and reveal it in BattleBegin. While running, Update tops up group-2 actors to
 * _refreshCount by spawning random unit types from the stage data. The hero's hurt callback
 * refills its HP. The entry point and DoLoadPlayer look up the same team id, which is how the hero
 * id passes across the level load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

///
/// 无限关卡
/// 
public class NewHeroDungeonStage : DungeonStage
{
    [System.NonSerialized]
    public List<int> ActiveButtonList = new List<int> { 1, 2, 3, 4, 5, 6 };

    //刷新怪点数 
    private int _refreshCount = 2;
    /// <summary>
    /// Set by DoLoadPlayer. OnNewHeroHurt checks it for null, since loading can return before it is
    /// assigned.
    /// </summary>
    private ActorInfo _newHero;

    public NewHeroDungeonStage()
    {

    }
    //进入关卡
    public static void EnterNewHeroDungeonStage(int _actor_id)
    {
        //1.要把关卡类型放在队伍添加之前. 2.所有static字段都会跨越LoadLevel持续存在，必须保证恰当的初始化.（考虑循环）
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.NewHero;
        // The LevelChallenge attacker team is used even though the dungeon type is NewHero, and
        // DoLoadPlayer reads this same team to find the hero.
        BattleTeamBiz teamAttacBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
        // Clearing first makes the hero added next sit at index 0, which DoLoadPlayer takes as the
        // hero id.
        teamAttacBiz.Clear();//先清空数据
        teamAttacBiz.AddHero(_actor_id);
        HeroModule.BizHero.CalculateProperties(_actor_id, true);
        DungeonStage.LoadDungeon(41);       
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// 分帧加载方式来控制进度
    /// </summary>
    /// <returns>The logic load.</returns>    
    protected sealed override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        yield return StartCoroutine(DoDungeonLoad(onProgress));
        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        // The hero is created only after the dungeon and base loads have finished, and it stays
        // inactive until BattleBegin runs at the end of this sequence.
        DoLoadPlayer();
        onProgress(88);

        PreLoadSceneDoor();
        onProgress(90);

        DoDungeonCameraRoam();

        MsgSender.SendMsg(SendType.DungeonLoadFinished);

        Singleton<AutoFightMgr>.Instance.InitOpenFire();

        BattleBegin();

    }

    /// <summary>
    /// 通过该方法 加载关卡中需要的 材质
    /// </summary>
    protected sealed override void PreLoadEffect()
    {
        base.PreLoadEffect();

        // Only the Ice material is deduplicated by model id. The Game and Dead caches and the
        // other preloads run once per unit id, repeats included.
        List<int> racelist = new List<int>();//防止重复加载

        foreach (int id in stageData.unitDataIds)
        {
            UnitData uData = UnitData.GetRefData(id);
            RefActor racf = RefActor.GetRefData(uData.ActorId);

            // fmod bank preload
            FMODBankManager.GetInstances().LoadBank(racf.ModelId + ".bank");

            // aiv
            RefActorEffects.PreLoadActorEffect(uData.ActorId, 1);
            string aivname = "Actor_" + racf.ModelId + "_Animator_Controller";
            Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController(aivname);

            PreLoadAllSkillHitEvent(racf);

            //3个材质
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Game", racf.ModelId), 1);
            Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Dead", racf.ModelId), 1);
            if (!racelist.Contains(racf.ModelId))
            {
                Singleton<MaterialFactory>.Instance.DirectCreateCache(string.Format("Race_{0}_Ice", racf.ModelId), 1);
                racelist.Add(racf.ModelId);
            }
        }
        racelist.Clear();
        racelist = null;
    }

    protected sealed override void BattleBegin()
    {
        if (isUsingTpsCamera)
            UseTpsCamera(false);
        Actor mainActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        InputCtr.MainPlayer = mainActor;
       
        // DoLoadPlayer left the hero inactive. This loop re-enables every team hero that BattleMgr
        // still holds and skips ids with no actor.
        foreach (TeamMateInfo heroInfo in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList)
        {
            ActorInfo info = BattleMgr.GetActor(heroInfo.InstID);
            if (info != null)
            {
                info.Actor.gameObject.SetActive(true);
            }
        }

        Singleton<MobaSkillManager>.Instance.Init();
        Singleton<BattleWinMgr>.Instance.Init();
        Singleton<HeadUpNoticeMgr>.Instance.Init();

        if (SingletonMonoBehaviour<MechLightManager>.IsValid())
        {
            SingletonMonoBehaviour<MechLightManager>.Instance.centerPoint = mainActor.transform;
        }

        Singleton<UIWindowController>.Instance.OpenWindowSync("BattleWin");   
        
        MsgSender.SendMsg(SendType.HeroComeOnTheStage, mainActor.ActorData);
        JoyStick.Enable();

        MsgSender.SendMsg(SendType.EnterStage, challenge);
    }

    protected sealed override void Update() {
        if (BattleMgr != null) {
            //检查当前场上数量
            int nowCount = BattleMgr.GetGroupActorCount(2);
            if (nowCount < _refreshCount) {
                int diffCount = _refreshCount - nowCount;
                for (int i = 0; i < diffCount; i++) {
                    // The integer Random.Range excludes its upper bound, so the index stays within
                    // unitDataIds. Repeated picks of the same unit are possible.
                    int refreshInd = UnityEngine.Random.Range(0, DungeonStage.stageData.unitDataIds.Count);
                    RefreshMonster(DungeonStage.stageData.unitDataIds[refreshInd], EFighterType.Defencer);
                }
            }
        }
    }

    public void DoLoadPlayer()
    {
        var pos = DungeonStage.stageData.playerPosition;
        var rot = DungeonStage.stageData.playerRotation;

        PlayerInfo playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if(playerInfo == null)
        {
            return;
        }

        BattleTeamBiz teamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));

        List<int> heroIds = teamBiz.HeroList;
        // Any early return here leaves _newHero null and no player on the stage.
        if (heroIds.Count == 0)
        {
            return;
        }

        // The only hero used is the first in the team list, which EnterNewHeroDungeonStage placed
        // there.
        int heroID = heroIds[0];

        RefActor refData = RefActor.GetRefData(heroID);
        if (refData == null)
        {
            return;
        }

        int instId = GenerateActorInstId();
        // 这里优先创建 actor , 因为创建时 如果有技能特效未命中, 默认会创建一份. 
        _newHero = ActorInfo.CreateActor(instId, heroID, false, true, 1f, ActorMatType.InGame);
        PreLoadActorAllSkillEffect(_newHero.Refdata.Id);

        if (_newHero == null)
        {
            return;
        }

        // The hero joins group 1, which keeps it out of the group-2 count that Update refills.
        BattleMgr.AddActor(_newHero, 1);
        BattleMgr.CreatPlayerBattleData(_newHero.InstId, _newHero.Refdata.Id);
        _newHero.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
        _newHero.Actor.Position = new Vector3(pos.x, pos.y, pos.z);

        //addeventlistener        
        _newHero.ActionCallBack_OnHurt.Add(OnNewHeroHurt);

        _newHero.Actor.transform.rotation = Quaternion.Euler(rot);
        // The hero is hidden here and shown in BattleBegin, which finds it through the AllHeroList
        // entry that AddTeamHero adds below.
        _newHero.Actor.gameObject.SetActive(false);

        // The built-in AI is switched off and ControledActorAI is initialised on the actor.
        _newHero.Actor.EnableAIControl(false);
        UGUITool.AddMissingComponent<ControledActorAI>(_newHero.Actor).InitAICtrl();

        playerInfo.AddTeamHero(new TeamMateInfo(_newHero));
        playerInfo.SetLeaderHero(instId);

        FMOD.Studio.Bus heroBus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/sfx/actor_hero/{0}", _newHero.Refdata.Id));
        if (heroBus != null)
        {
            heroBus.setFaderLevel(1.3f);
        }
    }

    private void OnNewHeroHurt(int _dmg)
    {
        if (_newHero == null)
        {
            return;
        }

        // HP is reset to MaxHp on every hurt callback, whatever _dmg is, so each hit is undone
        // once the callback runs.
        _newHero.Properties.Hp.Value = _newHero.Properties.MaxHp.Value;
    }
}
