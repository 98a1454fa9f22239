/*
 * Tracks a star-rating goal that allows at most condition hero deaths. Init picks the text, using
 * a separate variant when no deaths are allowed, publishes the passing state and subscribes to
 * HeroDeath. Each death raises the count, recomputes the flag and resends it through
 * SendMsgToBattleWin, which also stores it in the current stage. OnDestroy unsubscribes.
 */
using UnityEngine;
using UniRx;

public class StarRatingController_PlayerSurvive : MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    private int heroDeathTimes;
    private bool isFinish = true;

    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        condition = _condition;
        if (condition == 0)
        {
            content = GameMessage.GetLang("StageStarRatingTypePlayerSurvive_OutSide01");
        }
        else
        {
            content = GameMessage.GetLang("StageStarRatingTypePlayerSurvive", _condition);
        }
        index = _index;
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.HeroDeath, OnHeroDeath);
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.HeroDeath, OnHeroDeath);
    }

    private void OnHeroDeath(params object[] _objs)
    {
        heroDeathTimes++;
        // With condition 2, the first and second deaths keep the goal passing and the third fails
        // it. With 0, the first death fails it.
        if (heroDeathTimes <= condition)
        {
            isFinish = true;
        }
        else
        {
            isFinish = false;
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
