/*
 * Tracks a star-rating goal of killing a number of mobs that share one actor id. Init resets the
 * count, builds the progress text, publishes the unmet state and subscribes to MobDeath. Matching
 * deaths raise the count and mark the goal done once it reaches needNum. Each one resends the text
 * through SendMsgToBattleWin, which also stores the flag in the current stage.
 */
using UnityEngine;

public class StarRatingController_RescueTargetCount : MonoBehaviour
{
    /// <summary>
    /// Defaults to false, so the goal starts unmet until enough kills arrive.
    /// </summary>
    private bool isFinish;
    private string content;
    private int index;
    private int actorId;
    private int curNum;
    private int needNum;

    public  void Init(DungeonStage _stage, int _index, int _actorId, int _needNum)
    {
        index = _index;
        actorId = _actorId;
        needNum = _needNum;
        curNum = 0;
        content = string.Format(GameMessage.GetLang("StageStarRatingTypeRescueTargetCount"), needNum, GameMessage.GetLang(RefActor.GetRefData(actorId).Name), curNum, needNum);

        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.MobDeath, OnMobDeath);
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.MobDeath, OnMobDeath);
    }

    private void OnMobDeath(params object[] _objs)
    {
        // The first message argument is read as the dead mob's actor id; deaths with other ids are
        // ignored.
        if (_objs != null && _objs.Length > 0 && (int)_objs[0] == actorId)
        {
            curNum++;
            if (curNum >= needNum)
            {
                // Clamping keeps the shown progress at, for example, 5/5 rather than 6/5 when
                // extra kills arrive.
                curNum = needNum;
                isFinish = true;
            }
            content = string.Format(GameMessage.GetLang("StageStarRatingTypeRescueTargetCount"), needNum, GameMessage.GetLang(RefActor.GetRefData(actorId).Name), curNum, needNum);
            SendMsgToBattleWin();
        }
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
