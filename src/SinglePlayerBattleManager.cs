/*
 * Handles actor death in single-player battles. The actor is unregistered at once. Star rating,
 * dungeon failure and destruction of its object wait for the actor's death-process-end callback.
 * Destruction then runs as a coroutine, either after a fixed 10 seconds for free-fall deaths or
 * once DeadGroundHeight turns false.
 */
using System.Collections;
using UnityEngine;

public class SinglePlayerBattleManager : BaseBattleManager
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override bool OnActorDead(ActorInfo _info)
    {
        // After DelActor, HasActor is false, so a second death report for the same actor does
        // nothing and the callback is added only once.
        if (_info != null && HasActor(_info.InstId))
        {

            DelActor(_info.InstId);

            _info.Actor.OnDeadProcessEndCallBack.Add(delegate() {
                DungeonStage currentStage = Singleton <DungeonMgr>.Instance.GetCurrentDungeonStage();

                //死亡人数评级
                if (currentStage != null && _info.ActorType == EActorType.Player && Singleton <DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                {
                    currentStage.CheckActorDeathForStarRating();
                }

                // Failure is sent only while the stage is not completed, outside AsyncBattle and
                // Novice dungeons, when every player hero is dead and the stage is not a
                // MultiDungeonStage.
                if (currentStage != null && !currentStage.IsCompleted.Value && _info.ActorType == EActorType.Player 
                    && Singleton <DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle
                    && Singleton <DungeonMgr>.Instance.EDungeonType != EDungeonType.Novice
                        && Singleton <PlayerMgr>.Instance.PlayerInfo.IsAllDead() && Singleton <StageMgr>.Instance.Stage as MultiDungeonStage == null)
                    {
                        MsgSender.SendMsg(SendType.DungeonFail, new object[]{ currentStage.DungeonId });
                    }
                DoDestory(_info);
            }
                                                      );
        }

        return true;
    }
    public void DoDestory(ActorInfo _info)
    {
        if (null != _info.Actor)
        {
            // If neither flag is set, nothing here destroys the info.
            if (_info.Actor.IsFreeFallFromGround)
            {
                CoDelegator.Coroutine(CO_DoDestory(_info));
            }
            else if (_info.Actor.DeadGroundHeight)
            {
                CoDelegator.Coroutine(CO_DoDestory0(_info));
            }
        }
    }

    public IEnumerator CO_DoDestory(ActorInfo _info)
    {
        yield return new WaitForSeconds(10);
        _info.Destroy();
    }
    public IEnumerator CO_DoDestory0(ActorInfo _info)
    {
        while (_info.Actor.DeadGroundHeight)
        {
            yield return null;
        }
        _info.Destroy();
    }
}
