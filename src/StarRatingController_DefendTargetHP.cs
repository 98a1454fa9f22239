/*
 * Tracks a star-rating goal of keeping a defended target above a health percentage. Each
 * DefendTargetHpChange message updates the lowest percentage seen, decides whether it still meets
 * the condition, and republishes text and state to the slot chosen by index (1 to 3). The goal
 * starts finished, and a condition of 0 uses a separate text without numbers.
 */
using UnityEngine;

public class StarRatingController_DefendTargetHP : MonoBehaviour
{
    private string content;

    private int index = 0;

    private int condition;

    private bool isFinish = true;

    /// <summary>
    /// Lowest health seen, in percent; it starts at 100 and only goes down.
    /// </summary>
    private float HPMinValue = 100f;

    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        condition = _condition;
        if (condition == 0)
        {
            content = GameMessage.GetLang("StageStarRatingTypeDefendTowerHP_OutSide");
        }
        else
        {
            content = GameMessage.GetLang("StageStarRatingTypeDefendTowerHP",condition, (int)HPMinValue, condition);
        }
        
        index = _index;
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.DefendTargetHpChange, OnDefendTargetHpChange);
    }
    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.DefendTargetHpChange, OnDefendTargetHpChange);
    }
    private void OnDefendTargetHpChange(params object[] _objs)
    {
        if (_objs!=null&&_objs.Length>=1)
        {
            // The payload's first entry must be a boxed float fraction, which is scaled to
            // percent. Example with condition 60: 0.7 gives 70 and passes, 0.55 gives 55 and
            // fails, and a later 0.9 leaves the minimum at 55, so the goal stays failed.
            if (HPMinValue >(float) _objs[ 0 ]*100)
            {
                HPMinValue = (float)_objs[0]*100;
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
                content = GameMessage.GetLang("StageStarRatingTypeDefendTowerHP_OutSide");
            }
            else
            {
                content = GameMessage.GetLang("StageStarRatingTypeDefendTowerHP", condition, (int)HPMinValue, condition);
            }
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
