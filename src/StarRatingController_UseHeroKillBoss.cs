/*
 * Tracks a star-rating goal of killing the boss with a given hero. Init builds the text from the
 * hero's name, publishes the unmet state and subscribes to BossDeathByActorOrSkill. The handler
 * accepts the kill in two ways. During a team-skill cast, it is enough that the named hero is
 * alive in any of the three slots. Otherwise the message's first argument must equal the hero's
 * actor id. SendMsgToBattleWin broadcasts and stores the flag.
 */
using UnityEngine;

public class StarRatingController_UseHeroKillBoss : MonoBehaviour
{
    private bool isFinish;
    private string content;
    private int index;
    private int actorId;

    public void Init(DungeonStage _stage, int _index, int _actorId)
    {
        index = _index;
        actorId = _actorId;
        content = GameMessage.GetLang("StageStarRatingTypeUseHeroKillBoss", GameMessage.GetLang(RefActor.GetRefData(actorId).Name));
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.BossDeathByActorOrSkill, OnBossDeathByActorOrSkill);
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.BossDeathByActorOrSkill, OnBossDeathByActorOrSkill);
    }

    private void OnBossDeathByActorOrSkill(params object[] _objs)
    {
        // After success the goal stays met and later boss deaths are ignored.
        if (isFinish)
        {
            return;
        }
        // During a team-skill cast the killer named in the message is not checked; the hero only
        // has to be on the team and alive.
        if (NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            if ((Singleton<PlayerMgr>.Instance.GetMainHero() != null && Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Refdata.Id == actorId && !Singleton<PlayerMgr>.Instance.GetMainHero().IsDead)
                 || (Singleton<PlayerMgr>.Instance.GetSecondHero() != null && Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Refdata.Id == actorId && !Singleton<PlayerMgr>.Instance.GetSecondHero().IsDead)
                 || (Singleton<PlayerMgr>.Instance.GetThirdHero() != null && Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Refdata.Id == actorId && !Singleton<PlayerMgr>.Instance.GetThirdHero().IsDead))
            {
                isFinish = true;
                SendMsgToBattleWin();
                return;
            }
        }
        // At least two arguments are required, though only the first, the killer's actor id, is
        // compared.
        if (_objs != null && _objs.Length >= 2 && (int)_objs[0] == actorId)
        {
            isFinish = true;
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
