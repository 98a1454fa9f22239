/*
 * Runs an escape stage in which the player must reach a destination marker, optionally within a
 * time limit, while the boss's IsProtecting flag is held on. Init stores the stage data, spawns
 * the marker effect and preloads the success effect. Update does nothing before Init and stops for
 * good once the stage passes or fails.
 */
using System.Collections.Generic;
using UnityEngine;

public class EscapeModeController : MonoBehaviour
{
    private bool isInit;
    private bool isOver;
    private float curTime;//已进行时间
    private StageData StageData;
    private Vector3 Destination_pos;
    private ActorInfo bossInfo;
    private GameObject Effect;
    private float distance;

    float tipInterval = 3;

    public void Init(StageData _data)
    {
        StageData = _data;
        isOver = false;
        isInit = true;
        curTime = 0;
        Destination_pos = _data.Destination;
        Effect = Singleton<SFXPlay>.Instance.PlayInPos(Destination_pos, "E_Destination_1", 1f);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect("Yancai", 1);
    }

    void Update()
    {
        if (!isInit || isOver)
        {
            return;
        }

        #region timer
        // An OverTime of zero or less disables the limit; e.g. with 60, DungeonFail is sent on the
        // first frame at or past 60 seconds.
        if (StageData.OverTime > 0)
        {
            curTime += Time.deltaTime;
            if (curTime >= StageData.OverTime)
            {
                MsgSender.SendMsg(SendType.DungeonFail);
                isOver = true;
                return;
            }
        }
        #endregion

        Player mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainHero == null)
        { 
            return;
        }
        // The boss is searched for among the hero's opposing group on each frame until it is
        // found, and the proximity checks begin on the frame after.
        if (bossInfo == null)
        {
            List<ActorInfo> actorList = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetOtherGroupActorList(mainHero.ActorData.GroupID);
            for (int i = 0; i < actorList.Count; i++)
            {
                if (actorList[i].ActorType == EActorType.Boss)
                {
                    bossInfo = actorList[i];
                    break;
                }
            }
        }
        else
        {
            if (!bossInfo.Actor.IsProtecting)
            {
                bossInfo.Actor.IsProtecting = true;
            }

            // Distance is measured on the horizontal XZ plane, ignoring height.
            distance = Vector2.Distance(new Vector2(mainHero.ActorData.Actor.transform.position.x, mainHero.ActorData.Actor.transform.position.z),
                                            new Vector2(bossInfo.Position.x, bossInfo.Position.z));
            if (distance <= 20)
            {
                // tipInterval starts at 3, so the first warning goes out on the first frame within
                // 20 units, then at most every 3 seconds while the boss stays close.
                tipInterval += Time.deltaTime;
                if (tipInterval >= 3) 
                {
                    MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("BossCloseToPlayerTips"));
                    tipInterval -= 3;
                }
            }
        }

        distance = Vector2.Distance(new Vector2(mainHero.ActorData.Actor.transform.position.x, mainHero.ActorData.Actor.transform.position.z),
                                        new Vector2(Destination_pos.x, Destination_pos.z));
        // Arrival counts within three times the hero's radius, and it is held back while a team
        // skill is casting.
        if (distance <= mainHero.ActorData.Actor.GetRadius() * 3 && !NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            MsgSender.SendMsg(SendType.DungeonPass);
            Singleton<SFXPlay>.Instance.Play(mainHero.ActorData.Actor.gameObject, "Yancai", 1);
            if (Effect != null)
            {
                UnityEngineExtends.Destroy(Effect);
            }
            // Turns off the boss's AI once the stage is passed.
            if (bossInfo != null && bossInfo.Actor.AI.enabled)
            {
                bossInfo.Actor.EnableAIControl(false);
            }
            isOver = true;
            return;
        }
    }
}
