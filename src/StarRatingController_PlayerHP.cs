/*
 * Tracks a star-rating goal that every hero keeps at least a given HP percentage. After Init
 * builds the text and sets isInit, Update polls up to three heroes each frame. When a hero drops
 * below the recorded lowest percentage, Update lowers that value and refreshes the text, then
 * recomputes the pass flag against the threshold. SendMsgToBattleWin broadcasts the text and flag
 * and stores the flag in the current stage's slot.
 */
using UnityEngine;

public class StarRatingController_PlayerHP : MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    private bool isInit = false;
    private float tempValue = 0;
    private bool isFinish = true;
    /// <summary>
    /// Lowest HP percentage seen so far. It starts at 100 and only ever decreases, and it is both
    /// shown in the text and compared to condition.
    /// </summary>
    private float HPMinValue = 100;

    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        condition = _condition;
        content = GameMessage.GetLang("StageStarRatingTypePlayerHP", condition, (int)HPMinValue, condition);
        index = _index;
        isInit = true;
        SendMsgToBattleWin();
    }

    void Update()
    {
        // Until Init has run there is no condition or index to report against.
        if (!isInit)
        {
            return;
        }
        if (Singleton<PlayerMgr>.Instance.GetMainHero() != null)
        {
            // Example: 450 of 1000 HP gives 0.45, which is 45 percent. The float cast keeps
            // integer division from truncating the ratio to 0.
            tempValue = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Properties.Hp.Value / (float)Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Properties.MaxHp.Value;
            if (tempValue * 100 < HPMinValue)
            {
                HPMinValue = tempValue * 100;
                content = GameMessage.GetLang("StageStarRatingTypePlayerHP", condition, (int)HPMinValue, condition);
                SendMsgToBattleWin();
            }
        }
        if (Singleton<PlayerMgr>.Instance.GetSecondHero() != null)
        {
            tempValue = Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Properties.Hp.Value / (float)Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Properties.MaxHp.Value;
            if (tempValue * 100 < HPMinValue)
            {
                HPMinValue = tempValue * 100;
                content = GameMessage.GetLang("StageStarRatingTypePlayerHP", condition, (int)HPMinValue, condition);
                SendMsgToBattleWin();
            }
        }
        if (Singleton<PlayerMgr>.Instance.GetThirdHero() != null)
        {
            tempValue = Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Properties.Hp.Value / (float)Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Properties.MaxHp.Value;
            if (tempValue * 100 < HPMinValue)
            {
                HPMinValue = tempValue * 100;
                content = GameMessage.GetLang("StageStarRatingTypePlayerHP", condition, (int)HPMinValue, condition);
                SendMsgToBattleWin();
            }
        }

        // HPMinValue only decreases, so once it falls below condition this branch runs on every
        // later frame and resends the failed state each time.
        if (HPMinValue >= condition)
        {
            isFinish = true;
        }
        else
        {
            isFinish = false;
            SendMsgToBattleWin();
        }
    }

    void OnDestroy()
    {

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
