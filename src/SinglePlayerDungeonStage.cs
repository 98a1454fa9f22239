/*
 * Runs a single-player dungeon on top of DungeonStage. DoLogicLoad loads the dungeon and base
 * stage, spawns the player's team, starts the camera roam and begins battle. DoLoadPlayer creates
 * the heroes from the battle team list and places the first three in formation. It also spawns the
 * protect, intercept or defence targets the stage data asks for. The leader's Hp is observed to
 * toggle a red screen flash below 20%, and OnDestroy releases that subscription and effect. OnGUI
 * adds debug buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;

public class SinglePlayerDungeonStage : DungeonStage
{
    /// <summary>
    /// NonSerialized keeps Unity from saving this field, so every instance starts with 1 to 6
    /// rather than a value stored in the scene.
    /// </summary>
    [System.NonSerialized]
    public List<int> ActiveButtonList = new List<int> { 1, 2, 3, 4, 5, 6 };

    /// <summary>
    /// Created in DoLoadPlayer; it stays null if loading returned early.
    /// </summary>
    System.IDisposable playerHpSubscribe;

    string cmdStr = string.Empty;

    protected override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// Disposing the subscription keeps OnHeroHpChanged from running after the stage is gone; a red
    /// flash still playing is stopped too.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (playerHpSubscribe != null)
        {
            playerHpSubscribe.Dispose();
        }
		Singleton<PlayerMgr>.Instance.Clear ();
    
        if (__life_less_20_per_warnning_effect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(__life_less_20_per_warnning_effect);
        }
    }

    /// <summary>
    /// Order matters. The dungeon loads before the base load, and the heroes exist before the
    /// camera roam and the load-finished message. BattleBegin runs last, followed only by the
    /// optional TPS camera.
    /// </summary>
    protected override IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        yield return StartCoroutine(DoDungeonLoad(onProgress));

        yield return StartCoroutine(base.DoLogicLoad(onProgress));

        DoLoadPlayer();

        onProgress(88);

        DoDungeonCameraRoam();

        MsgSender.SendMsg(SendType.DungeonLoadFinished);
        
        Singleton<AutoFightMgr>.Instance.InitOpenFire();

        BattleBegin();

        if (isUsingTpsCamera)
        {
            UseTpsCamera(false, 0f, 0f, 0f, 0f, 20f, 0.3f, 0.4f);
        }
    }

    /// <summary>
    /// Index 0 of the LevelChallenge attacker team becomes the leader and the rest become
    /// teammates. If there is no player info, the team is empty, or the leader has no ref data or
    /// actor, it returns and nothing is spawned. That includes the target units at the end.
    /// </summary>
    public void DoLoadPlayer()
    {
        Vector3 playerPos = DungeonStage.stageData.playerPosition;
        Vector3 secondHeroPos;
        Vector3 thirdHeroPos;

        PlayerInfo playerInfo = Singleton<PlayerMgr>.Instance.PlayerInfo;
        if (playerInfo == null)
        {
            return;
        }

        List<int> heroList = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).HeroList;
        if (heroList.Count == 0)
        {
            return;
        }

        int leaderHeroId = heroList[0];
        RefActor leaderRef = RefActor.GetRefData(leaderHeroId);
        if (leaderRef == null)
        {
            return;
        }

        int leaderInstId = GenerateActorInstId();
        ActorInfo actor = ActorInfo.CreateActor(leaderInstId, leaderHeroId, false, true, 1f, ActorMatType.InGame);
        if (actor == null)
        {
            return;
        }
        PreLoadActorAllSkillEffect(actor.Refdata.Id);

        BattleMgr.AddActor(actor, 1, EFighterType.Attacker);
        BattleMgr.CreatPlayerBattleData(actor.InstId, actor.Refdata.Id);
        actor.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
        playerHpSubscribe = actor.Properties.Hp.Subscribe(hp => OnHeroHpChanged(hp));

        actor.Actor.Position = new Vector3(playerPos.x, playerPos.y, playerPos.z);
        actor.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
        // TransformPoint runs after the leader's position and rotation are set, so the offsets
        // follow its facing. With the leader at the origin and zero rotation, the second hero goes
        // to (2,0,-2) and the third to (-2,0,-2), behind it on either side.
        secondHeroPos = actor.Actor.transform.TransformPoint(2f, 0f, -2f);
        thirdHeroPos = actor.Actor.transform.TransformPoint(-2f, 0f, -2f);
        // The leader is left inactive with AI control off, yet its ControledActorAI is still added
        // and initialised.
        actor.Actor.gameObject.SetActive(false);
        actor.Actor.EnableAIControl(false);
        UGUITool.AddMissingComponent<ControledActorAI>(actor.Actor).InitAICtrl();

        playerInfo.AddTeamHero(new TeamMateInfo(actor));
        playerInfo.SetLeaderHero(leaderInstId);

        FMOD.Studio.Bus heroBus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/sfx/actor_hero/{0}", actor.Refdata.Id));
        if (heroBus != null)
        {
            // The leader's hero sound bus is set to 1.3 while teammates get 1.
            heroBus.setFaderLevel(1.3f);
        }

        // Teammates get AI control on. Only indices 1 and 2 are positioned and stored as
        // SecondHero and ThirdHero; any later ones keep the position they were created with.
        for (int index = 1; index < heroList.Count; index++)
        {
            actor = ActorInfo.CreateActor(GenerateActorInstId(), heroList[index], false, false, 1f, ActorMatType.InGame);
            PreLoadActorAllSkillEffect(actor.Refdata.Id);
            BattleMgr.AddActor(actor, 1, EFighterType.Attacker);
            BattleMgr.CreatPlayerBattleData(actor.InstId, actor.Refdata.Id);
            actor.InitBattleProperties(-1, -1, -1, -1, false, string.Empty);
            actor.Actor.Direction = new Vector3(0f, 0f, 0f);
            actor.Actor.gameObject.SetActive(false);
            actor.Actor.transform.rotation = Quaternion.Euler(DungeonStage.stageData.playerRotation);
            actor.Actor.EnableAIControl(true);
            UGUITool.AddMissingComponent<ControledActorAI>(actor.Actor).InitAICtrl();
            playerInfo.AddTeamHero(new TeamMateInfo(actor));

            if (index == 1)
            {
                playerInfo.SecondHero = new TeamMateInfo(actor);
                actor.Actor.transform.position = secondHeroPos;
            }
            if (index == 2)
            {
                playerInfo.ThirdHero = new TeamMateInfo(actor);
                actor.Actor.transform.position = thirdHeroPos;
            }

            heroBus = FMODUnity.RuntimeManager.GetBus(string.Format("bus:/sfx/actor_hero/{0}", actor.Refdata.Id));
            if (heroBus != null)
            {
                heroBus.setFaderLevel(1f);
            }
        }

        // A target id of 0 means none. The protect target shows its life bar and name, while
        // intercept and defence targets show neither.
        if (DungeonStage.stageData.completeType == CompleteType.ProtectMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            protect_npc = RefreshProtectActor(DungeonStage.stageData.ProtectTargetUnitID, true, true);
        }

        if (DungeonStage.stageData.completeType == CompleteType.InterceptMode && DungeonStage.stageData.ProtectTargetUnitID != 0)
        {
            Intercept_target = RefreshProtectActor(DungeonStage.stageData.ProtectTargetUnitID, false, false);
        }

        if (DungeonStage.stageData.completeType == CompleteType.DefenceMode && DungeonStage.stageData.TargetIDs.Count > 0)
        {
            for (int targetIndex = 0; targetIndex < DungeonStage.stageData.TargetIDs.Count; targetIndex++)
            {
                DefendMode_targetList.Add(RefreshProtectActor(DungeonStage.stageData.TargetIDs[targetIndex], false, false));
            }
        }
    }

    /// <summary>
    /// Sealed so subclasses cannot replace this list; the base effects load first, then these four
    /// with the counts given.
    /// </summary>
    protected sealed override void PreLoadEffect()
    {
        base.PreLoadEffect();

        LocalAssetMgr.Instance.PreLoadEffect("E_Coin_Hit_1", 5);
        LocalAssetMgr.Instance.PreLoadEffect("E_DropItem_Test_1", 5);   // 20位接收道具掉落特效
        LocalAssetMgr.Instance.PreLoadEffect("E_Coin_Test_1", 5);
        LocalAssetMgr.Instance.PreLoadEffect("E_sack_Test_1", 2);
    }

    /// <summary>
    /// Handle of the playing red-flash effect. Non-null means it is on, which keeps it from being
    /// started twice.
    /// </summary>
    private GameObject __life_less_20_per_warnning_effect = null;

    //生命低于20%时屏幕红色闪动
    void OnHeroHpChanged(int _hp)
    {
        // The hp argument is ignored; the ratio comes from whichever hero PlayerMgr reports as
        // main. Example: Hp 150 of MaxHp 1000 gives 0.15 and starts the effect, while 250 gives
        // 0.25 and stops it. A MaxHp of 0 yields infinity or NaN, both failing the < 0.2 test.
        if (PlayerMgr.Instance.GetMainHero() == null)
        {
            return;
        }
        if (PlayerMgr.Instance.GetMainHero().ActorData == null)
        {
            return;
        }

        //----如果血条小余20%时屏幕出现红色闪烁
        ActorPropertiesInfo heroPrpop = PlayerMgr.Instance.GetMainHero().ActorData.Properties;
        float precentHp = (float)heroPrpop.Hp.Value / (float)heroPrpop.MaxHp.Value;

        if (precentHp < 0.2f)
        {
            if (__life_less_20_per_warnning_effect == null)
            {
                __life_less_20_per_warnning_effect = Singleton<SFXPlay>.Instance.Play(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "E_Hongkuang", 1, true,true) ;

            }
        }
        else
        {
            if (__life_less_20_per_warnning_effect != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(__life_less_20_per_warnning_effect);
                __life_less_20_per_warnning_effect = null;
            }
        }

    }

    /// <summary>
    /// Spawns the unit on the Defencer side through RefreshMonster; the two flags choose life bar
    /// and name display.
    /// </summary>
    ActorInfo RefreshProtectActor(int _unitID, bool _isAlwaysShowLifeBar = false,bool _isShowName = false)
    {
        return RefreshMonster(_unitID, EFighterType.Defencer, true, _isAlwaysShowLifeBar, _isShowName);
    }

    /// <summary>
    /// Reused buffer that GetAllActorList fills for the Hurt button.
    /// </summary>
    List<ActorInfo> actorInfoList = new List<ActorInfo>();

    /// <summary>
    /// Instance ids of debug-spawned mobs in creation order, so DelMob removes the oldest first.
    /// </summary>
    Queue<int> mobIdList = new Queue<int>();

    // 临时测试
    void OnGUI()
    {
        // Buttons appear only while MJDebug.isOpen, in two rows of four 100x30 buttons at y 110
        // and 160.
        if (MJDebug.isOpen == false)
        {
            return;
        }

        int _btnY = 110;
        if (GUI.Button(new Rect(0, _btnY, 100, 30), "Hurt"))
        {
            BattleMgr.GetAllActorList(actorInfoList);
            foreach (ActorInfo actor in actorInfoList)
            {
                // Integer division: a MaxHp of 1005 deals 100 damage, applied to every actor in
                // the list.
                actor.HurtBySelf(actor.Properties.MaxHp.Value / 10);
            }
        }

        if (GUI.Button(new Rect(100, _btnY, 100, 30), "Heal"))
        {
            Player hero = PlayerMgr.Instance.GetMainHero();
            if(hero)
            {
                hero.ActorData.HealBySelf(hero.ActorData.Properties.MaxHp.Value / 10);
                hero.ActorData.Rage.Value += 750;
            }
        }

        if (GUI.Button(new Rect(200, _btnY, 100, 30), "Restart"))
        {
            MsgSender.SendMsg(SendType.ReStartBattle);
        }

        if (GUI.Button(new Rect(300, _btnY, 100, 30), "+Energy"))
        {
            NewTeamSkillMgr.Instance.TeamEnergy += 30000;

        }

        _btnY += 50;

        if (GUI.Button(new Rect(0, _btnY, 100, 30), "AddMob"))
        {
            UnitData unitRef = UnitData.GetRefData(1);
            ActorInfo aiMob = CreateMob(unitRef, true);
            // Random.Range with int arguments excludes the upper bound, so the X and Z offsets
            // fall in -9..9 around the world origin while Y keeps the spawn height.
            aiMob.Actor.Position = new Vector3(0, aiMob.Actor.transform.position.y, 0) + new Vector3(UnityEngine.Random.Range(-9, 10), 0, UnityEngine.Random.Range(-9, 10));
            aiMob.Actor.transform.rotation = Quaternion.Euler(new Vector3(0, -180, 0));
            mobIdList.Enqueue(aiMob.InstId);
        }

        // The button is drawn first; with an empty queue the short-circuit makes a click do
        // nothing.
        if (GUI.Button(new Rect(100, _btnY, 100, 30), "DelMob") && mobIdList.Count > 0)
        {
            int id = mobIdList.Dequeue();
            DeleteMob(id);
        }

        if (GUI.Button(new Rect(200, _btnY, 100, 30), "FastPass"))
        {
            FastDungeonPass();
        }

        if (GUI.Button(new Rect(300, _btnY, 100, 30), "KillAll"))
        {
            KillAllMonster();
        }
    }
}
