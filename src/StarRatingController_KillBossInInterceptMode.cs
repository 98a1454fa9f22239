/*
 * Tracks a star-rating goal that holds until a BossArriveInInterceptMode message arrives, then
 * marks it failed. Init stores the slot index, publishes the passing state at once and subscribes
 * to that message. Each later change goes through SendMsgToBattleWin, which broadcasts the text
 * and flag and also writes the flag into the current dungeon stage. OnDestroy unsubscribes.
 */
using UnityEngine;
using UniRx;

public class StarRatingController_KillBossInInterceptMode : MonoBehaviour
{
    private string content;
    private int index;
    private bool isFinish = true;
    
    public void Init(DungeonStage _stage, int _index)
    {
        index = _index;
        isFinish = true;
        content = "在终点前击杀BOSS";
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.BossArriveInInterceptMode, OnBossArriveInInterceptMode);
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.BossArriveInInterceptMode, OnBossArriveInInterceptMode);
    }

    private void OnBossArriveInInterceptMode(params object[] _objs)
    {
        isFinish = false;
        SendMsgToBattleWin();
    }

    /// <summary>
    /// Slot 1, 2 or 3 picks both the message type and the stage field; any other index sends and
    /// stores nothing.
    /// </summary>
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
