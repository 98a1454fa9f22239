/*
 * Tracks a star-rating goal of saving a number of NPCs. Init resets the count, builds the progress
 * text, publishes the unmet state and subscribes to SaveNpc. Each message raises the count and
 * marks the goal done at needNum. It then resends the text through SendMsgToBattleWin, which also
 * stores the flag in the current stage. OnDestroy unsubscribes.
 */
using UnityEngine;

public class StarRatingController_SaveNPC : MonoBehaviour
{
    private bool isFinish;
    private string content;
    private int index;
    private int needNum;
    private int curNum;

    public void Init(DungeonStage _stage, int _index, int _needNum)
    {
        index = _index;
        needNum = _needNum;
        curNum = 0;
        content = GameMessage.GetLang("StageStarRatingTypeSaveNPC", needNum, curNum, needNum);

        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.SaveNpc, OnSaveNpc);
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.SaveNpc, OnSaveNpc);
    }

    private void OnSaveNpc(params object[] _objs)
    {
        // Every SaveNpc message counts as one save, whatever its arguments. Once needNum is
        // reached the count is clamped, so with needNum 3 the text shows 3/3 rather than 4/3.
        curNum++;
        if (curNum >= needNum)
        {
            curNum = needNum;
            isFinish = true;
        }
        content = GameMessage.GetLang("StageStarRatingTypeSaveNPC", needNum, curNum, needNum);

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
