/*
 * Handles hero deaths in tower dungeons. A dying actor is removed from the manager right away, and
 * the rest waits until its death process ends. Then a player death updates the star rating, and if
 * the stage is still running with every player hero dead, outside async battles and multi-dungeon
 * stages, the stage fails and the loss is reported to the tower model. Reported losses close all
 * windows and open BattleFailureWin. Finally the actor's object is destroyed later, depending on
 * how it died.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class TowerBattleManager : BaseBattleManager
{
    private ITowerModel towerModel;

    public override void Awake()
    {
        base.Awake();
        // The tower model is fetched once here and used for loss reports.
        towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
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
        if (_info != null)
        {
       
            // Only actors still registered are handled. A second death for the same id is ignored
            // but still returns true.
            if (HasActor(_info.InstId))
            {
                DelActor(_info.InstId);

                // Everything below waits until the actor's death process ends. By then, other
                // heroes may have died as well.
                _info.Actor.OnDeadProcessEndCallBack.Add(() =>
                {
                    var stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as DungeonStage;
                    // Skipped when there is no dungeon stage.
                    if (stage != null && _info.ActorType == EActorType.Player && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                    {
                        stage.CheckActorDeathForStarRating();
                    }
                    if (stage != null && !stage.IsCompleted.Value)
                    {
                        if (_info.ActorType == EActorType.Player && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle && Singleton<PlayerMgr>.Instance.PlayerInfo.IsAllDead() && (Singleton<StageMgr>.Instance.Stage as MultiDungeonStage) == null)
                        {
                            // The stage is marked failed before the request is sent. The window
                            // change waits for a successful reply.
                            stage.IsFailure.Value = true;
                            towerModel.TowerFightLose(TowerFightLoseCallBack, GetAllPlayerBattleData());
                        }
                    }

                    DoDestory(_info);
                });
            }
        }
        return true;
    }

    private void TowerFightLoseCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // All windows are closed, not just the battle window, before the failure window opens.
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(BattleFailureWin).Name);
        }
    }

    public void DoDestory(ActorInfo _info)
    {
        // Free-falling actors are destroyed after 10 s. Actors with DeadGroundHeight set are
        // destroyed once it clears. Any other actor is not destroyed here.
        if (_info.Actor != null)
        {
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
        yield return new WaitForSeconds(10.0f);
        _info.Destroy();
    }

    public IEnumerator CO_DoDestory0(ActorInfo _info)
    {

        // Checks once per frame until DeadGroundHeight turns false.
        while (_info.Actor.DeadGroundHeight == true)
        {
            yield return null;
        }
        _info.Destroy();
    }
}
