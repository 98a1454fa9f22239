/*
 * Marks a star-rating goal that names one actor as finished when the stage's IsCompleted stream
 * reports true. Init looks up the actor by the condition id, formats its localized name into the
 * text, and publishes it as unfinished to the slot chosen by index (1 to 3). Subscriptions are
 * disposed in OnDestroy.
 */
using System.Collections.Generic;
using System;
using UniRx;
using UnityEngine;

public class StarRatingController_KillBoss : MonoBehaviour
{
    private bool isFinish;

    private string content;

    private int index = 0;

    protected List<IDisposable> subscribe = new List<IDisposable>();


    public void Init(DungeonStage _stage, int _index,int _condition)
    {
        // The condition value is used as the reference id of the actor whose name appears in the
        // goal text.
        RefActor refBossActor = RefActor.GetRefData(_condition);
        content =string.Format(RefLanguage.GetLanguage("StageStarRatingTypeKillBoss").Content, GameMessage.GetLang(refBossActor.Name));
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
        // False values are ignored, so once finished the goal stays finished.
        if (_value)
        {
            isFinish = true;
            SendMsgToBattleWin();
        }
    }

    void DisposeSubscribe()
    {

        // Disposes newest first, then clears the list so a repeated call does nothing.
        for (int i = subscribe.Count - 1; i >= 0; --i)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
}
