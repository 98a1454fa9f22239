/*
 * Tracks a star-rating goal that is lost once the hero has been hurt by traps a set number of
 * times. The goal starts finished, each HeroHurtByTrap message is counted, and text and state are
 * republished after each one to the slot chosen by index (1 to 3). The listener is removed in
 * OnDestroy.
 */
using UnityEngine;

public class StarRatingController_HeroHurtByTrap : MonoBehaviour
{
    private string content;

    private int index = 0;

    private int conditions;

    private int hurtTimes;

    private bool isFinish = true;

    public void Init(DungeonStage _stage, int _index, int _conditions)
    {
        index = _index;
        conditions = _conditions;
        hurtTimes = 0;
        content = GameMessage.GetLang("StageStarRatingTypeHeroHurtByTrap", hurtTimes, hurtTimes, conditions);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.HeroHurtByTrap, OnHeroHurtByTrap);
    }
    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.HeroHurtByTrap, OnHeroHurtByTrap);
    }
    private void OnHeroHurtByTrap(params object[] _objs)
    {
        hurtTimes += 1;
        // Example with conditions 3: the first two hits keep the goal, and the third sets it
        // failed and caps the count at 3. Nothing sets it back. With conditions 0, the first hit
        // fails it.
        if(hurtTimes >= conditions)
        {
            hurtTimes = conditions;
            isFinish = false;
        }
        content = GameMessage.GetLang("StageStarRatingTypeHeroHurtByTrap", hurtTimes, hurtTimes, conditions);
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
