/*
 * Tracks a star-rating goal that the defended tower survives. Init publishes the passing state and
 * subscribes to DefendTowerDeath. The first such message marks the goal failed and resends it
 * through SendMsgToBattleWin, which also stores the flag in the current stage's slot. Only Init
 * sets the flag back to true.
 */
using UnityEngine;
using UniRx;

public class StarRatingController_TowerSurvive : MonoBehaviour
{
    private string content;
    private int index;
    private bool isFinish = true;

    public void Init(DungeonStage _stage, int _index)
    {
        index = _index;
        content = GameMessage.GetLang("StageStarRatingTypeTowerSurvive");
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.DefendTowerDeath, OnDefendTowerDeath);
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.DefendTowerDeath, OnDefendTowerDeath);
    }

    private void OnDefendTowerDeath(params object[] _objs)
    {
        isFinish = false;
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
