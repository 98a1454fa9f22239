/*
 * Reports a star-rating goal tied to stage completion. Init builds the text, publishes the passing
 * state (isFinish starts true) and subscribes to the stage's IsCompleted. A true value sets the
 * flag and resends it through SendMsgToBattleWin, which also stores it in the current stage. The
 * subscription is kept in a list and disposed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class StarRatingController_SiegeMode : MonoBehaviour
{
    private string content;
    private int index;
    private bool isFinish = true;

    protected List<IDisposable> subscribe = new List<IDisposable>();

    public void Init(DungeonStage _stage, int _index)
    {
        content = GameMessage.GetLang("StageStarRatingTypeSiegeMode");
        index = _index;
        SendMsgToBattleWin();

        subscribe.Add(_stage.IsCompleted.Subscribe(x =>
        {
            OnStageCompleted(x);
        }));
    }

    private void OnStageCompleted(bool _value)
    {
        // False values are ignored, and isFinish is only ever set to true here, so this component
        // never marks the goal failed.
        if (_value)
        {
            isFinish = true;
            SendMsgToBattleWin();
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
