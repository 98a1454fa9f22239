/*
 * Tracks a star-rating goal of breaking a set number of boxes. Init publishes the starting text;
 * then each DungeonBreakBox message adds one, updates the text and republishes it with the
 * finished flag. The index picks which of the three star slots gets the message and the stage
 * flag; values other than 1 to 3 publish nothing. The listener is removed in OnDestroy.
 */
using UnityEngine;

public class StarRatingController_BreakBox : MonoBehaviour
{
    private bool isFinish;

    private string content;

    private int index = 0;

    private int needNum;

    private int curNum;

    public void Init(DungeonStage _stage, int _index,int _needNum)
    {

        index = _index;
        needNum = _needNum;
        curNum = 0;
        content = GameMessage.GetLang("StageStarRatingTypeBreakBox", needNum,curNum, needNum);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.DungeonBreakBox, OnDungeonBreakBox);
    }
    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.DungeonBreakBox, OnDungeonBreakBox);
    }
    private void OnDungeonBreakBox(params object[] _objs)
    {
        curNum += 1;
        // The count is capped at the target: with needNum 3, the third box finishes the goal and
        // later boxes keep showing 3. Once finished, the goal never reverts.
        if (curNum >= needNum)
        {
            curNum = needNum;
            isFinish = true;
        }

        content = GameMessage.GetLang("StageStarRatingTypeBreakBox", needNum,curNum, needNum);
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
