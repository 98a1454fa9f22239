/*
 * Runs an intercept stage in which a target flees toward a destination by pathfinding and the
 * player must kill it first. After a four-second intro, each frame keeps the target out of unit
 * collisions with its AI off, re-issues the tracking command, sends range tips and checks the end
 * states. The target's death triggers the stage's last-hit slow motion. Reaching the destination
 * sets a flag, and on the next frame a coroutine shows the escape and then fails the stage.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class InterceptModeController : MonoBehaviour
{
    private bool isInit;
    private bool isOver;
    private Vector3 Destination_pos;
    private ActorInfo Intercept_target;
    private bool isArrive;
    private float distance;
    
    private GameObject effect;

    float preTime = 4;
    float tipInterval = 3;

    public void Init(ActorInfo _target, StageData _data)
    {
        Intercept_target = _target;
        Destination_pos = _data.Destination;
        isOver = false;
        isInit = true;

        effect = Singleton<SFXPlay>.Instance.PlayInPos(Destination_pos, "E_Getway_1", 1.5f);

        preTime = 4;//入场的镜头演示时间，此时不允许交互
    }

    void Update()
    {
        // preTime counts down on every frame that returns here, including frames before Init; Init
        // resets it to 4.
        if (!isInit || isOver || Intercept_target == null || preTime > 0)
        {
            preTime -= Time.deltaTime;
            return;
        }

        if (Intercept_target.Actor.gameObject.layer != Layer.IngoreCollisionLayer)
        {
            Intercept_target.Actor.IgnoreUnitCollisions(true);
        }

        //逃脱失败的监测：
        if (Intercept_target.IsDead())
        {
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().DoLastHitTimeSlow(Intercept_target);
            isOver = true;
            return;
        }

        //逃脱成功的监测：
        if (isArrive)
        {
            StartCoroutine("Co_PlayBossEscape");
            isOver = true;
            return;
        }


        //下达逃跑命令
        if (Intercept_target.Actor.AI.enabled)
        {
            Intercept_target.Actor.EnableAIControl(false);
        }
        if (!Intercept_target.Actor.UsePathFinding)
        {
            Intercept_target.Actor.UsePathFinding = true;
            Intercept_target.Actor.NormalizeSpeed = 1.0f;
        }

        // The tracking command is pushed again on every frame.
        Intercept_target.PushAct(ActionCmd.TrackingPosition(Destination_pos));

        //若目标离英雄过远，有提示
        if (Singleton<PlayerMgr>.Instance.GetMainHero() != null && !Singleton<PlayerMgr>.Instance.GetMainHero().IsDead)
        {
            distance = Vector2.Distance(new Vector2(Intercept_target.Position.x, Intercept_target.Position.z),
                                                    new Vector2(Singleton<PlayerMgr>.Instance.GetMainHero().Position.x, Singleton<PlayerMgr>.Instance.GetMainHero().Position.z));
            // Both tips share tipInterval, which starts at 3, so the first tip fires at once and
            // later ones roughly every 3 seconds of accumulated time.
            if (distance > 20)
            {
                tipInterval += Time.deltaTime;
                if (tipInterval >= 3)
                {
                    MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("TargetTooFarAway"));
                    tipInterval -= 3;
                }
            }
        }

        //若BOSS到达目标地点，有提示
        distance = Vector2.Distance(new Vector2(Intercept_target.Position.x, Intercept_target.Position.z),
                                                    new Vector2(Destination_pos.x, Destination_pos.z));
        if (distance < 30)
        {
            tipInterval += Time.deltaTime;
            if (tipInterval >= 3)
            {
                MsgSender.SendMsg(SendType.DungeonStageMessageTip, GameMessage.GetLang("TargetFlee"));
                tipInterval -= 3;
            }
        }
        // Coming within the target's radius only sets the flag; the escape sequence starts on the
        // next Update.
        if (distance <= Intercept_target.Actor.GetRadius())
        {
            isArrive = true;
            return;
        }
    }

    private IEnumerator Co_PlayBossEscape()
    {
        // Closes the battle window and points the camera at the target. After one second it plays
        // the exit effect and hides the target, and after another second it reports failure.
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");
        OrbitFollowCameraCtrl.Instance.traceTarget = Intercept_target.Actor.transform;
        yield return new WaitForSeconds(1f);
        Singleton<SFXPlay>.Instance.PlayInPos(Destination_pos, "E_Getway_2", 1.5f);
        Intercept_target.Actor.gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        MsgSender.SendMsg(SendType.DungeonFail);
    }
}
