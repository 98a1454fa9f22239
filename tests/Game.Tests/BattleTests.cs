using System;
using System.Collections;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class BattleTests
{
    static void RunUntil(Func<bool> _done, int _maxFrames)
    {
        for (int i = 0; i < _maxFrames && !_done(); i++)
        {
            PlayerLoop.RunFrame();
        }
        Assert.True(_done());
    }

    static void RunToEnd(IEnumerator _routine)
    {
        bool done = false;
        CoDelegator.Coroutine(Then(_routine, () => done = true));
        RunUntil(() => done, 300);
    }

    static IEnumerator Then(IEnumerator _routine, Action _end)
    {
        yield return CoDelegator.Coroutine(_routine);
        _end();
    }

    // Enters the shipped single-player dungeon as the stage manager does: its scene, then its stage
    // and battle manager, loaded with hero 1 in the attack team.
    static SinglePlayerDungeonStage EnterDungeon()
    {
        DebugAsset.Load_LocalAsset = true;
        if (!CatGame.IsValid())
        {
            // The game's root, without its start: the tables and the player's data are set here.
            new GameObject("CatGame").AddComponent<CatGame>().enabled = false;
            new GameObject("GameBase").AddComponent<GameBase>();
        }
        if (!SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(Resources.Load("Test/UIRootTwoD")));
        }
        Singleton<RefDataMgr>.Instance.InitLoadingBasic();
        RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
        RunToEnd(Singleton<RefDataMgr>.Instance.Init());
        CharacterMgr.Instance.Init();
        HeroModule.BizHero.Initialize();
        Singleton<GameGuideManager>.Instance.Init();

        Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).AddHero(1);

        DungeonStage.stageData = StageData.GetRefData(1);
        DungeonStage.challenge = RefChallenge.GetRefdata(DungeonStage.stageData.Id_Server);
        Unity.LoadLevel(DungeonStage.stageData.sceneName, false);
        PlayerLoop.RunFrame();
        GameObject stageGo = new GameObject("Stage");
        stageGo.AddComponent<SinglePlayerBattleManager>();
        SinglePlayerDungeonStage stage = stageGo.AddComponent<SinglePlayerDungeonStage>();
        RunToEnd(stage.StageLoad(_progress => { }));
        return stage;
    }

    static ActorInfo Spawn(DungeonStage _stage, int _actorId, EFighterType _side)
    {
        ActorInfo actor = ActorInfo.CreateActor(_stage.GenerateActorInstId(), _actorId, true, false);
        _stage.BattleMgr.AddActor(actor, (int)_side, _side);
        actor.InitBattleProperties();
        return actor;
    }

    // A physical hit deals the phase's percent of attack less half the defence, plus its fixed damage.
    [Fact]
    public void AHitDealsItsPhaseDamageAfterHalfTheDefence()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        ActorInfo caster = Spawn(stage, 2, EFighterType.Attacker);
        ActorInfo target = Spawn(stage, 2, EFighterType.Defencer);
        AttackInfo hit = AttackInfo.Spawn();
        hit.casterActor = caster.Actor;
        hit.casterActorInfo = caster;
        hit.hitData = new HitData();
        hit.skillInfo = RefSkill.GetRefData(201);
        hit.skillPhaseInfo = RefSkillPhase.GetRefData(10101);

        target.Actor.AttackedDeal.PushAttacked(hit);

        // 500 hp - ((100 attack - 80 defence / 2) * 150% + 10)
        Assert.Equal(400, target.Properties.Hp.Value);
    }
}
