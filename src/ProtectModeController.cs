/*
 * Runs an escort stage. After Initialize, each frame it checks the protected actor for defeat by
 * death or timeout and posts low-health and distance warnings. It then either hands the actor to
 * its AI when an enemy is near, or steers it along a path toward the destination. Reaching the
 * destination with no monsters left and no team skill casting passes the dungeon. Results leave
 * only as MsgSender messages, and isOver stops all further checks once a pass or fail is decided.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProtectModeController : MonoBehaviour
{
    private bool __isInitialized;
    private bool isOver;
    /// <summary>
    /// Seconds after the main hero appears before any win, loss or warning check runs; curTime
    /// keeps counting from zero through this delay.
    /// </summary>
    const float delayTime = 3.0f;
    private ActorInfo __protect_target;
    private bool __can_attack;
    private Vector3 __destination_pos;
    private StageData StageData;
    private float curTime = 0f;
    private float __alertRange;
    /// <summary>
    /// Health fractions that are each announced once; a threshold is removed from the list when its
    /// tip is sent.
    /// </summary>
    private List<float> hpTipValue = new List<float>()
    {
        0.5f,
        0.3f,
        0.1f
    };
    /// <summary>
    /// Lowest health fraction seen so far; a threshold tip is considered only when health falls
    /// below it, so healing never repeats a tip.
    /// </summary>
    private float minHpValue = 1.0f;
    /// <summary>
    /// One timer shared by the low-health and far-away reminders; starting at 3 makes the first
    /// reminder fire on the first frame its condition holds.
    /// </summary>
    private float tipInterval=3f;
    private GameObject effect_dest;
    private GameObject effect_hero;
    private Actor mainHero;
    void Start()
    {
            
    }
    /// <summary>
    /// Must be called before Update does anything. It reads the stage's attack flag, destination
    /// and timeout, spawns a marker at the destination and one on the protected actor, and preloads
    /// the effect played on victory.
    /// </summary>
    public void Initialize(ActorInfo _protect_target,StageData _stageData)
    {
        __protect_target = _protect_target;
        __can_attack = _stageData.IsCanAttack;
        __destination_pos = _stageData.Destination;
        // Alert range is stored in ten-thousandths: 50000 becomes 5 world units, the radius within
        // which an enemy makes the actor stop and fight.
        __alertRange = __protect_target.Refdata.AlertRange_f / 10000.0f;
        __isInitialized = true;
        StageData = _stageData;
        isOver = false;
        effect_dest = SFXPlay.Instance.PlayInPos(__destination_pos, "E_Destination_1");
        LocalAssetMgr.Instance.PreLoadEffect("Yancai", 1);
        effect_hero = SFXPlay.Instance.Play(__protect_target.Actor.gameObject, "E_EscortTarget_1");
    }

    void Update()
    {
        // Nothing runs before Initialize, while no main hero exists, or after the outcome is
        // decided.
        if (!__isInitialized || isOver || PlayerMgr.Instance.GetMainHero()==null)
        {
            return;
        }
        mainHero = PlayerMgr.Instance.GetMainHero();
        curTime += Time.deltaTime;

        if (curTime >= delayTime)
        {
            //战败条件，保护目标死亡
            if (__protect_target == null || __protect_target.IsDead())
            {

                // Death shows a tip at once but leaves the fail message to a coroutine; isOver is
                // set now so later frames don't start a second one.
                StartCoroutine(WaitingAndSendMsg());

                isOver = true;
                return;
            }
            //战败条件，超时即战败
            if (StageData.OverTime > 0 && curTime >= StageData.OverTime)
            {
                // The timeout is active only when OverTime is positive, and it is compared against
                // total elapsed time including the initial delay.
                MsgSender.SendMsg(SendType.DungeonFail);
                isOver = true;
                return;
            }
            //提醒条件，保护目标生命值
            float hpRate = (float)__protect_target.Properties.Hp.Value / (float)__protect_target.Properties.MaxHp.Value;
            // Example: health drops from 100% to 25% in one frame. minHpValue becomes 0.25, the
            // first listed threshold it is at or under is 0.5, so "50" is announced and 0.5 is
            // removed. The 0.3 tip then waits for health to fall below 0.25, since only one
            // threshold is announced per drop.
            if (hpRate < minHpValue)
            {
                minHpValue = hpRate;
                for (int i = 0; i < hpTipValue.Count; i++)
                {
                    if (minHpValue <= hpTipValue[i])
                    {
                        MsgSender.SendMsg(SendType.DungeonStageMessageTip, string.Format(GameMessage.GetLang("StageTips03"), GameMessage.GetLang(__protect_target.Refdata.Name), (int)(hpTipValue[i] * 100)));
                        hpTipValue.Remove(hpTipValue[i]);
                        break;
                    }
                }

            }
            // Below 10% health a repeating reminder is sent each time the shared timer passes 3
            // seconds.
            if (hpRate < 0.1f)
            {
                tipInterval += Time.deltaTime;
                if (tipInterval >= 3f)
                {
                     MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("TargetLowHpTips"));
                    
                     tipInterval -= 3f;
                }
            }
            //提醒条件，保护目标距离过远
            Vector2 pos = new Vector2(__protect_target.Position.x, __protect_target.Position.z);
            // Distance from the protected actor to the main hero is measured on the ground plane
            // (x and z); beyond 20 units the far-away reminder uses the same 3-second timer.
            float distance = Vector2.Distance(pos, new Vector2(mainHero.Position.x, mainHero.Position.z));
            if ( distance> 20f )
            {
                tipInterval += Time.deltaTime;
                if (tipInterval>=3f)
                {
                   MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("FarFromTargetTips"));
                    
                    tipInterval -= 3f;
                }
                
            }
            if (__can_attack)
            {
                // When attacking is allowed, this scans actors of every other group for one within
                // the alert range of the protected actor's ground position; the first match ends
                // the scan.
                List<ActorInfo> monsters = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetOtherGroupActorList(__protect_target.GroupID);
                
                bool faultMonster = false;
                int i = 0;
                for (i = 0; i < monsters.Count; i++)
                {
                    ActorInfo monster = monsters[i];
                    var monsterPos = new Vector2(monster.Position.x, monster.Position.z);
                    float distance2Monster = Vector2.Distance(monsterPos, pos);
                    if (distance2Monster < __alertRange)
                    {
                        faultMonster = true;
                        break;
                    }
                }
                if (faultMonster)
                {
                    //遇敌停止防御移动
                    if (!__protect_target.Actor.AI.enabled)
                    {
                        // With an enemy close, the actor stands and its AI takes over. The return
                        // below skips movement and the destination check, so the stage cannot be
                        // passed this frame while an enemy is in range.
                        __protect_target.PushAct(ActionCmd.Stand());
                        __protect_target.Actor.EnableAIControl(true);
                    }
                    return;
                }
            }
           
            // With no enemy near, the AI is turned off and path finding is enabled at normal
            // speed, so the tracking command pushed below moves the actor toward the destination
            // each frame.
            if (__protect_target.Actor.AI.enabled)
            {
                __protect_target.Actor.EnableAIControl(false);
            }
            if (!__protect_target.Actor.UsePathFinding)
            {
                __protect_target.Actor.UsePathFinding = true;
                __protect_target.Actor.NormalizeSpeed = 1.0f;
            }


            __protect_target.PushAct(ActionCmd.TrackingPosition(__destination_pos));

            distance = Vector2.Distance(pos, new Vector2(__destination_pos.x, __destination_pos.z));
            // Victory needs the actor within three of its radii of the destination on the ground
            // plane, no monsters left in the current progress, and no team skill being cast. After
            // the pass message, the markers are destroyed and the life bar is recycled.
            if (distance <= __protect_target.Actor.GetRadius() * 3 && Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().CurProgressMgr.GetMonsterCount() == 0 && !NewTeamSkillMgr.Instance.TeamSkillCasting)
            {
                
                __protect_target.PushAct(ActionCmd.Stand());
                __protect_target.PushAct(ActionCmd.Victory());
                Singleton<SFXPlay>.Instance.Play(__protect_target.Actor.gameObject, "Yancai");
                MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("StageTips02"));
                MsgSender.SendMsg(SendType.DungeonPass);
                if (effect_dest!= null)
                {
                    Object.Destroy(effect_dest);
                }
                if (effect_hero != null)
                {
                    Object.Destroy(effect_hero);
                }
                if (__protect_target.Actor.LifeBar != null)
                {
                    __protect_target.Actor.LifeBar.Recycle();
                }
                isOver = true;
                return;
            }
        }
    }
    /// <summary>
    /// Waits 2 seconds after the defeat tip, then one frame at a time until no team skill is
    /// casting, before sending the fail message.
    /// </summary>
    IEnumerator WaitingAndSendMsg()
    {
        MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("StageTips01"));
        yield return new WaitForSeconds(2f);
        while (NewTeamSkillMgr.Instance.TeamSkillCasting)
        {
            yield return null;
        }
        MsgSender.SendMsg(SendType.DungeonFail);
    }
}
