/*
 * Tracks a star-rating goal of clearing the stage with a given hero still alive. Init builds the
 * text from the hero's name, publishes the unmet state and subscribes to the stage's IsCompleted.
 * When completion turns true, the three hero slots are checked for a living hero with the required
 * reference id. A match sets the flag and resends it through SendMsgToBattleWin, which also stores
 * it in the current stage. OnDestroy disposes the subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class StarRatingController_UseHeroPassDungeon : MonoBehaviour
{
    private bool isFinish;
    private string content;
    private int index;
    private int actorID;
    protected List<IDisposable> subscribe = new List<IDisposable>();

    public void Init(DungeonStage _stage, int _index, int _actorId)
    {
        actorID = _actorId;
        content = GameMessage.GetLang("StageStarRatingTypeUseHeroPassDungeon", GameMessage.GetLang(RefActor.GetRefData(actorID).Name));
        index = _index;
        SendMsgToBattleWin();

        subscribe.Add(_stage.IsCompleted.Subscribe(x =>
        {
            OnStageCompleted(x);
        }));
    }

    private void OnStageCompleted(bool _value)
    {
        if (_value)
        {
            // Each slot is null-checked first, so a team with fewer than three heroes works. A
            // dead matching hero does not count, and if no hero matches, the unmet state sent at
            // Init stays.
            if (( Singleton<PlayerMgr>.Instance.GetMainHero() != null && Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Refdata.Id == actorID && !Singleton<PlayerMgr>.Instance.GetMainHero().IsDead) 
                || (Singleton<PlayerMgr>.Instance.GetSecondHero() != null && Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Refdata.Id == actorID && !Singleton<PlayerMgr>.Instance.GetSecondHero().IsDead) 
                || (Singleton<PlayerMgr>.Instance.GetThirdHero() != null && Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Refdata.Id == actorID && !Singleton<PlayerMgr>.Instance.GetThirdHero().IsDead))
            {
                isFinish = true;
                SendMsgToBattleWin();
            }
        }
    }
    void OnDestroy()
    {
        DisposeSubscribe();
    }

    private void DisposeSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
            subscribe[i].Dispose();

        subscribe.Clear();
    }

    private void SendMsgToBattleWin()
    {
        if (index == 1)
        {
            MsgSender.SendMsg(SendType.StarRating1, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish1 = isFinish;
        }
        else if (index == 2)
        {
            MsgSender.SendMsg(SendType.StarRating2, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish2 = isFinish;
        }
        else if (index == 3)
        {
            MsgSender.SendMsg(SendType.StarRating3, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish3 = isFinish;
        }
    }
}
