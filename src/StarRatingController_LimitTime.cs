/*
 * Fails a star-rating goal once the counted battle time exceeds a limit in seconds. Init builds
 * the display text, publishes the passing state and starts Co_LimitTiming. That coroutine runs
 * once per frame until the limit is passed or the stage completes. SendMsgToBattleWin broadcasts
 * the text and flag and copies the flag into the current stage's slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class StarRatingController_LimitTime : MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    /// <summary>
    /// Seconds are added only on frames where BattleWinMgr reports StartTiming, so frames before
    /// timing starts are not counted.
    /// </summary>
    private float stageTime;
    private DungeonStage stage;
    private bool isFinish = true;

    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        stage = _stage;
        content = GameMessage.GetLang("StageStarRatingTypeLimitTime", _condition);
        index = _index;
        condition = _condition;
        SendMsgToBattleWin();
        StartCoroutine("Co_LimitTiming");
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
    IEnumerator Co_LimitTiming()
    {
        while (true)
        {
            if (Singleton<BattleWinMgr>.Instance.StartTiming)
            {
                stageTime += Time.deltaTime;
                // The comparison is strictly greater. With condition 60, a stage finished at
                // exactly 60.0 seconds still passes. The failure is sent once and the coroutine
                // then ends.
                if (stageTime > condition)
                {
                    isFinish = false;
                    SendMsgToBattleWin();
                    yield break;
                }
            }
            // Once the stage completes the timer stops, which freezes the current result.
            if (stage.IsCompleted.Value)
            {
                yield break;
            }
            yield return null;
        }
    }
}
