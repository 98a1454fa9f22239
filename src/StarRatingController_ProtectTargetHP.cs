/*
 * Tracks a star-rating goal that a protected actor's HP never drops below a percentage. Init takes
 * the stage's protect_npc, builds the text, publishes the passing state and subscribes to the
 * actor's Hp. Each change lowers the recorded minimum percentage, recomputes the flag, rebuilds
 * the text and resends it through SendMsgToBattleWin. The subscription handle sits in a list that
 * OnDestroy disposes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class StarRatingController_ProtectTargetHP : MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    private ActorInfo protectActor;
    private bool isFinish = true;

    /// <summary>
    /// Lowest HP percentage seen so far; it starts at 100 and only decreases.
    /// </summary>
    float HPMinValue = 100;

    protected List<IDisposable> subscribe = new List<IDisposable>();

    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        if (_stage.protect_npc == null)
        {
            // Without a protected actor no text is built, nothing is sent and no subscription is
            // made, so this component never reports for its slot.
            return;
        }
        protectActor = _stage.protect_npc;
        condition = _condition;
        if (condition == 0)
        {
            content = string.Format(GameMessage.GetLang("StageStarRatingTypeProtectTargetHP_OutSide01"), GameMessage.GetLang(protectActor.Refdata.Name));
        }
        else
        {
            content = string.Format(GameMessage.GetLang("StageStarRatingTypeProtectTargetHP"), GameMessage.GetLang(protectActor.Refdata.Name), condition, (int)HPMinValue, condition);
        }
        index = _index;
        SendMsgToBattleWin();

        // The handle is kept in subscribe so OnDestroy can dispose it. Without that, HP changes
        // would keep calling into a destroyed component.
        subscribe.Add(protectActor.Properties.Hp.Subscribe(x =>
        {
            OnProtectActorHPChange(x);
        }));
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

    private void OnProtectActorHPChange(int _hp)
    {
        // Example: 300 of 1200 max HP gives 0.25, which is 25 percent. With condition 30, the
        // minimum of 25 falls below it and the goal stays failed from then on.
        float tempValue = _hp / (float)protectActor.Properties.MaxHp.Value;
        if (HPMinValue > tempValue * 100)
        {
            HPMinValue = tempValue * 100;
        }

        if (HPMinValue >= condition)
        {
            isFinish = true;
        }
        else
        {
            isFinish = false;
        }
        if (condition == 0)
        {
            content = string.Format(GameMessage.GetLang("StageStarRatingTypeProtectTargetHP_OutSide01"), GameMessage.GetLang(protectActor.Refdata.Name));
        }
        else
        {
            content = string.Format(GameMessage.GetLang("StageStarRatingTypeProtectTargetHP"), GameMessage.GetLang(protectActor.Refdata.Name), condition, (int)HPMinValue, condition);
        }
        SendMsgToBattleWin();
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
