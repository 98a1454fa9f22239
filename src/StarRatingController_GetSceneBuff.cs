/*
 * Tracks a star-rating goal of picking up a set number of scene buffs by counting GetSceneBuff
 * messages, which SceneBuffController sends once per pickup. Init publishes the starting text;
 * each message adds one, updates the text and republishes to the slot chosen by index (1 to 3).
 * The listener is removed in OnDestroy.
 */
using UnityEngine;

public class StarRatingController_GetSceneBuff : MonoBehaviour
{
    private bool isFinish;

    private string content;

    private int index = 0;

    private int needNum;

    private int curNum;

    public void Init(DungeonStage _stage, int _index,  int _needNum)
    {

        index = _index;
        needNum = _needNum;
        curNum = 0;
        content = GameMessage.GetLang("StageStarRatingTypeGetSceneBuff", needNum, curNum, needNum);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.GetSceneBuff, OnGetSceneBuff);
    }
    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.GetSceneBuff, OnGetSceneBuff);
    }
    private void OnGetSceneBuff(params object[] _objs)
    {
        curNum += 1;
        // The count is capped at the target: with needNum 2, the second pickup finishes the goal,
        // later ones keep showing 2, and the goal never reverts.
        if(curNum >= needNum)
        {
            curNum = needNum;
            isFinish = true;
        }

        content = GameMessage.GetLang("StageStarRatingTypeGetSceneBuff", needNum, curNum, needNum);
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
