/*
 * Handles hero deaths in trial dungeons. A dying actor is removed from the manager right away, and
 * the rest waits until its death process ends. If the current stage is a TrialDungeonStage, a
 * player death updates the star rating, and when the stage is still running with every player hero
 * dead, outside async battles and multi-dungeon stages, the loss goes to the trial model and the
 * countdown stops. A reported loss swaps the battle window for BattleFailureWin. The actor's
 * object is then destroyed later, depending on how it died.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class TrialBattleManager : BaseBattleManager
{
    private ITrialModel trialModel;

    public override void Awake()
    {
        base.Awake();
        // The trial model is fetched once here and used for loss reports.
        trialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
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

                _info.Actor.OnDeadProcessEndCallBack.Add(() =>
                {
                    // When the current stage is not a TrialDungeonStage, the cast gives null.
                    // Rating and loss are then skipped, but DoDestory still runs.
                    var stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as TrialDungeonStage;
                    if (stage != null && _info.ActorType == EActorType.Player && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                    {
                        stage.CheckActorDeathForStarRating();
                    }
                    if (stage != null && !stage.IsCompleted.Value)
                    {
                        if (_info.ActorType == EActorType.Player && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle && Singleton<PlayerMgr>.Instance.PlayerInfo.IsAllDead() && (Singleton<StageMgr>.Instance.Stage as MultiDungeonStage) == null)
                        {
                            trialModel.SendTrialFightLoseInfo(SendTrialFightLoseInfoCallBack, GetAllPlayerBattleData());
                            // The countdown stops as soon as the request is sent, without waiting
                            // for its reply.
                            stage.StopCountdown();
                        }
                    }

                    DoDestory(_info);
                });
            }
        }
        return true;
    }

    private void SendTrialFightLoseInfoCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // Only the battle window is closed, unlike the tower manager, which closes all
            // windows.
            Singleton<UIWindowController>.Instance.CloseWindow(typeof(BattleWin).Name);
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
