/*
 * Marks a star-rating goal finished when the stage completes. Init publishes the fixed text as
 * unfinished to the slot chosen by index (1 to 3), then subscribes to the stage's IsCompleted
 * stream. A true value sets the goal finished and republishes it; false values change nothing, so
 * the goal never reverts. Subscriptions are kept in a list and disposed in OnDestroy, so no
 * callback reaches a destroyed component.
 */
using System.Collections.Generic;
using System;
using UniRx;
using UnityEngine;

public class StarRatingController_CompleteStage : MonoBehaviour
{
    private bool isFinish;

    private string content;

    private int index = 0;

    protected List<IDisposable> subscribe = new List<IDisposable>();

    public void Init(DungeonStage _stage, int _index)
    {
        content = GameMessage.GetLang("StageStarRatingTypeCompleteStage");
        index = _index;
        SendMsgToBattleWin();

        subscribe.Add(_stage.IsCompleted.Subscribe(x =>
        {
            OnStageCompleted(x);
        }));
    }
    void OnDestroy()
    {
        DisposeSubscribe();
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

    void OnStageCompleted(bool _value)
    {
        if (_value)
        {
            isFinish = true;
            SendMsgToBattleWin();
        }
    }

    void DisposeSubscribe()
    {

        // Disposes newest first, then clears the list so a second call does nothing.
        for (int i = subscribe.Count - 1; i >= 0; --i)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
}
