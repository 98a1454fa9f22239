/*
 * Tracks a star-rating goal of killing the boss while a team skill is being cast. Init publishes
 * the unmet state and subscribes to BossHpChange. Each message checks whether boss HP reached zero
 * during a team-skill cast aimed at a boss. SendMsgToBattleWin broadcasts the text and flag and
 * stores the flag in the current stage. OnDestroy unsubscribes.
 */
using UnityEngine;

public class StarRatingController_UseComboKillBoss : MonoBehaviour
{
    private bool isFinish;
    private string content;
    private int index;

    public void Init(DungeonStage _stage, int _index)
    {
        content = GameMessage.GetLang("StageStarRatingTypeUseComboKillBoss");
        index = _index;

        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.BossHpChange, OnBossHpChange);
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.BossHpChange, OnBossHpChange);
    }

    private void OnBossHpChange(params object[] _objs)
    {
        if (_objs != null && _objs.Length >= 1)
        {
            // The first argument must be a boxed float holding boss HP. A change that misses any
            // condition clears the flag without sending it, so only a qualifying kill is
            // broadcast.
            if ((float)_objs[0] <= 0 && NewTeamSkillMgr.Instance.TeamSkillCasting && NewTeamSkillMgr.Instance.TargetActor.ActorType == EActorType.Boss)
            {
                isFinish = true;
                SendMsgToBattleWin();
            }
            else
            {
                isFinish = false;
            }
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
